// Stands in for UnityEngine.Physics: raycasts against the colliders' world boxes, and the trigger
// messages: after each FixedUpdate, two active colliders whose boxes overlap, one of them a trigger,
// get OnTriggerEnter(other) once, and OnTriggerExit when they part or one goes (destroyed, disabled).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static readonly List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

		static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		static List<Collider> LiveColliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (GameObject go in Host.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && !col.destroyed) result.Add(col);
			}
			return result;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return Raycast(ray, out _, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		// The trigger pass, after each FixedUpdate.
		internal static void Simulate()
		{
			List<Collider> live = LiveColliders();
			foreach (var pair in touching.ToArray())
			{
				if (Live(pair.Key) && Live(pair.Value) && pair.Key.bounds.Intersects(pair.Value.bounds)) continue;
				touching.Remove(pair);
				Send(pair.Key, "OnTriggerExit", pair.Value);
				Send(pair.Value, "OnTriggerExit", pair.Key);
			}
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					// Pairs enter here with no Rigidbody needed, and OnTriggerStay is never sent,
					// unlike Unity, which needs a Rigidbody on one side and sends OnTriggerStay
					// each physics step.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					if (IsTouching(a, b) || !Live(a) || !Live(b) || !a.bounds.Intersects(b.bounds)) continue;
					touching.Add(new KeyValuePair<Collider, Collider>(a, b));
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				}
		}

		static bool IsTouching(Collider a, Collider b)
		{
			foreach (var pair in touching)
				if ((pair.Key == a && pair.Value == b) || (pair.Key == b && pair.Value == a)) return true;
			return false;
		}

		static void Send(Collider to, string message, Collider other)
		{
			if (to == null || to.destroyed || !to.gameObject.activeInHierarchy) return;
			to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}
}
