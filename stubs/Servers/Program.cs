// Stand-in for the servers the game talks to: cross-promo video ads, receipt validation, audio cross-promo files; serves them on loopback.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public static class Program
    {
        private static readonly byte[] Png =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
            0x89, 0x00, 0x00, 0x00, 0x0A, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x00, 0x01, 0x00, 0x00,
            0x05, 0x00, 0x01, 0x0D, 0x0A, 0x2D, 0xB4, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE,
            0x42, 0x60, 0x82
        };

        public static async Task Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("GAME_SERVERS_PORT");
            if (args.Length > 0 && !args[0].StartsWith("--"))
            {
                port = args[0];
            }
            else if (string.IsNullOrEmpty(port))
            {
                port = "5055";
            }

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, int.Parse(port)));
            var app = builder.Build();

            app.Use(async (context, next) =>
            {
                Console.WriteLine(context.Request.Method + " " + context.Request.Path);
                await next(context);
                if (context.Response.StatusCode == 405)
                {
                    context.Response.StatusCode = 404;
                    context.Response.Headers.Remove("Allow");
                }
            });

            app.MapGet("/api/video/{appId}/{idfa}/{placement}", (HttpRequest request, string appId) => Results.Json(new
            {
                videoURL = "http://" + request.Host + "/files/video.mp4",
                title = appId,
                targetURL = "https://play.google.com/store/apps/details?id=" + Uri.EscapeDataString(appId)
            }));

            app.MapPost("/api/event", async (HttpRequest request) =>
            {
                if (request.HasFormContentType)
                {
                    foreach (var field in await request.ReadFormAsync())
                    {
                        Console.WriteLine("  " + field.Key + " = " + field.Value);
                    }
                }
                return Results.Ok();
            });

            app.MapPost("/validate", async (HttpRequest request) =>
            {
                await request.Body.CopyToAsync(Stream.Null);
                Console.WriteLine("  refused: unsigned answer");
                return Results.Text("{\"valid\":false}", "application/json");
            });

            app.MapGet("/files/{name}", (string name) =>
            {
                if (name == "video.mp4")
                {
                    return Results.Bytes(Mp4(), "video/mp4");
                }
                if (name.EndsWith(".mp3"))
                {
                    return Results.Bytes(Mp3(), "audio/mpeg");
                }
                if (name.EndsWith(".png"))
                {
                    return Results.Bytes(Png, "image/png");
                }
                return Results.NotFound();
            });

            await app.StartAsync();
            Console.WriteLine("Servers listening on http://127.0.0.1:" + port + "/");

            if (Array.IndexOf(args, "--until-stdin-closes") >= 0)
            {
                _ = Task.Run(async () =>
                {
                    while (await Console.In.ReadLineAsync() != null)
                    {
                    }
                    await app.StopAsync();
                });
            }

            await app.WaitForShutdownAsync();
        }

        private static byte[] Mp4()
        {
            var data = new byte[24];
            data[3] = 24;
            Encoding.ASCII.GetBytes("ftypisom").CopyTo(data, 4);
            data[14] = 2;
            Encoding.ASCII.GetBytes("isommp41").CopyTo(data, 16);
            return data;
        }

        private static byte[] Mp3()
        {
            const int frameLength = 417;
            var data = new byte[frameLength * 10];
            for (int i = 0; i < data.Length; i += frameLength)
            {
                data[i] = 0xFF;
                data[i + 1] = 0xFB;
                data[i + 2] = 0x90;
                data[i + 3] = 0x64;
            }
            return data;
        }
    }
}
