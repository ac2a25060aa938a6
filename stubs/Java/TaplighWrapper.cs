// Stand-in for the Tapligh ad plugin's Java side (com.valtaro.sdk.tapligh.TaplighWrapper): it loads
// interstitials and rewarded videos and plays a loaded one when shown; a test sets how the next video ends.
using UnityEngine;

namespace JavaStandIns
{
    [JavaClass("com.valtaro.sdk.tapligh.TaplighWrapper")]
    public class TaplighWrapper
    {
        public static readonly string UNITY_GAME_OBJECT = "TaplighAndroidBinding";

        /// <summary>
        /// How the next rewarded video shown ends: "Finished", "Failed" or "Cancelled", or null when it
        /// never reports its end; back to "Finished" once it has played.
        /// </summary>
        public static string NextVideoEnd { get; set; } = "Finished";

        static readonly TaplighWrapper instance = new TaplighWrapper();
        bool interstitialLoaded;
        bool videoLoaded;

        public static TaplighWrapper getInstance() { return instance; }

        public void initialize(string token, string interstitialId, string rewardedVideoId)
        {
            interstitialLoaded = videoLoaded = false;
        }

        public void setTestMode(bool test) { }

        public void loadInterstitial()
        {
            interstitialLoaded = true;
            Send("OnInterstitialLoadSucceeded");
        }

        public void showInterstitial()
        {
            if (!interstitialLoaded)
            {
                Send("OnInterstitialFailed");
                return;
            }
            interstitialLoaded = false;
            Engine.Log(LogType.Log, "[device] Tapligh interstitial shown and closed");
            Send("OnInterstitialShown");
            Send("OnInterstitialClosed");
        }

        public void loadRewardedVideo()
        {
            videoLoaded = true;
            Send("OnVideoLoadSucceeded");
        }

        public void showRewardedVideo()
        {
            if (!videoLoaded)
            {
                Send("OnVideoFailed");
                return;
            }
            videoLoaded = false;
            string end = NextVideoEnd;
            NextVideoEnd = "Finished";
            Engine.Log(LogType.Log, "[device] Tapligh rewarded video shown, " + (end == null ? "no answer" : end.ToLower()));
            Send("OnVideoShown");
            if (end != null) Send("OnVideo" + end);
        }

        static void Send(string method)
        {
            Engine.UnitySendMessage(UNITY_GAME_OBJECT, method, "");
        }
    }
}
