/*
 * Checks that both tag managers raise their events for native callbacks sent by object name, and
 * that the web-view loader sends the URL to the browser on older Android versions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WebTagsTests
    {
        [Fact]
        public void TheTagManagersPassTheNativeCallbacksOn()
        {
            Engine.Reset();
            var heard = new List<string>();
            // The object name matters, because UnitySendMessage finds its receiver by it.
            var tags = new GameObject("PMTagsManager").AddComponent<PMTagsManager>();
            tags.PMTagsLoadSuccesEvent += placement => heard.Add("loaded " + placement);
            tags.PMTagsLoadFailEvent += placement => heard.Add("failed " + placement);
            tags.PMTagsDisplayDidSucceddEvent += placement => heard.Add("shown " + placement);
            var webTags = new GameObject("PMWKTagsManager").AddComponent<PMWKTagsManager>();
            webTags.PMWKTagsLoadSuccesEvent += type => heard.Add("web loaded " + type);
            webTags.PMWKTagsLoadFailEvent += type => heard.Add("web failed " + type);
            webTags.PMWKTagsDisplayDidSucceedEvent += type => heard.Add("web shown " + type);
            // Each manager receives its own spelling of the display callback name. The messages
            // are delivered in the order sent, on the Step below.
            foreach (var method in new[] { "TagLoadDidSucceed", "LoadTagDidFail", "TagDisplayDidSuccedd" }) Engine.UnitySendMessage("PMTagsManager", method, "menu");
            foreach (var method in new[] { "TagLoadDidSucceed", "LoadTagDidFail", "TagDisplayDidSucceed" }) Engine.UnitySendMessage("PMWKTagsManager", method, "offer");
            Engine.Step();
            Assert.Equal(new[] { "loaded menu", "failed menu", "shown menu", "web loaded offer", "web failed offer", "web shown offer" }, heard);
        }

        [Fact]
        public void BelowOsNineTheWebViewUrlOpensInTheBrowser()
        {
            var opened = new List<string>();
            Action<string> open = opened.Add;
            string os = SystemInfo.operatingSystem;
            Application.URLOpened += open;
            try
            {
                // Android 8.1 sends the URL to the browser and Android 11 keeps it in the web
                // view, so only the first URL is heard.
                SystemInfo.operatingSystem = "Android OS 8.1 / API-27";
                PMWKTagsBinding.LoadWebView("https://tags.example/old");
                SystemInfo.operatingSystem = "Android OS 11 / API-30";
                PMWKTagsBinding.LoadWebView("https://tags.example/new");
            }
            finally
            {
                // Unhooked and restored in finally so neither the handler nor the fake OS string
                // reaches other tests.
                Application.URLOpened -= open;
                SystemInfo.operatingSystem = os;
            }
            Assert.Equal(new[] { "https://tags.example/old" }, opened);
        }
    }
}
