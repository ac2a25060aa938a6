// Stand-in for UnityEngine.GameObject: components, activation and the messages it sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        internal int sceneHandle;
        Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.BuildingAssets;
            sceneHandle = Engine.CurrentSceneHandle;
            if (!isAsset) live.Add(this);
            Attach(new Transform());
        }

        public Transform transform { get { return transformValue; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (var t = transformValue; t != null; t = t.parent) if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            if (!isAsset && (c is Collider || c is Collider2D || c is Rigidbody || c is Rigidbody2D)) Physics.bodies.Add(c);
            if (c is Transform t)
            {
                transformValue = t;
                components.Insert(0, t);
            }
            else components.Add(c);
        }

        internal void ReplaceTransform(RectTransform rect)
        {
            var old = transformValue;
            components.Remove(old);
            Attach(rect);
            rect.CopyFrom(old);
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive) Activate();
            else if (wasActive && !isActive) Deactivate();
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (var child in transformValue.children.ToArray())
                foreach (var go in child.gameObject.Hierarchy()) yield return go;
        }

        IEnumerable<GameObject> ActiveHierarchy()
        {
            if (!activeSelfValue) yield break;
            yield return this;
            foreach (var child in transformValue.children.ToArray())
                foreach (var go in child.gameObject.ActiveHierarchy()) yield return go;
        }

        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var go in ActiveHierarchy().ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) b.OnBecameActive();
        }

        void Deactivate()
        {
            foreach (var go in Hierarchy().ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) b.OnBecameInactive();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                var rect = new RectTransform();
                ReplaceTransform(rect);
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (c is MonoBehaviour b && activeInHierarchy) b.OnBecameActive();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var gos = includeInactive ? Hierarchy() : (activeInHierarchy || isAsset ? ActiveHierarchy() : Enumerable.Empty<GameObject>());
            return gos.SelectMany(go => go.components).Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transformValue; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent(typeof(T));
                if (found != null) return (T)(object)found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in live.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                // A leading slash is trimmed and the path is matched by its end here, so it may
                // sit under any parent, whereas in Unity a leading slash means the path starts at
                // a root object.
                if (name.Contains("/") ? PathOf(go).EndsWith(name.TrimStart('/')) : go.name == name) return go;
            }
            return null;
        }

        static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) received |= b.Receive(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
