/*
 * Public static front for key-value save data. Each read, write, remove, sync and reset passes
 * through a private underscore wrapper to AndroidNativeDataStorage. It also holds the shared
 * system state, the user type and the events. AndroidNativeDataStorage drives these through the
 * internal setters as sign-in, fetch and download progress. Getters called without a default fall
 * back to 0, "" or 0f.
 */
using System;
using System.Collections.Generic;

namespace ValtaRo.SDK
{
    public class NativeDataStorage : GARRILIA.AbstractManager.AbstractManager
    {
        /// <summary>
        /// The logged availability is only whether State differs from Unavailable when this type
        /// initializes. No cloud service is queried.
        /// </summary>
        static NativeDataStorage()
        {
            if(GARRILIA.Utils.BribeRio.DEBUG)GARRILIA.Utils.BribeRio.Info("iCloud is " + (_IsCloudAvalible() ? "available." : "NOT available."));
        }

        public enum ErrorType
        {
            /// <summary>
            /// Negative codes. AndroidNativeDataStorage.GetErrorType maps the first four from Play
            /// Games statuses; SaveFailed has no mapping there.
            /// </summary>
            TimeoutError = -1,
            InternalError = -2,
            AuthenticationError = -3,
            BadInputError = -4,
            SaveFailed =-5,
        }

        public enum SystemState
        {
            Unavailable,
            Initializing,
            FetchingData,
            DownloadingSave,
            OfflineMode,
            Ready
        }

        public enum UserType
        {
            New,
            Old,
            Unknown,
        }

        private static SystemState state = SystemState.Unavailable;
        public static SystemState State{get{ return state; }}
        public static event Action<SystemState> StateChange;

        /// <summary>
        /// Starts as New, but AndroidNativeDataStorage.Init sets Unknown first and the cloud fetch
        /// later picks Old or New.
        /// </summary>
        private static UserType userType = UserType.New;
        public static UserType TypeOfUser{ get{ return userType; } }
        public static event Action<ErrorType> ErrorOccurred;
        /// <summary>
        /// A plain public field rather than an event, so assigning it replaces any earlier handler.
        /// It takes two dictionaries and a callback that receives one dictionary.
        /// </summary>
        public static Action<Dictionary<string,object>,Dictionary<string,object>,Action<Dictionary<string,object>>> ResolveConflict;

        internal static void SetUserType(UserType type){ userType = type; }
        internal static void ReportError(ErrorType error) {
            if(ErrorOccurred != null)ErrorOccurred (error);
        }
        /// <summary>
        /// StateChange fires only when there is a subscriber and the value actually changes. For
        /// example, a second Ready after Ready stores Ready again and raises nothing. The else
        /// branch still stores the value when nobody listens.
        /// </summary>
        internal static void SetState(SystemState state)
        {
            if (StateChange != null && NativeDataStorage.state != state)
            {
                NativeDataStorage.state = state;
                StateChange(state);
            }
            else
            {
                NativeDataStorage.state = state;
            }
        }

        private static void _SetIntNative (string key,int value){NativeDataStorageUtils.AndroidNativeDataStorage.SetInt(key, value);}
        private static void _SetStringNative (string key,string value){NativeDataStorageUtils.AndroidNativeDataStorage.SetString(key, value);}
        private static void _SetFloatNative (string key,float value){NativeDataStorageUtils.AndroidNativeDataStorage.SetFloat(key, value);}

        private static int _GetIntNative (string key,int defaultValue){return NativeDataStorageUtils.AndroidNativeDataStorage.GetInt(key, defaultValue);}
        private static string _GetStringNative (string key,string defaultValue){return NativeDataStorageUtils.AndroidNativeDataStorage.GetString(key, defaultValue);}
        private static float _GetFloatNative (string key,float defaultValue){return NativeDataStorageUtils.AndroidNativeDataStorage.GetFloat(key, defaultValue);}

        /// <summary>
        /// Reads the state field directly rather than calling into the Android storage.
        /// </summary>
        private static bool _IsCloudAvalible(){return State != SystemState.Unavailable;}
        private static void _Synchronize (){NativeDataStorageUtils.AndroidNativeDataStorage.Synchronize();}
        private static void _ResetAllValues (){NativeDataStorageUtils.AndroidNativeDataStorage.ResetAllValues();}

        private static void _RemoveKey (string key){NativeDataStorageUtils.AndroidNativeDataStorage.RemoveKey(key);}

        private static void _Reinitialize(){NativeDataStorageUtils.AndroidNativeDataStorage.TryReinit();}

        /// <summary>
        /// Reopens the cloud save directly, skipping the list fetch and timestamp check; see
        /// AndroidNativeDataStorage.TryReinit.
        /// </summary>
        public static void Reinitialize(){_Reinitialize();}
        public static void Synchronize (){_Synchronize ();}
        public static void ResetValues (){_ResetAllValues ();}

        public static void SetInt (string key, int value){_SetIntNative (key, value);}
        public static void SetString (string key, string value){_SetStringNative (key, value);}
        public static void SetFloat (string key, float value){_SetFloatNative (key, value);}

        /// <summary>
        /// Overloads without a default use 0, "" and 0f for a missing key.
        /// </summary>
        public static int GetInt (string key){ return _GetIntNative (key, 0);}
        public static string GetString (string key){return _GetStringNative (key, "");}
        public static float GetFloat (string key){ return _GetFloatNative (key, 0f);}


        public static int GetInt (string key, int defaultValue){ return _GetIntNative (key, defaultValue);}
        public static string GetString (string key, string defaultValue){ return _GetStringNative (key, defaultValue);}
        public static float GetFloat (string key, float defaultValue){ return _GetFloatNative (key, defaultValue);}


        /// <summary>
        /// Removes the key only from the dictionary that matches the current state; see
        /// AndroidNativeDataStorage.RemoveKey.
        /// </summary>
        public static void RemoveKey (string key){_RemoveKey (key);}
     }
}
