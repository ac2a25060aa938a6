/*
 * Adapts an Android ad binding to the game's provider interfaces for interstitials and rewarded
 * videos. Initialize creates the binding, subscribes every binding callback and starts it. The
 * callbacks then update the cache and display flags and forward each result as a tagged event.
 * ShowAd and CacheVideo only request loads, so a show can happen only after a load callback has
 * set the matching cached flag. Initialize must run before any other call, because every method
 * uses the binding it creates.
 */
using System;
using UnityEngine;
using Logger;
using ValtaRo.SDK.Ads.Tapligh;

/// <summary>
/// Tapligh ads provider support the following features
///
/// Video : supports video
/// Interstitial : supports interstitial
/// 
/// </summary>

public class TaplighProvider : MonoBehaviour, IProvider, IAdsProvider, IInterstitialTracking, IVideoAds, IVideoTracking
{
	/// <summary>
	/// Tag sent with request, cache, display and click events.
	/// </summary>
	private const string PROVIDER_TAG = "TL";

	private ITaplighBinding binding;

	/// <summary>
	/// Interstitial state: cached is set by a successful load and cleared when the ad is shown.
	/// Caching is true between LoadInterstitial and its success or failure callback.
	/// </summary>
	private bool interstitialCached;
	private bool interstitialCaching;

	// Interface IInterstitialTracking
	public event Action<string, string> GetInterstitialRequestEvent;
	public event Action<string> InterstitialCachedSuccessfulEvent;
	public event Action<string> InterstitialCachedFailEvent;
	public event Action<string> InterstitialClickedEvent;
	public event Action<string> InterstitialDisplayEvent;
	public event Action AdFailEvent;
	public event Action EndOfAdEvent;

	// Interface IVideoTracking
	public event Action<string, string> GetVideoRequestEvent;
	public event Action<string> VideoCachedSuccessfulEvent;
	public event Action<string> VideoCachedFailEvent;
	public event Action<string> VideoClickEvent;
	public event Action<string> VideoDisplayEvent;
	public event Action<int> VideoWatchedWithSuccessEvent;
	public event Action FailWhileWathchingVideoEvent;
	public event Action VideoWatchingCaneceledEvent;
	public event Action EndOfMoreGamesEvent;
	public event Action FalseBackFromBackgroundEvent;

	/// <summary>
	/// True from ShowInterstitial until the ad is clicked, closed or fails. While it is set, ShowAd
	/// returns true without showing again.
	/// </summary>
	bool interstitialShown;
	/// <summary>
	/// Set by a successful video load; cleared by a failed load or by ShowVideoForCoin.
	/// </summary>
	bool videoCached;

	#region Constructor
	public TaplighProvider()
	{
		IsProviderEnable = true;
		IsVideoEnable = true;
	}
	#endregion

	#region Initialization
	public void Initialize(Transform parent, string[] ids)
	{
		Log.Info("TaplighProvider::Initialize");
		transform.parent = parent;

		binding = ValtaRo.SDK.Ads.Tapligh.TaplighAndroidBinding.Create(transform);
		binding.InterstitialLoadSucceeded += OnInterstitialLoadSucceeded;
		binding.InterstitialLoadFailed += OnInterstitialLoadFailed;
		binding.InterstitialShown += OnInterstitialShown;
		binding.InterstitialClicked += OnInterstitialClicked;
		binding.InterstitialClosed += OnInterstitialClosed;
		binding.InterstitialFailed += OnInterstitialFailed;
		binding.VideoLoadSucceeded += OnVideoLoadSucceeded;
		binding.VideoLoadFailed += OnVideoLoadFailed;
		binding.VideoShown += OnVideoShown;
		binding.VideoClicked += OnVideoClicked;
		binding.VideoFinished += OnVideoFinished;
		binding.VideoCancelled += OnVideoCancelled;
		binding.VideoFailed += OnVideoFailed;
		// ids must hold at least three entries, which are passed to the binding in order. Test
		// mode is on only when the parameter reads TRUE in any letter case.
		binding.Initialize(ids[0], ids[1], ids[2]);
		binding.SetTestMode("TRUE".Equals(PluginManager.GetParameter("TAPLIGH_TEST_MODE").ToUpper()));
	}
	#endregion

	#region IProvider

	// Getters / Setters for the interface IProvider.

	public string PluginVersion { get; set; }

	public bool IsProviderEnable { get; set; }

	public bool IsVideoEnable { get; set; }

	#endregion

	#region IAdsProvider

	// IAdsProvider interface setters / getters.

	/// <summary>
	/// Are we in the situation where an ad is displayed.
	/// </summary>
	public bool IsAdShowed { get { return interstitialShown; } }

	/// <summary>
	/// Video availability is known after caching.
	/// </summary>
	public PMVideoAvailability Availability { get { return PMVideoAvailability.after_cache; } }

    // IAdsProvider interface.

    /// <summary>
    /// Shows the ad.
    /// </summary>
    /// <returns><c>true</c>, if ad was shown, <c>false</c> otherwise.</returns>
    public bool ShowAd(string variant)
	{
		Log.Info("TaplighProvider::ShowAd");
		// Works as a small state machine over the three flags. A first call with nothing cached
		// raises the request event, starts a load and returns false. Calls made while loading
		// return false. After the load succeeds, the next call shows the interstitial and returns
		// true. While the ad is on screen, further calls also return true.
		if(!interstitialShown)
		{
			if(interstitialCached)
			{
				binding.ShowInterstitial();
				// Cleared at once, so a second show needs a fresh load.
				interstitialCached = false;
				interstitialShown = true;
			}
			else if(interstitialCaching)
			{
				interstitialShown = false;
				return false;
			}
			else
			{
				if(GetInterstitialRequestEvent!=null)
					GetInterstitialRequestEvent(PROVIDER_TAG, variant);

				binding.LoadInterstitial();
				interstitialCaching = true;
				interstitialShown = false;
				return false;
			}
		}
		return true;
	}


