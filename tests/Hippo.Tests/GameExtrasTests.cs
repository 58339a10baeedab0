/*
 * Exercises assorted game components on hierarchies built by hand. UI makes GameObjects with
 * RectTransforms under a parent, Button adds a clickable button, and Get and Find look children up
 * by name. Most tests start with Host.Reset, build their objects inactive, fill in the fields and
 * only then activate them, so setup runs with the fields already set. Results are read from
 * component state or from Host.Log through Logged. The helpers NewsRoom, Ads, Knob, Attributes and
 * LockerRoom each wire up one larger piece and return what the test needs.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The news window, parental gate, ads, rating, analytics, cross-promotion, small handlers.
public class GameExtrasTests
{
	/// <summary>
	/// Each object gets a RectTransform, which the casts in Get, Draggable and Knob need. SetParent
	/// with false keeps the local position, so an anchoredPosition set later stays local to the
	/// parent.
	/// </summary>
	static GameObject UI(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	static Button Button(GameObject go) { return go.AddComponent<Button>(); }

	/// <summary>
	/// True only when a single log line contains every part; parts spread over different lines do
	/// not count.
	/// </summary>
	static bool Logged(params string[] parts) { return Host.Log.Exists(l => Array.TrueForAll(parts, l.Contains)); }

	/// <summary>
	/// Casts the root's transform to RectTransform, so only roots made with UI can be searched.
	/// </summary>
	static T Get<T>(GameObject root, string name) where T : Component { return ((RectTransform)root.transform).FindUIComponent<T>(name); }

	static GameObject Find(GameObject root, string name) { return Get<RectTransform>(root, name).gameObject; }

	// The news window and its news system, with a list in a folder
	static GameObject NewsRoom()
	{
		// The server folder lives under persistentDataPath, so it goes away with each host reset
		// that changes that path.
		string dir = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "server")).FullName;
		// The 8x8 texture is encoded once and served as the banner picture.
		File.WriteAllBytes(Path.Combine(dir, "frog.png"), new Texture2D(8, 8).EncodeToPNG());
		File.WriteAllText(Path.Combine(dir, "news.txt"), "*version\n010000\n*date\n20990101\n*links\n[google]\n"
			+ "en|com.example.frog|market://frog|2\n*banner\n20990101|en|com.example.frog|frog.png|0|1|1|1|1\n");
		GameObject services = new GameObject("Services");
		// The services stay inactive while the analytics key and news URL are set, and they are
		// activated only after the window is wired.
		services.SetActive(false);
		services.AddComponent<FlurryHandler>().google = new FlurryHandler.FlurryKey { apiKey = "key" };
		NewsSystem news = services.AddComponent<NewsSystem>();
		news.newsUrl = "file://" + Path.Combine(dir, "news.txt");
		// The banner template sits under an inactive Prefabs object, so the template itself never
		// shows; only clones do.
		GameObject template = UI("Banner", UI("Prefabs"));
		template.transform.parent.gameObject.SetActive(false);
		UIBanner banner = template.AddComponent<UIBanner>();
		template.AddComponent<Button>().onClick.AddListener(banner.OnClick);

		GameObject panel = UI("NewsWindow");
		panel.SetActive(false);
		NewsWindow window = panel.AddComponent<NewsWindow>();
		window.newsSystem = news;
		window.prefabBanner = banner;
		window.urlFbBrowser = "https://facebook.example/hippo";
		Button(UI("ShowNews", panel)).onClick.AddListener(window.OnShowNewsClicked);
		// The New object holds the badge text that counts unseen news.
		UI("Text", UI("New", panel)).AddComponent<Text>();
		Button(UI("Facebook", panel)).onClick.AddListener(window.OpenFacebook);
		GameObject list = UI("List", panel);
		UI("Content", list);
		Button(UI("Close", list)).onClick.AddListener(window.OnBannerListClosed);
		// Services are activated before the panel, so the news system already exists when the
		// window starts.
		services.SetActive(true);
		panel.SetActive(true);
		Host.Run(0.1f);
		return panel;
	}

	[Fact]
	public void NewsWindowCountsOpensAndClosesTheBanners()
	{
		Host.Reset();
		GameObject panel = NewsRoom();
		GameObject badge = Find(panel, "New");
		// One unseen entry gives a badge of 1.
		Assert.Equal("1", badge.GetComponentInChildren<Text>().text);

		Host.Tap(Find(panel, "ShowNews"));
		Host.Run(0.1f);
		GameObject content = Find(panel, "Content");
		UIBanner shown = content.GetComponentInChildren<UIBanner>();
		Assert.NotNull(shown.GetComponent<RawImage>().texture);
		// The badge stays while the list is open; it goes only when the list closes.
		Assert.True(badge.activeSelf);
		Assert.True(Logged("FlurryAgent", "logEvent", "ShowNews"));

		Host.Tap(shown.gameObject);
		Assert.True(Logged("OpenURL: market://frog"));
		Host.Tap(Find(panel, "Close"));
		Host.Step();
		Assert.False(content.activeInHierarchy);
		// The shown banner is destroyed when the list closes, and a destroyed object compares
		// equal to null.
		Assert.True(shown == null);
		// seen once the list closes: the save records the picture's local copy (source 1)
		Assert.False(badge.activeSelf);
		// The save is read with Encoding.Unicode, the encoding the news system writes it in.
		Assert.EndsWith("|1\n", File.ReadAllText(Utils.GetLocalStoragePath("news.sv"), System.Text.Encoding.Unicode));

		// no Facebook app answers: the browser opens the page
		Host.Tap(Find(panel, "Facebook"));
		// The Android call is logged first, and the browser URL opens because no app answers.
		Assert.True(Logged("Android:", "com.brinoza.facebook.Facebook", "open"));
		Assert.True(Logged("OpenURL: https://facebook.example/hippo"));
		Assert.True(Logged("FlurryAgent", "logEvent", "FacebookButton"));
	}

	[Fact]
	public void ParentalPopupConfirmsAfterTheHold()
	{
		Host.Reset();
		GameObject panel = UI("ParentalPopup");
		panel.SetActive(false);
		ParentalPopup popup = panel.AddComponent<ParentalPopup>();
		// With a 2-second hold, one second held leaves 1 on the Time text.
		popup.buttonHoldTime = 2;
		Text time = UI("Time", panel).AddComponent<Text>();
		GameObject hold = UI("Hold", panel);
		// The foreach variable is captured fresh on each pass, so the PointerDown entry calls
		// SetParentalButton(true) and the PointerUp entry calls it with false.
		EventTrigger trigger = hold.AddComponent<EventTrigger>();
		foreach (bool down in new[] { true, false })
		{
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = down ? EventTriggerType.PointerDown : EventTriggerType.PointerUp;
			entry.callback.AddListener(data => popup.SetParentalButton(down));
			trigger.triggers.Add(entry);
		}
		Button(UI("Cancel", panel)).onClick.AddListener(popup.OnCancel);
		panel.SetActive(true);

		Host.Press(hold);
		Host.Run(1f);
		Assert.Equal("1", time.text);
		// an early release starts again
		Host.Release(hold);
		Host.Step();
		// The release hides the time text, and the next press starts from the full hold.
		Assert.False(time.gameObject.activeSelf);
		Host.Press(hold);
		Host.Run(2.1f);
		// 2.1 s exceeds the hold, so the popup confirms and closes itself.
		Assert.True(popup.IsConfirmed);
		Assert.False(panel.activeSelf);

		panel.SetActive(true);
		// Cancel closes the popup and also clears IsConfirmed.
		Host.Tap(Find(panel, "Cancel"));
		Assert.False(panel.activeSelf);
		Assert.False(popup.IsConfirmed);
	}

	static void Ads()
	{
		GameObject go = new GameObject("Ads");
		go.SetActive(false);
		// keyGoogle is set while the object is inactive, so the wrapper starts with a unit.
		go.AddComponent<AdmobWrapper>().keyGoogle = "unit";
		go.SetActive(true);
	}

	[Fact]
	public void AdShowsOnceLoadedThenWaitsAndReloads()
	{
		Host.Reset();
		Ads();
		// Before any step the ad has not loaded, so the call only logs a wait; after one step it
		// shows.
		AdmobWrapper.ShowIntertitial();
		Assert.True(Logged("- waiting"));
		Host.Step();
		AdmobWrapper.ShowIntertitial();
		Assert.True(Logged("Ads: show interstitial unit"));
		Host.Step();

		// The log is cleared so later checks see only new lines.
		Host.Log.Clear();
		AdmobWrapper.ShowIntertitial();
		// Right after a show a delay blocks the next one; after 101 s the second load happens, and
		// 20 s later a show succeeds again.
		Assert.True(Logged("delay still active"));
		Host.Run(101f);
		Assert.True(Logged("LoadNew() unit nr.2"));
		Host.Run(20f);
		AdmobWrapper.ShowIntertitial();
		Assert.True(Logged("Ads: show interstitial unit"));
	}

	[Fact]
	public void FailedAdIsRequestedAgain()
	{
		Host.Reset();
		// Unreachable at start, so the first load fails. Reachable again before the next call, so
		// one step requests the ad again.
		Application.internetReachability = NetworkReachability.NotReachable;
		Ads();
		Host.Step();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		AdmobWrapper.ShowIntertitial();
		Assert.True(Logged("ShowIntertitial() - not loaded"));
		Host.Step();
		AdmobWrapper.ShowIntertitial();
		Assert.True(Logged("Ads: show interstitial unit"));
	}

	[Fact]
	public void BackKeyClicksTheButton()
	{
		Host.Reset();
		GameObject go = UI("Close");
		int clicks = 0;
		Button(go).onClick.AddListener(() => clicks++);
		go.AddComponent<BackButton>();
		// Escape triggers the Button's onClick once the step runs.
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void DraggableFollowsThePointer()
	{
		Host.Reset();
		GameObject panel = UI("Panel");
		panel.AddComponent<Draggable>();
		RectTransform rect = (RectTransform)panel.transform;
		rect.anchoredPosition = new Vector2(300, 300);
		// The drag ends with the panel's anchoredPosition at the drop point, checked to three
		// decimals.
		Host.Drag(panel, new Vector2(350, 280));
		Assert.Equal(350f, rect.anchoredPosition.x, 3);
		Assert.Equal(280f, rect.anchoredPosition.y, 3);
	}

	static Turnable Knob(float min, float max, out GameObject grip)
	{
		GameObject knob = UI("Knob");
		// The knob is kept inactive until min and max are set, and the grip sits 40 units above
		// the centre at (500, 400).
		knob.SetActive(false);
		((RectTransform)knob.transform).anchoredPosition = new Vector2(500, 400);
		Turnable turnable = knob.AddComponent<Turnable>();
		turnable.min = min;
		turnable.max = max;
		grip = UI("Grip", knob);
		((RectTransform)grip.transform).anchoredPosition = new Vector2(0, 40);
		knob.SetActive(true);
		return turnable;
	}

	[Fact]
	public void TurnableClampsOrTurnsRound()
	{
		Host.Reset();
		Turnable knob = Knob(0, 45, out GameObject grip);
		// Moving the grip to (460, 400), 40 to the left of the centre, is a quarter turn; with max
		// 45 the angle stops at 45.
		Host.Drag(grip, new Vector2(460, 400), 20);
		Assert.Equal(45f, knob.Angle);

		Host.Reset();
		// With min and max both 0 the angle is not clamped, as the asserts show: it reaches about
		// 90 and then keeps turning.
		knob = Knob(0, 0, out grip);
		Host.Drag(grip, new Vector2(460, 400), 20);
		Assert.InRange(knob.Angle, 85f, 90f);
		Host.Drag(grip, new Vector2(500, 360), 20);
		Host.Drag(grip, new Vector2(540, 400), 20);
		// about 268 degrees counterclockwise read as -92
		Assert.InRange(knob.Angle, -100f, -85f);
	}

	[Fact]
	public void LocalizedTextShowsItsKeysText()
	{
		Host.Reset();
		GameObject go = UI("Label");
		go.SetActive(false);
		// The Text holds the key before LocalizedText is added; after activation and a step the
		// key is swapped for its text.
		go.AddComponent<Text>().text = "UI.Back";
		go.AddComponent<LocalizedText>();
		go.SetActive(true);
		Host.Step();
		Assert.Equal(LocaMgr.GetLocaText("UI.Back"), go.GetComponent<Text>().text);
	}

	static void Attributes()
	{
		GameObject go = new GameObject("HippoAttributes");
		go.SetActive(false);
		go.AddComponent<FlurryHandler>().google = new FlurryHandler.FlurryKey { apiKey = "key" };
		// HippoAttributes is added last, after the components it sits with, and the object is
		// activated only then.
		go.AddComponent<AchievementHandler>();
		// one food (the default slot)
		go.AddComponent<ItemManager>().items = new[] { ScriptableObject.CreateInstance<Item>() };
		go.AddComponent<HippoAttributes>();
		go.SetActive(true);
	}

	// The locker room's UI, a sleeping hippo, the cross-promotion example
	static GameObject LockerRoom(out Animator body)
	{
		Attributes();
		// The PhysicsRaycaster lets pointer events reach 3D objects in the room.
		new GameObject("Camera").AddComponent<PhysicsRaycaster>();
		GameObject hippo = new GameObject("Hippo");
		hippo.SetActive(false);
		body = hippo.AddComponent<Animator>();
		hippo.AddComponent<Locomotion>();
		// The head is the hippo's own transform, so no child bone is needed.
		hippo.AddComponent<HeadControl>().head = hippo.transform;
		hippo.AddComponent<HippoLockerControl>();
		GameObject canvas = UI("Canvas");
		canvas.SetActive(false);
		LockerRoomUI ui = canvas.AddComponent<LockerRoomUI>();
		ui.popupNewLevel = (RectTransform)UI("Popup", canvas).transform;
		ui.sleepButton = (RectTransform)UI("Sleep", canvas).transform;
		ui.agbButton = (RectTransform)UI("AGB", canvas).transform;
		Button(ui.agbButton.gameObject).onClick.AddListener(ui.ShowAGB);
		ui.levelDisplay = UI("Level", canvas).AddComponent<Animation>();
		ui.logoDisplay = UI("Logo", canvas).AddComponent<Animation>();
		// The cross-promotion example is added so its start button can come and go with the
		// hippo's state.
		new GameObject("CrossPromoExample").AddComponent<CrossPromoExample>();
		hippo.SetActive(true);
		canvas.SetActive(true);
		Host.Run(0.1f);
		return canvas;
	}

	[Fact]
	public void LockerRoomRatesLogsPromotesWhileAsleepAndOpensTheAgbPage()
	{
		Host.Reset();
		GameObject canvas = LockerRoom(out Animator body);
		// Starting the room logs the rating dialog texts and a Level_Player analytics event.
		Assert.True(Logged("RateMyApp: texts", LocaMgr.GetLocaText("Social.RATEMYAPP_TITLE")));
		Assert.True(Logged("FlurryAgent", "logEvent", "Level_Player"));
		body.Play("Sleep");
		Host.Run(0.1f);
		// In the Sleep state the cross-promotion start button is present; in Sleep_Tip it is gone.
		Assert.NotNull(GameObject.Find("StartButton"));

		// the privacy page in German or English
		Application.systemLanguage = SystemLanguage.German;
		// A German system language opens the /de/ page; French falls back to /en/.
		Host.Tap(Find(canvas, "AGB"));
		Application.systemLanguage = SystemLanguage.French;
		Host.Tap(Find(canvas, "AGB"));
		Assert.True(Logged("OpenURL:", "/de/"));
		Assert.True(Logged("OpenURL:", "/en/"));

		body.Play("Sleep_Tip");
		Host.Run(0.1f);
		Assert.Null(GameObject.Find("StartButton"));
	}

	[Fact]
	public void ReturnToLockerLoadsTheLockerRoom()
	{
		Host.Reset();
		Attributes();
		// Each scene is made by its registered builder, so loading gym creates the ReturnToLocker
		// object.
		Host.RegisterScene("gym", () => new GameObject("Back").AddComponent<ReturnToLocker>());
		Host.RegisterScene("locker_room", () => new GameObject("Locker"));
		SceneManager.LoadScene("gym");
		Host.Step();
		// The GUI button labelled Zurück loads locker_room and records gym as the previous scene.
		Host.ClickGUI("Zurück");
		Host.Step();
		Assert.Equal("locker_room", SceneManager.GetActiveScene().name);
		Assert.Equal("gym", HippoAttributes.Instance.PreviousScene);
	}

	static Achievement Achievement(string name, int value)
	{
		Achievement a = ScriptableObject.CreateInstance<Achievement>();
		a.name = name;
		a.trigger = "level";
		a.value = value;
		// sprite and inactive come from separate calls, so Assert.Same can tell which of the two
		// an entry shows.
		a.sprite = Sprite.Create(null, new Rect(), Vector2.zero);
		a.inactive = Sprite.Create(null, new Rect(), Vector2.zero);
		return a;
	}

	[Fact]
	public void AchievementEntryShowsItsState()
	{
		Host.Reset();
		GameObject prefab = UI("Entry");
		UI("Image", prefab).AddComponent<Image>();
		UI("Description", prefab).AddComponent<Text>();
		GameObject list = UI("List");
		Achievement done = Achievement("Level2", 2), open = Achievement("Level5", 5);
		// Triggering level with 2 completes Level2, while Level5 with value 5 stays open.
		done.OnTrigger("level", 2);
		foreach (Achievement a in new[] { done, open })
			a.UpdateGUIContent((RectTransform)prefab.transform, (RectTransform)list.transform);

		GameObject entry = Find(list, "UI_Level2");
		Assert.Same(done.sprite, Get<Image>(entry, "Image").sprite);
		// A completed entry shows its sprite and hides the description; an open one shows the
		// inactive sprite and the description with its value.
		Assert.False(Find(entry, "Description").activeSelf);
		entry = Find(list, "UI_Level5");
		Assert.Same(open.inactive, Get<Image>(entry, "Image").sprite);
		Assert.Equal(string.Format(LocaMgr.GetLocaText("Achievement.Level5_Desc"), 5), Get<Text>(entry, "Description").text);

		// a text with the progress shows the new progress when the list is built again
		((GarvoMex.ILocaEdit)GarvoMex.ILocaManager.Instance()).Set("general", "Achievement.Tricks_Desc", "{0} of {1}");
		// Progress 2, then 1 more, gives 3 out of 5, and that should read "3 of 5" once the list
		// is rebuilt.
		Achievement tricks = Achievement("Tricks", 5);
		tricks.OnTrigger("level", 2);
		tricks.UpdateGUIContent((RectTransform)prefab.transform, (RectTransform)list.transform);
		tricks.OnTrigger("level", 1);
		// ResetUI and a step come before the rebuild, so the entry is built afresh with the new
		// progress.
		tricks.ResetUI();
		Host.Step();
		tricks.UpdateGUIContent((RectTransform)prefab.transform, (RectTransform)list.transform);
		Assert.Equal("3 of 5", Get<Text>(Find(list, "UI_Tricks"), "Description").text);
	}

	[Fact]
	public void TriangleMeshKeepsAVertexThatOnlyABadTriangleTouches()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.forward };
		// The second triangle repeats vertex 3, so only the first is kept, but vertex 3 stays in
		// the list with no edges.
		mesh.triangles = new[] { 0, 1, 2, 0, 3, 3 };
		MyTools.TriangleMesh triangles = new MyTools.TriangleMesh(mesh);
		Assert.Single(triangles.Triangles);
		Assert.Empty(triangles.Vertices[3].edges);
	}
}
