/*
 * Starts the game against a separate server process, or an HTTP responder inside the test, on a
 * loopback port, and checks the main menu's cross-promo video. The video is shown at start, its
 * display and click are reported to the server, and it hides once the run starts or after a click.
 * It stays absent when the download fails or nothing listens. The port reaches the game through
 * the GAME_SERVERS_PORT environment variable, which is set before Play is created and cleared
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Lantera;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cross-promo video on the main menu, served by stubs/Servers on a free loopback port.
    /// </summary>
    public class CrossPromoTests
    {
        /// <summary>
        /// Owns the server child process and the lines it prints; tests search those lines to see
        /// which events arrived.
        /// </summary>
        sealed class Servers : IDisposable
        {
            readonly Process process;
            public readonly List<string> Lines = new List<string>();

            public Servers()
            {
                // Binding port 0 lets the system pick a free port, and the listener is stopped at
                // once so the child process can bind that port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var dll = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/Servers/bin/Debug/net10.0/Servers.dll");
                process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port) { RedirectStandardOutput = true, UseShellExecute = false });
                // Output arrives on another thread, so every access to Lines takes its lock.
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Lines) Lines.Add(e.Data); };
                process.BeginOutputReadLine();
                // Waits up to 200 times 50 ms, ten seconds in all, for the child to print that it
                // is listening. If it never does, startup goes on regardless.
                for (int i = 0; i < 200 && !Printed("listening"); i++) System.Threading.Thread.Sleep(50);
                Environment.SetEnvironmentVariable("GAME_SERVERS_PORT", port.ToString());
            }

            public bool Printed(string text)
            {
                lock (Lines) return Lines.Exists(l => l.Contains(text));
            }

            public void Dispose()
            {
                // Clears the port variable so later tests do not aim at a server that is about to
                // be killed.
                Environment.SetEnvironmentVariable("GAME_SERVERS_PORT", null);
                process.Kill();
                process.WaitForExit();
            }
        }

        static bool VideoShown()
        {
            // The video counts as shown only when its canvas group is fully opaque; a missing ad
            // or a missing group counts as hidden.
            var group = UnityEngine.Object.FindObjectOfType<LanteraVideoAd>()?.GetComponent<CanvasGroup>();
            return group != null && group.alpha == 1f;
        }

        [Fact]
        public void TheMenuShowsTheVideoReportsItAndHidesItWhenTheRunStarts()
        {
            using (var servers = new Servers())
            using (var play = new Play())
            {
                Assert.True(VideoShown());
                play.Do("wait 0.5");
                // The display event reaches the server within half a second of game time.
                Assert.True(servers.Printed("eventType = display"));
                play.Do("tap 0.5 0.4");
                Assert.False(VideoShown());
            }
        }

        [Fact]
        public void AClickOnTheVideoReportsItAndOpensTheTarget()
        {
            using (var servers = new Servers())
            using (var play = new Play())
            {
                Assert.True(play.Host.Press("CrossPromoVideo"));
                play.Do("wait 0.5");
                Assert.True(servers.Printed("eventType = click"));
                Assert.True(play.Printed("[device] open URL https://play.google.com/store/apps/details?id=com.example.parkit"));
                Assert.False(VideoShown());
            }
        }

        [Fact]
        public void AVideoThatFailsToDownloadIsNeitherCachedNorShown()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // Serves each connection in turn. It reads the request line and skips headers up to
            // the blank line. A video lookup gets a 200 whose body points at a file that will fail
            // to download; any other path gets 404.
            Task.Run(async () =>
            {
                while (true)
                    using (var client = await server.AcceptTcpClientAsync())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream);
                        bool video = reader.ReadLine().StartsWith("GET /api/video/");
                        while (reader.ReadLine() != "") { }
                        var body = video ? "{\"videoURL\":\"http://video-ads.example/files/gone.mp4\",\"title\":\"t\"}" : "";
                        stream.Write(Encoding.ASCII.GetBytes((video ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
                    }
            });
            Environment.SetEnvironmentVariable("GAME_SERVERS_PORT", ((IPEndPoint)server.LocalEndpoint).Port.ToString());
            try
            {
                using (var play = new Play())
                {
                    // The failed download leaves no file in the temporary cache, and the video
                    // stays hidden.
                    Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "gone.mp4")));
                    Assert.False(VideoShown());
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVERS_PORT", null);
                server.Stop();
            }
        }

        [Fact]
        public void WithTheServerDownNoVideoShowsAndTheGameGoesOn()
        {
            // Port 9 is expected to have no listener, so every server request fails, yet a tap
            // must still start the run.
            Environment.SetEnvironmentVariable("GAME_SERVERS_PORT", "9");
            using (var play = new Play())
            {
                Assert.False(VideoShown());
                play.Do("tap 0.5 0.4");
                Assert.Equal(BoardManager.Board.gameplay, play.Board);
            }
            Environment.SetEnvironmentVariable("GAME_SERVERS_PORT", null);
        }
    }
}
