/*
 * Builds request URLs for an ad provider from its serialized settings. The constructor picks the
 * preroll and midroll URLs, copies priority and VAST version, assumes an EU user while GDPR is in
 * effect and sets the listener fields. BuildUrls then appends country, postal code, an OS tag and
 * GDPR parameters. GetRequestUrl returns the built URL unchanged, with no cache buster or
 * completed-ad ids.
 */
using System;
using UnityEngine;

namespace EvnoRa
{
    public class TritonDigitalNetwork : AdNetworkBase
    {
        public TritonDigitalNetwork(Serializables.TritonDigital data)
        {
            try
            {
                if (data.urls.Count > 0)
                {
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
                Debug.LogWarning("Couldn't get Triton Digital ad urls: " + e);
                VAnalytics.Instance.SendInfo("Error parsing Triton Digital ad url");
            }

            m_priority = data.priority;
            m_VASTVersion = data.vastversion;

            // TritonDigitalNetwork is specifically for EU
            m_userInEURegion = (VSettings.GDPRInEffect);

            // EU defaults
            SetListenerType();
            SetListenerId();

            BuildUrls();
        }

        public override string GetProviderName()
        {
            return "TritonDigital";
        }

        /// <summary>
        /// Starts from the base class value and overrides it only when ad tracking is disabled.
        /// </summary>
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
            return adType == Enums.AdType.Preroll ? m_prerollUrl : m_midrollUrl;
        }

        protected sealed override void BuildUrls()
        {
            base.BuildUrls();

            if (VSettings.UseGeolocation && VSettings.GeoLocation != null)
            {
                Serializables.GeoLocationRoot geoLocation = VSettings.GeoLocation;
                // With geolocation on, the timezone replaces the constructor's GDPR-based EU flag,
                // and the GDPR block below depends on the result.
                m_userInEURegion = geoLocation.timezone.ToLower().Contains("europe");

                m_prerollUrl = m_prerollUrl + "&country=" + geoLocation.countryCode;
                m_prerollUrl = m_prerollUrl + "&postalcode=" + geoLocation.zip;
                m_midrollUrl = m_midrollUrl + "&country=" + geoLocation.countryCode;
                m_midrollUrl = m_midrollUrl + "&postalcode=" + geoLocation.zip;
            }

            // Appended for every request, regardless of location or region.
            m_prerollUrl += "&agent-os=android";
            m_midrollUrl += "&agent-os=android";

            // Sends gdpr=1 while GDPR is in effect, together with the stored consent string. The
            // whole block is skipped when the user is judged to be outside the EU.
            if (m_userInEURegion)
            {
                m_prerollUrl = m_prerollUrl + "&gdpr=" + (VSettings.GDPRInEffect ? "1" : "0");
                m_prerollUrl = m_prerollUrl + "&gdpr_consent=" + VSettings.GDPRConsentString;
                m_midrollUrl = m_midrollUrl + "&gdpr=" + (VSettings.GDPRInEffect ? "1" : "0");
                m_midrollUrl = m_midrollUrl + "&gdpr_consent=" + VSettings.GDPRConsentString;
            }
        }
    }
}
