/*
 * Each frame, every screen touch is converted to world space and routed to the observer its touch
 * began on, which is found by a raycast on Began. That observer then gets move and up calls until
 * the finger lifts. Per-finger state lives in Touches, and each slot is reused for later touches
 * of the same finger id.
 */
using UnityEngine;

/// <summary>
/// Turns screen touches into calls on the ObserverColliderPMGUI of the collider each touch began
/// on, seen through this object's camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class DragObserverPMGUI : MonoBehaviour
{
	public const int MaxTouchCount = 5;
	
	public delegate void MultiTouchDelegate(ObserverMultiTouchPMGUI multiTouch);
	
	public static DragObserverPMGUI Instance;
	
	/// <summary>
	/// Indexed by finger id.
	/// </summary>
	public ObserverTouchPMGUI[] Touches;
	
	private Camera touchCamera;
	
	void Awake()
	{
		Instance = this;
		touchCamera = GetComponent<Camera>();
		Touches = new ObserverTouchPMGUI[MaxTouchCount];
		for(int i = 0; i < MaxTouchCount; i++)
		{
			Touches[i] = new ObserverTouchPMGUI();
		}
	}
	
	void Update()
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch screenTouch = Input.GetTouch(i);
			// Fingers with ids of 5 and up have no slot and are ignored.
			if(screenTouch.fingerId >= MaxTouchCount)
				continue;
			
			ObserverTouchPMGUI touch = Touches[screenTouch.fingerId];
			touch.worldPosition = touchCamera.ScreenToWorldPoint(screenTouch.position);
			
			if(screenTouch.phase == TouchPhase.Began)
			{
				RaycastHit hit;
				touch.startWorldPosition = touch.worldPosition;
				touch.moving = false;
				// The ray reaches only to the camera's far clip plane; a hit collider without
				// ObserverColliderPMGUI leaves the touch unobserved.
				touch.observer = Physics.Raycast(touchCamera.ScreenPointToRay(screenTouch.position), out hit, touchCamera.farClipPlane)
					? hit.collider.GetComponent<ObserverColliderPMGUI>() : null;
				if(touch.observer != null)
					touch.observer.OnTouchDown(touch);
			}
			else if(touch.observer == null)
			{
				continue;
			}
			else if(screenTouch.phase == TouchPhase.Moved)
			{
				if(!touch.moving)
				{
					touch.moving = true;
					touch.observer.OnBeginMove(touch);
				}
				touch.observer.OnMoving(touch);
			}
			else if(screenTouch.phase == TouchPhase.Ended)
			{
				if(touch.moving)
					touch.observer.OnEndMove(touch);
				touch.observer.OnTouchUp(touch);
				// Clearing the observer makes later phases of this finger skip until its next
				// Began.
				touch.observer = null;
			}
		}
	}
}
