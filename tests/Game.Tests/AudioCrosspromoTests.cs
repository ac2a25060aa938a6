/*
 * Runs the audio cross-promo player against a local TCP listener that answers every request with a
 * fixed-size body. The tests check which files the player fetches, which songs it marks for
 * cross-promo, and the events it raises while playing, pausing and stopping. The constructor
 * starts the listener on a free port, starts Serve on a background task and maps the
 * audio-crosspromo.example host to that port. Player attaches handlers that turn each event into a
 * string in events, so each test compares one ordered list. Dispose stops the listener and removes
 * the host mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The audio cross-promo player on the engine stand-in, its songs and banners served from a loopback listener.
    /// </summary>
    public class AudioCrosspromoTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back after Start.
        /// </summary>
        readonly TcpListener files = new TcpListener(IPAddress.Loopback, 0);
        readonly List<string> events = new List<string>();
        /// <summary>
        /// Written from the server task under a lock.
        /// </summary>
        readonly List<string> requests = new List<string>();

        public AudioCrosspromoTests()
        {
            files.Start();
            int port = ((IPEndPoint)files.LocalEndpoint).Port;
            Task.Run(Serve);
            Engine.Reset();
            PluginManager.Reset();
            PluginManager.StartPluginManager();
            UnityWebRequest.HostMap["audio-crosspromo.example"] = "127.0.0.1:" + port;
        }

        async Task Serve()
        {
            // Runs until Dispose stops the listener and the pending accept fails.
            while (true)
            {
                using (var client = await files.AcceptTcpClientAsync())
                using (var stream = client.GetStream())
                {
                    var head = new StreamReader(stream);
                    // The request line reads like GET /files/song1.mp3 HTTP/1.1, so the second
                    // space-separated field is the path. Header lines are then skipped up to the
                    // blank line.
                    string path = head.ReadLine().Split(' ')[1];
                    while (head.ReadLine() != "") { }
                    lock (requests) requests.Add(path);
                    // 6000 bytes of MPEG audio at 128 kbit/s last 0.375 s.
                    byte[] body = new byte[path.EndsWith(".mp3") ? 6000 : 16];
                    // A path ending in .mp3 gets 6000 bytes and any other path gets 16.
                    // Connection: close together with the using blocks gives each request its own
                    // connection.
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body);
                }
            }
        }

        VPlayerCrosspromo Player()
        {
            var player = new GameObject("AudioCrosspromo").AddComponent<VPlayerCrosspromo>();
            player.CpPlaybackStartedEvent += (song, artist) => events.Add("started " + song + " / " + artist);
            player.CpAdditionalSongInfoEvent += (links, banner) => events.Add("links " + links["store"] + (banner == null ? " no banner" : " banner"));
            player.CpPlaybackResumedEvent += () => events.Add("resumed");
            player.CpPlaybackEndedEvent += () => events.Add("ended");
            return player;
        }

        [Fact]
        public void PlaysPreloadedSongsInTurnEveryThirdSongAndEndsOnItsOwn()
        {
            var player = Player();
            Engine.RunFor(0.2f);
            // Requests arrive concurrently, so they are sorted before comparing. Only the first
            // banner and the first song are fetched in the first 0.2 s.
            Assert.Equal(new[] { "/files/banner1.png", "/files/song1.mp3" }, requests.ToArray().OrderBy(r => r));
            // CheckCrosspromo is true for 3 and 6 and false for 0, 2 and 4.
            Assert.Equal(new[] { false, false, true, false, true }, new[] { 0, 2, 3, 4, 6 }.Select(player.CheckCrosspromo));

            player.PlayCrosspromo();
            Assert.True(player.Playing);
            // The second PauseCrosspromo call resumes playback, as the resumed entry in the list
            // shows.
            player.PauseCrosspromo();
            Engine.RunFor(1f);
            player.PauseCrosspromo();
            // Paused time does not count. 0.3 s of playback is below the 0.375 s song, so there is
            // no ended yet, and the extra 0.2 s goes past it.
            Engine.RunFor(0.3f);
            Assert.Empty(events.FindAll(e => e == "ended"));
            Engine.RunFor(0.2f);
            Assert.False(player.Playing);
            player.PlayCrosspromo();
            // Stopping the second song raises no ended event, so the list closes with that song's
            // links entry.
            player.StopCrosspromo();
            Engine.RunFor(0.5f);

            Assert.Equal(new[]
            {
                "started Night Drive / The Parking Lights", "links https://play.google.com/store/apps/details?id=com.example.radio banner", "resumed", "ended",
                "started Ring Road / Barrier Queue", "links https://play.google.com/store/apps/details?id=com.example.radio banner"
            }, events);
        }

        [Fact]
        public void ASongStoppedWhilePausedLetsTheNextOneEnd()
        {
            var player = Player();
            Engine.RunFor(0.2f);
            player.PlayCrosspromo();
            player.PauseCrosspromo();
            // A stop issued while paused still lets the next song play to its end within 0.5 s.
            player.StopCrosspromo();
            Engine.RunFor(0.2f);
            player.PlayCrosspromo();
            Engine.RunFor(0.5f);
            Assert.False(player.Playing);
            Assert.Equal("ended", events.Last());
        }

        [Fact]
        public void SongThatFailedToDownloadIsNotPlayed()
        {
            // Port 1 replaces the listener's port, so the preload fails and PlayCrosspromo starts
            // nothing.
            UnityWebRequest.HostMap["audio-crosspromo.example"] = "127.0.0.1:1";
            var player = Player();
            Engine.RunFor(0.2f);

            player.PlayCrosspromo();

            Assert.False(player.Playing);
            Assert.Empty(events);
        }

        public void Dispose()
        {
            files.Stop();
            UnityWebRequest.HostMap.Remove("audio-crosspromo.example");
            Engine.Reset();
        }
    }
}
