/*
 * Subclasses must supply a provider name and a request URL for each AdType. The three protected
 * hooks are optional overrides, and all are empty except SetListenerType, which sets "gaid".
 */
using System.Collections.Generic;

namespace EvnoRa
{
    /// <summary>
    /// An audio-ad network: its preroll and midroll request URLs, built from the ad settings.
    /// </summary>
    public abstract class AdNetworkBase
    {
        /// <summary>
        /// Both URLs start as empty strings, so reading them before an override fills them never
        /// yields null.
        /// </summary>
        protected string m_prerollUrl = string.Empty;
        protected string m_midrollUrl = string.Empty;
        protected string m_listenerType;
        protected int m_priority;
        protected int m_VASTVersion;
        protected bool m_userInEURegion;
        protected readonly List<string> m_completedAds = new List<string>();

        protected virtual void SetListenerType()
        {
            m_listenerType = "gaid";
        }

        protected virtual void SetListenerId()
        {
        }

        protected virtual void BuildUrls()
        {
        }

        public abstract string GetProviderName();

        public abstract string GetRequestUrl(Enums.AdType adType);
    }
}
