// Stand-in for the Android device's dialogs (android.app.AlertDialog.Builder): a dialog shown is printed.
using UnityEngine;

namespace JavaStandIns
{
    [JavaClass("android.app.AlertDialog$Builder")]
    public class AlertDialogBuilder
    {
        string title, message, button;

        public AlertDialogBuilder(Activity context) { }

        public AlertDialogBuilder setTitle(string text) { title = text; return this; }
        public AlertDialogBuilder setMessage(string text) { message = text; return this; }
        /// <summary>
        /// The listener is dropped, so no click callback ever runs.
        /// </summary>
        public AlertDialogBuilder setPositiveButton(string text, object listener) { button = text; return this; }

        public void show()
        {
            Engine.Log(LogType.Log, "[device] dialog " + title + " / " + message + " [" + button + "]");
        }
    }
}
