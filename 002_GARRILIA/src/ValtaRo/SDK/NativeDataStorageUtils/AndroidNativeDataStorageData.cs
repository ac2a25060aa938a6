/*
 * Keeps two key-value stores in static fields and sends each typed set or get to one of them,
 * chosen again at every call from NativeDataStorage.State. The override methods replace a store
 * object outright, so a reference taken earlier through OfflineDictionary or OnlineDictionary
 * keeps pointing at the old one.
 */
using System.Collections.Generic;

namespace ValtaRo.SDK.NativeDataStorageUtils
{
    /// <summary>
    /// The offline and online dictionaries; reads and writes go to the online one while the system is
    /// Ready and to the offline one otherwise. A value stored under another type reads as the default.
    /// </summary>
    public static class AndroidNativeDataStorageData
    {
        private static Dictionary<string, object> offlineDictionary = new Dictionary<string, object>();
        private static Dictionary<string, object> onlineDictionary = new Dictionary<string, object>();

        public static Dictionary<string, object> OfflineDictionary { get { return offlineDictionary; } }
        public static Dictionary<string, object> OnlineDictionary { get { return onlineDictionary; } }

        public static void OverrideOnlineDictionary (Dictionary<string, object> dictionary){ onlineDictionary = dictionary; }
        public static void OverrideOfflineDictionary (Dictionary<string, object> dictionary){ offlineDictionary = dictionary; }

        /// <summary>
        /// A state change between a set and a get makes the get read the other dictionary, so the
        /// value just set is not seen.
        /// </summary>
        private static Dictionary<string, object> Current {
            get{ return NativeDataStorage.State == NativeDataStorage.SystemState.Ready ? onlineDictionary : offlineDictionary; }
        }

        public static void SetInt (string key, int value){ Current [key] = value; }
        public static void SetString (string key, string value){ Current [key] = value; }
        public static void SetFloat (string key, float value){ Current [key] = value; }

        public static int GetInt (string key, int defaultValue){ return Get (key, defaultValue); }
        public static string GetString (string key, string defaultValue){ return Get (key, defaultValue); }
        public static float GetFloat (string key, float defaultValue){ return Get (key, defaultValue); }

        /// <summary>
        /// The type test is exact: after SetInt("a", 3), GetFloat("a", 0f) returns 0 because a
        /// boxed int is not a float.
        /// </summary>
        private static T Get<T> (string key, T defaultValue){
            object value;
            return Current.TryGetValue (key, out value) && value is T ? (T)value : defaultValue;
        }
    }
}
