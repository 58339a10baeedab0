// Stands in for UnityEngine.Quaternion (Unity's Euler order: z, then x, then y).
using System;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				// rotation matrix entries of R = Ry * Rx * Rz
				float m12 = 2f * (y * z - w * x), m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
				float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
				float ex, ey, ez;
				if (Math.Abs(m12) < 0.9999f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(m02, m22);
					ez = (float)Math.Atan2(m10, m11);
				}
				else
				{
					float m20 = 2f * (x * z - w * y), m00 = 1f - 2f * (y * y + z * z);
					ex = m12 < 0f ? (float)Math.PI / 2f : -(float)Math.PI / 2f;
					ey = (float)Math.Atan2(-m20, m00);
					ez = 0f;
				}
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}
		static float Wrap(float a)
		{
			a %= 360f;
			if (a < 0f) a += 360f;
			return a >= 359.9999f ? 0f : a;
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward vector returns identity silently here, while Unity also logs a
			// warning that the look rotation viewing vector is zero.
			if (f.sqrMagnitude < 1e-10f) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.right, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// matrix columns r, u, f -> quaternion
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			else if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return q.normalized;
		}

		public Quaternion normalized
		{
			get
			{
				float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
				return m < 1e-10f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
			}
		}
		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n < 1e-10f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return d > 0.999999f ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float d = Dot(a, b);
			if (d < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
			if (d > 0.9995f) return LerpUnclamped(a, b, t);
			double th = Math.Acos(d), s = Math.Sin(th);
			float wa = (float)(Math.Sin((1 - t) * th) / s), wb = (float)(Math.Sin(t * th) / s);
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public bool Equals(Quaternion o) { return x == o.x && y == o.y && z == o.z && w == o.w; }
		public override bool Equals(object other) { return other is Quaternion q && Equals(q); }
		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w); }
	}
}
