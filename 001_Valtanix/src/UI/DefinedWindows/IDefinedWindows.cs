/*
 * Deprecated contract exposing a loading window, message dialog and activity window, the same
 * three members IPredefinedWindows declares.
 */
using Valtanix.UI.PredefinedWindows;

namespace Valtanix.UI.DefinedWindows
{
    [System.Obsolete("IDefinedWindows is obsolete and will be removed. Use IPredefiendWindows instead.")]
    public interface IDefinedWindows
    {
        ILoadingWindow LoadingWindow { get; }
        IMessageDialog MessageDialog { get; }
        IWindow ActivityWindow { get; }
    }
}
