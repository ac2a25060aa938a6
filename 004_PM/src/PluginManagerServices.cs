using System;

public static partial class PluginManager
{
	public static event Action LoginInGCSuccessfullEvent;
	public static event Action LoginInGCFailEvent;
	public static event Action LoggedOutGC;

	public static void RegisterPush() { }
	public static void ScheduleGameNotification(string message, DateTime when) { }
	public static void ClearGameNotifications() { }

	public static bool GameCenterIsSignedIn() { return false; }
	public static void GameCenterLogIn() { }
	public static void GameCenterLogOut() { }
	public static string GetGameCenterPlayerName() { return null; }
}
