// Stands in for UnityEngine.Camera: looks along +z from its position; orthographicSize maps world units
// to pixels: screen = screen centre + (p - camera).xy * Screen.height / (2 * orthographicSize).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }

		// The first enabled camera on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.AllGameObjects())
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
				}
				return null;
			}
		}

		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 cam = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(Screen.width / 2f + (p.x - cam.x) * k, Screen.height / 2f + (p.y - cam.y) * k, p.z - cam.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 cam = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(cam.x + (s.x - Screen.width / 2f) / k, cam.y + (s.y - Screen.height / 2f) / k, cam.z + s.z);
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), Vector3.forward); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}
}
