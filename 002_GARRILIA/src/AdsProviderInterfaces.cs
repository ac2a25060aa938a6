/*
 * Splits an ad provider into separate contracts: version and enable flags, showing ads and
 * more-games, caching and showing reward videos, and lifecycle events for interstitials and
 * videos. The request events carry two strings, the cache, click and display events one string,
 * and VideoWatchedWithSuccessEvent an int; the fail, end and cancel events carry nothing.
 */
using System;

/// <summary>
/// What an ads provider such as TaplighProvider offers the plugin manager.
/// </summary>
public interface IProvider
{
	string PluginVersion { get; set; }
	bool IsProviderEnable { get; set; }
	bool IsVideoEnable { get; set; }
}

public interface IAdsProvider
{
	bool IsAdShowed { get; }
	PMVideoAvailability Availability { get; }
	bool ShowAd(string variant);
	bool ShowMoreGames(string variant);
}

public interface IInterstitialTracking
{
	event Action<string, string> GetInterstitialRequestEvent;
	event Action<string> InterstitialCachedSuccessfulEvent;
	event Action<string> InterstitialCachedFailEvent;
	event Action<string> InterstitialClickedEvent;
	event Action<string> InterstitialDisplayEvent;
	event Action AdFailEvent;
	event Action EndOfAdEvent;
}

public interface IVideoAds
{
	bool IsVideoAvailable();
	void CacheVideo(string variant);
	void ShowVideoForCoin(string variant);
}

public interface IVideoTracking
{
	event Action<string, string> GetVideoRequestEvent;
	event Action<string> VideoCachedSuccessfulEvent;
	event Action<string> VideoCachedFailEvent;
	event Action<string> VideoClickEvent;
	event Action<string> VideoDisplayEvent;
	event Action<int> VideoWatchedWithSuccessEvent;
	event Action FailWhileWathchingVideoEvent;
	event Action VideoWatchingCaneceledEvent;
	event Action EndOfMoreGamesEvent;
	event Action FalseBackFromBackgroundEvent;
}

/// <summary>
/// When a provider can tell that a video is there to show.
/// </summary>
public enum PMVideoAvailability
{
	/// <summary>
	/// This is the only member, so a default PMVideoAvailability is after_cache.
	/// </summary>
	after_cache
}
