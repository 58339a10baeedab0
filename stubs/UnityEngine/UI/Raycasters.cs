// Stands in for Unity's UnityEngine.EventSystems raycasters: PhysicsRaycaster finds the colliders
// under a screen point, nearest first, through its eventMask. (No GraphicRaycaster: the host's
// pointer hit-tests UI rectangles itself, see Host.Input.cs.)
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract Camera eventCamera { get; }

		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	public class PhysicsRaycaster : BaseRaycaster
	{
		[SerializeField]
		protected LayerMask m_EventMask = -1;

		public LayerMask eventMask
		{
			get { return m_EventMask; }
			set { m_EventMask = value; }
		}

		public int finalEventMask
		{
			get { return m_EventMask; }
		}

		// Its own camera, else the main one
		public override Camera eventCamera
		{
			get
			{
				Camera cam = GetComponent<Camera>();
				return cam != null ? cam : Camera.main;
			}
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Camera cam = eventCamera;
			int mask = finalEventMask;
			if (cam == null || mask == 0)
				return;

			Ray ray = cam.ScreenPointToRay(eventData.position);
			List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(ray, Mathf.Infinity, mask));
			hits.RemoveAll(h => h.collider == null || ((1 << h.collider.gameObject.layer) & mask) == 0);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			foreach (RaycastHit hit in hits)
			{
				RaycastResult result = new RaycastResult();
				result.gameObject = hit.collider.gameObject;
				result.module = this;
				result.distance = hit.distance;
				result.worldPosition = hit.point;
				result.screenPosition = eventData.position;
				resultAppendList.Add(result);
			}
		}
	}
}
