/*
 * Relays web-view tag callbacks as events with one string argument. Each method logs when
 * BBLogger.DEBUG is on and raises its event only when subscribers exist.
 */
using UnityEngine;
using GARRILIA.Utils;
using System;

public class PMWKTagsManager : MonoBehaviour {

    public event Action<string> PMWKTagsLoadSuccesEvent;
    public event Action<string> PMWKTagsLoadFailEvent;
    public event Action<string> PMWKTagsDisplayDidSucceedEvent;

    /// <summary>
    /// The string is called type here but placement in LoadTagDidFail; each method passes its
    /// string to subscribers unchanged.
    /// </summary>
    public void TagLoadDidSucceed(string type) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsManager : TagLoadDidSucceed : " + type);
        if (PMWKTagsLoadSuccesEvent != null) {
            PMWKTagsLoadSuccesEvent(type);
        }
	}

    public void LoadTagDidFail(string placement) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsManager : LoadTagDidFail : "  + placement);
		if (PMWKTagsLoadFailEvent != null) {
            PMWKTagsLoadFailEvent(placement);
		}
    }

	public void TagDisplayDidSucceed(string type) {
		if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsManager : TagDisplayDidSucceed : " + type);
		if (PMWKTagsDisplayDidSucceedEvent != null) {
            PMWKTagsDisplayDidSucceedEvent(type);
		}
	}
}
