using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds every item, groups them per ItemSlot sorted by unlock level, and hands out food amounts.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public bool unlockAll = true;
    public int numItemsPerLevel = 3;

    public int minFoodAmount = 1;
    public int maxFoodAmount = 3;

    public Item[] items;

    private Dictionary<ItemSlot, Item[]> itemTable;

    private void Awake()
    {
        // Create the item table that sorts items based on 'slot' type.

        itemTable = new Dictionary<ItemSlot, Item[]>();

        // Go through all items and set their Mood based on their ItemSlot.
        for(int i =0; i< items.Length; ++i)
        {
            if(items[i].slot !=ItemSlot.Food)
            {
                // Non-food mood is a random step of 0.25 in [-1, 1]; food only gets [0, 1], so
                // food never lowers mood. Re-rolled each Awake.
                items[i].Mood = 0.25f * Random.Range(-4, 5);
            }
            else
            {
                items[i].Mood = 0.25f * Random.Range(0, 5);
            }
        }

        ItemSlot[] slots = (ItemSlot[]) System.Enum.GetValues(typeof(ItemSlot));
        // Every enum slot gets an entry, even an empty array, so itemTable lookups by slot never
        // miss.
        for (int j = 0; j < slots.Length; ++j)
        {
            List<Item> itemList = new List<Item>();
            for (int i = 0; i < items.Length; ++i)
            {
                if (items[i].slot == slots[j])
                {
                    itemList.Add(items[i]);
                }
            }

            // Ascending unlock level, then name; GetItems relies on this order to find the next
            // locked item.
            itemList.Sort(SortByLevel);

            itemTable.Add(slots[j], itemList.ToArray());
        }

        // Unlocking all only required in Editor
        #if !UNITY_EDITOR
        unlockAll = false;
        #endif
    }

    // Used for sorting
    static int SortByLevel(Item a, Item b)
    {
        int sort = a.unlockedAtLevel - b.unlockedAtLevel;
        if (sort == 0)
            sort = a.name.CompareTo(b.name);
        return sort;
    }

    public IList<Item> GetItems(ItemSlot slot)
    {
        return itemTable[slot];
    }

    public IList<Item> GetItems(ItemSlot slot, int level)
    {
        return GetItems(slot, level, true);
    }

    /// <summary>
    /// With addNextItem, the first still-locked item (lowest level) is appended so the player sees
    /// what comes next.
    /// </summary>
    public IList<Item> GetItems(ItemSlot slot, int level, bool addNextItem)
    {
        List<Item> items = new List<Item>();

        IList<Item> slotItems = itemTable[slot];
        for (int i = 0; i < slotItems.Count; ++i)
        {
            // With unlockAll, every item is already included, and the next-item pass can add a
            // locked one a second time.
            if (unlockAll || slotItems[i].unlockedAtLevel <= level)
            {
                items.Add(slotItems[i]);
            }
        }

        if (addNextItem)
        {
            for (int i = 0; i < slotItems.Count; ++i)
            {
                if (slotItems[i].unlockedAtLevel > level)
                {
                    items.Add(slotItems[i]);
                    break;
                }
            }
        }

        return items;
    }

    /// <summary>
    /// Items unlocking exactly at this level, topped up with random food to numItemsPerLevel; each
    /// added food also gives the hippo stock.
    /// </summary>
    public IList<Item> GetUnlockedItems(int level, HippoAttributes hippoAttributes)
    {
        List<Item> unlockedItems = new List<Item>();

        for(int i =0; i< items.Length; ++i)
        {
            if (level == items[i].unlockedAtLevel)
            {
                unlockedItems.Add(items[i]);
            }
        }

        if(unlockedItems.Count <numItemsPerLevel)
        {
            FillListWithFood(unlockedItems, hippoAttributes, numItemsPerLevel);
   
        }

        return unlockedItems;
    }

    private void FillListWithFood(List<Item> list, HippoAttributes hippoAttributes, int listSize)
    {
        Item[] foodItems = itemTable[ItemSlot.Food];

        int[] randomFoodOrder = new int[foodItems.Length];
        for (int i = 0; i < foodItems.Length; i++)
        {
            randomFoodOrder[i] = i;
        }

        // Randomize the food array
        ToolFunctions.Randomize(randomFoodOrder);

        Stack<int> nextFoodOrder = new Stack<int>(randomFoodOrder);

        // Each food is picked at most once, so fewer than listSize entries come back when there
        // are too few food items.
        while (nextFoodOrder.Count > 0 && list.Count < listSize)
        {
            int index = nextFoodOrder.Pop();

            // Integer Random.Range excludes the max, hence +1: with 1..3, amounts are 1, 2 or 3.
            int amountToAdd = Random.Range(minFoodAmount, maxFoodAmount + 1);

            Item item = foodItems[index];
            hippoAttributes.ChangeFoodAmount(item, amountToAdd);
            list.Add(item);
        }
    }

    public void GiveRandomFood(HippoAttributes hippoAttributes)
    {
        Item[] foodItems = itemTable[ItemSlot.Food];

        // Throws when there are no food items, because index 0 of an empty array is out of range.
        int index = Random.Range(0, foodItems.Length);
        int amountToAdd = Random.Range(minFoodAmount, maxFoodAmount + 1);

        Item item = foodItems[index];
        hippoAttributes.ChangeFoodAmount(item, amountToAdd);
    }

    public Item FindItem(string guid)
    {
        for (int i = 0; i < items.Length; ++i)
        {
            if(guid == items[i].guid)
            {            
                return items[i];
            }
        }

        return null;
    }

}
