/*
 * Plays levels through Play, which boots the game host and drives it with scripted taps, holds and
 * waits. The tests check the parking cannon, trains and barrier, the crash and continue popups,
 * near misses, coins, platform progress and the win flow. Play's first number is the level counted
 * from 0, as Play(4) showing Level 5 makes clear. Waits are in game seconds and each assertion
 * reads state right after them. Win plays a level to the end and collects any daily bonus, for the
 * tests that start from the result screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A level played from the host. Level 1 has no trains on its first platform, two slots on each
    /// platform, and taps a second apart meet a train on the second; on level 5 the first platform's
    /// train meets the cars.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// True once the game manager has recorded a crash.
        /// </summary>
        static bool Crashed() { return GameManager.Instance.gameOver; }

        [Fact]
        public void ATapShootsTheFrontCarIntoTheNextFreeSlotAndTheQueueRefills()
        {
            using (var play = new Play())
            {
                // The first tap also starts the run from the menu. Two seconds later exactly one
                // car is waiting in a slot, or Single throws.
                play.Do("tap 0.5 0.4", "wait 2");
                var slot = play.Platform(0).parking.currentParkingPlacesTrans[0];
                var parked = Object.FindObjectsOfType<Car>().Single(c => c.waitForExit);
                // The parked car sits within 0.05 of the first slot and matches its rotation to a
                // tenth of a degree.
                Assert.True(Vector3.Distance(parked.transform.position, slot.position) < 0.05f);
                Assert.Equal(0f, Quaternion.Angle(parked.transform.rotation, slot.rotation), 1);
                // The cannon holds the queued cars plus the one loaded to fire, which shows the
                // queue has refilled after the shot.
                Assert.Equal(CarsCannon.Instance.carsQueueCount + 1, CarsCannon.Instance.GetComponentsInChildren<Car>().Length);
            }
        }

        [Fact]
        public void HoldingFiresACarEveryShotInterval()
        {
            using (var play = new Play(4))
            {
                // On level 5, the starting tap and the half-second hold together leave four parked
                // cars.
                play.Do("tap 0.5 0.4", "wait 1.5", "hold 0.5 0.5 0.5");
                Assert.Equal(4, CarsCannon.Instance.GetParkedCars());
            }
        }

        [Fact]
        public void AHoldBegunInTheCooldownFiresOneCarWhenItEnds()
        {
            using (var play = new Play(1))
            {
                // Steps up to 600 times for the barrier to turn green so the tap can start the
                // run. The hold that follows falls within the shot cooldown, so only one car is
                // parked once it ends.
                for (int i = 0; i < 600 && !play.Platform(0).szlaban.IsGreen; i++) Engine.Step();
                play.Do("tap 0.5 0.4", "hold 0.5 0.4 0.2");
                Assert.Equal(1, CarsCannon.Instance.GetParkedCars());
            }
        }

        [Fact]
        public void TrainsTurnAndTheRunStartsOnlyWhileTheBarrierIsGreen()
        {
            using (var play = new Play(4))
            {
                var train = play.Platform(0).trains1.First(t => t != null);
                var turn = train.transform.rotation;
                var barrier = play.Platform(0).szlaban;
                // Steps up to 600 times until the barrier leaves green; by then the train has
                // turned by more than a degree.
                for (int i = 0; i < 600 && barrier.IsGreen; i++) Engine.Step();
                Assert.False(barrier.IsGreen);
                Assert.True(Quaternion.Angle(turn, train.transform.rotation) > 1f);
                // A tap while the barrier is red leaves the game in the menu. Once the barrier is
                // green again, within 120 steps, the same tap starts the run.
                play.Do("tap 0.5 0.4");
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                for (int i = 0; i < 120 && !barrier.IsGreen; i++) Engine.Step();
                play.Do("tap 0.5 0.4");
                Assert.Equal(BoardManager.Board.gameplay, play.Board);
            }
        }

        [Fact]
        public void ATwoWayTrainKeepsItsTailWhenItsFillRoundsToNoCarOrToTheTail()
        {
            using (var play = new Play())
            {
                // Fills near both ends. At 0.02 no car is left and one child, the tail, remains.
                // At 0.93 the whole chain of CarsInChain remains. Either way, the chain's last
                // child is still the tail wagon.
                foreach (var fill in new[] { 0.02f, 0.93f })
                {
                    // A fresh scene prefab for each fill keeps the two rounds from sharing a
                    // train.
                    var prefab = (GameObject)Object.Instantiate(Resources.Load("Prefabs/ScenePrefab"));
                    var train = prefab.transform.Find("Platform").GetComponent<ParkIt.Platform>().trains1[0];
                    train.InitTrain(0, 40f, fill, 0f, 1);
                    Engine.Step();
                    var chain = train.transform.GetChild(0).GetChild(0);
                    Assert.Equal(fill < 0.5f ? 1 : Host.Scenes.CarsInChain, chain.childCount);
                    Assert.Equal("Wagon" + (Host.Scenes.CarsInChain - 1), chain.GetChild(chain.childCount - 1).name);
                }
            }
        }

        [Fact]
        public void ACrashOnTheFirstPlatformShowsTheStatsWithoutContinue()
        {
            using (var play = new Play(4))
            {
                // On level 5 it keeps tapping until a car meets the first platform's train.
                Assert.True(play.TapUntil(Crashed));
                play.Do("wait 2.5");
                Assert.Equal(BoardManager.Board.continueGamePopup, play.Board);
                Assert.Contains(Object.FindObjectsOfType<Explosion>(), e => e.gameObject.activeSelf);
                var popup = ContinueGameController.Instance;
                Assert.StartsWith("Completed ", popup.parkedTxt.text);
                Assert.Equal("Level 5", popup.levelTxt.text);
                Assert.Equal(CarsCannon.Instance.GetParkedCars().ToString(), popup.parkedCarsValue.text);
                // A crash on the first platform shows no continue button, only the stats panel
                // with the level and the parked count.
                Assert.False(popup.continueButton.show);
                Assert.True(popup.statsPanel.show);
                // Restart passes through the loading screen back to the menu on the same level,
                // with the run stopped.
                Assert.True(play.Host.Press("Restart"));
                Assert.Equal(BoardManager.Board.loadingScreen, play.Board);
                play.Do("wait 3");
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.Equal("Level 5", LevelManager.Instance.levelTxt.text);
                Assert.False(GameManager.Instance.gameIsRunning);
            }
        }

        [Fact]
        public void ACrashFromTheSecondPlatformCountsDownWithContinue()
        {
            using (var play = new Play())
            {
                // Up to 20 tap-and-wait rounds. The crash has to happen on platform 1 or later for
                // the continue button to appear.
                for (int i = 0; i < 20 && !Crashed(); i++) play.Do("tap 0.5 0.4", "wait 1");
                Assert.True(LevelManager.currentLevelChunkID >= 1);
                play.Do("wait 1");
                var popup = ContinueGameController.Instance;
                Assert.True(popup.continueButton.show);
                // One second into the popup, the timer's fill lies between 0.8 and 1, so it counts
                // down from full. Ten seconds later, only No thanks is offered.
                Assert.True(popup.gameoverPopupTimer.fillAmount < 1f && popup.gameoverPopupTimer.fillAmount > 0.8f);
                play.Do("wait 10");
                Assert.False(popup.continueButton.show);
                Assert.True(popup.noThanxButton.show);
            }
        }

        [Fact]
        public void ANearMissCountsUnlessACrashFollowsWithinATenthOfASecond()
        {
            using (var play = new Play())
            {
                var misses = NearMissAnimManager.Instance;
                misses.ShowNearMiss();
                // The first near miss, left alone for 0.2 seconds, adds one miss.
                play.Do("wait 0.2");
                Assert.Equal(1, (int)CurrencyManager.Instance.currentMisses);
                misses.ShowNearMiss();
                play.Do("wait 0.05");
                // Cancelling 0.05 seconds after the second near miss, inside the tenth of a
                // second, keeps the count at one.
                misses.CancelNearMiss();
                play.Do("wait 0.2");
                Assert.Equal(1, (int)CurrencyManager.Instance.currentMisses);
            }
        }

        [Fact]
        public void CoinsPickedUpByCarsFillTheWalletWhichOutlivesTheProgram()
        {
            string prefs;
            int coins;
            using (var play = new Play())
            {
                Assert.Contains(Object.FindObjectsOfType<Coin>(), c => c.used);
                play.Do("tap 0.5 0.4", "wait 2", "tap 0.5 0.4", "wait 2");
                coins = CurrencyManager.Instance.coinsValue;
                Assert.True(coins > 0);
                // The on-screen coin text matches the wallet value.
                Assert.Equal(coins.ToString(), Object.FindObjectOfType<CoinsDisplay>().GetComponent<UnityEngine.UI.Text>().text);
                // The prefs are taken before quitting, and a new host booted from them must show
                // the same coin count.
                prefs = play.Prefs;
                play.Host.Quit();
                var again = new Host.GameHost(line => { });
                again.Boot(prefs);
                Assert.Equal(coins, CurrencyManager.Instance.coinsValue);
                again.Quit();
            }
        }

        [Fact]
        public void FillingThePlatformMovesTheCarsTrainsAndCameraOn()
        {
            using (var play = new Play())
            {
                var camera = Camera.main.transform.position;
                // Two parked cars fill level 1's first platform of two slots. After four seconds
                // the level is on chunk 1, its indicator is on, the steps bar is at a quarter, and
                // the camera has moved more than 50 units.
                play.Do("tap 0.5 0.4", "wait 1", "tap 0.5 0.4", "wait 4");
                Assert.Equal(1, LevelManager.currentLevelChunkID);
                Assert.True(LevelManager.Instance.chunkIndicators[1].activeSelf);
                Assert.Equal(0.25f, LevelManager.Instance.levelStepsFill.fillAmount, 2);
                Assert.True(Vector3.Distance(camera, Camera.main.transform.position) > 50f);
                // Platform 2 now has an active train, and the cannon accepts input again.
                Assert.Contains(play.Platform(2).trains1, t => t != null && t.gameObject.activeSelf);
                Assert.True(CarsCannon.Instance.allowInput);
            }
        }

        static void Win(Play play)
        {
            // Taps until the win flag is set, then waits out the win sequence. A daily bonus
            // offered after the first win is collected so the result screen follows.
            Assert.True(play.TapUntil(() => GameManager.Instance.gameWin));
            play.Do("wait 4");
            if (play.Board == BoardManager.Board.dailyBonus) play.Do("press Get", "wait 2");
            play.Do("wait 3");
        }

        [Fact]
        public void WinningCountsTheRunIntoPointsAndShowsNext()
        {
            using (var play = new Play())
            {
                Win(play);
                int cars = CarsCannon.Instance.GetParkedCars();
                int coins = CurrencyManager.Instance.currentCoins;
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
                // Points are parked cars plus coins collected this run plus near misses, and they
                // are saved as the best score.
                Assert.Equal(cars + coins + (int)CurrencyManager.Instance.currentMisses, PointsManager.Instance.points);
                Assert.Equal(PointsManager.Instance.points, UnityEngine.PlayerPrefs.GetInt("BestScore"));
                Assert.True(ResultScreenController.Instance.resultScreenAnim.hideResultScreenButton.show);
            }
        }

        [Fact]
        public void NextLoadsTheFollowingLevelAndStartsIt()
        {
            using (var play = new Play())
            {
                Win(play);
                // Next loads level index 1, shown as Level 2, and starts it straight into gameplay
                // rather than the menu.
                Assert.True(play.Host.Press("Next"));
                play.Do("wait 3");
                Assert.Equal(1, LevelManager.currentLevelID);
                Assert.Equal("Level 2", LevelManager.Instance.levelTxt.text);
                Assert.True(GameManager.Instance.gameIsRunning);
                Assert.Equal(BoardManager.Board.gameplay, play.Board);
            }
        }
    }
}
