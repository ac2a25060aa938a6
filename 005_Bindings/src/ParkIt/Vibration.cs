/*
 * Runs one vibration of a fixed length by asking the current Unity activity for Android's vibrator
 * service over JNI. The default pulse is 400 ms and the slight one 40 ms.
 */
using UnityEngine;

namespace ParkIt
{
	/// <summary>
	/// Vibrates the device through Android's vibrator service.
	/// </summary>
	public static class Vibration
	{
		public static void PlayDefaultVibe() { Vibrate(400); }

		public static void PlaySlightVibe() { Vibrate(40); }

		static void Vibrate(long milliseconds)
		{
			using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator"))
			{
				vibrator.Call("vibrate", milliseconds);
			}
		}
	}
}
