/*
 * Stores one car body's wheels, collider sizes, glow object and coin multiplier, and moves the
 * body between its car and disabledBodyParent. Init caches the original parent and local pose.
 * SetBody calls Init itself, since Unity does not run Awake on an inactive object. Enabling
 * restores the cached pose and turns off the glow.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarBody : MonoBehaviour {
	public Transform bodyTrans;
	public Transform[] wheelsTrans;
	public Vector2 colliderSize;

	public float capsuleColliderHeight;
	public float capsuleColliderRadius;
	public float capsuleColliderCenterZ;

	public GameObject glowObject;
	public int myCoinMultiplier;

	private Vector3 myStartLocalPos;
	private Quaternion myStartLocalRot;
	private Transform myStartParent;
	private Transform trans;

	public Transform disabledBodyParent;

	private bool initialized;
	public bool bodyEnabled;

	private void Awake() {
		if (!initialized) {
			Init();
		}
	}

	private void Init() {
		initialized = true;
		trans = transform;
		myStartParent = trans.parent;
		myStartLocalPos = trans.localPosition;
		myStartLocalRot = trans.localRotation;
	}

	public void SetBody(bool setEnabled) {
		if (!initialized) {
			Init();
		}
		// The original parent and pose are restored before activating, so a body reused after
		// being parked elsewhere lines up with its car again.
		if (setEnabled) {
			trans.parent = myStartParent;
			trans.localPosition = myStartLocalPos;
			trans.localRotation = myStartLocalRot;
			if (glowObject != null) {
				glowObject.SetActive(false);
			}
		} else {
			trans.parent = disabledBodyParent;
		}
		gameObject.SetActive(setEnabled);
		bodyEnabled = setEnabled;
	}
}
