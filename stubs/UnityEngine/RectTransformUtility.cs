// Stands in for UnityEngine.RectTransformUtility: screen points against a RectTransform's rect. On a
// screen-space-overlay canvas (or with no camera) world units are screen pixels; else the camera maps them.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		static bool UsesCamera(RectTransform rect, Camera cam)
		{
			if (cam == null) return false;
			Canvas canvas = rect.GetComponentInParent<Canvas>();
			return canvas == null || canvas.renderMode != RenderMode.ScreenSpaceOverlay;
		}

		/// <summary>
		/// Always returns true and takes the point at the rect's depth along the camera's z axis;
		/// Unity intersects the camera ray with the rect's plane and returns false when it misses.
		/// </summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = UsesCamera(rect, cam)
				? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z))
				: new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
			return rect.rect.Contains(local);
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
	}
}
