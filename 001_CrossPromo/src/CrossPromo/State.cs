namespace CrossPromo
{	
	/// <summary>
	/// What the panel shows: None hides it, Active shows the start button.
	/// </summary>
	public enum State
	{
		None,
		Active
	}
}
