using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Part 1 (001_CrossPromo): localization, news list, rate my app, analytics, Utils
public class LibraryTests : IDisposable
{
	/// <summary>
	/// Own is this app's id, which the news list must never show. Bundled are the entries the build
	/// already has, given in priority order 3, 2, 1.
	/// </summary>
	const string Own = "com.example.hippo";
	static readonly string[] Bundled = { "com.example.pigrace", "com.example.catcafe", "com.example.duckpond" };

	// A fresh start on a device with this language (LocaMgr's statics outlive Reset)
	static void Device(string locale, string dataPath = null)
	{
		Host.Reset(dataPath);
		SystemLocaleWrapper.PreferredLocale = locale;
		// The field names are private, so renaming one breaks every test at run time.
		// currentLocaleIndex gets -1; the others get null.
		foreach (string f in new[] { "locaMgr", "locaKeys", "currentLocaleIndex" })
		{
			FieldInfo field = typeof(LocaMgr).GetField(f, BindingFlags.NonPublic | BindingFlags.Static);
			field.SetValue(null, f == "currentLocaleIndex" ? (object)(-1) : null);
		}
		// A listener left by an earlier test would otherwise run on the next language switch.
		LocaMgr.OnLanguageChange = null;
	}

	public void Dispose()
	{
		Device(null);
	}

	[Fact]
	public void Localization_LoadsPreferredLanguage_AnswersKeys_SwitchesAndTells()
	{
		Device("de");
		Assert.Equal("Tanzen", LocaMgr.GetLocaText("Exercise.Dance"));
		Assert.Contains(Host.Log, l => l.StartsWith("Loaded: loca/loca_de"));
		// Format fills both arguments into the German score text, which gives "Tanzen: 12 Punkte".
		Assert.Equal("Tanzen: 12 Punkte", LocaMgr.Format("Popup.Score", "Tanzen", 12));
		Assert.True(LocaMgr.IsValidKey("Social.RATEMYAPP_TITLE"));
		Assert.False(LocaMgr.IsValidKey("Social.RATEMYAPP"));
		Assert.Contains("Popup.LevelUp", LocaMgr.GetLocaKeys());

		List<string> told = new List<string>();
		// The listener reads a text while it runs, so the record shows the new language is loaded
		// before listeners are told.
		LocaMgr.OnLanguageChange = l => told.Add(l + ": " + LocaMgr.GetLocaText("Exercise.Dance"));
		int en = Enumerable.Range(0, LocaMgr.NumLanguages).First(i => LocaMgr.GetLocale(i) == "en");
		// Setting the same language twice tells the listeners only once.
		LocaMgr.SetLanguage(en);
		LocaMgr.SetLanguage(en);
		Assert.Equal(new[] { "en: Dance" }, told);
	}

	[Fact]
	public void Localization_UnknownLanguageTakesFirstFile_MissingKeyIsItself_PastLastIndexReadsGerman_ElseKeepsTheTexts()
	{
		Device("fr");
		// French has no file, so locale 0 is used, and a key with no text comes back as itself.
		Assert.Equal("Popup.Nothing", LocaMgr.GetLocaText("Popup.Nothing"));
		Assert.Equal(LocaMgr.GetLocale(0), LocaMgr.CurrentLocale);
		// An index past the end selects de.
		LocaMgr.SetLanguage(LocaMgr.NumLanguages + 5);
		Assert.Equal("de", LocaMgr.CurrentLocale);
		// the args fill in the key, not the text
		Assert.Equal("Trampolin", LocaMgr.GetLocaText("Exercise.{0}", "Trampoline"));

		// no German file shipped: the English texts stay
		string de = Path.Combine(AppContext.BaseDirectory, "Resources", "loca", "loca_de.xml");
		// The German file is moved away, and finally moves it back even when an assert fails, so
		// later tests still find it.
		File.Move(de, de + ".off");
		try
		{
			Device("fr");
			Assert.Equal("Dance", LocaMgr.GetLocaText("Exercise.Dance"));
			// Index 1 selects de, yet with its file missing the English texts stay.
			LocaMgr.SetLanguage(1);
			Assert.Equal("de", LocaMgr.CurrentLocale);
			Assert.Equal("Dance", LocaMgr.GetLocaText("Exercise.Dance"));
		}
		finally
		{
			File.Move(de + ".off", de);
		}
	}

