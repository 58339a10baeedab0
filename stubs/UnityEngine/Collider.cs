// Stands in for UnityEngine.Collider: a world-space box (bounds) for raycasts and trigger messages.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!bounds.IntersectRay(ray, out float distance) || distance > maxDistance) return false;
			hitInfo.point = ray.GetPoint(distance);
			// The normal is the reversed ray direction, not the normal of the box face that was
			// hit as Unity reports it.
			hitInfo.normal = -ray.direction;
			hitInfo.distance = distance;
			hitInfo.collider = this;
			return true;
		}

		// The axis-aligned box around a local box, in world space.
		protected Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return WorldBox(center, size); } }
	}

}
