/*
 * Drives the end-of-level result board. Show fills in the level, points, cars and near-miss texts
 * and opens the board. After staged real-time delays it offers the daily bonus or a rating prompt,
 * resets chunk indicators and starts ResultScreenAnim. BoardManager show and hide events decide
 * between the new-item panel and a double-coins video offer, and reset state on hide. Button and
 * ad callbacks load the next level, grant doubled coins, or restore the buttons after a failed
 * video.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using Tools;

public class ResultScreenController : MonoBehaviour
{
    static ResultScreenController instance;
    /// <summary>
    /// Lazily found with FindObjectOfType on first access and then cached.
    /// </summary>
    public static ResultScreenController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ResultScreenController>();
            }
            return instance;
        }
    }

    public Text pointsTxt;
    public Text levelTxt;
    public Text carsCountTxt;
    public Text nearMissesCountTxt;
    public GuiRectAnim newItemObject;
    public GuiRectAnim showDoubleCoinsObject;
    public Image newBallImage;
    public Image newItemImage;
    public Text doubleCoinsButtonValueTxt;
    public Text doubleCoinsButtonValueTxtShadow;
    /// <summary>
    /// Coins granted by a successful double-coins video; HandleBoardShow recomputes it each time
    /// the result board opens.
    /// </summary>
    int doubleCoinsButtonValue = 300;
    public ResultScreenAnim resultScreenAnim;

    /// <summary>
    /// Blocks repeated Show calls until HandleBoardHide clears it when the result board closes.
    /// </summary>
    bool show = false;
    int newItemID;


    bool showNewItem;
    void Start()
    {
        BoardManager.Instance.OnBoardHide += HandleBoardHide;
        BoardManager.Instance.OnBoardShow += HandleBoardShow;
    }

    public void Show()
    {
        if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.resultScreen))
        {
            return;
        }

        if (show)
            return;

        show = true;

        // Started by name so it could be stopped by name if needed.
        StartCoroutine("ShowCor");
    }

    IEnumerator ShowCor()
    {
        ShopManager.Instance.UpdateUnlockedItems();
        resultScreenAnim.coinsTxt.text = CurrencyManager.Instance.currentCoins.ToString();
        pointsTxt.text = PointsManager.Instance.points.ToString();
        // The stored level id is zero-based, so id 0 shows as "Level 1".
        levelTxt.text = "Level " + (LevelManager.currentLevelID + 1);
        ScenePrefabsManager scenePrefabsManager = FindObjectOfType<ScenePrefabsManager>();
        carsCountTxt.text = scenePrefabsManager.GetCarsAmountInAllPlatform().ToString();
        nearMissesCountTxt.text = CurrencyManager.Instance.currentMisses.ToString();

        BoardManager.Instance.ShowBoard(BoardManager.Board.resultScreen);

        // Delays total 1.35 real seconds before the tally animation starts.
        yield return new WaitForSecondsRealtime(0.1f);

        if (!DailyBonusManager.Instance.TryToShowDailyBonus())
        {
            RateMeController.Instance.TryShow();
        }

        yield return new WaitForSecondsRealtime(0.5f);

        LevelManager.Instance.ResetChunkIndicators();

        yield return new WaitForSecondsRealtime(0.75f);

        resultScreenAnim.ShowAnim();
    }

    void HandleBoardShow(BoardManager.Board board)
    {
        if (board == BoardManager.Board.resultScreen)
        {
            PluginsBinding.Instance.SetPMState(PMGameState.Menu);

            // Enough coins to unlock a shop item shows the new-item panel instead of the
            // double-coins offer, and tells the anim not to offer it later.
            if (CurrencyManager.Instance.coinsValue >= ShopManager.Instance.GetCoinValueTriggerToOpenShop())
            {
                newItemObject.Show();
                showDoubleCoinsObject.HideImmediately();
                resultScreenAnim.showDoubleCoins = false;
            }
            else
            {
                if (newItemObject.show)
                    newItemObject.HideImmediately();


                // The offer is at least 300: 120 current coins gives 300, 450 gives 450.
                if (CurrencyManager.Instance.currentCoins < 300)
                    doubleCoinsButtonValue = 300;
                else
                    doubleCoinsButtonValue = CurrencyManager.Instance.currentCoins;

                doubleCoinsButtonValueTxt.text = doubleCoinsButtonValue.ToString();
                doubleCoinsButtonValueTxtShadow.text = doubleCoinsButtonValue.ToString();
                resultScreenAnim.showDoubleCoins = true;
            }
        }
    }

    void HandleBoardHide(BoardManager.Board board)
    {
        if (board == BoardManager.Board.resultScreen)
        {
            show = false;
            newItemObject.Hide();
            resultScreenAnim.bestScoreAnim.Hide();
            resultScreenAnim.hideResultScreenButton.Hide();
        }

        // Particles and the double-coins panel are hidden whenever any board hides, not only the
        // result board.
        resultScreenAnim.resultScreenParticles.Disable();
        showDoubleCoinsObject.Hide();
    }

    public void InitNewItem(int itemID)
    {
        showNewItem = true;

        newItemImage.sprite = ShopManager.Instance.GetItemSprite(itemID);

        newItemID = itemID;
    }

    public void Button_HideResultScreen()
    {
        GameManager.Instance.LoadNextLevel();
        PluginsBinding.Instance.ShowInterstitialAd();


        // Makes a still-running ShowAnimCor finish its remaining steps at once and hide the
        // double-coins offer.
        resultScreenAnim.skipAnimation = true;
        resultScreenAnim.bestScoreAnim.Hide();
        resultScreenAnim.hideResultScreenButton.Hide();
    }

    public void Button_DoubleCoinsForVideo()
    {
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.doubleCoins);
    }

    public void Buttin_ShowLanteraAppInAppStore()
    {
    }

    public void DoubleCoinsSuccess()
    {
        CurrencyManager.Instance.AddCoin(doubleCoinsButtonValue, false);
        showDoubleCoinsObject.Hide();
        if (CurrencyManager.Instance.coinsValue >= ShopManager.Instance.GetCoinValueTriggerToOpenShop())
        {
            newItemObject.Show();
        }
        resultScreenAnim.hideResultScreenButton.Show();
    }

    public void VideoAdFailedOrCancel()
    {
        // Stopping first restarts the 1 s timer, so rapid repeated failures leave one pending
        // restore.
        StopCoroutine("HideResultScreenQuickFixCor");
        StartCoroutine("HideResultScreenQuickFixCor");
    }

    IEnumerator HideResultScreenQuickFixCor()
    {
        // After the wait it only restores buttons if the result board is still open, choosing the
        // new-item panel or the double-coins offer by the same coin test as HandleBoardShow.
        yield return new WaitForSecondsRealtime(1f);

        if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.resultScreen))
        {
            if (CurrencyManager.Instance.coinsValue >= ShopManager.Instance.GetCoinValueTriggerToOpenShop())
            {
                newItemObject.Show();
            }
            else
            {
                showDoubleCoinsObject.Show();
            }
            resultScreenAnim.hideResultScreenButton.Show();
        }
    }
}
