/// <summary>
/// Swipe directions along two axes, with None meaning no swipe.
/// </summary>
public enum SwipeDirection {
	None,
	Left,
	Right,
	Up,
	Down,
}
