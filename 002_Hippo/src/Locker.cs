/*
 * A clickable locker that opens an item window for one ItemSlot, turns its items into GUIItem
 * entries and lets the player drag one onto the hippo. UpdateItemList runs on start, level-up and
 * inventory change; it refreshes the item list, canUse and hasNewItems and sets isDirty, after
 * which OnUpdate rebuilds the entries while the locker is open. OnGUI draws the dragged item at
 * the mouse and turns the hippo's head, and OnItemDragEvent ends a drag through
 * hippoControl.DropItem, calling the overridable OnItemDropped on success. While closed with
 * unseen items, the door rattles every 5 to 10 seconds; closing marks the list as seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class Locker : LockerRoomInteractive
{
    public ItemSlot slot;
    public ItemWindow itemsWindow;

    public GUIItem guiItemPrefab;

    public AudioClip itemPickup;

    public Animation doorAnimation;
    public string animOpen;
    public string animClose;

    public string animRattle;

    // PRIVATE VARIABLES
    protected ItemManager itemManager;
    /// <summary>
    /// Filled by UpdateItemList and by OnUpdate, and passed to SetContent on close as the items the
    /// player has seen.
    /// </summary>
    private IList<Item> itemList = null;
    /// <summary>
    /// Entries this locker instantiated; RemoveItems destroys them before every rebuild and on
    /// close.
    /// </summary>
    private IList<GUIItem> guiItems = null;

    protected bool lockedFlag = false; // Holds Lock or Unlock
    protected bool isDirty = false;
    /// <summary>
    /// Set when an open locker finds nothing to show, so canUse and hasNewItems are recomputed
    /// after closing.
    /// </summary>
    private bool refreshListOnClose = false;
    protected bool hasNewItems = false;

    private float rattleTime = 0f;
 
    /// <summary>
    /// At most one item is dragged at a time; non-null only between a Begin and an End drag phase.
    /// </summary>
    private GUIItem draggedItem = null;

    
    protected override void OnAwake()
    {
        base.OnAwake();

        // Skips the GUILayout pass for OnGUI, which only draws with GUI.DrawTexture.
        useGUILayout = false;

        // Hide items window at start
        itemsWindow.gameObject.SetActive(false);
       
        isDirty = false;

        rattleTime = Random.Range(5f, 10f);
    }

    protected override void OnStart()
    {
        itemManager = FindObjectOfType<ItemManager>();

        // Removed in OnObjectDestroy, which checks the singleton for null in case it is gone
        // first.
        HippoAttributes.Instance.OnLevelUp += OnLevelUp;
        HippoAttributes.Instance.OnInventoryChanged += OnInventoryChanged;

        UpdateItemList(HippoAttributes.Instance.Level);
    }

    protected override void OnObjectDestroy()
    {
        if (HippoAttributes.Instance != null)
        {
            HippoAttributes.Instance.OnInventoryChanged -= OnInventoryChanged;
            HippoAttributes.Instance.OnLevelUp -= OnLevelUp;
        }
    }

    protected override void OnUpdate()
    {
        // A window closed by other code also ends the interaction.
        if (isInteracting && !itemsWindow.gameObject.activeSelf)
        {
            OnDeactivate();
        }

        if (isInteracting && isDirty)
        {
            // The list is read again through the overridable GetItems, so an open Fridge shows
            // only food with stock left.
            itemList = GetItems();

            CalculateItemListSize();

            // Nothing to choose from which might happen with the spa....
            if(guiItems.Count ==0)
            {
                refreshListOnClose = true;
                OnDeactivate();
                return;
            }
        }

        // The rattle waits until the locker is closed, using a new random 5 to 10 second delay
        // each time.
        if(!isInteracting && hasNewItems)
        {
            if(rattleTime > 0)
            {
                rattleTime -= Time.deltaTime;
            }
            else
            {
                 if (doorAnimation != null)
                 {
                     doorAnimation.Play(animRattle);
                 }
                 rattleTime = Random.Range(5f, 10f);
            }
        }
       
    }

    protected virtual IList<Item> GetItems()
    {
        return itemManager.GetItems(slot, HippoAttributes.Instance.Level);
    }

    protected override void OnActivate()
    {
        if (doorAnimation != null)
        {
            doorAnimation.Play(animOpen);
        }

        itemsWindow.gameObject.SetActive(true);
        // The entries are built on the next OnUpdate, which sees isInteracting and isDirty
        // together.
        isDirty = true;

        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        // If player has seen the items add them to list of acceepted items
        if(hasNewItems)
        {
            // Marks the current list as seen only if it had new items when the window closed.
            HippoAttributes.Instance.SetContent(slot, itemList);
            hasNewItems = false;
        }

        if (doorAnimation != null)
        {
            doorAnimation.Play(animClose);
        }

        itemsWindow.gameObject.SetActive(false);
   
        RemoveItems();

		// Update list if new items have been added via leveling
		if (refreshListOnClose)
		{
			UpdateItemList(HippoAttributes.Instance.Level);
			refreshListOnClose = false;
		}

        base.OnDeactivate();
    }

    /// <summary>
    /// Both arguments are ignored; the list is rebuilt for the current level.
    /// </summary>
    private void OnLevelUp(int level, IList<Item> unlockedItems)
    {
        UpdateItemList(HippoAttributes.Instance.Level);
    }

    private void OnInventoryChanged()
    {
        // Update/Add stuff
        UpdateItemList(HippoAttributes.Instance.Level);
    }

    #region Update Items

   
    /// <summary>
    /// The ItemManager list also holds the next locked item, so after level 1 it is rarely empty.
    /// </summary>
    protected virtual void UpdateItemList(int level)
    {
        itemList = itemManager.GetItems(slot, level);

        if (itemList.Count == 0)
        {
            canUse = false;
        }
        else
        {
            canUse = true;
        }

        if (itemList.Count > 0)
        {
            // Check if it has new item
            hasNewItems = HippoAttributes.Instance.HasNewItems(slot, HippoAttributes.Instance.Level, itemList);
        }
        else
        {
            // Empty
            hasNewItems = false;
        }

        // Since more items can be added 
        isDirty = true;
    }

    /// <summary>
    /// Input.mousePosition starts at the bottom left and GUI coordinates at the top left, so y is
    /// flipped before drawing.
    /// </summary>
    private void OnGUI()
    {
        // The dragged item does not exist as object in the scene,
        // so it is drawn on the canvas.
        if (!isInteracting)
            return;

        if (draggedItem != null)
        {
            Vector2 mouse = new Vector2(
                Input.mousePosition.x,
                Screen.height - Input.mousePosition.y);

            // Let the head follow the draggedItem
            headControl.LookAt(mouse, draggedItem.Item);

            // Draws Ghost item.
            draggedItem.DrawIcon(mouse, 1f);

            if (draggedItem.Item.slot == ItemSlot.Food)
            {
                UpdateFoodItemHeadAnim();
            }
        }
        else
        {
            headControl.LookAtCamera();
        }
    }

    private void UpdateFoodItemHeadAnim()
    {
        // Each axis is divided by the distance from the head to the screen edge on the mouse's
        // side; with width 1000 and the head at x 400, a mouse at x 700 gives 300 / 600 = 0.5 and
        // one at x 100 gives 0.75.
        Vector2 headPosition = Camera.main.WorldToScreenPoint(headControl.Head.position);
        Vector2 mousePosition = Input.mousePosition;
        Vector2 offset = mousePosition - headPosition;

        // Scale each axis by the distance from the head to the screen border
        if (offset.x > 0)
        {
            offset.x /= Screen.width - headPosition.x;
        }
        else
        {
            offset.x /= -headPosition.x;
        }

        if (offset.y > 0)
        {
            offset.y /= Screen.height - headPosition.y;
        }
        else
        {
            offset.y /= -headPosition.y;
        }

        // The combined offset is clamped to [0, 1] and passed as the offering distance.
        float distance = Mathf.Clamp01(offset.magnitude);
        headControl.SetFoodOffering(true, distance);
    }

    #endregion

    #region Create GUI Icons

    private void RemoveItems()
    {
        if (guiItems != null)
        {
            for (int i = 0; i < guiItems.Count; ++i)
            {
                Destroy(guiItems[i].gameObject);
                guiItems[i] = null;
            }
        }

        guiItems = null;
    }

    /// <summary>
    /// Food lists can be scrolled until empty, lists of other slots only back to their first item.
    /// </summary>
    private void CalculateItemListSize()
    {
        RemoveItems();

        guiItems = CreateItemList(itemList);

        // Food item can be scrolled until 0
        // Spa items can be scrolled until First item.
        bool endWithEmpty = (slot != ItemSlot.Food);
        itemsWindow.SetItemList(guiItems, endWithEmpty);

        isDirty = false;
    }

    protected virtual IList<GUIItem> CreateItemList(IList<Item> list)
    {
        int playerLevel = HippoAttributes.Instance.Level;
        GUIItem[] guiItemList = new GUIItem[list.Count];

        for (int i = 0; i < list.Count; ++i)
        {

            guiItemList[i] = Instantiate(guiItemPrefab);
            guiItemList[i].name = string.Format("Item_{0}", list[i].name);

            // Items above the player's level, like the next item ItemManager appends, are shown
            // locked.
            bool available = (list[i].unlockedAtLevel <= playerLevel);
            guiItemList[i].Initialize(list[i], 0, available, OnItemDragEvent);
        }

        return guiItemList;
    }

    #endregion


    /// <summary>
    /// Begin only starts a drag when nothing is being dragged, End only acts on a current drag, and
    /// Move is ignored because OnGUI follows the mouse.
    /// </summary>
    protected void OnItemDragEvent(GUIItem item, Vector2 delta, GUIItem.DragPhase dragPhase)
    {
        // Starts dragging the item around
        if (null == draggedItem && dragPhase == GUIItem.DragPhase.Begin)
        {
            draggedItem = item;
            hippoLockerControl.PlaySound(itemPickup);
        }
        else if (draggedItem != null && dragPhase == GUIItem.DragPhase.End)
        {
            Vector2 mousePosition = Input.mousePosition;

            // Item was successfully used, we drop it
            if (hippoControl.DropItem(mousePosition, draggedItem.Item))
            {
                FlurryHandler.LogEvent("Item", "Use", draggedItem.Item.slot.ToString());
                OnItemDropped(draggedItem.Item);
            }

            draggedItem = null;
            headControl.SetDelay(1.5f);

            // Disable Food item animation.
            headControl.SetFoodOffering(false, 0f);
        }
    }

    /// <summary>
    /// Hook for a successful drop that does nothing here; Fridge uses it to take one unit of the
    /// food away.
    /// </summary>
    protected virtual void OnItemDropped(Item item)
    {
    }
}
