// Stands in for UnityEngine.LayerMask: a bit mask of GameObject.layer values (Unity's built-in layer names).
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Only Unity's built-in layers 0 to 5 are named here, so a layer name set up in the
		/// project gives -1 here, unlike Unity.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			int i = System.Array.IndexOf(names, layerName);
			return string.IsNullOrEmpty(layerName) ? -1 : i;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}
}
