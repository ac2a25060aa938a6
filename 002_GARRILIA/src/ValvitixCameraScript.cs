/*
 * Keeps an orthographic camera sized to Screen.height / 2, so one world unit covers about one
 * pixel, and reacts when that size changes. For about 5 seconds after Awake it rechecks every 0.1
 * s. The static entry points recheck at once or after two end-of-frame waits, and they do nothing
 * without an instance. On a change it repositions icons after the frame and updates the
 * cross-promo object.
 */
using UnityEngine;
using System.Collections;

public class ValvitixCameraScript : MonoBehaviour {

	private static ValvitixCameraScript Instance;
	private Camera valvitixCamera;
	private GUIStyle labelStyle;

	void Awake() {
	
		Initialize();
	}

	private void Initialize() {
	
		// The last instance to wake becomes the target of the static calls.
		Instance = this;
		valvitixCamera = GetComponent<Camera>();
		StartCoroutine(RecalculateSizeRepeatCor());
	}

	public static void RecalculateCameraSizeNow() {
		if (Instance != null) { Instance.RecalculateSizeNow(); }
	}

	public static void RecalculateCameraSize() {
		if (Instance != null) { Instance.StartCoroutine(Instance.RecalculateSizeCoroutine()); }
	}

	private IEnumerator RecalculateSizeCoroutine() {
	
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		RecalculateSizeNow();
	}

	private IEnumerator RecalculateSizeRepeatCor() {
	
		for (int i = 0; i < 50; i++) {
			RecalculateSizeNow();
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void RecalculateSizeNow() {
	
		// This is integer division, so a height of 1081 gives 540.
		float newCamSize = UnityEngine.Screen.height / 2;
		
		if (valvitixCamera != null && newCamSize != valvitixCamera.orthographicSize) {
			if(GARRILIA.Utils.BBLogger.DEBUG) {
				GARRILIA.Utils.BBLogger.Info("Screen size changed. New camera size: " + newCamSize + " (was: " + valvitixCamera.orthographicSize + "). Time: " + Time.time, this);
			}
			valvitixCamera.orthographicSize = newCamSize;

			StartCoroutine(RepositionIconsCoroutine());

			if (PMCrossPromoObject.Instance != null) { PMCrossPromoObject.Instance.UpdateSize(); }
		}
	}
	
	private IEnumerator RepositionIconsCoroutine() {
		yield return new WaitForEndOfFrame();
		PMInteractiveIconsManager.RepositionIcons();
	}
}
