/*
 * Hands the game's device-service calls on to native code. Scheduling and clearing notifications
 * and registering for push go to static methods of one Java class. Sign-in, sign-out, the
 * signed-in check and the player name go to PlayGamesPlatform. Sign-in answers later through one
 * of two events, while sign-out raises its event at once.
 */
using System;
using GooglePlayGames;
using UnityEngine;

public static partial class PluginManager
{
	public static event Action LoginInGCSuccessfullEvent;
	public static event Action LoginInGCFailEvent;
	public static event Action LoggedOutGC;

	static AndroidJavaClass Notifications() { return new AndroidJavaClass("com.valvitix.pm.LocalNotifications"); }

	public static void RegisterPush() { Notifications().CallStatic("registerPush"); }

	public static void ScheduleGameNotification(string message, DateTime when)
	{
		// The Java side takes Unix milliseconds. DateTimeOffset reads when by its Kind, so a Utc
		// value keeps its instant and a local or unspecified one gets the local offset.
		Notifications().CallStatic("schedule", message, new DateTimeOffset(when).ToUnixTimeMilliseconds());
	}

	public static void ClearGameNotifications() { Notifications().CallStatic("cancelAll"); }

	public static bool GameCenterIsSignedIn() { return PlayGamesPlatform.Instance.IsAuthenticated(); }

	/// <summary>
	/// Signs the player in to Google Play Games; the answer comes through LoginInGCSuccessfullEvent or LoginInGCFailEvent.
	/// </summary>
	public static void GameCenterLogIn()
	{
		PlayGamesPlatform.Instance.Authenticate(success =>
		{
			Action answer = success ? LoginInGCSuccessfullEvent : LoginInGCFailEvent;
			if (answer != null) answer();
		});
	}

	public static void GameCenterLogOut()
	{
		PlayGamesPlatform.Instance.SignOut();
		if (LoggedOutGC != null) LoggedOutGC();
	}

	public static string GetGameCenterPlayerName() { return PlayGamesPlatform.Instance.GetUserDisplayName(); }
}
