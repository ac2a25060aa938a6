using UnityEngine;

/// <summary>
/// Spins constantly at rotateVector degrees per second in local space.
/// </summary>
public class FallingBallRotate : MonoBehaviour {
	private Transform trans;

	public Vector3 rotateVector;

	private Transform target;
	
	// Use this for initialization
	void Start () {
		trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		trans.Rotate(rotateVector * Time.deltaTime);
	}
}
