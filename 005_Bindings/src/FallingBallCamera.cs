/*
 * Drives a follow camera with a small state machine fed by LevelManager and GameManager events.
 * Each handler picks the target transform, the state, and whether position and rotation may move.
 * LateUpdate then eases the camera toward the target's offset pose for the current state. The
 * state indexes the deltaPos, deltaRot and stateSpeed arrays, so each array needs an entry per
 * State value in declaration order. A platform transition runs a coroutine that toggles SET_POS
 * and SET_ROT on a timer, and the win handler switches to an overhead view and win fog after a
 * short real-time delay.
 */
using UnityEngine;
using System.Collections;

public class FallingBallCamera : MonoBehaviour {

	public bool showDebug;

	public float speed = 4;
	public float transitCameraSpeedAcceleration = 4;
	public float transitCameraDelay = 1;
    public float winStartRotSpeed = 50;
    public float winRotSpeedDeceleration = 5;
    public float winRotSpeedMin = 5;

	private Transform trans;
	public Transform targetTrans;


	private float currentSpeed;

	public float fogStart;
	public float fogEnd;

	public Transform gradientParentTrans;
	public float fogStartGameWin;
	public float fogEndGameWin;

	/// <summary>
	/// When false, LateUpdate leaves the position where it is (SET_ROT does the same for rotation);
	/// the handlers and TransitionCor switch these to freeze or release the camera.
	/// </summary>
	public bool SET_POS = true;
	public bool SET_ROT = true;

	private Vector3 startPos;
	private float startSpeed;

	private Camera myCam;

	public enum State{
		mainMenu,
		gamePlay,
		gameOver,
		gameWin,
        transitToNextChunk
	}

	public State state;

	public Vector3 [] deltaPos;
	public Vector3 [] deltaRot;
	public float [] stateSpeed;
	private float transitCameraSpeed;
	private bool canShowDimmer;

	private Quaternion quaternionDelta;
	private float transitionSpeedMultiplier;
	private Transform transitionTargetTransform;

	public void SetMinPosY(float posY){

	}

	// Use this for initialization
	void Start () {
		myCam = GetComponent<Camera>();

		startSpeed = speed;
		trans = transform;
		// Cleared so LateUpdate does nothing until a level-load or transition event supplies a
		// target.
		targetTrans = null;

		startPos = trans.position;

		// Subscribing here needs both manager singletons to exist by the time Start runs;
		// OnDestroy removes the same handlers.
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
        LevelManager.Instance.OnLevelNextChunk += HandleLevelNextChunk;

		GameManager.Instance.OnGameOver += HandleGameOver;
		GameManager.Instance.OnGameWin += HandleGameWin;
		GameManager.Instance.OnGameRun += HandleLevelRun;
		GameManager.Instance.OnStartTransitToAnotherPlatform += HandleStartTransitionToAnotherPlatform;
		GameManager.Instance.OnEndTransitToAnotherPlatform += HandleEndTransitionToAnotherPlatform;

		currentSpeed = speed;

		quaternionDelta = Quaternion.Euler(new Vector3(-15, 0, 0));

		state = State.mainMenu;
	}

	void OnDestroy(){
		// Checks each manager first so teardown does not touch a missing instance.
		if(GameManager.Instance != null){
			GameManager.Instance.OnGameOver -= HandleGameOver;
			GameManager.Instance.OnGameWin -= HandleGameWin;
			GameManager.Instance.OnGameRun -= HandleLevelRun;
			GameManager.Instance.OnStartTransitToAnotherPlatform -= HandleStartTransitionToAnotherPlatform;
			GameManager.Instance.OnEndTransitToAnotherPlatform -= HandleEndTransitionToAnotherPlatform;
		}

		if(LevelManager.Instance != null){
			LevelManager.Instance.OnLevelLoadStarts -= HandleLevelLoadStarts;
			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
            LevelManager.Instance.OnLevelNextChunk -= HandleLevelNextChunk;
		}
	}

	void HandleStartTransitionToAnotherPlatform (){
		if(showDebug) Debug.LogError("Camera :: HandleStartTransitionToAnotherPlatform");
		// Prefers the upcoming target and falls back to the current one when none is set.
		if(CarsCannon.Instance.NextCameraTarget != null){
			targetTrans = CarsCannon.Instance.NextCameraTarget;
		}
        else{
        	targetTrans = CarsCannon.Instance.CurrentCameraTarget;
        }
        state = State.transitToNextChunk;
        // Seeds the transition speed from the transitToNextChunk entry; LateUpdate then raises it
        // by transitCameraSpeedAcceleration per real second while the transition lasts.
        transitCameraSpeed = stateSpeed[(int)state];
		// Stopping by name first restarts the timer from zero if a transition event arrives while
		// one is still running.
		StopCoroutine("TransitionCor");
		StartCoroutine("TransitionCor");
	}

	/// <summary>
	/// Holds the camera still for transitCameraDelay real seconds, lets it follow for six seconds,
	/// then freezes it again until a handler such as HandleLevelRun or HandleGameOver turns
	/// following back on; realtime waits keep this independent of Time.timeScale.
	/// </summary>
	private IEnumerator TransitionCor(){
		SET_POS = false;
		SET_ROT = false;

		yield return new WaitForSecondsRealtime(transitCameraDelay);

		SET_POS = true;
		SET_ROT = true;

		yield return new WaitForSecondsRealtime(6f);

		SET_POS = false;
		SET_ROT = false;
	}