  /// <summary>
  /// Shows more games.
  /// </summary>
  /// <returns><c>true</c>, if ad was shown, <c>false</c> otherwise.</returns>
  public bool ShowMoreGames(string variant)
  {
    Log.Info("TaplighProvider::ShowMoreGames");
    // More games is not offered here, so this reports false.
    return false;
  }

  #endregion

  #region IVideoAds

  /// <summary>
  /// Determines whether a video is available for video for rating (IVideoAds).
  /// </summary>
  /// <returns><c>true</c> if this instance is video available; otherwise, <c>false</c>.</returns>
  public bool IsVideoAvailable()
	{
		// Only a completed load makes this true; calling CacheVideo alone does not.
		return videoCached;
	}

	/// <summary>
	/// Just cache a video.
	/// </summary>
	/// <param name="variant">Variant.</param>
	public void CacheVideo(string variant)
	{
		Log.Info("TaplighProvider::CacheVideo");
		if(GetVideoRequestEvent!=null)
			GetVideoRequestEvent(PROVIDER_TAG, variant);

		// The result arrives later through OnVideoLoadSucceeded or OnVideoLoadFailed.
		binding.LoadRewardedVideo();
  }

	/// <summary>
	/// Shows the video to collect the video coin.
	/// </summary>
	/// <param name="variant">Variant.</param>
	public void ShowVideoForCoin(string variant)
	{
		Log.Info("TaplighProvider::ShowVideoForCoin");
		// The cached flag is cleared right after the show request. IsVideoAvailable stays false
		// until CacheVideo runs and its load succeeds again.
		binding.ShowRewardedVideo();
		videoCached = false;
	}
	#endregion

	#region TaplighBinding_Callback
	private void OnInterstitialLoadSucceeded()
	{
		Log.Info("TaplighProvider::OnInterstitialLoadSucceeded");
		// Clearing caching lets the next ShowAd call show the cached ad instead of returning
		// false.
		interstitialCaching = false;
		interstitialCached = true;
		if(InterstitialCachedSuccessfulEvent!=null)
			InterstitialCachedSuccessfulEvent(PROVIDER_TAG);
	}

	private void OnInterstitialLoadFailed()
	{
		Log.Info("TaplighProvider::OnInterstitialLoadFailed");
		interstitialCaching = false;
		// With both flags false, the next ShowAd starts a new load.
		interstitialCached = false;
		if(InterstitialCachedFailEvent!=null)
			InterstitialCachedFailEvent(PROVIDER_TAG);
	}

	private void OnInterstitialShown()
	{
		Log.Info("TaplighProvider::OnInterstitialShown");
		if(InterstitialDisplayEvent!=null)
			InterstitialDisplayEvent(PROVIDER_TAG);
	}

	private void OnInterstitialClicked()
	{
		Log.Info("TaplighProvider::OnInterstitialClicked");
		// A click ends the shown state just as a close does, so ShowAd can proceed again.
		interstitialShown = false;
		if(InterstitialClickedEvent!=null)
			InterstitialClickedEvent(PROVIDER_TAG);
	}

	private void OnInterstitialClosed()
	{
		Log.Info("TaplighProvider::OnInterstitialClosed");
		interstitialShown = false;
		if(EndOfAdEvent!=null)
			EndOfAdEvent();
	}

	private void OnInterstitialFailed()
	{
		Log.Info("TaplighProvider::OnInterstitialFailed");
		interstitialShown = false;
		if(AdFailEvent!=null)
			AdFailEvent();
	}

	private void OnVideoLoadSucceeded()
	{
		Log.Info("TaplighProvider::OnVideoLoadSucceeded");
		videoCached = true;
		if(VideoCachedSuccessfulEvent!=null)
			VideoCachedSuccessfulEvent(PROVIDER_TAG);
	}

	private void OnVideoLoadFailed()
	{
		Log.Info("TaplighProvider::OnVideoLoadFailed");
		videoCached = false;
		if(VideoCachedFailEvent!=null)
			VideoCachedFailEvent(PROVIDER_TAG);
	}

	private void OnVideoShown()
	{
		Log.Info("TaplighProvider::OnVideoShown");
		if(VideoDisplayEvent!=null)
			VideoDisplayEvent(PROVIDER_TAG);
	}

	private void OnVideoClicked()
	{
		Log.Info("TaplighProvider::OnVideoClicked");
		if(VideoClickEvent!=null)
			VideoClickEvent(PROVIDER_TAG);
	}

	private void OnVideoFinished()
	{
		Log.Info("TaplighProvider::OnVideoFinished");
		// Reports a reward of 1 for each finished video; cancel and failure report no reward.
		if(VideoWatchedWithSuccessEvent!=null)
			VideoWatchedWithSuccessEvent(1);
	}

	private void OnVideoCancelled()
	{
		Log.Info("TaplighProvider::OnVideoCancelled");
		if(VideoWatchingCaneceledEvent!=null)
			VideoWatchingCaneceledEvent();
	}

	private void OnVideoFailed()
	{
		Log.Info("TaplighProvider::OnVideoFailed");
		if(FailWhileWathchingVideoEvent!=null)
			FailWhileWathchingVideoEvent();
	}
	#endregion
}
