/*
 * Moves a single car through a state machine run from Update: drive forward, drift into a parking
 * place, turn and leave by an exit, or slide into a queue slot. Init must run once before
 * SetCarBody, which picks the visible body and sizes the collider and skidmark ids to it; Go then
 * starts the drive. On reaching its place the car snaps in, stops updating, sets waitForExit and
 * raises OnCarPark. A collision with an active train while driving forward ends the game. A
 * trigger can instead pull the car through a coroutine and hand it to CarsCannon's next queue.
 */
using System;
using System.Collections;
using UnityEngine;


public class Car : MonoBehaviour {

	/// <summary>
	/// Distance to the place at which forward driving turns into the parking approach.
	/// </summary>
	private float startRotateTrigger = 10f;
	private float startPositionTrigger = 5f;
	private float lerpSpeed = 6f;

	public float driftDistance = 4f;
	public float driftFactor = 20f;
	public float driftAngleR = 30f;
	public float driftAngleL = -30f;

	private Quaternion ident = Quaternion.Euler(0f, 0f, 0f);
	/// <summary>
	/// The body's base yaw is -90; drifting adds an 11 degree roll on x, one sign for each side.
	/// </summary>
	private Quaternion bodyR = Quaternion.Euler(11, -90f, 0f);
	private Quaternion bodyL = Quaternion.Euler(-11, -90f, 0f);
	private Quaternion bodyIdent = Quaternion.Euler(0f, -90f, 0f);

	public string stoplightMaterialName = "CarStoplight";
	public string carMaterialName = "CarBody";

	/// <summary>
	/// Reads the active body, so it is only valid after SetCarBody.
	/// </summary>
	public int CoinMultiplier {
		get {
			return enabledBody.myCoinMultiplier;
		}
	}

	/// <summary>
	/// Set by Go and cleared by Disable and GoToExit; lerpToSpawnPoint only returns to forward
	/// while it is true.
	/// </summary>
	public bool used;
	private Transform trans;
	private Transform placeTrans;
	private float speed;
	public Car.State state;
	private float currentLerpSpeed;
	private GameObject go;
	public bool debug;

	public bool waitForExit;

	#region Callbacks

	public Action<Car> OnCarPark;

	#endregion

	private int carID = -1;

	#region Wheels, skidmarks and stoplights

	public Transform[] wheels;
	public Transform[] skidmarksPoints;
	public Color stopLightOn;
	public Color stopLightOff;
	private Material myStopLightMaterial;
	public Transform body;
	public Transform carParent;
	public SpriteRenderer stopLightGlow;

	#endregion

	private CapsuleCollider carCollider;
	private CarBody[] carBodys;
	private Quaternion driftR;
	private Quaternion driftL;
	private bool bDriftR;
	private CarBody enabledBody;
	private Transform spawnPointTrans;

	/// <summary>
	/// Caches the components and bodies used by every other method. The first stoplight material
	/// found is taken from renderer.materials, which makes a per-renderer instance. Every later
	/// match, on any body, is replaced with that same instance, so a single color change lights all
	/// bodies at once.
	/// </summary>
	public void Init() {
		if (debug)
			Debug.LogError("Init");
		carCollider = GetComponent<CapsuleCollider>();
		driftR = Quaternion.Euler(0f, driftAngleR, 0f);
		driftL = Quaternion.Euler(0f, driftAngleL, 0f);

		trans = transform;
		go = gameObject;

		carBodys = new CarBody[body.childCount];
		for (int i = 0; i < carBodys.Length; i++) {
			carBodys[i] = body.GetChild(i).GetComponent<CarBody>();
			MeshRenderer renderer = carBodys[i].bodyTrans.GetComponent<MeshRenderer>();
			for (int j =0 ; j < renderer.sharedMaterials.Length; j++) {
				if (renderer.sharedMaterials[j].name.Contains(stoplightMaterialName)) {
					if (myStopLightMaterial == null) {
						myStopLightMaterial = renderer.materials[j];
					}	else {
						Material[] materials = renderer.materials;
						materials[j] = myStopLightMaterial;
						renderer.materials = materials;
					}
				}
			}
		}
		// Has no effect here, because no body is chosen yet and DisableStopLights returns while
		// enabledBody is null.
		DisableStopLights(true);
		DisableSkidmarks();
	}

