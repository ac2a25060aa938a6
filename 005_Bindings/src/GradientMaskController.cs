/*
 * Fades a gradient dimmer sprite in and out. It does this by lerping the top and bottom shader
 * colours between the current colour settings and full transparency. Game events drive it: a
 * restart shows the dimmer, and a run start or a chunk-0 load hides it. A colour change replays
 * the fade toward the present state using the new colours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GradientMaskController : MonoBehaviour {
	
	public FallingBallColorManager colorManager;
	Material mat;
	SpriteRenderer rend;
	string colorTopName = "_ColorTop";
	string colorBottomName = "_ColorBot";
	/// <summary>
	/// The state the dimmer is in, or is fading toward. ShowDimmer and HideDimmer do nothing if it
	/// already matches.
	/// </summary>
	bool show = true;

	void Awake() {
		rend = GetComponent<SpriteRenderer>();
		// Reading .material gives this renderer its own material copy, so the colour changes do
		// not affect other users of the shared material.
		mat = rend.material;
		GameManager.Instance.OnGameWin += HandleLevelWin;
		GameManager.Instance.OnGameRun += HandleLevelRun;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		colorManager.OnColorChange += HandleColorChange;
		GameManager.Instance.OnGameRestart += HandleLevelRestart;
	}

	void OnDestroy() {
		// These null checks guard against a manager that has already been destroyed during
		// teardown.
		if(GameManager.Instance != null) {
			GameManager.Instance.OnGameWin -= HandleLevelWin;
			GameManager.Instance.OnGameRun -= HandleLevelRun;
			GameManager.Instance.OnGameRestart -= HandleLevelRestart;
		}
		if(LevelManager.Instance != null) {
			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
		}
		colorManager.OnColorChange -= HandleColorChange;
	}

	void HandleColorChange() {
		StopAllCoroutines();
		StartCoroutine(ShowHideCor(show));
	}

	void HandleLevelRun() {
		HideDimmer();
	}
	void HandleLevelWin() {
	}
	void HandleLevelRestart() {
		ShowDimmer();
	}
	void HandleLevelLoadIsDone() {
		if(LevelManager.Instance.StartOfNewLevelWithChunk0()) HideDimmer();
	}
	public void ShowDimmer() {
		if(show) return;
		StopAllCoroutines();
		StartCoroutine(ShowHideCor(true));
	}
	void HideDimmer() {
		if(!show) return;
		StopAllCoroutines();
		StartCoroutine(ShowHideCor(false));
	}
	IEnumerator ShowHideCor(bool showUp) {
		show = showUp;

		Color gradientUp0 = colorManager.CurrentColorSettings.gradientUp;
		Color gradientDown0 = colorManager.CurrentColorSettings.gradientDown;
		Color gradientUp1 = gradientUp0;
		Color gradientDown1 = gradientDown0;

		// When showing, the renderer is enabled first and fades up from alpha 0. When hiding, it
		// fades down to alpha 0 and is disabled afterwards.
		if(showUp) {
			gradientUp0.a = 0;
			gradientDown0.a = 0;
			rend.enabled = true;
		} else {
			gradientUp1.a = 0;
			gradientDown1.a = 0;
		}
		
		float factor = 0;
		float speed = 2f;
		do {
			// At speed 2 the fade takes about 0.5 s of unscaled time. Color.Lerp clamps, so
			// overshooting 1 is harmless.
			factor += Time.unscaledDeltaTime*speed;
			mat.SetColor(colorTopName, Color.Lerp(gradientUp0, gradientUp1, factor));
			mat.SetColor(colorBottomName, Color.Lerp(gradientDown0, gradientDown1, factor));
			yield return null;
		} while(factor < 1);

		if(!showUp) rend.enabled = false;
	}

}
