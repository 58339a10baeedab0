// Stands in for the mobile ads SDK's interstitial ad (GoogleMobileAds.Api.InterstitialAd): a load
// answers loaded on the next frame, or failed when the device has no network; a shown ad opens
// and the user closes it on the next frame. Nothing is downloaded or drawn; each step is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Ads: load interstitial " + adUnitId);
			loaded = false;
			bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
			NextFrame.Run(() =>
			{
				if (destroyed)
					return;
				if (reachable)
				{
					loaded = true;
					OnAdLoaded?.Invoke(this, EventArgs.Empty);
				}
				else
				{
					OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No network" });
				}
			});
		}

		public bool IsLoaded()
		{
			return loaded && !destroyed;
		}

		// Only a loaded ad shows; it is used up until the next load
		public void Show()
		{
			if (!IsLoaded())
			{
				Debug.Log("Ads: interstitial " + adUnitId + " is not ready");
				return;
			}
			loaded = false;
			Debug.Log("Ads: show interstitial " + adUnitId);
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			NextFrame.Run(() =>
			{
				if (destroyed)
					return;
				Debug.Log("Ads: interstitial " + adUnitId + " closed");
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
