/*
 * Loads the "Levels" scene additively and tracks level progress. The level index is stored in
 * ObscuredPrefs, and the chunk index is static. Each load raises events and drives the chunk
 * progress indicators. Loading runs in one coroutine, guarded by loadingLevel. After the scene is
 * ready it raises OnLevelLoadIsDone, then shows the menu or starts the run, then pops in the
 * current chunk indicator. NextChunk advances within a level and asks CarsCannon whether this ends
 * it. GameWin shows the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelManager : MonoBehaviour {

	static LevelManager instance = null;
	public System.Action OnLevelLoadIsDone;
	public System.Action OnLevelLoadStarts;
	public System.Action OnLevelUnload;
	public System.Action OnLevelNextChunk;
					
	public Text levelTxt;
	public Image levelStepsFill;
	public GameObject[] chunkIndicators;
	Transform[] chunkIndicatorsTrans;
	/// <summary>
	/// Full indicator scale, taken from the first indicator in Awake. Indicators grow from vZero to
	/// this scale.
	/// </summary>
	public Vector3 chunkIndicatorsTransScale1;
	public Transform fillTrans;
	public Vector3 vZero = Vector3.zero;
	public float[] levelStepsFillTriggers;
	public GameObject specialChunkIndicator;
	Transform specialChunkIndicatorTrans;
	public bool setLevelAtStart = false;
	public int editorLevelStart = 0; 

	private bool allowToLoadNextLevel = true;

	GameObject[] levels;
	/// <summary>
	/// Static, so it is shared and survives scene changes. It is 0 at the start of a level and is
	/// raised by NextChunk.
	/// </summary>
	public static int currentLevelChunkID = 0;
	bool isLevelLoaded = false;
	bool loadingLevel = false;
	/// <summary>
	/// While true, the next load waits for the player instead of calling LevelStartRun. It starts
	/// true and is cleared after one skipped start. ReloadLevel sets it again, whereas
	/// LoadNextLevel does not, so moving to the next level starts automatically.
	/// </summary>
	private bool dontStartLevelAutomatically = true;
	/// <summary>
	/// Skips showing the main menu board on the very first load only.
	/// </summary>
	private bool bypassFirst = true;
	
	public static LevelManager Instance { get {
			if(instance == null) {
					instance = GameObject.FindObjectOfType<LevelManager>();
			}
			return instance;
	}}

	void Awake () {
		chunkIndicatorsTrans = new Transform[chunkIndicators.Length];
		for(int i=0; i<chunkIndicatorsTrans.Length; ++i) {			
			chunkIndicatorsTrans[i] = chunkIndicators[i].transform;
		}
		// Needs at least one chunk indicator, or this index fails.
		chunkIndicatorsTransScale1 = chunkIndicatorsTrans[0].localScale;
		specialChunkIndicatorTrans = specialChunkIndicator.transform;

		LoadLevel(currentLevelID);

		GameManager.Instance.OnGameWin += HandleGameWin;

		 ResetChunkIndicators();
	}


	private void HandleGameWin() {
		
		StartCoroutine(GameWinCor());
	}

	private IEnumerator GameWinCor() {

		yield return new WaitForSecondsRealtime(0.1f);
		int newItem = ShopManager.Instance.UnlockedNewItem();
		// -1 from UnlockedNewItem means no new item. The result screen is shown either way.
		if(newItem != -1) ResultScreenController.Instance.InitNewItem(newItem);
		ResultScreenController.Instance.Show();

	}

 

	public void AllowToLoadNextLevel() {
		allowToLoadNextLevel = true;
		BoardManager.Instance.ShowBoard(BoardManager.Board.gameplay);
	}

	public static int currentLevelID { get {
		// Read from and written to ObscuredPrefs on every access, so the level survives restarts.
		// 0 is the default.
		return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("currentLevelID", 0);
	} set {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("currentLevelID", value);
	}}


	public void LoadNextLevel() {
		if(isLevelLoaded) {
			UnloadLoadedLevel();
		}

		LoadLevel(currentLevelID+1);

	}

	public void LoadLevel(int levelID) {
		// Calls made while a load is running are dropped entirely, so neither the level nor the
		// text changes.
		if(loadingLevel) return;

		// Stored IDs start at 0, so levelID 0 is shown as "Level 1".
		levelTxt.text = "Level " + (1+levelID);
		currentLevelID = levelID;

		currentLevelChunkID = 0;
		StartCoroutine(LoadLevelAdditive());
	}

	public bool StartOfNewLevelWithChunk0() {
		return currentLevelChunkID == 0;
	}

	IEnumerator LoadLevelAdditive() {

		if(loadingLevel) yield break;

		loadingLevel = true;

		if(currentLevelChunkID >= chunkIndicators.Length) BonusEffectController.Instance.Show();

		// Loading a fresh level re-enables the main-menu tap-to-play in GameManager.
		if(StartOfNewLevelWithChunk0()) GameManager.Instance.allowTapToDrive = true;

		AsyncOperation async = SceneManager.LoadSceneAsync("Levels", LoadSceneMode.Additive);

		if(OnLevelLoadStarts != null) OnLevelLoadStarts();
		
		while (!async.isDone) {
			yield return null;
		}

		// The short real-time waits give scene objects a moment to initialise before listeners
		// react and before memory is reclaimed.
		yield return new WaitForSecondsRealtime(0.1f);

		loadingLevel = false;

		// level is loaded
		isLevelLoaded = true;
		if(OnLevelLoadIsDone != null) OnLevelLoadIsDone();

		yield return new WaitForSecondsRealtime(0.1f);

		GC.Collect();
		Resources.UnloadUnusedAssets();

		yield return new WaitForSecondsRealtime(0.1f);

		// menu screen
		if(!bypassFirst) {
			BoardManager.Instance.ShowBoard(BoardManager.Board.mainMenu);			
		} else {
			bypassFirst = false;
		}

		if(StartOfNewLevelWithChunk0()) GameManager.Instance.PrepareStartWithOneBall();
		if(!dontStartLevelAutomatically) {
			GameManager.Instance.LevelStartRun();	
		} else {
			dontStartLevelAutomatically = false;
		}

		// levelStepsFillTriggers needs an entry for every chunk index that can be reached here.
		levelStepsFill.fillAmount = levelStepsFillTriggers[currentLevelChunkID];

		Transform transToScale;
		// Chunk indexes past the last regular indicator use the special indicator. For example,
		// with three indicators, chunk 3 pops the special one.
		if(currentLevelChunkID >= chunkIndicators.Length) {
			specialChunkIndicator.SetActive(true);	
			transToScale = specialChunkIndicatorTrans;	
		} else {
			chunkIndicators[currentLevelChunkID].SetActive(true);			
			transToScale = chunkIndicatorsTrans[currentLevelChunkID];
		}

		float factor = 0;
		float speed = 4f;
		// Speed 4 makes the pop-in take about 0.25 s of unscaled time. Vector3.Lerp clamps at 1.
		do {
			factor += Time.unscaledDeltaTime*speed;
			transToScale.localScale = Vector3.Lerp(vZero, chunkIndicatorsTransScale1, factor);
			yield return null;
		} while(factor < 1);
	}

	public void ResetChunkIndicators() {
		levelStepsFill.fillAmount = 0;
		for(int i=0; i<chunkIndicators.Length; ++i) {
			chunkIndicators[i].SetActive(false);
		}
		for(int i=0; i<chunkIndicatorsTrans.Length; ++i) {
			chunkIndicatorsTrans[i].localScale = vZero;
		}

		specialChunkIndicator.SetActive(false);
		specialChunkIndicatorTrans.localScale = vZero;
	}

	public void SetNextChunkIndicator() {
		// Does nothing at the last trigger, so the +1 lookup below stays in range.
		if(currentLevelChunkID >= levelStepsFillTriggers.Length-1) return;

		// Only animates the fill toward the next chunk's trigger. currentLevelChunkID itself is
		// unchanged.
		StartCoroutine(SetNextChunkIndicatorCor(levelStepsFillTriggers[currentLevelChunkID+1]));
	}



	IEnumerator SetNextChunkIndicatorCor(float f1) {

		float factor = 0;
		float speed = 4f;

		float f0 = levelStepsFill.fillAmount;

		do {
			factor += Time.unscaledDeltaTime*speed;
			levelStepsFill.fillAmount = Mathf.Lerp(f0, f1, factor);
			yield return null;
		} while(factor < 1);
	}

	public void UnloadLoadedLevel() {
		if(!isLevelLoaded) return;
		// The unload is started but not awaited. Listeners to OnLevelUnload run while it is still
		// in progress.
		SceneManager.UnloadSceneAsync("Levels");
		isLevelLoaded = false;
		GC.Collect();
		Resources.UnloadUnusedAssets();

		if(OnLevelUnload != null) OnLevelUnload();
	}

	public void ReloadLevel() {
		if(isLevelLoaded) {
			UnloadLoadedLevel();
		}

		// A reload after game over waits for the player instead of starting on its own, and clears
		// the chunk progress first.
		dontStartLevelAutomatically = true;
		ResetChunkIndicators();
		LoadLevel(currentLevelID);
	}

	public static bool IsBonus() {
		// Chunk 3 is the bonus chunk. GameManager follows the highest ball there instead of the
		// lowest.
		return currentLevelChunkID == 3;
	}

	public void NextChunk() {
		++currentLevelChunkID;
		
		// Indicators update only up to chunk 3. Past that, only the win check below runs.
		if(currentLevelChunkID < 4) StartCoroutine(UpdateChunkIndicatorsCor());

		// CarsCannon decides whether this chunk ends the level. If so, GameWin fires. Otherwise
		// OnLevelNextChunk tells listeners to continue.
		if(CarsCannon.Instance.LastChunk()) {
			GameManager.Instance.GameWin();
		} else {
			if(OnLevelNextChunk != null) OnLevelNextChunk();
		}
	}

	IEnumerator UpdateChunkIndicatorsCor() {

		levelStepsFill.fillAmount = levelStepsFillTriggers[currentLevelChunkID];				

		Transform transToScale;
		if(currentLevelChunkID >= chunkIndicators.Length) {
			specialChunkIndicator.SetActive(true);	
			transToScale = specialChunkIndicatorTrans;	
		} else {
			chunkIndicators[currentLevelChunkID].SetActive(true);			
			transToScale = chunkIndicatorsTrans[currentLevelChunkID];
		}

		float factor = 0;
		float speed = 4f;
		do {
			factor += Time.unscaledDeltaTime*speed;
			transToScale.localScale = Vector3.Lerp(vZero, chunkIndicatorsTransScale1, factor);
			yield return null;
		} while(factor < 1);
	}
}
