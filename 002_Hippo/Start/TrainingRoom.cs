/*
 * Builds the training room entirely in code, as a scene would hold it: a camera with a physics
 * raycaster, the event system, the hippo, an effects object, a canvas with the room's UI, the
 * three exercises with their UI and tutorials, and the way back to the locker room. Every root
 * object is created inactive, or switched off at once, so each component's fields are filled
 * before Awake runs. This includes private serialized fields, which SetField sets by reflection.
 * Build activates the roots in a fixed order at the end. BuildUI must come before
 * BuildExerciseMenu, which finds the highscores panel under the canvas by name.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The training room as its scene holds it: the camera with the event system and raycaster, the
/// hippo, the three exercises with their parts, the room's UI (exercise menu, score and level-up
/// popups, highscores, tutorials) and the way back to the locker room. HippoAttributes comes along
/// from the locker room (or a test creates it first). Each part is built inactive, so its fields
/// are set before Awake, and woken in the order the parts find each other.
/// </summary>
public static class TrainingRoom
{
	public const string SceneName = "training_room";

	public static void Build()
	{
		// With no parent this object comes back inactive, so the Camera and raycaster added below
		// wait for the activation at the end of Build.
		GameObject cameraObject = NewObject(null, "Main Camera", new Vector3(0, 1.5f, -8));
		// The tag is what lets Camera.main find this camera.
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		// The PhysicsRaycaster lets the event system send pointer events to 3D colliders, such as
		// the hippo's box.
		cameraObject.AddComponent<PhysicsRaycaster>();

		GameObject eventSystem = NewObject(null, "EventSystem", Vector3.zero);
		eventSystem.AddComponent<EventSystem>();

		GameObject hippo = BuildHippo();

		GameObject fx = NewObject(null, "TrainingFX", Vector3.zero);
		fx.AddComponent<TrainingFX>();

		GameObject canvas = LockerRoom.NewUI(null, "Canvas", new Vector2(512, 384), new Vector2(1024, 768));
		// The canvas is switched off before any component goes on it, so nothing under it wakes
		// until Build activates it.
		canvas.SetActive(false);
		canvas.AddComponent<Canvas>();

		// templates a scene keeps as prefabs
		GameObject prefabs = LockerRoom.NewUI(null, "Prefabs", Vector2.zero, Vector2.zero);
		// This holder is never activated here, so the score row template under it never runs its
		// own Score component.
		prefabs.SetActive(false);

		TrainingRoomUI ui = BuildUI(canvas, prefabs);
		GameObject exercises = NewObject(null, "Exercises", Vector3.zero);
		// The UI gets the exercises' parent before the exercises exist.
		ui.exerciseFolder = exercises.transform;
		Dance dance = BuildDance(exercises, canvas);
		Trampoline trampoline = BuildTrampoline(exercises, canvas);
		Unicycle unicycle = BuildUnicycle(exercises, canvas);
		// The menu must come after BuildUI because it looks up the Highscores panel under the
		// canvas.
		BuildExerciseMenu(canvas, dance, trampoline, unicycle);

		GameObject back = NewObject(null, "ReturnToLocker", Vector3.zero);
		back.AddComponent<ReturnToLocker>();

		// awake in the order the parts find each other: raycaster and hippo, then the UI, then the exercises
		cameraObject.SetActive(true);
		eventSystem.SetActive(true);
		hippo.SetActive(true);
		fx.SetActive(true);
		canvas.SetActive(true);
		// Activating this folder wakes Dance, Trampoline and Unicycle, but each was disabled when
		// built, so none of them updates until its start button enables it.
		exercises.SetActive(true);
		back.SetActive(true);
	}

	private static GameObject BuildHippo()
	{
		GameObject hippo = NewObject(null, "Hippo", Vector3.zero);
		// The hippo is turned 180 degrees about Y to face the camera, which sits at z = -8 looking
		// down +Z.
		hippo.transform.rotation = Quaternion.Euler(0, 180, 0);
		hippo.layer = HippoControl.Layer;
		BoxCollider box = hippo.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.8f, 0);
		// Centre 0.8 and height 1.6 make the box span y = 0 to 1.6, from the feet to just above
		// the head at 1.5.
		box.size = new Vector3(1.2f, 1.6f, 1.0f);

		HippoTrainingControl control = hippo.AddComponent<HippoTrainingControl>();
		// The Animator sits on the hippo object itself, next to HippoTrainingControl.
		control.bodyAnimator = hippo.AddComponent<Animator>();

		GameObject head = NewObject(hippo, "Head", new Vector3(0, 1.5f, 0.3f));
		head.AddComponent<HeadControl>().head = head.transform;
		NewObject(hippo, "Body", new Vector3(0, 0.8f, 0)).AddComponent<RagdollControl>();
		NewObject(hippo, "Attachments", new Vector3(0, 0.8f, 0)).AddComponent<ItemAttachments>();
		control.leftFoot = NewObject(hippo, "LeftFoot", new Vector3(-0.3f, 0, 0)).transform;
		// The feet sit on the ground plane at x = -0.3 and 0.3.
		control.rightFoot = NewObject(hippo, "RightFoot", new Vector3(0.3f, 0, 0)).transform;
		return hippo;
	}

	private static TrainingRoomUI BuildUI(GameObject canvas, GameObject prefabs)
	{
		GameObject uiObject = LockerRoom.NewUI(canvas, "TrainingRoomUI", Vector2.zero, new Vector2(1024, 768));
		uiObject.AddComponent<Fader>();
		TrainingRoomUI ui = uiObject.AddComponent<TrainingRoomUI>();

		// the level-up popup and the new-score popup, closed by their buttons
		GameObject levelUp = NewPopup(canvas, "PopupLevelUp");
		for (int i = 0; i < 3; i++)
		{
			// x = -100 + 100·i puts the three 80-wide slots at -100, 0 and 100, with gaps of 20
			// between them.
			LockerRoom.NewUI(levelUp, "Slot_" + i, new Vector2(-100 + 100 * i, -40), new Vector2(80, 80)).AddComponent<RawImage>();
		}
		// This cast, like the others on NewUI results, throws InvalidCastException unless the
		// transform is a RectTransform.
		ui.popupNewLevel = (RectTransform)levelUp.transform;

		GameObject newScore = NewPopup(canvas, "PopupScore");
		LockerRoom.NewUI(newScore, "Record", new Vector2(150, 80), new Vector2(60, 60)).AddComponent<Image>();
		ui.popupHighscore = (RectTransform)newScore.transform;

		// the highscores panel, opened from the exercise menu
		GameObject panel = LockerRoom.NewUI(canvas, "Highscores", Vector2.zero, new Vector2(500, 400));
		panel.SetActive(false);
		panel.AddComponent<Image>();
		Highscores highscores = panel.AddComponent<Highscores>();
		highscores.header = NewText(panel, "HighscoresHeader", new Vector2(0, 170), "");
		highscores.list = (RectTransform)LockerRoom.NewUI(panel, "HighscoreList", Vector2.zero, new Vector2(400, 300)).transform;
		Button close = NewButton(panel, "CloseHighscores", new Vector2(0, -170), "OK");
		close.onClick.AddListener(() => panel.SetActive(false));

		GameObject row = LockerRoom.NewUI(prefabs, "ScoreRow", Vector2.zero, new Vector2(400, 40));
		Score score = row.AddComponent<Score>();
		score.panel = (RectTransform)row.transform;
		score.exercise = NewText(row, "Exercise", new Vector2(-100, 0), "");
		score.score = NewText(row, "Points", new Vector2(100, 0), "");
		// Highscores gets the inactive row under Prefabs as its template.
		highscores.prefabScore = score;

		return ui;
	}

	private static Dance BuildDance(GameObject exercises, GameObject canvas)
	{
		GameObject room = NewObject(exercises, "Dance", Vector3.zero);
		Dance dance = room.AddComponent<Dance>();
		// The exercise is disabled so it does not run before its menu button enables it.
		dance.enabled = false;

		GameObject start = NewObject(room, "DanceStart", Vector3.zero);
		start.transform.rotation = Quaternion.Euler(0, 180, 0);
		dance.startPosition = start.transform;

		// the buttons to press in sequence, each with its timer ring
		GameObject buttonsObject = LockerRoom.NewUI(canvas, "DanceButtons", new Vector2(0, -250), new Vector2(600, 150));
		buttonsObject.SetActive(false);
		DanceButtons danceButtons = buttonsObject.AddComponent<DanceButtons>();
		Sprite off = NewSprite("DanceButtonOff");
		Sprite on = NewSprite("DanceButtonOn");
		DanceButtons.DanceButton[] buttons = new DanceButtons.DanceButton[4];
		for (int i = 0; i < buttons.Length; i++)
		{
			// x = -225 + 150·i places the four buttons at -225, -75, 75 and 225, centred in the
			// 600-wide panel.
			GameObject b = LockerRoom.NewUI(buttonsObject, "DanceButton" + i, new Vector2(-225 + 150 * i, 0), new Vector2(85.3f, 85.3f));
			GameObject fill = LockerRoom.NewUI(b, "Fill" + i, Vector2.zero, new Vector2(85.3f, 85.3f));
			fill.SetActive(false);
			buttons[i] = new DanceButtons.DanceButton();
			buttons[i].graphic = b.AddComponent<Image>();
			buttons[i].fillObject = fill;
			buttons[i].fill = fill.AddComponent<Image>();
			buttons[i].inactiveButton = off;
			buttons[i].activeButton = on;
			// Each pass gets its own copy; capturing i itself would give every listener the final
			// value 4.
			int id = i;
			b.AddComponent<Button>().onClick.AddListener(() => danceButtons.OnButtonPressed(id));
		}
		// These fields are set by name, so a misspelt name throws ArgumentException while the room
		// is being built, not later when the dance runs.
		SetField(danceButtons, "Buttons", buttons);
		SetField(danceButtons, "minSequenceLength", 3);
		SetField(danceButtons, "maxSequenceLength", 8);
		SetField(danceButtons, "minButtonLife", 0.75f);
		SetField(danceButtons, "maxButtonLife", 3.0f);
		SetField(danceButtons, "animOnEType", EasingFunctions.EaseType.EaseOutBack);
		SetField(danceButtons, "animOffEType", EasingFunctions.EaseType.EaseInQuad);
		SetField(danceButtons, "animDuration", 0.2f);
		dance.DanceUI = danceButtons;

		// 3, 2, 1: its clip plays once when shown
		GameObject countdown = LockerRoom.NewUI(canvas, "Countdown", new Vector2(0, 100), new Vector2(200, 200));
		countdown.SetActive(false);
		NewText(countdown, "CountdownText", Vector2.zero, "3 2 1");
		// The Animator is added without a controller.
		dance.countdown = countdown.AddComponent<Animator>();

		dance.tutorial = NewTutorial(canvas, "DanceTutorial", "Tap each button when it lights up, in time.");
		return dance;
	}

	private static Trampoline BuildTrampoline(GameObject exercises, GameObject canvas)
	{
		// The exercises stand side by side: the dance at x = 0, the trampoline at 3 and the
		// unicycle at -3.
		GameObject room = NewObject(exercises, "Trampoline", new Vector3(3, 0, 0));
		Trampoline trampoline = room.AddComponent<Trampoline>();
		trampoline.enabled = false;

		GameObject model = NewObject(room, "TrampolineModel", Vector3.zero);
		trampoline.trampoline = model;
		trampoline.trampolineJoint = NewObject(model, "TrampolineJoint", new Vector3(0, 1, 0)).transform;

		// where the hippo's feet touch the cloth at rest
		GameObject start = NewObject(room, "TrampolineStart", new Vector3(0, 1, 0));
		start.transform.rotation = Quaternion.Euler(0, 180, 0);
		trampoline.startPosition = start.transform;
		trampoline.rotationCenter = NewObject(room, "RotationCenter", new Vector3(0, 2, 0)).transform;

		// the release indicator: a marker running over a bar with the safe zone in its middle
		GameObject bar = LockerRoom.NewUI(canvas, "JumpIndicator", new Vector2(350, 0), new Vector2(60, 400));
		bar.SetActive(false);
		bar.AddComponent<Image>();
		JumpIndicator indicator = bar.AddComponent<JumpIndicator>();
		// The zone's width of 60 matches the bar, and its height starts at zero.
		GameObject zone = LockerRoom.NewUI(bar, "SafeZone", Vector2.zero, new Vector2(60, 0));
		zone.AddComponent<Image>();
		indicator.safeZone = (RectTransform)zone.transform;
		// The 70-wide marker sticks out 5 on each side of the 60-wide bar.
		GameObject marker = LockerRoom.NewUI(bar, "Marker", Vector2.zero, new Vector2(70, 10));
		marker.AddComponent<Image>();
		indicator.marker = (RectTransform)marker.transform;
		trampoline.jumpIndicator = indicator;

		trampoline.tutorial = NewTutorial(canvas, "TrampolineTutorial", "Let go while the marker is in the green zone to do a trick.");
		return trampoline;
	}

	private static Unicycle BuildUnicycle(GameObject exercises, GameObject canvas)
	{
		GameObject room = NewObject(exercises, "Unicycle", new Vector3(-3, 0, 0));
		Unicycle unicycle = room.AddComponent<Unicycle>();
		unicycle.enabled = false;

		GameObject cycleObject = NewObject(room, "Cycle", Vector3.zero);
		cycleObject.transform.rotation = Quaternion.Euler(0, 180, 0);
		Cycle cycle = cycleObject.AddComponent<Cycle>();
		cycle.seat = NewObject(cycleObject, "Seat", new Vector3(0, 0.6f, 0)).transform;
		GameObject wheel = NewObject(cycleObject, "Wheel", new Vector3(0, 0.25f, 0));
		cycle.wheel = wheel.transform;
		// The pedals are children of the wheel, so they turn with it. They sit at opposite
		// offsets, 0.3 apart across the wheel and 0.24 apart along it.
		cycle.leftPedal = NewObject(wheel, "LeftPedal", new Vector3(-0.15f, 0, 0.12f)).transform;
		cycle.rightPedal = NewObject(wheel, "RightPedal", new Vector3(0.15f, 0, -0.12f)).transform;
		unicycle.cycle = cycle;

		unicycle.tutorial = NewTutorial(canvas, "UnicycleTutorial", "Tilt the device to steer; tip it forward to ride faster.");
		return unicycle;
	}

	// the exercises' start buttons and highscores; a stop button while one runs
	private static void BuildExerciseMenu(GameObject canvas, Dance dance, Trampoline trampoline, Unicycle unicycle)
	{
		GameObject menu = LockerRoom.NewUI(canvas, "ExerciseMenu", new Vector2(-400, 0), new Vector2(200, 400));
		GameObject stop = NewButton(canvas, "StopExercise", new Vector2(-400, 300), "Stop").gameObject;
		stop.SetActive(false);

		// The array order sets the button heights: y = 120 - 80·i gives 120, 40 and -40, with the
		// Highscores button below them at -140.
		Exercise[] exercises = { dance, trampoline, unicycle };
		for (int i = 0; i < exercises.Length; i++)
		{
			// The variable is declared inside the loop so each listener captures its own exercise.
			Exercise exercise = exercises[i];
			// The button name and label come from the GameObject names the builders gave: Dance,
			// Trampoline and Unicycle.
			Button start = NewButton(menu, "Start" + exercise.name, new Vector2(0, 120 - 80 * i), exercise.name);
			start.onClick.AddListener(() =>
			{
				menu.SetActive(false);
				stop.SetActive(true);
				exercise.enabled = true;
			});
		}
		// Stop disables all three exercises, not only the one that was started, and brings the
		// menu back.
		stop.GetComponent<Button>().onClick.AddListener(() =>
		{
			dance.enabled = false;
			trampoline.enabled = false;
			unicycle.enabled = false;
			stop.SetActive(false);
			menu.SetActive(true);
		});

		// Transform.Find also finds the inactive panel; if the child is missing, Find gives null
		// and .gameObject throws.
		GameObject panel = canvas.transform.Find("Highscores").gameObject;
		NewButton(menu, "ShowHighscores", new Vector2(0, -140), "Highscores").onClick.AddListener(() => panel.SetActive(true));
	}

	private static GameObject NewPopup(GameObject canvas, string name)
	{
		GameObject popup = LockerRoom.NewUI(canvas, name, Vector2.zero, new Vector2(400, 300));
		popup.AddComponent<Image>();
		NewText(popup, "Header", new Vector2(0, 110), "");
		NewText(popup, "Text", new Vector2(0, 40), "");
		// Each popup's OK button only deactivates that popup.
		NewButton(popup, name + "OK", new Vector2(0, -110), "OK").onClick.AddListener(() => popup.SetActive(false));
		return popup;
	}

	private static GameObject NewTutorial(GameObject canvas, string name, string text)
	{
		GameObject panel = LockerRoom.NewUI(canvas, name, Vector2.zero, new Vector2(500, 300));
		panel.AddComponent<Image>();
		NewText(panel, name + "Text", new Vector2(0, 50), text);
		NewButton(panel, name + "Done", new Vector2(0, -100), "OK").onClick.AddListener(() => panel.SetActive(false));
		return panel;
	}

	private static Button NewButton(GameObject parent, string name, Vector2 position, string label)
	{
		GameObject go = LockerRoom.NewUI(parent, name, position, new Vector2(160, 60));
		go.AddComponent<Image>();
		NewText(go, name + "Label", Vector2.zero, label);
		return go.AddComponent<Button>();
	}

	private static Text NewText(GameObject parent, string name, Vector2 position, string text)
	{
		Text label = LockerRoom.NewUI(parent, name, position, new Vector2(300, 40)).AddComponent<Text>();
		label.text = text;
		return label;
	}

	// a world object; a root one stays inactive until the room wakes it
	private static GameObject NewObject(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent == null)
		{
			// A new GameObject starts active, so a root is switched off before any component is
			// added; its children then stay inactive in the hierarchy because of it.
			go.SetActive(false);
		}
		else
		{
			// Passing false keeps the child's local position, rotation and scale instead of its
			// world ones; localPosition is set just after.
			go.transform.SetParent(parent.transform, false);
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	private static Sprite NewSprite(string name)
	{
		// The sprite uses a blank 64 by 64 texture with its pivot in the centre.
		Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	// a serialized private field, as the scene sets it
	private static void SetField(object target, string name, object value)
	{
		// The lookup finds public or private instance fields declared on the type itself, but not
		// private fields declared on a base class.
		FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		if (field == null)
		{
			// The message names the type and the field, for example "DanceButtons has no field
			// Buttons".
			throw new ArgumentException(target.GetType().Name + " has no field " + name);
		}
		field.SetValue(target, value);
	}
}
