// Stand-in for the plugin manager's Android notification plugin (com.valvitix.pm.LocalNotifications): push
// registration and the reminders scheduled on the device, kept and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JavaStandIns
{
    [JavaClass("com.valvitix.pm.LocalNotifications")]
    public static class LocalNotifications
    {
        public static readonly List<KeyValuePair<DateTime, string>> Scheduled = new List<KeyValuePair<DateTime, string>>();

        public static void registerPush()
        {
            Engine.Log(LogType.Log, "[device] registered for push");
        }

        public static void schedule(string message, long triggerAtMillis)
        {
            var when = DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).LocalDateTime;
            Scheduled.Add(new KeyValuePair<DateTime, string>(when, message));
            Engine.Log(LogType.Log, "[device] notification at " + when.ToString("yyyy-MM-dd HH:mm") + ": " + message);
        }

        public static void cancelAll()
        {
            Scheduled.Clear();
            Engine.Log(LogType.Log, "[device] notifications cleared");
        }
    }
}
