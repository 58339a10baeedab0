/// <summary>
/// The kinds of food; the head opens its mouth differently for each.
/// </summary>
public enum FoodType
{
	Apple,
	Banana,
	Carrot,
	Melon
}
