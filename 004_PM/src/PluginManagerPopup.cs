/*
 * Shows a native Android AlertDialog on the current Unity activity through JNI. The builder gets a
 * title, a message and one button with a null listener, then show is called. Each Java handle held
 * in a using block is released afterwards.
 */
using UnityEngine;

public static partial class PluginManager
{
	/// <summary>
	/// Shows a native dialog with one button that closes it.
	/// </summary>
	public static void ShowPopup(string title, string message, string button)
	{
		using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var builder = new AndroidJavaObject("android.app.AlertDialog$Builder", activity))
		{
			builder.Call<AndroidJavaObject>("setTitle", title);
			builder.Call<AndroidJavaObject>("setMessage", message);
			builder.Call<AndroidJavaObject>("setPositiveButton", button, null);
			builder.Call<AndroidJavaObject>("show");
		}
	}
}
