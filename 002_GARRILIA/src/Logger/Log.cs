using UnityEngine;

namespace Logger
{
    /// <summary>
    /// The SDK's log: lines go to the engine's log while DEBUG is on.
    /// </summary>
    public class Log
    {
        public static bool DEBUG = Debug.isDebugBuild;

        public static void Info(string message)
        {
            if (DEBUG) Debug.Log(message);
        }

        public static void Info(string message, Object context)
        {
            if (DEBUG) Debug.Log(message, context);
        }

        public static void InfoFormat(string format, params object[] args)
        {
            if (DEBUG) Debug.Log(string.Format(format, args));
        }
    }
}

namespace GARRILIA.Utils
{
    public class BBLogger : Logger.Log
    {
    }

    public class BribeRio : Logger.Log
    {
    }
}
