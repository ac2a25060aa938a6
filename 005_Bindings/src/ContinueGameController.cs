/*
 * Runs the game-over popup shown through BoardManager. When the popup board appears it fills in
 * progress and stats, then either offers a 10-second continue countdown or shows the stats layout
 * at once. Restart reloads the level and shows an interstitial ad. Resume requests a rewarded
 * video, whose success or failure is handled by VideoAdWatchedSuccesfull or VideoAdFailedOrCancel.
 * Coroutines are started by name so StopTimer can cancel the countdown.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class ContinueGameController : MonoBehaviour {

    private static ContinueGameController instance;
    public static ContinueGameController Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<ContinueGameController>();
            }
            return instance;
        }
    }
    public float restartLevelDelay = 0.75f; 
    public bool showCountDown = false;
	public Image gameoverPopupTimer;
	public Image[] chunks;
	public Text parkedTxt;
    public Text levelTxt;

    public GuiRectAnim noThanxButton;
    public GuiRectAnim continueButton;
    public GuiRectAnim noAdsButton;
    public GuiRectAnim timerCircle;
    public GuiRectAnim statsPanel;
    public Text parkedCarsValue;
    public Text missesValue;
    public Text coinsValue;


    void Awake () {
        BoardManager.Instance.OnBoardShow += HandleBoardShow;
        BoardManager.Instance.OnBoardHide += HandleBoardHide;

        // Every animated part starts hidden so ShowBoard alone decides which ones appear.
        continueButton.HideImmediately();
        noAdsButton.HideImmediately();
        statsPanel.HideImmediately();
        timerCircle.HideImmediately();
        noThanxButton.HideImmediately();
    }//met S

    private void HandleBoardShow(BoardManager.Board board) {
        if (board == BoardManager.Board.continueGamePopup) {
            this.ShowBoard();
        }
    }//met S

    private void HandleBoardHide(BoardManager.Board board) {
        if (board == BoardManager.Board.continueGamePopup) {
            noThanxButton.Hide();
            continueButton.Hide();
            noAdsButton.Hide();
            statsPanel.Hide();
            timerCircle.Hide();
        }
    }//met S

    private void ShowBoard() {
        PluginsBinding.Instance.SetPMState(PMGameState.WAITING);

        for (int i = 0; i < chunks.Length; i++) {
			// Marks passed chunks: with currentLevelChunkID 2, images 0 and 1 are enabled and the
			// rest are disabled.
			chunks[i].enabled = (i < LevelManager.currentLevelChunkID);
		}

        ScenePrefabsManager scenePrefabManager = FindObjectOfType<ScenePrefabsManager>();
        // Percent of all platform cars that are parked, e.g. 7 of 20 gives 35.
        float temp = (float)CarsCannon.Instance.GetParkedCars() / (float)scenePrefabManager.GetCarsAmountInAllPlatform() * 100f;

        this.parkedTxt.text = "Completed " + Mathf.RoundToInt(temp) + "%";
        this.levelTxt.text = "Level " + (LevelManager.currentLevelID + 1);

        // The countdown is offered only when showCountDown is set and the player is past the first
        // chunk. Otherwise the stats layout shows at once, with No Thanks delayed by one real-time
        // second if showCountDown was set.
        if (this.showCountDown && LevelManager.currentLevelChunkID > 0) {
            StartCoroutine("DisableGameOverPopup");

            continueButton.Show();
            timerCircle.Show();
            noAdsButton.Hide();
            statsPanel.Hide();
        }
        else {
            continueButton.HideImmediately();
            timerCircle.HideImmediately();
            noAdsButton.Show();
            statsPanel.Show();

            if (this.showCountDown) {
                StopCoroutine("ShowNoThanxButtonCor");
                StartCoroutine("ShowNoThanxButtonCor");
            }
            else {
                noThanxButton.Show();
            }
        }

        this.parkedCarsValue.text = CarsCannon.Instance.GetParkedCars().ToString();
        this.missesValue.text = CurrencyManager.Instance.currentMisses.ToString();
        this.coinsValue.text = CurrencyManager.Instance.currentCoins.ToString();

        // showCountDown is consumed here, so each setting of it affects a single showing.
        if (this.showCountDown) {
            this.showCountDown = false;
        }
    }

    private IEnumerator ShowNoThanxButtonCor() {
        yield return new WaitForSecondsRealtime(1f);
        noThanxButton.Show();
    }

    /// <summary>
    /// Uses unscaled time so the countdown still runs when Time.timeScale is zero. The fill drops
    /// from 1 to 0 over 10 s, and No Thanks appears once it falls below 0.7, about 3 s in. When
    /// time runs out the popup switches to the stats layout.
    /// </summary>
    private IEnumerator DisableGameOverPopup() {
        float gameoverDuration = 10f;
        float startTime = Time.unscaledTime;
        float endTime = startTime + gameoverDuration;
        this.gameoverPopupTimer.fillAmount = 1f;
        this.gameoverPopupTimer.enabled = true;
        
        do {
            this.gameoverPopupTimer.fillAmount = 1f - (Time.unscaledTime - startTime) / gameoverDuration;

            if (!noThanxButton.show && gameoverPopupTimer.fillAmount < 0.7f) {
                noThanxButton.Show();
            }
            yield return null;
        } while (Time.unscaledTime < endTime);
        this.gameoverPopupTimer.enabled = false;
        continueButton.Hide();
        noAdsButton.Show();
        statsPanel.Show();
        timerCircle.Hide();
        noThanxButton.Show();
    }

    /// <summary>
    /// Ignored unless the popup is the current board; StopTimer(false) halts the countdown without
    /// refilling the timer image.
    /// </summary>
    public void Button_Restart() {
        if (!BoardManager.Instance.CurrentBoardIs(BoardManager.Board.continueGamePopup))
            return;

        this.StopTimer(false);

        GameManager.Instance.ReloadLevelAfterGameOver(this.restartLevelDelay);

		PluginsBinding.Instance.ShowInterstitialAd();

        EventManager.Instance.TrackEvent(EventManager.Event.level_end);
    }//met E

    public void Button_Resume() {
        if (!BoardManager.Instance.CurrentBoardIs(BoardManager.Board.continueGamePopup))
            return;

        this.StopTimer(false);

        // The countdown stays stopped while the video result is pending.
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.continueGame);
    }

	public void VideoAdWatchedSuccesfull() {
		GameManager.Instance.ContinueLevelAfterGameOver();
		this.StopTimer();
    }

	public void VideoAdFailedOrCancel() {
        // Re-arms the countdown flag for the next ShowBoard as well as restarting the timer now.
        this.showCountDown = true;
        StartCoroutine("DisableGameOverPopup"); // it also restart popup autohide
    }

	/// <summary>
	/// Stops the countdown by name; with reset the timer image is refilled for the next showing.
	/// </summary>
	public void StopTimer(bool reset = true) {
        StopCoroutine("DisableGameOverPopup");
        if (reset)
		    this.gameoverPopupTimer.fillAmount = 1f;
	}
}
