using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A locker's window: a horizontal scrolling list of the locker's GUIItems.
/// </summary>
public class ItemWindow : MonoBehaviour
{
	public ScrollRect scrollRect;
	// the scrolled list the items are laid into
	public RectTransform content;
	// a blank tile after the last item, so the list can scroll past it
	public RectTransform emptyItem;

	/// <summary>
	/// Lays the items into the list in order; endWithEmpty shows the blank tile after them.
	/// </summary>
	public void SetItemList(IList<GUIItem> items, bool endWithEmpty)
	{
		for (int i = 0; i < items.Count; ++i)
		{
			items[i].AddToList(content, scrollRect);
		}

		if (emptyItem != null)
		{
			emptyItem.SetAsLastSibling();
			emptyItem.gameObject.SetActive(endWithEmpty);
		}
	}
}
