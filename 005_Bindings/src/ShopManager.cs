/*
 * Runs a swipeable car shop with purchase and unlock state. Show refreshes the unlock marks and
 * page marker, enables this component so Update can drag the slider with the mouse and snap it to
 * the nearest page, and then switches boards; Hide goes back to the earlier board. Unlock state
 * and per-item on/off switches persist in ObscuredPrefs under "c"+id and "sis"+id, and
 * unlockedCarIDsMask caches unlock state for the random pickers. Buying a random car spends the
 * page price, sets blockShopButtons, blinks a lottery over locked items on the current page and
 * unlocks the final pick. Init must run before the slider arrays are read, so both Start and
 * UpdateUnlockedItems call it on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    private static ShopManager instance;
    /// <summary>
    /// Finds the scene's ShopManager on first access and caches it in the static field.
    /// </summary>
    public static ShopManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<ShopManager>();
            return instance;
        }
    }

    /// <summary>
    /// Price per item ID; GetCoinValueTriggerToOpenShop reads the entry of the first locked ID.
    /// </summary>
    public int[] carsPrices;

    /// <summary>
    /// The numeric values index pageMinID, pageMaxID, pageMultiplier, pageUnlockRandomPrice and
    /// pageUnlockMinLevelID; "none" only seeds lastShopPage, and Hide puts it back, so the first
    /// UpdatePageMarker call after each opening applies the lock state.
    /// </summary>
    public enum ShopPage : int { COMMON=0, RARE=1, LEGENDARY=2, SPECIAL=3, none=4 };
    /// <summary>
    /// UpdatePageMarker compares against this so the lock overlay only changes when the page
    /// changes.
    /// </summary>
    ShopPage lastShopPage = ShopPage.none;

    public Transform sliderTrans;
    /// <summary>
    /// Item roots indexed by item ID; Init takes a GuiSwitch, an "Item" image and a "Bg" image from
    /// each one.
    /// </summary>
    public Transform[] sliderItemsInOrderID;
    /// <summary>
    /// Slider stops, one per page: the first and last entries are the lerp endpoints, and with N
    /// stops, stop i sits at lerp factor i/(N-1).
    /// </summary>
    public Vector3[] sliderTransPoss;
    public float sliderMoveFactor = 0.1f;
    public float snapSpeed = 8;

    /// <summary>
    /// Per-page item ID range, with min inclusive and max exclusive, as both Random.Range and
    /// GetLockedCarsOnCurrentPage use it.
    /// </summary>
    public int[] pageMinID;
    public int[] pageMaxID;

    Image[] sliderImages;
    public int[] sliderImagesInHierarchyToID;
    Image[] sliderImageeSelections;           
    public Sprite[] shopItemSprites;

    public Text[] shopButtonTexts;

    public Color enabledFieldColor;
    public Color disabledFieldColor;
    public Color lotteryBlinkFieldColor;
    public Color lotteryBlinkItemColor;

    public Button buyRandomButton;
    ScaleAnim buyRandomButtonScaleAnim;
    public GameObject buyRandomButtonShine;
    public GameObject videoForCoinsButtonShine;

    GuiSwitch[] shopSwitches;

    ShopPage currentShopPage;

    public GameObject[] pageIndicators;
    public int[] pageMultiplier;
    public int[] pageUnlockRandomPrice;
    public int[] pageUnlockMinLevelID;

    public Text pageLabelTxt;
    public Text pageUnlockRandomButtonTxt;
    public Text pageUnlockRandomShadowButtonTxt;
    public Text pageUnlockRandomButtonLabelTxt;
    public Text pageMultiplierTxt;

    public Image pageUnlockRandomCoinImage;

    int currentMultiplier;
    int currentUnlockRandomPrice;

    public GameObject unlockRandomButtonObject;

    public AnimationCurve lotteryTimes;

    public GuiRectAnim[] lockedShopScreenRectAnim;
    public GuiImageAnim lockedShopScreenImageAnim;
    public Text lockedShopScreenTxt;

    /// <summary>
    /// minLevelID is zero-based and shown plus one, so 4 displays "REACH LEVEL 5".
    /// </summary>
    void LockShopPage(int minLevelID)
    {
        lockedShopScreenTxt.text = "REACH LEVEL " + (minLevelID + 1) + "\nTO UNLOCK";

        for(int i=0;i<lockedShopScreenRectAnim.Length;i++)
        lockedShopScreenRectAnim[i].Show();

        lockedShopScreenImageAnim.Show();
    }

    /// <summary>
    /// Start and Hide pass true so the overlay is gone at once instead of animating out while the
    /// shop is off screen.
    /// </summary>
    void DisableLockOfShopPage(bool immediately=false)
    {
        if (immediately)
        {
            for (int i = 0; i < lockedShopScreenRectAnim.Length; i++)
                lockedShopScreenRectAnim[i].HideImmediately();

            lockedShopScreenImageAnim.HideImmediately();
        }
        else
        {
            for (int i = 0; i < lockedShopScreenRectAnim.Length; i++)
                lockedShopScreenRectAnim[i].Hide();

            lockedShopScreenImageAnim.Hide();
        }
    }

    /// <summary>
    /// Sum of the child counts of every direct child of sliderTrans; it sizes all per-item arrays.
    /// </summary>
    int shopItemsCount = 0;//real count of items

    bool initialized = false;

    float[] pageFactors;

    /// <summary>
    /// Leaves the component disabled so Update only runs while the shop is open; Show enables it
    /// again.
    /// </summary>
    void Start()
    {
        if (!initialized)
            Init();

        DisableLockOfShopPage(true);

        this.enabled = false;
    }

    public int maxItemID=0;

    void Init()
    {
        initialized = true;

        buyRandomButtonScaleAnim = buyRandomButton.GetComponent<ScaleAnim>();

        pageFactors = new float[sliderTransPoss.Length];
        // With 4 stops the factors are 0, 1/3, 2/3 and 1, matching what GetClosesPageLerpFactorPos
        // returns.
        float defaultFactorValue = 1.0f / (sliderTransPoss.Length - 1);
        for (int i = 0; i < pageFactors.Length; i++)
            pageFactors[i] = i * defaultFactorValue;

        for (int i = 0; i < sliderTrans.childCount; i++)
            shopItemsCount += sliderTrans.GetChild(i).childCount;

        sliderImages = new Image[shopItemsCount];
        sliderImageeSelections = new Image[shopItemsCount];
        shopSwitches = new GuiSwitch[shopItemsCount];

        // The per-item arrays are sized by shopItemsCount, so sliderItemsInOrderID must not be
        // longer than that count.
        for (int i = 0; i < sliderItemsInOrderID.Length; i++)
        {
            shopSwitches[i] = sliderItemsInOrderID[i].GetComponentInChildren<GuiSwitch>();
            sliderImages[i] = sliderItemsInOrderID[i].Find("Item").GetComponent<Image>();
            sliderImageeSelections[i] = sliderItemsInOrderID[i].Find("Bg").GetComponent<Image>();
            sliderImages[i].sprite = shopItemSprites[i];
        }

        for (int i = 0; i < shopSwitches.Length; i++)
        {
			if (shopSwitches[i] != null)
			{
                // With no saved "sis" value, item 0 starts switched on and every other item starts
                // off.
                int defautlSwitchValue = 0;//default value saying if switch enabled or not
                if (i == 0)
                    defautlSwitchValue = 1;

                if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("sis" + i, defautlSwitchValue) == 1)
                {
                    shopSwitches[i].Enable();
                }
                else
                {
                    shopSwitches[i].Disable();
                }

                // Locked items hide their switch; Unlock turns the switch on again.
                if (!IsUnlocked(i))
                {
                    shopSwitches[i].gameObject.SetActive(false);
                }
			}
		}

        // Every item starts black; UpdateUnlockedItems later turns the unlocked ones white.
        for (int i = 0; i < shopItemsCount; i++)
            MarkImageOnSliderAsLocked(i);
    }

    /// <summary>
    /// UpdateUnlockedItems runs first because it builds unlockedCarIDsMask, which UpdatePageMarker
    /// reads. boardToBack is captured before ShowBoard changes the current board.
    /// </summary>
    public void Show()
	{
        UpdateUnlockedItems();
        UpdatePageMarker();

        this.enabled = true;

        boardToBack = BoardManager.Instance.CurrentBoard;

		BoardManager.Instance.ShowBoard (BoardManager.Board.shop);
	}

    BoardManager.Board boardToBack;

	/// <summary>
	/// Returns to the board that was current when Show ran, and re-shows the result screen's hide
	/// button when that board was the result screen.
	/// </summary>
	void Hide()
	{
        DisableLockOfShopPage(true);
        lastShopPage = ShopPage.none;

        this.enabled = false;

        CarsCannon.Instance.SetRandomCarBodys();

        BoardManager.Instance.ShowBoard(boardToBack);

        if (boardToBack == BoardManager.Board.resultScreen)
            ResultScreenController.Instance.resultScreenAnim.hideResultScreenButton.Show();
    }

	public void MarkImageOnSliderAsUnlocked(int itemID){
		
		sliderImages[itemID].color=Color.white;
		sliderImageeSelections [itemID].color = enabledFieldColor;
    }

    void MarkImageOnSliderAsLocked(int itemID)
    {
        sliderImages[itemID].color = Color.black;
        sliderImageeSelections[itemID].color = disabledFieldColor;
    }

    public void SetBall(int carID){
	}

	/// <summary>
	/// Item 0 counts as unlocked whatever the prefs hold.
	/// </summary>
	public bool IsUnlocked(int carID)
	{
        if (carID == 0)
            return true;

        return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("c" + carID, 0) == 1;
	}

	/// <summary>
	/// Saves the unlock and also turns the item's switch on and persists it, so a newly unlocked
	/// car starts enabled.
	/// </summary>
	public void Unlock(int carID)
	{
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("c" + carID, 1);

        if (shopSwitches[carID] != null)
        {
            shopSwitches[carID].gameObject.SetActive(true);
            shopSwitches[carID].Enable();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("sis" + carID, 1);
        }

        UpdateUnlockedItems();
    }

    /// <summary>
    /// Toggles the item's switch and persists the new state. The delayed check then makes sure the
    /// player cannot end up with every car switched off.
    /// </summary>
    public void Button_ItemOnSlider(int itemID)
	{
        if (blockShopButtons)//if we are buying new car from shop...
            return;

        if (!IsUnlocked(itemID))
            return;

        shopSwitches[itemID].Switch();

        if (shopSwitches[itemID].switchEnabled)
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("sis" + itemID, 1);
        else
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("sis" + itemID, 0);

        StartCoroutine(CheckIfAnyCarIsEnabled(itemID));
    }

    /// <summary>
    /// Waits 0.2 s in real time, so it also runs while timeScale is 0. If no switch is on, it
    /// switches back on the car that was just toggled.
    /// </summary>
    IEnumerator CheckIfAnyCarIsEnabled(int lastEnabledCarID)
    {
        yield return new WaitForSecondsRealtime(0.2f);

        bool atLeastOneCarIsEnabled = false;
        for(int i=0;i<shopSwitches.Length;i++)
        {
            if(shopSwitches[i].switchEnabled)
            {
                atLeastOneCarIsEnabled = true;
                break;
            }
        }

        if(!atLeastOneCarIsEnabled)
        {
            shopSwitches[lastEnabledCarID].Enable();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("sis" + lastEnabledCarID, 1);
        }
    }

    public void ButtonSliderBack()
    {
        if (blockShopButtons)//if we are buying new car from shop...
            return;
        Hide();
    }

    /// <summary>
    /// Checks the price before the block flag. LotteryRandomCor clears blockShopButtons and shows
    /// the controls again when it finishes.
    /// </summary>
    public void ButtonBuyRandom()
    {
        if (CurrencyManager.Instance.coinsValue < pageUnlockRandomPrice[(int)currentShopPage])
            return;

        if (blockShopButtons)//if we are buying new car from shop...
            return;

        blockShopButtons = true;

        CurrencyManager.Instance.SpendCoint(pageUnlockRandomPrice[(int)currentShopPage]);

		BoardManager.Instance.HideControlls ();

		StartCoroutine(LotteryRandomCor());
    }

    /// <summary>
    /// blockShopButtons stays set until AddCoinsForVideo or VideoAdFailedOrCancel clears it.
    /// </summary>
    public void ButtonWatchAd()
    {
        if (blockShopButtons)//if we are buying new car from shop...
            return;

        blockShopButtons = true;

        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addCoins);
    }

    /// <summary>
    /// With more than one locked car on the page, it blinks 20 to 29 times over random locked IDs,
    /// with no ID shown twice in a row; the last ID is the winner. Otherwise it picks a locked ID
    /// directly. The winner then flashes three times, gets unlocked, and the markers are refreshed.
    /// </summary>
    IEnumerator LotteryRandomCor()
    {
        int lotteryBlinks = Random.Range(20, 30);

        int carIDToUnlock = -1;

        int prevIndex = 0;

        if (GetLockedCarsOnCurrentPage() > 1)
        {
            int[] values = GetLockedRandomCarIDTab(lotteryBlinks);

            carIDToUnlock = values[values.Length - 1];

            float _ballPitch = 1f;

            // Starting at -1 means the first blink has no earlier item to reset.
            prevIndex = -1;
            for (int i = 0; i < lotteryBlinks; i++)
            {
                if (prevIndex > -1)
                {
                    sliderImageeSelections[prevIndex].color = disabledFieldColor;
                    sliderImages[prevIndex].color = Color.black;
                }

                sliderImageeSelections[values[i]].color = lotteryBlinkFieldColor;
                sliderImages[values[i]].color = lotteryBlinkItemColor;

                prevIndex = values[i];

                FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.lotteryBlink, 1, _ballPitch);
                // Pitch rises 0.05 per blink, so 25 blinks end at 1 + 0.05 × 24 = 2.2.
                _ballPitch += 0.05f;

                // The curve is sampled from 0 to 1 across the blinks; lotteryBlinks is at least
                // 20, so the divisor is never zero.
                yield return new WaitForSecondsRealtime(lotteryTimes.Evaluate(i / (float)(lotteryBlinks - 1)));
            }

            // Only the winner's field is reset here; its image keeps the blink color until
            // UpdateUnlockedItems turns it white.
            sliderImageeSelections[carIDToUnlock].color = disabledFieldColor;
        }
        else
            carIDToUnlock = GetLockedRandomCarIDOnCurrentPage();


        // Three flashes of about 33 ms each, played at pitch 6.
        for (int i = 0; i < 3; i++)
        {
            sliderImageeSelections[carIDToUnlock].color = lotteryBlinkFieldColor;
            yield return new WaitForSecondsRealtime(0.033f);
            sliderImageeSelections[carIDToUnlock].color = disabledFieldColor;
            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.lotteryBlink, 1, 6);
            yield return new WaitForSecondsRealtime(0.033f);
        }

        Unlock(carIDToUnlock);

        UpdateUnlockedItems();

        // Refreshes affordability for the new coin balance and hides the buy button once the page
        // has no locked items left.
        UpdatePageMarker();

        yield return new WaitForSecondsRealtime(0.1f);

        BoardManager.Instance.ShowControlls();

        blockShopButtons = false;
    }

    public bool blockShopButtons = false;

    float currentLerpFactor = 0;
    float mousePosStartX;
    float mousePosLastX;
    bool snapToPage;
    float currentLerpFactorSnapPos;

    /// <summary>
    /// While dragging, the factor moves by pixel delta × sliderMoveFactor; at the default 0.1 a
    /// 5-pixel drag adds 0.5. The factor itself is not clamped, but Vector3.Lerp clamps t, so the
    /// slider stops at its end stops.
    /// </summary>
    void Update()
    {
        if (blockShopButtons)//if we are buying new car from shop...
            return;

        if (Input.GetMouseButtonDown(0))
        {
            mousePosStartX = Input.mousePosition.x;
            mousePosLastX = mousePosStartX;
            snapToPage = false;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // GetPageIndex picks the nearest page factor, so a factor dragged past either end
            // still maps to the end page. The snap target comes from the clamped slider position,
            // so the factor then eases back into range.
            UpdatePageMarker();
            currentLerpFactorSnapPos = GetClosesPageLerpFactorPos(sliderTrans.localPosition);
            snapToPage = true;
        }
        else if (Input.GetMouseButton(0))
        {
            currentLerpFactor += (Input.mousePosition.x - mousePosLastX) * sliderMoveFactor;
            mousePosLastX = Input.mousePosition.x;
        }


        if (snapToPage)
        {
            // Eases toward the snap target at a rate of snapSpeed per unscaled second.
            currentLerpFactor = Mathf.Lerp(currentLerpFactor, currentLerpFactorSnapPos, snapSpeed * Time.unscaledDeltaTime);
        }

        sliderTrans.localPosition = Vector3.Lerp(sliderTransPoss[0], sliderTransPoss[sliderTransPoss.Length - 1], currentLerpFactor);

        // This sits after the blockShopButtons return, so Escape does nothing during a purchase.
        if (Input.GetKeyDown(KeyCode.Escape) && BoardManager.Instance.CurrentBoardIs(BoardManager.Board.shop))
        {
            Hide();
        }
    }

    /// <summary>
    /// Returns the slider stop nearest to pos.
    /// </summary>
    Vector3 GetClosesPagePos(Vector3 pos)
    {
        float minDist = float.MaxValue;
        int minDistID = -1;

        for (int i = 0; i < sliderTransPoss.Length; i++)
        {
            float dist = Vector3.Distance(pos, sliderTransPoss[i]);

            if (dist < minDist)
            {
                minDist = dist;
                minDistID = i;
            }
        }

        return sliderTransPoss[minDistID];
    }

    /// <summary>
    /// The nearest stop, given as a lerp factor: with 3 stops and index 2 nearest, it returns 1.0.
    /// On a tie the lower index wins because the test is strict.
    /// </summary>
    float GetClosesPageLerpFactorPos(Vector3 pos)
    {
        float minDist = float.MaxValue;
        int minDistID = -1;

        for (int i = 0; i < sliderTransPoss.Length; i++)
        {
            float dist = Vector3.Distance(pos, sliderTransPoss[i]);

            if (dist < minDist)
            {
                minDist = dist;
                minDistID = i;
            }
        }

        return minDistID / (float)(sliderTransPoss.Length - 1);
    }

    /// <summary>
    /// Picks the page whose factor is nearest. With 4 stops, 0.4 is 0.4, 0.067, 0.267 and 0.6 away,
    /// so page 1 (RARE) is chosen.
    /// </summary>
    int GetPageIndex(float lerpFactor)
    {
        float minDist = float.MaxValue;
        int minDistID = -1;

        for (int i = 0; i < pageFactors.Length; i++)
        {
            float dist = Mathf.Abs(lerpFactor - pageFactors[i]);

            if (dist < minDist)
            {
                minDist = dist;
                minDistID = i;
            }
        }

        return minDistID;
    }

    /// <summary>
    /// Built once at shopItemsCount length; the code here only ever sets entries to true.
    /// </summary>
    bool[] unlockedCarIDsMask;

    /// <summary>
    /// counter counts unlocked items, and the total comes from the sprite count, giving labels such
    /// as "3/12". Init runs first if it has not yet run.
    /// </summary>
    public void UpdateUnlockedItems()
    {
        if(!initialized)
        {
            Init();
        }

        if(unlockedCarIDsMask == null)
            unlockedCarIDsMask = new bool[shopItemsCount];

        int counter = 0;

        for (int i=0;i< unlockedCarIDsMask.Length; i++)
        {
            if(IsUnlocked(i))
            {
                if (i < shopItemsCount)
                {
                    MarkImageOnSliderAsUnlocked(i);
                    counter++;
                }

                unlockedCarIDsMask[i] = true;
            }
        }

        string text = counter + "/" + shopItemSprites.Length;
        for (int i = 0; i < shopButtonTexts.Length; i++)
        {
            shopButtonTexts[i].text = text;
        }
    }

    /// <summary>
    /// Returns the price of the lowest-ID locked car. It returns int.MaxValue when all cars are
    /// unlocked or that price is 0, so a coin comparison against it never triggers.
    /// </summary>
    public int GetCoinValueTriggerToOpenShop()//autoshop...
    {
        if(unlockedCarIDsMask == null)
        {
            UpdateUnlockedItems();
        }

        for(int i=0;i< unlockedCarIDsMask.Length; i++)
        {
            if(!unlockedCarIDsMask[i])
            {
                if (carsPrices[i] == 0)
                    return int.MaxValue;

                return carsPrices[i];
            }
        }

        return int.MaxValue;
    }

    public int UnlockedNewItem()
    {
        return -1;
    }

    /// <summary>
    /// Adds 300 coins and refreshes the marker so the buy button reflects the new balance.
    /// </summary>
    public void AddCoinsForVideo()
    {
    	blockShopButtons = false;

        CurrencyManager.Instance.AddCoin(300);

        UpdatePageMarker();
    }

    /// <summary>
    /// Clears the purchase block and shows the shop board again.
    /// </summary>
    public void VideoAdFailedOrCancel()
    {
        blockShopButtons = false;
        BoardManager.Instance.ShowBoard(BoardManager.Board.shop);
    }

    /// <summary>
    /// The page comes from the current slider factor. A page unlocks when currentLevelID is at
    /// least its minimum; for example, minimum 4 at level 3 shows "REACH LEVEL 5".
    /// </summary>
    void UpdatePageMarker()
    {
        currentShopPage = (ShopPage)GetPageIndex(currentLerpFactor);//indexes are the same as pageindex...

        if(lastShopPage!= currentShopPage)
        {
            lastShopPage = currentShopPage;

            if (LevelManager.currentLevelID >= pageUnlockMinLevelID[(int)currentShopPage])
            {
                DisableLockOfShopPage();
            }
            else
            {
                LockShopPage(pageUnlockMinLevelID[(int)currentShopPage]);
            }
        }


        //disable and enable correct markers...
        for (int i = 0; i < pageIndicators.Length; i++)
            pageIndicators[i].SetActive(i == ((int)currentShopPage));

        //Check if we should block unlock for money button
        currentMultiplier = pageMultiplier[(int)currentShopPage];
        currentUnlockRandomPrice = pageUnlockRandomPrice[(int)currentShopPage];

        // Shows the enum name, for example "RARE".
        pageLabelTxt.text = currentShopPage.ToString();
        pageMultiplierTxt.text = "MULTIPLIER X" + currentMultiplier;
       

        pageUnlockRandomButtonTxt.text = currentUnlockRandomPrice.ToString();
        pageUnlockRandomShadowButtonTxt.text = pageUnlockRandomButtonTxt.text;


        // True means the player can afford it, which enables the button.
        bool enableButtonUnlock =  currentUnlockRandomPrice <= CurrencyManager.Instance.coinsValue;

        buyRandomButton.interactable =enableButtonUnlock;
        pageUnlockRandomButtonTxt.enabled = enableButtonUnlock;
        pageUnlockRandomButtonLabelTxt.enabled = enableButtonUnlock;
        

        if (enableButtonUnlock)
        {
            pageUnlockRandomCoinImage.color = Color.white;
            buyRandomButtonScaleAnim.Enable();
            buyRandomButtonShine.SetActive(true);
            videoForCoinsButtonShine.SetActive(false);
        }
        else
        {
            // When the player cannot afford the price, the coin fades to 40% alpha and the shine
            // moves from the buy button to the video-for-coins button.
            pageUnlockRandomCoinImage.color = new Color(1,1,1,0.4f);
            buyRandomButtonScaleAnim.Disable();
            buyRandomButtonShine.SetActive(false);
            videoForCoinsButtonShine.SetActive(true);
        }

       // GetLockedCarsOnCurrentPage counts only the first three pages, so the SPECIAL page always
       // hides this button.
       unlockRandomButtonObject.SetActive(GetLockedCarsOnCurrentPage()>0);
    }

    public Sprite GetItemSprite(int itemID)
    {
        return shopItemSprites[itemID];
    }

    /// <summary>
    /// Draws random IDs until one is unlocked and, when onlyEnabled is set, also switched on. Item
    /// 0 is always unlocked and CheckIfAnyCarIsEnabled keeps one switch on. After 10001 draws it
    /// falls back to 0.
    /// </summary>
    public int GetUnlockedRandomCarID(bool onlyEnabled=true)
    {
        if (unlockedCarIDsMask == null)
            UpdateUnlockedItems();

        int r = 0;

        int counter = 0;
        do
        {
            if (counter++ > 10000)
            {
                Debug.LogError("[DoGo] wd wxp");
                r = 0;
                break;
            }
            r = Random.Range(0, shopItemsCount);
        } while (!unlockedCarIDsMask[r] || (onlyEnabled && shopSwitches[r].switchEnabled == false));

        return r;
    }

    /// <summary>
    /// Draws IDs within the current page's range until one is not marked unlocked. LotteryRandomCor
    /// only calls this after checking the page's locked count.
    /// </summary>
    int GetLockedRandomCarIDOnCurrentPage()
    {
        int r = 0;

        int counter = 0;
        do
        {
            if (counter++ > 100000)
            {
                Debug.LogError("[DoGo] wd wxp");
                break;
            }
            r = Random.Range(pageMinID[(int)currentShopPage], pageMaxID[(int)currentShopPage]);
        } while ((unlockedCarIDsMask[r]));

        return r;
    }

    /// <summary>
    /// Each entry differs only from the entry before it, so a sequence such as 5, 7, 5 is possible.
    /// </summary>
    public int[] GetLockedRandomCarIDTab(int length)
    {
        int[] values = new int[length];

        for (int i = 0; i < length; i++)
        {
            int counter = 0;
            do
            {
                if (counter++ > 100000)
                {
                    Debug.LogError("[DoGo] wd wxp");
                    break;
                }
                values[i] = GetLockedRandomCarIDOnCurrentPage();

            } while (i > 0 && values[i] == values[i - 1]);
        }

        return values;
    }

    /// <summary>
    /// Counts locked IDs on COMMON, RARE and LEGENDARY only; SPECIAL and none give 0.
    /// </summary>
    int GetLockedCarsOnCurrentPage()
    {
        int count = 0;

        switch (currentShopPage)
        {
            case ShopPage.COMMON:
            case ShopPage.RARE:
            case ShopPage.LEGENDARY:
                for (int i = pageMinID[(int)currentShopPage]; i < pageMaxID[(int)currentShopPage]; i++)
                {
                    if (!unlockedCarIDsMask[i])
                    {
                        count++;
                    }
                }
                break;
        }

        return count;
    }
}
