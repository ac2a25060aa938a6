/*
 * Central game-state hub. It holds the running, over and win flags, the list of live FallingBall
 * objects and which of them is active, and it announces state changes through System.Action events
 * that other components subscribe to. GameOver and GameWin run once each until the flags are
 * cleared, which happens when LevelManager reports a finished load, or on reload or continue from
 * the continue popup. A run starts through LevelStartRun, called from a main-menu tap, from a
 * continue, or by LevelManager after a load. Level changes go through LevelManager after a loading
 * board is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : MonoBehaviour {

	public bool DELETE_PREFS = false;

	private static GameManager instance;
	/// <summary>
	/// Each event is raised only if a handler is attached, and always after the related flags have
	/// been updated.
	/// </summary>
	public System.Action OnGameOver;
	public System.Action OnGameWin;
	public System.Action OnGameRun;
	public System.Action OnGameRestart;
	public System.Action OnGameContinue;
	public System.Action OnStartTransitToAnotherPlatform;
	public System.Action OnEndTransitToAnotherPlatform;

	public bool gameIsRunning = false;
	public bool gameOver = false;
	public bool gameWin = false;
	public bool transitionToAnotherPlatform = false;
	public List<FallingBall> balls = new List<FallingBall>(); 
	/// <summary>
	/// The ball the game follows. UpdateCurrentActiveBall picks it again, and CurrentActiveBall
	/// falls back to the first ball when it is null.
	/// </summary>
	private FallingBall currentActiveBall = null;
	/// <summary>
	/// The position and ball of the last game over, stored so that ContinueLevelAfterGameOver can
	/// respawn that ball at that spot.
	/// </summary>
	private Vector3 gameOverPos;
	private FallingBall gameOverBall;
	public bool allowTapToDrive = false;
	/// <summary>
	/// The Time.time value after which Update picks the active ball again, which limits the search
	/// to once every 0.5 s.
	/// </summary>
	private float nextUpdateCurrentActiveBallTime = 0f;

	/// <summary>
	/// -1 means not yet computed. The formula can never give -1, because the ratio is at least 1,
	/// so the smallest result is -0.75.
	/// </summary>
	static float screenProportiesNormalizedFactor = -1f;
	public static float ScreenProportiesNormalizedFactor {
		get {
			if(screenProportiesNormalizedFactor == -1f) {
				int ww = Screen.width;
				int hh = Screen.height;
				// Swapping width and height gives the same landscape ratio whether the device is
				// in portrait or landscape.
				if (ww < hh) {
					int tmp = hh;
					hh = ww;
					ww = tmp;
				}
				// For 1920x1080 the ratio is 1.778, and 2.25*1.778-3 gives 1.0. For a 4:3 screen,
				// 2.25*1.333-3 gives 0. The value is cached after the first read.
				screenProportiesNormalizedFactor = 2.25f * ((float)ww / (float)hh) - 3f;
			}
			return screenProportiesNormalizedFactor;
		}	
	}

	void Awake(){
		// Resets time scaling on scene start, in case an earlier state left the game slowed or
		// paused.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
	}

	void Start() {
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
	}

	/// <summary>
	/// Lazy lookup cached on first use. It returns null if no GameManager exists in the loaded
	/// scenes.
	/// </summary>
	public static GameManager Instance { get {
		if(instance == null) {
			instance = GameObject.FindObjectOfType<GameManager>();
		}
		return instance;
	}}

	public void StartTransitToAnotherPlatform() {
		transitionToAnotherPlatform = true;
		if(OnStartTransitToAnotherPlatform != null) OnStartTransitToAnotherPlatform();
	}
	public void EndTransitToAnotherPlatform() {
		transitionToAnotherPlatform = false;
		if(OnEndTransitToAnotherPlatform != null) OnEndTransitToAnotherPlatform();
	}

	public void AddBall(FallingBall ball) {
		balls.Add(ball);
		// The first ball registered becomes the active one straight away.
		if(balls.Count == 1) currentActiveBall = ball;
	}
	public void RemoveBall(FallingBall ball) {
		balls.Remove(ball);
	}
	public FallingBall CurrentActiveBall { get {
		// A destroyed Unity object compares equal to null, so a removed active ball is replaced
		// here by the first listed ball.
		if(currentActiveBall == null && balls.Count > 0) currentActiveBall = balls[0];
		return currentActiveBall;
	}}

	public void PrepareStartWithOneBall() {
		if(balls.Count > 1) {
			// Walks backward down to index 1, so removing entries never shifts an index still to
			// be visited. Destroy is deferred to the end of the frame, so balls[i] is still valid
			// for RemoveBall.
			for(int i=balls.Count-1; i>0; --i) {
				Destroy(balls[i].gameObject);
				RemoveBall(balls[i]);
			}
		}
		// The one ball kept is returned to normal size if it was enlarged.
		if(balls.Count > 0 && balls[0].bigger) balls[0].Bigger(false);
	}

	public bool IsAnyBallInGame() {
		for(int i=0; i<balls.Count; ++i) {
			if(balls[i].IsInGame()) return true;
		}
		return false;
	}

	public bool IsLastBallInGame() {
		int n=0;
		for(int i=0; i<balls.Count; ++i) {
			if(balls[i].IsInGame()) ++n;
		}
		// True for exactly one ball in game. Zero or several balls in game give false.
		return n == 1; 
	}

	public void GameOver(Vector3 pos, FallingBall ball) {
		gameOverPos = pos;
		gameOverBall = ball;
		GameOver();
	}
	public void GameOver() {
		// Once either end state is set, later game-over calls do nothing until the flags are
		// cleared.
		if (gameWin || gameOver) {
			return;
		}
		gameIsRunning = false;
		gameOver = true;

		FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.loose);
		if(FallingBallSfxManager.Instance.vibrationEnabled)
            ParkIt.Vibration.PlayDefaultVibe();

		ContinueGameController.Instance.showCountDown = true;

		BoardManager.Instance.ShowBoard(BoardManager.Board.continueGamePopup);

		if(OnGameOver != null) OnGameOver();
	}

	public void GameWin() {
		if(gameWin || gameOver) return;
		gameIsRunning = false;
		gameWin = true;

		if(OnGameWin != null) OnGameWin();

		EventManager.Instance.TrackEvent(EventManager.Event.level_end);
	}

	public void LoadNextLevel() {
		// Stopping by name before starting again restarts the 0.75 s wait, rather than running two
		// loads when called twice.
		StopCoroutine("LoadNextLevelCor");
		StartCoroutine("LoadNextLevelCor");
	}

	IEnumerator LoadNextLevelCor() {
		float timeToHideBoard = .75f;
		BoardManager.Instance.ShowBoard(BoardManager.Board.loadingScreen);
		// Real-time wait, so the delay still passes if Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(timeToHideBoard);

		LevelManager.Instance.LoadNextLevel();
	}

	/// <summary>
	/// Subscribed in Start. It re-arms GameOver and GameWin once a new level scene has loaded.
	/// </summary>
	private void HandleLevelLoadIsDone() {
		gameOver = false;
		gameWin = false;
	}

	public void LevelStartRun() {
		// Coins, misses and the level_start event are reset only at chunk 0, so a continue in a
		// later chunk keeps the running totals.
		if(LevelManager.Instance.StartOfNewLevelWithChunk0()) {

			CurrencyManager.Instance.currentCoins = 0;
			

			CurrencyManager.Instance.currentMisses = 0;

			EventManager.Instance.TrackEvent(EventManager.Event.level_start);
		}

		gameIsRunning = true;
		Time.timeScale = 1;

		BoardManager.Instance.ShowBoard(BoardManager.Board.gameplay);

		if(OnGameRun != null) OnGameRun();
	}

	public void ReloadLevelAfterGameOver(float delay = 0) {
		
		// Only acts while the continue popup is the current board, so stray calls from other
		// screens are ignored.
		if(!BoardManager.Instance.CurrentBoardIs(BoardManager.Board.continueGamePopup)) return;
	
		StartCoroutine(ReloadLevelAfterGameOverCor(delay));
	}
	IEnumerator ReloadLevelAfterGameOverCor(float delay) {
		BoardManager.Instance.ShowBoard(BoardManager.Board.loadingScreen);
		yield return new WaitForSecondsRealtime(delay);
		gameOver = false;
		gameWin = false;
		LevelManager.Instance.ReloadLevel();

		if(OnGameRestart != null) OnGameRestart();
	}

	public void ContinueLevelAfterGameOver() {
		
		if(!BoardManager.Instance.CurrentBoardIs(BoardManager.Board.continueGamePopup)) return;
		
		gameOver = false;
		gameWin = false;

		// Respawns the ball that triggered the game over at its stored position before the run
		// starts again.
		if(gameOverBall != null) gameOverBall.ContinueGame(gameOverPos);

		if(OnGameContinue != null) OnGameContinue();

		LevelStartRun();
	}

	void Update () {

		if(allowTapToDrive) {
			if(Input.GetMouseButton(0) && BoardManager.Instance.CurrentBoardIs(BoardManager.Board.mainMenu)) {
				// Main-menu tap areas as fractions of screen height: between 30% and 48%; below
				// 20% (above 8% when a banner is shown); or between 20% and 30% when x is in the
				// left 70% of the width.
				if(Input.mousePosition.y < Screen.height*0.48f && Input.mousePosition.y > Screen.height*0.30f || 
					(Input.mousePosition.y < Screen.height*0.2f && 
					 (!BannerController.Instance.BannerIsShown || Input.mousePosition.y > Screen.height*0.08f)) ||
					(Input.mousePosition.y <= Screen.height*0.30f && Input.mousePosition.y >= Screen.height*0.2f && Input.mousePosition.x < Screen.width*0.7f)) {
					ButtonTapToPlay();								
				}
			}
		} else {
			if(!gameWin) {
				// While tap-to-drive is off and the level is not won, the active ball is chosen
				// again twice a second.
				if(nextUpdateCurrentActiveBallTime < Time.time) {
					nextUpdateCurrentActiveBallTime = Time.time + 0.5f;
					UpdateCurrentActiveBall();
				}
			}
		}
	}

	public void ButtonTapToPlay() {
		if(allowTapToDrive && BoardManager.Instance.CurrentBoardIs(BoardManager.Board.mainMenu)) {			
			// The run starts only when the first platform's szlaban glowGreen renderer is enabled.
			if(FindObjectOfType<ScenePrefabsManager>().levelPlatforms[0].szlaban.glowGreen.enabled) LevelStartRun();
		}
	}

	void UpdateCurrentActiveBall() {
		// With one ball or none, the current choice is kept as it is.
		if(balls.Count > 1) {
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			for(int i=0; i<balls.Count; ++i) {
				if(balls[i].IsInGame()) {
					float ballY = balls[i].trans.position.y;
					// In the bonus chunk the highest ball in game is followed. Otherwise the
					// lowest is followed.
					if(LevelManager.IsBonus()) {
						if(ballY > maxY) {
							maxY = ballY;
							currentActiveBall = balls[i];
						}
					} else {
						if(ballY < minY) {
							minY = ballY;
							currentActiveBall = balls[i];
						}
					}
				}
			}		
		}		
	}

	public void ButtonShowShop() {
		ShopManager.Instance.Show();
	}
	public void Button_NoAds() {
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.noAds);
	}

}
