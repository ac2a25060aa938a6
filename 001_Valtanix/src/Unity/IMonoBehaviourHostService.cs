/*
 * Declares events for update, late update, pause, focus, quit and disable, along with delayed-call
 * and coroutine operations. Its attributes carry a config key, a default implementation type name,
 * and FailCoreInitializationOnServiceInitializationFail set to true.
 */
using UnityEngine;
using System.Collections;
using System;
using Valtanix.Core;
using Valtanix.Initialization;

namespace Valtanix.Unity
{
    /// <summary>
    /// The service makes it possible for components representing Core services to subscribe to the MonoBehaviour event methods and receive Coroutines.
    /// </summary>
    [ServiceTypeKeyAttribute(TypeKey = "servicesFacade/servicesConfig/monoBehaviourHostServiceType", DefaultType = "Valtanix.Unity.MonoBehaviourHostService")]
    [ServiceInitializationConfiguration(FailCoreInitializationOnServiceInitializationFail = true)]
    public interface IMonoBehaviourHostService : ICoreService
    {
        event Action Update;
        event Action LateUpdate;
        event Action<bool> ApplicationPause;
        event Action<bool> ApplicationFocus;
        event Action ApplicationQuit;
        event Action Disable;

        /// <summary>
        /// The delay is a float; CancelInvokeAfter identifies the call by its callback delegate
        /// instead of a handle.
        /// </summary>
        void InvokeAfterRealtime(Action callback, float time);
        void InvokeAfter(Action callback, float time);
        void CancelInvokeAfter(Action callback);
        Coroutine StartCoroutine(IEnumerator coroutineEnumerator);
        /// <summary>
        /// This overload also takes a callback that receives an IEnumerator.
        /// </summary>
        Coroutine StartCoroutine(IEnumerator coroutineEnumerator, Action<IEnumerator> callback);
        void StopCoroutine(IEnumerator coroutineEnumerator);
    }
}
