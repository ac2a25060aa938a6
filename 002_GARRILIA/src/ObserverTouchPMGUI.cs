using UnityEngine;

/// <summary>
/// One finger as DragObserverPMGUI follows it, in the world of the observer's camera.
/// </summary>
public class ObserverTouchPMGUI
{
	public bool multiTouch;
	public Vector3 worldPosition;
	public Vector3 startWorldPosition;
	
	internal ObserverColliderPMGUI observer;
	internal bool moving;
}