	/// <summary>
	/// If bodyID matches no index, every body is disabled and enabledBody keeps its earlier value.
	/// </summary>
	public void SetCarBody(int bodyID) {
		carID = bodyID;
		for (int i = 0; i < carBodys.Length; i++) {
			carBodys[i].SetBody(i == bodyID);
			if (carBodys[i].bodyEnabled) {
				enabledBody = carBodys[i];
			}
		}

		skidmarksID = new int[enabledBody.wheelsTrans.Length];

		carCollider.center = new Vector3(0f, 0f, enabledBody.capsuleColliderCenterZ);
		carCollider.radius = enabledBody.capsuleColliderRadius;
		carCollider.height = enabledBody.capsuleColliderHeight;
	}

	/// <summary>
	/// Only the spawn point's rotation is copied; the position is left as it is. aimPlace is
	/// cleared, so the car drives straight until AimPlace is called.
	/// </summary>
	public void Go(Transform _spawnPointTrans, Transform _placeTrans, float _speed) {
		if (debug)
			Debug.LogError("Go ::: " + name);
		if (debug)
			Debug.LogError("GO ::: this.enabled = " + enabled + ", state = " + state);

		spawnPointTrans = _spawnPointTrans;
		placeTrans = _placeTrans;
		speed = _speed;
		currentLerpSpeed = lerpSpeed;
		aimPlace = false;

		used = true;
		trans.rotation = spawnPointTrans.rotation;
		state = Car.State.forward;
		DisableSkidmarks();
		DisableStopLights();
		carParent.localRotation = ident;
		body.localRotation = bodyIdent;

		carCollider.enabled = true;
		enabled = true;
		go.SetActive(true);
	}

	/// <summary>
	/// With forceReset false, the object stays visible but stops updating and loses its collider.
	/// </summary>
	public void Disable(bool forceReset = true) {
		if (forceReset) {
			go.SetActive(false);
		}
		DisableSkidmarks();
		DisableStopLights();
		enabled = false;
		used = false;
		waitForExit = false;
		carCollider.enabled = false;
	}

	private void Update() {
		switch (state) {
			case State.lerpToSpawnPoint :
				// Moves at a fixed 48 units per second.
				trans.position = Vector3.MoveTowards(trans.position, spawnPointTrans.position, Time.deltaTime * 48f);
				if (used && Vector3.Distance(trans.position, spawnPointTrans.position) < 0.1f) {
					state = State.forward;
				}
			break;

			case State.forward :
				trans.Translate(0f, 0f, speed * Time.deltaTime, Space.Self);
				if (Vector3.Distance(trans.position, placeTrans.position) < startRotateTrigger) {
					state = Car.State.lerpPositionAndRotationToParkingPlace;
					myStopLightMaterial.color = stopLightOn;
					EnableStopLights();
					EnableSkidmarks();
					// A positive dot between the car's right and the place's forward means the
					// place faces right relative to the car, so the drift goes right.
					bDriftR = Vector3.Dot(trans.right, placeTrans.forward) > 0f;
					FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.carDrift, UnityEngine.Random.Range(0.3f, 0.4f), 1f);
				} else if (aimPlace) {
					// Steers toward the place at up to 60 degrees per second.
					trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(placeTrans.position - trans.position), Time.deltaTime * 60f);
				}
			break;

