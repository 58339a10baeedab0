/*
 * Runs the locker-room hippo's sleep, wake and idle cycle by checking the animator's current state
 * hash every update and setting animator parameters in reply. Pressing the sleeping hippo sets
 * WakeUp to 3, and letting go during Sleep_Tip sets it back to 0; once Sleep_Tip has lasted
 * timeToWakeUpTip, WakeUp triggers StandUp and flags startMoving, which the Stand branch consumes
 * to walk pathSitToIdle. The Stand branch also counts down the burp started by eating and calls
 * Sleep once the state has run timeToSleep with no current Interactive; Sleep walks the path back
 * and sits down. Used items are worn as outfits or eaten, and both change fitness and mood on the
 * shared HippoAttributes.
 */
using UnityEngine;

public class HippoLockerControl : HippoControl
{
    public SegmentTrack pathSitToIdle = null;

	/// <summary>
	/// Parameter IDs, filled in InitAnimationSystem and used with SetTrigger and SetInteger.
	/// </summary>
	private int hStandUp = 0;
	private int hSitDown = 0;
	private int hWakeUp = 0;
	private int hChew = 0;

	/// <summary>
	/// Full-path state hashes, compared against animCurrentStateInfo.fullPathHash.
	/// </summary>
	private int state_Sleep =0;
	private int state_AwakeTip = 0;

	/// <summary>
	/// Set by WakeUp and cleared the first time the Stand state is seen, so the walk to the idle
	/// spot starts exactly once; IsIdle stays false while it is set.
	/// </summary>
	private bool startMoving = false;
    /// <summary>
    /// Seconds left until the burp; it only counts down in the Stand state while the hippo is not
    /// moving.
    /// </summary>
    private float burpTimer = 0;

    /// <summary>
    /// Both times are in seconds and are compared with the stateTimer of the current state.
    /// </summary>
    public float timeToWakeUpTip = 0.01f;

    public float timeToSleep = 10f;
    public int fitnessPointsForWakeUp = 10;

	private LockerFX lockerFX = null;

	public bool IsSleeping { get; private set;}

    /// <summary>
    /// Besides the base rule, the hippo cannot be used while asleep or while a name is being
    /// entered.
    /// </summary>
    public override bool CanInteract { get { return !IsSleeping && base.CanInteract && !HippoAttributes.Instance.IsEnteringName; } }

    public override bool IsIdle { get { return base.IsIdle && !startMoving; } }

    /// <summary>
    /// Starts asleep unless HippoAttributes remembers it as awake, which OnPathToBenchFinished
    /// clears again.
    /// </summary>
    protected override void OnAwake ()
	{
		lockerFX = GetComponent<LockerFX>();

        IsSleeping = true;
        IsAwake = false;

		if (HippoAttributes.Instance.IsAwake)
		{
			IsSleeping = false;
            IsAwake = true;
		}
	}

    protected override void InitAnimationSystem()
    {
        base.InitAnimationSystem();

        hStandUp = Animator.StringToHash("StandUp");
        hSitDown = Animator.StringToHash("SitDown");
        hWakeUp = Animator.StringToHash("WakeUp");
        hChew = Animator.StringToHash("Chew");

        state_Sleep = Animator.StringToHash("Base Layer.Sleep");
        state_AwakeTip = Animator.StringToHash("Base Layer.Sleep_Tip");
    }

    /// <summary>
    /// A sleeping start sets WakeUp to 4, closes the eyes and plays sleep music; an awake start
    /// clears startMoving and plays idle music.
    /// </summary>
    protected override void OnStart ()
	{
        base.OnStart();

        // Hippo Sleeping
        if (!IsAwake)
		{
			bodyAnimator.SetInteger(hWakeUp, 4);
			headControl.SetEyesClosed(1F);
			MusicManager.SetMusic("Sleep");
		}
		else
		{
			startMoving = false;
			MusicManager.SetMusic("Idle");
		}
	}

