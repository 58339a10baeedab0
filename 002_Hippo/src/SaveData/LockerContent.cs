using System;

namespace SaveData
{
/// <summary>
/// The item guids a locker of one slot has already shown.
/// </summary>
[Serializable]
public class LockerContent
{
	public ItemSlot slot;
	public string[] items;

	public LockerContent(ItemSlot slot, string[] items)
	{
		this.slot = slot;
		this.items = items;
	}
}

}
