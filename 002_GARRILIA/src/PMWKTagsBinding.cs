/*
 * Public web-view tag calls forward to private methods with empty bodies. Loading and showing tags
 * do nothing, and IsTagReady always returns false. LoadWebView is the only call with a visible
 * effect, and only on older OS versions.
 */
using UnityEngine;
using GARRILIA.Utils;
using BRANODEX.Utils;

public class PMWKTagsBinding : MonoBehaviour {

    private static void _PMLoadWebView(string url) {
    }

    private static void _PMWKTagsLoad(string placement, string tag) {
    }

    private static void _PMWKTagsShow(string placement) {
    }

    private static bool _PMWKTagsIsReady(string placement) {
        return false;
    }

    public static void LoadWebView(string url) {
        // At OS version 9 or above the URL goes to the empty _PMLoadWebView, so nothing opens.
        // Below 9, Application.OpenURL hands it to the system; e.g. version 8 opens it externally.
        if (PMNativeUtils.GetOSVersion() >= 9) {
            _PMLoadWebView(url);
        } else {
            Application.OpenURL(url);
        }
    }
	
	/// <summary>
	/// The URL travels in the parameter the private method names placement, and type in its tag
	/// parameter.
	/// </summary>
	public static void LoadTag(string url, string type) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsBinding LoadInterstitial: " + url + " : " + type);
        _PMWKTagsLoad(url, type);
	}

    public static void ShowTag(string type) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsBinding ShowTag: " + type);
        _PMWKTagsShow(type);
    }

    public static bool IsTagReady(string placement) {
        return _PMWKTagsIsReady(placement);
    }
}
