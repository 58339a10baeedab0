using UnityEngine;

/// <summary>
/// An item the hippo can wear or eat; ItemManager holds them and the lockers hand them out by level.
/// </summary>
public class Item : ScriptableObject
{
	// stable id used in the save file
	public string guid;
	public Texture2D icon;
	public int unlockedAtLevel = 1;
	public ItemSlot slot;
	public int fitnessPoints;

	// the mouth shape the head makes; only used by food
	public FoodType foodType;

	// mood change when used; rolled at runtime by ItemManager, not saved
	public float Mood { get; set; }

	/// <summary>
	/// The food's FoodType; null for items without a flag (anything that is not food).
	/// </summary>
	public System.Enum GetNodeFlag()
	{
		if (slot != ItemSlot.Food)
		{
			return null;
		}

		return foodType;
	}
}
