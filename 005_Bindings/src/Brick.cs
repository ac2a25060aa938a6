/*
 * Lets a brick marked as a bomb explode when E is pressed. The explosion pushes every rigidbody
 * found within radius of the brick, then deactivates the brick.
 */
using UnityEngine;

public class Brick : MonoBehaviour {

	public bool bomb;
	public float power = 20f;
	public float radius = 5f;
	public float upForce = 1f;

	private void Update() {
		if (Input.GetKeyDown(KeyCode.E)) {
			if (bomb) {
				Detonate();
			}
		}
	}

	public void MarkAsBomb() {
		GetComponent<Renderer>().material.color = Color.red;
		bomb = true;
	}

	private void Detonate() {
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
		foreach (Collider hit in colliders) {
			Rigidbody rb = hit.GetComponent<Rigidbody> ();
			if (rb != null) {
				// VelocityChange ignores mass, so every body in range gets the same push at the
				// same distance.
				rb.AddExplosionForce (power, explosionPos, radius, upForce, ForceMode.VelocityChange);
			}
		}
		gameObject.SetActive(false);
	}
}
