using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The training room from TrainingRoom.Build (the start's scene), entered with the hippo's data from
// the locker room. The tests play the device (taps, releases, tilt) and the countdown's clip.
public class TrainingRoomTests
{
	// a plain exercise to count attempts with
	private class Drill : Exercise
	{
		public void Win() { ++numWins; }
		public void Fail() { OnFailedAttempt(); }
		protected override void OnAwake() { }
		protected override void OnUpdate() { }
		protected override void OnObjectDestroy() { }
		protected override void OnObjectEnable() { }
		protected override void OnObjectDisable() { }
		public override void SetPaused(bool paused) { }
	}

	private static HippoAttributes Hippo { get { return (HippoAttributes)HippoAttributes.Instance; } }

	// HippoAttributes comes along from the locker room: a named hippo, tutorials done unless fresh
	private static void Enter(bool tutorialsDone = true)
	{
		Host.Reset();
		SaveData.Hippo save = new SaveData.Hippo { name = "Hugo", fitnessPoints = 5 };
		if (tutorialsDone)
		{
			save.tutorial = new[] { "Dance", "Trampoline", "Unicycle" }.Select(n => new SaveData.Tutorial(n, true)).ToArray();
		}
		SaveGameManager.WriteSaveGame(save, "hippo_data.sav");
		GameObject go = new GameObject("HippoAttributes");
		go.SetActive(false);
		go.AddComponent<ItemManager>().items = new Item[0];
		go.AddComponent<AchievementHandler>();
		go.AddComponent<HippoAttributes>();
		go.SetActive(true);
		TrainingRoom.Build();
		Host.Step();
	}

	private static GameObject Get(string name) { return GameObject.Find(name); }

	// a tap on an empty part of the screen
	private static void Release()
	{
		Host.Tap(new Vector2(900, 700));
		Host.Step();
	}

	// the countdown's clip plays once through
	private static void CountDown()
	{
		Get("Countdown").GetComponent<Animator>().Play("Countdown");
		Host.Run(1.1f);
	}

	private static int LitButton()
	{
		for (int i = 0; i < 4; i++)
		{
			if (Get("DanceButton" + i).GetComponent<Image>().sprite.name == "DanceButtonOn")
			{
				return i;
			}
		}
		return -1;
	}

	// presses the lit buttons until the sequence is won
	private static void DanceSequence()
	{
		while (Get("DanceButtons") != null && LitButton() >= 0)
		{
			Host.Tap(Get("DanceButton" + LitButton()));
			Host.Step();
		}
	}

	private static void StepUntil(System.Func<bool> done)
	{
		for (int i = 0; i < 900 && !done(); i++)
		{
			Host.Step();
		}
		Assert.True(done());
	}

	private static string LastCycle() { return Host.Log.Last(l => l.StartsWith("start new cycle")); }

	[Fact]
	public void ExerciseEndsWithScorePopupAndRecordMark()
	{
		Enter();
		Host.Tap(Get("StartDance"));
		Host.Step();
		Assert.Null(Get("ExerciseMenu"));
		CountDown();
		DanceSequence();
		Host.Run(0.5f);
		Assert.Null(Get("PopupScore"));   // held back while the exercise runs

		Host.Tap(Get("StopExercise"));
		Host.Run(0.1f);
		Assert.Equal(1, Hippo.GetExerciseScore("Dance"));
		Assert.Equal("Dance: 1 points", Get("PopupScore").transform.Find("Text").GetComponent<Text>().text);
		Assert.NotNull(Get("Record"));
		Host.Tap(Get("PopupScoreOK"));

		// the same score again is no record
		Host.Tap(Get("StartDance"));
		Host.Step();
		CountDown();
		DanceSequence();
		Host.Tap(Get("StopExercise"));
		Host.Run(0.1f);
		Assert.NotNull(Get("PopupScore"));
		Assert.Null(Get("Record"));
	}

	[Fact]
	public void DanceWinsLongerSequencesAndAFailStartsOverAtDifficultyOne()
	{
		Enter();
		Host.Tap(Get("StartDance"));
		Host.Step();
		CountDown();
		Assert.EndsWith("Sequence: 3", LastCycle());
		DanceSequence();
		Assert.Equal(15, Hippo.FitnessPoints);

		Host.Run(3.1f);   // the hippo dances its new dance
		Assert.EndsWith("Sequence: 4", LastCycle());
		Assert.Contains("time: " + 2.55f + " ", LastCycle());

		// a wrong button loses: the hippo's fail, then a new countdown at difficulty 1
		Host.Tap(Get("DanceButton" + ((LitButton() + 1) % 4)));
		Host.Step();
		Assert.True(Get("Hippo").GetComponent<HippoTrainingControl>().IsDanceFail);
		Host.Run(1.1f);
		Assert.NotNull(Get("Countdown"));
		CountDown();
		Assert.EndsWith("Sequence: 3", LastCycle());

		// too late loses as well
		Host.Run(3f);
		Assert.True(Get("Hippo").GetComponent<HippoTrainingControl>().IsDanceFail);
	}

	[Fact]
	public void TrampolineTricksInTheSafeZoneAndFallsOutsideIt()
	{
		Enter();
		Transform hippo = Get("Hippo").transform;
		Host.Tap(Get("StartTrampoline"));
		Host.Run(2f);
		Assert.Equal(3f, hippo.position.x, 3);
		RectTransform zone = (RectTransform)Get("SafeZone").transform;
		Assert.Equal(0.65, zone.anchorMax.x - zone.anchorMin.x, 0.001);

		// a release in the safe zone: a trick on a later take-off, points, then a smaller zone
		Release();
		StepUntil(() => hippo.GetComponent<Animator>().GetInteger("JumpTrick") > 0);
		Assert.True(Hippo.FitnessPoints > 5);
		StepUntil(() => Get("JumpIndicator") != null);
		Assert.Equal(0.65 * 0.87, zone.anchorMax.x - zone.anchorMin.x, 0.001);

		// a release as the marker starts over is outside it: the hippo falls, the zone starts over
		Release();
		RagdollControl ragdoll = hippo.GetComponentInChildren<RagdollControl>();
		StepUntil(() => ragdoll.IsActive);
		StepUntil(() => !ragdoll.IsActive);
		Assert.True(Vector3.Distance(new Vector3(3, 1, 0), hippo.position) < 0.05f);   // back on the cloth
		Assert.Equal(0.65, zone.anchorMax.x - zone.anchorMin.x, 0.001);
	}

	[Fact]
	public void UnicycleSteersByTiltWithTheFeetOnThePedals()
	{
		Enter();
		Transform hippo = Get("Hippo").transform;
		Vector3 spot = hippo.position;
		Host.Tap(Get("StartUnicycle"));
		Input.acceleration = new Vector3(0.5f, 0f, -0.5f);
		Host.Run(1f);

		Transform cycle = Get("Cycle").transform;
		Assert.Equal(180f + 45f, cycle.localEulerAngles.y, 0);
		Assert.True(Vector3.Distance(cycle.position, new Vector3(-3, 0, 0)) > 0.3f);
		Assert.True(Vector3.Distance(Get("LeftFoot").transform.position, Get("LeftPedal").transform.position) < 0.01f);
		Assert.True(Vector3.Distance(Get("RightFoot").transform.position, Get("RightPedal").transform.position) < 0.01f);

		Host.Tap(Get("StopExercise"));
		Host.Step();
		Assert.Equal(spot, hippo.position);
		Assert.Null(Get("Cycle"));
	}

	[Fact]
	public void HighscoresListEachBestAndRefreshOnOpen()
	{
		Enter();
		Hippo.SetExerciseScore("Trampoline", 7);
		Host.Tap(Get("ShowHighscores"));
		Host.Step();
		Score[] rows = Get("HighscoreList").GetComponentsInChildren<Score>();
		Assert.Equal(new[] { "Karate", "Trampoline", "Rope jumping", "Dance" }, rows.Select(r => r.exercise.text));
		Assert.Equal(new[] { "0", "7", "0", "0" }, rows.Select(r => r.score.text));
		Assert.Equal("Highscores of Hugo", Get("HighscoresHeader").GetComponent<Text>().text);

		Host.Tap(Get("CloseHighscores"));
		Hippo.SetExerciseScore("Dance", 3);
		Host.Tap(Get("ShowHighscores"));
		Host.Step();
		Assert.Equal("3", rows[3].score.text);
	}

	[Fact]
	public void TutorialPausesTheFirstRunOnly()
	{
		Enter(false);
		Transform hippo = Get("Hippo").transform;
		Host.Tap(Get("StartTrampoline"));
		Host.Run(1f);
		Assert.NotNull(Get("TrampolineTutorial"));
		Assert.Null(Get("JumpIndicator"));
		Assert.Equal(1f, hippo.position.y, 3);   // paused where it stands

		// stopped before it is done: it shows again
		Host.Tap(Get("StopExercise"));
		Host.Tap(Get("StartTrampoline"));
		Host.Step();
		Assert.NotNull(Get("TrampolineTutorial"));

		Host.Tap(Get("TrampolineTutorialDone"));
		Host.Run(1f);
		Assert.NotEqual(1f, hippo.position.y, 3);
		Assert.True(Hippo.IsTutorialDone("Trampoline"));

		Host.Tap(Get("StopExercise"));
		Host.Tap(Get("StartTrampoline"));
		Host.Step();
		Assert.Null(Get("TrampolineTutorial"));
	}

	[Fact]
	public void ScoreIsTheBestAttemptOfTheRun()
	{
		Enter();
		GameObject go = new GameObject("Drill");
		go.SetActive(false);
		Drill drill = go.AddComponent<Drill>();
		drill.enabled = false;
		go.SetActive(true);

		drill.enabled = true;
		drill.Win();
		drill.Win();
		drill.Fail();
		drill.Win();
		drill.enabled = false;
		Assert.Equal(2, Hippo.GetExerciseScore("Drill"));
		Host.Run(0.1f);
		Host.Tap(Get("PopupScoreOK"));

		// a run without a win keeps nothing and shows nothing
		drill.enabled = true;
		drill.enabled = false;
		Host.Run(0.2f);
		Assert.Null(Get("PopupScore"));
	}
}
