/*
 * Turns string callbacks into C# events. Each public method logs when BBLogger.DEBUG is on, then
 * raises its matching event only if it has subscribers. PMConsentBinding.ShowNativeConsent reaches
 * NativeConsentClose through SendMessage on an object named PMConsentManager.
 */
using UnityEngine;
using GARRILIA.Utils;
using System;

public class PMConsentManager : MonoBehaviour {

    public event Action ConsentCloseEvent;
    public event Action NativeConsentCloseEvent;
    public event Action ConsentLoadFailEvent;
    public event Action<string> UserChooseConsentEvent;

    /// <summary>
    /// The string argument is ignored; only the event is raised.
    /// </summary>
    public void ConsentClose(string empty) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsManager : ConsentClose");
        if (ConsentCloseEvent != null) {
            ConsentCloseEvent();
        }
    }

    public void NativeConsentClose(string empty) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsManager : NativeConsentClose");
        if (NativeConsentCloseEvent != null) {
            NativeConsentCloseEvent();
        }
    }


    public void LoadConsentFail(string placement) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsManager : LoadConsentFail");
        if (ConsentLoadFailEvent != null) {
            ConsentLoadFailEvent();
        }
    }

    /// <summary>
    /// The consent string is passed to subscribers unchanged.
    /// </summary>
    public void UserChooseConsent(string consentString) {
        if (BBLogger.DEBUG) BBLogger.Info("PMWKTagsManager : UserChooseConsent : " + consentString);
        if (UserChooseConsentEvent != null) {
            UserChooseConsentEvent(consentString);
        }
    }
}
