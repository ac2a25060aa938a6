/*
 * Builds the two VAST request URLs for one ad provider from its serialized settings. The
 * constructor picks the preroll and midroll URLs out of the url list and copies priority and VAST
 * version. It marks the user as in the EU whenever GDPR is in effect, sets the listener fields,
 * and then fills the GDPR placeholders in both URLs. GetRequestUrl later hands back the finished
 * URL for the requested ad type.
 */
using System;
using UnityEngine;

namespace EvnoRa
{
    public class InstreamaticNetwork : AdNetworkBase
    {

        public InstreamaticNetwork(Serializables.Instreamatic data)
        {
            try
            {
                if (data.urls.Count > 0)
                {
                    // Entries are matched by exact, case-sensitive type. If two entries share a
                    // type the later one wins, and types other than these two are ignored.
                    foreach (Serializables.Urls u in data.urls)
                    {
                        if (u.type.Equals("preroll"))
                        {
                            m_prerollUrl = u.url;
                        }

                        if (u.type.Equals("midroll"))
                        {
                            m_midrollUrl = u.url;
                        }
                    }
                }
            }
            catch (NullReferenceException e)
            {
                Debug.LogWarning("Couldn't get Instreamatic ad urls: " + e);
                VAnalytics.Instance.SendInfo("Error parsing Instreamatic ad url");
            }

            m_priority = data.priority;
            m_VASTVersion = data.vastversion;

            // InstreamaticNetwork is specifically for EU
            m_userInEURegion = (VSettings.GDPRInEffect);

            // EU defaults
            SetListenerType();
            SetListenerId();

            // Must run after the URLs are picked, because it rewrites both of them in place.
            BuildUrls();
        }

        public override string GetProviderName()
        {
            return "Instreamatic";
        }

        protected sealed override void SetListenerType()
        {
            base.SetListenerType();

            // See: https://wiki.appodeal.com/display/FOR/Ad+on+iOS
            if (!VSettings.IsAdTrackingEnabled)
            {
                m_listenerType = "app"; // app = Apple idfa, lat = 0
            }
        }

        protected sealed override void SetListenerId()
        {
            base.SetListenerId();
        }

        public override string GetRequestUrl(Enums.AdType adType)
        {
            // Any ad type other than Preroll gets the midroll URL.
            return adType == Enums.AdType.Preroll ? m_prerollUrl : m_midrollUrl;
        }

        protected sealed override void BuildUrls()
        {
            base.BuildUrls();

            // Each placeholder is swapped for the current consent state: with consent given,
            // <<<GDPR_BOOL>>> becomes true and <<<GDPR_INT>>> becomes 1, otherwise false and 0. A
            // URL that lacks a placeholder is left unchanged by that Replace.
            m_prerollUrl = m_prerollUrl.Replace("<<<GDPR_BOOL>>>", VSettings.GDPRConsent ? "true" : "false");
            m_prerollUrl = m_prerollUrl.Replace("<<<GDPR_INT>>>", VSettings.GDPRConsent ? "1" : "0");
            m_prerollUrl = m_prerollUrl.Replace("<<<GDPR_STRING>>>", VSettings.GDPRConsentString);

            m_midrollUrl = m_midrollUrl.Replace("<<<GDPR_BOOL>>>", VSettings.GDPRConsent ? "true" : "false");
            m_midrollUrl = m_midrollUrl.Replace("<<<GDPR_INT>>>", VSettings.GDPRConsent ? "1" : "0");
            m_midrollUrl = m_midrollUrl.Replace("<<<GDPR_STRING>>>", VSettings.GDPRConsentString);
        }
    }
}
