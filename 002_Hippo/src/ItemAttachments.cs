using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows what the hippo wears: an object per item, under an object per slot.
/// </summary>
public class ItemAttachments : MonoBehaviour
{
	private Dictionary<ItemSlot, Transform> slots = new Dictionary<ItemSlot, Transform>();
	private Dictionary<Item, GameObject> attachments = new Dictionary<Item, GameObject>();

	void Start()
	{
		// wears the outfit of the save
		if (HippoAttributes.Instance != null)
		{
			foreach (Item item in HippoAttributes.Instance.Outfit)
			{
				Equip(item);
			}
		}
	}

	/// <summary>
	/// Puts the item on; false for food, nothing or an item already worn.
	/// </summary>
	public bool Equip(Item item)
	{
		if (item == null || item.slot == ItemSlot.Food || attachments.ContainsKey(item))
		{
			return false;
		}

		Transform slot;
		if (!slots.TryGetValue(item.slot, out slot))
		{
			slot = new GameObject(item.slot.ToString()).transform;
			slot.SetParent(transform, false);
			slots.Add(item.slot, slot);
		}

		GameObject attachment = new GameObject(item.name);
		attachment.transform.SetParent(slot, false);
		attachments.Add(item, attachment);
		return true;
	}

	public void RemoveAll()
	{
		foreach (GameObject attachment in attachments.Values)
		{
			Destroy(attachment);
		}
		attachments.Clear();
	}
}
