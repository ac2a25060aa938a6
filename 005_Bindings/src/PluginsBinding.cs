/*
 * Bridges the game to the native PluginManager for ads, rewarded videos, in-app purchases,
 * notifications and store pages, and is found as a scene singleton. Awake restores the ad-free
 * state from ObscuredPrefs. The Start coroutine then starts PluginManager, subscribes to store,
 * video, interstitial and gameplay events, and initializes purchases with up to three retries.
 * ShowVideo records a BonusType, pauses time and audio, shows a waiting board and polls for a
 * video. Whichever success, failure, cancel or timeout path runs hands the outcome to the
 * controller for that bonus and resets the shared pending state.
 */
using System;
using System.Collections;
using Valtanix.Native;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Tapjoy;

public class PluginsBinding : MonoBehaviour
{
    /// <summary>
    /// Filled by the Instance getter on first lookup.
    /// </summary>
    private static PluginsBinding instance;

    public Action OnRequestToShowInterstitialAd;
    /// <summary>
    /// Invoked by InterstitialClickedCallback when an interstitial reports a click.
    /// </summary>
    public Action OnClickedBackInterstitialAd;

    /// <summary>
    /// Each value's integer indexes videoVariants, so only the three non-negative values may be
    /// passed to IsVideoAvailable or ShowVideo; none (-1) would be out of range.
    /// </summary>
    public enum BonusType
    {
        none = -1,
        continueGame,
        addCoins,
        doubleCoins
    };

    /// <summary>
    /// Reward waiting on a video result. ShowVideo sets it and each video callback sets it back to
    /// none.
    /// </summary>
    private BonusType bonusType = BonusType.none;

    /// <summary>
    /// Each value's integer is its index into inAppId, debugPricesForEditor and the price text
    /// arrays.
    /// </summary>
    public enum ProductName
    {
        noAds
    };

    public GameObject editorEndGameAdTest;

    public Text[] priceTexts;
    public Text[] priceTexts2;
    public Text[] priceTexts3;

    /// <summary>
    /// Ad placement variant for each BonusType, indexed by the enum's integer value.
    /// </summary>
    string[] videoVariants = { "GAME", "GAME", "GAME" };

    // IAPs here

    string[] inAppId = { "noAdsIAP" };

    /// <summary>
    /// Prices shown in the editor by GetInAppFormattedPrice, in the same index order as inAppId.
    /// </summary>
    string[] debugPricesForEditor = { "$1.99"};

    /// <summary>
    /// True while a rewarded video is being requested or played. ShowVideo will not start a second
    /// request until a video callback or WaitingScreenTimeOut clears it.
    /// </summary>
    bool waitForVideoOrOfferWallResponse = false;

    bool isInReview = false;

    /// <summary>
    /// Set by InitInappsSuccessfull. It ends the retry loop in Start, makes InitializeInapps do
    /// nothing, and lets GetInAppFormattedPrice ask the store for real prices.
    /// </summary>
    bool inappsInitialized = false;

    /// <summary>
    /// Keeps repeated taps on the restore button from starting more restores until a restore
    /// callback clears it.
    /// </summary>
    bool restoringInapps = false;

    public GameObject debugObject;

    public GameObject[] noAdsObjectsToDisableAfterRemovingAds;
    /// <summary>
    /// Hidden in Start and shown again in PMIsReady only when IsInReview is false.
    /// </summary>
    public GameObject[] objectToDisableInReview;

	public GameObject restorePurchaseButtonObject;
	public Text restorePurchaseButtonTxt;
	public Text restorePurchaseButtonTxtShadow;

    // --- counters ---   
    int adsInterstitialCounter;
    int adsRewardCounter;
    DateTime lastAdDay;

    /// <summary>
    /// Set after the ad-free product is bought or read back from prefs. ShowBanner,
    /// ShowInterstitialAd and CacheInterstitialAd return early while it is true.
    /// </summary>
    public bool noAds = false;
    public bool safeRateMePopup = false;

    bool showVideoCorIsRunning = false;

