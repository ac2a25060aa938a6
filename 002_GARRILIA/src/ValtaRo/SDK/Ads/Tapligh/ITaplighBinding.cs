/*
 * Interstitials and rewarded videos each have a load call, a show call, and events for load
 * success or failure, showing, clicking and ending. Initialize takes the token and both placement
 * ids.
 */
using System;

namespace ValtaRo.SDK.Ads.Tapligh
{
    /// <summary>
    /// The Tapligh plugin as TaplighProvider drives it: loads and shows, and the plugin's answers as
    /// events.
    /// </summary>
    public interface ITaplighBinding
    {
        void Initialize(string token, string interstitialId, string rewardedVideoId);

        event Action InterstitialLoadSucceeded;
        event Action InterstitialLoadFailed;
        event Action InterstitialShown;
        event Action InterstitialClicked;
        event Action InterstitialClosed;
        event Action InterstitialFailed;

        event Action VideoLoadSucceeded;
        event Action VideoLoadFailed;
        event Action VideoShown;
        event Action VideoClicked;
        /// <summary>
        /// Videos end in three ways (finished, cancelled or failed), where interstitials have
        /// closed and failed.
        /// </summary>
        event Action VideoFinished;
        event Action VideoCancelled;
        event Action VideoFailed;

        void LoadInterstitial();
        void ShowInterstitial();
        void LoadRewardedVideo();
        void ShowRewardedVideo();

        void SetTestMode(bool test);
    }
}
