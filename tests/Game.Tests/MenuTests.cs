/*
 * Presses the menu's sound and vibration switches and checks the saved settings, the sounds and
 * vibrations they cause, and that the settings survive reboots from saved prefs. Two more tests
 * boot level 0 without going to the menu and read the printed screen. They check the version
 * label, shown for three seconds, and the debug overlay, which appears only when the plugins
 * config turns it on.
 */
using System.Linq;
using JavaStandIns;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main menu's sound and vibration switches, the version label and the debug overlay.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void SoundAndVibrationSwitchOffAndOnAndAreSaved()
        {
            using (var play = new Play())
            {
                var sources = FallingBallSfxManager.Instance.GetComponents<AudioSource>();
                // Pressing SoundOn turns sound off: the pref becomes 0, and the switch sound plays
                // as the setting changes.
                play.Do("press SoundOn");
                Assert.Equal(0, PlayerPrefs.GetInt("sfxEnabled", 1));
                Assert.True(sources[(int)FallingBallSfxManager.ClipType.switchSound].isPlaying);
                // Pressing SoundOff turns sound back on and sets the pref to 1, and no source is
                // playing right after the press.
                play.Do("wait 2", "press SoundOff");
                Assert.Equal(1, PlayerPrefs.GetInt("sfxEnabled", 0));
                Assert.DoesNotContain(sources, s => s.isPlaying);
                int vibrations = Vibrator.Vibrations.Count;
                // Turning vibration off gives no buzz; turning it back on buzzes once, with value
                // 40.
                play.Do("press VibrationOn");
                Assert.Equal(0, PlayerPrefs.GetInt("vibrationEnabled", 1));
                Assert.Equal(vibrations, Vibrator.Vibrations.Count);
                play.Do("press VibrationOff");
                Assert.Equal(1, PlayerPrefs.GetInt("vibrationEnabled", 0));
                Assert.Equal(vibrations + 1, Vibrator.Vibrations.Count);
                Assert.Equal(40, Vibrator.Vibrations.Last());
                // With sound on again, the tap that starts the run plays the shoot sound.
                play.Do("tap 0.5 0.4");
                Assert.True(sources[(int)FallingBallSfxManager.ClipType.shootCar].isPlaying);
                // After vibration is turned off and the game reboots from prefs twice, the switch
                // still shows its off button, so the setting was read back from prefs.
                play.Host.Boot(play.Prefs);
                play.Do("wait 3", "press VibrationOn");
                play.Host.Boot(play.Prefs);
                play.Do("wait 3");
                Assert.False(play.Host.Press("VibrationOn"));
                Assert.True(play.Host.Press("VibrationOff"));
            }
        }

        [Fact]
        public void TheVersionLabelShowsForThreeSecondsAndTheDebugOverlayIsOff()
        {
            string version = Application.version;
            // The version is set before boot and restored in finally, so other tests keep the real
            // value.
            Application.version = "2.4.1";
            try
            {
                using (var play = new Play(0, false))
                {
                    play.Do("wait 2", "show");
                    Assert.True(play.Printed("Version: v2.4.1 b" + Application.buildGUID));
                    // The label's build id is 32 lowercase hex digits.
                    Assert.Matches("^[0-9a-f]{32}$", Application.buildGUID);
                    Assert.False(play.Printed("PM game state"));
                    // Three seconds later the version label object no longer exists.
                    play.Do("wait 3");
                    Assert.Null(Object.FindObjectOfType<DisplayAppVersion>());
                }
            }
            finally
            {
                Application.version = version;
            }
        }

        [Fact]
        public void TheDebugOverlayShowsFpsAndTheGameState()
        {
            using (var play = new Play(0, false))
            {
                var config = Resources.Load<TextAsset>("PluginsConfig").text;
                // The config with the debug flag set is registered after boot but before the wait.
                // The overlay that then appears reports the menu state at 60 FPS over a
                // half-transparent red background.
                Engine.RegisterPrefab("PluginsConfig", new TextAsset(config.Replace("\"_GAME_SHOW_DEBUG_INFO\": \"false\"", "\"_GAME_SHOW_DEBUG_INFO\": \"true\"")));
                play.Do("wait 3", "show");
                Assert.True(play.Printed("  Debug: PM game state: MainMenu FPS: 60.0"));
                Assert.Equal(new Color(1f, 0f, 0f, 0.5f), Object.FindObjectOfType<DisplayDebugInfo>().bgImage.color);
            }
        }
    }
}
