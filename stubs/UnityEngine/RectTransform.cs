// Stands in for UnityEngine.RectTransform: a Transform with a rectangle (anchors, pivot, sizeDelta);
// rect and anchoredPosition are computed from the parent's rect as Unity does.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		Rect ParentRect { get { return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

		// Where anchoredPosition (0,0) is in the parent's space.
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				return new Vector2(
					pr.xMin + pr.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x),
					pr.yMin + pr.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
			}
		}

		public Vector2 anchoredPosition
		{
			get { Vector2 a = AnchorReference; return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
			set { Vector2 a = AnchorReference; localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, localPosition.z); }
			set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
		}

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				float w = sizeDelta.x + pr.width * (anchorMax.x - anchorMin.x);
				float h = sizeDelta.y + pr.height * (anchorMax.y - anchorMin.y);
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect pr = ParentRect;
			if (axis == Axis.Horizontal) sizeDelta.x = size - pr.width * (anchorMax.x - anchorMin.x);
			else sizeDelta.y = size - pr.height * (anchorMax.y - anchorMin.y);
		}

		/// <summary>
		/// Unlike Unity, which logs an error when the corners array is null or shorter than four,
		/// this writes into it unchecked, so a short or null array throws.
		/// </summary>
		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin, 0f);
			corners[1] = new Vector3(r.xMin, r.yMax, 0f);
			corners[2] = new Vector3(r.xMax, r.yMax, 0f);
			corners[3] = new Vector3(r.xMax, r.yMin, 0f);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
		}
	}
}