			case State.lerpPositionAndRotationToParkingPlace :
				// Lerp by deltaTime * currentLerpSpeed is an exponential approach that starts at lerpSpeed
				// (6: at 60 fps about 10% of the remaining gap each frame) and speeds up as it goes.
				trans.rotation = Quaternion.Lerp(trans.rotation, placeTrans.rotation, Time.deltaTime * currentLerpSpeed);
				trans.position = Vector3.Lerp(trans.position, placeTrans.position, Time.deltaTime * currentLerpSpeed);
				// The rate grows by 8 per second: after 0.5 s it is 6 + 4 = 10.
				currentLerpSpeed += Time.deltaTime * 8f;
				// Beyond driftDistance the car leans into the drift. Within 0.03 it snaps and
				// finishes. In between, both rotations ease back to neutral, the parent at half
				// the rate.
				if (Vector3.Distance(trans.position, placeTrans.position) > driftDistance) {
					if (bDriftR) {
						carParent.localRotation = Quaternion.Lerp(carParent.localRotation, driftR, Time.deltaTime * driftFactor);
						body.localRotation = Quaternion.Lerp(body.localRotation, bodyR, Time.deltaTime * driftFactor);
					} else {
						carParent.localRotation = Quaternion.Lerp(carParent.localRotation, driftL, Time.deltaTime * driftFactor);
						body.localRotation = Quaternion.Lerp(body.localRotation, bodyL, Time.deltaTime * driftFactor);
					}
				} else if (Vector3.Distance(trans.position, placeTrans.position) < 0.03f) {
						if (debug)
						Debug.LogError("currentLerpSpeed = " + currentLerpSpeed);
					// The exact snap removes what is left of the exponential approach, which never
					// fully arrives.
					trans.position = placeTrans.position;
					trans.rotation = placeTrans.rotation;
					carParent.localRotation = ident;
					body.localRotation = bodyIdent;
					enabled = false;
					waitForExit = true;
					DisableSkidmarks();
					DisableStopLights();
					if (OnCarPark != null) {
						OnCarPark(this);
					}
				} else {
					carParent.localRotation = Quaternion.Lerp(carParent.localRotation, ident, Time.deltaTime * driftFactor * 0.5f);
					body.localRotation = Quaternion.Lerp(body.localRotation, bodyIdent, Time.deltaTime * driftFactor);
				}
			break;

