/*
 * Drives the game on the host through a Play session scripted with commands such as "press Name",
 * "wait seconds" and "tap x y", then checks the board reached, coins, the interstitial counter in
 * PlayerPrefs, the time scale, the volume and the printed lines. TaplighWrapper.NextVideoEnd picks
 * how the next rewarded video ends; null leaves it unanswered, so the game's timeout must act. Two
 * helpers bring a run to the continue offer or to the first level's result screen, and WithConfig
 * starts a session on an edited PluginsConfig.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using JavaStandIns;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Rewarded videos, interstitials, the banner and review mode through the plugin manager, played
    /// from the host. Level 1 played a tap every 1.5 s from its second platform crashes on the third.
    /// </summary>
    public class AdsTests
    {
        public AdsTests()
        {
            // xUnit creates a new instance of this class for each test, so every test begins with
            // rewarded videos that finish, whatever an earlier test left in this static field.
            TaplighWrapper.NextVideoEnd = "Finished";
        }

        /// <summary>
        /// Leaves the run on the continue offer: it taps until the level reaches chunk 1, then taps
        /// once per 1.5 s for at most 30 rounds, stopping as soon as the board leaves gameplay, and
        /// fails the test unless that board is continueGamePopup.
        /// </summary>
        static void CrashPastFirstPlatform(Play play)
        {
            play.TapUntil(() => LevelManager.currentLevelChunkID >= 1, 100);
            play.Do("wait 2");
            for (int i = 0; i < 30 && play.Board == BoardManager.Board.gameplay; i++) play.Do("tap 0.5 0.4", "wait 1.5");
            Assert.Equal(BoardManager.Board.continueGamePopup, play.Board);
            play.Do("wait 1.5");
        }

        static void WinFirstLevel(Play play)
        {
            ObscuredPrefs.SetString("dbr", DateTime.Now.Date.ToString());
            Assert.True(play.TapUntil(() => play.Board == BoardManager.Board.resultScreen, 100));
            play.Do("wait 3");
        }

        /// <summary>
        /// Reads the game's own PlayerPrefs counter; 0 when the key was never written, as in a
        /// fresh session.
        /// </summary>
        static int Interstitials { get { return PlayerPrefs.GetInt("interstitialCounter", 0); } }

        static bool BannerShown
        {
            // False rather than an exception when no ValvitixBanner instance exists.
            get { return ValvitixBanner.Instance != null && ValvitixBanner.Instance.ValvitixSmallBanner.activeInHierarchy; }
        }

        [Fact]
        public void TheContinueVideoGoesOnWithTheRunWhereItStopped()
        {
            using (var play = new Play())
            {
                CrashPastFirstPlatform(play);
                int chunk = LevelManager.currentLevelChunkID;
                play.Do("press Continue", "wait 1");
                Assert.True(play.Printed("[board] waitForPM"));
                Assert.True(play.Printed("[device] Tapligh rewarded video shown, finished"));
                // A finished video must bring back gameplay with the run unpaused, at time scale
                // 1, on the chunk where it crashed.
                Assert.Equal(BoardManager.Board.gameplay, play.Board);
                Assert.True(GameManager.Instance.gameIsRunning);
                Assert.Equal(chunk, LevelManager.currentLevelChunkID);
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Theory]
        [InlineData("Failed")]
        [InlineData("Cancelled")]
        [InlineData(null)]
        public void AVideoNotWatchedToTheEndBringsTheContinueOfferBack(string end)
        {
            using (var play = new Play())
            {
                CrashPastFirstPlatform(play);
                TaplighWrapper.NextVideoEnd = end;
                // A video that never ends gets 11 s, the 1 s plus 10 s the timeout test below
                // needs, while a failed or cancelled one ends within 1.5 s.
                play.Do("press Continue", end == null ? "wait 11" : "wait 1.5");
                Assert.Equal(BoardManager.Board.continueGamePopup, play.Board);
                Assert.False(GameManager.Instance.gameIsRunning);
                Assert.Equal(1f, AudioListener.volume);
                // The second press is expected to resume the run, so the end set above governs
                // only that one video.
                Assert.True(play.Host.Press("Continue"));
                play.Do("wait 1");
                Assert.True(GameManager.Instance.gameIsRunning);
            }
        }

        [Fact]
        public void DoubleCoinsForAVideoSkipTheNextInterstitial()
        {
            using (var play = new Play())
            {
                WinFirstLevel(play);
                int coins = (int)CurrencyManager.Instance.coinsValue;
                play.Do("press DoubleCoins", "wait 1.5");
                // The bonus is a fixed 300 above the coins read before pressing.
                Assert.Equal(coins + 300, (int)CurrencyManager.Instance.coinsValue);
                play.Do("press Next", "wait 3");
                // The counter stays 0 and no interstitial is printed, so the watched video stands
                // in for the interstitial that Next would bring.
                Assert.Equal(0, Interstitials);
                Assert.False(play.Printed("[device] Tapligh interstitial"));
            }
        }

        [Fact]
        public void TheShopPaysThreeHundredCoinsForAVideoAndTakesAnotherTryAfterACancel()
        {
            using (var play = new Play())
            {
                TaplighWrapper.NextVideoEnd = "Cancelled";
                play.Do("press Shop", "wait 1", "press WatchAd", "wait 1");
                Assert.Equal(BoardManager.Board.shop, play.Board);
                // A cancelled video pays nothing and keeps the shop open; the next video finishes
                // and pays 300.
                Assert.Equal(0, (int)CurrencyManager.Instance.coinsValue);
                play.Do("press WatchAd", "wait 1");
                Assert.Equal(300, (int)CurrencyManager.Instance.coinsValue);
            }
        }

        [Fact]
        public void AVideoThatNeverAnswersTimesOutAndUnpausesTheGame()
        {
            using (var play = new Play())
            {
                TaplighWrapper.NextVideoEnd = null;
                play.Do("press Shop", "wait 1", "press WatchAd", "wait 1");
                Assert.Equal(0f, Time.timeScale);
                play.Do("wait 10");
                Assert.Equal(BoardManager.Board.shop, play.Board);
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(1f, AudioListener.volume);
                play.Do("press WatchAd", "wait 1");
                Assert.Equal(300, (int)CurrencyManager.Instance.coinsValue);
            }
        }

        [Fact]
        public void ADoubleCoinsVideoThatNeverAnswersBringsTheResultScreenBack()
        {
            using (var play = new Play())
            {
                WinFirstLevel(play);
                TaplighWrapper.NextVideoEnd = null;
                play.Do("press DoubleCoins", "wait 12");
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
                Assert.True(ResultScreenController.Instance.showDoubleCoinsObject.show);
                Assert.True(play.Host.Press("Next"));
            }
        }

        [Fact]
        public void AnInterstitialFollowsTheNextButtonAndARestartAndEachIsCounted()
        {
            using (var play = new Play())
            {
                WinFirstLevel(play);
                play.Do("press Next", "wait 3");
                Assert.Equal(1, Interstitials);
                Assert.True(play.TapUntil(() => play.Board == BoardManager.Board.continueGamePopup, 100));
                play.Do("wait 4", "press Restart", "wait 2");
                // Restart from the continue offer adds a second interstitial to the one Next
                // brought, and leads to the main menu.
                Assert.Equal(2, Interstitials);
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
            }
        }

        [Fact]
        public void APlayerWithNoAdsSeesNoInterstitialNorBanner()
        {
            using (var play = new Play(1))
            {
                ObscuredPrefs.SetInt("nds", 1);
                // The no-ads flag is written after the first boot, so the host boots again with
                // the session's prefs for the game to read it.
                play.Host.Boot(play.Prefs);
                play.Do("wait 3");
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.False(BannerShown);
                Assert.True(play.TapUntil(() => play.Board == BoardManager.Board.continueGamePopup, 100));
                play.Do("wait 4", "press Restart", "wait 2");
                Assert.Equal(0, Interstitials);
                Assert.False(BannerShown);
            }
        }

        [Fact]
        public void TheBannerShowsOnTheListedBoardsFromTheSecondLevel()
        {
            using (var play = new Play(1))
            {
                Assert.True(BannerShown);
                play.Do("show");
                Assert.True(play.Printed("  banner: Banner_1"));
                play.Do("tap 0.5 0.4", "wait 0.5", "tap 0.5 0.4", "wait 0.5");
                Assert.Equal(BoardManager.Board.gameplay, play.Board);
                Assert.False(BannerShown);
            }
            // A plain Play() session never shows the banner.
            using (var play = new Play())
                Assert.False(BannerShown);
        }

        [Fact]
        public void TheBannerLiesAlongTheBottomAndATapOnItClosesIt()
        {
            using (var play = new Play(1))
            {
                Assert.True(BannerShown);
                // A tap near the bottom left, at 0.1 and 0.03 of the screen, falls on the banner
                // and closes it without leaving the main menu.
                play.Do("tap 0.1 0.03");
                Assert.False(BannerShown);
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
            }
        }

        static Play WithConfig(string from, string to)
        {
            var play = new Play(1, false);
            // Resources.Load checks registered prefabs before the Resources folder, so the edited
            // text replaces PluginsConfig for later loads; if from is absent, Replace changes
            // nothing and the session runs on the unedited config.
            Engine.RegisterPrefab("PluginsConfig", new TextAsset(Resources.Load<TextAsset>("PluginsConfig").text.Replace(from, to)));
            play.Do("wait 3");
            return play;
        }

        [Fact]
        public void TheBannerBoardsComeFromTheRemoteParameterWhenSet()
        {
            // With the remote value "4" instead of an empty one the banner is hidden on the menu
            // and shown in gameplay, the reverse of the default boards.
            using (var play = WithConfig("\"_GAME_BANNER_BOARDS_CONFIG\": \"\"", "\"_GAME_BANNER_BOARDS_CONFIG\": \"4\""))
            {
                Assert.False(BannerShown);
                play.Do("tap 0.5 0.4", "wait 0.5", "tap 0.5 0.4", "wait 0.5");
                Assert.Equal(BoardManager.Board.gameplay, play.Board);
                Assert.True(BannerShown);
            }
        }

        [Fact]
        public void InReviewTheShopStaysHiddenAndNoBannerShows()
        {
            using (var play = WithConfig("\"review\": false", "\"review\": true"))
            {
                Assert.True(PluginManager.IsInReview());
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.False(play.Host.Press("Shop"));
                Assert.False(BannerShown);
            }
        }
    }
}
