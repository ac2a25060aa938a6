/*
 * Wires the shop, result-screen and daily-bonus managers to a freshly built object tree and sets
 * the values they read. The shop is a horizontal slider of pages 1000 units apart. Each page holds
 * its cars as buttons that call back into the shop with their item id. The result screen and daily
 * board attach labels, pictures and buttons in the same way. Several arrays are filled side by
 * side and must keep the same length and index: per page for the shop, per day for the daily
 * bonus.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The shop, result-screen and daily-bonus boards, with their Inspector values: four pages of
    /// four cars (multipliers x1 to x4), the result screen's counters and buttons, seven daily rewards.
    /// </summary>
    public static partial class Scenes
    {
        static void BuildShop(ShopManager shop, RectTransform panel, BoardAnim board)
        {
            // Integer division, so any items beyond perPage * ShopPages get no button on any page.
            int perPage = ShopItems / ShopPages;
            shop.sliderTrans = Ui("Slider", panel.parent);
            shop.sliderTransPoss = new Vector3[ShopPages];
            // Page p rests at x = -1000p, so the last page sits at -1000 * (ShopPages - 1), and
            // multiplying that position by this factor gives exactly 1; with four pages the factor
            // is -1/3000. A single page would make it negative infinity, since this is float
            // division by zero.
            shop.sliderMoveFactor = -1f / (1000f * (ShopPages - 1));
            shop.sliderItemsInOrderID = new Transform[ShopItems];
            shop.shopItemSprites = new Sprite[ShopItems];
            shop.carsPrices = new int[ShopItems];
            shop.pageMinID = new int[ShopPages];
            shop.pageMaxID = new int[ShopPages];
            shop.pageIndicators = new GameObject[ShopPages];
            // These three fixed arrays are indexed by page, so they line up with the pages built
            // below: page 2 multiplies by 3, costs 2000 to unlock at random and needs level ID 9.
            shop.pageMultiplier = new[] { 1, 2, 3, 4 };
            shop.pageUnlockRandomPrice = new[] { 500, 1000, 2000, 4000 };
            shop.pageUnlockMinLevelID = new[] { 0, 4, 9, 19 };
            for (int page = 0; page < ShopPages; page++)
            {
                shop.sliderTransPoss[page] = new Vector3(-1000f * page, 0f, 0f);
                shop.pageMinID[page] = page * perPage;
                // Each page's max equals the next page's min: with four items per page, page 1
                // runs from 4 to 8.
                shop.pageMaxID[page] = (page + 1) * perPage;
                shop.pageIndicators[page] = Picture("PageIndicator" + page, panel).gameObject;
                var pageGo = Ui("Page" + page, shop.sliderTrans, 1000f * page, 0f, 1000f, 1200f);
                for (int i = 0; i < perPage; i++)
                {
                    // Copied to a local inside the loop body so each button's lambda keeps its own
                    // id; capturing the for variable i would leave every button with the value it
                    // has after the loop ends.
                    int id = page * perPage + i;
                    var item = Btn("Item" + id, pageGo, () => shop.Button_ItemOnSlider(id)).transform;
                    Picture("Item", item);
                    Picture("Bg", item);
                    var sw = Picture("Switch", item).gameObject.AddComponent<GuiSwitch>();
                    Picture("Handle", sw.transform);
                    // A flat curve at 1 and equal start and end scales keep the switch at its
                    // normal size while it animates.
                    sw.animScaleFactor = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
                    sw.transScale0 = sw.transScale1 = Vector3.one;
                    shop.sliderItemsInOrderID[id] = item;
                    shop.shopItemSprites[id] = new Sprite { name = "Car" + id };
                    // Every car on a page costs that page's random-unlock price, so a car on page
                    // 1 costs 1000.
                    shop.carsPrices[id] = shop.pageUnlockRandomPrice[page];
                }
            }
            shop.sliderImagesInHierarchyToID = new int[ShopItems];
            // The identity mapping: the n-th slider item in the hierarchy stands for item n,
            // because the items were laid out in id order above.
            for (int i = 0; i < ShopItems; i++) shop.sliderImagesInHierarchyToID[i] = i;
            shop.shopButtonTexts = new[] { Label("ShopCount", panel) };
            shop.enabledFieldColor = Color.green;
            shop.disabledFieldColor = Color.gray;
            shop.lotteryBlinkFieldColor = Color.yellow;
            shop.lotteryBlinkItemColor = Color.white;
            shop.pageLabelTxt = Label("PageLabel", panel);
            shop.pageMultiplierTxt = Label("Multiplier", panel);
            shop.unlockRandomButtonObject = Ui("UnlockRandom", panel).gameObject;
            shop.buyRandomButton = Btn("BuyRandom", shop.unlockRandomButtonObject.transform, () => shop.ButtonBuyRandom());
            shop.buyRandomButton.gameObject.AddComponent<ScaleAnim>();
            shop.buyRandomButtonShine = Ui("ShineMask", shop.buyRandomButton.transform).gameObject;
            Picture("Shine", shop.buyRandomButtonShine.transform);
            var shine = shop.buyRandomButtonShine.AddComponent<ButtonShine>();
            shine.pos1 = new Vector3(200f, 0f, 0f);
            shop.pageUnlockRandomButtonTxt = Label("Price", shop.buyRandomButton.transform);
            shop.pageUnlockRandomShadowButtonTxt = Label("PriceShadow", shop.buyRandomButton.transform);
            shop.pageUnlockRandomButtonLabelTxt = Label("BuyRandomLabel", shop.buyRandomButton.transform, "BUY RANDOM");
            shop.pageUnlockRandomCoinImage = Picture("CoinImage", shop.buyRandomButton.transform);
            var video = Btn("WatchAd", panel, () => shop.ButtonWatchAd(), "+300");
            shop.videoForCoinsButtonShine = Picture("Shine", video.transform).gameObject;
            // Keys run from 0.05 at time 0 to 0.3 at time 1.
            shop.lotteryTimes = new AnimationCurve(new Keyframe(0f, 0.05f), new Keyframe(1f, 0.3f));
            var locked = Ui("Locked", panel);
            shop.lockedShopScreenRectAnim = new[] { Slide(locked) };
            shop.lockedShopScreenImageAnim = Fade(Picture("LockedDimmer", panel));
            shop.lockedShopScreenTxt = Label("LockedText", locked);
            Controls(board, Btn("ShopBack", panel, () => shop.ButtonSliderBack(), "BACK"));
        }

        static void BuildResult(ResultScreenController result, RectTransform panel)
        {
            result.pointsTxt = Label("Points", panel);
            result.levelTxt = Label("Level", panel);
            result.carsCountTxt = Label("Cars", panel);
            result.nearMissesCountTxt = Label("NearMisses", panel);
            result.newItemObject = Slide(Btn("NewItem", panel, () => GameManager.Instance.ButtonShowShop()).transform);
            result.newItemImage = Picture("NewItemImage", result.newItemObject.transform);
            result.newBallImage = Picture("NewBallImage", result.newItemObject.transform);
            var doubleCoins = Btn("DoubleCoins", panel, () => result.Button_DoubleCoinsForVideo());
            result.showDoubleCoinsObject = Slide(doubleCoins.transform);
            result.doubleCoinsButtonValueTxt = Label("DoubleCoinsValue", doubleCoins.transform);
            result.doubleCoinsButtonValueTxtShadow = Label("DoubleCoinsShadow", doubleCoins.transform);
            var anim = panel.gameObject.AddComponent<ResultScreenAnim>();
            result.resultScreenAnim = anim;
            anim.coinsTxt = Label("Coins", panel);
            // The result screen's points label doubles as the animated score text, so both fields
            // point at one Text.
            anim.scoreTxt = result.pointsTxt;
            anim.coinsTrans = new[] { anim.coinsTxt.transform };
            anim.scoreTrans = new[] { anim.scoreTxt.transform };
            // Scales up to 1.2 at the midpoint and back to 1; the same curve object is reused for
            // the looping animation.
            anim.scaleUpAnim = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.2f), new Keyframe(1f, 1f));
            anim.scaleUpLoopAnim = anim.scaleUpAnim;
            var particles = Ui("ResultParticles", panel);
            for (int i = 0; i < 3; i++) Add<ParticleSystem>(Ui("Particle" + i, particles).gameObject);
            anim.resultScreenParticles = particles.gameObject.AddComponent<ResultPageParticleController>();
            anim.bestScoreAnim = Slide(Label("BestScore", panel, "NEW BEST SCORE!").transform);
            anim.hideResultScreenButton = Slide(Btn("Next", panel, () => result.Button_HideResultScreen(), "NEXT").transform);
        }

        static void BuildDailyBonus(DailyBonusManager daily, RectTransform panel)
        {
            daily.rewardCoinsValue = new[] { 100, 200, 300, 0, 500, 750, 1000 };
            daily.rewardUnlockCarIDValue = new[] { 0, 0, 0, 4, 0, 0, 8 };
            // The day count comes from the coin rewards; rewardUnlockCarIDValue is read at the
            // same index, so it must be at least as long.
            int days = daily.rewardCoinsValue.Length;
            daily.rewards = new GameObject[days];
            daily.checkTicks = new GameObject[days];
            daily.selections = new GameObject[days];
            for (int i = 0; i < days; i++)
            {
                var day = Ui("Day" + i, panel);
                // A day with a nonzero car ID gets a picture and the others get a text: day index
                // 3 (0 coins, car 4) and day index 6 (1000 coins, car 8) show pictures. A car ID
                // of 0 counts as no car.
                daily.rewards[i] = daily.rewardUnlockCarIDValue[i] > 0 ? Picture("Reward", day).gameObject : Label("Reward", day).gameObject;
                daily.checkTicks[i] = Picture("Tick", day).gameObject;
                daily.selections[i] = Picture("Selection", day).gameObject;
            }
            daily.getAnimHelperImage = Picture("GetAnim", panel);
            Btn("Get", panel, () => daily.ButtonGet(), "GET");
        }
    }
}
