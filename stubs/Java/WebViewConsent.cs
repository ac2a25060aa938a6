// Stand-in for the consent web view plugin (com.valvitix.webview.WebViewConsent): it shows the consent page or the
// native popup and answers PMConsentManager as the user does. Tests set what the user chooses.
using System.Collections.Generic;
using UnityEngine;

namespace JavaStandIns
{
    [JavaClass("com.valvitix.webview.WebViewConsent")]
    public static class WebViewConsent
    {
        /// <summary>
        /// The consent string the user picks on the page; null when the page does not load, which is
        /// reported once the timeout has passed.
        /// </summary>
        public static string UserChoice = "1";
        public static readonly List<string> Shown = new List<string>();

        public static void Show(string url, float timeout)
        {
            Shown.Add(url);
            Engine.Log(LogType.Log, "[device] consent page " + url);
            if (UserChoice == null)
            {
                Engine.After(timeout, () => Engine.UnitySendMessage("PMConsentManager", "LoadConsentFail", ""));
                return;
            }
            Engine.UnitySendMessage("PMConsentManager", "UserChooseConsent", UserChoice);
            Engine.UnitySendMessage("PMConsentManager", "ConsentClose", "");
        }

        public static void SetInitialPopup(bool isInitial) { }

        public static void ShowNativePopup(string title, string message, string accept, string privacy, string tos, string privacyURL, string tosURL)
        {
            Shown.Add(title);
            Engine.Log(LogType.Log, "[device] consent popup " + title + ": " + message + " [" + accept + "]");
            PlayerPrefs.SetInt("PM_NATIVE_CONSENT_CLOSED", 1);
            Engine.UnitySendMessage("PMConsentManager", "NativeConsentClose", "");
        }
    }
}
