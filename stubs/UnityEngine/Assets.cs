// Stands in for Unity's asset types: TextAsset, Sprite, Font, AudioClip, Mesh; plain
// holders (no rendering, no audio).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// length can be set here and is zero unless assigned, while Unity's AudioClip.length is
		/// read-only and comes from the loaded audio.
		/// </summary>
		public float length { get; set; }
	}

	public sealed class Mesh : Object
	{
		/// <summary>
		/// vertices and triangles hand out and keep the very array given, so editing an element
		/// edits the mesh, while Unity's getters return copies.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
	}
}
