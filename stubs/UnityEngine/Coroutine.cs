// Stand-in for UnityEngine's coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            switch (waiting)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.realtimeSinceStartup >= resumeAt;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine c: return !endOfFrame && c.done;
                case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
                default: return !endOfFrame;
            }
        }

        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waiting = current;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (current is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
            if (!done) Stop();
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// Always false in this stub, unlike Unity, where keepWaiting stays true until waitTime
        /// seconds of real time have passed; here the coroutine times the wait itself through
        /// resumeAt.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// A plain event here: a handler added after Complete is never called, whereas Unity calls
        /// a handler registered on an already finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
