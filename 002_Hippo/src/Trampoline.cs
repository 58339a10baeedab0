/*
 * Trampoline exercise in which the hippo bounces by integrating its own vertical speed in the
 * trampoline's local space. A touch release judged against a sweeping jump indicator stores
 * success or failure. The next landing turns a success into a random trick, and the following
 * take-off plays that trick and awards fitness points. A failure instead throws the hippo into a
 * ragdoll. Finished tricks shrink the safe zone and speed up the indicator, a fall restores both,
 * and play resumes once the ragdoll rests.
 */
using UnityEngine;

public class Trampoline : Exercise
{
    public GameObject trampoline;
    public Transform trampolineJoint;
    public Transform startPosition;
    public Transform rotationCenter;
    public JumpIndicator jumpIndicator;
    /// <summary>
    /// Subtracted from the impact speed on every landing and also the weakest allowed rebound;
    /// maxJumpForce caps the strongest, see UpdateOnTrampoline.
    /// </summary>
    public float jumpForce = 2.0f;
    public float maxJumpForce = 8.0f;
    public int numTricks = 6;
    public float jumpDirAnimBlend = 0.3f;
    public float indicatorMinSpeed = 0.1f;
    public float indicatorMaxSpeed = 1.5f;
    public float indicatorAcceleration = 0.05f;
    public float speedIncrease = 1.05f;
    public float safeZoneStart = 0.65f;
    public float safeZoneMin = 0.1f;
    /// <summary>
    /// Each finished trick multiplies the safe zone by this down to safeZoneMin: from 0.65 it
    /// reaches the 0.1 floor on the 14th trick.
    /// </summary>
    public float safeZoneDecrease = 0.87f;

    private enum TrickResult
    {
        None,
        Success,
        Fail,
    }

    private float verticalSpeed;
    /// <summary>
    /// Rebound speed fixed on landing; negative while sinking into the bed, flipped positive at the
    /// turning point, zeroed on take-off.
    /// </summary>
    private float landingSpeed;
    private bool inAir;
    private float horizontalSpeed;
    private Vector3 velocity;
    private TrickResult trickResult;
    /// <summary>
    /// Trick animation queued for the next take-off, 1 to numTricks; 0 means none is queued.
    /// </summary>
    private int nextTrickAnim;
    private bool performingTrick;
    private float currentSafeZone;
    private float currentIndicatorAcceleration;
    private bool showJumpIndicator;
    


    protected override void OnAwake()
    {
        trampoline.gameObject.SetActive(false);
        ragdoll = hippoControl.GetComponentInChildren<RagdollControl>();
    }

    protected override void OnObjectDestroy()
    {
    }

    protected override void OnObjectEnable()
    {
        trampoline.gameObject.SetActive(true);
        hippoControl.transform.position = startPosition.position;
        hippoControl.transform.rotation = startPosition.rotation;
        hippoControl.SetJumping(true);
        hippoControl.SetJumpDirection(0.0f);
        verticalSpeed = 0.0f;
        landingSpeed = 0.0f;
        inAir = false;
        velocity = Vector3.zero;
        nextTrickAnim = 0;
        trickResult = TrickResult.None;
        performingTrick = false;
        currentSafeZone = safeZoneStart;
        currentIndicatorAcceleration = indicatorAcceleration;
        showJumpIndicator = true;
        jumpIndicator.SetSpeed(indicatorMinSpeed, indicatorMaxSpeed, currentIndicatorAcceleration);
        jumpIndicator.SetSafeZone(currentSafeZone);
    }

    protected override void OnObjectDisable()
    {
        if (jumpIndicator != null)
        {
            jumpIndicator.SetVisible(false);
            showJumpIndicator = false;
        }
        if (trampoline != null)
        {
            trampoline.gameObject.SetActive(false);
        }
        if (ragdoll != null)
        {
            ragdoll.DisableRagdoll(true);
        }
        if (hippoControl != null)
        {
            if (hippoControl.bodyAnimator != null)
            {
                // Turning the Animator off and on restarts it, dropping any trick pose before
                // SetJumping(false).
                hippoControl.bodyAnimator.enabled = false;
                hippoControl.bodyAnimator.enabled = true;
            }
            hippoControl.SetJumping(false);
        }
        ResetHippoTransform();
    }

