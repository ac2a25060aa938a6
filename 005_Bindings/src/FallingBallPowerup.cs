/*
 * Moves a powerup along x and animates it. On hitting a ball it either spawns two copies of that
 * ball or makes it bigger, then deactivates so it fires only once.
 */
using UnityEngine;

public class FallingBallPowerup : MonoBehaviour {
	public enum Type{triple, bigger};
	public float maxPosX = 11.6f;
	private float currentSpeedX = 4;
	private Transform trans;
	private Vector3 currentPos;

	private float factorDelta = 1.25f;
	private Vector3 rotSpeed = new Vector3(0,0,70);
	private Vector3 scale0 = new Vector3(0.8f, 0.8f, 0.8f);
	private Vector3 scale1 = new Vector3(1, 1, 1);

	public float startSpeed = 12;

	public Type type;

	private Transform rotateTrans;

	private float factor;

	public bool version3D;

	void Start(){
		currentSpeedX = startSpeed;
		trans = transform;

		currentPos = trans.position;

		factor = 0;

		rotateTrans = trans.GetChild(0);
	}

	void Update(){
		currentPos.x += currentSpeedX * Time.deltaTime;

		if(version3D){
			// The 3D variant wraps to the opposite edge in its travel direction, chosen by the
			// sign of startSpeed, while the 2D one bounces.
			if(startSpeed > 0 ){
				if(currentPos.x > maxPosX){
					currentPos.x = -maxPosX;
				}
			}
			else{
				if(currentPos.x < -maxPosX){
					currentPos.x = maxPosX;
				}
			}
		}
		else{

			if(currentPos.x >= maxPosX){
				currentPos.x = maxPosX;
				currentSpeedX = -Mathf.Abs(currentSpeedX);
			}
			else if(currentPos.x <= -maxPosX){
				currentPos.x = -maxPosX;
				currentSpeedX = Mathf.Abs(currentSpeedX);
			}
		}
		trans.position = currentPos;

		// Ping-pongs factor between 0 and 1 at 1.25 per second, a full cycle every 1.6 seconds,
		// which pulses the 2D scale between 0.8 and 1.
		factor += factorDelta * Time.deltaTime;
		if(factor >= 1){
			factor = 1;
			factorDelta = -Mathf.Abs(factorDelta);
		}
		else if(factor <= 0){
			factor = 0;
			factorDelta = Mathf.Abs(factorDelta);
		}

		if(version3D){
			rotateTrans.Rotate(0, 0, -33 * Time.deltaTime);
		}
		else{
			rotateTrans.localScale = Vector3.Lerp(scale0, scale1, factor);
			rotateTrans.Rotate(rotSpeed * Time.deltaTime);
		}
	}

	void OnCollisionEnter2D(Collision2D c){
		GameObject obj = c.collider.gameObject;
		// Matches any collider whose object name contains "Ball"; copies made by Instantiate get
		// "(Clone)" appended to their names, so they still match.
		if(obj.name.Contains("Ball")){
			switch(type){
				case Type.triple:
				// Each Instantiate copies the ball with its current position and rotation.
				Instantiate(obj);
				Instantiate(obj);
				break;
				case Type.bigger:
				obj.GetComponent<FallingBall>().Bigger(true);
				break;
			}
			gameObject.SetActive(false);
		}
	}
}
