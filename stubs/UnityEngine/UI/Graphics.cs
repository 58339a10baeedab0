// Stands in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text)
// and LayoutRebuilder: plain holders of what they show; nothing is drawn or laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		protected Color m_Color = Color.white;
		public bool raycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get; set; }
		public bool preserveAspect { get; set; }

		// Clamped to [0, 1] as in Unity
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		Texture m_Texture;
		[SerializeField]
		Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;
		[SerializeField]
		Font m_Font;

		// null reads back as "", as in Unity
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get; set; } = 14;
	}

	// No layout engine: a rebuild changes nothing
	public class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect) { }
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}
