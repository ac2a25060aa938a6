/*
 * Slides an obstacle along x between -maxPosX and maxPosX, turning around at each edge, or keeps
 * it in place and only spins it when startSpeed is zero. The 3D variant hides the sprite, spins a
 * child mesh and eases a trail child to face the direction of travel, while the 2D variant flips
 * the whole transform. On a game-continue event the obstacle destroys itself if its mesh is
 * visible.
 */
using UnityEngine;

[SelectionBase]
public class FallingBallObstacle : MonoBehaviour {
	public float maxPosX = 11.6f;
	public float startSpeed = 10;
	private float currentSpeedX = 4;
	private float trailScaleFactor = 1.5f;
	private Transform trans;
	private Vector3 currentPos;

	public bool version3D;
	private Transform object3D;
	private Transform trailParent;
	private Vector3 trailParentTargetScale;

	private bool staticObstacle;

	void Start(){
		staticObstacle = startSpeed == 0;
		currentSpeedX = startSpeed;
		trans = transform;

		currentPos = trans.position;

		if(version3D){
			// Uses child 0 as the mesh when it is active, otherwise child 1, with the trail in the
			// child right after it.
			object3D = trans.GetChild(0);
			if(!object3D.gameObject.activeSelf){
				object3D = trans.GetChild(1);
				trailParent = trans.GetChild(2);
			}
			else{
				trailParent = trans.GetChild(1);
			}

			GetComponent<SpriteRenderer>().enabled = false;
			trailParentTargetScale = trailParent.localScale;
			if(staticObstacle){
				trailParent.localScale = Vector3.zero;
			}
			else{
				// A negative start speed mirrors the trail to match leftward travel.
				if(startSpeed < 0){
					trailParentTargetScale.x *= -1;
					trailParent.localScale = trailParentTargetScale;
				}
			}
		}

		GameManager.Instance.OnGameContinue += HandleGameContiune;
	}

	void OnDestroy(){
        if(GameManager.Instance){
        	GameManager.Instance.OnGameContinue -= HandleGameContiune;
        }
	}

	private void HandleGameContiune(){
        // isVisible is true while any camera renders the mesh, so only on-screen obstacles are
        // removed.
        if(GetComponentInChildren<MeshRenderer>().isVisible){
            Destroy(gameObject);
        }
	}

	void Update(){
		currentPos.x += currentSpeedX * Time.deltaTime;

		if(version3D){
			if(staticObstacle){
				object3D.Rotate(0,0,-330 * Time.deltaTime);
			}
			else{
				// Spin follows speed: at 10 units per second this is -330 degrees per second, the
				// same rate a static obstacle uses.
				object3D.Rotate(0,0,currentSpeedX * -33 * Time.deltaTime);
				if(currentPos.x >= maxPosX){
					currentPos.x = maxPosX;
					currentSpeedX = -Mathf.Abs(currentSpeedX);
                    trailParentTargetScale = new Vector3(-1,1,1);
				}
				else if(currentPos.x <= -maxPosX){
					currentPos.x = -maxPosX;
					currentSpeedX = Mathf.Abs(currentSpeedX);
                    trailParentTargetScale = new Vector3(1,1,1);
				}

				trailParent.localScale = Vector3.Lerp(trailParent.localScale, trailParentTargetScale, trailScaleFactor * Time.deltaTime);
			}

		}
		else{
			if(currentPos.x >= maxPosX){
				currentPos.x = maxPosX;
				currentSpeedX = -Mathf.Abs(currentSpeedX);
				trans.localScale = new Vector3(-1,1,1);
			}
			else if(currentPos.x <= -maxPosX){
				currentPos.x = -maxPosX;
				currentSpeedX = Mathf.Abs(currentSpeedX);
				trans.localScale = new Vector3(1,1,1);
			}
		}
		// Position is rebuilt from currentPos each frame, so moves made elsewhere to this
		// transform are overwritten.
		trans.position = currentPos;
	}
}
