/*
 * Exposes the three predefined windows: loading window, message dialog and activity window.
 */
namespace Valtanix.UI.PredefinedWindows
{
    public interface IPredefinedWindows
    {
        ILoadingWindow LoadingWindow { get; }
        IMessageDialog MessageDialog { get; }
        IWindow ActivityWindow { get; }
    }
}
