/*
 * Builds the three audio ad networks from hand-made URL lists and checks the request URLs they
 * produce under fixed consent and geolocation settings held in VSettings. Urls gives each network
 * a preroll entry and a midroll entry, and Settings writes the shared static settings before a
 * network is made. Each test compares GetRequestUrl output with an exact string or a pattern. The
 * cases cover placeholder substitution, the GDPR and zip parameters that depend on timezone and
 * country, decimal formatting under a comma culture, and a network built without any URL list.
 */
using System.Collections.Generic;
using System.Globalization;
using EvnoRa;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AudioAdsTests
    {
        static List<Serializables.Urls> Urls(string format)
        {
            // The type string is also placed in the URL, so each assertion shows which entry
            // GetRequestUrl picked.
            return new List<Serializables.Urls>
            {
                new Serializables.Urls { type = "preroll", url = string.Format(format, "preroll") },
                new Serializables.Urls { type = "midroll", url = string.Format(format, "midroll") }
            };
        }

        static void Settings(bool gdpr, string timezone, string countryCode)
        {
            // Consent is always on with the string CS, and geolocation is used only when a
            // timezone is given. The coordinates 52.5 and 13.25 are exact as binary floats, so
            // they print without rounding digits.
            VSettings.GDPRInEffect = gdpr;
            VSettings.GDPRConsent = true;
            VSettings.GDPRConsentString = "CS";
            VSettings.UseGeolocation = timezone != null;
            VSettings.GeoLocation = new Serializables.GeoLocationRoot { query = "10.0.0.1", lat = 52.5f, lon = 13.25f, countryCode = countryCode, zip = "10115", timezone = timezone };
        }

        [Fact]
        public void NetworksBuildPrerollAndMidrollUrlsWithConsentGeolocationAndOs()
        {
            Settings(true, "Europe/Berlin", "DE");
            var instreamatic = new InstreamaticNetwork(new Serializables.Instreamatic { urls = Urls("http://i.example/{0}?g=<<<GDPR_BOOL>>>&n=<<<GDPR_INT>>>&c=<<<GDPR_STRING>>>&again=<<<GDPR_INT>>>") });
            var triton = new TritonDigitalNetwork(new Serializables.TritonDigital { urls = Urls("http://t.example/{0}?v=3") });
            var targetSpot = new TargetSpotNetwork(new Serializables.TargetSpot { urls = Urls("http://s.example/{0}?cb=<<<CACHEBUSTER>>>") });

            // Every occurrence of a placeholder is replaced, so both GDPR_INT markers come out as
            // 1.
            Assert.Equal("http://i.example/preroll?g=true&n=1&c=CS&again=1", instreamatic.GetRequestUrl(Enums.AdType.Preroll));
            Assert.Equal("http://i.example/midroll?g=true&n=1&c=CS&again=1", instreamatic.GetRequestUrl(Enums.AdType.Midroll));
            // Triton appends country, postal code and agent-os=android, then gdpr=1 with the
            // consent string because the timezone is in Europe.
            Assert.Equal("http://t.example/midroll?v=3&country=DE&postalcode=10115&agent-os=android&gdpr=1&gdpr_consent=CS", triton.GetRequestUrl(Enums.AdType.Midroll));
            string spot = targetSpot.GetRequestUrl(Enums.AdType.Preroll);
            // The CACHEBUSTER value is matched only as ten or more digits, followed by the ip, the
            // coordinates and the GDPR pair.
            Assert.Matches(@"^http://s\.example/preroll\?cb=\d{10,}&ip=10\.0\.0\.1&lat=52\.5&lon=13\.25&gdpr=1&gdpr_consent=CS$", spot);
            Assert.Equal("Instreamatic", instreamatic.GetProviderName());
        }

        [Fact]
        public void TimezoneOutsideEuropeDropsGdprParametersAndTargetSpotSendsUsZip()
        {
            // GDPRInEffect is true here, yet a timezone outside Europe drops the gdpr parameters
            // from both networks.
            Settings(true, "America/Chicago", "US");
            var triton = new TritonDigitalNetwork(new Serializables.TritonDigital { urls = Urls("http://t.example/{0}?v=3") });
            var targetSpot = new TargetSpotNetwork(new Serializables.TargetSpot { urls = Urls("http://s.example/{0}?v=2") });

            Assert.Equal("http://t.example/preroll?v=3&country=US&postalcode=10115&agent-os=android", triton.GetRequestUrl(Enums.AdType.Preroll));
            // TargetSpot adds zip for country US, while the DE case above has none.
            Assert.Equal("http://s.example/midroll?v=2&ip=10.0.0.1&lat=52.5&lon=13.25&zip=10115", targetSpot.GetRequestUrl(Enums.AdType.Midroll));
        }

        [Fact]
        public void TargetSpotSendsCoordinatesWithADecimalPointInACommaCulture()
        {
            // Country CA with GDPR off leaves only ip and coordinates, so the assertion isolates
            // number formatting.
            Settings(false, "America/Chicago", "CA");
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            // CurrentCulture is swapped to one with a comma decimal separator, and the URL must
            // still read 52.5. The finally block puts the old culture back for later tests.
            CultureInfo.CurrentCulture = comma;
            try
            {
                var targetSpot = new TargetSpotNetwork(new Serializables.TargetSpot { urls = Urls("http://s.example/{0}?v=2") });
                Assert.Equal("http://s.example/midroll?v=2&ip=10.0.0.1&lat=52.5&lon=13.25", targetSpot.GetRequestUrl(Enums.AdType.Midroll));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MissingUrlListIsReportedAndConstructionGoesOn()
        {
            Engine.Reset();
            Settings(false, null, null);
            var log = new List<string>();
            System.Action<LogType, string> record = (type, message) => log.Add(type + " " + message);
            Engine.LogWritten += record;
            try
            {
                // Only priority is set, so no URL list exists. Construction must not throw,
                // GetRequestUrl returns an empty string, and two log lines appear: a warning and
                // one carrying a JSON info field.
                var network = new InstreamaticNetwork(new Serializables.Instreamatic { priority = 2 });

                Assert.Equal("", network.GetRequestUrl(Enums.AdType.Preroll));
                Assert.Contains(log, l => l.StartsWith("Warning Couldn't get Instreamatic ad urls"));
                Assert.Contains(log, l => l.Contains("\"info\":\"Error parsing Instreamatic ad url\""));
            }
            finally
            {
                // The handler is detached in finally so that later tests do not keep writing into
                // this list.
                Engine.LogWritten -= record;
            }
        }
    }
}
