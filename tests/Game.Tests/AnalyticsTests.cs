/*
 * Drives the level that Play(4) starts, whose events report level_number=5, through a crash and a
 * restart, then checks what reaches ExponeaService. With the PluginsConfig flag switched on by
 * ExponeaOn, the run and a quit rewarded video are logged and recorded. With the config left as
 * loaded, nothing is recorded at all.
 */
using System.Linq;
using ExponeaSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Level 5's first platform has a train that the fifth car meets.
    /// </summary>
    public class AnalyticsTests
    {
        static void ExponeaOn()
        {
            string config = Resources.Load<TextAsset>("PluginsConfig").text;
            // The text is rewritten only if it holds "EXPONEA_TURNED_ON": "false" with exactly
            // this spacing. Otherwise Replace changes nothing and the flag stays as loaded.
            Engine.RegisterPrefab("PluginsConfig", new TextAsset(config.Replace("\"EXPONEA_TURNED_ON\": \"false\"", "\"EXPONEA_TURNED_ON\": \"true\"")));
        }

        static void CrashAndRestart(Play play)
        {
            play.Do("tap 0.5 0.4", "wait 0.5");
            // TapUntil is asserted true, so the helper fails the test if the taps never end the
            // run.
            Assert.True(play.TapUntil(() => GameManager.Instance.gameOver));
            play.Do("wait 2", "press Restart", "wait 2");
        }

        [Fact]
        public void WithExponeaOnTheLevelRunAndACancelledVideoAreSent()
        {
            // Reset first, so that entries left from an earlier test cannot satisfy or break the
            // exact-sequence assertion below.
            ExponeaService.Reset();
            using (var play = new Play(4, afterReset: ExponeaOn))
            {
                CrashAndRestart(play);
                play.Do("press Shop", "wait 1", "press WatchAd");
                // Holding C for half a second is what makes the ad_view event asserted below carry
                // action=quit.
                Input.SetKey(KeyCode.C, true);
                play.Do("wait 0.5");
                Input.SetKey(KeyCode.C, false);
                Assert.Equal("Park It!", ExponeaService.CustomerProperties["game_name"]);
                // There are exactly three events in this order, so the restart does not add a
                // second level_start.
                Assert.Equal(new[] { "level_start", "level_end", "ad_view" }, ExponeaService.Events.Select(e => e.Key));
                Assert.True(play.Printed("[analytics] event level_start {level_number=5}"));
                Assert.True(play.Printed("[analytics] event level_end {level_number=5, result=loss}"));
                Assert.True(play.Printed("[analytics] event ad_view {action=quit, ad_type=rewarded}"));
            }
        }

        [Fact]
        public void WithExponeaOffNothingIsSent()
        {
            ExponeaService.Reset();
            using (var play = new Play(4))
            {
                CrashAndRestart(play);
                Assert.Empty(ExponeaService.Events);
                Assert.Empty(ExponeaService.CustomerProperties);
            }
        }
    }
}
