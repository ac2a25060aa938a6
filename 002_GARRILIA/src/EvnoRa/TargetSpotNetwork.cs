/*
 * Builds request URLs for an ad provider that targets by location. The constructor picks the
 * preroll and midroll URLs from the serialized list and copies priority and VAST version. It
 * assumes an EU user while GDPR is in effect, sets the listener fields, and then appends location
 * and GDPR query parameters. When geolocation is on, BuildUrls replaces the EU guess with a
 * timezone test, so it must run after m_userInEURegion is first set. GetRequestUrl adds
 * completed-ad ids and a fresh cache buster on every request.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace EvnoRa
{
    public class TargetSpotNetwork : AdNetworkBase
    {
        public TargetSpotNetwork(Serializables.TargetSpot data)
        {
            try
            {
                if (data.urls.Count > 0)
                {
                    // The last entry of each type wins; unknown types are skipped.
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
                Debug.LogWarning("Couldn't get TargetSpot ad urls: " + e);
                VAnalytics.Instance.SendInfo("Error parsing TargetSpot ad url");
            }

            m_priority = data.priority;
            m_VASTVersion = data.vastversion;

            //TargetSpot is for EU, let's read the value from our settings file (GDPR formalities needed)
            m_userInEURegion = (VSettings.GDPRInEffect);

            // EU defaults
            SetListenerType();
            SetListenerId();

            BuildUrls();
        }

        public override string GetProviderName()
        {
            return "TargetSpot";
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
        
        /// <summary>
        /// Builds a new string on each call, so the stored URLs keep their placeholder for the next
        /// request. With completed ads a and b, the result is the base URL plus
        /// &amp;fid[]=a&amp;fid[]=b, and then &lt;&lt;&lt;CACHEBUSTER&gt;&gt;&gt; is replaced by
        /// the current timestamp.
        /// </summary>
        public override string GetRequestUrl(Enums.AdType adType)
        {
            string url = String.Empty;
            if (adType == Enums.AdType.Preroll)
            {
                url = m_prerollUrl;
                foreach (string ad in m_completedAds)
                {
                    url += "&fid[]=" + ad;
                }
                return url.Replace("<<<CACHEBUSTER>>>", VUtils.GetTimestamp().ToString());
            }
            url = m_midrollUrl;
            foreach (string ad in m_completedAds)
            {
                url += "&fid[]=" + ad;
            }
            return url.Replace("<<<CACHEBUSTER>>>", VUtils.GetTimestamp().ToString());
        }

        protected sealed override void BuildUrls()
        {
            base.BuildUrls();

            if (VSettings.UseGeolocation && VSettings.GeoLocation != null)
            {
                Serializables.GeoLocationRoot geoLocation = VSettings.GeoLocation;
                // Here the timezone decides the EU flag, overriding the GDPR-based value from the
                // constructor. For example, Europe/Paris lowercases to europe/paris and yields
                // true.
                m_userInEURegion = geoLocation.timezone.ToLower().Contains("europe");

                m_prerollUrl = m_prerollUrl + "&ip=" + geoLocation.query;
                // The invariant culture keeps a dot as the decimal separator, so 48.85 is not
                // written as 48,85 on devices with a comma locale.
                m_prerollUrl = m_prerollUrl + "&lat=" + geoLocation.lat.ToString(CultureInfo.InvariantCulture);
                m_prerollUrl = m_prerollUrl + "&lon=" + geoLocation.lon.ToString(CultureInfo.InvariantCulture);
                m_midrollUrl = m_midrollUrl + "&ip=" + geoLocation.query;
                m_midrollUrl = m_midrollUrl + "&lat=" + geoLocation.lat.ToString(CultureInfo.InvariantCulture);
                m_midrollUrl = m_midrollUrl + "&lon=" + geoLocation.lon.ToString(CultureInfo.InvariantCulture);
                
                // The zip code is sent only when the country code contains US.
                if (geoLocation.countryCode.Contains("US"))
                {
                    m_prerollUrl = m_prerollUrl + "&zip=" + geoLocation.zip;
                    m_midrollUrl = m_midrollUrl + "&zip=" + geoLocation.zip;
                }
                
            }

            // Parameters are appended, not substituted, so running this a second time would repeat
            // them. The gdpr value reflects whether GDPR is in effect, not whether consent was
            // given.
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
