/*
 * Connects the game to a Java ad plugin on Android through a GameObject that carries this
 * component. Create names that GameObject with a value read from the Java class, so the Java side
 * can address it. Initialize fetches the Java singleton and passes it the ids; the load, show and
 * test-mode calls all go through that stored object, so Initialize must run first. Each private
 * On... method takes the single string Unity delivers when a message is sent to a named
 * GameObject, logs, and raises the matching C# event without passing the string on. OnDestroy
 * releases the Java reference.
 */
using UnityEngine;
using System;
using Logger;

namespace ValtaRo.SDK.Ads.Tapligh
{
    public class TaplighAndroidBinding : MonoBehaviour, ITaplighBinding
    {
        /// <summary>
        /// Fully qualified Java class, used both to read the GameObject name and to get the plugin
        /// singleton.
        /// </summary>
        private const string JAVA_CLASS_NAME = "com.valtaro.sdk.tapligh.TaplighWrapper";

        public static ITaplighBinding Create(Transform parent)
        {
            // The GameObject must carry exactly this name, because messages sent from native code
            // reach a GameObject by name; under any other name the On... handlers would never run.
            string UNITY_GAME_OBJECT;
            using (var pluginClass = new AndroidJavaClass(JAVA_CLASS_NAME))
            {
                UNITY_GAME_OBJECT = pluginClass.GetStatic<string>("UNITY_GAME_OBJECT");
            }
            GameObject androidBindingGameObject = new GameObject(UNITY_GAME_OBJECT);
            TaplighAndroidBinding taplighAndroidBinding = androidBindingGameObject.AddComponent<TaplighAndroidBinding>();
            // Parenting attaches the binding to the caller's hierarchy.
            taplighAndroidBinding.transform.parent = parent;
            return taplighAndroidBinding;
        }

        /// <summary>
        /// Set only in Initialize; every Java call below goes through it.
        /// </summary>
        private AndroidJavaObject javaObject;

        public void Initialize(string token, string interstitialId, string rewardedVideoId)
        {
            Log.Info("TaplighAndroidBinding::Initialize");
            using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_CLASS_NAME))
            {
                this.javaObject = jc.CallStatic<AndroidJavaObject>("getInstance");
            }
            // Nulls become empty strings before crossing to Java. For example, a missing
            // rewardedVideoId is sent as "".
            this.javaObject.Call("initialize", new object[] { token??"", interstitialId??"", rewardedVideoId??"" });
        }

        public event Action InterstitialLoadSucceeded;
        public event Action InterstitialLoadFailed;
        public event Action InterstitialShown;
        public event Action InterstitialClicked;
        public event Action InterstitialClosed;
        public event Action InterstitialFailed;

        public event Action VideoLoadSucceeded;
        public event Action VideoLoadFailed;
        public event Action VideoShown;
        public event Action VideoClicked;
        public event Action VideoFinished;
        public event Action VideoCancelled;
        public event Action VideoFailed;

        public void LoadInterstitial()
        {
            Log.Info("TaplighAndroidBinding::LoadInterstitial");
            this.javaObject.Call("loadInterstitial");
        }
        public void ShowInterstitial()
        {
            Log.Info("TaplighAndroidBinding::ShowInterstitial");
            this.javaObject.Call("showInterstitial");
        }
        public void LoadRewardedVideo()
        {
            Log.Info("TaplighAndroidBinding::LoadRewardedVideo");
            this.javaObject.Call("loadRewardedVideo");
        }
        public void ShowRewardedVideo()
        {
            Log.Info("TaplighAndroidBinding::ShowRewardedVideo");
            this.javaObject.Call("showRewardedVideo");
        }

        public void SetTestMode(bool test)
        {
            Log.Info("TaplighAndroidBinding::SetTestMode " + test);
            // The bool is boxed into the argument array that AndroidJavaObject.Call expects.
            this.javaObject.Call("setTestMode", new object[] { test });
        }

        /// <summary>
        /// Runs when Unity destroys the GameObject and frees the Java-side reference held in
        /// javaObject.
        /// </summary>
        void OnDestroy()
        {
            this.javaObject.Dispose();
        }

        /// <summary>
        /// The interstitial handlers all follow one pattern: log, ignore the message text, and
        /// raise the event only when it has a subscriber. With no subscriber the callback is just
        /// logged.
        /// </summary>
        void OnInterstitialLoadSucceeded(string message)
        {
            Log.Info("TaplighAndroidBinding::OnInterstitialLoadSucceeded");
            if (this.InterstitialLoadSucceeded != null) this.InterstitialLoadSucceeded();
        }
        void OnInterstitialLoadFailed(string message)
        {
            Log.Info("TaplighAndroidBinding::OnInterstitialLoadFailed");
            if (this.InterstitialLoadFailed != null) this.InterstitialLoadFailed();
        }
        void OnInterstitialShown(string message)
        {
            Log.Info("TaplighAndroidBinding::OnInterstitialShown");
            if (this.InterstitialShown != null) this.InterstitialShown();
        }
        void OnInterstitialClicked(string message)
        {
            Log.Info("TaplighAndroidBinding::OnInterstitialClicked");
            if (this.InterstitialClicked != null) this.InterstitialClicked();
        }
        void OnInterstitialClosed(string message)
        {
            Log.Info("TaplighAndroidBinding::OnInterstitialClosed");
            if (this.InterstitialClosed != null) this.InterstitialClosed();
        }
        void OnInterstitialFailed(string message)
        {
            Log.Info("TaplighAndroidBinding::OnInterstitialFailed");
            if (this.InterstitialFailed != null) this.InterstitialFailed();
        }

        /// <summary>
        /// The video handlers repeat the same pattern for the rewarded-video events.
        /// </summary>
        void OnVideoLoadSucceeded(string message)
        {
            Log.Info("TaplighAndroidBinding::OnVideoLoadSucceeded");
            if (this.VideoLoadSucceeded != null) this.VideoLoadSucceeded();
        }
        void OnVideoLoadFailed(string message)
        {
            Log.Info("TaplighAndroidBinding::OnVideoLoadFailed");
            if (this.VideoLoadFailed != null) this.VideoLoadFailed();
        }
        void OnVideoShown(string message)
        {
            Log.Info("TaplighAndroidBinding::OnVideoShown");
            if (this.VideoShown != null) this.VideoShown();
        }
        void OnVideoClicked(string message)
        {
            Log.Info("TaplighAndroidBinding::OnVideoClicked");
            if (this.VideoClicked != null) this.VideoClicked();
        }
        void OnVideoFinished(string message)
        {
            Log.Info("TaplighAndroidBinding::OnVideoFinished");
            if (this.VideoFinished != null) this.VideoFinished();
        }
        void OnVideoCancelled(string message)
        {
            Log.Info("TaplighAndroidBinding::OnVideoCancelled");
            if (this.VideoCancelled != null) this.VideoCancelled();
        }
        void OnVideoFailed(string message)
        {
            Log.Info("TaplighAndroidBinding::OnVideoFailed");
            if (this.VideoFailed != null) this.VideoFailed();
        }
    }
}
