using UnityEngine;

namespace Valtanix.UI
{
    /// <summary>
    /// A window is a UI element that can be registered to the IUIService. It can be shown and hidden by the service.
    /// </summary>
    public interface IWindow : IUIElement
    {
        string Key { get; }
        string SourceScene { get; }
        int RenderLayer { get; }
        int RenderOffset { get; }
        Canvas Canvas { get; }
        string Group { get; }
        /// <summary>
        /// The key can change after registration, so anything that caches a window by key should
        /// follow this event.
        /// </summary>
        event System.Action<string, string> KeyChanged;
        /// <summary>
        /// Completion is reported through the callback, so work that depends on the drop belongs
        /// there rather than after the call.
        /// </summary>
        void Drop(System.Action callback);
    }
}
