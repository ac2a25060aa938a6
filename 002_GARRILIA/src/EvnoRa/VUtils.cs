/*
 * Shuffle reorders a list in place with a Fisher–Yates pass, and GetTimestamp reads the current
 * UTC time.
 */
using System;
using System.Collections.Generic;

namespace EvnoRa
{
    public static class VUtils
    {
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // The int overload of Range excludes its maximum, so j spans 0 to i inclusive and
                // an element may stay in place.
                int j = UnityEngine.Random.Range(0, i + 1);
                T t = list[i];
                list[i] = list[j];
                list[j] = t;
            }
        }

        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public static long GetTimestamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
