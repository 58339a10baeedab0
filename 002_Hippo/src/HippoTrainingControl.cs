using UnityEngine;

/// <summary>
/// Hippo control for the training room: the dance, the trampoline's jumps and tricks, and the
/// feet's IK goals (the unicycle's pedals).
/// </summary>
public class HippoTrainingControl : HippoControl
{
	// foot bones, placed on their IK goals after the animation
	public Transform leftFoot;
	public Transform rightFoot;

	private int hDance = 0;
	private int hDanceType = 0;
	private int hStopDance = 0;
	private int hJumping = 0;
	private int hJumpDirection = 0;
	private int hPrepareJump = 0;
	private int hJumpTrick = 0;

	private int state_DanceFail = 0;

	private Transform leftFootGoal;
	private Transform rightFootGoal;
	private Vector3 leftFootPose;
	private Vector3 rightFootPose;

	// a trick was started and not yet reset
	public bool trickActive { get; private set; }

	/// <summary>
	/// True while the fail animation plays (once through).
	/// </summary>
	public bool IsDanceFail
	{
		get
		{
			AnimatorStateInfo info = bodyAnimator.GetCurrentAnimatorStateInfo(0);
			return info.fullPathHash == state_DanceFail && info.normalizedTime < 1.0f;
		}
	}

	public Vector3 Position { get { return transform.position; } }

	protected override void OnAwake()
	{
		if (leftFoot != null)
		{
			leftFootPose = leftFoot.localPosition;
		}
		if (rightFoot != null)
		{
			rightFootPose = rightFoot.localPosition;
		}
	}

	protected override void InitAnimationSystem()
	{
		base.InitAnimationSystem();

		hDance = Animator.StringToHash("Dance");
		hDanceType = Animator.StringToHash("DanceType");
		hStopDance = Animator.StringToHash("StopDance");
		hJumping = Animator.StringToHash("Jumping");
		hJumpDirection = Animator.StringToHash("JumpDirection");
		hPrepareJump = Animator.StringToHash("PrepareJump");
		hJumpTrick = Animator.StringToHash("JumpTrick");

		state_DanceFail = Animator.StringToHash("Base Layer.DanceFail");
	}

	void LateUpdate()
	{
		// after the animation, as the animator's IK pass would
		if (leftFootGoal != null && leftFoot != null)
		{
			leftFoot.position = leftFootGoal.position;
		}
		if (rightFootGoal != null && rightFoot != null)
		{
			rightFoot.position = rightFootGoal.position;
		}
	}

	#region Dance

	public void SetDance(bool dance)
	{
		bodyAnimator.SetBool(hDance, dance);
	}

	// -1 is no dance yet
	public void SetDanceType(int danceType)
	{
		bodyAnimator.SetInteger(hDanceType, danceType);
	}

	// ends the running dance, so the one set by SetDanceType follows
	public void StopCurrentDance()
	{
		bodyAnimator.SetTrigger(hStopDance);
	}

	public void FailDance()
	{
		bodyAnimator.Play("DanceFail", 0, 0.0f);
	}

	#endregion

	#region Trampoline

	public void SetJumping(bool jumping)
	{
		bodyAnimator.SetBool(hJumping, jumping);
	}

	// blend -1 (falling) .. 1 (rising)
	public void SetJumpDirection(float direction)
	{
		bodyAnimator.SetFloat(hJumpDirection, direction);
	}

	// the hippo is in the trampoline's cloth, pushing off
	public void SetPrepareJump(bool prepare)
	{
		bodyAnimator.SetBool(hPrepareJump, prepare);
	}

	// trick 1..n in the air
	public void SetJumpTrick(int trick)
	{
		bodyAnimator.SetInteger(hJumpTrick, trick);
		trickActive = true;
	}

	public void ResetJumpTrick()
	{
		bodyAnimator.SetInteger(hJumpTrick, 0);
		trickActive = false;
	}

	#endregion

	#region IK

	// The feet follow the goals until ResetAllIKGoals.
	public void SetFeetIKGoals(Transform left, Transform right)
	{
		leftFootGoal = left;
		rightFootGoal = right;
	}

	// the feet go back to their pose
	public void ResetAllIKGoals()
	{
		leftFootGoal = null;
		rightFootGoal = null;

		if (leftFoot != null)
		{
			leftFoot.localPosition = leftFootPose;
		}
		if (rightFoot != null)
		{
			rightFoot.localPosition = rightFootPose;
		}
	}

	#endregion
}