	void HandleEndTransitionToAnotherPlatform (){
		if(showDebug) Debug.LogError("Camera :: HandleEndTransitionToAnotherPlatform");
		targetTrans = CarsCannon.Instance.CurrentCameraTarget;
		// With no current target the state stays transitToNextChunk.
		if(targetTrans != null)
			state = State.gamePlay;
	}

	void HandleLevelRun(){
		if(showDebug) Debug.LogError("Camera :: HandleLevelRun");
		canShowDimmer = true;
		state = State.gamePlay;
		Camera.main.backgroundColor = FallingBallColorManager.Instance.FogColorGameplay();
		RenderSettings.fogColor = FallingBallColorManager.Instance.FogColorGameplay();

		SET_POS = true;
		SET_ROT = true;
	}

	void HandleLevelLoadStarts(){
		if(showDebug) Debug.LogError("Camera :: HandleLevelLoadStarts");
		speed = startSpeed;
		// Clears the guard so the next level can trigger its win sequence.
		gameWin = false;
		RenderSettings.fogStartDistance = fogStart;
		RenderSettings.fogEndDistance = fogEnd;
	}

	void HandleLevelLoadIsDone(){
		if(showDebug) Debug.LogError("Camera :: HandleLevelLoadIsDone");
		targetTrans = CarsCannon.Instance.CurrentCameraTarget;
		state = State.mainMenu;
		Camera.main.backgroundColor = FallingBallColorManager.Instance.FogColorMainMenu();
		RenderSettings.fogColor = FallingBallColorManager.Instance.FogColorMainMenu();
		
		// Stops any pending transition so its final step cannot freeze the camera after the new
		// level is in place.
		StopCoroutine("TransitionCor");
		
		SET_POS = true;
		SET_ROT = true;
	}

	void HandleLevelNextChunk(){
		if(showDebug) Debug.LogError("Camera :: HandleLevelNextChunk");
	}

	void HandleGameOver(){
		if(showDebug) Debug.LogError("Camera :: HandleGameOver");
		state = State.gameOver;
		SET_POS = true;
		SET_ROT = true;
	}

	bool gameWin;
	void HandleGameWin(){
		if(showDebug) Debug.LogError("Camera :: HandleGameWin");
		// Ignores repeated win events until the next level load resets the flag.
		if(gameWin) return;
		gameWin = true;
		StartCoroutine(GameWinCor());
	}

    private Vector3 gameWinTargetPos;
    private IEnumerator GameWinCor(){
		yield return new WaitForSecondsRealtime(0.75f);
		gameWinTargetPos = CarsCannon.Instance.GetSceneCenterPos();
		// Aims the camera at the scene centre from a fixed height of 360.
		gameWinTargetPos.y = 360;
		RenderSettings.fogStartDistance = fogStartGameWin;
		RenderSettings.fogEndDistance = fogEndGameWin;
		CarsCannon.Instance.DisableRoadInForFirstPlatform();
		state = State.gameWin;
		// Keeps the current yaw and roll but pitches to 90 degrees, looking straight down.
		winRotEuler = trans.rotation.eulerAngles;
		winRotEuler.x = 90;
        // Random.Range(0,2) on ints yields 0 or 1, so the factor is -1 or +1; with
        // winStartRotSpeed 50 this gives -50 or 50, and winRotYDelta holds its sign.
        winRotY = winStartRotSpeed * (Random.Range(0,2)*2 - 1);
        winRotYDelta = Mathf.Sign(winRotY);
	}

    private Vector3 winRotEuler;
    private float winRotY;
    private float winRotYDelta;

	void LateUpdate(){
		if(state == State.gameWin){
            // Lerp by unscaledDeltaTime times speed closes a fraction of the remaining gap each
            // frame: at speed 4 and 0.016 s, about 6.4 percent; unscaled time keeps the camera
            // moving when timeScale is zero.
            trans.position = Vector3.Lerp(trans.position, gameWinTargetPos, Time.unscaledDeltaTime * stateSpeed[(int)state]);
			trans.rotation = Quaternion.Lerp(trans.rotation, Quaternion.Euler(winRotEuler), Time.unscaledDeltaTime * stateSpeed[(int)state]);
			return;
		}

		// Every other state needs a target; without one the camera stays put.
		if(targetTrans == null) return;

		if(SET_POS){
			if(GameManager.Instance.transitionToAnotherPlatform){
				// The offset is in the target's local space, so it turns with the target; during a
				// transition the growing transitCameraSpeed replaces the state's speed, so the
				// camera catches up faster the longer the transition runs.
				trans.position = Vector3.Lerp(trans.position, targetTrans.TransformPoint(deltaPos[(int)state]), Time.unscaledDeltaTime * transitCameraSpeed);
				transitCameraSpeed += transitCameraSpeedAcceleration * Time.unscaledDeltaTime;
			}
			else{
				trans.position = Vector3.Lerp(trans.position, targetTrans.TransformPoint(deltaPos[(int)state]), Time.unscaledDeltaTime * stateSpeed[(int)state]);
			}
		}

		if(SET_ROT){
			if(GameManager.Instance.transitionToAnotherPlatform){
				// The state's Euler offset is applied after the target's rotation, in the target's
				// frame.
				trans.rotation = Quaternion.Lerp(trans.rotation, targetTrans.rotation * Quaternion.Euler(deltaRot[(int)state]), Time.unscaledDeltaTime * transitCameraSpeed);
			}
			else{
				trans.rotation = Quaternion.Lerp(trans.rotation, targetTrans.rotation * Quaternion.Euler(deltaRot[(int)state]), Time.unscaledDeltaTime * stateSpeed[(int)state]);
			}
		}
	}
}
