using UnityEngine;

public class destroyMe : MonoBehaviour {

	public float deathtimer = 10.0f;
	private float timer;

	// Update is called once per frame
	void Update () {
		timer+=Time.deltaTime;
		// Counts only frames while enabled, scaled by time scale.
		if (timer >= deathtimer) {
			Destroy(gameObject);
		}
	}
}
