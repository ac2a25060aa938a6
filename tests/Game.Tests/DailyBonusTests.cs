/*
 * Checks the daily bonus board. It appears after the first win, pays the day's reward once, and is
 * not offered again when the game reboots from saved prefs. A seeded reward index makes the fourth
 * reward unlock car 4 instead of paying coins.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Seven daily rewards: 100, 200, 300 coins, car 4, 500, 750, 1000 coins.
    /// </summary>
    public class DailyBonusTests
    {
        [Fact]
        public void OnceTheFirstLevelIsWonTheBonusIsOfferedOnceADay()
        {
            using (var play = new Play())
            {
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                play.Do("tap 0.5 0.4");
                GameManager.Instance.GameWin();
                play.Do("wait 1");
                Assert.Equal(BoardManager.Board.dailyBonus, play.Board);
                int coins = CurrencyManager.Instance.coinsValue;
                play.Do("press Get", "wait 2");
                // The first reward adds 100 coins, then the board moves on to the result screen.
                Assert.Equal(coins + 100, CurrencyManager.Instance.coinsValue);
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
                // Booting again from the saved prefs goes straight to the main menu, and the
                // stored index dbri has advanced to 1.
                play.Host.Boot(play.Prefs);
                play.Do("wait 3");
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.Equal(1, ObscuredPrefs.GetInt("dbri", 0));
            }
        }

        [Fact]
        public void ACarRewardUnlocksTheCar()
        {
            using (var play = new Play(1, false))
            {
                // With dbr deleted and dbri at 3, the start offers the fourth reward, car 4, which
                // leaves the coin count at 0.
                PlayerPrefs.DeleteKey("dbr");
                ObscuredPrefs.SetInt("dbri", 3);
                play.Do("wait 3", "press Get", "wait 2");
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.True(ShopManager.Instance.IsUnlocked(4));
                Assert.Equal(0, CurrencyManager.Instance.coinsValue);
            }
        }
    }
}
