/*
 * Prints the request URLs that audio-ad networks build, then drives the audio cross-promo player
 * through a run of songs. Run first sets the GDPR and geolocation values in VSettings. It then
 * prints each network's preroll and midroll URL. After that it starts the plugin manager, adds a
 * VPlayerCrosspromo whose four events print as they fire, and checks six songs in turn, playing a
 * cross-promo wherever CheckCrosspromo allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvnoRa;
using UnityEngine;
using UnityEngine.Networking;

namespace Examples
{
    /// <summary>
    /// Audio-ad request URLs (EvnoRa) and the audio cross-promo player; the songs come from stubs/Servers.
    /// </summary>
    public static class AudioExample
    {
        public static void Run()
        {
            // These are set before any network is made, because the URL templates below carry GDPR
            // placeholders.
            VSettings.GDPRInEffect = true;
            VSettings.GDPRConsent = true;
            VSettings.GDPRConsentString = "CONSENT";
            VSettings.UseGeolocation = true;
            VSettings.GeoLocation = new Serializables.GeoLocationRoot { query = "127.0.0.1", lat = 52.5f, lon = 13.4f, countryCode = "DE", zip = "10115", timezone = "Europe/Berlin" };
            // Each network gets a priority, a VAST version and one URL per ad type. The
            // TritonDigital template, for instance, becomes type=preroll and type=midroll.
            var networks = new AdNetworkBase[]
            {
                new InstreamaticNetwork(new Serializables.Instreamatic { priority = 1, vastversion = 3, urls = Urls("https://instreamatic.example/vast/{0}?gdpr=<<<GDPR_INT>>>&personalized=<<<GDPR_BOOL>>>&consent=<<<GDPR_STRING>>>") }),
                new TritonDigitalNetwork(new Serializables.TritonDigital { priority = 2, vastversion = 3, urls = Urls("https://triton.example/ondemand/ars?type={0}") }),
                new TargetSpotNetwork(new Serializables.TargetSpot { priority = 3, vastversion = 2, urls = Urls("https://targetspot.example/vast?slot={0}&cb=<<<CACHEBUSTER>>>") })
            };
            foreach (var network in networks)
            {
                Console.WriteLine(network.GetProviderName() + " preroll: " + network.GetRequestUrl(Enums.AdType.Preroll));
                Console.WriteLine(network.GetProviderName() + " midroll: " + network.GetRequestUrl(Enums.AdType.Midroll));
            }

            // Unless GAME_HOST_MAP is set, the cross-promo host is mapped to the loopback address.
            // The port comes from GAME_SERVERS_PORT, or is 5055 when that is unset.
            if (Environment.GetEnvironmentVariable("GAME_HOST_MAP") == null)
                UnityWebRequest.HostMap["audio-crosspromo.example"] = "127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVERS_PORT") ?? "5055");
            PluginManager.StartPluginManager();
            var player = new GameObject("AudioCrosspromo").AddComponent<VPlayerCrosspromo>();
            player.CpPlaybackStartedEvent += (song, artist) => Console.WriteLine("cross-promo started: " + song + " by " + artist);
            // Links print as key=value pairs. A null banner prints as no banner, otherwise as its
            // pixel size.
            player.CpAdditionalSongInfoEvent += (links, banner) => Console.WriteLine("  links: " + string.Join(", ", links.Select(l => l.Key + "=" + l.Value)) + (banner == null ? ", no banner" : ", banner " + banner.width + "x" + banner.height));
            player.CpPlaybackResumedEvent += () => Console.WriteLine("cross-promo resumed");
            player.CpPlaybackEndedEvent += () => Console.WriteLine("cross-promo ended");
            // Half a second runs before the first check, so the player's own start-up frames have
            // run by then.
            Engine.RunFor(0.5f);
            for (int song = 1; song <= 6; song++)
            {
                // Songs for which CheckCrosspromo answers false are skipped, so fewer than six may
                // print.
                if (!player.CheckCrosspromo(song)) continue;
                Console.WriteLine("after song " + song + ":");
                player.PlayCrosspromo();
                Engine.RunFor(0.1f);
                // On the sixth song PauseCrosspromo is called twice, half a second apart, and
                // Paused is printed between the two calls.
                if (song == 6)
                {
                    player.PauseCrosspromo();
                    Console.WriteLine("  paused: " + player.Paused);
                    Engine.RunFor(0.5f);
                    player.PauseCrosspromo();
                }
                Engine.RunFor(1f);
            }
            // After the loop a cross-promo is started and stopped at once, and Playing is printed
            // after the stop.
            player.PlayCrosspromo();
            player.StopCrosspromo();
            Console.WriteLine("stopped: playing " + player.Playing);
            Engine.RunFor(1f);
        }

        /// <summary>
        /// Builds the preroll and midroll entries from one format string by putting the type into
        /// {0}. Text such as &lt;&lt;&lt;CACHEBUSTER&gt;&gt;&gt; has no braces, so string.Format
        /// leaves it in the URL as it is.
        /// </summary>
        static List<Serializables.Urls> Urls(string format)
        {
            return new List<Serializables.Urls>
            {
                new Serializables.Urls { type = "preroll", url = string.Format(format, "preroll") },
                new Serializables.Urls { type = "midroll", url = string.Format(format, "midroll") }
            };
        }
    }
}
