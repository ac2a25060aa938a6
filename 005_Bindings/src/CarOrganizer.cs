/*
 * Trigger that catches eligible cars and moves them to the next chunk. It sends each one through
 * Car.LerpToTransform with myChunk + 1, and it subscribes an empty handler to
 * GameManager.OnGameRun for as long as it exists.
 */
using UnityEngine;

public class CarOrganizer : MonoBehaviour {
	public int myChunk;
	private const int maxIndex = 9;
	private Transform trans;
	public Transform Trans {
		get {
			if (trans == null) {
				trans = transform;
			}
			return trans;
		}
	}

	private void Start() {
		GameManager.Instance.OnGameRun += HandleGameRun;
	}

	private void OnDestroy() {
		if (GameManager.Instance != null) {
			GameManager.Instance.OnGameRun -= HandleGameRun;
		}
	}

	private void HandleGameRun() {

	}

	private void OnTriggerEnter(Collider c) {
		Car car = c.GetComponent<Car>();
		if (car != null) {
			if (car.AbleToGetCoin()) {
				// The car moves to this object's transform and is then queued under the next chunk
				// id.
				car.LerpToTransform(Trans, myChunk + 1);
			}
		}
	}
}
