/*
 * Keeps game data in an offline and an online dictionary held by AndroidNativeDataStorageData and
 * syncs them with a Google Play Games saved game. The static constructor runs Init on first use:
 * it loads prefs, restores the account name, moves the state to Initializing, hooks
 * PluginManager's sign-in events and fetches saves if already signed in. The fetch path runs from
 * FetchAllSavedGames through OnGetSavedCallback to HandleFetchSaves. Matching timestamps or no
 * save at all mean offline data is copied to online and the state becomes Ready. Otherwise the
 * save is opened and read, and its bytes go to AndroidNativeDataStorageLoader. Each failure sets
 * OfflineMode and reports an error.
 */
using GooglePlayGames.BasicApi.SavedGame;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ValtaRo.SDK.NativeDataStorageUtils
{
    public static class AndroidNativeDataStorage
    {
        /// <summary>
        /// Compared with the cloud save's LastModifiedTimestamp by exact equality to decide whether
        /// a download can be skipped. Reset to DateTime.MinValue by TurnOfflineMode.
        /// </summary>
        internal static DateTime LastTimeSave;
        internal static string LastTimeSaveKey = "lastSave";

        static AndroidNativeDataStorage()
        {
            Init();
        }

        private static string accountName = "";
        /// <summary>
        /// PlayerPrefs key for the account name. Init reads it, and TurnOfflineMode writes an empty
        /// name under it.
        /// </summary>
        internal static string accunntNameKey = "accName";

        /// <summary>
        /// Filename searched for among fetched saves, opened by OpenSaveData and passed to
        /// PluginManager.DeleteGame on reset.
        /// </summary>
        private static string saveName = "cloudsave";
        internal static string SaveNameKey{
            get{ return saveName; }
            set{saveName = value; }
        }
        internal static string AccountName {
            get{ 
                return accountName;
            }
            set{
                accountName = value;
            }
        }

        private static ISavedGameMetadata metadata;
        internal static ISavedGameMetadata Metadata {
            get{
                return metadata;
            }
            set{
                metadata = value;
            }
        }

        /// <summary>
        /// Read from PlayGamesPlatform.Instance on each access instead of being cached.
        /// </summary>
        internal static ISavedGameClient SavedGameClient {
            get{ return GooglePlayGames.PlayGamesPlatform.Instance.SavedGame; }
        }

        /// <summary>
        /// Reads and writes only forward to AndroidNativeDataStorageData; the choice between
        /// offline and online dictionaries is made there.
        /// </summary>
        public static void SetInt (string key, int value){ AndroidNativeDataStorageData.SetInt (key, value); }
        public static void SetString (string key, string value){ AndroidNativeDataStorageData.SetString (key, value); }
        public static void SetFloat (string key, float value){ AndroidNativeDataStorageData.SetFloat (key, value); }

        public static int GetInt (string key, int defaultValue){ return AndroidNativeDataStorageData.GetInt (key, defaultValue); }
        public static string GetString (string key, string defaultValue){ return AndroidNativeDataStorageData.GetString (key, defaultValue); }
        public static float GetFloat (string key, float defaultValue){ return AndroidNativeDataStorageData.GetFloat (key, defaultValue); }

        private static void Init()
        {
            AndroidNativeDataStorageLoader.PrefsLoad();
            accountName = PlayerPrefs.GetString(accunntNameKey, "");
            NativeDataStorage.SetUserType (NativeDataStorage.UserType.Unknown);
            NativeDataStorage.SetState (NativeDataStorage.SystemState.Initializing);
            // A missing key counts as enabled, so only a stored 0 takes this branch. Execution
            // continues afterwards, so if the player is already signed in, the fetch below still
            // moves the state to FetchingData.
            if (PlayerPrefs.GetInt ("GPGS_ENABLED", 1) == 0) {
                NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError (NativeDataStorage.ErrorType.AuthenticationError);
            }

            // The static constructor runs Init once, so each handler is attached once.
            PluginManager.LoggedOutGC += TurnOfflineMode;
            PluginManager.LoginInGCSuccessfullEvent += HandleLoginToGC;
            PluginManager.LoginInGCFailEvent += HandleLoginFailToGC;
            // Covers a sign-in that completed before these handlers were attached, when no success
            // event would arrive.
            if (PluginManager.GameCenterIsSignedIn ()) {
                HandleLoginToGC ();
            }
        }

        private static void HandleLoginFailToGC (){
            GARRILIA.Utils.BribeRio.Info ("CloudSavesError: HandleLoginFailToGC");
            NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
            NativeDataStorage.ReportError (NativeDataStorage.ErrorType.AuthenticationError);
        }

        private static void HandleLoginToGC (){
            GetCloudSaves ();
        }

        private static void GetCloudSaves(){
            NativeDataStorage.SetState (NativeDataStorage.SystemState.FetchingData);
            // The try only catches exceptions thrown while starting the request. Asynchronous
            // failures arrive as a status in OnGetSavedCallback.
            try{
                SavedGameClient.FetchAllSavedGames(GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                    OnGetSavedCallback);
            }catch(Exception ex){
                GARRILIA.Utils.BribeRio.Info ("CheckCloudSaves: ex.Message = "+ex.Message);
                NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError (NativeDataStorage.ErrorType.InternalError);
            }
        }

        private static void OnGetSavedCallback(SavedGameRequestStatus status, List<ISavedGameMetadata> listSaveGames){
            // Any non-success status goes to OfflineMode. GetErrorType throws for statuses outside
            // its four error cases, so such a status surfaces as an exception here.
            if (status == SavedGameRequestStatus.Success) {
                if (GARRILIA.Utils.BribeRio.DEBUG)
                    GARRILIA.Utils.BribeRio.Info ("-----> OnGetSavedCallback SUCCESS " + listSaveGames.Count);
                HandleFetchSaves (listSaveGames);
            } else {
                if (GARRILIA.Utils.BribeRio.DEBUG)
                    GARRILIA.Utils.BribeRio.Info ("-----> OnGetSavedCallback FAILED OR CANCELED");
                NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError(GetErrorType(status));
            }
        }

        private static void HandleFetchSaves(List<ISavedGameMetadata> listSaveGames){
            // Linear search for the first save named SaveNameKey. The return inside keeps the
            // no-save fallback below from also running.
            for (int i = 0; i < listSaveGames.Count; i++) {
                if (listSaveGames [i].Filename == SaveNameKey) {
                    if (GARRILIA.Utils.BribeRio.DEBUG)GARRILIA.Utils.BribeRio.Info("Name "+listSaveGames [i].Filename);
                    // An equal timestamp means the local copy matches the cloud one, so offline
                    // data is copied into a new online dictionary and no download happens. Any
                    // difference, even a later local save, downloads the cloud copy.
                    if (listSaveGames [i].LastModifiedTimestamp == LastTimeSave) {
                        if (GARRILIA.Utils.BribeRio.DEBUG)GARRILIA.Utils.BribeRio.Info("TimeStamp same");
                        AndroidNativeDataStorageData.OverrideOnlineDictionary(AndroidNativeDataStorageData.OfflineDictionary.ToDictionary(entry=>entry.Key,entry=>entry.Value));
                        NativeDataStorage.SetState (NativeDataStorage.SystemState.Ready);
                    } else {
                        if (GARRILIA.Utils.BribeRio.DEBUG)GARRILIA.Utils.BribeRio.Info("TimeStamp not same, our: "+LastTimeSave+" Cloud "+listSaveGames [i].LastModifiedTimestamp);
                        NativeDataStorage.SetState (NativeDataStorage.SystemState.DownloadingSave);
                        OpenSaveData(SaveNameKey,OnOpenSave);
                    }
                    // Old is set in both branches. On the download branch it is set while the open
                    // request is still pending.
                    NativeDataStorage.SetUserType (NativeDataStorage.UserType.Old);
                    return;
                }
            }

            // No save with this name: local data becomes the online data and the player is treated
            // as new.
            AndroidNativeDataStorageData.OverrideOnlineDictionary(AndroidNativeDataStorageData.OfflineDictionary.ToDictionary(entry=>entry.Key,entry=>entry.Value));
            NativeDataStorage.SetState (NativeDataStorage.SystemState.Ready);
            NativeDataStorage.SetUserType (NativeDataStorage.UserType.New);
        }

        internal static void OpenSaveData(string saveName, Action<SavedGameRequestStatus, ISavedGameMetadata> callback){
            try{
                // Reads from the network only and resolves conflicts with the UseOriginal
                // strategy; callback receives the status and the metadata. A synchronous exception
                // goes to OfflineMode instead.
                SavedGameClient.OpenWithAutomaticConflictResolution(saveName, GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly, GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseOriginal, callback);
            }catch(Exception ex){
                GARRILIA.Utils.BribeRio.Info ("CheckCloudSaves: ex.Message = "+ex.Message);
                NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError (NativeDataStorage.ErrorType.InternalError);
            }
        }

        private static void OnOpenSave(SavedGameRequestStatus status, ISavedGameMetadata savedGame){
            if(status == SavedGameRequestStatus.Success){
                // The opened metadata is kept in Metadata before its bytes are read.
                Metadata = savedGame;
                LoadGameData(Metadata);
            }else {
                NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError(GetErrorType(status));
            }
        }

        private static void LoadGameData(ISavedGameMetadata game)
        {
            SavedGameClient.ReadBinaryData(game, OnLoadGameDataRead);
        }

        private static void OnLoadGameDataRead(SavedGameRequestStatus status, byte[] data){
            if (status == SavedGameRequestStatus.Success) {
                // The loader first takes in the downloaded bytes, and only then is ResolveConflict
                // run.
                AndroidNativeDataStorageLoader.HandleLoadCloud (data);
                AndroidNativeDataStorageLoader.ResolveConflict();
            } else {
                NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError(GetErrorType(status));
            }
        }
            
        public static void GetAccountName (){
            // Updates only the field; nothing is written to PlayerPrefs here.
            accountName = PluginManager.GetGameCenterPlayerName();
        }

        /// <summary>
        /// Skipped entirely when cloud save is disabled; otherwise the account and the last save time
        /// are forgotten and offline data cleared before saving, so the emptied prefs are what get
        /// written and the next sign-in weighs the cloud copy as a first one does.
        /// </summary>
        private static void TurnOfflineMode (){
            if (!AndroidGameCenterProvider.IsCloudSaveEnabled) {
                return;
            }
            // Cloud Save
            accountName = "";
            LastTimeSave = DateTime.MinValue;
            PlayerPrefs.SetString (accunntNameKey, accountName);
            AndroidNativeDataStorageData.OfflineDictionary.Clear ();
            NativeDataStorage.SetState (NativeDataStorage.SystemState.OfflineMode);
            Synchronize ();
        }

        /// <summary>
        /// OfflineMode writes prefs only. Ready saves to the cloud, then copies online into a new
        /// offline dictionary and writes prefs, so prefs mirror what was just sent. Initializing,
        /// FetchingData, DownloadingSave and Unavailable write nothing.
        /// </summary>
        public static void Synchronize (){ 
            if (NativeDataStorage.State == NativeDataStorage.SystemState.OfflineMode) {
                AndroidNativeDataStorageSaver.PrefsSave ();
            }
            if (NativeDataStorage.State == NativeDataStorage.SystemState.Ready) {
                AndroidNativeDataStorageSaver.CloudSave ();
                AndroidNativeDataStorageData.OverrideOfflineDictionary (AndroidNativeDataStorageData.OnlineDictionary.ToDictionary (entry => entry.Key, entry => entry.Value));
                AndroidNativeDataStorageSaver.PrefsSave ();
            }
        }

        /// <summary>
        /// Touches only the dictionary of the current state. In any other state, or for a key that
        /// is absent, nothing changes.
        /// </summary>
        public static void RemoveKey (string key){
            if (NativeDataStorage.State == NativeDataStorage.SystemState.OfflineMode &&
                AndroidNativeDataStorageData.OfflineDictionary.ContainsKey(key)) {
                AndroidNativeDataStorageData.OfflineDictionary.Remove (key);
            }
            if (NativeDataStorage.State == NativeDataStorage.SystemState.Ready &&
                AndroidNativeDataStorageData.OnlineDictionary.ContainsKey(key)) {
                AndroidNativeDataStorageData.OnlineDictionary.Remove (key);
            }
        }

        /// <summary>
        /// Clears both dictionaries in memory and deletes the cloud save, but writes no prefs and
        /// leaves the state unchanged.
        /// </summary>
        public static void ResetAllValues (){
            AndroidNativeDataStorageData.OfflineDictionary.Clear();
            AndroidNativeDataStorageData.OnlineDictionary.Clear();
            PluginManager.DeleteGame (SaveNameKey);
        }

        /// <summary>
        /// Callers pass only non-success statuses. Success throws ArgumentException, and any status
        /// not listed throws ArgumentOutOfRangeException.
        /// </summary>
        internal static NativeDataStorage.ErrorType GetErrorType(SavedGameRequestStatus status){
            switch (status) {
                case SavedGameRequestStatus.Success:
                    throw new ArgumentException ("No error for success");
                case SavedGameRequestStatus.TimeoutError:
                    return NativeDataStorage.ErrorType.TimeoutError;
                case SavedGameRequestStatus.InternalError:
                    return NativeDataStorage.ErrorType.InternalError;
                case SavedGameRequestStatus.AuthenticationError:
                    return NativeDataStorage.ErrorType.AuthenticationError;
                case SavedGameRequestStatus.BadInputError:
                    return NativeDataStorage.ErrorType.BadInputError;
                default:
                    throw new ArgumentOutOfRangeException(status.ToString (), status, null);
            }
        }

        /// <summary>
        /// Opens the save directly through OnOpenSave, skipping the saved-game list and the
        /// timestamp comparison. The state is not set to DownloadingSave here.
        /// </summary>
        public static void TryReinit (){
            OpenSaveData (SaveNameKey, OnOpenSave);
        }
    }
}
