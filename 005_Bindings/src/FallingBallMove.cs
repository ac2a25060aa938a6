/*
 * Moves a set of transforms along a path of point positions captured at start, each object heading
 * for its own next point index at a constant speed. On reaching the last point an object either
 * jumps to point 0 and heads on to point 1 (respawn) or travels back to point 0 along the closing
 * segment (loop).
 */
using UnityEngine;

public class FallingBallMove : MonoBehaviour {
	public enum MoveType{respawn,loop}
	public MoveType moveType;

	public Transform [] transToMove;
	public int [] moveToPointIndex;

	public Transform[] pathPoints;
	public float speed;

	private Vector3[] pathPointsPositions;
	
	private float [] distanceToNext;

	public bool debug;

	void Start(){
		
		// Copies the path positions once and hides the markers, so moving the markers later has no
		// effect.
		pathPointsPositions = new Vector3[pathPoints.Length];
		for(int i = 0; i < pathPointsPositions.Length; i++){
			pathPointsPositions[i] = pathPoints[i].position;
			pathPoints[i].gameObject.SetActive(false);
		}		
		
		// Gaps use Vector2.Distance and ignore z; the last entry spans from the last object to its
		// target point plus from the first object to point 0.
		distanceToNext = new float[transToMove.Length];
		for(int i = 0; i < transToMove.Length; i++){
			if(i < transToMove.Length - 1){
				distanceToNext[i] = Vector2.Distance(transToMove[i].position, transToMove[i + 1].position);
			}
			else{
				distanceToNext[i] = Vector2.Distance(transToMove[i].position, pathPointsPositions[moveToPointIndex[i]]) + Vector2.Distance(transToMove[0].position, pathPointsPositions[0]);
			}
		}
	}

	void Update(){
		for(int i = 0; i < transToMove.Length; i++){
			transToMove[i].position = Vector3.MoveTowards(transToMove[i].position, pathPointsPositions[moveToPointIndex[i]], speed * Time.deltaTime);
			// MoveTowards lands exactly on the target when the step reaches it, so zero distance
			// marks arrival.
			if(Vector3.Distance(transToMove[i].position, pathPointsPositions[moveToPointIndex[i]]) <= 0){
				moveToPointIndex[i]++;
				if(moveToPointIndex[i] >= pathPointsPositions.Length){
					moveToPointIndex[i] = 0;
					switch(moveType){
						case MoveType.respawn:
							// Respawn advances the index right away, so the object next heads for
							// point 1; loop has no case and simply heads for point 0.
							transToMove[i].position = pathPointsPositions[moveToPointIndex[i]];
						moveToPointIndex[i]++;
						break;
					}
				}			
			}	
		}
	}

	private int GetNextIndex(int index){
		if(index < transToMove.Length - 1){
			return index + 1;
		}
		return 0;
	}

	private void SynchroniseDistance(int transIndex){
		Vector3 vectorToNext = (transToMove[GetNextIndex(transIndex)].position - transToMove[transIndex].position).normalized * distanceToNext[transIndex];
		transToMove[transIndex].position = transToMove[GetNextIndex(transIndex)].position + vectorToNext;
		if(Mathf.Abs(Vector3.Distance(transToMove[GetNextIndex(transIndex)].position, transToMove[GetNextIndex(GetNextIndex(transIndex))].position) - distanceToNext[GetNextIndex(transIndex)]) > 0.5f){
			Debug.LogError("dist next to nextnext: " + Mathf.Abs(Vector3.Distance(transToMove[GetNextIndex(transIndex)].position, transToMove[GetNextIndex(GetNextIndex(transIndex))].position) - distanceToNext[GetNextIndex(transIndex)]));
			vectorToNext = (transToMove[GetNextIndex(GetNextIndex(transIndex))].position - transToMove[GetNextIndex(transIndex)].position).normalized * distanceToNext[GetNextIndex(transIndex)];
			transToMove[GetNextIndex(transIndex)].position = transToMove[GetNextIndex(GetNextIndex(transIndex))].position + vectorToNext;
		}
	}
}
