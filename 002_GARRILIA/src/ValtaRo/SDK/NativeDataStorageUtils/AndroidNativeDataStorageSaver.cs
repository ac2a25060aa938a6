using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace ValtaRo.SDK.NativeDataStorageUtils
{
    /// <summary>
    /// Writes the stores: the offline one to prefs, the online one to the saved game. Values are kept
    /// as JSON grouped by type, so each reads back as the type it was set as.
    /// </summary>
    public static class AndroidNativeDataStorageSaver
    {
        public static void PrefsSave (){
            PlayerPrefs.SetString (AndroidNativeDataStorage.SaveNameKey, ToJson (AndroidNativeDataStorageData.OfflineDictionary));
            SaveTime ();
        }

        /// <summary>
        /// The online data is taken at the call; a failed open or write reports SaveFailed. A written
        /// save's timestamp becomes LastTimeSave, so the next fetch knows the cloud copy is ours.
        /// </summary>
        public static void CloudSave (){
            byte[] data = Encoding.UTF8.GetBytes (ToJson (AndroidNativeDataStorageData.OnlineDictionary));
            AndroidNativeDataStorage.OpenSaveData (AndroidNativeDataStorage.SaveNameKey, (status, game) => {
                if (status != SavedGameRequestStatus.Success) {
                    NativeDataStorage.ReportError (NativeDataStorage.ErrorType.SaveFailed);
                    return;
                }
                AndroidNativeDataStorage.SavedGameClient.CommitUpdate (game, new SavedGameMetadataUpdate.Builder ().Build (), data, OnCommit);
            });
        }

        private static void OnCommit (SavedGameRequestStatus status, ISavedGameMetadata game){
            if (status != SavedGameRequestStatus.Success) {
                NativeDataStorage.ReportError (NativeDataStorage.ErrorType.SaveFailed);
                return;
            }
            AndroidNativeDataStorage.Metadata = game;
            AndroidNativeDataStorage.LastTimeSave = game.LastModifiedTimestamp;
            SaveTime ();
        }

        private static void SaveTime (){
            PlayerPrefs.SetString (AndroidNativeDataStorage.LastTimeSaveKey, AndroidNativeDataStorage.LastTimeSave.Ticks.ToString ());
        }

        private static string ToJson (Dictionary<string, object> data){
            return JsonSerializer.Serialize (new Dictionary<string, Dictionary<string, object>> {
                { "int", data.Where (entry => entry.Value is int).ToDictionary (entry => entry.Key, entry => entry.Value) },
                { "float", data.Where (entry => entry.Value is float).ToDictionary (entry => entry.Key, entry => entry.Value) },
                { "string", data.Where (entry => entry.Value is string).ToDictionary (entry => entry.Key, entry => entry.Value) },
            });
        }
    }
}
