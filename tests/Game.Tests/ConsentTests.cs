/*
 * Opens the consent web page and the native consent popup through PMConsentBinding and records, in
 * order, the choice and close events that PMConsentManager raises. The constructor fixes a 1080 by
 * 1920 screen, because those numbers go into the page address. It also clears the list of shown
 * pages so each test sees only its own.
 */
using System.Collections.Generic;
using JavaStandIns;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The consent page and native popup through the consent web view's stand-in, answered to PMConsentManager.
    /// </summary>
    public class ConsentTests
    {
        /// <summary>
        /// Event labels in the order they arrive.
        /// </summary>
        readonly List<string> heard = new List<string>();

        public ConsentTests()
        {
            Engine.Reset();
            Screen.width = 1080;
            Screen.height = 1920;
            PMConsentBinding.Initialize();
            WebViewConsent.Shown.Clear();
            var manager = new GameObject("PMConsentManager").AddComponent<PMConsentManager>();
            manager.UserChooseConsentEvent += consent => heard.Add("chose " + consent);
            manager.ConsentCloseEvent += () => heard.Add("closed");
            manager.NativeConsentCloseEvent += () => heard.Add("native closed");
        }

        [Fact]
        public void TheConsentPageOpensWithTheDeviceFactsAndTheUsersChoiceComesBack()
        {
            WebViewConsent.UserChoice = "1011";
            PMConsentBinding.ShowConsent("https://consent.example/page?id=7", 5f);
            // Repeating the call before the engine runs adds no second page, so only one page and
            // one choice-and-close pair are recorded.
            PMConsentBinding.ShowConsent("https://consent.example/page?id=7", 5f);
            Engine.RunFor(0.1f);
            // The language, device kind, screen size and platform are appended as query parameters
            // after the address's existing id.
            Assert.Equal(new[] { "https://consent.example/page?id=7&lang=English&device=phone&width=1080&height=1920&os=Android" }, WebViewConsent.Shown);
            Assert.Equal(new[] { "chose 1011", "closed" }, heard);
        }

        [Fact]
        public void TheNativePopupOnceClosedIsNotShownAgainWhenChangingConsents()
        {
            // Two rounds, each running until the popup has closed. Only the first round shows the
            // title, yet both raise the native close event.
            for (int i = 0; i < 2; i++)
            {
                PMConsentBinding.ShowNativeConsent("Your privacy", "We show ads that fit you.", "Accept", "Privacy", "Terms", "https://example.com/privacy", "https://example.com/terms", true);
                Engine.RunFor(0.1f);
            }
            Assert.Equal(new[] { "Your privacy" }, WebViewConsent.Shown);
            Assert.Equal(new[] { "native closed", "native closed" }, heard);
        }
    }
}
