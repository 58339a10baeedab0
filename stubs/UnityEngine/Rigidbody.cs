// Stands in for UnityEngine.Rigidbody: a plain holder (there is no physics solver; AddForce/AddTorque
// change velocity/angularVelocity as one fixed step of the force would).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
		public bool IsSleeping() { return velocity.sqrMagnitude < 1e-6f && angularVelocity.sqrMagnitude < 1e-6f; }
		public void WakeUp() { }

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			if (mode == ForceMode.Impulse) return v / mass;
			if (mode == ForceMode.VelocityChange) return v;
			return mode == ForceMode.Acceleration ? v * Time.fixedDeltaTime : v * Time.fixedDeltaTime / mass;
		}
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
}
