// Stands in for UnityEngine.Random: seeded by Host.Reset (Random.InitState(0)) so runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// System.Random is used here, so a given seed yields a different sequence than Unity's
		/// generator would for the same seed.
		/// </summary>
		static System.Random rng = new System.Random(0);
		static int m_seed;

		public static void InitState(int seed) { m_seed = seed; rng = new System.Random(seed); }
		[Obsolete] public static int seed { get { return m_seed; } set { InitState(value); } }

		// [0, 1], both ends included as in Unity.
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// max excluded; returns min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static Vector2 insideUnitCircle
		{
			get { while (true) { Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
		}
		public static Vector3 insideUnitSphere
		{
			get { while (true) { Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
		}
		public static Vector3 onUnitSphere
		{
			get { while (true) { Vector3 v = insideUnitSphere; if (v.sqrMagnitude > 1e-4f) return v.normalized; } }
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
