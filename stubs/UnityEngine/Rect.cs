// Stands in for UnityEngine.Rect.
using System;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		float m_x, m_y, m_w, m_h;

		public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_w; } set { m_w = value; } }
		public float height { get { return m_h; } set { m_h = value; } }
		public Vector2 position { get { return new Vector2(m_x, m_y); } set { m_x = value.x; m_y = value.y; } }
		public Vector2 size { get { return new Vector2(m_w, m_h); } set { m_w = value.x; m_h = value.y; } }
		public Vector2 center
		{
			get { return new Vector2(m_x + m_w / 2f, m_y + m_h / 2f); }
			set { m_x = value.x - m_w / 2f; m_y = value.y - m_h / 2f; }
		}
		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }
		public float xMin { get { return Math.Min(m_x, m_x + m_w); } set { float xmax = xMax; m_x = value; m_w = xmax - m_x; } }
		public float yMin { get { return Math.Min(m_y, m_y + m_h); } set { float ymax = yMax; m_y = value; m_h = ymax - m_y; } }
		public float xMax { get { return Math.Max(m_x, m_x + m_w); } set { m_w = value - m_x; } }
		public float yMax { get { return Math.Max(m_y, m_y + m_h); } set { m_h = value - m_y; } }

		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains(new Vector2(p.x, p.y)); }
		public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }
		public bool Equals(Rect o) { return m_x == o.m_x && m_y == o.m_y && m_w == o.m_w && m_h == o.m_h; }
		public override bool Equals(object other) { return other is Rect r && Equals(r); }
		public override int GetHashCode() { return HashCode.Combine(m_x, m_y, m_w, m_h); }
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_w, m_h);
		}
	}
}
