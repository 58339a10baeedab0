/*
 * Drives the cross-promotion panel end to end against a temp folder that plays the server. The
 * constructor points the static serverUrl at the folder and writes the gp2 and gp3 pictures, and
 * Dispose undoes both. Each test first writes the banner list with Serve and Line. It then starts
 * the panel, either through CrossPromoExample or through Init with Options, and steps the host
 * until the wanted banners show. Parts of the "CrossPromo" object are then found by path to check
 * texts, order, counters, the save file and the OpenURL lines in Host.Log. Serve has to run before
 * the start, because a later list is only read when a refresh happens.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using CP = CrossPromo;

// The cross-promotion panel from CrossPromoExample: its list and pictures come from a temp folder
// (file://) standing for the server.
public class CrossPromoTests : IDisposable
{
	// a 1x1 and a 2x1 PNG
	static readonly byte[] png1 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4z8DwHwAFAAH/iZk9HQAAAABJRU5ErkJggg==");
	/// <summary>
	/// png2 is written only in the refresh test, where a texture width of 2 tells a fresh download
	/// apart from the kept copy of png1.
	/// </summary>
	static readonly byte[] png2 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAYAAAD0In+KAAAADklEQVR4nGP4z8DwH4QBEfcD/ePF9e8AAAAASUVORK5CYII=");

	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own folder, which Dispose
	/// deletes.
	/// </summary>
	readonly string dir = Directory.CreateTempSubdirectory("promo").FullName;

	public CrossPromoTests()
	{
		Host.Reset();
		// serverUrl is static, so it is set here and cleared in Dispose, which keeps one test's
		// folder from leaking into the next.
		CP.CrossPromo.serverUrl = "file://" + dir;
		// Only gp2 and gp3 get pictures, and both start as png1, so a list line for any other name
		// has no picture to load.
		File.WriteAllBytes(Path.Combine(dir, "gp2.png"), png1);
		File.WriteAllBytes(Path.Combine(dir, "gp3.png"), png1);
	}

	public void Dispose()
	{
		CP.CrossPromo.serverUrl = "";
		Directory.Delete(dir, true);
	}

	// the list for id gp1337, google, de-de: name, version, link, picture, index per line
	void Serve(params string[] lines)
	{
		// Rewriting the file replaces the whole list, and the refresh and error tests use this to
		// change what the next request reads.
		File.WriteAllText(Path.Combine(dir, "gp1337_google_de-de.txt"), string.Join("\n", lines));
	}

	string Line(string name, int version, int index)
	{
		return name + "\t" + version + "\tmarket://details?id=" + name + "\tfile://" + dir + "/" + name + ".png\t" + index;
	}

	/// <summary>
	/// The first test seeds this file by hand, and other tests read it back to check what the panel
	/// saved.
	/// </summary>
	static string SaveFile { get { return Application.persistentDataPath + "/crosspromo.sav"; } }

	static GameObject StartExample()
	{
		GameObject example = new GameObject("Example");
		example.AddComponent<CrossPromoExample>();
		// One step runs before SetState makes the panel active; the banners still load later,
		// which is why callers wait with StepUntil.
		Host.Step();
		CP.CrossPromo.SetState(CP.State.Active);
		return example;
	}

	static CP.Options Options(bool parental)
	{
		// Used by tests that call Init directly. The id, platform and language must match the file
		// name Serve writes, and no refresh interval is set here.
		return new CP.Options { id = "gp1337", platform = CP.PlatformID.google, language = "de-de", parentalMode = parental,
			textStartButton = "More", setCanvasOrder = true, canvasOrderFull = 2, pathSaveFile = SaveFile };
	}

	static void StepUntil(Func<bool> done)
	{
		// At most 600 steps with 2 ms sleeps, so about 1.2 s of real time at least. The final
		// Assert turns a timeout into a failure instead of a silent pass.
		for (int i = 0; i < 600 && !done(); i++)
		{
			Host.Step();
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	/// <summary>
	/// Banner gives null when the child is missing, so Shown is false both for an absent banner and
	/// for an inactive one.
	/// </summary>
	static Transform Part(string path) { return GameObject.Find("CrossPromo").transform.Find(path); }
	static GameObject Banner(string name) { return Part("BannerList/Banners/Banner_" + name)?.gameObject; }
	static bool Shown(string name) { return Banner(name) != null && Banner(name).activeSelf; }
	static string Counter { get { return Part("StartButton/Counter").GetComponent<Text>().text; } }
	static bool ListOpen { get { return Part("BannerList").gameObject.activeSelf; } }
	/// <summary>
	/// Counts exact log lines, so two opens of the same link give 2.
	/// </summary>
	static int Opened(string url) { return Host.Log.Count(l => l == "OpenURL: " + url); }

	[Fact]
	public void PanelShowsTheServersBannersInIndexOrderWithTheNewOnesCounted()
	{
		// gp2 was seen before; the list also names this app itself
		File.WriteAllText(SaveFile, Line("gp2", 1, 2) + "\tFalse\tFalse\n");
		// gp3 has index 1 and gp2 index 2, so gp3 must come first, and the gp1337 line is this app
		// itself and must be left out.
		Serve(Line("gp2", 1, 2), Line("gp1337", 1, 0), Line("gp3", 1, 1));
		StartExample();
		StepUntil(() => Shown("gp2") && Shown("gp3"));

		Assert.True(CP.CrossPromo.initialized);
		Assert.Equal("More Games", Part("StartButton/Text").GetComponent<Text>().text);
		Assert.Equal("More Games from Renvefen", Part("BannerList/Title").GetComponent<Text>().text);
		Transform banners = Part("BannerList/Banners");
		// Two banners, not three: the app's own entry is dropped from the panel, and the last
		// assert shows it is dropped from the save too.
		Assert.Equal(2, banners.childCount);
		Assert.Equal(new[] { "Banner_gp3", "Banner_gp2" }, new[] { banners.GetChild(0).name, banners.GetChild(1).name });
		// Only gp3 is unseen, so the counter is 1 and only gp3's background is on.
		Assert.Equal("1", Counter);
		Assert.True(Banner("gp3").GetComponent<CrossPromoBanner>().imgBg.enabled);
		Assert.False(Banner("gp2").GetComponent<CrossPromoBanner>().imgBg.enabled);
		Assert.NotNull(Banner("gp3").GetComponent<CrossPromoBanner>().imgBanner.sprite);
		// The downloaded picture is kept under persistentDataPath as crosspromo_<name>.png, which
		// the restart test later relies on.
		Assert.True(File.Exists(Application.persistentDataPath + "/crosspromo_gp3.png"));
		Assert.DoesNotContain("gp1337", File.ReadAllText(SaveFile));
	}

	[Fact]
	public void StartButtonOpensTheListThroughTheAppsFocusAndClosesIt()
	{
		Serve(Line("gp2", 1, 0));
		GameObject example = StartExample();
		StepUntil(() => Shown("gp2"));
		Canvas canvas = GameObject.Find("CrossPromo").GetComponent<Canvas>();
		// Reads the private crosspromoFullscreen field by reflection, so renaming that field
		// breaks this test at run time rather than at compile time.
		var fullscreen = typeof(CrossPromoExample).GetField("crosspromoFullscreen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.Equal(0, canvas.sortingOrder);

		// Opening the list raises the canvas to canvasOrderFull, hides the counter and writes True
		// into the last save flag.
		Host.Tap(Part("StartButton").gameObject);
		Assert.True(ListOpen);
		Assert.Equal(2, canvas.sortingOrder);
		Assert.True((bool)fullscreen.GetValue(example.GetComponent<CrossPromoExample>()));
		Assert.False(Part("StartButton/Counter").gameObject.activeSelf);
		Assert.Contains("\tFalse\tTrue", File.ReadAllText(SaveFile));

		// A second tap closes the list, restores sorting order 0 and turns the new-banner
		// background off, since gp2 has now been seen.
		Host.Tap(Part("StartButton").gameObject);
		Assert.False(ListOpen);
		Assert.Equal(0, canvas.sortingOrder);
		Assert.False((bool)fullscreen.GetValue(example.GetComponent<CrossPromoExample>()));
		Assert.False(Banner("gp2").GetComponent<CrossPromoBanner>().imgBg.enabled);
	}

	[Fact]
	public void BannerOpensItsLinkAtOnceWithoutParentalMode()
	{
		Serve(Line("gp2", 1, 0));
		StartExample();
		StepUntil(() => Shown("gp2"));
		Host.Tap(Part("StartButton").gameObject);
		// Without parental mode, one tap on a banner opens its link right away, and exactly once.
		Host.Tap(Banner("gp2"));
		Assert.Equal(1, Opened("market://details?id=gp2"));
	}

	[Fact]
	public void BannerOpensAfterFiveSecondsHeldAndAnEarlyReleaseStartsAgain()
	{
		Serve(Line("gp2", 1, 0));
		// Init is called directly, so the parental flag comes from Options(true) and not from the
		// example.
		CP.CrossPromo.Init(Options(true));
		CP.CrossPromo.SetState(CP.State.Active);
		StepUntil(() => Shown("gp2"));
		Host.Tap(Part("StartButton").gameObject);
		Host.Tap(Banner("gp2"));
		GameObject popup = Part("ParentPopup").gameObject;
		GameObject hold = Part("ParentPopup/ParentButton").gameObject;
		Text counter = Part("ParentPopup/ParentButton/Counter").GetComponent<Text>();
		Assert.True(popup.activeSelf);
		Assert.Equal(0, Opened("market://details?id=gp2"));

		// held 1 s, then released: back to 5; other buttons wait while it is held
		Host.Press(hold);
		// The click goes straight through ExecuteEvents while the hold button is down; the list
		// stays open, which shows the click was ignored.
		ExecuteEvents.Execute(Part("StartButton").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		Assert.True(ListOpen);
		// The hold is timed with a real sleep before a step. After 1.2 s the counter reads 4, one
		// whole second off the 5.
		Thread.Sleep(1200);
		Host.Step();
		Assert.Equal("4", counter.text);
		Host.Release(hold);
		Assert.Equal("5", counter.text);
		Host.Step();
		Assert.Equal(0, Opened("market://details?id=gp2"));

		Host.Press(hold);
		// 5.2 s exceeds the 5-second hold, so the next step opens the link and hides the popup.
		Thread.Sleep(5200);
		Host.Step();
		Assert.Equal(1, Opened("market://details?id=gp2"));
		Assert.False(popup.activeSelf);
		// the next popup starts unlocked: the start button closes the list and the popup
		Host.Tap(Banner("gp2"));
		Assert.True(popup.activeSelf);
		Host.Tap(Part("StartButton").gameObject);
		Assert.False(ListOpen);
		Assert.False(popup.activeSelf);
	}

	[Fact]
	public void FacebookOpensTheAppAndTheBrowserPageOnlyWhenTheAppDidNotTakeOver()
	{
		Serve(Line("gp2", 1, 0));
		StartExample();
		Host.Tap(Part("StartButton").gameObject);
		Host.Tap(Part("BannerList/Facebook").gameObject);
		Assert.Equal(1, Opened("fb://profile/100000000000000"));
		// Nothing pauses the app, so after 1.1 s a second OpenURL follows for the browser page.
		Host.Run(1.1f);
		Assert.Equal(2, Host.Log.Count(l => l.StartsWith("OpenURL: ")));

		Host.Tap(Part("BannerList/Facebook").gameObject);
		// The pause sent before the wait means the app took over, so this time only the app link
		// is opened: 2 app opens, 3 opens in all.
		GameObject.Find("CrossPromo").SendMessage("OnApplicationPause", true);
		Host.Run(1.1f);
		Assert.Equal(2, Opened("fb://profile/100000000000000"));
		Assert.Equal(3, Host.Log.Count(l => l.StartsWith("OpenURL: ")));
	}

	[Fact]
	public void RestartWithoutTheServerShowsTheSavedListAndPictures()
	{
		Serve(Line("gp2", 1, 0), Line("gp3", 1, 1));
		StartExample();
		StepUntil(() => Shown("gp2") && Shown("gp3"));
		string data = Application.persistentDataPath;

		// Passing the old persistentDataPath keeps the save and the picture copies. The server
		// pictures and the URL are removed, so only saved data can fill the panel.
		Host.Reset(data);
		File.Delete(Path.Combine(dir, "gp2.png"));
		File.Delete(Path.Combine(dir, "gp3.png"));
		CP.CrossPromo.serverUrl = "";
		StartExample();
		StepUntil(() => Shown("gp2") && Shown("gp3"));
		// The list was never opened before the restart, so both banners still count as new.
		Assert.Equal("2", Counter);
	}

	[Fact]
	public void ListIsAskedAgainEveryRefreshIntervalAndAPictureOncePerVersion()
	{
		Serve(Line("gp2", 1, 0));
		StartExample();
		StepUntil(() => Shown("gp2"));

		// same version: the kept picture; new version: downloaded again
		File.WriteAllBytes(Path.Combine(dir, "gp2.png"), png2);
		// gp2 keeps version 1, so its server picture, now png2, must not be fetched again. The
		// broken line is logged and skipped without dropping the rest.
		Serve(Line("gp2", 1, 0), Line("gp3", 1, 1), "broken line");
		// Time is moved on far enough that the next list request is made.
		Host.Run(301, 1f);
		StepUntil(() => Shown("gp3"));
		Assert.Equal(1, Banner("gp2").GetComponent<CrossPromoBanner>().imgBanner.sprite.texture.width);
		Assert.Contains(Host.Log, l => l.Contains("bad banner line: broken line"));

		// Version 2 for gp2 makes the picture download again, which gives a texture width of 2.
		Serve(Line("gp2", 2, 0), Line("gp3", 1, 1));
		Host.Run(301, 1f);
		StepUntil(() => Shown("gp2") && Banner("gp2").GetComponent<CrossPromoBanner>().imgBanner.sprite.texture.width == 2);
	}

	[Fact]
	public void ServerErrorsKeepTheListAndNoRefreshWithoutAnInterval()
	{
		Serve(Line("gp2", 1, 0));
		// Options leaves refreshInterval unset, so a later list is never asked for.
		CP.CrossPromo.Init(Options(false));
		CP.CrossPromo.SetState(CP.State.Active);
		StepUntil(() => Shown("gp2"));

		// refreshInterval -1: the new list is not asked for
		Serve(Line("gp2", 1, 0), Line("gp3", 1, 1));
		Host.Run(400, 1f);
		Assert.Null(Banner("gp3"));

		// a missing list and a missing picture leave what is there
		Host.Reset(Application.persistentDataPath);
		// The list, the server picture and the local copy are all deleted, so both loads fail and
		// only the save is left.
		File.Delete(Path.Combine(dir, "gp1337_google_de-de.txt"));
		File.Delete(Path.Combine(dir, "gp2.png"));
		File.Delete(Application.persistentDataPath + "/crosspromo_gp2.png");
		CP.CrossPromo.Init(Options(false));
		StepUntil(() => Host.Log.Any(l => l.Contains("no banner list")));
		StepUntil(() => Host.Log.Any(l => l.Contains("no picture for gp2")));
		// The gp2 banner is built from the saved list but stays inactive, because it has no
		// picture.
		Assert.False(Banner("gp2").activeSelf);
	}

	[Fact]
	public void FocusStaysWithTheAppUntilItAnswersAndSetStateNoneClosesThePanel()
	{
		// SetState before Init does nothing visible: the panel is still not initialized.
		CP.CrossPromo.SetState(CP.State.Active);
		Assert.False(CP.CrossPromo.initialized);

		CP.StandardDelegate open = null;
		int released = 0;
		CP.Options options = Options(false);
		// The callback is stored instead of called, so the test decides when the app hands over
		// focus.
		options.requestFocusCallback = _callback => open = _callback;
		options.releaseFocusCallback = () => released++;
		CP.CrossPromo.Init(options);
		// A second Init makes no second panel, and the first options stay in use, as the later
		// open() call and the released count show.
		CP.CrossPromo.Init(Options(false));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<CP.CrossPromo>());
		// The start button stays hidden until SetState Active.
		Assert.False(Part("StartButton").gameObject.activeSelf);
		CP.CrossPromo.SetState(CP.State.Active);

		// Tapping only asks for focus; the list opens when the stored callback runs.
		Host.Tap(Part("StartButton").gameObject);
		Assert.False(ListOpen);
		open();
		Assert.True(ListOpen);

		// State None closes the list, hides the start button and calls releaseFocusCallback once.
		CP.CrossPromo.SetState(CP.State.None);
		Assert.False(ListOpen);
		Assert.False(Part("StartButton").gameObject.activeSelf);
		Assert.Equal(1, released);
	}
}
