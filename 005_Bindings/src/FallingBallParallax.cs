/*
 * Places the object along y between posY0 and posY1 by a factor, keeping its starting local x and
 * z.
 */
using UnityEngine;

public class FallingBallParallax : MonoBehaviour {
	public float posY0;
	public float posY1;

	private Transform trans;
	private Vector3 p0;
	private Vector3 p1;

	// Use this for initialization
	void Start () {
		trans = transform;
		p0 = trans.localPosition;
		p0.y = posY0;

		p1 = p0;
		p1.y = posY1;
	}

	public void SetFactor(float factor){
		trans.localPosition = Vector3.Lerp(p0, p1, factor);
	}

}