	[Fact]
	public void LocaManager_LoadsFileOrBytes_RefusesFileWithoutItsDefaultLanguage()
	{
		Host.Reset();
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "loca");
		GarvoMex.LocaManager en = new GarvoMex.LocaManager(), de = new GarvoMex.LocaManager();
		Assert.True(en.Load(Path.Combine(dir, "loca_en.xml")));
		// The two loaders, from a path and from bytes, give the same key set for English and
		// German.
		Assert.True(de.LoadFromText(File.ReadAllBytes(Path.Combine(dir, "loca_de.xml"))));
		Assert.Equal("Seilspringen", de["Exercise.RopeJump"]);
		Assert.Equal(en.GetKeys(), de.GetKeys());

		// This text has no default node: loading fails, the reason is logged and the texts loaded
		// earlier remain.
		string noDefault = "<loca default=\"en\"><language id=\"en\"><general><A>a</A></general></language></loca>";
		Assert.False(en.LoadFromText(Encoding.UTF8.GetBytes(noDefault)));
		Assert.Contains(Host.Log, l => l.Contains("default language node not available"));
		Assert.Equal("Dance", en["Exercise.Dance"]);
		// The default names fr but only en is present. Loading fails again, and this time the
		// entries are cleared, so NumEntries is 0.
		string otherLanguage = "<loca default=\"fr\"><default>fr</default><language id=\"en\"><general><A>a</A></general></language></loca>";
		Assert.False(en.LoadFromText(Encoding.UTF8.GetBytes(otherLanguage)));
		Assert.Contains(Host.Log, l => l.Contains("language id not available - fr"));
		Assert.Equal(0, en.NumEntries);
		Assert.False(en.Load(Path.Combine(dir, "loca_xx.xml")));
		Assert.Contains(Host.Log, l => l.Contains("localization loading failed"));
	}

	static string List(string date, string links, string banners, string version = "010000")
	{
		// The sections follow one another directly, so links must end with a newline before
		// *banner.
		return "*version\n" + version + "\n*date\n" + date + "\n*links\n" + links + "*banner\n" + banners;
	}

	// The news server: a folder of this machine, reached by file://
	static string Serve(string list)
	{
		// Every call writes the same path, so a later Serve replaces the earlier list.
		string dir = Path.Combine(Application.persistentDataPath, "server");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "news.txt"), list);
		return "file://" + Path.Combine(dir, "news.txt");
	}

	static NewsSystem StartNews(string url, News.Mode store = News.Mode.google)
	{
		GameObject go = new GameObject("News");
		// The fields are set while inactive, so the system starts with them; up to 500 steps are
		// then allowed for IsReady.
		go.SetActive(false);
		NewsSystem news = go.AddComponent<NewsSystem>();
		news.editorMode = store;
		news.appid = Own;
		news.newsUrl = url;
		go.SetActive(true);
		for (int i = 0; i < 500 && !news.IsReady(); i++)
			Host.Step();
		Assert.True(news.IsReady());
		return news;
	}

	static string[] Ids(NewsSystem news)
	{
		return news.Entries.Select(e => e.appid).ToArray();
	}

	static string Line(string app, int priority)
	{
		return "en|" + app + "|market://details?id=" + app + "|" + priority + "\n";
	}

	static string Banner(string app, string date = "20240301", string lang = "en")
	{
		// Substring(12) drops "com.example.", so com.example.new gets news_new.png.
		return date + "|" + lang + "|" + app + "|" + "news_" + app.Substring(12) + ".png|0|1|1|1|1\n";
	}

	[Fact]
	public void News_BundledThenServer_KeepsStoreEntriesWithBanners_CountsNew_Saves_MarksSeen()
	{
		Device("en");
		// Priorities are new 5, Own 9, nobanner 4, then the bundled apps 3, 2 and 1.
		string links = Line("com.example.new", 5) + Line(Own, 9) + Line("com.example.nobanner", 4)
			+ string.Concat(Bundled.Select((a, i) => Line(a, 3 - i)));
		string first = List("20240301", "[amazon]\n" + Line("com.example.amazon", 7) + "[google]\n" + links,
			Banner("com.example.new") + Banner(Own) + Banner("com.example.amazon"));
		NewsSystem news = StartNews(Serve(first));
		// Own is dropped, nobanner is dropped with a log line, and the amazon block is ignored on
		// google. The bundled apps stay although this list gives them no banner line.
		Assert.Equal(new[] { "com.example.new" }.Concat(Bundled), Ids(news));
		// On a first start new and the three bundled apps are all unseen, which makes 4.
		Assert.Equal(4, news.NumNewNews);
		Assert.Contains(Host.Log, l => l.Contains("entry without banner! com.example.nobanner"));
		news.OnNewsShown();
		Assert.Equal(0, news.NumNewNews);

		// next start: the saved list, then a newer server list with one more app, its banner line without flags or source
		Device("en", Application.persistentDataPath);
		// The newer date is accepted, later gets priority 6 and comes first, and its banner line
		// with only the first five fields is read.
		news = StartNews(Serve(List("20240401", "[google]\n" + links + Line("com.example.later", 6), "20240401|en|com.example.later|news_later.png|0\n")));
		Assert.Equal(new[] { "com.example.later", "com.example.new" }.Concat(Bundled), Ids(news));
		// Only later is unseen, because OnNewsShown before the restart saved the rest as seen.
		Assert.Equal(1, news.NumNewNews);

		// a build for another store reads that store's block
		Device("en");
		// With no saved data, an amazon build reads only the [amazon] block and lists only
		// com.example.amazon.
		Assert.Equal(new[] { "com.example.amazon" }, Ids(StartNews(Serve(first), News.Mode.amazon)));
	}

	[Fact]
	public void News_SystemLanguageEntryReplacesTheEnglishOne_AlsoFromTheSave()
	{
		Device("de");
		// Bundled[0] has an en and a de line; Bundled[1] has only en.
		string links = "[google]\n" + Line(Bundled[0], 3) + "de|" + Bundled[0] + "|market://de|3\n" + Line(Bundled[1], 2);
		string url = Serve(List("20240301", links, Banner(Bundled[0], "20240301", "de")));
		string[] expected = { "de:market://de", "en:market://details?id=" + Bundled[1] };
		NewsSystem news = StartNews(url);
		// On a de device the de line replaces the en line for Bundled[0], while Bundled[1] keeps
		// its en line.
		Assert.Equal(expected, news.Entries.Select(e => e.langid + ":" + e.link));
		news.OnNewsShown();

		Device("de", Application.persistentDataPath);
		// Offline on restart, the same entries come from the save.
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal(expected, StartNews(url).Entries.Select(e => e.langid + ":" + e.link));

		// a newer list with the same apps: the seen entries stay seen
		Device("de", Application.persistentDataPath);
		// A newer list with the same apps keeps them seen, so nothing counts as new.
		news = StartNews(Serve(List("20240302", links, Banner(Bundled[0], "20240301", "de"))));
		Assert.Equal(expected, news.Entries.Select(e => e.langid + ":" + e.link));
		Assert.Equal(0, news.NumNewNews);
	}

	[Theory]
	[InlineData("020000", "20240301")]
	[InlineData("010000", "20231231")]
	public void News_ServerListWithWrongVersionOrOlderDateIsRefused(string version, string date)
	{
		Device("en");
		NewsSystem news = StartNews(Serve(List(date, "[google]\n" + Line("com.example.new", 5), Banner("com.example.new"), version)));
		// With either case refused, only the bundled entries remain, and "wrong version" is logged
		// only for the version case.
		Assert.Equal(Bundled, Ids(news));
		Assert.Equal(version != "010000", Host.Log.Any(l => l.Contains("wrong version")));
	}

	static Texture Picture(NewsSystem news, string app)
	{
		RawImage image = new GameObject("Banner").AddComponent<RawImage>();
		News.NewsEntry entry = news.Entries.First(e => e.appid == app);
		// AssignImage is called again on every step until a texture arrives, for up to 500 steps.
		for (int i = 0; i < 500 && image.texture == null; i++)
		{
			entry.AssignImage(image, Vector2.zero);
			Host.Step();
		}
		return image.texture;
	}

	[Fact]
	public void News_BannerPictureFromServer_ElseSavedCopy_ElseBundled()
	{
		Device("en");
		string url = Serve(List("20240301", "[google]\n" + Line("com.example.new", 5) + Line(Bundled[0], 3),
			Banner("com.example.new") + Banner(Bundled[0])));
		byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "news_cache", "news_pigrace.png"));
		png[19] = 4;	// 4 pixels wide: the server's picture
		File.WriteAllBytes(url.Substring(7).Replace("news.txt", "news_new.png"), png);
		NewsSystem news = StartNews(url);
		Assert.Equal(4, Picture(news, "com.example.new").width);
		Assert.Equal(8, Picture(news, Bundled[0]).width);	// not on the server: the bundled one
		news.OnNewsShown();

		// After a restart offline with the server picture deleted, the saved copy, still 4 wide,
		// is what loads.
		Device("en", Application.persistentDataPath);
		File.Delete(url.Substring(7).Replace("news.txt", "news_new.png"));
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal(4, Picture(StartNews(url), "com.example.new").width);
	}

	static int Starts { get { return PlayerPrefs.GetInt("RateMyAppStarts"); } }

	/// <summary>
	/// The field holds the last start's object, so the next start destroys it first, as when the
	/// app is closed.
	/// </summary>
	RateMyApp rate;

	// One start of the app: the last one's object goes, a new one starts
	void StartRateMyApp(int threshold)
	{
		if (rate != null)
			UnityEngine.Object.Destroy(rate.gameObject);
		rate = new GameObject("Rate").AddComponent<RateMyApp>();
		rate.showRatePopupAfterNStarts = threshold;
		Host.Step();
	}

	/// <summary>
	/// Counts the dialog lines, one for each time the rating dialog was shown.
	/// </summary>
	static int Asked { get { return Host.Log.Count(l => l == "RateMyApp: dialog open for Rate"); } }

	[Fact]
	public void RateMyApp_AsksAtTheNthStart_RemindResetsTheCount_RateNowParksIt()
	{
		Host.Reset();
		// With threshold 2 the first start does not ask and the second does.
		StartRateMyApp(2);
		Assert.Equal(0, Asked);
		StartRateMyApp(2);
		Assert.Equal(1, Asked);
		// RemindLater sets the start count back to 0, so two more starts are needed before the
		// next ask.
		RateMyAppWrapper.Answer(RateMyAppWrapper.RemindLater);
		Assert.Equal(0, Starts);
		StartRateMyApp(2);
		StartRateMyApp(2);
		Assert.Equal(2, Asked);
		// RateNow sets the count to 999 and opens the store page.
		RateMyAppWrapper.Answer(RateMyAppWrapper.RateNow);
		Assert.Equal(999, Starts);
		Assert.Contains(Host.Log, l => l.StartsWith("OpenURL: ") && l.EndsWith("YOUR_GOOGLE_APP_ID"));
	}

	[Fact]
	public void RateMyApp_DoNotAskParks_UnknownAnswerResets_PassedThresholdNeverAsks()
	{
		Host.Reset();
		StartRateMyApp(1);
		// An unknown answer also sets the count to 0, so the next start asks again.
		RateMyAppWrapper.Answer("-1");
		Assert.Equal(0, Starts);
		StartRateMyApp(1);
		RateMyAppWrapper.Answer(RateMyAppWrapper.DontAsk);
		Assert.Equal(999, Starts);
		// After DontAsk the count goes on from 999 to 1000, but no third dialog appears.
		StartRateMyApp(1);
		Assert.Equal(2, Asked);
		Assert.Equal(1000, Starts);
	}

	static FlurryHandler Flurry(string key)
	{
		GameObject go = new GameObject("Flurry");
		// The key is set while inactive, so the handler starts its session with it.
		go.SetActive(false);
		FlurryHandler flurry = go.AddComponent<FlurryHandler>();
		flurry.google = new FlurryHandler.FlurryKey { apiKey = key };
		go.SetActive(true);
		return flurry;
	}

	/// <summary>
	/// Prefix of every logged analytics call, which the test strips to compare the call bodies.
	/// </summary>
	const string Agent = "Android: com.flurry.android.FlurryAgent.";

	[Fact]
	public void Flurry_WithGoogleKey_StartsSession_LogsEvents_ClosesWithSessionCounters()
	{
		Host.Reset();
		FlurryHandler flurry = Flurry("KEY");
		Assert.Contains(Agent + "onStartSession(com.unity3d.player.UnityPlayer.currentActivity, \"KEY\")", Host.Log);
		FlurryHandler.LogEvent("room");
		FlurryHandler.LogEvent("room", "name", "locker");
		FlurryHandler.StartTimedEvent("dance");
		FlurryHandler.StartTimedEvent("jump", "level", "2");
		FlurryHandler.EndTimedEvent("dance");
		// As the expected Close event shows, false adds values (2 + 3 = 5) and true keeps the
		// latest (5).
		FlurryHandler.AddSessionEvent("items", 2, false);
		FlurryHandler.AddSessionEvent("items", 3, false);
		FlurryHandler.AddSessionEvent("level", 4, true);
		FlurryHandler.AddSessionEvent("level", 5, true);
		UnityEngine.Object.Destroy(flurry.gameObject);
		Host.Step();
		// Skip(1) drops onStartSession, so the list runs from the first logEvent through
		// onEndSession.
		string[] calls = Host.Log.Where(l => l.StartsWith(Agent)).Skip(1).Select(l => l.Substring(Agent.Length)).ToArray();
		Assert.Equal(new[] { "logEvent(\"room\")", "logEvent(\"room\", {name=locker})", "logEvent(\"dance\", true)",
			"logEvent(\"jump\", {level=2}, true)", "endTimedEvent(\"dance\")", "logEvent(\"Close\", {items=5, level=5})",
			"onEndSession(com.unity3d.player.UnityPlayer.currentActivity)" }, calls);
	}

	[Fact]
	public void Flurry_WithoutKeyStaysOff()
	{
		Host.Reset();
		// With an empty key no session starts, and the later calls log nothing.
		FlurryHandler flurry = Flurry("");
		FlurryHandler.LogEvent("room", "name", "locker");
		FlurryHandler.StartTimedEvent("dance");
		UnityEngine.Object.Destroy(flurry.gameObject);
		Host.Step();
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Android:"));
	}

	[Fact]
	public void Utils_Helpers_AsTheirCommentsSay()
	{
		Host.Reset();
		// Always 32 digits: 5 gives 29 zeros then 101, and -1 in two's complement gives 32 ones.
		Assert.Equal(new string('0', 29) + "101", Utils.IntToBinaryString(5));
		Assert.Equal(new string('1', 32), Utils.IntToBinaryString(-1));
		Assert.Equal(32, Utils.GetNumberOfSetBits(-1));
		Assert.Equal("[1, null, b]", Utils.ListToString(new List<object> { 1, null, "b" }));
		Assert.Equal("int[]", Utils.IntArrayToString(new int[0]));
		// With the bounds given as 3 and 2, the result is 2.
		Assert.Equal(2, Utils.Limit(5, 3, 2));
		// 75.5 s is 1 minute 15.5 seconds, written as 1:15.500 with milliseconds to three places.
		Assert.Equal("1:15.500", Utils.GetFormattedTime(75.5f));
		Assert.Equal("0:00.050", Utils.GetFormattedTime(0.05f));
		Assert.Equal(Path.Combine(Application.persistentDataPath, "a.sv"), Utils.GetLocalStoragePath("a.sv"));
		Assert.Equal(Application.persistentDataPath + "/", Utils.GetLocalPath());
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False(Utils.IsInternetAvailable());
		Assert.Equal(new[] { typeof(GarvoMex.LocaManager) }, Utils.GetClassesByBaseOrInterface(typeof(GarvoMex.ILocaManager)));

		Input.mousePosition = new Vector3(10, 20, 0);
		// UpdateFingerPos has to run after the mouse moves, because GetFingerPos returns what it
		// stored.
		Utils.UpdateFingerPos();
		Assert.Equal(new Vector2(10, 20), Utils.GetFingerPos());
	}

	[Fact]
	public void Utils_HierarchyHelpers_ReachInactiveChildrenOnlyWhereTheySay()
	{
		Host.Reset();
		GameObject root = new GameObject("Root");
		// B is inactive and holds deep, while a is active.
		GameObject off = new GameObject("B");
		GameObject on = new GameObject("a");
		off.transform.SetParent(root.transform);
		on.transform.SetParent(root.transform);
		new GameObject("deep").transform.SetParent(off.transform);
		off.SetActive(false);
		RawImage offImage = off.AddComponent<RawImage>(), onImage = on.AddComponent<RawImage>();

		// The search reaches deep even though its parent is inactive.
		Assert.Equal("deep", Utils.FindTransformInChildren(root.transform, "deep").name);
		// Components on the inactive child B are left enabled.
		Utils.DisableAllComponents(root);
		Assert.False(onImage.enabled);
		Assert.True(offImage.enabled);
		UnityEngine.Object[] sorted = { off, on };
		// In ordinal order "B" sorts before "a", yet the result puts a first, so the sort does not
		// go by raw character codes.
		Utils.SortArrayByNames(sorted);
		Assert.Equal(new UnityEngine.Object[] { on, off }, sorted);

		Utils.SetActiveRecursively(root, false);
		Assert.False(on.activeSelf || root.activeSelf);
		// On an inactive root the helper only logs a warning.
		Utils.DisableAllComponents(root);
		Assert.Contains(Host.Log, l => l.Contains("disabling components on inactive GameObject"));
		// Activating recursively also turns B back on.
		Utils.SetActiveRecursively(root, true);
		Assert.True(off.activeSelf);
		Utils.DestroyChildren(root.transform);
		Assert.Equal(0, root.transform.childCount);
	}
}
