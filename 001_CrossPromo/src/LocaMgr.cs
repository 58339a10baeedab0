using System;
using System.Linq;
using System.Collections.Generic;
using GarvoMex;

/// <summary>
/// LocaMgr lets you delegate changes in language
/// Uses the GarvoMex.ILocaManager to load localization files.
/// </summary>
public static class LocaMgr
{
	/// <summary>
	/// Runs on first use of any LocaMgr member, so languages, the current index and the first loca
	/// file are set up before any caller reads them.
	/// </summary>
	static LocaMgr()
	{
		InitLocaFile();
	}

	/// <summary>
	/// Available locales, taken from the names of the loca files.
	/// </summary>
	static string[] languages;
	static int currentLocaleIndex = -1;
	static GarvoMex.ILocaManager locaMgr;
	static IList<string> locaKeys;

	public delegate void LanguageChange(string locale);
	/// <summary>
	/// You should convert texts here.
	/// It is a delegate that is called when the language changes
	/// string locale: locale the game changed into
	/// </summary>
	public static LocaMgr.LanguageChange OnLanguageChange;

	#region LocaMgr Properties

	/// <summary>
	/// The current locale; "de" if no valid locale is selected
	/// </summary>
	public static string CurrentLocale
	{
		get { return (currentLocaleIndex >= 0 && currentLocaleIndex < languages.Length) ? languages[currentLocaleIndex] : "de"; }
	}
	#endregion // LocaMgr Properties

	#region LocaMgr Methods

	static void InitLocaFile()
	{
		UpdateAvailableLanguages();

		var fileName = string.Format("loca/loca_{0}", CurrentLocale);
		var fileContent = (UnityEngine.TextAsset)UnityEngine.Resources.Load(fileName);
		// If the file is missing, lookups answer from what the manager holds: the language loaded
		// last, else the key itself.
		locaMgr = ILocaManager.Instance();
		if (fileContent != null)
		{
			locaMgr.LoadFromText(fileContent.bytes);
			UnityEngine.Debug.Log("Loaded: " + fileName + "\n");
		}
	}

	static void UpdateAvailableLanguages()
	{
		var currentPreferedLocale = SystemLocaleWrapper.GetPreferredLocale();
		var files = UnityEngine.Resources.LoadAll("loca");

		languages = new string[files.Length];
		for (int i = 0; i < files.Length; i++)
		{
			var fileName = files[i].name;
			// Takes the text after the last underscore, e.g. "loca_en" gives "en"; a name without
			// an underscore is used whole, since LastIndexOf returns -1.
			var lastIndex = fileName.LastIndexOf('_') + 1;
			var locale = fileName.Substring(lastIndex);
			languages[i] = locale;
			if (currentLocaleIndex < 0 && languages[i] == currentPreferedLocale)
			{
				currentLocaleIndex = i;
			}
		}

		for (int i = 0; i < files.Length; i++)
		{
			UnityEngine.Resources.UnloadAsset(files[i]);
			files[i] = null;
		}
		files = null;

		// Runs after the scan, so the index stays -1 when no file matches the preferred locale and
		// then clamps to 0, the first file found. The upper bound is Length, not Length-1, so the
		// index can sit one past the end; CurrentLocale then falls back to "de".
		currentLocaleIndex = UnityEngine.Mathf.Clamp(currentLocaleIndex, 0, languages.Length);
	}

	public static void SetLanguage(int index)
	{
		if (index != currentLocaleIndex)
		{
			// Same clamp as at load: values past the last locale land on Length and read as "de".
			// Clearing locaMgr and the key list makes the next lookup reload them for the new locale.
			currentLocaleIndex = UnityEngine.Mathf.Clamp(index, 0, languages.Length);
			locaMgr = null;
			locaKeys = null;
			if (OnLanguageChange != null)
			{
				// Listeners get the locale after the index has changed, so any GetLocaText call
				// they make loads the new file.
				OnLanguageChange(CurrentLocale);
			}
		}
	}

	/// <summary>
	/// Return the number of languages available.
	/// </summary>
	/// <value>The number of languages.</value>
	public static int NumLanguages
	{
		get { return languages.Length; }
	}
	
	/// <summary>
	/// Return the locale for the specified language
	/// </summary>
	public static string GetLocale(int index)
	{
		return languages[index];
	}
	#endregion // LocaMgr Methods

	/// <summary>
	/// Gets the loca text.
	/// </summary>
	/// <returns>The loca text.</returns>
	/// <param name="key">Key.</param>
	public static string GetLocaText(string key)
	{
		if (locaMgr == null)
			InitLocaFile();

		return locaMgr[key];
	}

	public static string Format(string key, params object[] args)
	{
		var t = GetLocaText(key);
		// A null or empty text gives "MBT_" plus the key, so missing entries show up on screen
		// instead of as blank text.
		return string.IsNullOrEmpty(t) ? "MBT_" + key : string.Format(t, args);
	}

	/// <summary>
	/// Gets the loca text by formatting the key with the parameters.
	/// </summary>
	/// <returns>The loca text.</returns>
	/// <param name="key">Key.</param>
	public static string GetLocaText(string key, params object[] args)
	{
		// Here the args fill in the key, not the text: "item_{0}" with 3 looks up "item_3".
		var formattedKey = string.Format(key, args);
		return GetLocaText(formattedKey);
	}

	/// <summary>
	/// Gets the keys available in the locafile.
	/// </summary>
	/// <returns>The keys.</returns>
	public static IList<string> GetLocaKeys()
	{
		if (locaMgr == null)
			InitLocaFile();

		// The key list is fetched once for each language.
		if (locaKeys == null)
			locaKeys = locaMgr.GetKeys();
		return locaKeys;
	}

	/// <summary>
	/// Determines whether the specified key exists in the locafile.
	/// </summary>
	/// <returns><c>true</c> if the specified key is a valid key; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public static bool IsValidKey(string key)
	{
		if (locaMgr == null)
			InitLocaFile();

		if (locaKeys == null)
			locaKeys = locaMgr.GetKeys();

		return locaKeys.IndexOf(key) != -1;
	}
}
