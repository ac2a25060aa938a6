/*
 * Slides a shine child (child 0) from pos0 to pos1 again and again while the object is enabled. A
 * coroutine waits interval seconds and then raises factor from 0 past 1 at speed per second, and
 * Update places the child by factor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonShine : MonoBehaviour {

	public float interval = 2f;
	public float speed = 1.75f;
	public Vector3 pos0;
	public Vector3 pos1;
	private Transform trans;

	private void Awake() {
		trans = transform.GetChild(0);
	}

	private void OnEnable() {
		factor = 0f;
		// The coroutine is started by name so that StopCoroutine with the same name in OnDisable
		// can stop it.
		StartCoroutine("ShineCor");
	}

	private void OnDisable() {
		StopCoroutine("ShineCor");
		// With factor at 1 the shine rests at pos1 until the next enable.
		factor = 1f;
	}

	private IEnumerator ShineCor() {
		while (true) {
			yield return new WaitForSeconds(interval);
			factor = 0f;
			do {
				// At speed 1.75 a sweep takes about 0.57 seconds. Lerp clamps, so overshooting 1
				// leaves the child at pos1.
				factor += Time.deltaTime * speed;
				yield return null;
			} while (factor < 1f);
		}
	}

	private float factor;

	private void Update() {
		trans.localPosition = Vector3.Lerp(pos0, pos1, factor);
	}
}
