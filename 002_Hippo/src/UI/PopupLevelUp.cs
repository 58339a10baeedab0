/*
 * Copies each item's icon when constructed; on initialization it fills the text with the localized
 * level-up message formatted with the new level and shows the icons in consecutive slots, one per
 * item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
public class PopupLevelUp : PopupWindow
{
	private readonly int newLevel;
	private readonly Texture2D[] images;

	public PopupLevelUp(RectTransform panel, int newLevel, IList<Item> items) : base(panel)
	{
		this.newLevel = newLevel;

		images = new Texture2D[items.Count];
		for (int i = 0; i < items.Count; ++i)
		{
			images[i] = items[i].icon;
		}
	}

	protected override void OnInitialize()
	{
		SetText(string.Format(LocaMgr.GetLocaText("Popup.LevelUp"), newLevel));
		SetSlotImages(images);
	}
}

}
