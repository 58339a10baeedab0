/*
 * Runs a dance minigame by polling DanceButtons each frame. A win awards fitness points, raises
 * difficulty and plays a newly drawn dance for DanceTime seconds. A loss plays a fail animation
 * and drops difficulty back to one. A new button round starts only when no round, dance, tutorial
 * or countdown is running and canStart is set. RunCountdown is the only code that sets canStart;
 * it is started on enable when a countdown is set, on unpause, and while the fail animation plays
 * after a loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dance : Exercise {

    public Transform startPosition;
    public DanceButtons DanceUI;
	public Animator countdown;

    public float DanceTime = 3.0f;
 
    public int DanceTypes = 30;
	public float maxButtontime = 3, minButtonTime = 0.75f;

	public int minSequenceLength = 3, maxSequenceLength = 8;

    int currentDance = -1;

    bool dancing;
	bool loosing;
    float startDanceTime;
	float startLooseTime;

	int currDifficulty = 1;
	const int maxDifficulty = 10;

    List<int> DanceIds = new List<int>();

	bool countingDown;
	bool canStart;

    protected override void OnAwake()
    {
		DanceUI.gameObject.SetActive(false);

        GenerateDanceIdList();
    }
    void GenerateDanceIdList()
    {
        DanceIds = new List<int>();
        for (int i = 0; i < DanceTypes; i++)
        {
            DanceIds.Add(i);
        }
    }
    /// <summary>
    /// Draws without replacement, so each of the DanceTypes ids plays once before any repeats. The
    /// pool is refilled as soon as it empties, so the next call still has ids to draw from.
    /// </summary>
    int GetRandomDance()
    {
        int index = Random.Range(0, DanceIds.Count);
        int result = DanceIds[index];
        DanceIds.RemoveAt(index);
        Debug.Log(result);

        if (DanceIds.Count == 0)
        {
            GenerateDanceIdList();
        }
        return result;
    }

    protected override void OnUpdate()
    {
		SetPaused (IsTutorialActive);
		if (IsPaused) {
			return;
		}
		// The !dancing guard matters because HasWon stays set until StartNewCycle clears it. That
		// restart only runs after dancing ends, so each win is rewarded once.
		if (DanceUI.HasWon && !dancing)
        {
            DanceUI.gameObject.SetActive(false);
            
            currentDance = GetRandomDance(); 
            Debug.Log("Dance sequence won, new animation" + currentDance);

			HippoAttributes.Instance.AddFitnessPoints( fitnessPoints );

			hippoControl.SetDanceType (currentDance);
			hippoControl.StopCurrentDance ();
            dancing = true;

            startDanceTime = Time.realtimeSinceStartup;
			currDifficulty++;
			++numWins;
        }
        else if (DanceUI.HasLost && !loosing)
        {
            DanceUI.gameObject.SetActive(false);
            Debug.Log("Dance Sequence LOST");
            dancing = false;
			loosing = true;
            OnFailedAttempt();

			hippoControl.FailDance();

			startLooseTime = Time.realtimeSinceStartup;
			currDifficulty = 1;
			canStart = false;
        }

		// Restarts the countdown while the fail animation plays; RunCountdown waits for it to end
		// before counting down.
		if (hippoControl.IsDanceFail && loosing) {
			StartCoroutine (RunCountdown ());
		}
        if (dancing)
        {
            if( Time.realtimeSinceStartup - startDanceTime >= DanceTime)
            {
                dancing = false;
            }
        }
		if (!DanceUI.IsPlaying && !dancing && !IsTutorialActive && !countingDown && canStart)
        {
			loosing = false;
            DanceUI.gameObject.SetActive(true);
			DanceUI.StartNewCycle(GetCurrentDifficultyTime(), GetCurrentDifficultySeqLength());
        }
    }

	/// <summary>
	/// Press time shrinks linearly from maxButtontime to minButtonTime. With the defaults,
	/// difficulty 1 gives 3 - 0.1 * 2.25 = 2.775 seconds, and difficulty 10 or more gives 0.75.
	/// </summary>
	float GetCurrentDifficultyTime()
	{
		return maxButtontime - (Mathf.Clamp (currDifficulty, 0, maxDifficulty) / (float)maxDifficulty) * (maxButtontime - minButtonTime);
	}

	/// <summary>
	/// Length grows from minSequenceLength to maxSequenceLength and the cast truncates. With the
	/// defaults, difficulty 1 gives 3.5, so 3 buttons; difficulty 5 gives 5 and difficulty 10 gives
	/// 8.
	/// </summary>
	int GetCurrentDifficultySeqLength()
	{
		return (int)((Mathf.Clamp (currDifficulty, 0, maxDifficulty) / (float)maxDifficulty) * (maxSequenceLength - minSequenceLength) + minSequenceLength);
	}

    protected override void OnObjectDestroy()
    {

    }
    protected override void OnObjectDisable()
    {
        DanceUI.ResetCycle();
        if (DanceUI != null)
        {
            DanceUI.gameObject.SetActive(false);
        }
		if (countdown != null) {
			countdown.gameObject.SetActive (false);
		}
        hippoControl.SetDance(false);
		StopAllCoroutines ();
	}

    protected override void OnObjectEnable()
    {
        dancing = false;
		loosing = false;

		currDifficulty = 1;
		this.hippoControl.transform.position = startPosition.position;
		this.hippoControl.transform.rotation = startPosition.rotation;
		hippoControl.SetDanceType (-1);
		hippoControl.SetDance (true);

		HippoAttributes.Instance.SetOverrideMood (1f);

		if (countdown != null) {
			countdown.gameObject.SetActive (true);
			StartCoroutine (RunCountdown ());
		}
    }

	public override void SetPaused(bool paused)
	{
		// OnUpdate calls this every frame with the tutorial state, so returning on no change keeps
		// the countdown from restarting each frame.
		if (paused == isPaused)
			return;

		isPaused = paused;

		DanceUI.Paused = paused;

		// Pausing drops the current round, so after unpausing a fresh round starts once the
		// countdown ends.
		if (paused == true) {			
			countdown.gameObject.SetActive (false);
			DanceUI.gameObject.SetActive (false);
			DanceUI.ResetCycle ();
		} else {
			countdown.gameObject.SetActive (true);
			StartCoroutine (RunCountdown ());
		}
	}

	/// <summary>
	/// Waits for the fail animation to end, then shows the countdown until its layer 0 state
	/// reaches normalized time 1. Only then does it allow the next round.
	/// </summary>
	IEnumerator RunCountdown()
	{
		countingDown = true;
		while (hippoControl.IsDanceFail) {
			yield return new WaitForEndOfFrame ();
		}
		countdown.gameObject.SetActive (true);
		while (countdown.GetCurrentAnimatorStateInfo (0).normalizedTime < 1)
		{
			yield return new WaitForEndOfFrame ();
		}
		countingDown = false;
		canStart = true;

		countdown.gameObject.SetActive (false);

		yield return null;
	}
}
