/*
 * Manages window pools found from a window, either existing only or created on demand, plus pooled
 * instance get and release.
 */
namespace Valtanix.UI
{
    public interface IWindowsPools
    {
        void Initialize();
        void Deinitialize();

        IWindow GetPooledWindowInstance(IWindow originWindow);
        void ReleasePooledWindow(IWindow iwindow);
        IWindowPool GetWindowPool(IWindow iwindow);
        IWindowPool GetOrCreateWindowPool(IWindow iwindow);
    }
}
