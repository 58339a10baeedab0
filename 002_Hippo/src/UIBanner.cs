/*
 * Banner for one news entry: each frame while its texture is null it asks the entry to assign an
 * image at the given size, and once one is set it drops its reference so polling stops. A click
 * opens the entry's link.
 */
using News;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(RawImage))]
public class UIBanner : MonoBehaviour
{
	private Vector2 bannerSize;
	private NewsEntry newsEntry;
	private RawImage rawImage;

	public void Initialize(Vector2 bannerSize, NewsEntry newsEntry, RectTransform parent)
	{
		this.bannerSize = bannerSize;
		this.newsEntry = newsEntry;
		rawImage = GetComponent<RawImage>();
		rawImage.texture = null;
		GetComponent<RectTransform>().SetParent(parent);
	}

	private void Update()
	{
		if (rawImage != null && null == rawImage.texture)
		{
			newsEntry.AssignImage(rawImage, bannerSize);
			if (rawImage.texture != null)
			{
				// mark as done
				rawImage = null;
			}
		}
	}

	public void OnClick()
	{
		Application.OpenURL(newsEntry.link);
	}
}
