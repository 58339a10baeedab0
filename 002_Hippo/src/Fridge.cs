using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Locker whose contents are the hippo's food stock rather than level-gated items.
/// </summary>
public class Fridge : Locker
{
    private IDictionary<Item, int> foodAmount;

	protected override void UpdateItemList(int level)
	{
        foodAmount = HippoAttributes.Instance.Food;
        // only the food that the list shows counts, not entries kept at zero
        IList<Item> stock = GetItems();

        // An empty stock disables the fridge.
        if(stock.Count ==0)
        {
            canUse = false;
        }
        else
        {
            canUse = true;
        }

        // Check if it has new item
        if (stock.Count > 0)
        {
            // Convert to an array
            Item[] itemArray = new Item[stock.Count];
            // The new-item check compares items only; the amounts do not matter.
            stock.CopyTo(itemArray, 0);

            hasNewItems = HippoAttributes.Instance.HasNewItems(slot, HippoAttributes.Instance.Level, itemArray);
        }
        else
        {
            hasNewItems = false;
        }

        // Since more items can be added 
        isDirty = true;
	}

    protected override IList<Item> GetItems()
    {
        List<Item> itemsList = new List<Item>();

        // Food locker items are handled differently
        IDictionary<Item, int> foodAmount = HippoAttributes.Instance.Food;
        foreach (KeyValuePair<Item, int> entry in foodAmount)
        {
            // Entries kept at zero stay in the dictionary but are hidden.
            if (entry.Value == 0)
                continue;

            itemsList.Add(entry.Key);
        }

        return itemsList;
    }

	protected override IList<GUIItem> CreateItemList(IList<Item> list)
	{
        GUIItem[] guiItemList = new GUIItem[list.Count];

        for (int i = 0; i < list.Count; ++i)
        {

            guiItemList[i] = Object.Instantiate(guiItemPrefab);
            guiItemList[i].name = string.Format("Item_{0}", list[i].name);          

			int foodNumber = 0;
			// Reads the stock that UpdateItemList cached; if that item is missing, the amount
			// stays 0 and the counter is hidden.
			foodAmount.TryGetValue(list[i], out foodNumber);

            guiItemList[i].Initialize(list[i], foodNumber, true, OnItemDragEvent);
        }

        return guiItemList;
	}

    protected override void OnItemDropped(Item item)
    {
        base.OnItemDropped(item);

        // Marks the list for a rebuild only when the stock actually changed.
        if(HippoAttributes.Instance.ChangeFoodAmount(item, -1))
        {
            // Add new food to Guilist
            isDirty = true;
        }
    }
}
