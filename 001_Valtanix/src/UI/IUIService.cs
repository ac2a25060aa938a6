/*
 * Declares the UI service contract: a rendering camera and layer, a safe-area flag, access to
 * predefined windows and window pools, window lifecycle, focus, transition and button events, and
 * operations to register, load, unload, show, hide and look up windows and the window history. It
 * is an IAsyncCoreService. Its attributes carry a config key for the implementation type, a
 * default type name, and FailCoreInitializationOnServiceInitializationFail set to true.
 */
using UnityEngine;
using System.Collections.Generic;
using Valtanix.UI.DefinedWindows;
using Valtanix.UI.PredefinedWindows;
using Valtanix.Initialization;

namespace Valtanix.UI
{
    /// <summary>
    /// Service that handles UI elements. UI elements must be preallocated in an asset bundle that can be preloaded by the default LoadingWindow of the game.
    /// </summary>
    [ServiceTypeKeyAttribute(TypeKey = "servicesFacade/servicesConfig/uiModuleType", DefaultType = "Valtanix.UI.UIService")]
    [ServiceInitializationConfiguration(FailCoreInitializationOnServiceInitializationFail = true)]
    public interface IUIService : IAsyncCoreService
    {
        Camera Camera { get; }
        int Layer { get; }
        bool IsShrankToSafeArea { get; }

        /// <summary>
        /// Kept next to PredefinedWindows, which offers the same three windows through the newer
        /// interface.
        /// </summary>
        [System.Obsolete("DefinedWindows is obsolete and will be removed in the future. Use PredefinedWindows instead.")]
        IDefinedWindows DefinedWindows { get; }
        IPredefinedWindows PredefinedWindows { get; }
        IWindowsPools WindowsPools { get; }

        event System.Action<IWindow> WindowHidden;
        event System.Action<IWindow> WindowShown;
        event System.Action<IWindow> WindowDisabled;
        event System.Action<IWindow> WindowEnabled;
        event System.Action<IWindow> WindowWillShow;
        event System.Action<IWindow> WindowWillHide;
        event System.Action<IFocusable> WindowFocused;

        event System.Action<IFocusable> WindowUnfocused;
        /// <summary>
        /// Each transition event passes two IHistoryTrigger values, while the focus events pass a
        /// single IFocusable.
        /// </summary>
        event System.Action<IHistoryTrigger, IHistoryTrigger> TransitionWillStart;
        event System.Action<IHistoryTrigger, IHistoryTrigger> TransitionEnded;
        event System.Action<string> ButtonClicked;
        void RegisterWindow(IWindow window);
        IWindow LoadAndRegisterWindow(string resourcesPath, string overrideKey = "");
        void UnloadRegisteredWindow(IWindow window);
        void UnloadRegisteredWindow(string windowKey);
        IWindow GetCurrentFocusedWindow();
        IWindow GetTopHistoryWindow();
        System.Collections.Generic.List<IWindow> GetWindowsHistory();
        IWindow HideCurrentFocusedWindow();
        void DropWindowsFromGroup(string groupKey);
        void PushWindowToHistory(string windowKey);
        /// <summary>
        /// Removal takes an IHistoryTrigger, whereas PushWindowToHistory takes a window key string.
        /// </summary>
        void RemoveWindowFromHistory(IHistoryTrigger window);
        IWindow GetWindow(string key);
        /// <summary>
        /// Lookup comes in key, runtime-type and generic forms; the generic forms restrict T to
        /// reference types implementing IWindow.
        /// </summary>
        IWindow GetWindow(System.Type windowType);
        T GetWindow<T>() where T : class, IWindow;
        T GetWindow<T>(string key) where T : class, IWindow;
        System.Collections.Generic.List<T> GetWindows<T>() where T : class, IWindow;
        IWindow ShowWindow(string key);
        IWindow HideWindow(string key);
        void CleanUpCanvases();
        void LookForNewWindows();
    }
}
