using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The locker room's other parts, as its scene holds them: analytics, ads, rating, the news system
/// with its window, the parental popup, the cross-promotion example, the back key, a draggable list,
/// a dial and localized labels. Each part is built inactive, so its fields are set before Awake.
/// </summary>
public static class LockerRoomExtras
{
	public static void Build(GameObject canvas)
	{
		// the scene's services; analytics first, so it is awake when the others log
		GameObject services = new GameObject("Services");
		services.SetActive(false);

		FlurryHandler flurry = NewChild(services, "Flurry").AddComponent<FlurryHandler>();
		flurry.google = new FlurryHandler.FlurryKey { apiKey = Setting("HIPPO_FLURRY_KEY", "hippo-test-key") };
		flurry.ios = new FlurryHandler.FlurryKey();
		flurry.amazon = new FlurryHandler.FlurryKey();

		AdmobWrapper ads = NewChild(services, "Ads").AddComponent<AdmobWrapper>();
		ads.keyGoogle = "hippo-interstitial";

		RateMyApp rateMyApp = NewChild(services, "RateMyApp").AddComponent<RateMyApp>();
		rateMyApp.appIdGoogle = "com.example.hippo";

		// the list on this machine: a setting, else the bundled one
		NewsSystem newsSystem = NewChild(services, "NewsSystem").AddComponent<NewsSystem>();
		newsSystem.newsUrl = Setting("HIPPO_NEWS_URL", "file://" + Path.Combine(AppContext.BaseDirectory, "Resources", "news_cache", "news.txt"));
		newsSystem.appid = "com.example.hippo";

		// the cross-promotion server is a setting too; none: the saved list only
		CrossPromo.CrossPromo.serverUrl = Setting("HIPPO_CROSSPROMO_URL", "");
		NewChild(services, "CrossPromoExample").AddComponent<CrossPromoExample>();

		// templates a scene keeps as prefabs
		GameObject prefabs = new GameObject("Prefabs", typeof(RectTransform));
		prefabs.SetActive(false);
		GameObject bannerObject = LockerRoom.NewUI(prefabs, "Banner", Vector2.zero, new Vector2(768, 256));
		UIBanner banner = bannerObject.AddComponent<UIBanner>();
		bannerObject.AddComponent<Button>().onClick.AddListener(banner.OnClick);

		BuildNewsWindow(canvas, newsSystem, banner);
		BuildParentalPopup(canvas);

		// a locker's combination dial turns round
		GameObject dial = LockerRoom.NewUI(canvas, "LockDial", new Vector2(400, -250), new Vector2(100, 100));
		dial.AddComponent<Image>();
		dial.AddComponent<Turnable>();
		LockerRoom.NewUI(dial, "Grip", new Vector2(0, 40), new Vector2(20, 20)).AddComponent<Image>();

		// the privacy page behind the locker room's AGB button
		LockerRoomUI lockerRoomUI = canvas.GetComponentInChildren<LockerRoomUI>(true);
		if (lockerRoomUI != null && lockerRoomUI.agbButton != null)
		{
			Button agb = lockerRoomUI.agbButton.GetComponent<Button>();
			if (agb == null)
			{
				agb = lockerRoomUI.agbButton.gameObject.AddComponent<Button>();
			}
			agb.onClick.AddListener(lockerRoomUI.ShowAGB);
		}

		services.SetActive(true);
	}

	private static void BuildNewsWindow(GameObject canvas, NewsSystem newsSystem, UIBanner banner)
	{
		GameObject panel = LockerRoom.NewUI(canvas, "NewsWindow", new Vector2(-400, 300), new Vector2(200, 100));
		panel.SetActive(false);
		NewsWindow window = panel.AddComponent<NewsWindow>();
		window.newsSystem = newsSystem;
		window.prefabBanner = banner;
		window.urlFbBrowser = "https://facebook.example/hippo";

		Button showNews = NewButton(panel, "ShowNews", new Vector2(-50, 0), "UI.News");
		showNews.onClick.AddListener(window.OnShowNewsClicked);
		GameObject badge = LockerRoom.NewUI(panel, "New", new Vector2(-10, 30), new Vector2(30, 30));
		badge.AddComponent<Image>();
		NewLabel(badge, "Text", "0");
		NewButton(panel, "Facebook", new Vector2(50, 0), null).onClick.AddListener(window.OpenFacebook);

		// the banner list, dragged by its frame; the back key closes it
		GameObject list = LockerRoom.NewUI(panel, "List", new Vector2(400, -300), new Vector2(800, 600));
		list.AddComponent<Image>();
		list.AddComponent<Draggable>();
		LockerRoom.NewUI(list, "Content", Vector2.zero, new Vector2(768, 512));
		Button close = NewButton(list, "Close", new Vector2(350, 270), "UI.Back");
		close.onClick.AddListener(window.OnBannerListClosed);
		close.gameObject.AddComponent<BackButton>();

		panel.SetActive(true);
	}

	private static void BuildParentalPopup(GameObject canvas)
	{
		// hidden until the game asks a grown-up
		GameObject panel = LockerRoom.NewUI(canvas, "ParentalPopup", Vector2.zero, new Vector2(400, 300));
		panel.SetActive(false);
		panel.AddComponent<Image>();
		ParentalPopup popup = panel.AddComponent<ParentalPopup>();
		NewLabel(panel, "Time", "5");

		GameObject hold = LockerRoom.NewUI(panel, "Hold", new Vector2(0, -50), new Vector2(200, 60));
		hold.AddComponent<Image>();
		EventTrigger trigger = hold.AddComponent<EventTrigger>();
		Trigger(trigger, EventTriggerType.PointerDown, () => popup.SetParentalButton(true));
		Trigger(trigger, EventTriggerType.PointerUp, () => popup.SetParentalButton(false));
		NewLabel(hold, "Label", "UI.ParentalHold").AddComponent<LocalizedText>();

		Button cancel = NewButton(panel, "Cancel", new Vector2(170, 120), "UI.Back");
		cancel.onClick.AddListener(popup.OnCancel);
		cancel.gameObject.AddComponent<BackButton>();
	}

	private static void Trigger(EventTrigger trigger, EventTriggerType id, Action call)
	{
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = id;
		entry.callback.AddListener(data => call());
		trigger.triggers.Add(entry);
	}

	// a button with an image, and a localized label when it has a loca key
	private static Button NewButton(GameObject parent, string name, Vector2 position, string locaKey)
	{
		GameObject go = LockerRoom.NewUI(parent, name, position, new Vector2(90, 40));
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (locaKey != null)
		{
			NewLabel(go, "Label", locaKey).AddComponent<LocalizedText>();
		}
		return button;
	}

	private static GameObject NewLabel(GameObject parent, string name, string text)
	{
		GameObject go = LockerRoom.NewUI(parent, name, Vector2.zero, new Vector2(80, 30));
		go.AddComponent<Text>().text = text;
		return go;
	}

	private static GameObject NewChild(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	private static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}
