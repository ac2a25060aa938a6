/*
 * Public tag calls forward to private methods with empty bodies. Loading and showing therefore do
 * nothing, and IsTagReady always returns false. Both LoadTag and ShowTag log only when
 * BBLogger.DEBUG is set.
 */
using UnityEngine;
using GARRILIA.Utils;

public class PMTagsBinding : MonoBehaviour {

    private static void _PMTagsLoad(string placement, string tag) {
    }

    private static void _PMTagsShow(string placement) {
    }

    private static bool _PMTagsIsReady(string placement) {
        return false;
    }
	
	public static void LoadTag(string placement, string tag) {
        if (BBLogger.DEBUG) BBLogger.Info("PMTagsBinding LoadInterstitial");
        _PMTagsLoad(placement, tag);
	}

    public static void ShowTag(string placement) {
        if (BBLogger.DEBUG) BBLogger.Info("PMTagsBinding ShowInterstitial");
        _PMTagsShow(placement);
    }

    public static bool IsTagReady(string placement) {
        return _PMTagsIsReady(placement);
    }
}
