using UnityEngine;

/// <summary>
/// The hippo's head: turns the head bone towards a look-at target by a blended weight and sets the
/// face's animator values (eyes, wake-up, food mouth and offering).
/// </summary>
public class HeadControl : MonoBehaviour
{
	// the head bone; without one the head does not turn
	public Transform head;
	// the face's animator; the hippo's animator when not set
	public Animator faceAnimator;

	// look-at weight change per second
	public float lookAtSpeed = 2f;

	private Quaternion restLocalRotation;

	private Vector3 lookAtTarget;
	private bool lookAtActive = false;
	private float lookAtWeight = 0f;
	private float maxLookAtWeight = 1f;

	// no new look-at targets until it runs out
	private float delay = 0f;

	private int hEyesClosed = 0;
	private int hWakeup = 0;
	private int hFood = 0;
	private int hFoodOffering = 0;
	private int hFoodDistance = 0;

	public Transform Head { get { return head != null ? head : transform; } }

	#region MonoBehaviour

	void Awake()
	{
		if (faceAnimator == null)
		{
			faceAnimator = GetComponentInParent<Animator>();
		}

		hEyesClosed = Animator.StringToHash("EyesClosed");
		hWakeup = Animator.StringToHash("Wakeup");
		hFood = Animator.StringToHash("Food");
		hFoodOffering = Animator.StringToHash("FoodOffering");
		hFoodDistance = Animator.StringToHash("FoodDistance");
	}

	void Start()
	{
		// the head's pose on the body, taken once the scene has set the head
		if (head != null)
		{
			restLocalRotation = head.localRotation;
		}
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
		}

		lookAtWeight = Mathf.MoveTowards(lookAtWeight, lookAtActive ? maxLookAtWeight : 0f, lookAtSpeed * Time.deltaTime);
	}

	void LateUpdate()
	{
		if (head == null)
		{
			return;
		}

		// Blend from the rest pose on the body towards facing the target.
		Quaternion rest = head.parent != null ? head.parent.rotation * restLocalRotation : restLocalRotation;
		Vector3 toTarget = lookAtTarget - head.position;
		if (lookAtWeight > 0f && toTarget.sqrMagnitude > 0f)
		{
			head.rotation = Quaternion.Slerp(rest, Quaternion.LookRotation(toTarget), lookAtWeight);
		}
		else
		{
			head.rotation = rest;
		}
	}

	#endregion

	#region Look at

	public void LookAt(Vector3 worldTarget)
	{
		if (delay > 0f)
		{
			return;
		}

		lookAtTarget = worldTarget;
		lookAtActive = true;
	}

	/// <summary>
	/// Looks at an item shown at a GUI position (y down), at the head's depth.
	/// </summary>
	public void LookAt(Vector2 guiPos, Item item)
	{
		Camera cam = Camera.main;
		if (item == null || cam == null)
		{
			return;
		}

		float depth = cam.WorldToScreenPoint(Head.position).z;
		LookAt(cam.ScreenToWorldPoint(new Vector3(guiPos.x, Screen.height - guiPos.y, depth)));
	}

	public void LookAtCamera()
	{
		if (Camera.main != null)
		{
			LookAt(Camera.main.transform.position);
		}
	}

	public void SetMaxLookAtWeight(float weight)
	{
		maxLookAtWeight = Mathf.Clamp01(weight);
	}

	// The weight fades out; the next look starts with full weight.
	public void StopLookAt()
	{
		lookAtActive = false;
		maxLookAtWeight = 1f;
	}

	public void SetDelay(float seconds)
	{
		delay = seconds;
	}

	#endregion

	#region Face

	public void SetEyesClosed(float closed)
	{
		if (faceAnimator != null)
		{
			faceAnimator.SetFloat(hEyesClosed, Mathf.Clamp01(closed));
		}
	}

	// Asleep the head rests at once.
	public void UpdateSleeping()
	{
		lookAtActive = false;
		lookAtWeight = 0f;
	}

	// true while the touch holds a sleeping hippo on the edge of waking
	public void Wakeup(bool wakingUp)
	{
		if (faceAnimator != null)
		{
			faceAnimator.SetBool(hWakeup, wakingUp);
		}
	}

	// the mouth shape for the food being eaten
	public void SetFood(FoodType food)
	{
		if (faceAnimator != null)
		{
			faceAnimator.SetInteger(hFood, (int)food);
		}
	}

	// the mouth reaches for offered food; distance 0..1 from the head towards the screen edge
	public void SetFoodOffering(bool offering, float distance)
	{
		if (faceAnimator != null)
		{
			faceAnimator.SetBool(hFoodOffering, offering);
			faceAnimator.SetFloat(hFoodDistance, distance);
		}
	}

	#endregion
}
