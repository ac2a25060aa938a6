// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the lifecycle messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
    }

    public partial class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy)
                {
                    if (value) b.CallMessage("OnEnable");
                    else b.CallMessage("OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return methods[(type, name)] = m;
            }
        }

        internal bool Receive(string name, object value)
        {
            var m = FindMethod(GetType(), name);
            if (m == null) return false;
            var result = m.GetParameters().Length == 0 ? m.Invoke(this, null) : m.Invoke(this, new[] { value });
            if (result is IEnumerator e) StartCoroutine(e);
            return true;
        }

        internal object CallMessage(string name, params object[] args)
        {
            var m = FindMethod(GetType(), name);
            if (m == null) return null;
            try
            {
                var result = m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator e && (name == "Start" || name.StartsWith("On"))) return StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                return null;
            }
        }

        internal void OnBecameActive()
        {
            if (!awoken)
            {
                awoken = true;
                all.Add(this);
                CallMessage("Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled) CallMessage("OnEnable");
        }

        internal void OnBecameInactive()
        {
            if (!awoken) return;
            if (enabled) CallMessage("OnDisable");
            foreach (var c in coroutines.ToArray()) c.Stop();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(GetType(), methodName);
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(e);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.root == routine) c.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { invokes.Add(new Engine.Invocation(methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
    }
}
