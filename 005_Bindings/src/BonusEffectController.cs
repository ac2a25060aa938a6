/*
 * Sweeps each child across the screen from x = -2000 to x = 2000, keeping its other local
 * coordinates. Start caches the children and their two end points, parks them on the left and
 * disables the component. Show resets progress and re-enables Update, which moves each child by
 * its own curve and switches itself off once progress passes 1.
 */
using UnityEngine;

public class BonusEffectController : MonoBehaviour {

	private static BonusEffectController instance;
	public static BonusEffectController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<BonusEffectController>();
			}
			return instance;
		}
	}
	private Transform[] childs;
	/// <summary>
	/// Needs at least one curve per child, matched by child index.
	/// </summary>
	public AnimationCurve[] anims;
	private Vector3[] posR;
	private Vector3[] posL;
	public float speed = 1f;

	private void Start() {
		childs = new Transform[transform.childCount];
		posR = new Vector3[transform.childCount];
		posL = new Vector3[transform.childCount];
		for (int i = 0; i < childs.Length; i++) {
			childs[i] = transform.GetChild(i);
			posR[i] = childs[i].localPosition;
			posL[i] = posR[i]; posR[i].x = 2000f; posL[i].x = -2000f;
			childs[i].localPosition = posL[i];
		}
		enabled = false;
	}

	private void Update() {
		// Unscaled time keeps the sweep running when Time.timeScale is 0. With speed 1 it takes
		// about one second, and at 2 about half a second.
		factor += Time.unscaledDeltaTime * speed;
		for (int i = 0; i < childs.Length; i++) {
			childs[i].transform.localPosition = Vector3.Lerp(posL[i], posR[i], anims[i].Evaluate(factor));
		}
		if (factor > 1f) {
			enabled = false;
		}
	}

	private float factor;
	public void Show() {
		factor = 0f;
		enabled = true;
	}
}
