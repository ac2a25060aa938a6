/*
 * Sends analytics events through PM.Exponea calls, enabled only when the remote parameter
 * "EXPONEA_TURNED_ON" reads "TRUE" in any letter case. Start handles readiness either at once or
 * by subscribing to PluginManagerIsReadyEvent. The ready handler sets the flag and sends the game
 * name. Until then both Track methods return without sending, so earlier events are dropped. Event
 * names and parameter keys are the enum member names passed through ToString.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager : MonoBehaviour 
{
	/// <summary>
	/// Member names are sent verbatim, so renaming one changes the tracked event or key.
	/// </summary>
	public enum Event
	{
		level_start,
		level_end,
		ad_view
	}

	public enum EventParameters
	{
		game_name,
		level_number,
		result,
		action,
		ad_type
	}

	public enum ResultType
	{
		win,
		loss,
		quit
	}

	public enum ActionType 
	{
		finished,
		quit
	}

	public enum Ad_Type
	{
		interstitial,
		rewarded
	}

	public string gameName = "Park It!";
	private static EventManager instance;
	private bool exponeaTurnedOn = false;

	public static EventManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance =  FindObjectOfType(typeof(EventManager)) as EventManager;
				if (instance == null){
					Debug.LogError("[GalmeLor] EventManager not found!");
				}
			}
			return instance;
		}
		
	}

	void Start()
	{
		if (PluginManager.IsPluginManagerReady) 
			HandlePluginMenagerReady ();
		else
			PluginManager.PluginManagerIsReadyEvent += HandlePluginMenagerReady;	
	}

	void HandlePluginMenagerReady ()
	{
		// Exponea
		string exponeaTurnedOn = PluginManager.GetRemoteParameter("EXPONEA_TURNED_ON");
		// A missing or empty value, or anything other than "true", leaves tracking off.
		if (!string.IsNullOrEmpty(exponeaTurnedOn))
		{
			if (exponeaTurnedOn.ToUpper() == "TRUE")
				this.exponeaTurnedOn = true;
		}

		if (this.exponeaTurnedOn)
		{
			PM.Exponea.UpdateExponeaParemeter(EventParameters.game_name.ToString(), gameName);
		}
	}

	public void TrackAdViewEvent(ActionType actionType, Ad_Type ad_Type)
	{
		if (!exponeaTurnedOn)
			return;

		var data = new Dictionary<string, object>();
		Event eventType = Event.ad_view;
		data[EventParameters.action.ToString()] = actionType.ToString();
		data[EventParameters.ad_type.ToString()] = ad_Type.ToString();

		PM.Exponea.TrackEvent(eventType.ToString(), data);
	}

	public void TrackEvent(Event eventType)
	{
		if (!exponeaTurnedOn)
			return;
		var data = new Dictionary<string, object>();
		switch (eventType) 
		{
			case Event.level_start:
			{
				// Sent 1-based: currentLevelID 0 is reported as level 1.
				data[EventParameters.level_number.ToString()] = LevelManager.currentLevelID+1;
				break;
			}
			case Event.level_end:
			{
				data[EventParameters.level_number.ToString()] = LevelManager.currentLevelID+1;
				// Defaults to loss; this method never reports quit.
				ResultType resultType = ResultType.loss;
				if (GameManager.Instance.gameWin) 
				{
					resultType = ResultType.win;
				}	
				data[EventParameters.result.ToString()] = resultType.ToString();
				break;
			}
		}

		// Events without a case here, such as ad_view, go out with an empty dictionary;
		// TrackAdViewEvent fills in action and ad type itself.
		PM.Exponea.TrackEvent(eventType.ToString(), data);
	}

}
