/*
 * Keeps one interstitial ad loaded and shows it on request, but no more often than once every
 * minDelayInSeconds. Awake creates the ad with keyGoogle, hooks its close, load and failure
 * events, and starts the first load. The static ShowIntertitial works through the most recently
 * awakened instance. Once the delay has passed, it reloads after a failed load, shows an ad that
 * is ready, or otherwise waits. Closing an ad records the time and starts PreloadTimer, which
 * loads the next ad.
 */
using System;
using UnityEngine;

using GoogleMobileAds;
using GoogleMobileAds.Api;
using System.Collections;

public class AdmobWrapper : MonoBehaviour
{
	public string keyIOS;
	public string keyGoogle;
	public GUIStyle styleTestWarning;

	public float minDelayInSeconds = 120f;
	public float preloadDelayInSeconds = 100f;

	/// <summary>
	/// Each Awake overwrites this, so the static ShowIntertitial always uses the latest instance.
	/// </summary>
	static AdmobWrapper instance = null;
	float lastIntertitial;
	/// <summary>
	/// Set by AdFailedToLoad and cleared by LoadNew, so a failed load is retried on the next
	/// ShowIntertitial call.
	/// </summary>
	bool reload;

	string key;
	string testID;

	int numLoaded;
	int numShown;

	InterstitialAd interstitial;

	void Awake ()
	{
		instance = this;
		// Starting one delay in the past lets the first ad show at once: with 120, the time 0
		// passes the check 0 >= -120 + 120.
		lastIntertitial = -minDelayInSeconds;

		numLoaded = 0;
		numShown = 0;

		int randomID = UnityEngine.Random.Range(100000, 9999999);
		testID = "" + randomID;

		key = keyGoogle;

		Debug.Log ("AdmobWrapper: Start() - key: " + key);

		interstitial = new InterstitialAd(instance.key);
		interstitial.OnAdClosed += HandleAdClosed;
		interstitial.OnAdLoaded += AdLoaded;
		interstitial.OnAdFailedToLoad += AdFailedToLoad;

		LoadNew();
		
	}

	public void HandleAdClosed (object sender, EventArgs args)
	{
		// Unscaled time keeps the delay running while Time.timeScale is changed.
		lastIntertitial = Time.unscaledTime;
		StartCoroutine (PreloadTimer ());
	}

	public void HandleAdClosed ()
	{
		lastIntertitial = Time.unscaledTime;
		StartCoroutine (PreloadTimer ());
	}

	void Init ()
	{
	}

	public void OnDestroy ()
	{
		if (interstitial != null) {
			// Stops a pending PreloadTimer and unhooks the handlers before the ad is destroyed.
			StopAllCoroutines ();
			interstitial.OnAdClosed -= HandleAdClosed;
			interstitial.OnAdLoaded -= AdLoaded;
			interstitial.OnAdFailedToLoad -= AdFailedToLoad;
			interstitial.Destroy ();
		}
	}

	public static void ShowIntertitial ()
	{
		if (instance == null) {
			Debug.LogError ("trying to show ad but AdWrapper is not initialized!");
			return;
		}

		// For example, with the ad closed at 300 s and a 120 s delay, showing is allowed again
		// from 420 s.
		if (Time.unscaledTime >= instance.lastIntertitial + instance.minDelayInSeconds) {
			
			// After a failure this call only starts a new load and shows nothing.
			if (instance.reload) {
				Debug.Log ("AdmobWrapper: ShowIntertitial() - not loaded");
				instance.LoadNew ();
			} else if (instance.interstitial.IsLoaded ()) {
				Debug.Log ("AdmobWrapper: ShowIntertitial()");
				instance.interstitial.Show ();
			} else {
				Debug.Log ("AdmobWrapper: ShowIntertitial() - waiting");
			}
		} else {
			Debug.Log ("AdmobWrapper: ShowIntertitial() - delay still active");
		}
	}

	void LoadNew ()
	{
		Debug.Log ("AdmobWrapper: LoadNew() " + instance.key + " nr." + ++numLoaded);
		reload = false;

		AdRequest request = new AdRequest.Builder().Build();

		if (request != null) {
			try
			{
				instance.interstitial.LoadAd (request);
			}
			catch (Exception ex)
			{
				// reload stays false on this path, so ShowIntertitial will not start another load
				// afterwards.
				Debug.LogError ("Request failed:" + ex);
			    return;
			}
		} else {
			Debug.Log ("AdmobWrapper: request == null");
		}
	}

	public void AdLoaded (object sender, EventArgs args)
	{

		Debug.Log ("AdmobWrapper: AdLoaded()");
	}

	public void AdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log ("AdmobWrapper: AdFailedToLoad - " + args.Message);
		reload = true;
	}

	public IEnumerator PreloadTimer() {
		// With the defaults, the next ad starts loading 100 s after the close, before the 120 s
		// show delay ends.
		yield return new WaitForSeconds (preloadDelayInSeconds);

		LoadNew ();
	}
}
