/*
 * Drives the shop through Play to check page dragging, page locks tied to the level, buying a
 * random car, switching cars on and off, and returning to the screen that opened it. Coin balances
 * and car ownership are set and read through ObscuredPrefs.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop from the main menu: four pages of four cars, unlocked from level ids 0, 4, 9 and 19,
    /// a random car for 500, 1000, 2000 or 4000 coins.
    /// </summary>
    public class ShopTests
    {
        [Fact]
        public void DragsBetweenPagesBuysARandomCarThatThenComesUpInPlay()
        {
            // Level id 4 unlocks the second page, and each right-to-left hold moves one page on.
            // The first lands on RARE and the second on the locked LEGENDARY page, whose label
            // reads level 10 because labels count from 1.
            using (var play = new Play(4))
            {
                var shop = ShopManager.Instance;
                ObscuredPrefs.SetInt("coins", 1000);
                play.Do("press Shop", "hold 0.8 0.5 0.5 0.2 0.5", "wait 1");
                Assert.Equal(BoardManager.Board.shop, play.Board);
                Assert.Equal("RARE", shop.pageLabelTxt.text);
                Assert.False(shop.lockedShopScreenRectAnim[0].show);
                play.Do("hold 0.8 0.5 0.5 0.2 0.5", "wait 1");
                Assert.Equal("LEGENDARY", shop.pageLabelTxt.text);
                Assert.True(shop.lockedShopScreenRectAnim[0].show);
                Assert.Equal("REACH LEVEL 10\nTO UNLOCK", shop.lockedShopScreenTxt.text);
                // Back on RARE, the random car costs all 1000 coins, and exactly one of cars 4 to
                // 7 becomes owned.
                play.Do("hold 0.2 0.5 0.5 0.8 0.5", "wait 1", "press BuyRandom", "wait 10");
                Assert.Equal(0, CurrencyManager.Instance.coinsValue);
                int car = Enumerable.Range(4, 4).Single(id => ObscuredPrefs.GetInt("c" + id, 0) == 1);
                // Switching car 0 off leaves the bought car as the only enabled one, so every
                // enabled body in the cannon must be it.
                play.Do("press Item0", "wait 1");
                Assert.Equal(0, ObscuredPrefs.GetInt("sis0", 1));
                Assert.False(play.Host.Press("BuyRandom"));
                play.Do("press ShopBack");
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                var bodies = CarsCannon.Instance.GetComponentsInChildren<CarBody>().Where(b => b.bodyEnabled).Select(b => b.name).Distinct();
                Assert.Equal(new[] { "CarBody" + car }, bodies);
            }
        }

        [Fact]
        public void TheLockOfAPageAboveTheLevelCoversBuyRandom()
        {
            using (var play = new Play())
            {
                ObscuredPrefs.SetInt("coins", 1000);
                // At level id 0 the second page is locked, since level 5 is id 4 plus one. Its
                // lock covers BuyRandom, and after reopening the lock is still up and covers
                // WatchAd as well.
                play.Do("press Shop", "hold 0.8 0.5 0.5 0.2 0.5", "wait 1");
                Assert.Equal("REACH LEVEL 5\nTO UNLOCK", ShopManager.Instance.lockedShopScreenTxt.text);
                Assert.False(play.Host.Press("BuyRandom"));
                Assert.True(play.Host.Press("ShopBack"));
                play.Do("press Shop", "wait 1");
                Assert.True(ShopManager.Instance.lockedShopScreenRectAnim[0].show);
                Assert.False(play.Host.Press("WatchAd"));
            }
        }

        [Fact]
        public void OpenedFromTheResultScreenBackReturnsThereWithItsNextButton()
        {
            using (var play = new Play(1))
            {
                ObscuredPrefs.SetInt("coins", 500);
                play.Do("tap 0.5 0.4");
                GameManager.Instance.GameWin();
                play.Do("wait 3", "press NewItem", "wait 1");
                Assert.Equal(BoardManager.Board.shop, play.Board);
                play.Do("press ShopBack", "wait 1");
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
                Assert.True(play.Host.Press("Next"));
            }
        }

        [Fact]
        public void SwitchingOffTheLastEnabledCarTurnsItBackOnAndSavesIt()
        {
            using (var play = new Play())
            {
                // Car 0 starts as the only enabled car, so switching it off is refused and both
                // its saved flag and its switch stay on.
                play.Do("press Shop", "press Item0", "wait 1");
                Assert.Equal(1, ObscuredPrefs.GetInt("sis0", 0));
                Assert.True(Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "Item0").GetComponentInChildren<GuiSwitch>().switchEnabled);
            }
        }
    }
}
