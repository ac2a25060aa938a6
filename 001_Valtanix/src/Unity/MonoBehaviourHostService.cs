/*
 * Relays Unity's frame, pause, focus, quit and disable messages to subscribers, fires timed
 * callbacks from its own Update, and runs coroutines that can report when they finish. Timed
 * callbacks sit in a list that is polled each frame. A coroutine started with a callback runs
 * inside a wrapper, and the wrappers map lets StopCoroutine stop the wrapper Unity is actually
 * running when it is given the original enumerator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Valtanix.Unity
{
    /// <summary>
    /// Passes its MonoBehaviour messages on as events, runs coroutines and calls callbacks after a
    /// delay, for services that are not MonoBehaviours themselves.
    /// </summary>
    public class MonoBehaviourHostService : MonoBehaviour, IMonoBehaviourHostService
    {
        /// <summary>
        /// At is an absolute time on the clock that Realtime selects; InvokeAfter(cb, 2) at
        /// Time.time 10 stores At 12, which fires on the first Update where Time.time has reached
        /// 12.
        /// </summary>
        private class DelayedCall
        {
            public Action Callback;
            public float At;
            public bool Realtime;
        }

        private Action update;
        private Action lateUpdate;
        private readonly List<DelayedCall> delayedCalls = new List<DelayedCall>();
        /// <summary>
        /// Enumerators started with a callback run inside a wrapper, so stopping needs the wrapper.
        /// </summary>
        private readonly Dictionary<IEnumerator, IEnumerator> wrappers = new Dictionary<IEnumerator, IEnumerator>();

        event Action IMonoBehaviourHostService.Update { add { update += value; } remove { update -= value; } }
        event Action IMonoBehaviourHostService.LateUpdate { add { lateUpdate += value; } remove { lateUpdate -= value; } }
        public event Action<bool> ApplicationPause;
        public event Action<bool> ApplicationFocus;
        public event Action ApplicationQuit;
        public event Action Disable;

        /// <summary>
        /// Time.time is scaled, so while timeScale is 0 this call waits; the realtime variant keeps
        /// counting.
        /// </summary>
        public void InvokeAfter(Action callback, float time)
        {
            delayedCalls.Add(new DelayedCall { Callback = callback, At = Time.time + time });
        }

        public void InvokeAfterRealtime(Action callback, float time)
        {
            delayedCalls.Add(new DelayedCall { Callback = callback, At = Time.realtimeSinceStartup + time, Realtime = true });
        }

        public void CancelInvokeAfter(Action callback)
        {
            delayedCalls.RemoveAll(c => c.Callback == callback);
        }

        public Coroutine StartCoroutine(IEnumerator coroutineEnumerator, Action<IEnumerator> callback)
        {
            var wrapper = RunThenCall(coroutineEnumerator, callback);
            // The indexer is used rather than Add, so starting the same enumerator twice replaces
            // its wrapper entry instead of throwing.
            wrappers[coroutineEnumerator] = wrapper;
            return StartCoroutine(wrapper);
        }

        void IMonoBehaviourHostService.StopCoroutine(IEnumerator coroutineEnumerator)
        {
            IEnumerator wrapper;
            if (wrappers.TryGetValue(coroutineEnumerator, out wrapper))
            {
                wrappers.Remove(coroutineEnumerator);
                StopCoroutine(wrapper);
            }
            else
            {
                StopCoroutine(coroutineEnumerator);
            }
        }

        private IEnumerator RunThenCall(IEnumerator coroutineEnumerator, Action<IEnumerator> callback)
        {
            // Yielding an IEnumerator runs it as a nested coroutine, and this wrapper resumes only
            // after it completes.
            yield return coroutineEnumerator;
            wrappers.Remove(coroutineEnumerator);
            if (callback != null) callback(coroutineEnumerator);
        }

        private void Update()
        {
            // Looping over a snapshot lets callbacks add or cancel delayed calls during the loop;
            // calls added now are first checked next frame.
            foreach (var call in delayedCalls.ToArray())
            {
                if ((call.Realtime ? Time.realtimeSinceStartup : Time.time) < call.At) continue;
                // The entry is removed before invoking, so a callback that throws is not retried
                // next frame.
                delayedCalls.Remove(call);
                call.Callback();
            }
            // Delayed calls fire before the Update subscribers in the same frame.
            if (update != null) update();
        }

        private void LateUpdate()
        {
            if (lateUpdate != null) lateUpdate();
        }

        private void OnApplicationPause(bool paused)
        {
            if (ApplicationPause != null) ApplicationPause(paused);
        }

        private void OnApplicationFocus(bool focused)
        {
            if (ApplicationFocus != null) ApplicationFocus(focused);
        }

        private void OnApplicationQuit()
        {
            if (ApplicationQuit != null) ApplicationQuit();
        }

        private void OnDisable()
        {
            if (Disable != null) Disable();
        }
    }
}
