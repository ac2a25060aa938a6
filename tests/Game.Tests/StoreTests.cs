using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using GARRILIA.NativeStore.Android;
using JavaStandIns;
using UnityEngine;
using UnityEngine.Networking;
using Valtanix.Native;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// The failure dialog expected both for unpaid purchases and for those refused by
        /// validation.
        /// </summary>
        const string PurchaseFailed = "[device] dialog Purchase Failed / Try Again Later [Ok]";

        [Fact]
        public void TheNoAdsButtonsShowTheStoresPrice()
        {
            using (var play = new Play())
            {
                Assert.Equal("$1.99", PluginsBinding.Instance.priceTexts[0].text);
                Assert.Equal("$1.99", PluginsBinding.Instance.priceTexts2[0].text);
            }
        }

        [Fact]
        public void AnUnpaidNoAdsPurchaseFailsAndAdsStayOn()
        {
            using (var play = new Play())
            {
                // The waiting board stays up while the purchase is pending; two seconds later it
                // has failed and the main menu is back.
                play.Do("press NoAds");
                Assert.Equal(BoardManager.Board.waitForPM, play.Board);
                play.Do("wait 2");
                Assert.True(play.Printed(PurchaseFailed));
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.False(PluginsBinding.Instance.noAds);
            }
        }

        [Fact]
        public void APaidNoAdsPurchaseIsRefusedByReceiptValidation()
        {
            // Port 0 lets the system pick a free port, and the host map then routes the receipt
            // host name to it.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var received = Task.Run(() => AnswerLikeTheReceiptServer(server));
            try
            {
                using (var play = new Play())
                {
                    UnityWebRequest.HostMap["receipts.example"] = "127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
                    NativeStore.Pays = true;
                    play.Do("press NoAds", "wait 2");
                    // The server task must return a full request within five seconds. The first
                    // line of the result is method and path, and the rest is the JSON body.
                    Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
                    var request = received.Result.Split('\n', 2);
                    Assert.Equal("POST /validate", request[0]);
                    using (var receipt = JsonDocument.Parse(request[1]))
                    {
                        Assert.Equal("noAdsIAP", receipt.RootElement.GetProperty("productId").GetString());
                        Assert.Equal(256, Convert.FromBase64String(receipt.RootElement.GetProperty("signature").GetString()).Length);
                    }
                    Assert.True(play.Printed(PurchaseFailed));
                    Assert.False(PluginsBinding.Instance.noAds);
                }
            }
            finally
            {
                // Reset in finally so later tests see unpaid purchases and the port is freed even
                // when an assert fails.
                NativeStore.Pays = false;
                server.Stop();
            }
        }

        [Fact]
        public void AProductKeepsTheTypeTheStoreReports()
        {
            using (var play = new Play())
            using (var store = new AndroidJavaClass("com.garrilia.nativestore.NativeStore").CallStatic<AndroidJavaObject>("getInstance"))
            using (var item = store.Call<AndroidJavaObject>("getInventory").Call<AndroidJavaObject>("get", 0))
            {
                Assert.Equal(ProductType.Nonconsumable, new ProductInfo(item).Type);
            }
        }

        [Fact]
        public void RestoreFindsNothingAndTheButtonComesBack()
        {
            using (var play = new Play())
            {
                var label = PluginsBinding.Instance.restorePurchaseButtonTxt;
                var before = label.text;
                play.Do("press Restore");
                Assert.Equal("PROCESSING...", label.text);
                play.Do("wait 2");
                Assert.Equal(before, label.text);
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.False(PluginsBinding.Instance.noAds);
            }
        }

        /// <summary>
        /// Answers one request as stubs/Servers' /validate does, refusing it; returns the method and path,
        /// then the body on the next line.
        /// </summary>
        static string AnswerLikeTheReceiptServer(TcpListener server)
        {
            using (var client = server.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                // ASCII suffices for these headers and body and keeps the char count read below
                // equal to the Content-Length byte count.
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = reader.ReadLine();
                int length = 0;
                // Headers run until the blank line. The value comes after the 15-character name
                // with its colon, and int.Parse accepts the leading space; without the header the
                // body is empty.
                for (var line = reader.ReadLine(); line != ""; line = reader.ReadLine())
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15));
                var body = new char[length];
                reader.ReadBlock(body, 0, length);
                // The JSON body is exactly 15 bytes, matching its Content-Length header.
                var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: 15\r\nConnection: close\r\n\r\n{\"valid\":false}");
                stream.Write(answer, 0, answer.Length);
                // Cutting at the last space drops the HTTP version, so POST /validate HTTP/1.1
                // becomes POST /validate.
                return request.Substring(0, request.LastIndexOf(' ')) + "\n" + new string(body);
            }
        }
    }
}
