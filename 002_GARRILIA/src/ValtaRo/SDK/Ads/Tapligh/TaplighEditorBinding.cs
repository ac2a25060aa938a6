/*
 * Implements ITaplighBinding for running outside an Android player with no native ad plugin.
 * Create makes an unnamed GameObject with this component, and every method returns at once without
 * doing anything. None of the thirteen events is raised here, so code waiting for a load, show or
 * close callback never receives one.
 */
using UnityEngine;
using System;

namespace ValtaRo.SDK.Ads.Tapligh
{
    public class TaplighEditorBinding : MonoBehaviour, ITaplighBinding
    {
        /// <summary>
        /// Unlike the Android binding, parent is ignored, so the new GameObject stays at the scene
        /// root.
        /// </summary>
        public static ITaplighBinding Create(Transform parent)
        {
            GameObject editorBindingGameObject = new GameObject();
            TaplighEditorBinding taplighEditorBinding = editorBindingGameObject.AddComponent<TaplighEditorBinding>();
            return taplighEditorBinding;
        }

        public void Initialize(string token, string interstitialId, string rewardedVideoId)
        {
        }

        /// <summary>
        /// Declared only to satisfy the interface. Subscribing works, but nothing in this class
        /// invokes these events.
        /// </summary>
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
        }

        public void ShowInterstitial()
        {
        }

        public void LoadRewardedVideo()
        {
        }
        public void ShowRewardedVideo()
        {
        }

        public void SetTestMode(bool test)
        {
        }
    }
}
