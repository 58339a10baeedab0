using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using News;

/// <summary>
/// Builds the cross-promotion list from the save file, else the bundled resource, then from the
/// server. It keeps only entries for this store and language that have a banner, and never lists
/// this game's own app id.
/// </summary>
public class NewsSystem : MonoBehaviour
{
	/// <summary>
	/// URL of the news list on the server
	/// </summary>
	public string newsUrl = "http://news.example/dev/mydog/";
	/// <summary>
	/// White list for valid system
	/// </summary>
	public string[] supportedLocales = new string[] { "en", "de", "fr", "it", "es", "cn", "ja", "ru", "pt", "pl" };
	/// <summary>
	/// The standard fallback locale.
	/// </summary>
	public string standardLocale = "en";
	/// <summary>
	/// The refresh interval.
	/// </summary>
	public float refreshInterval = -1;
	/// <summary>
	/// The name of the save file.
	/// </summary>
	public string saveFileName = "news.sv";
	/// <summary>
	/// The version of news system
	/// </summary>
	public string version = "010000";

	public News.Mode editorMode = News.Mode.google;	// iOS, Google Play or Amazon
	public string appid;	// Application Id for this game

	public int NumNewNews { get; protected set; }
	private List<BannerInfo> banners;				// Banner data lists
	private List<BannerTexture> bannerTextures;		// Loaded banner textures
	private List<NewsEntry> entries;				// Cross promotion app list
	private Mode mode; 								// How to show news
	private float updateCounter;	// Save refresh-time
	private string systemLangid;	// Language from the system
	/// <summary>
	/// A source is accepted only when its date is strictly newer. Example: after a save dated 20 is
	/// loaded, a server list also dated 20 is rejected and the saved list stays.
	/// </summary>
	private int dateNews;			// The current date of loaded news
	
	/// <summary>
	/// Runs init -&gt; loadServerList -&gt; serverListLoaded -&gt; upToDate. Refresh only starts a
	/// request from upToDate, so at most one request is ever running.
	/// </summary>
	private NewsSystem.State state;
	/// <summary>
	/// True only while loading with no save file, so bundled entries count as new on the very first
	/// run.
	/// </summary>
	private bool allNewsAreNew;
	/// <summary>
	/// Gets all new news entrys.
	/// </summary>
	/// <value>Returns all new news entrys.</value>
	public IList<NewsEntry> Entries { get { return entries; } }

	public bool ParentalMode
	{	get
		{
			return false;
		}
	}
	

	void Awake()
	{
		entries = new List<News.NewsEntry>();
		banners = new List<News.BannerInfo>();
		bannerTextures = new List<News.BannerTexture>();

		mode = editorMode;
		Debug.Log("News Mode:" + mode);
	}


	// Use this for initialization
	void Start()
	{	// Wake up the news system
		if (string.IsNullOrEmpty(appid))
		{	// Error, you have to look up the app id
			Debug.LogError("NewsSystem: missing app id!");
		}

		// Getting preferred locale from system
		systemLangid = SystemLocaleWrapper.GetPreferredLocale();

		// Any Chinese id, for example "zh-Hans", becomes "cn", which is the id the list and the
		// white list use.
		if (systemLangid.Contains("zh"))
		{	// Fix for new chinese language id
			systemLangid = "cn";
		} else if (systemLangid.CompareTo("jp") == 0)
		{	// Fix for old Japanese language id
			systemLangid = "ja";
		}

		bool support = false;
		foreach (string id in supportedLocales)
		{	// Is the system laugnage in the white list?
			if (id.CompareTo(systemLangid) == 0)
			{	// Yeah it is there (^Å^)!
				support = true;
				break;
			}
		}

		if (!support)
		{	// The language id is not supported, change to the standard language
			systemLangid = standardLocale;
		}

		// Create new data (from file or resources)
		CreateNews();
		Refresh();
	}

	void Update()
	{
		switch (state)
		{
		case State.serverListLoaded:
			// Runs on the main thread after the coroutine or the offline path sets
			// serverListLoaded, so cached data also gets its textures.
			FinishUpdate();
			state = State.upToDate;
			break;

		case State.upToDate:
			// A zero or negative interval turns periodic refresh off; the default is -1.
			if (refreshInterval > 0f)
			{
				updateCounter += Time.deltaTime;
				if (updateCounter > refreshInterval)
				{
					Refresh();
					// The counter resets even when Refresh started nothing because the device is
					// offline, so the next try comes one interval later.
					updateCounter = 0;
				}
			}
			break;

		default:
			break;
		}
	}

