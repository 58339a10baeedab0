using UnityEngine;

/// <summary>
/// The unicycle: rides forward by its speed within a range of where it stands, rolls its wheel with
/// the pedals on it, and carries the hippo on its seat with the feet on the pedals.
/// </summary>
public class Cycle : MonoBehaviour
{
	public Transform seat;
	// turns with the ride; the pedals sit on it
	public Transform wheel;
	public Transform leftPedal;
	public Transform rightPedal;
	// meters per second at full speed
	public float maxSpeed = 1.0f;
	public float wheelRadius = 0.25f;
	// how far it may ride from where it stands
	public float range = 2.0f;

	private Vector3 startPosition;
	private Quaternion startRotation;
	private Quaternion wheelRotation;

	// 0..1 of maxSpeed
	public float Speed { get; set; }

	void Awake()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
		if (wheel != null)
		{
			wheelRotation = wheel.localRotation;
		}
	}

	void Update()
	{
		float distance = Speed * maxSpeed * Time.deltaTime;
		Vector3 offset = transform.position + transform.forward * distance - startPosition;
		if (offset.magnitude > range)
		{
			offset = offset.normalized * range;
		}
		transform.position = startPosition + offset;

		// the wheel rolls the distance ridden
		if (wheel != null)
		{
			wheel.Rotate(new Vector3(distance / wheelRadius * Mathf.Rad2Deg, 0.0f, 0.0f));
		}
	}

	// back to where it stands, standing still
	public void Initialize()
	{
		transform.position = startPosition;
		transform.rotation = startRotation;
		if (wheel != null)
		{
			wheel.localRotation = wheelRotation;
		}
		Speed = 0.0f;
	}

	public void PlaceFeetOnPedals(HippoTrainingControl hippo)
	{
		hippo.transform.position = seat.position;
		hippo.transform.rotation = seat.rotation;
		hippo.SetFeetIKGoals(leftPedal, rightPedal);
	}
}
