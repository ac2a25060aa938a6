/*
 * ICoreService is an empty marker interface. IAsyncCoreService extends it with Initialize,
 * Deinitialize, an IsInitialized flag and events named for each phase.
 */
using System;

namespace Valtanix.Initialization
{
    public interface ICoreService
    {
    }

    public interface IAsyncCoreService : ICoreService
    {
        event Action WillInitialize;
        event Action InitializationSucceeded;
        event Action InitializationFailed;
        event Action WillDeinitialize;
        event Action Deinitialized;

        bool IsInitialized { get; }

        void Initialize();
        void Deinitialize();
    }
}