    protected override void UpdateAnimationState(float stateTimer)
    {
        base.UpdateAnimationState(stateTimer);

        // Don't run them until the end of movement
        if (mover.IsMoving())
            return;

        bool wakeTips = false;

        if (animCurrentStateInfo.fullPathHash == state_Sleep)
        {
            IsSleeping = true;
            IsAwake = false;

            headControl.StopLookAt();
            headControl.UpdateSleeping();
        }
        else if (animCurrentStateInfo.fullPathHash == state_AwakeTip)
        {
            wakeTips = true;

            IsSleeping = false;
            IsAwake = true;

            // Holding the touch through Sleep_Tip for timeToWakeUpTip seconds wakes the hippo;
            // stateTimer restarts on each state change.
            if (stateTimer >= timeToWakeUpTip)
            {
                 WakeUp();
            }
        }
        else if (animCurrentStateInfo.fullPathHash == state_Stand)
        {
            // Make it go to idle location.
            if (startMoving)
            {
                if (pathSitToIdle != null)
                {
                    mover.Move(pathSitToIdle, false, false, OnPathToIdleFinished);
                }
                else
                {
                    OnPathToIdleFinished();
                }

                startMoving = false;
            }

            if (burpTimer > 0)
            {
                burpTimer -= Time.deltaTime;

                // The burp plays once, on the frame the timer first reaches zero.
                if (burpTimer <= 0)
                {
                    lockerFX.PlayBurp();
                }
            }

            // Falls asleep only when no Interactive is current, so an open locker keeps it awake.
            if (Interactive.Current == null && stateTimer >= timeToSleep)
            {
                Sleep();
            }
        }

        // In Sleep_Tip the head gets the wake-up pose with open eyes; in every other state the
        // eyes follow IsSleeping.
        if (wakeTips)
        {
            headControl.Wakeup(true);
            headControl.SetEyesClosed(0f);
        }
        else
        {
            float eyesClosed = IsSleeping ? 1f : 0f;
            headControl.SetEyesClosed(eyesClosed);
            headControl.Wakeup(false);
        }
    }

    protected override bool OnItemUse(Item item)
    {
        bool success = false;

        if (item.slot != ItemSlot.Food)
        {
            // An outfit counts only when it is not already worn and the attachments accept it;
            // otherwise nothing changes and false is returned.
            if (!HippoAttributes.Instance.HasOutfit(item) && itemAttachments.Equip(item))
            {
                HippoAttributes.Instance.SetOutfit(item);
                HippoAttributes.Instance.AddFitnessPoints(item.fitnessPoints);
                HippoAttributes.Instance.ChangeMood(item.Mood);
                success = true;
            }
        }
        else
        {

            //Play chew animation.
            bodyAnimator.SetTrigger(hChew);

            // Get MouthType and set head animation
            FoodType foodType = (FoodType)item.GetNodeFlag();
            headControl.SetFood(foodType);

            HippoAttributes.Instance.AddFitnessPoints(item.fitnessPoints);
            HippoAttributes.Instance.ChangeMood(item.Mood);

            // Wait to burp
            burpTimer = Random.Range(2f, 3f);
            success = true;
        }

        // Reset whether or not the item was used, so the timeToSleep countdown starts over after
        // any use.
        ForceResetStateTimer();

        return success;
    }
    
	private void WakeUp()
	{
		MusicManager.SetMusic("Idle");
		bodyAnimator.SetTrigger(hStandUp);
		ResetIdleStateTimer();

		HippoAttributes.Instance.AddFitnessPoints(fitnessPointsForWakeUp);

		startMoving = true;
	}
    
	private void OnWakeUpFinished()
	{
		HippoAttributes.Instance.IsAwake = true;
		bodyAnimator.SetInteger(hWakeUp, 0);
    }

    private void OnPathToIdleFinished()
    {
        headControl.LookAtCamera();
    }
    
    /// <summary>
    /// Clears the stored outfit and the worn attachments and restarts the idle timer.
    /// </summary>
    public void Undress()
	{
		HippoAttributes.Instance.SetOutfit(null);
		itemAttachments.RemoveAll();
		ResetIdleStateTimer();
	}
    
	/// <summary>
	/// Touches are ignored during transitions and in any state other than Sleep (press) and
	/// Sleep_Tip (release).
	/// </summary>
	public override void OnHippoTouch(bool pressed)
    {
        if (inTransition)
            return;

        if (animCurrentStateInfo.fullPathHash == state_Sleep && pressed)
		{
			ForceResetStateTimer();
			bodyAnimator.SetInteger(hWakeUp, 3);
		}
		else if(animCurrentStateInfo.fullPathHash == state_AwakeTip && !pressed)
		{
			ForceResetStateTimer();
			bodyAnimator.SetInteger(hWakeUp, 0);
		}
    }

    /// <summary>
    /// Walks the same path as the wake-up walk, but with both flags true; without a path the hippo
    /// sits down on the spot.
    /// </summary>
    public void Sleep()
    {
        //  Go to sleep location.
        if (pathSitToIdle != null)
        {
            mover.Move(pathSitToIdle, true, true, OnPathToBenchFinished);
        }
        else
        {
            OnPathToBenchFinished();
        }

        MusicManager.SetMusic("Sleep");
    }

    /// <summary>
    /// Clearing IsAwake makes the next OnAwake start the hippo asleep.
    /// </summary>
    private void OnPathToBenchFinished()
    {
        bodyAnimator.SetInteger(hWakeUp, 0);
        bodyAnimator.SetTrigger(hSitDown);
        headControl.StopLookAt();

        ForceResetStateTimer();

        HippoAttributes.Instance.IsAwake = false;
    }
}