	// Initial news data
	private void CreateNews()
	{
		state = State.init;

		dateNews = 0;
		entries = new List<NewsEntry>();
		NumNewNews = 0;

		bool found = false;
		if (File.Exists(Utils.GetLocalStoragePath(saveFileName)))
		{	// Load news data from save-file
			StreamReader sr = new StreamReader(Utils.GetLocalStoragePath(saveFileName), Encoding.Unicode);
			string content = sr.ReadToEnd();
			sr.Close();

			allNewsAreNew = false;
			found = UpdateData(content, BannerSource.saved);
		}
		else
		{
			allNewsAreNew = true;
		}

		if (!found)
		{	// Load news data from resources
			// UpdateData stores the new date before it checks the later sections, so a save file
			// that failed there may have raised dateNews. Resetting it lets the bundled list pass
			// the date check.
			dateNews = 0;
			entries = new List<NewsEntry>();
			TextAsset file = Resources.Load("news_cache/news") as TextAsset;
			found = UpdateData(file.text, BannerSource.resource);
		}

		// Offline goes straight to serverListLoaded so Update still finishes with the cached data.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{	// No internet connection found
			state = State.serverListLoaded;
		}
		else
		{	// Requesting banner and app list
			state = State.loadServerList;
			StartCoroutine(GetNewsFromServer());
		}

