/*
 * Contract for a pool of window instances: take, release, prefill by count, and list those in use.
 */
using System.Collections.Generic;

namespace Valtanix.UI
{
    public interface IWindowPool
    {
        List<IWindow> InstancesInUse { get; }
        IWindow GetInstance();
        void RemovePool();
        void ReleaseInstance(IWindow instance);
        void Populate(uint size);
    }
}
