/*
 * A list entry that shows an item's icon, an amount badge and, for locked items, the level that
 * unlocks them, and routes pointer drags either to its ScrollRect or to a drag callback. Awake
 * fetches the Selectable, Initialize must then fill in the item and callback, and AddToList must
 * supply the ScrollRect before any drag can be judged a scroll. OnBeginDrag decides which target
 * owns the whole gesture and stores it in dragScrollRect, so OnDrag and OnEndDrag forward to that
 * same target. DrawIcon paints the item's icon at a screen point through immediate-mode GUI, so it
 * only works inside an OnGUI call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GUIItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public enum DragPhase
    {
        Begin,
        Move,
        End
    }

    /// <summary>
    /// The delta is the pointer delta for Move and Vector2.zero for Begin and End.
    /// </summary>
    public delegate void DragEvent(GUIItem item, Vector2 delta, DragPhase dragPhase);

    public RawImage Icon = null;

    public RectTransform AmountPanel = null;
    public Text Amount = null;

    public RectTransform UnlockedPanel = null;
    public Text Unlocked = null;

    public Item Item { get; private set; }

    // Drag Event
    private bool dragOnHorizontal = false;
    private RectTransform rectTransform = null;
    /// <summary>
    /// False marks a locked item: its Selectable is not interactable and only scroll drags get
    /// through.
    /// </summary>
    private bool available = false;
    private DragEvent dragEvent = null;
    private Selectable selectable = null;

    // Drag Scroll View
    private ScrollRect scrollRect = null;
    /// <summary>
    /// Set in OnBeginDrag and read until OnEndDrag clears it, so a gesture never switches targets
    /// halfway.
    /// </summary>
    private bool dragScrollRect = false;

   
	void Awake () 
    {
        rectTransform = GetComponent<RectTransform>();
        selectable = GetComponent<Selectable>();

        // Stays disabled until Initialize has given the entry an item.
        selectable.enabled = false;

        // With true, a mostly horizontal first drag delta scrolls the list and anything else drags
        // the item.
        dragOnHorizontal = true;
	}

    public void Initialize(Item item, int amount, bool available, DragEvent dragEvent)
    {
        this.Item = item;
        Icon.texture = this.Item.icon;

        this.available = available;

        // Define Drag Event
        this.dragEvent = dragEvent;

        // Zero or less hides the badge; the base Locker always passes 0, so only the Fridge
        // entries show counts.
        if (amount > 0)
        {
            AmountPanel.gameObject.SetActive(true);
            Amount.text = amount.ToString();
        }
        else
        {
            AmountPanel.gameObject.SetActive(false);
        }

        // Selectable
        selectable.enabled = true;
        selectable.interactable = this.available;

        // A locked entry shows the level at which its item unlocks.
        if (!this.available)
        {
            UnlockedPanel.gameObject.SetActive(true);
            Unlocked.text = this.Item.unlockedAtLevel.ToString();
        }
        else
        {
            UnlockedPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A null filter or an item without a node flag matches everything; otherwise the two flags
    /// must compare equal.
    /// </summary>
    public bool DoesFilterMatch(System.Enum nodeFlag)
    {
        if (nodeFlag == null)
            return true;

        System.Enum itemFlag = Item.GetNodeFlag();
        if (itemFlag == null)
            return true;

        if (itemFlag.CompareTo(nodeFlag) == 0)
            return true;

        return false;
    }

    /// <summary>
    /// With false, SetParent keeps the entry's local layout values, so it lays out inside the list
    /// content.
    /// </summary>
    public void AddToList(Transform transform, ScrollRect scrollRect)
    {
        rectTransform.SetParent(transform, false);
        this.scrollRect = scrollRect;
    }

    public void DrawIcon(Vector2 position, float scale)
    {
        DrawIcon(position, scale, null);
    }


    /// <summary>
    /// The point ends up at the horizontal centre and 85% of the way down the icon; a 64x64 icon at
    /// scale 1 drawn at (100, 200) fills the rect (68, 145.6, 64, 64).
    /// </summary>
    public void DrawIcon(Vector2 position, float scale, Texture2D overlay)
    {
        // Calculates the texture offset.
        Rect iconPosition = new Rect(
            position.x,
            position.y,
            scale * Item.icon.width,
            scale * Item.icon.height);

        // Puts the position at the bottom center of the button icon.
        iconPosition.x -= 0.5f * iconPosition.width;
        iconPosition.y -= 0.85f * iconPosition.height;

        GUI.DrawTexture(
            iconPosition,
            Item.icon,
            ScaleMode.ScaleToFit, true);

        if (overlay != null)
        {
            GUI.DrawTexture(
                iconPosition,
                overlay,
                ScaleMode.ScaleToFit, true);
        }
    }


    /// <summary>
    /// The first delta picks the target: (5, 2) with horizontal mode scrolls, (2, 5) drags the
    /// item, and equal magnitudes also drag the item. A locked entry that is not scrolled does
    /// nothing for the whole gesture.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        bool isDragOnScroll; 
        if (dragOnHorizontal)
            isDragOnScroll = (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y));
        else
            isDragOnScroll = (Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x));

        if (isDragOnScroll)
        {
            dragScrollRect = true;
            scrollRect.OnInitializePotentialDrag(eventData);
            // OnInitializePotentialDrag runs first, matching the order in which the event system
            // calls a ScrollRect itself.
            scrollRect.OnBeginDrag(eventData);
        }
        else if(available)
        {
            dragScrollRect = false;
            if (dragEvent != null)
            {
                dragEvent(this, Vector2.zero, DragPhase.Begin);
            }
            // The entry is made non-interactable while it is dragged and restored in OnEndDrag.
            selectable.interactable = false;
        }   

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (dragScrollRect)
        {
            scrollRect.OnEndDrag(eventData);
            // Clearing here lets the next gesture start as an item drag.
            dragScrollRect = false;
        }
        else if (available)
        {
            if (dragEvent != null)
            {
                dragEvent(this, Vector2.zero, DragPhase.End);
            }
            selectable.interactable = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragScrollRect)
        {
            scrollRect.OnDrag(eventData);
        }
        else if (available && dragEvent != null)
        {
            dragEvent(this, eventData.delta, DragPhase.Move);
        }
    }
}
