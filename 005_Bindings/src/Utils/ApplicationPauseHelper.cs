using UnityEngine;


namespace Utils
{
    /// <summary>
    /// Merges the pause and focus callbacks into a single event that fires only when the state
    /// changes.
    /// </summary>
    public class ApplicationPauseHelper : MonoBehaviour
    {
        public delegate void ApplicationPausedDelegate(bool paused);
        public static event ApplicationPausedDelegate ApplicationPausedEvent;
        public static bool IsApplicationPaused { get; private set; }

        /// <summary>
        /// Called when the application is paused by the user.
        /// </summary>
        /// <param name="paused">
        /// True means the player has just paused the game.
        /// False means the player has just resumed from a paused state.
        /// </param>
        void OnApplicationPause(bool paused)
        {
            SetPauseState(paused);
        }

        /// <summary>
        /// Called when the Game Object (not necessarily the application) loses focus.
        /// This can occur when the user hits the 'home' button on iPhone, etc.
        /// </summary>
        /// <param name="hasFocus">
        /// True means the application has just obtained focus.
        /// False means the application has just lost focus.
        /// </param>
        void OnApplicationFocus(bool hasFocus)
        {
            // Losing focus counts as pausing, so a reminder can be scheduled even when the app is
            // not fully paused.
            SetPauseState(!hasFocus);
        }

        void SetPauseState(bool paused)
        {
            // Pause and focus often arrive together; this check stops the second one from firing
            // the event again, which would schedule or clear reminders twice.
            if (IsApplicationPaused != paused)
            {
                IsApplicationPaused = paused;

                if (ApplicationPausedEvent != null)
                {
                    ApplicationPausedEvent(paused);
                }
            }
        }

    }
}
