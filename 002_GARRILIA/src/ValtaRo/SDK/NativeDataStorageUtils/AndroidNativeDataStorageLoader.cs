using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace ValtaRo.SDK.NativeDataStorageUtils
{
    /// <summary>
    /// Reads the stores back: the offline one and the last cloud save time from prefs, the online one
    /// from the downloaded save.
    /// </summary>
    public static class AndroidNativeDataStorageLoader
    {
        private static Dictionary<string, object> cloudDictionary = new Dictionary<string, object>();

        public static void PrefsLoad (){
            AndroidNativeDataStorageData.OverrideOfflineDictionary (FromJson (PlayerPrefs.GetString (AndroidNativeDataStorage.SaveNameKey, "")));
            AndroidNativeDataStorage.LastTimeSave = new DateTime (long.Parse (PlayerPrefs.GetString (AndroidNativeDataStorage.LastTimeSaveKey, "0")));
        }

        /// <summary>
        /// A save just created holds no bytes and reads as empty.
        /// </summary>
        public static void HandleLoadCloud (byte[] data){
            cloudDictionary = FromJson (Encoding.UTF8.GetString (data ?? new byte[0]));
        }

        /// <summary>
        /// An empty side gives way to the other; when both hold data, NativeDataStorage.ResolveConflict
        /// chooses, or the cloud copy wins if no handler is set. The choice becomes the online data.
        /// </summary>
        public static void ResolveConflict (){
            Dictionary<string, object> local = AndroidNativeDataStorageData.OfflineDictionary.ToDictionary (entry => entry.Key, entry => entry.Value);
            if (cloudDictionary.Count == 0) {
                UseData (local);
            } else if (local.Count == 0 || NativeDataStorage.ResolveConflict == null) {
                UseData (cloudDictionary);
            } else {
                NativeDataStorage.ResolveConflict (local, cloudDictionary, UseData);
            }
        }

        private static void UseData (Dictionary<string, object> data){
            AndroidNativeDataStorageData.OverrideOnlineDictionary (data);
            NativeDataStorage.SetState (NativeDataStorage.SystemState.Ready);
        }

        private static Dictionary<string, object> FromJson (string json){
            Dictionary<string, object> data = new Dictionary<string, object> ();
            if (json == "") {
                return data;
            }
            using (JsonDocument document = JsonDocument.Parse (json)) {
                JsonElement root = document.RootElement;
                foreach (JsonProperty entry in root.GetProperty ("int").EnumerateObject ()) data [entry.Name] = entry.Value.GetInt32 ();
                foreach (JsonProperty entry in root.GetProperty ("float").EnumerateObject ()) data [entry.Name] = entry.Value.GetSingle ();
                foreach (JsonProperty entry in root.GetProperty ("string").EnumerateObject ()) data [entry.Name] = entry.Value.GetString ();
            }
            return data;
        }
    }
}
