/*
 * Message dialog contract: flags for enablement, visibility, transitions and show or hide queues,
 * an initializer taking a prefab path, Show overloads, Hide, and a button-press event carrying an
 * int. Unlike ILoadingWindow, it does not extend IWindow.
 */
namespace Valtanix.UI.PredefinedWindows
{
    public interface IMessageDialog
    {
        bool IsEnabled { get; }
        bool IsDisabled { get; }
        bool IsShowing { get; }
        bool IsHiding { get; }
        bool IsVisible { get; }
        bool IsHidden { get; }
        bool IsInTransition { get; }
        bool IsRegisteredInShowQueue { get; }
        bool IsRegisteredInHideQueue { get; }

        //*************************************
        // Methods
        //*************************************

        void Initialize(string messageDialogWindowPrefabPath);
        /// <summary>
        /// Buttons are given as a string array or through MessageDialogContent; callback variants
        /// receive an int, like ButtonPressed.
        /// </summary>
        void Show(string title, string text, string[] buttons);
        void Show(string title, string text, string[] buttons, System.Action<int> dialogPressCallback);
        void Show(MessageDialogContent content);
        void Show(MessageDialogContent content, System.Action<int> dialogPressCallback);
        void Hide();

        //*************************************
        // Events
        //*************************************

        event System.Action<int> ButtonPressed;
    }
}
