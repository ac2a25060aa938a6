/*
 * Filters touch callbacks so a touch stays a tap until it strays 5 world units from its start, and
 * then becomes a drag. sqrDistance holds the largest squared distance seen since touch down, and
 * every IsGestureTap call updates it. On the first move past the limit, OnMoving starts the base
 * move and cancels the base touch. Later moves go to the base, and touch up reaches the base only
 * for taps or for touches that never started moving.
 */
using UnityEngine;

[AddComponentMenu("Animation2D/ExtendedObserverCollider")]
public class ExtendedObserverColliderPMGUI : ObserverColliderPMGUI
{
	private bool isMoving;
	new public bool requirePreciseTap = true;
	private float movementDistanceClose = 5f;
	protected float sqrDistance = 0f;
	
	private Vector3 startWorldPosition;
	
	
	public override void OnTouchDown(ObserverTouchPMGUI touch)
	{
		this.sqrDistance = 0f;
		this.isMoving = false;
		
		base.OnTouchDown(touch);
	}
	
	public override void OnTouchUp(ObserverTouchPMGUI touch)
	{
		if(this.IsGestureTap(touch) || !this.isMoving)
		{
			base.OnTouchUp(touch);
		}
		
	}
		
	
	
	public override void OnBeginMove(ObserverTouchPMGUI touch)
	{
		if(!this.requirePreciseTap || !this.IsGestureTap(touch))
		{
			base.OnBeginMove(touch);
		}
		
	}
	
	public override void OnMoving(ObserverTouchPMGUI touch)
	{
		if(this.requirePreciseTap)
		{
			if(!this.IsGestureTap(touch))
			{	
				if(this.isMoving)
				{
					base.OnMoving(touch);
				}
				else
				{
					this.isMoving = true;
					base.OnBeginMove(touch);
					base.OnTouchCancel(touch);
				}
				
				
			}
		}
		else
		{
			base.OnMoving(touch);
		}
		
	}
	
	
	public override void OnEndMove(ObserverTouchPMGUI touch)
	{
		if(!this.requirePreciseTap || !this.IsGestureTap(touch))
		{
			base.OnEndMove(touch);
		}
		
	}
	
	
	
	private void MeasureDistance(ObserverTouchPMGUI touch)
	{
		if(this.requirePreciseTap)
		{
			this.sqrDistance = Mathf.Max(
				this.sqrDistance,
				(touch.worldPosition - touch.startWorldPosition).sqrMagnitude
			);
		}
		
	}
	
	protected bool IsGestureTap(ObserverTouchPMGUI touch)
	{
		if(!this.requirePreciseTap)
		{
			return true;
		}
		
		MeasureDistance(touch);
		
		// The check compares squared values: a 3-unit move gives 9 < 25 and stays a tap, while a
		// 6-unit move gives 36 and does not.
		if(this.sqrDistance < this.movementDistanceClose * this.movementDistanceClose)
		{
			return true;
		}
		
		return false;
		
	}
	
	
}
