using System;

public static partial class PluginManager
{
	public static event Action VideoWatchedWithSuccessEvent;
	public static event Action FailWhileWathchingVideoEvent;
	public static event Action VideoWatchingCancelledEvent;
	public static event Action<string> InterstitialDisplayedEvent;
	public static event Action<string> InterstitialClickedEvent;

	public static void BlockAllAds() { }
	public static void BlockAdsAfterBuyingInapp() { }
	public static void UnlockAllAds() { }
	public static void ShowBanner() { }
	public static void HideBanner() { }
	public static void ShowCachedAdWithVariant(string variant) { }
	public static void CacheAdWithVariant(string variant) { }
	public static bool IsAnyVideoAdAvaileable(string variant, bool cacheIfNot) { return false; }
	public static void ShowVideoForCoin(string variant, bool cacheNext) { }
}
