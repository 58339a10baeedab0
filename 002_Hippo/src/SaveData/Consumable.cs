using System;

namespace SaveData
{
/// <summary>
/// A food item's guid and how many the hippo has.
/// </summary>
[Serializable]
public class Consumable
{
	public string guid;
	public int amount;

	public Consumable(string guid, int amount)
	{
		this.guid = guid;
		this.amount = amount;
	}
}

}
