/*
 * Keeps one PM object alive across scene loads, schedules a pair of local reminder notifications
 * through PluginManager, and offers static helpers that read remote parameters as bool or int.
 * Awake claims the static Instance for the first object. Start runs after every Awake, so it
 * destroys any other copy.
 */
using UnityEngine;
using System;

namespace CrossRoad
{
	public class PM : MonoBehaviour
	{
		public static PM Instance;
		public static int GamesAdsCounter = 0;
		public static int DeadsAdsCounter = 0;
		bool test = false;
		public static event Action VideoWatched;

		public static bool GetRemoteParameterBool(string key)
		{
			string v = PluginManager.GetRemoteParameter(key);
			bool b = false;
			// TryParse leaves false for null or unparsable text, so "yes" gives false while "True"
			// or "false" parse in any letter case.
			bool.TryParse(v, out b);

			return b;
		}

		public static int GetRemoteParameterInt(string key)
		{
			string v = PluginManager.GetRemoteParameter(key);
			int b = 0;
			// Unparsable or out-of-range text such as "12a" yields 0, the same as a real zero.
			int.TryParse(v, out b);

			return b;
		}

		void Start()
		{
			if (Instance != this)
			{
				Destroy(gameObject);
			}
		}

		void Awake()
		{
			if (Instance == null)
			{
				// Detaching from the parent comes first because DontDestroyOnLoad only keeps root
				// objects alive.
				gameObject.transform.parent = null;
				DontDestroyOnLoad(gameObject);

				Instance = this;
			}
		}

		public void RegisterNotification()
		{
			if (test)//for debug mode you can test workflow when notification schedule by seconds not by hours
				LevelWinNotificationSeconds();
			else
				LevelWinNotification();
		}

		public void LevelWinNotification()
		{
			System.TimeSpan elapsed = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);

			PluginManager.RegisterPush();

			// Stores Unix seconds one day ahead, for example 1,700,000,000 now becomes
			// 1,700,086,400.
			PlayerPrefs.SetInt("SheduledLocalNotificationTime", (int)elapsed.Add(new TimeSpan(24, 0, 0)).TotalSeconds);
			string text = "Don't you wanna crash something today? It's time to hit the road... And everything on it!";

			// Two reminders go out at 24 and 48 hours in local time, while the stored value above
			// is in UTC.
			PluginManager.ScheduleGameNotification(text, DateTime.Now.AddHours(24));
			PluginManager.ScheduleGameNotification(text, DateTime.Now.AddHours(48));
		}

		public void LevelWinNotificationSeconds()
		{
			System.TimeSpan elapsed = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);

			PluginManager.RegisterPush();

			PlayerPrefs.SetInt("SheduledLocalNotificationTime", (int)elapsed.Add(new TimeSpan(0, 0, 60)).TotalSeconds);
			string text = "Don't you wanna crash something today? It's time to hit the road... And everything on it!";

			// Same flow as LevelWinNotification, but the delays are 60 and 120 seconds instead of
			// one and two days.
			PluginManager.ScheduleGameNotification(text, DateTime.Now.AddSeconds(60));
			PluginManager.ScheduleGameNotification(text, DateTime.Now.AddSeconds(120));
		}

	}
}