    /// <summary>
    /// When true, the next ShowInterstitialAd call only clears it and shows nothing. It is set
    /// after a doubleCoins reward.
    /// </summary>
    public bool skipOneInterstitialAd;

    bool interstitialTempUnlockLevel = false;

    /// <summary>
    /// Finds the scene's PluginsBinding on first use. If there is none, it logs an error and
    /// returns null, and it searches again on the next access.
    /// </summary>
    public static PluginsBinding Instance
    {
        get
        {
            if (instance == null)
            { 
                instance = FindObjectOfType(typeof(PluginsBinding)) as PluginsBinding;
                if (instance == null)
                {
                    UnityEngine.Debug.LogError("[GalmeLor] PluginsBinding not found!");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Cache with three states: -1 not yet decided, 1 show logs, 0 hide logs. The first read
    /// decides from Debug.isDebugBuild and the result then stays fixed.
    /// </summary>
    int _showDebugLog = -1;
    public bool showDebugLog
    {
        get
        {
            if (_showDebugLog == -1)
            {
                if (Debug.isDebugBuild)
                { _showDebugLog = 1; }
                else
                { _showDebugLog = 0; }
            }
            return _showDebugLog == 1;
        }
    }

    bool closeDailyBonusPopupOnHide = false;


    /// <summary>
    /// Before deactivating each object it clears disableObjectOnHide on any GuiRectAnim there, then
    /// blocks ads in PluginManager. Awake, Start and PMIsReady may each call it, and every call
    /// repeats the same work.
    /// </summary>
    void EnableNoAds()
    {
        noAds = true;

        for (int a = 0; a < noAdsObjectsToDisableAfterRemovingAds.Length; a++)
        {
            GuiRectAnim animComp = noAdsObjectsToDisableAfterRemovingAds[a].GetComponent<GuiRectAnim>();
            if (animComp != null)
            {
                animComp.disableObjectOnHide = false;
            }
            noAdsObjectsToDisableAfterRemovingAds[a].SetActive(false);
        }

        PluginManager.BlockAllAds();
        PluginManager.BlockAdsAfterBuyingInapp();
    }


    /// <summary>
    /// Hides the debug and restore UI until PluginManager and the store report ready. A stored
    /// "nds" value of 1 switches on ad-free mode before Start launches PluginManager.
    /// </summary>
    void Awake()
    {
        debugObject.SetActive(false);

        restorePurchaseButtonObject.SetActive(false);
        

        if (ObscuredPrefs.GetInt("nds", 0) == 1)
        {
            EnableNoAds();
        }

        editorEndGameAdTest.SetActive(false);

    }
    
    IEnumerator Start()
    {
        // Real-time waits, so they still elapse if Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.1f);

        PluginManager.StartPluginManager();

        yield return new WaitForSecondsRealtime(0.1f);
        
        // Applies ad-free mode again now that PluginManager has started, since the blocking calls
        // made from Awake ran before it existed.
        if (noAds)
        {
            EnableNoAds();
        }

        // Review-gated objects start hidden; PMIsReady shows them again only when the build is not
        // in review.
        for(int a=0; a < objectToDisableInReview.Length; a++)
        {
            objectToDisableInReview[a].SetActive(false);
        }

        // PMIsReady runs whether PluginManager became ready before this point or after it.
        if (PluginManager.IsPluginManagerReady)
        {
            PMIsReady();
        }
        else
        {
            PluginManager.PluginManagerIsReadyEvent += PMIsReady;
        }

        PluginManager.Store.PurchaseSucceeded += PurchaseSuccessful;
        PluginManager.Store.PurchaseFailed += PurchaseFailed;

        PluginManager.VideoWatchedWithSuccessEvent += VideoWatchedWithSuccess;
        PluginManager.FailWhileWathchingVideoEvent += VideoWatchingFailed;
        PluginManager.VideoWatchingCancelledEvent += VideoWatchingCanceled;

        PluginManager.Store.RestorePurchasesSucceeded += HandleRestoreInappsSuccessfullEvent;
        PluginManager.Store.RestorePurchasesFailed += HandleRestoreInappsFailEvent;

        PluginManager.InterstitialDisplayedEvent += InterstitialDisplayedCallback;
        PluginManager.InterstitialClickedEvent += InterstitialClickedCallback;

        LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadingStart;
        GameManager.Instance.OnGameWin += HandleGameEnd;
        GameManager.Instance.OnGameOver += HandleGameEnd;
        GameManager.Instance.OnGameContinue += HandleLevelResume;
        GameManager.Instance.OnGameRun += HandleGameRun;

        LevelManager.Instance.OnLevelNextChunk += HandleLevelNextChunk;

        yield return 0;

        // Initializes now, then checks every 5 s up to three more times, retrying while
        // inappsInitialized is false. For example, if init succeeds 7 s after the first call, the
        // 5 s check retries once and the 10 s check ends the loop.
        PluginManager.Store.InitPurchasesSucceeded += InitInappsSuccessfull;
        PluginManager.Store.InitPurchasesFailed += InitInappsFailed;
        InitializeInapps();
        for (int a = 0; a < 3; a++)
        {
            yield return new WaitForSecondsRealtime(5);
            if (!inappsInitialized)
            {
                InitializeInapps();
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// This and the next three gameplay handlers report the Playing state only once unscaled time
    /// since launch passes the delay, which is 30 s unless PMIsReady loads a remote value.
    /// </summary>
    void HandleLevelLoadingStart()
    {
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC)
        {
            SetPMState(PMGameState.Playing);
        }
    }

    void HandleLevelResume()
    {
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC)
        {
            SetPMState(PMGameState.Playing);
        }
    }

    private void HandleGameRun()
    {
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC)
        {
            SetPMState(PMGameState.Playing);
        }
    }

	private void HandleLevelNextChunk ()
	{
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC)
        {
            SetPMState(PMGameState.Playing);
        }
    }

    /// <summary>
    /// Does nothing until PluginManager is ready.
    /// </summary>
    public void SetPMState(PMGameState state)
    {
        if (PluginManager.IsPluginManagerReady)
        {
            PluginManager.SetGameState(state);
        }
    }


    /// <summary>
    /// Seconds after launch before gameplay events report Playing. PMIsReady may replace it with a
    /// remote parameter.
    /// </summary>
    int FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC = 30;

    /// <summary>
    /// Runs once PluginManager is ready. It re-applies ad-free mode, shows review-gated UI, reads
    /// remote tuning values, caches the first interstitial and may show the debug overlay.
    /// </summary>
    void PMIsReady()
    {
        if (noAds)
        {
            EnableNoAds();
        }

        if (!IsInReview())
        {
            for (int a = 0; a < objectToDisableInReview.Length; a++)
            {
                objectToDisableInReview[a].SetActive(true);
            }
        }

        string param = PluginManager.GetRemoteParameter("_GAME_FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC");
        if (!String.IsNullOrEmpty(param))
        {
            try
            {
                // A value that is not an integer throws here; the catch logs it and keeps the
                // previous delay.
                int value = int.Parse(param);
                FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC = value;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GalmeLor] exception by getting _GAME_FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC\n" + e.Message);
            }
        }

        if (!noAds)
        {
            CacheInterstitialAd();
        }

        string param2 = PluginManager.GetRemoteParameter("_GAME_SHOW_DEBUG_INFO");
        // The debug overlay appears only when the remote value is "true" in any letter case.
        if (!String.IsNullOrEmpty(param2) && param2.ToUpper() == "TRUE")
        {
            debugObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lets the parameterless PluginManager event reach the reward handler.
    /// </summary>
    void VideoWatchedWithSuccess()
    {
        VideoWatchedWithSuccess(0);
    }

    /// <summary>
    /// Restores audio and time, grants the reward for the pending bonusType, refreshes the banner
    /// and clears the pending state. Ads are blocked again when ad-free, because ShowVideo unlocked
    /// them. Finally a finished rewarded view is logged.
    /// </summary>
    void VideoWatchedWithSuccess(int val)
    {       

        if (Instance.showDebugLog) { UnityEngine.Debug.Log("[GalmeLor] VideoWatchedWithSuccess ::: bonusType = " + bonusType); }

        HideWaitingScreen();

        AudioListener.volume = 1;
        Time.timeScale = 1;

        switch (bonusType)
        {
            case BonusType.continueGame:
                ContinueGameController.Instance.VideoAdWatchedSuccesfull();
                break;

            case BonusType.addCoins:       
                ShopManager.Instance.AddCoinsForVideo();
                break;

            case BonusType.doubleCoins:
                ResultScreenController.Instance.DoubleCoinsSuccess();
                // Doubling coins suppresses the next interstitial.
                skipOneInterstitialAd = true;
                break;
        }

        BannerController.Instance.RefreshBanner(2);

        bonusType = BonusType.none;

        waitForVideoOrOfferWallResponse = false;

        if(noAds)
        {
            PluginManager.BlockAllAds();
        }

        EventManager.Instance.TrackAdViewEvent(EventManager.ActionType.finished, EventManager.Ad_Type.rewarded);
    }

   
    /// <summary>
    /// Resets the same pending state as the success path but grants nothing. It tells the waiting
    /// controller, then shows a no-video popup.
    /// </summary>
    void VideoWatchingFailed()
    {
        if (Instance.showDebugLog) UnityEngine.Debug.Log("[GalmeLor] VideoWatchingFailed " + bonusType);

        switch (bonusType)
        {
            case BonusType.continueGame:
                ContinueGameController.Instance.VideoAdFailedOrCancel();
                break;

            case BonusType.addCoins:
                ShopManager.Instance.VideoAdFailedOrCancel();
                break;

            case BonusType.doubleCoins:
                ResultScreenController.Instance.VideoAdFailedOrCancel();
                break;
        }

        bonusType = BonusType.none;

        PluginManager.ShowPopup("Sorry", "No Video At The Moment", "Ok");

        HideWaitingScreen();

        AudioListener.volume = 1;
        Time.timeScale = 1;

        waitForVideoOrOfferWallResponse = false;

        if (noAds)
        {
            PluginManager.BlockAllAds();
        }
    }

    
    /// <summary>
    /// Follows the failure path with a different popup, and also logs a quit rewarded view.
    /// </summary>
    void VideoWatchingCanceled()
    {
        if (Instance.showDebugLog) { UnityEngine.Debug.Log("[GalmeLor] VideoWatchingCanceled " + bonusType); }

        AudioListener.volume = 1;
        Time.timeScale = 1;

        switch (bonusType)
        {
            case BonusType.continueGame:
                ContinueGameController.Instance.VideoAdFailedOrCancel();
                break;

            case BonusType.addCoins:
                ShopManager.Instance.VideoAdFailedOrCancel();
                break;

            case BonusType.doubleCoins:
                ResultScreenController.Instance.VideoAdFailedOrCancel();
                break;
        }

        HideWaitingScreen();

        bonusType = BonusType.none;

        PluginManager.ShowPopup("Sorry", "You Need To Watch Whole Video", "Ok");

        waitForVideoOrOfferWallResponse = false;

        if (noAds)
        {
            PluginManager.BlockAllAds();
        }

        EventManager.Instance.TrackAdViewEvent(EventManager.ActionType.quit, EventManager.Ad_Type.rewarded);
    }

    /// <summary>
    /// Maps the store id to a ProductName by its index in inAppId. An unknown id only hides the
    /// waiting screen.
    /// </summary>
    void PurchaseSuccessful(string obj, IPurchaseArgs isRestored)
    {
        HideWaitingScreen();

        for (int a=0; a < inAppId.Length; a++)
        {
            if (obj.Equals(inAppId[a]))
            {
                SuccessfulBuyProduct((ProductName)a);
                break;
            }
        }
    }

    /// <summary>
    /// After enabling ad-free mode, stores "nds" as 1 so Awake restores it on the next launch.
    /// </summary>
    void SuccessfulBuyProduct(ProductName product, bool logEvent = true)
    {
        switch (product)
        {
            case ProductName.noAds:
                EnableNoAds();
                ObscuredPrefs.SetInt("nds", 1);
                break;
        }
    }


    /// <summary>
    /// Shows the failure popup, then maps the id to a ProductName, then hides the waiting screen.
    /// </summary>
    void PurchaseFailed(string obj)
    {
        PluginManager.ShowPopup("Purchase Failed", "Try Again Later", "Ok");

        for (int a = 0; a < inAppId.Length; a++)
        {
            if (obj.Equals(inAppId[a]))
            {
                FailedBuyProduct((ProductName)a);
                break;
            }
        }

        HideWaitingScreen();
    }

    void FailedBuyProduct(ProductName product)
    {

    }

	/// <summary>
	/// Clears the restore guard and resets the button labels that RestoreInapps changed to
	/// PROCESSING.
	/// </summary>
	void HandleRestoreInappsSuccessfullEvent()
	{
		restoringInapps = false;
		HideWaitingScreen();

		if(restorePurchaseButtonTxt!=null)
		{
			restorePurchaseButtonTxt.text = "RESTORE PURCHASES";
		}

		if(restorePurchaseButtonTxtShadow!=null)
		{
			restorePurchaseButtonTxtShadow.text = "RESTORE PURCHASES";
		}

       
    }

	/// <summary>
	/// Failure is handled the same way as success: the guard is cleared and the labels are reset so
	/// the player can try again.
	/// </summary>
	void HandleRestoreInappsFailEvent()
	{
		restoringInapps = false;
		HideWaitingScreen();

		if(restorePurchaseButtonTxt!=null)
		{
			restorePurchaseButtonTxt.text = "RESTORE PURCHASES";
		}

		if(restorePurchaseButtonTxtShadow!=null)
		{
			restorePurchaseButtonTxtShadow.text = "RESTORE PURCHASES";
		}
    }

    /// <summary>
    /// Unsubscribes both init events so a late repeat callback cannot run these handlers again. It
    /// then shows the restore button and fills each label at index a with the price of ProductName
    /// a.
    /// </summary>
    void InitInappsSuccessfull()
    {
        inappsInitialized = true;
        PluginManager.Store.InitPurchasesSucceeded -= InitInappsSuccessfull;
        PluginManager.Store.InitPurchasesFailed -= InitInappsFailed;
        restorePurchaseButtonObject.SetActive(true);

        for (int a = 0; a < priceTexts.Length; a++)
        {
            if (priceTexts[a] != null)
            {
                priceTexts[a].text = GetInAppFormattedPrice((ProductName)a);
            }

            if (priceTexts2[a] != null)
            {
                priceTexts2[a].text = GetInAppFormattedPrice((ProductName)a);
            }

            if (priceTexts3[a] != null)
            {
                priceTexts3[a].text = GetInAppFormattedPrice((ProductName)a);
            }
        }
    }

    void InitInappsFailed()
    {

    }

    /// <summary>
    /// Fills the labels again only while the first price label is still empty, which means no price
    /// has been written since InitializeInapps blanked them.
    /// </summary>
    public void UpdatePricesForEmpty()
    {
        if(priceTexts.Length >0 && priceTexts[0].text == "")
        {
            for (int a = 0; a < priceTexts.Length; a++)
            {
                if (priceTexts[a] != null)
                {
                    priceTexts[a].text = GetInAppFormattedPrice((ProductName)a);
                }

                if (priceTexts2[a] != null)
                {
                    priceTexts2[a].text = GetInAppFormattedPrice((ProductName)a);
                }

                if (priceTexts3[a] != null)
                {
                    priceTexts3[a].text = GetInAppFormattedPrice((ProductName)a);
                }
            }
        }
    }

    /// <summary>
    /// No banner when ad-free or in review; review also covers PluginManager not being ready.
    /// </summary>
    public void ShowBanner()
    {
        if (noAds || IsInReview())
        {
            return;
        }

        PluginManager.ShowBanner();
    }

    public void HideBanner()
    {
        PluginManager.HideBanner();
    }


    /// <summary>
    /// A PluginManager that is not ready counts as in review, so review-gated UI and banners stay
    /// off until it reports.
    /// </summary>
    public bool IsInReview()
    {
        if (!PluginManager.IsPluginManagerReady)
        {
            return true;
        }

        return PluginManager.IsInReview();
    }


    public bool IsVideoAvailable(BonusType bonus)
    {
        return IsAnyVideoAdAvaileable(videoVariants[(int)bonus]);
    }

    /// <summary>
    /// Shows the waiting board and records the bonus before the readiness check. If PluginManager
    /// is not ready, WaitingScreenTimeOut is what returns the player after 10 s. A call while a
    /// request is pending only reopens the waiting screen and overwrites bonusType.
    /// </summary>
    public void ShowVideo(BonusType bonus)
    {
        ShowWaitingScreen();

        if (Instance.showDebugLog)
        { UnityEngine.Debug.Log("[GalmeLor] ShowVideo ::: bonus = " + bonus + ", variant = " + videoVariants[(int)bonus]); }

        bonusType = bonus;

        if (!PluginManager.IsPluginManagerReady)
        {
            return;
        }

        if (!waitForVideoOrOfferWallResponse)
        {

            // Unlocks ads, which are blocked in ad-free mode, and pauses audio and time. The video
            // callbacks or the timeout undo all of these.
            PluginManager.UnlockAllAds();

            AudioListener.volume = 0;
            Time.timeScale = 0;

            waitForVideoOrOfferWallResponse = true;

            SetPMState(PMGameState.InAd);

            StartCoroutine(CacheVideoAdAndShow(bonus));
        }
    }

    /// <summary>
    /// Polls every 0.33 s of real time. The counter check fails on the 17th poll, after 16 waits of
    /// about 5.3 s in total, and then reports failure, well before the 10 s waiting-screen timeout.
    /// Holding C during polling cancels instead.
    /// </summary>
    IEnumerator CacheVideoAdAndShow(BonusType bonus)
    {
        var timeoutInSec = 5;
        var counter = 0;

        while (!IsVideoAvailable(bonus))
        {
            if (counter++ > timeoutInSec * 3)
            {
                VideoWatchingFailed();
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.33f);
            if (Input.GetKey(KeyCode.C))
            {
                VideoWatchingCanceled();
                yield break;
            }
        }
        PluginManager.ShowVideoForCoin(videoVariants[(int)bonus], true);
    }

    void EditorVideoWatchedWithSuccessEvent()
    {
        Time.timeScale = 0;
        VideoWatchedWithSuccess();
    }

    //NOTIFICATIONS
    public void RegisterPush()
    {
        PluginManager.RegisterPush();
    }

    /// <summary>
    /// Schedules the message at the current local time plus the given seconds. With clearPrevious,
    /// earlier notifications are removed first, so a delay of 1 s or less only clears them. Nothing
    /// happens before PluginManager is ready.
    /// </summary>
    public void SetLocalNotification(float timeFromNowInSeconds, string message, bool clearPrevious = true)
    {
        if (showDebugLog) { UnityEngine.Debug.Log("[GalmeLor] .....PluginManager.ScheduleGameNotification: timeFromNowInSeconds = " + timeFromNowInSeconds + ", System.DateTime.Now.AddSeconds( timeFromNowInSeconds ) " + System.DateTime.Now.AddSeconds(timeFromNowInSeconds).ToLocalTime() + ", message = " + message + ", PM is ready: " + PluginManager.IsPluginManagerReady); }
        if (PluginManager.IsPluginManagerReady)
        {
            if (clearPrevious)
            {
                PluginManager.ClearGameNotifications();
            }
            if (timeFromNowInSeconds > 1)
            {
                if (showDebugLog) { UnityEngine.Debug.Log("[GalmeLor] <!>"); }
                PluginManager.ScheduleGameNotification(message, System.DateTime.Now.AddSeconds(timeFromNowInSeconds));
            }
        }
    }

    public void ClearLocalNotification()
    {
        if (showDebugLog) { UnityEngine.Debug.Log("[GalmeLor] .....ClearLocalNotification"); }
        if (PluginManager.IsPluginManagerReady)
        {
            PluginManager.ClearGameNotifications();
        }
    }

    /// <summary>
    /// With no network this returns false even in the editor. Otherwise the editor always returns
    /// true.
    /// </summary>
    bool IsAnyVideoAdAvaileable(string variant = "GAME")
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if (Application.isEditor)
        {
            return true;
        }

        if (!PluginManager.IsPluginManagerReady)
        {
            return false;
        }

        return PluginManager.IsAnyVideoAdAvaileable(variant, true);
    }

    int playerCrashCounter
    {
        get { return PlayerPrefs.GetInt("playerCrashCounter", 0); }
        set { PlayerPrefs.SetInt("playerCrashCounter", value); }
    }

    public void HandleGameEnd()
    {
    }

    /// <summary>
    /// Sets the InAd state around the show call and then restores the previous state. After 0.25 s
    /// it caches the next ad through Invoke, whose method-name string must match
    /// CacheInterstitialAd.
    /// </summary>
    public void ShowInterstitialAd()
    {
        if (noAds)
        { return; }

        if (skipOneInterstitialAd)
        {
            skipOneInterstitialAd = false;
            return;
        }

        PMGameState pmState = PluginManager.GetGameState();
        PluginManager.SetGameState(PMGameState.InAd);
        PluginManager.ShowCachedAdWithVariant("GAME");
        PluginManager.SetGameState(pmState);
        Invoke("CacheInterstitialAd", 0.25f);
    }

    /// <summary>
    /// Uses the same InAd state wrapper as ShowInterstitialAd while caching.
    /// </summary>
    public void CacheInterstitialAd()
    {
        if (noAds)
        { return; }

        PMGameState pmState = PluginManager.GetGameState();
        PluginManager.SetGameState(PMGameState.InAd);
        PluginManager.CacheAdWithVariant("GAME");
        PluginManager.SetGameState(pmState);
    }
    
    void EditorDisableAdTest()
    {
        editorEndGameAdTest.SetActive(false);
    }
    

    /// <summary>
    /// The waiting screen is shown before the range check. An out-of-range product returns with
    /// that screen still up, leaving WaitingScreenTimeOut to close it.
    /// </summary>
    public void BuyProduct(ProductName product)
    {
        ShowWaitingScreen();

        if ((int)product >= inAppId.Length)
        {
            UnityEngine.Debug.LogError("[GalmeLor] BuyProduct ::: product>=inAppId.Length ::: " + (int)product + " >= " + inAppId.Length + " ::: product = " + product);
            return;
        }

        PluginManager.Store.BuyInapp(inAppId[(int)product]);

    }

    /// <summary>
    /// The button reads PROCESSING until one of the restore callbacks resets it.
    /// </summary>
    public void RestoreInapps()
    {
        if (restoringInapps)
        {
            return;
        }

        ShowWaitingScreen();

        if (restorePurchaseButtonTxt != null)
        {
            restorePurchaseButtonTxt.text = "PROCESSING...";
        }

        if (restorePurchaseButtonTxtShadow != null)
        {
            restorePurchaseButtonTxtShadow.text = "PROCESSING...";
        }

        restoringInapps = true;

        PluginManager.Store.RestoreInapps();
    }

    public bool GameCenterIsSignedIn()
    {
        return PluginManager.GameCenterIsSignedIn();
    }

    public void GameCenterLogIn()
    {
        PluginManager.GameCenterLogIn();
    }

    public void GameCenterLogOut()
    {
        PluginManager.GameCenterLogOut();
    }

    public void OpenRateMe()
    {
        PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
    }

    // <----------------- ADS ----------------->

    int interstitialCounter
    {
        // Kept in PlayerPrefs, so the count carries over between sessions.
        get { return PlayerPrefs.GetInt("interstitialCounter", 0); }
        set { PlayerPrefs.SetInt("interstitialCounter", value); }
    }

    /// <summary>
    /// Every 10th interstitial displayed, across sessions, logs one finished event; for example the
    /// 10th and the 20th.
    /// </summary>
    void InterstitialDisplayedCallback(string value)
    {
        AudioListener.volume = 1;
        if (++interstitialCounter % 10 == 0)
        {
            EventManager.Instance.TrackAdViewEvent(EventManager.ActionType.finished, EventManager.Ad_Type.interstitial);
        }
    }

    void InterstitialClickedCallback(string value)
    {
        AudioListener.volume = 1;
        if (OnClickedBackInterstitialAd != null)
        {
            OnClickedBackInterstitialAd();
        }
    }


    /// <summary>
    /// Blanks every price label before asking the store, so UpdatePricesForEmpty can tell from an
    /// empty first label that prices are still missing.
    /// </summary>
    void InitializeInapps()
    {
        if (!inappsInitialized)
        {
            for (int a = 0; a < priceTexts.Length; a++)
            {
                if (priceTexts[a] != null)
                {
                    priceTexts[a].text = "";
                }
            }

            for (int a = 0; a < priceTexts2.Length; a++)
            {
                if (priceTexts2[a] != null)
                {
                    priceTexts2[a].text = "";
                }
            }

            for (int a = 0; a < priceTexts3.Length; a++)
            {
                if (priceTexts3[a] != null)
                {
                    priceTexts3[a].text = "";
                }
            }

            PluginManager.Store.InitInapps(inAppId);
        }
    }

    /// <summary>
    /// In the editor it returns the debug price. On a device it returns "" until PluginManager is
    /// ready and purchases are initialized, and "-" for a product outside inAppId.
    /// </summary>
    public string GetInAppFormattedPrice(ProductName product)
    {
        string priceToReturn = "";
        if (Application.isEditor)
        {
            if ((int)product < debugPricesForEditor.Length)
            {
                priceToReturn = debugPricesForEditor[(int)product];
            }
            else
            {
                priceToReturn = "";
            }
            return priceToReturn;
        }

        if (PluginManager.IsPluginManagerReady && inappsInitialized)
        {
            if ((int)product < inAppId.Length)
            {
                priceToReturn = PluginManager.Store.GetInappFormattedPrice(inAppId[(int)product]);
            }
            else
            {
                priceToReturn = "-";
            }
        }
        return priceToReturn;
    }

    /// <summary>
    /// Board to go back to when the waiting screen closes; ShowWaitingScreen records it.
    /// </summary>
    public BoardManager.Board backFromWaitingScreen;

    /// <summary>
    /// Stops and restarts the timeout so the 10 s count starts from the latest show.
    /// </summary>
    void ShowWaitingScreen()
    {
        backFromWaitingScreen = BoardManager.Instance.CurrentBoard;
        BoardManager.Instance.ShowBoard(BoardManager.Board.waitForPM);

        StopCoroutine("WaitingScreenTimeOut");
        StartCoroutine("WaitingScreenTimeOut");
    }

    /// <summary>
    /// Restores the saved board only if the waiting board is still current, so it never replaces a
    /// board opened meanwhile.
    /// </summary>
    void HideWaitingScreen()
    {
        StopCoroutine("WaitingScreenTimeOut");

        if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.waitForPM))
        {
            BoardManager.Instance.ShowBoard(backFromWaitingScreen);
        }
    }

    /// <summary>
    /// After 10 s of waiting, this undoes the pause that ShowVideo applied, tells the screen it
    /// returns to that the video failed and hides the waiting screen.
    /// </summary>
    IEnumerator WaitingScreenTimeOut()
    {
        yield return new WaitForSecondsRealtime(10);

        if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.waitForPM))
        {
            AudioListener.volume = 1;
            Time.timeScale = 1;
            waitForVideoOrOfferWallResponse = false;

            // The board saved when waiting began decides which controller is told of the failure;
            // any other board gets no notice.
            if (backFromWaitingScreen == BoardManager.Board.shop)
            {
                ShopManager.Instance.VideoAdFailedOrCancel();
            }
            else
            if (backFromWaitingScreen == BoardManager.Board.continueGamePopup)
            {
                ContinueGameController.Instance.VideoAdFailedOrCancel();
            }
            else
            if (backFromWaitingScreen == BoardManager.Board.resultScreen)
            {
                ResultScreenController.Instance.VideoAdFailedOrCancel();
            }

            HideWaitingScreen();
        }
    }
}