    public override void SetPaused(bool paused)
    {
        jumpIndicator.SetVisible(!paused);
    }

    protected override void OnUpdate()
    {
        // While the ragdoll is active, physics moves the hippo and nothing else runs; once it
        // rests, the hippo is put back at the start and the indicator rearmed, and the normal
        // update continues in the same frame.
        if (ragdoll.IsActive)
        {
            if (ragdoll.IsRagdollResting())
            {
                ragdoll.DisableRagdoll(false);
                hippoControl.ResetJumpTrick();
                hippoControl.transform.position = startPosition.position;
                hippoControl.transform.rotation = startPosition.rotation;
                hippoControl.bodyAnimator.enabled = false;
                hippoControl.bodyAnimator.enabled = true;
                headControl.SetEyesClosed(0.0f); //open eyes
                InitNextTrick();
            }
            else
            {
                return;
            }
        }

        if (IsPaused)
        {
            return;
        }

        //get position in local space
        Vector3 localPos = transform.InverseTransformPoint(hippoControl.Position);
        localPos.y = Mathf.Max(0.0f, localPos.y);
        Vector3 prevPos = localPos;
        //hippos position when it touches the trampoline
        Vector3 hitPos = startPosition.position;

        // hitPos gives the contact height: at or above it the hippo flies, below it the hippo is
        // pressing the bed down.
        if (localPos.y >= hitPos.y)
        {
            UpdateInAir(ref localPos);
        }
        else
        {
            UpdateOnTrampoline(ref localPos, ref hitPos);
        }

        if (ragdoll.IsActive)
        {
            return;
        }

        //move hippo
        localPos.y += verticalSpeed * Time.deltaTime;

        //calculate velocity vector
        velocity = (localPos - prevPos) / Time.deltaTime;

        //set animation blend
        float jumpDir = Mathf.Clamp(jumpDirAnimBlend*velocity.y, -1.0f, 1.0f);
        // velocity.y is scaled by jumpDirAnimBlend and clamped: rising at 5 gives 1.5, clamped to
        // 1; falling at 2 gives -0.6.
        hippoControl.SetJumpDirection(jumpDir);

        //update hippos position
        hippoControl.transform.position = transform.TransformPoint(localPos);

        jumpIndicator.SetVisible(showJumpIndicator);
    }

    private void InitNextTrick()
    {
        jumpIndicator.SetSpeed(indicatorMinSpeed, indicatorMaxSpeed, currentIndicatorAcceleration);
        jumpIndicator.SetSafeZone(currentSafeZone);
        showJumpIndicator = true;
    }

    private void UpdateOnTrampoline(ref Vector3 hippoPos, ref Vector3 hitPos)
    {
        // inAir is still true only on the first frame of contact, so the rebound speed is fixed
        // once per landing.
        if (inAir)
        {
            //we just hit the tramoline, calculate speed for jump-back
            landingSpeed = verticalSpeed - jumpForce;
            // With jumpForce 2 and maxJumpForce 8, landing at -5 gives -7 and -9 gives -11, capped
            // at -8; the result never rises above -2.
            landingSpeed = Mathf.Clamp(landingSpeed, -maxJumpForce, -jumpForce);
            horizontalSpeed = 0.0f;

            //reset jump trick
            if (trickResult == TrickResult.Success)
            {
                //perform jump trick
                nextTrickAnim = 1 + Random.Range(0, numTricks);
                trickResult = TrickResult.None;
            }
            else
            {
                //idle
                hippoControl.ResetJumpTrick();
            }

            // trickActive false means the animation started at the last take-off has ended.
            if (performingTrick && !hippoControl.trickActive)
            {
                //trick finished, reduce size of safe zone and increase speed
                currentSafeZone *= safeZoneDecrease;
                currentSafeZone = Mathf.Max(currentSafeZone, safeZoneMin);
                currentIndicatorAcceleration *= speedIncrease;
                InitNextTrick();
                performingTrick = false;
            }

            inAir = false;
        }

        //calculate speed for this moment

        //the relative distance from the hippos feed to the plane
        //sending the feet farther through the trampoline lead to higher speed
        float zeroHeight = 0.55f - Mathf.Clamp01(0.5f * Mathf.Abs(landingSpeed / maxJumpForce));
        // Depth as a fraction of contact height, 1 at first touch; the 0.05 floor keeps the speed
        // from reaching zero at the bottom.
        float relativeDistance = Mathf.Clamp(hippoPos.y / hitPos.y, 0.05f, 1.0f);

        if (relativeDistance <= zeroHeight && landingSpeed < 0.0f)
        {
            // The sign flips once; afterwards landingSpeed is positive and this check no longer
            // matches.
            landingSpeed = -landingSpeed;
        }

        // Speed scales with the fraction, so the hippo slows as it sinks and speeds back up to the
        // full rebound as it rises.
        verticalSpeed = relativeDistance * landingSpeed;

        //move trampoline
        Vector3 trampolinePos = trampolineJoint.position;
        trampolinePos.y = hippoPos.y;
        trampolinePos.y = Mathf.Clamp(trampolinePos.y, 0.0f, startPosition.position.y);
        trampolineJoint.position = trampolinePos;

        hippoControl.SetPrepareJump(true);
    }

