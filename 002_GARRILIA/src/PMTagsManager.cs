/*
 * Relays tag callbacks as events carrying the placement string. Each method logs when
 * BBLogger.DEBUG is on and raises its event only if it has subscribers.
 */
using UnityEngine;
using GARRILIA.Utils;
using System;

public class PMTagsManager : MonoBehaviour {

    public event Action<string> PMTagsLoadSuccesEvent;
    public event Action<string> PMTagsLoadFailEvent;
    public event Action<string> PMTagsDisplayDidSucceddEvent;
	
    /// <summary>
    /// The placement is passed to subscribers unchanged, so a listener can tell which placement
    /// finished loading.
    /// </summary>
    public void TagLoadDidSucceed(string placement) {
        if (BBLogger.DEBUG) BBLogger.Info("PMTagsManager : TagLoadDidSucceed : " + placement);
        if (PMTagsLoadSuccesEvent != null) {
            PMTagsLoadSuccesEvent(placement);
        }
	}

    public void LoadTagDidFail(string placement) {
        if (BBLogger.DEBUG) BBLogger.Info("PMTagsManager : LoadTagDidFail : " + placement);
		if (PMTagsLoadFailEvent != null) {
            PMTagsLoadFailEvent(placement);
		}
    }

	/// <summary>
	/// Raised after a display succeeds, separately from the load events, so listeners can react to
	/// showing and loading on their own.
	/// </summary>
	public void TagDisplayDidSuccedd(string placement) {
		if (BBLogger.DEBUG) BBLogger.Info("PMTagsManager : TagDisplayDidSuccedd : " + placement);
		if (PMTagsDisplayDidSucceddEvent != null) {
            PMTagsDisplayDidSucceddEvent(placement);
		}
	}
}
