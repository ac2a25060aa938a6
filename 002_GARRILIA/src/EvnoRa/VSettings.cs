namespace EvnoRa
{
    /// <summary>
    /// The consent, ad-tracking and geolocation settings the ad networks build their URLs from.
    /// </summary>
    public static class VSettings
    {
        public static bool GDPRInEffect;
        public static bool IsAdTrackingEnabled;
        public static bool GDPRConsent;
        public static string GDPRConsentString = string.Empty;
        public static bool UseGeolocation;
        public static Serializables.GeoLocationRoot GeoLocation;
    }
}
