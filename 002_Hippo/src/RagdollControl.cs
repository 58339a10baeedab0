using UnityEngine;

/// <summary>
/// The hippo's body as a ragdoll: while active the animator lets go of the body, which flies by the
/// forces given to it, falls to the floor and comes to rest there.
/// </summary>
public class RagdollControl : MonoBehaviour
{
	public float mass = 10.0f;
	// lowest height of the body (lying on the floor)
	public float floorHeight = 0.3f;
	// share of the speed kept when the body hits the floor
	public float bounciness = 0.3f;
	// slowing down on the floor, meters per second each second
	public float friction = 3.0f;
	// slower than this on the floor for restTime seconds counts as resting
	public float restSpeed = 0.2f;
	public float restTime = 1.0f;

	private Animator animator;
	private Vector3 velocity;
	private Vector3 angularVelocity;
	private float restTimer;

	// the body's pose under the hippo
	private Vector3 posePosition;
	private Quaternion poseRotation;

	public bool IsActive { get; private set; }

	void Awake()
	{
		animator = GetComponentInParent<Animator>();
	}

	void FixedUpdate()
	{
		if (!IsActive)
		{
			return;
		}

		float dt = Time.fixedDeltaTime;
		velocity += Physics.gravity * dt;
		Vector3 position = transform.position + velocity * dt;
		transform.Rotate(angularVelocity * dt, Space.World);

		bool onFloor = position.y <= floorHeight;
		if (onFloor)
		{
			position.y = floorHeight;
			velocity.y = (velocity.y < -restSpeed) ? -velocity.y * bounciness : 0.0f;

			Vector3 slide = Vector3.MoveTowards(new Vector3(velocity.x, 0.0f, velocity.z), Vector3.zero, friction * dt);
			velocity = new Vector3(slide.x, velocity.y, slide.z);
			angularVelocity = Vector3.MoveTowards(angularVelocity, Vector3.zero, friction * Mathf.Rad2Deg * dt);
		}
		transform.position = position;

		if (onFloor && velocity.magnitude < restSpeed)
		{
			restTimer += dt;
		}
		else
		{
			restTimer = 0.0f;
		}
	}

	public bool IsRagdollResting()
	{
		return IsActive && restTimer >= restTime;
	}

	public void EnableRagdoll()
	{
		if (IsActive)
		{
			return;
		}

		IsActive = true;
		posePosition = transform.localPosition;
		poseRotation = transform.localRotation;
		velocity = Vector3.zero;
		angularVelocity = Vector3.zero;
		restTimer = 0.0f;

		if (animator != null)
		{
			animator.enabled = false;
		}
	}

	/// <summary>
	/// The animator takes the body back. With resetPose the body goes straight back under the hippo;
	/// otherwise the hippo gets up where the body lies.
	/// </summary>
	public void DisableRagdoll(bool resetPose)
	{
		if (!IsActive)
		{
			return;
		}

		IsActive = false;

		if (!resetPose && transform.parent != null)
		{
			Vector3 lying = transform.position;
			transform.parent.position = new Vector3(lying.x, transform.parent.position.y, lying.z);
		}
		transform.localPosition = posePosition;
		transform.localRotation = poseRotation;

		if (animator != null)
		{
			animator.enabled = true;
		}
	}

	// forces are given as impulses
	public void AddForce(Vector3 force)
	{
		velocity += force / mass;
	}

	public void AddTorque(Vector3 torque)
	{
		angularVelocity += torque / mass;
	}
}
