using System;

namespace SaveData
{
/// <summary>
/// An outfit item, saved by its guid.
/// </summary>
[Serializable]
public class Item
{
	public string guid;

	public Item(string guid)
	{
		this.guid = guid;
	}
}

}
