using UnityEngine;

namespace ValtaRo.SDK.NativeDataStorageUtils
{
    /// <summary>
    /// Cloud save follows Google Play Games: it is off while the stored GPGS_ENABLED is 0.
    /// </summary>
    public static class AndroidGameCenterProvider
    {
        public static bool IsCloudSaveEnabled { get { return PlayerPrefs.GetInt ("GPGS_ENABLED", 1) == 1; } }
    }
}
