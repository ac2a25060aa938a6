/*
 * Holds one multi-touch group and calls its TouchDelegate as its touches change. The constructor
 * stores DragObserverPMGUI.Instance as Observer, so that instance must exist before construction.
 * ModifiedTouch reads the observer's touch array, not Touches.
 */
using UnityEngine;
using System;

public class ObserverMultiTouchPMGUI
{
	public bool Running;
	public bool Start;
	public int ModifiedTouchIdx;
	public int TouchCount;
	
	public int MultiTouchId;
	public ObserverTouchPMGUI[] Touches;
	public UnityEngine.Object UserData;	
	
	
	public DragObserverPMGUI.MultiTouchDelegate TouchDelegate;
	public DragObserverPMGUI Observer;
	public ObserverTouchPMGUI ModifiedTouch
	{
		get
		{
			return Observer.Touches[ModifiedTouchIdx];
		}
	}
	
	
	public ObserverMultiTouchPMGUI(int multiId)
	{
		this.Running = false;
		this.Touches = new ObserverTouchPMGUI[DragObserverPMGUI.MaxTouchCount];
		this.MultiTouchId = multiId;
		this.Observer = DragObserverPMGUI.Instance;
	}
	
	public void BeginMultiTouch(int touchId)
	{
		this.ModifiedTouchIdx = touchId;
	
		
		// Start is true only during the delegate call, which lets the delegate tell a new group
		// from an update.
		this.Start = true;
		if(this.TouchDelegate != null)
			this.TouchDelegate(this);
		
		this.Start = false;
	}
	
	public void EndMultiTouch()
	{
		this.TouchDelegate = null;
		this.Running = false;

		// Touches entries below TouchCount must be set before this runs.
		for(int i = 0; i < TouchCount; i++)
		{
			Touches[i].multiTouch = false;
		}
	}
	public void CreateMultiTouch()
	{
		Running = true;
	}
	
	public void MultiTouch(int TouchId)
	{
		ModifiedTouchIdx = TouchId;
		
		if(this.TouchDelegate != null)
			this.TouchDelegate(this);	
	}

	
}