			case State.lerpRotationToExit :
				// While turning, speed starts at 2% of carsSpeed and rises by 3.2 per second (0.2
				// × 16) until it reaches 10%.
				if (speed < CarsCannon.Instance.carsSpeed * 0.1f) {
					speed += Time.deltaTime * exitSpeedAcceleration * 0.2f;
				}
				trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(exitTargetPos - trans.position), Time.deltaTime * exitRotationSpeed);
				trans.Translate(0f, 0f, speed * Time.deltaTime, Space.Self);
				// Once within 0.25 degrees of facing the target, the rotation snaps and the car
				// drives straight.
				if (Quaternion.Angle(trans.rotation, Quaternion.LookRotation(exitTargetPos - trans.position)) < 0.25f) {
					trans.rotation = Quaternion.LookRotation(exitTargetPos - trans.position);
					state = State.exitForwardToExitPoint;
				}
			break;

			// No arrival check here; the car keeps driving until something else changes its state
			// or disables it.
			case State.exitForwardToExitPoint :
				if (speed < CarsCannon.Instance.carsSpeed) {
					speed += Time.deltaTime * exitSpeedAcceleration;
				}
				trans.Translate(0f, 0f, speed * Time.deltaTime, Space.Self);
			break;

			case State.lerpToQueuePos :
				// Farther than 10 units, the car moves at a constant rate of lerpSpeed ×
				// multiplier: index 0 gives 6 × 8 = 48 units per second, unscaled. Closer in it
				// eases exponentially, lights its stoplights under 1.33 units, and stops being
				// moved under 0.1.
				float distToPos = Vector3.Distance(trans.position, inQueuePos);
				if (distToPos > 10f) {
					trans.position = Vector3.MoveTowards(trans.position, inQueuePos, Time.unscaledDeltaTime * lerpSpeed * lerpToQueueSpeedFactorMultiplier);
					lerpToQueueSpeedFactorMultiplier += Time.unscaledDeltaTime * lerpToQueueSpeedFactorMultiplierAcceleration;
					trans.rotation = Quaternion.Lerp(trans.rotation, inQueueRot, Time.unscaledDeltaTime * lerpSpeed * 6f);
				} else if (distToPos > 0.1f) {
					if (distToPos < 1.33f) {
						EnableStopLights();
					}
					trans.position = Vector3.Lerp(trans.position, inQueuePos, Time.unscaledDeltaTime * lerpSpeed);
					trans.rotation = Quaternion.Lerp(trans.rotation, inQueueRot, Time.unscaledDeltaTime * lerpSpeed * 2f);
				}
			break;
		}

		// Each wheel passes back the id it got last frame, which keeps one mark per wheel going.
		// Intensity climbs from 0.1 at 6 per second, so it passes 1 in about 0.15 s.
		if (showSkidmarks) {
			for (int i = 0; i < skidmarksID.Length; i ++) {
				skidmarksID[i] = Skidmarks.Instance.AddSkidMark(enabledBody.wheelsTrans[i].position, skidmarkIntensity, skidmarksID[i]);
			}
			if (skidmarkIntensity < 1f) {
				skidmarkIntensity += Time.deltaTime * 6f;
			}
		}
	}

	private int[] skidmarksID;
	private bool showSkidmarks;
	private float skidmarkIntensity;
	private void EnableSkidmarks() {
		showSkidmarks = true;
		skidmarkIntensity = 0.1f;
		// Stored ids are reset to -1 before the first AddSkidMark call of this drift.
		for (int i = 0; i < skidmarksID.Length; i++) {
			skidmarksID[i] = -1;
		}
	}

	private void DisableSkidmarks() {
		showSkidmarks = false;
	}

	private bool enabledStopLight;
	private void EnableStopLights() {
		// The guard skips repeat calls while the lights are already on.
		if (enabledStopLight)
			return;
		enabledStopLight = true;
		if (enabledBody.glowObject != null) {
			enabledBody.glowObject.SetActive(true);
		}
		myStopLightMaterial.color = stopLightOn;
	}
	private void DisableStopLights(bool force = false) {
		// force only skips the already-off check; while no body is chosen, the method always
		// returns.
		if ((!enabledStopLight && !force) || enabledBody == null)
			return;
		enabledStopLight = false;
		if (enabledBody.glowObject != null) {
			enabledBody.glowObject.SetActive(false);
		}
		myStopLightMaterial.color = stopLightOff;
	}

	/// <summary>
	/// Only cars still driving forward can crash. A hit from an active train disables the car,
	/// shows an explosion, ends the game, cancels any near-miss display and counts the crash.
	/// </summary>
	private void OnCollisionEnter(Collision c) {
		if (state == State.forward) {
			Train train = c.collider.GetComponentInParent<Train>();
			if (train != null && train.enabledTrain) {
				Disable();
				ExplosionManager.Instance.ShowExplosion(trans.position, 1f);
				GameManager.Instance.GameOver();
				NearMissAnimManager.Instance.CancelNearMiss();
				CarsCannon.Instance.crashedCars ++;
			}
		}
	}

	private void OnTriggerEnter(Collider c) {
		if (state == State.forward) {
			Train train = c.GetComponentInParent<Train>();
			if (train != null && train.enabledTrain) {
				NearMissAnimManager.Instance.ShowNearMiss();
			}
		}
	}


	/// <summary>
	/// False while disabled, while parking, or while already moving to another chunk.
	/// </summary>
	public bool AbleToGetCoin() {
		if (!enabled)
			return false;
		if (state == State.lerpPositionAndRotationToParkingPlace)
			return false;
		if (state == State.lerpToTransformCorutine)
			return false;
		return true;
	}

	private bool aimPlace;
	public void AimPlace() {
		aimPlace = true;
	}

	private Vector3 exitTargetPos;
	private Transform nextSpawnPoint;
	private float exitRotationSpeed;
	private float exitSpeedAcceleration = 16f;
	/// <summary>
	/// Releases a parked car. It turns toward exitPoint at 120 degrees per second while
	/// accelerating from 2% of carsSpeed. nextSpawnPoint is only stored here.
	/// </summary>
	public void GoToExit(Transform exitPoint, Transform _nextSpawnPoint) {
		used = false;
		waitForExit = false;
		speed = CarsCannon.Instance.carsSpeed * 0.02f;
		placeTrans = exitPoint;
		nextSpawnPoint = _nextSpawnPoint;
		state = State.lerpRotationToExit;
		DisableStopLights();
		DisableSkidmarks();
		exitTargetPos = placeTrans.position;
		exitRotationSpeed = -48f * Vector3.Distance(trans.position, exitTargetPos) + 720f;
		exitRotationSpeed = Mathf.Clamp(exitRotationSpeed, 120f, 1000f);
		exitRotationSpeed = 120;
		enabled = true;
	}

	#region Queue

	private Vector3 inQueuePos;
	private Quaternion inQueueRot;
	private float lerpToQueueSpeedFactorMultiplier;
	private float lerpToQueueSpeedFactorMultiplierAcceleration;
	private float[] speedMiltiplierByIndex = new float[] { 8f, 9f, 10f, 11f, 50f };
	/// <summary>
	/// A disabled car is always snapped into place. Indexes 0 to 3 use 8 to 11, index 4 and above
	/// use 50, and fast doubles the value.
	/// </summary>
	public void SetInQueue(Vector3 pos, Quaternion rot, int indexInQueue, bool firstCar = false, bool fast = false) {
		if (!enabled) {
			firstCar = true;
		}
		// Indexes past the table's end use its last entry.
		float factor = speedMiltiplierByIndex[speedMiltiplierByIndex.Length - 1];
		if (indexInQueue < speedMiltiplierByIndex.Length) {
			factor = speedMiltiplierByIndex[indexInQueue];
		}
		if (fast) {
			factor *= 2f;
		}
		lerpToQueueSpeedFactorMultiplier = factor;
		// Zero acceleration keeps the far-range speed constant for the whole move.
		lerpToQueueSpeedFactorMultiplierAcceleration = 0f;

		inQueuePos = pos;
		inQueueRot = rot;
		state = State.lerpToQueuePos;
		DisableSkidmarks();
		DisableStopLights();
		carParent.localRotation = ident;
		body.localRotation = bodyIdent;
		// A first car is placed at once with its lights on, so Update finds it within 0.1 and
		// leaves it in place. Example: index 2 with fast gives 10 × 2 = 20, or 6 × 20 = 120 units
		// per second while far away.
		if (firstCar) {
			trans.position = pos;
			trans.rotation = rot;
			EnableStopLights();
		}
		enabled = true;
		this.gameObject.SetActive(true);
	}

	#endregion

	#region Corutine

	/// <summary>
	/// Disabling the collider keeps the car out of train collisions and triggers during the move.
	/// Stopping all coroutines first leaves only one transfer running.
	/// </summary>
	public void LerpToTransform(Transform t, int chunkID) {
		carCollider.enabled = false;
		state = State.lerpToTransformCorutine;
		StopAllCoroutines();
		StartCoroutine(LerpToTransformCor(t, chunkID));
	}

	/// <summary>
	/// Moves at 25 units per second and turns each Euler angle at 25 degrees per second, both
	/// unscaled. If the state changes while it runs, it quits without queuing the car. On arrival
	/// it hands the car to CarsCannon for the queue of chunkID.
	/// </summary>
	private IEnumerator LerpToTransformCor(Transform t, int chunkID) {
		float speed = 25f;
		do {
			trans.position = Vector3.MoveTowards(trans.position, t.position, Time.unscaledDeltaTime * speed);
			trans.rotation = Quaternion.Euler(Vector3.MoveTowards(trans.rotation.eulerAngles, t.rotation.eulerAngles, Time.unscaledDeltaTime * speed));
			yield return null;
			if (state != State.lerpToTransformCorutine) {
				yield break;
			}
		} while (Vector3.Distance(trans.position, t.position) > 0.1f);
		CarsCannon.Instance.AddToNextQueue(this, chunkID);
	}

	#endregion

	public enum State {
		forward,
		lerpPositionAndRotationToParkingPlace,
		lerpRotationToExit,
		exitForwardToExitPoint,
		lerpToSpawnPoint,

		lerpToQueuePos,
		lerpToTransformCorutine
	}
}
