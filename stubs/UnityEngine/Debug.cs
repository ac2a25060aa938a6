// Stand-in for UnityEngine.Debug: log lines go to the host through Engine.LogWritten.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        /// <summary>
        /// Always false here, whereas Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Engine.Log(LogType.Log, Convert.ToString(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.Log(LogType.Warning, Convert.ToString(message)); }
        public static void LogError(object message) { Engine.Log(LogType.Error, Convert.ToString(message)); }
        public static void LogException(Exception exception) { Engine.Log(LogType.Exception, exception.ToString()); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
