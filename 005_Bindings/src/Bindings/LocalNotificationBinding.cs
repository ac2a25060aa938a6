/*
 * Clears scheduled game notifications at start and whenever the app resumes, and has the PM
 * singleton schedule new ones when the app pauses. It does this by listening to the static pause
 * event from ApplicationPauseHelper.
 */
using System;
using CrossRoad;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Bindings
{
    public class LocalNotificationBinding : MonoBehaviour
    {
        public static bool test = true;

        /// <summary>
        /// The event is static, so without this unsubscribe it would keep calling into this
        /// component after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            ApplicationPauseHelper.ApplicationPausedEvent -= ApplicationPaused;
        }

        void Start()
        {
            ClearNotifications();
            // Clearing comes first, so nothing is left over from an earlier session before pause
            // and resume handling starts.
            ApplicationPauseHelper.ApplicationPausedEvent += ApplicationPaused;
        }

        void GameManager_OnCityChanged(int level)
        {
        }

        void ApplicationPaused(bool paused)
        {
            if (paused)
            {
                // Needs CrossRoad.PM.Instance to exist already, or this throws when the app is paused.
                CrossRoad.PM.Instance.RegisterNotification();
            }
            else
            {
                ClearNotifications();
            }
        }

        void ClearNotifications()
        {
            PluginManager.ClearGameNotifications();
        }
    }
}
