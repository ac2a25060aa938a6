/*
 * A window with a settable float loading progress value.
 */
namespace Valtanix.UI.PredefinedWindows
{
    public interface ILoadingWindow : IWindow
    {
        float LoadingProgress { get; set; }
    }
}
