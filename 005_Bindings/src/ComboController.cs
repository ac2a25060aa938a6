/*
 * Drives a combo indicator whose background color and scale are animated by coroutines, and holds
 * the current combo count as an ObscuredInt that ResetCombo sets to zero. The indicator starts
 * hidden, and AddCombo and ResetCombo log each call when showDebug is on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ComboController : MonoBehaviour {

    private static ComboController instance;
    public bool showDebug = false;

    public float speed = 2f;
	public Text comboTxt;
	public Image comboBg;
    public Transform comboParent;

	public float animScaleFactor = 1.1f;
	
	Vector3 scale0;
	Vector3 scale1;
	Vector3 scale2;

	Color color0;
	Color color1;
      
    public ObscuredInt currentCombo;

    private bool show = false;

    /// <summary>
    /// Looks up the scene instance on first use; logs an error and returns null if none exists.
    /// </summary>
    public static ComboController Instance {
      get {
        if (instance == null) {
          instance = FindObjectOfType(typeof(ComboController)) as ComboController;
          if (instance == null) 
            Debug.LogError("[GalmeLor] ComboController not found!"); 
        }
        return instance;
      }
    }//prop E

	void Start () {
		comboParent.gameObject.SetActive(false);
    }//met E

    private void HandleLevelLoadIsDone() {

    }

	private void HandleStartTransitionToAnotherChunk() {

	}

	private void HandleEndTransitionToAnotherChunk() {

	}

    public void AddCombo() {
        if (showDebug) {
            Debug.LogError("AddCombo");
        }
    }//met E

    public void ResetCombo() {
        if (showDebug) {
            Debug.LogError("ResetCombo");
        }
        currentCombo = 0;
    }//met E

	/// <summary>
	/// factor grows by deltaTime*speed each frame, so with speed 2 the fade-in takes about half a
	/// second; the do-while always runs at least one frame, and Lerp clamps any overshoot to the
	/// end values.
	/// </summary>
	IEnumerator ShowComboIndicator() {
        show = true;
        float factor = 0f;
		do {	
			factor += Time.deltaTime*speed;
            comboBg.color = Color.Lerp(color0, color1, factor);
			comboParent.localScale = Vector3.Lerp(scale0, scale1, factor);
			yield return null;
		} while (factor < 1f);
	}//met E

    IEnumerator HideComboIndicator() {
        show = false;
		float factor = 0f;

		do {
			factor += Time.deltaTime*speed;
			comboBg.color = Color.Lerp(color1, color0, factor);
			comboParent.localScale = Vector3.Lerp(scale1, scale0, factor);
			yield return null;
		} while (factor < 1f);
    }//met E

	/// <summary>
	/// A pulse from scale1 to scale2 and back, each half at four times speed, so about 0.125 s per
	/// half with speed 2.
	/// </summary>
	IEnumerator AddComboIndicator() {
		comboBg.color = color1;
		float factor = 0f;
		do {
			factor += Time.deltaTime*speed*4f;
			comboParent.localScale = Vector3.Lerp(scale1, scale2, factor);
			yield return null;
		} while (factor < 1f);
		factor = 0f;
		do {
			factor += Time.deltaTime*speed*4f;
			comboParent.localScale = Vector3.Lerp(scale2, scale1, factor);
			yield return null;
		} while (factor < 1f);
	}//met E
}//class E
