/*
 * Walks through three SDK jobs in turn. The first is NativeDataStorage's cloud save while signed
 * out, while signed in, and after a sign-in that meets a different cloud value. The second is the
 * web-view and native consent screens, and the third is loading and showing tags. The event
 * handlers are subscribed before each job starts, and most calls are followed by Wait, so answers
 * that come in later frames print before the next step.
 */
using System;
using GooglePlayGames;
using JavaStandIns;
using UnityEngine;
using ValtaRo.SDK;

namespace Examples
{
    /// <summary>
    /// Cloud save through NativeDataStorage, the consent page and popup, and web tags.
    /// </summary>
    public static class CloudConsentTagsExample
    {
        public static void Run()
        {
            CloudSave();
            Consent();
            WebTags();
        }

        /// <summary>
        /// A tenth of a second of frames, used after each call whose answer arrives later.
        /// </summary>
        static void Wait() { Engine.RunFor(0.1f); }

        static void CloudSave()
        {
            Console.WriteLine("-- cloud save");
            NativeDataStorage.StateChange += state => Console.WriteLine("state " + state);
            NativeDataStorage.ErrorOccurred += error => Console.WriteLine("error " + error);
            // The resolver is handed both copies and must call choose with the one to keep. The
            // larger coin count wins, so the 90 set locally below loses to the 150 already in the
            // cloud.
            NativeDataStorage.ResolveConflict = (local, cloud, choose) =>
            {
                Console.WriteLine("conflict: " + local["coins"] + " coins here, " + cloud["coins"] + " in the cloud; the higher is kept");
                // Both values are cast to int, so coins has to have been stored with SetInt.
                choose((int)local["coins"] >= (int)cloud["coins"] ? local : cloud);
            };

            // Reinitialize comes before the first set and again after every sign-in change below,
            // each time followed by Wait.
            NativeDataStorage.Reinitialize();
            Wait();
            NativeDataStorage.SetInt("coins", 120);
            NativeDataStorage.SetString("car", "red");
            NativeDataStorage.SetFloat("volume", 0.5f);
            NativeDataStorage.Synchronize();
            // Nobody is signed in yet, so the raw cloudsave pref is printed to show where the
            // values set above went.
            Console.WriteLine("offline, kept in prefs: " + PlayerPrefs.GetString("cloudsave"));

            PlayGamesPlatform.Instance.Authenticate(ok => Console.WriteLine("signed in: " + ok));
            // One step lets the Authenticate callback run before the storage is reinitialised
            // under the new sign-in.
            Engine.Step();
            NativeDataStorage.Reinitialize();
            Wait();
            NativeDataStorage.SetInt("coins", 150);
            NativeDataStorage.Synchronize();
            Wait();
            Console.WriteLine("signed in, saved to the cloud: coins " + NativeDataStorage.GetInt("coins") + ", car " + NativeDataStorage.GetString("car"));

            // While signed out, coins is set to 90 locally. Signing in and reinitialising then
            // meets the cloud's 150, which sends both copies to ResolveConflict.
            PlayGamesPlatform.Instance.SignOut();
            NativeDataStorage.Reinitialize();
            Wait();
            NativeDataStorage.SetInt("coins", 90);
            PlayGamesPlatform.Instance.Authenticate(ok => { });
            Engine.Step();
            NativeDataStorage.Reinitialize();
            Wait();
            Console.WriteLine("after the conflict: coins " + NativeDataStorage.GetInt("coins"));

            // The values are cleared, and after the next Reinitialize the printed coins and volume
            // show what the getters return for cleared keys.
            NativeDataStorage.ResetValues();
            Wait();
            NativeDataStorage.Reinitialize();
            Wait();
            Console.WriteLine("after ResetValues: coins " + NativeDataStorage.GetInt("coins") + ", volume " + NativeDataStorage.GetFloat("volume"));
        }

        static void Consent()
        {
            Console.WriteLine("-- consent");
            // The manager receives the consent answers. Its close handler also calls
            // PMConsentBinding.OnConsentClosed, so the binding learns the page was closed.
            var manager = new GameObject("PMConsentManager").AddComponent<PMConsentManager>();
            manager.UserChooseConsentEvent += consent => Console.WriteLine("user chose consent " + consent);
            manager.ConsentCloseEvent += () => { Console.WriteLine("consent page closed"); PMConsentBinding.OnConsentClosed(); };
            manager.NativeConsentCloseEvent += () => Console.WriteLine("native consent closed");

            // The answer the web view will give is set before ShowConsent opens the page.
            WebViewConsent.UserChoice = "1011";
            PMConsentBinding.ShowConsent("https://consent.example/page?id=7", 5f);
            Wait();
            // The native consent is shown twice in a row, each time followed by Wait, so the
            // answers to both calls print.
            for (int i = 0; i < 2; i++)
            {
                PMConsentBinding.ShowNativeConsent("Your privacy", "We show ads that fit you.", "Accept", "Privacy", "Terms", "https://example.com/privacy", "https://example.com/terms", true);
                Wait();
            }
        }

        static void WebTags()
        {
            Console.WriteLine("-- web tags");
            var tags = new GameObject("PMTagsManager").AddComponent<PMTagsManager>();
            tags.PMTagsLoadSuccesEvent += placement => Console.WriteLine("tag loaded: " + placement);
            var webTags = new GameObject("PMWKTagsManager").AddComponent<PMWKTagsManager>();
            webTags.PMWKTagsDisplayDidSucceedEvent += type => Console.WriteLine("web tag shown: " + type);

            // LoadTag and ShowTag only start the work, so the readiness printed next comes before
            // any native answer.
            PMTagsBinding.LoadTag("menu", "<tag/>");
            PMWKTagsBinding.ShowTag("interstitial");
            Console.WriteLine("tag ready: " + PMTagsBinding.IsTagReady("menu") + ", web tag ready: " + PMWKTagsBinding.IsTagReady("interstitial"));
            // The native side answers through UnitySendMessage.
            Engine.UnitySendMessage("PMTagsManager", "TagLoadDidSucceed", "menu");
            // The web tag manager gets its display answer the same way, by the object's name and
            // the method's name.
            Engine.UnitySendMessage("PMWKTagsManager", "TagDisplayDidSucceed", "interstitial");
            Wait();

            // operatingSystem is set for one call only and then restored. LoadWebView therefore
            // runs once with a version that GetOSVersion reads as 8, and once with the original
            // version.
            string os = SystemInfo.operatingSystem;
            SystemInfo.operatingSystem = "Android OS 8.1 / API-27";
            PMWKTagsBinding.LoadWebView("https://tags.example/offer");
            SystemInfo.operatingSystem = os;
            PMWKTagsBinding.LoadWebView("https://tags.example/offer");
        }
    }
}
