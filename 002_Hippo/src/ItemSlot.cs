/// <summary>
/// Where an item goes: eaten (Food, the fridge) or worn (one locker per clothing slot).
/// </summary>
public enum ItemSlot
{
	Food,
	Head,
	Body,
	Spa
}
