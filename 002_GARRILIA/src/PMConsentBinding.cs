/*
 * Opens consent screens through static calls into an Android Java class: either a web view loaded
 * from a URL, or a native popup built from the given texts. ShowConsent appends device details to
 * the URL as query parameters, then passes it to _PMConsentShow. That method calls the Java side
 * only while isConsentVisible is false, then sets it. OnConsentClosed and Initialize clear the
 * flag, so a later ShowConsent can open the web view again. ShowNativeConsent may skip the popup
 * and instead send NativeConsentClose to a scene object named PMConsentManager.
 */
using BRANODEX.Utils;
using GARRILIA.Utils;
using UnityEngine;

public class PMConsentBinding : MonoBehaviour {

    public static bool isConsentVisible;

    private static void _PMConsentShow(string consentUrl, float timeout) {
        // A second call while the flag is set is ignored until OnConsentClosed or Initialize
        // resets it.
        if (!isConsentVisible) {
            isConsentVisible = true;
            AndroidJavaClass _class = new AndroidJavaClass("com.valvitix.webview.WebViewConsent");
		    _class.CallStatic("Show", consentUrl, timeout);
        }
    }

    public static void SetInitialPopup(bool isInitial) {
		AndroidJavaClass _class = new AndroidJavaClass("com.valvitix.webview.WebViewConsent");
		_class.CallStatic("SetInitialPopup", isInitial);
	}

    private static void _PMNativeConsentShow(string title, string message, string accept, string privacy, string tos, string privacyURL, string tosURL) {
        AndroidJavaClass _class = new AndroidJavaClass("com.valvitix.webview.WebViewConsent");
		_class.CallStatic("ShowNativePopup", title, message, accept, privacy, tos, privacyURL, tosURL);
	}

    public static void ShowNativeConsent(string title, string message, string accept, string privacy, string tos, string privacyURL, string tosURL, bool changeConsents = false) {
        // The popup is skipped only when changeConsents is true and the saved
        // PM_NATIVE_CONSENT_CLOSED preference equals 1; the close callback then fires at once,
        // which needs an active object named PMConsentManager in the scene.
        if (changeConsents && PlayerPrefs.GetInt("PM_NATIVE_CONSENT_CLOSED", 0) == 1) {
            GameObject.Find("PMConsentManager").SendMessage("NativeConsentClose", "");
        } else {
            _PMNativeConsentShow(title, message, accept, privacy, tos, privacyURL, tosURL);
        }
    }

    public static void ShowConsent(string consentUrl, float timeout) {
        string os = "Android";
        // Each parameter starts with '&', so the URL is expected to hold a query string already;
        // e.g. "...?id=1" becomes
        // "...?id=1&lang=English&device=phone&width=1080&height=1920&os=Android".
        consentUrl = consentUrl
            + "&lang=" + Application.systemLanguage
            + "&device=" + (PMNativeUtils.IsTablet() ? "tablet" : "phone")
            + "&width=" + Screen.width
            + "&height=" + Screen.height
            + "&os=" + os;
        if (BBLogger.DEBUG) BBLogger.Info("PMConsentBinding _PMConsentShow: " + consentUrl + " timeout=" + timeout);
        _PMConsentShow(consentUrl, timeout);
        isConsentVisible = true;
    }

    public static void OnConsentClosed() {
        isConsentVisible = false;
    }

    public static void Initialize() {
        isConsentVisible = false;
    }
}
