using System;
using UnityEngine;

public static partial class PluginManager
{
	public static event Action VideoWatchedWithSuccessEvent;
	public static event Action FailWhileWathchingVideoEvent;
	public static event Action VideoWatchingCancelledEvent;
	public static event Action<string> InterstitialDisplayedEvent;
	public static event Action<string> InterstitialClickedEvent;

	static TaplighProvider tapligh;
	static ValvitixBanner banner;
	static bool allAdsBlocked;
	static bool adsBlockedAfterInapp;
	static bool interstitialCached;

	/// <summary>
	/// Made on first use and initialised with the Tapligh ids from PluginsConfig; its events are
	/// passed on as the plugin manager's.
	/// </summary>
	static TaplighProvider Tapligh
	{
		get
		{
			if (tapligh != null) return tapligh;
			tapligh = new GameObject("TaplighProvider").AddComponent<TaplighProvider>();
			tapligh.InterstitialCachedSuccessfulEvent += tag => interstitialCached = true;
			tapligh.InterstitialDisplayEvent += tag => { if (InterstitialDisplayedEvent != null) InterstitialDisplayedEvent(tag); };
			tapligh.InterstitialClickedEvent += tag => { if (InterstitialClickedEvent != null) InterstitialClickedEvent(tag); };
			tapligh.VideoWatchedWithSuccessEvent += amount => { if (VideoWatchedWithSuccessEvent != null) VideoWatchedWithSuccessEvent(); };
			tapligh.FailWhileWathchingVideoEvent += () => { if (FailWhileWathchingVideoEvent != null) FailWhileWathchingVideoEvent(); };
			tapligh.VideoWatchingCaneceledEvent += () => { if (VideoWatchingCancelledEvent != null) VideoWatchingCancelledEvent(); };
			tapligh.Initialize(null, new[] { GetParameter("TAPLIGH_TOKEN"), GetParameter("TAPLIGH_INTERSTITIAL_ID"), GetParameter("TAPLIGH_REWARDED_VIDEO_ID") });
			return tapligh;
		}
	}

	static bool AdsBlocked { get { return allAdsBlocked || adsBlockedAfterInapp; } }

	static void ResetAds()
	{
		tapligh = null;
		banner = null;
		allAdsBlocked = adsBlockedAfterInapp = interstitialCached = false;
	}

	/// <summary>
	/// Blocks every ad, rewarded videos too, until UnlockAllAds.
	/// </summary>
	public static void BlockAllAds()
	{
		allAdsBlocked = true;
		HideBanner();
	}

	/// <summary>
	/// Interstitials and the banner stay blocked for good; UnlockAllAds lets only videos through.
	/// </summary>
	public static void BlockAdsAfterBuyingInapp() { adsBlockedAfterInapp = true; }
	public static void UnlockAllAds() { allAdsBlocked = false; }

	/// <summary>
	/// The in-house banner, made on first show from the "ValvitixBannerPrefab" resource.
	/// </summary>
	public static void ShowBanner()
	{
		if (AdsBlocked) return;
		if (banner == null) banner = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("ValvitixBannerPrefab"))).GetComponent<ValvitixBanner>();
		banner.ShowSmallBanner();
	}

	public static void HideBanner()
	{
		if (banner != null) banner.HideSmallBanner();
	}

	/// <summary>
	/// Shows the interstitial cached before; with none cached nothing shows.
	/// </summary>
	public static void ShowCachedAdWithVariant(string variant)
	{
		if (AdsBlocked || !interstitialCached) return;
		interstitialCached = false;
		Tapligh.ShowAd(variant);
	}

	/// <summary>
	/// With no interstitial cached, the provider's ShowAd starts loading one.
	/// </summary>
	public static void CacheAdWithVariant(string variant)
	{
		if (AdsBlocked || interstitialCached) return;
		Tapligh.ShowAd(variant);
	}

	public static bool IsAnyVideoAdAvaileable(string variant, bool cacheIfNot)
	{
		if (allAdsBlocked) return false;
		if (Tapligh.IsVideoAvailable()) return true;
		if (cacheIfNot) Tapligh.CacheVideo(variant);
		return false;
	}

	public static void ShowVideoForCoin(string variant, bool cacheNext)
	{
		Tapligh.ShowVideoForCoin(variant);
		if (cacheNext) Tapligh.CacheVideo(variant);
	}
}
