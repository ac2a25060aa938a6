using UnityEngine;

/// <summary>
/// Hears, from DragObserverPMGUI, the touches that begin on this object's collider. A touch that
/// comes up without being cancelled is a tap (Tapped); each move of a touch is a drag (Dragged).
/// </summary>
public class ObserverColliderPMGUI : MonoBehaviour
{
	public bool requirePreciseTap = false;
	public System.Action<ObserverTouchPMGUI> Tapped;
	public System.Action<ObserverTouchPMGUI> Dragged;
	
	private const float tapDistance = 5f;
	private bool tapCancelled;
	
	public virtual void OnTouchDown(ObserverTouchPMGUI touch)
	{
		this.tapCancelled = false;
	}
	
	public virtual void OnTouchUp(ObserverTouchPMGUI touch)
	{
		// A precise tap must also end within the tap distance of where it began.
		if(this.tapCancelled || (this.requirePreciseTap && (touch.worldPosition - touch.startWorldPosition).magnitude >= tapDistance))
		{
			return;
		}
		
		if(this.Tapped != null)
			this.Tapped(touch);
	}
	
	public virtual void OnBeginMove(ObserverTouchPMGUI touch)
	{
	}
	
	public virtual void OnMoving(ObserverTouchPMGUI touch)
	{
		if(this.Dragged != null)
			this.Dragged(touch);
	}
	
	public virtual void OnEndMove(ObserverTouchPMGUI touch)
	{
	}
	
	public void OnTouchCancel(ObserverTouchPMGUI touch)
	{
		this.tapCancelled = true;
	}
}