		// After the first load, entries that were not known before count as new only when they
		// come from the server.
		allNewsAreNew = false;
	}

	// Saves banner and app list to file
	private void SaveNews()
	{
		StreamWriter sw;
		FileInfo fileInfo = new FileInfo(Utils.GetLocalStoragePath(saveFileName));//don't forget editor/standalone store different from ios or android
		// The old file is deleted first, so an empty list leaves no save file. The next start then
		// uses the bundled list and treats it as new.
		if (fileInfo.Exists)
		{	// Delete before save
			fileInfo.Delete();
		}
	
		if (entries == null || entries.Count <= 0)
			return;	// No data for saving found
	
		// Open file for writing
		sw = new StreamWriter(Utils.GetLocalStoragePath(saveFileName), false, Encoding.Unicode);

		// Written in the layout UpdateData reads: '*' sections for version, date|language, one
		// [platform] block of links, and banners.
		sw.Write("*version\n");
		sw.Write(version + "\n");

		// Save date of news
		sw.Write("*date\n");
		// The language is saved with the date, so a save made under another system language is
		// rejected on load.
		sw.Write(dateNews.ToString() + "|" + systemLangid + "\n");
        
		// Save apps
		sw.Write("*links\n");

		switch (mode)
		{
		case Mode.amazon:
			sw.Write("[amazon]\n");
			break;
		case Mode.google:
			sw.Write("[google]\n");
			break;
		case Mode.samsung:
			sw.Write("[samsung]\n");
			break;
		case Mode.ios:
		default:
			sw.Write("[ios]\n");
			break;
		}

		foreach (NewsEntry entry in entries)
		{
			// The last field is "0" for an unseen entry and "1" for a seen one; loading treats '0'
			// as new.
			sw.Write(entry.langid + "|" + entry.appid + "|" + entry.link + "|" + entry.priority + "|"
				+ (entry.IsNew() ? "0" : "1") + "\n");
		}

		// Save banner
		sw.Write("*banner\n");

		foreach (BannerInfo banner in banners)
		{
			// Fields are texture date, the banner's own fields, then a source digit 0/1/2 that a
			// short banner line reads back.
			sw.Write(banner.texture.date.ToString() + "|");
			banner.Write(sw);
			
			switch(banner.texture.source)
			{
			case BannerSource.resource:
				sw.Write("0\n");
				break;
			case BannerSource.saved:
				sw.Write("1\n");
				break;
			case BannerSource.server:
				sw.Write("2\n");
				break;
			}
		}
		sw.Close();
	}

	/// <summary>
	/// Event implements when news are shown
	/// </summary>
	public void OnNewsShown()
	{
		// Only save when new new entrys (news) exist
		if (NumNewNews > 0)
		{
			// After this, entries that are not yet in the list count as new when they are merged.
			NumNewNews = 0;
			foreach (NewsEntry entry in entries)
			{
				entry.SetOld();
			}

			SaveNews();
			allNewsAreNew = true;
		}
	}

	// Loads banner and app list from the server
	private IEnumerator GetNewsFromServer()
	{
		WWW www = new WWW(newsUrl);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{	// Reading data from server (news list)
			UpdateData(www.text, BannerSource.server);
		}

		// Set even after a network error, so the cached list is kept and the state machine does
		// not stall.
		state = State.serverListLoaded;
	}

	private void ReleaseImages()
	{
		foreach (BannerTexture texture in bannerTextures)
		{
			texture.ClearTexture();
		}
		Resources.UnloadUnusedAssets();
	}

	// Reading data from one source (news list text)
	private bool UpdateData(string _data, BannerSource _source)
	{
		// Fewer than 5 characters cannot hold the section markers.
		if ( string.IsNullOrEmpty(_data) || _data.Length < 5)
		{	// Error in file
			Debug.LogError("NewsSystem: empty data");
			return false;
		}

		// Removing CR makes CRLF files split into clean lines, so exact matches such as "version"
		// still work.
		string data = _data.Replace("\r", string.Empty);
		// sections[0] is the text before the first '*', so version, date, links and banner are
		// sections 1 to 4.
		string[] sections = data.Split(new char[] { '*' });

		if (sections.Length < 5)
		{	// Not all section exists
			Debug.LogError("NewsSystem: missing sections in list from " + _source.ToString());
			return false;
		}

		// Checking version of news
		string[] lines = sections[1].Split(new char[]{ '\n' });
		if (lines[0].CompareTo("version") != 0)
		{	// Mustn't be happen!
			Debug.LogError("NewsSystem: section \"version\" error!");
			return false;
		}

		// Only the first line that is neither empty nor a comment counts; it must equal version
		// exactly.
		for (int i=1; i<lines.Length; i++)
		{	// Looking for current news version
			if (string.IsNullOrEmpty(lines[i]) || lines[i][0] == '/')
				continue;	// Is comment or empty line

			if (lines[i].CompareTo(version) != 0)
			{	// News version didn't match
				Debug.LogError("NewsSystem: wrong version!");
				return false;
			}
			break;
		}

		// Check for new date
		lines = sections[2].Split(new char[]{ '\n' });
		if (lines[0].CompareTo("date") != 0)
		{	// Mustn't be happen!
			Debug.LogError("NewsSystem: section \"date\" error!");
			return false;
		}

		int date = 0;
		for (int i=1; i<lines.Length; i++)
		{	// Searching for date
			if (string.IsNullOrEmpty(lines[i]) || lines[i][0] == '/')
				continue;	// Is comment or empty line

			string[] parts = lines[i].Split(new char[]{ '|' });
			if (parts.Length > 1)
			{	// set date from system language
				// A date tagged with a different language rejects the whole source.
				if (string.IsNullOrEmpty(parts[0]) || systemLangid.CompareTo(parts[1]) != 0)
					return false;

				date = Convert.ToInt32(parts[0]);
			}
			else
			{	// standard
				date = Convert.ToInt32(lines[i]);
			}

			// Is there a new date (new entrys)?
			if (date <= dateNews)
			{	// No new date! No new news!
				return false;
			}
			break;
		}
		dateNews = date;

		// Read selected platform
		lines = sections[3].Split(new char[]{ '[' });

		// Each '[' block looks like "google]\nlines"; splitting it on ']' gives the store name and
		// its entry lines.
		string[] platform = null;
		foreach (string l in lines)
		{	// looking for selected platform
			platform = l.Split(new char[]{ ']' });
			if (platform.Length < 2)
				continue;	// Isn't the selected platform other continue looking

			if (mode == Mode.standard && platform[0].CompareTo("ios") == 0)
				break;	// Yeah, it is what we are looking for
			if (mode == Mode.amazon && platform[0].CompareTo("amazon") == 0)
				break;
			if (mode == Mode.google && platform[0].CompareTo("google") == 0)
				break;
			if (mode == Mode.samsung && platform[0].CompareTo("samsung") == 0)
				break;
			
			// It's another one of supporting platform look for next one
			platform = null;
		}

		if (platform == null || platform.Length < 2)
		{	// Platform is not used
			Debug.LogWarning("NewsSystem: platform not in news list: " + platform);
			return false;
		}

		lines = platform[1].Split(new char[] { '\n' });

		List<NewsEntry> entriesTmp = new List<NewsEntry>();
		foreach (string line in lines)
		{
			if (string.IsNullOrEmpty(line) || line[0] == '/')
				continue;	// Is comment or empty line

			string[] parts = line.Split(new char[]{ '|' });
			if (parts.Length < 4)
				continue;	// Wrong app entry

			if (parts[1].CompareTo(appid) == 0)
				continue;	// App is the current app

			int priority = Convert.ToInt32(parts[3]);
			// An entry with a priority of 0 or below is hidden.
			if (parts[0].CompareTo("en") == 0 && priority > 0)
			{
				NewsEntry entry = new NewsEntry("en", parts[1], parts[2], priority);
				if (_source == BannerSource.saved)
				{
					entry.isNew = parts[4][0] == '0';
				}
				entriesTmp.Add(entry);
			}
		}

		// A second pass adds localised entries only when the system language is not English.
		if (systemLangid.CompareTo("en") != 0)
		{
			foreach (string line in lines)
			{
				string[] parts = line.Split(new char[]{ '|' });
				if (parts.Length < 4)
					continue;	// Wrong app entry

				if (parts[1].CompareTo(appid) == 0)
					continue;	// App is the current app

				if (parts[0].CompareTo(systemLangid) == 0)
				{
					for (int i=entriesTmp.Count-1; i>=0; --i)
					{	// Remove the english entry
						if (parts[1].CompareTo(entriesTmp[i].appid) == 0)
						{
							entriesTmp.RemoveAt(i);
							break;
						}
					}

					int priority = Convert.ToInt32(parts[3]);
					if (priority > 0)
					{	// Save the localised entry
						NewsEntry entry = new NewsEntry(systemLangid, parts[1], parts[2], priority);
						if (_source == BannerSource.saved)
						{
							entry.isNew = parts[4][0] == '0';
						}
						entriesTmp.Add(entry);
					}
				}
			}
		}

		UpdateEntryList(entriesTmp, _source);

		lines = sections[4].Split(new char[]{ '\n' });
		if (lines[0].CompareTo("banner") != 0)
		{	// Mustn't be happen!
			Debug.LogError("NewsSystem: section \"banner\" error!");
			return false;
		}

		// The "banner" header line has fewer than 5 fields, so it is skipped with the rest.
		foreach (string line in lines)
		{	// Adding banner data to the banner list
			if (string.IsNullOrEmpty(line) || line[0] == '/')
				continue;	// Is comment or empty line

			string[] parts = line.Split(new char[]{ '|' });
			if (parts.Length < 5) continue;
			if (parts[2].CompareTo(appid) == 0) continue;

			// Is banner used and language fits
			if (parts[1].CompareTo(systemLangid) != 0 && parts[1].CompareTo("en") != 0)
				continue;

			BannerSource bSource = _source;
			// Lines with more than 6 fields carry per-store flags from index 5 on. A 6-field line
			// carries a source digit at index 5; a 5-field line takes the list's source.
			if (parts.Length > 6)
			{	// Check if banner is used in amazon, google
				if (mode == Mode.standard && parts[5][0] != '1')
					continue;	// In iOS stores
				if (mode == Mode.amazon && parts[6][0] != '1')
					continue;	// or at amazon
				if (mode == Mode.samsung && parts[7][0] != '1')
					continue;	// or at samsung
				if (mode == Mode.google && parts[8][0] != '1')
					continue;	// or at google stores
			}
			else if (parts.Length > 5)
			{	// Parts[5] is source, but only three sources are supported atm
				if (parts[5][0] == '0')
					bSource = BannerSource.resource;
				else if (parts[5][0] == '1')
					bSource = BannerSource.saved;
				else if (parts[5][0] == '2')
					bSource = BannerSource.server;
			}

			AddBanner(parts[1], parts[2], Convert.ToInt32(parts[0]), parts[3], Convert.ToInt32(parts[4]), bSource);
		}

		return true;
	}

	/// <summary>
	/// Updates the app list.
	/// </summary>
	/// <param name="_entriesNew">_entries new.</param>
	/// <param name="_source">_source.</param>
	private void UpdateEntryList(List<NewsEntry> _entriesNew, BannerSource _source)
    {
		// First invalid all apps
		foreach(NewsEntry entry in entries)
		{
			// Mark and sweep: entries missing from the new list stay unmarked and are removed at
			// the end.
			entry.used = false;
		}

		foreach(NewsEntry entry in _entriesNew)
		{
			bool found = false;
            // iterate through existing entries
			foreach(NewsEntry oldEntry in entries)
			{
				if (entry.appid.CompareTo(oldEntry.appid) == 0)
				{	// old entry found
					found = true;
					oldEntry.used = true;
					oldEntry.priority = entry.priority;

					if (entry.langid.CompareTo(oldEntry.langid) != 0 || entry.link.CompareTo(oldEntry.link) != 0)
					{	// Update entry
						oldEntry.UpdateEntry(entry.langid, entry.link, entry.priority);
						break;
					}
				}
			}
			if (!found)
			{	// old entry not found
				// Saved entries keep the flag read from the file. Others become new only from the
				// server or during a first load with no save file.
				if (!entry.isNew)
				{	// State is loaded from file, so its the first time
					entry.isNew = _source == BannerSource.server || allNewsAreNew;
				}
				entry.used = true;
				entries.Add(entry);
			}
		}

		// Remove unused apps
		for (int i=entries.Count-1; i>=0; --i)
		{
			if (entries[i].used == false)
			{
				entries.RemoveAt(i);
			}
		}
    }

	/// <summary>
	/// Done with update and start calculation
	/// </summary>
	private void FinishUpdate()
	{
		// Mark and sweep: a texture is reused only when date and picture name both match, so a
		// changed banner gets a new texture.
		foreach (BannerTexture texture in bannerTextures)
		{
			texture.used = false;
		}
		
		// Checking banner info list
		foreach (BannerInfo banner in banners)
		{
			banner.texture = null;
			
			// Loaded and create textures are in the bannerTextures list
			foreach (BannerTexture texture in bannerTextures)
			{	// Try to find banner texture
				if (banner.date == texture.date && banner.picName.CompareTo(texture.picName) == 0)
				{	// Found
					texture.used = true;
					banner.texture = texture;
					break;
				}
			}
			
			if (banner.texture == null)
			{	// Need new texture
				banner.texture = new BannerTexture(this, banner.date, banner.picName, banner.source, newsUrl);
				bannerTextures.Add(banner.texture);
			}
		}
		
		// Remove unused banners
		for (int i=bannerTextures.Count-1; i>=0; --i)
		{
			if (bannerTextures[i].used == false)
			{
				bannerTextures.RemoveAt(i);
			}
		}
		
		// Sorting apps
		entries.Sort(NewsEntry.Compare);
		
		// Assign banners to apps
		for (int i=entries.Count-1; i>=0; --i)
		{
			// Walks backwards so removing an entry without a banner does not skip the next one.
			entries[i].ClearBanner();
			
			foreach (BannerInfo banner in banners)
			{
				if (banner.IsAppId(entries[i].appid))
				{	// Set banner
					entries[i].SetBanner(banner);
					break;
				}
			}
			
			if (entries[i].HasBanner == false)
			{	// Not used banner!
				Debug.LogWarning("NewsSystem: entry without banner! " + entries[i].appid + " (" + entries[i].langid + ")");
				
				// Remove app
				entries.RemoveAt(i);
			}
		}
		
		// Counting new banner
		NumNewNews = 0;
		foreach (NewsEntry entry in entries)
		{
			if (entry.IsNew())
				NumNewNews++;
		}

		// Save list to file
		SaveNews();
	}
	
	/// <summary>
	/// Determines whether this instance is ready.
	/// </summary>
	/// <returns><c>true</c> if this instance is ready; otherwise, <c>false</c>.</returns>
	public bool IsReady()
	{
		return state == State.upToDate;
	}
	
	/// <summary>
	/// Keeps one banner per app id. A system-language banner beats English whatever its date;
	/// within the same language only a strictly newer date replaces it. Example: en dated 5 stays
	/// against en dated 5 and is replaced by en dated 6.
	/// </summary>
	private void AddBanner(string _langid, string _appid, int _date, string _picName, int _position, BannerSource _source)
	{
		// Search for existing app (banner)
		foreach (BannerInfo banner in banners)
		{
			if (banner.IsAppId(_appid) == false)
				continue;	// This is another appid
			
			if (banner.IsLanguage(systemLangid) && _langid.CompareTo(systemLangid) != 0)
				return;	// Old banner was higher rated and this banner is just a english
			
			if (banner.date >= _date && banner.IsLanguage(_langid))
				return;	// Older banner, so we needn't this banner
			
			banner.Update(_langid, _date, _picName, _position, _source);
			return;
		}
		
		banners.Add(new BannerInfo(_langid, _appid, _date, _picName, _position, _source));
	}

	private void Refresh()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable
			&& state == State.upToDate)
		{	// Request news from server
			state = State.loadServerList;
			StartCoroutine(GetNewsFromServer());
		}
	}

	private enum State
	{
		init,
		loadServerList,
		serverListLoaded,
		upToDate
	}
}
