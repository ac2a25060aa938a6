/*
 * Runs a sequential daily reward track whose next-reward index is saved in ObscuredPrefs under
 * "dbri", with the last showing date saved under "dbr". TryToShowDailyBonus is the entry point. It
 * checks the current board, whether the track is finished and the first-level rule, lays out the
 * UI, then shows the bonus board at most once per local calendar day. ButtonGet grants the current
 * slot's coins and/or car, advances the index, and starts GetAnimCor. GetAnimCor reads index-1,
 * fades the helper image, restores the saved board and re-enables cannon input.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class DailyBonusManager : MonoBehaviour {

	/// <summary>
	/// Found with FindObjectOfType on first access and cached; if none exists, an error is logged
	/// and null is returned.
	/// </summary>
	private  static DailyBonusManager instance;
	public static DailyBonusManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance =  FindObjectOfType(typeof(DailyBonusManager)) as DailyBonusManager;
				if (instance == null){
					Debug.LogError("[GalmeLor] DailyBonusManager not found!");
				}
			}
			return instance;
		}
		
	}

	/// <summary>
	/// These arrays run parallel, one entry per reward slot, so each must be at least as long as
	/// rewards; a value of 0 or less in rewardCoinsValue or rewardUnlockCarIDValue means that slot
	/// grants nothing of that kind.
	/// </summary>
	public GameObject[] rewards;
	public GameObject[] checkTicks;
	public GameObject[] selections;
	public Image getAnimHelperImage;
	public int[] rewardCoinsValue;
	public int[] rewardUnlockCarIDValue;

	/// <summary>
	/// Counts slots already claimed, from 0 up to rewards.Length when the track is done; being
	/// persisted, progress survives restarts.
	/// </summary>
	private int dailyBonusRewardIndex 
	{
		get { return  ObscuredPrefs.GetInt("dbri", 0);}
		set {ObscuredPrefs.SetInt("dbri", value);}
	}

	/// <summary>
	/// Board that was visible before the bonus; GetAnimCor returns to it.
	/// </summary>
	private BoardManager.Board backBoard;
	[HideInInspector] public bool odebranoNagrode = false;
	private bool initialized;

	public void InitDailyBonus()
	{
		getAnimHelperImage.enabled = false;
		for(int r=0; r<rewards.Length; r++)
		{
			var txt = rewards[r].GetComponent<Text>();
			if (txt!=null)
				txt.text = rewardCoinsValue[r].ToString();
		}

		// Example with index 2: ticks show on slots 0 and 1, rewards show on slots 2 and up, and
		// only slot 2 is selected.
		for (int i=0; i<rewards.Length; i++)
		{
			checkTicks[i].SetActive(i < dailyBonusRewardIndex);
			rewards[i].SetActive(i >= dailyBonusRewardIndex);
			selections[i].SetActive(i==dailyBonusRewardIndex);
		}
	}

	private void ShowDailyBonus()
	{
		// Cleared on each showing so the new board accepts exactly one claim.
		blockButton = false;
		// Captured before ShowBoard replaces CurrentBoard.
		backBoard = BoardManager.Instance.CurrentBoard;
		BoardManager.Instance.ShowBoard(BoardManager.Board.dailyBonus);
	}

	private bool blockButton = false;
	public void ButtonGet()
	{
		// Blocks repeated taps from claiming several slots during the animation.
		if (blockButton)
			return;
		blockButton = true;

		BoardManager.Instance.HideControlls();

		FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.dailyBonusReward);

		// A slot may grant both coins and a car unlock.
		if (rewardCoinsValue[dailyBonusRewardIndex]>0)
			CurrencyManager.Instance.AddCoin(rewardCoinsValue[dailyBonusRewardIndex], false);
		if (rewardUnlockCarIDValue[dailyBonusRewardIndex]>0)
		{
			ShopManager.Instance.Unlock(rewardUnlockCarIDValue[dailyBonusRewardIndex]);
			CarsCannon.Instance.SetRandomCarBodys();
		}

		// Incremented and persisted before the animation, so GetAnimCor addresses the claimed slot
		// as index-1.
		dailyBonusRewardIndex++;
		StartCoroutine(GetAnimCor());
		odebranoNagrode = true;
	}

	private IEnumerator GetAnimCor()
	{
		// Realtime waits and unscaled delta let the animation run even when timeScale is 0.
		getAnimHelperImage.transform.position =  selections[dailyBonusRewardIndex-1].transform.position;
		Color c0 = getAnimHelperImage.color;
		Color c1 = c0;
		c0.a = 0f;
		c1.a = 1f;
		getAnimHelperImage.color = c1;
		getAnimHelperImage.enabled = true;

		checkTicks[dailyBonusRewardIndex-1].SetActive(true);
		rewards[dailyBonusRewardIndex-1].SetActive(false);
		selections[dailyBonusRewardIndex-1].SetActive(false);
		yield return new WaitForSecondsRealtime(0.1f);

		float factor = 0;
		float speed = 4f;
		do
		{
			// At speed 4 the fade from opaque to transparent takes about 0.25 s of real time.
			factor += Time.unscaledDeltaTime * speed;
			getAnimHelperImage.color = Color.Lerp(c1, c0, factor);
			yield return null;
		}
		while (factor<1f);

		getAnimHelperImage.enabled = false;

		yield return new WaitForSecondsRealtime(0.5f);

		BoardManager.Instance.ShowBoard(backBoard);
		yield return new WaitForSecondsRealtime(0.5f);

		// Cannon input comes back only after a further 0.5 s once the previous board is showing.
		CarsCannon.Instance.allowInput = true;
	}
				
	/// <summary>
	/// Returns true only when the board was actually shown.
	/// </summary>
	public bool TryToShowDailyBonus()
	{
		if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.rateMePopup))
			return false;
		if (dailyBonusRewardIndex >= rewards.Length)
			return false;

		// On the first level (ID 0), the bonus can appear only after a win.
		if (LevelManager.currentLevelID == 0 && !GameManager.Instance.gameWin)
			return false;

		if (!initialized)
			InitDailyBonus ();

		bool showDaily = false;

		// The stored string is compared exactly with today's; the "dbr" default never matches a
		// date, so the first check shows the board. The date is saved when the board is shown, not
		// when the reward is claimed.
		string prevChestOpenDateS = ObscuredPrefs.GetString("dbr", "dbr");
		// Uses local time formatted by the current culture.
		string today = DateTime.Now.Date.ToString();
		if (today != prevChestOpenDateS)
		{
			ObscuredPrefs.SetString("dbr", today);
			showDaily = true;
		}

		if (showDaily)
		{
			ShowDailyBonus();	
		}
		return showDaily;
	}
}
