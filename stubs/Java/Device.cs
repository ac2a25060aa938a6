// Stand-in for the Android device behind the Java bridge: the activity and its vibrator service. It
// prints what the device does and keeps it for tests.
using System.Collections.Generic;
using UnityEngine;

namespace JavaStandIns
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
        public object getSystemService(string name) { return name == "vibrator" ? Vibrator.Instance : null; }
    }

    public class Vibrator
    {
        public static readonly Vibrator Instance = new Vibrator();
        public static readonly List<long> Vibrations = new List<long>();

        public void vibrate(long milliseconds)
        {
            Vibrations.Add(milliseconds);
            Engine.Log(LogType.Log, "[device] vibrate " + milliseconds + " ms");
        }
    }
}
