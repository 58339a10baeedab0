using UnityEngine;

/// <summary>
/// Base of the training room's exercises: enabling the component starts the exercise, disabling it
/// ends it. An attempt lasts until a failed one; the best attempt of a run (its wins) is the score.
/// The first run shows the tutorial and stays paused until the tutorial is closed.
/// </summary>
public abstract class Exercise : MonoBehaviour
{
	// points for the hippo per win
	public int fitnessPoints = 10;
	// shown on the first run; closing it (deactivating it) finishes the tutorial
	public GameObject tutorial;

	protected HippoTrainingControl hippoControl;
	protected HeadControl headControl;
	protected TrainingFX trainingFX;
	protected RagdollControl ragdoll;

	// wins of the current attempt, fails of the run
	protected int numWins;
	protected int numFails;

	protected bool isPaused;

	private TrainingRoomUI trainingRoomUI;
	private int bestWins;
	private bool tutorialShown;
	private bool touchDown;

	// where the hippo stood when the exercise started
	private Vector3 hippoPosition;
	private Quaternion hippoRotation;

	protected bool IsPaused { get { return isPaused; } }

	protected bool IsTutorialActive { get { return tutorial != null && tutorial.activeSelf; } }

	// scores and tutorials are kept under the class name, e.g. "Dance"
	private string ExerciseName { get { return GetType().Name; } }

	#region MonoBehaviour

	void Awake()
	{
		hippoControl = FindObjectOfType<HippoTrainingControl>();
		headControl = hippoControl.GetComponentInChildren<HeadControl>();
		trainingFX = FindObjectOfType<TrainingFX>();
		trainingRoomUI = FindObjectOfType<TrainingRoomUI>();

		if (tutorial != null)
		{
			tutorial.SetActive(false);
		}

		OnAwake();
	}

	void OnEnable()
	{
		hippoPosition = hippoControl.transform.position;
		hippoRotation = hippoControl.transform.rotation;

		numWins = 0;
		numFails = 0;
		bestWins = 0;
		isPaused = false;
		// the touch that started the exercise is not one of its own
		touchDown = false;

		if (trainingRoomUI != null)
		{
			trainingRoomUI.OnBeginExercise(this);
		}

		OnObjectEnable();

		if (tutorial != null && !HippoAttributes.Instance.IsTutorialDone(ExerciseName))
		{
			tutorial.SetActive(true);
			tutorialShown = true;
			Pause(true);
		}
	}

	void Update()
	{
		// A paused exercise takes no touches, so the one closing the tutorial is not counted.
		if (Input.GetMouseButtonDown(0))
		{
			touchDown = !isPaused;
		}
		if (Input.GetMouseButtonUp(0) && touchDown)
		{
			touchDown = false;
			OnUp(Input.mousePosition);
		}

		if (tutorialShown && !IsTutorialActive)
		{
			// closed: later runs start without it
			tutorialShown = false;
			HippoAttributes.Instance.SetTutorial(ExerciseName, true);
			Pause(false);
		}

		OnUpdate();
	}

	void OnDisable()
	{
		OnObjectDisable();

		// an unfinished tutorial shows again next time
		if (tutorial != null)
		{
			tutorial.SetActive(false);
		}
		tutorialShown = false;
		isPaused = false;

		Debug.Log(string.Format("{0} ended: best {1} wins, {2} fails", ExerciseName, Mathf.Max(bestWins, numWins), numFails));

		if (HippoAttributes.Instance != null)
		{
			HippoAttributes.Instance.ResetOverrideMood();
			// a zero score is not kept
			HippoAttributes.Instance.SetExerciseScore(ExerciseName, Mathf.Max(bestWins, numWins));
		}
	}

	void OnDestroy()
	{
		OnObjectDestroy();
	}

	#endregion

	#region Hooks

	protected abstract void OnAwake();

	protected abstract void OnUpdate();

	protected abstract void OnObjectDestroy();

	protected abstract void OnObjectEnable();

	protected abstract void OnObjectDisable();

	public abstract void SetPaused(bool paused);

	// a touch released at a screen point
	public virtual void OnUp(Vector2 position)
	{
	}

	#endregion

	// Ends the attempt: its wins count if they are the best of the run.
	protected void OnFailedAttempt()
	{
		bestWins = Mathf.Max(bestWins, numWins);
		numWins = 0;
	}

	protected void ResetHippoTransform()
	{
		if (hippoControl != null)
		{
			hippoControl.transform.position = hippoPosition;
			hippoControl.transform.rotation = hippoRotation;
		}
	}

	// The flag is set here too, as not every exercise keeps it in SetPaused.
	private void Pause(bool paused)
	{
		SetPaused(paused);
		isPaused = paused;
	}
}
