/*
 * Base for popups built on a panel. Initialize first hides the header, text and every image slot,
 * lets the subclass fill what it needs in OnInitialize, and only then activates the panel.
 * IsClosed turns true once the panel is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
public abstract class PopupWindow
{
	protected readonly RectTransform panel;

	protected PopupWindow(RectTransform panel)
	{
		this.panel = panel;
		if (this.panel != null)
		{
			Debug.Log(string.Format("PopupWindow: {0} {1}", GetType(), this.panel.gameObject.GetInstanceID()));
		}
	}

	public bool IsClosed
	{
		get
		{
			return !panel.gameObject.activeSelf;
		}
	}

	public void Initialize()
	{
		SetHeader(null);
		SetText(null);
		SetSlotImages(null);
		OnInitialize();

		panel.gameObject.SetActive(true);
	}

	protected abstract void OnInitialize();

	public bool Contains(Vector2 position)
	{
		return RectTransformUtility.RectangleContainsScreenPoint(panel, position, Camera.main);
	}

	protected void SetHeader(string content)
	{
		SetElement("Header", content);
	}

	protected void SetText(string content)
	{
		SetElement("Text", content);
	}

	private void SetElement(string name, string content)
	{
		var element = panel.FindUIComponent<Text>(name);
		if (null == element)
		{
			return;
		}

		// Null content hides the element instead of clearing its text.
		if (content != null)
		{
			element.text = content;
			element.gameObject.SetActive(true);
		}
		else
		{
			element.gameObject.SetActive(false);
		}
	}

	protected void SetSlotImages(Texture2D[] images)
	{
		// With null images the count is int.MaxValue, so the loop hides slots until no Slot_i is
		// found; with two images only Slot_0 and Slot_1 are filled and later slots keep their
		// state.
		for (int count = images != null ? images.Length : int.MaxValue, i = 0; i < count; ++i)
		{
			var slot = panel.FindUIComponent<RawImage>(string.Format("Slot_{0}", i));
			if (slot == null)
			{
				// done, no more slots for inserting images
				break;
			}

			if (images == null)
			{
				slot.gameObject.SetActive(false);
			}
			else
			{
				slot.texture = images[i];
				slot.gameObject.SetActive(true);
			}
		}
	}
}

}
