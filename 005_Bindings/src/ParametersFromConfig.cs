/*
 * Reads game settings from remote parameters on every access; if PluginManager is not ready, or
 * the call or the int parse throws, each returns its default of 3, 0 or an empty string.
 */
using System;
using UnityEngine;

public class ParametersFromConfig
{
	public static int END_GAME_AD_INTERVAL 
	{
		get
		{ 
			try
			{
				if(PluginManager.IsPluginManagerReady)
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_END_GAME_AD_INTERVAL"));
			}
			catch(Exception)
			{}
			return 3;
		}
	}

	public static int END_GAME_AD_FREE_GAMES
	{
		get
		{ 
			try
			{
				if(PluginManager.IsPluginManagerReady)
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_END_GAME_AD_FREE_GAMES"));
			}
			catch(Exception)
			{}
			return 0;
		}
	}

	public static string NOTIFICATION_MESSAGE
	{
		get
		{ 
			try
			{
				if(PluginManager.IsPluginManagerReady)
					return PluginManager.GetRemoteParameter("_GAME_NOTIFICATION_MESSAGE");
			}
			catch(Exception)
			{}
			return "";
		}
	}
}