    private void UpdateInAir(ref Vector3 hippoPos)
    {
        if (!inAir)
        {
            //hippo flies up. play effect
            landingSpeed = 0.0f;
            trainingFX.PlayJump(hippoPos);
            hippoControl.SetPrepareJump(false);
            inAir = true;

            //play fall trick 
            if (!hippoControl.trickActive && nextTrickAnim != 0)
            {
                Debug.Log("PlayTrick: " + nextTrickAnim);
                hippoControl.SetJumpTrick(nextTrickAnim);
                showJumpIndicator = false;
                nextTrickAnim = 0;
                performingTrick = true;

                //calculate highscore and fitness points
                float accuracy = Mathf.Clamp01(safeZoneMin / currentSafeZone + jumpIndicator.CurrentSpeed);
                int fitness = Mathf.CeilToInt(fitnessPoints * accuracy);
                HippoAttributes.Instance.AddFitnessPoints(fitness);
                ++numWins;
            }

            if (trickResult == TrickResult.Fail && !ragdoll.IsActive)
            {
                horizontalSpeed = Random.Range(0.4f, 0.9f);
                if (Random.value > 0.5f)
                {
                    horizontalSpeed = -horizontalSpeed;
                }

                EnableRagdoll(hippoPos);
                
                //fell down, reset tricks
                trickResult = TrickResult.None;
                
                //reset indicator parameter
                showJumpIndicator = false;
                // A fall restores the starting difficulty; InitNextTrick applies it once the
                // ragdoll rests.
                currentIndicatorAcceleration = indicatorAcceleration;
                currentSafeZone = safeZoneStart;
            }
        }

        verticalSpeed += Physics.gravity.y * Time.deltaTime;
        hippoPos.x += horizontalSpeed * Time.deltaTime;
    }

    private void EnableRagdoll(Vector3 hippoPos)
    {
        CancelTrick(false);
        ragdoll.EnableRagdoll();

        //add forces to ragdoll
        float rand = 10.0f * Random.Range(-verticalSpeed, verticalSpeed);
        Vector3 force = new Vector3(rand, Mathf.Abs(verticalSpeed), 0.0f);
        ragdoll.AddForce(force);
        Vector3 torque = new Vector3(0.0f, 0.0f, -10.0f * force.x);
        ragdoll.AddTorque(torque);
        //close eyes
        headControl.SetEyesClosed(1.0f);
        horizontalSpeed = 0.0f;
        verticalSpeed = 0.0f;
        inAir = false;
        landingSpeed = 0.0f;
        trainingFX.PlayFalling(hippoPos);
        ++numFails;
        OnFailedAttempt();
    }

    private void CancelTrick(bool resetRotation)
    {
        if (resetRotation)
        {
            hippoControl.transform.localRotation = Quaternion.identity;
        }
        hippoControl.ResetJumpTrick();
    }

    public override void OnUp(Vector2 position)
    {
        // A release counts only while the indicator is shown and no result, trick or fall is
        // pending, so one press decides one jump.
        if (nextTrickAnim != 0 || trickResult != TrickResult.None || ragdoll.IsActive || !jumpIndicator.IsVisible)
        {
            return;
        }

        if (jumpIndicator.IsSafe)
        {
            trickResult = TrickResult.Success;
        }
        else
        {
            trickResult = TrickResult.Fail;
        }

        jumpIndicator.SetSpeed(0.0f, 0.0f, 0.0f);

        base.OnUp(position);
    }
}
