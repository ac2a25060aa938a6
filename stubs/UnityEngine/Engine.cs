// Stand-in for Unity's player loop: the host drives frames through this class (60 a second), registers
// prefabs and scenes, and reads the log. Not a Unity API.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static event Action<LogType, string> LogWritten;
        internal static bool BuildingAssets;
        internal static int CurrentSceneHandle = 1;
        internal static int pendingIO;
        static readonly List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
        static readonly Queue<Action> nextFrame = new Queue<Action>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal class Invocation
        {
            internal readonly string method;
            internal readonly float at;
            internal Invocation(string method, float at) { this.method = method; this.at = at; }
        }

        public static void Reset()
        {
            foreach (var go in GameObject.live.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            GameObject.live.Clear();
            MonoBehaviour.all.Clear();
            pendingDestroy.Clear();
            nextFrame.Clear();
            prefabs.Clear();
            scenes.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            SceneManagement.SceneManager.Reset();
            Physics.Reset();
            CurrentSceneHandle = 1;
        }

        public static void BeginAssets() { BuildingAssets = true; }
        public static void EndAssets() { BuildingAssets = false; }
        public static void RegisterPrefab(string path, Object asset) { prefabs[path] = asset; }
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void Log(LogType type, string message)
        {
            if (LogWritten != null) LogWritten(type, message);
            else Console.WriteLine(message);
        }

        public static void NextFrame(Action action) { lock (nextFrame) nextFrame.Enqueue(action); }

        internal static void After(float realSeconds, Action action)
        {
            float at = Time.realtimeSinceStartup + realSeconds;
            Action check = null;
            check = () => { if (Time.realtimeSinceStartup >= at) action(); else NextFrame(check); };
            NextFrame(check);
        }

        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            NextFrame(() =>
            {
                var go = GameObject.Find(objectName);
                if (go == null) Debug.LogWarning("UnitySendMessage: no object named " + objectName);
                else go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
            });
        }

        public static void RunFor(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            if (pendingIO > 0) System.Threading.SpinWait.SpinUntil(() => pendingIO == 0, 200);
            Action[] actions;
            lock (nextFrame) { actions = nextFrame.ToArray(); nextFrame.Clear(); }
            foreach (var a in actions) Safe(a);
            // Physics steps exactly once a frame here, whereas Unity's physics runs on a fixed
            // timestep and can step zero or several times in one frame.
            Physics.Simulate();
            var snapshot = MonoBehaviour.all.ToArray();
            foreach (var b in snapshot)
                if (!b.destroyed && !b.started && b.isActiveAndEnabled) { b.started = true; b.CallMessage("Start"); }
            foreach (var b in snapshot)
                if (!b.destroyed && b.started && b.isActiveAndEnabled) b.CallMessage("Update");
            foreach (var b in snapshot) if (!b.destroyed) RunInvokes(b);
            foreach (var b in snapshot) ResumeCoroutines(b, false);
            foreach (var b in snapshot)
                if (!b.destroyed && b.started && b.isActiveAndEnabled) b.CallMessage("LateUpdate");
            foreach (var b in MonoBehaviour.all.ToArray()) ResumeCoroutines(b, true);
            Input.EndFrame();
            ProcessDestroys();
        }

        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        static void RunInvokes(MonoBehaviour b)
        {
            foreach (var inv in b.invokes.ToArray())
            {
                if (inv.at > Time.time) continue;
                b.invokes.Remove(inv);
                if (b.destroyed) return;
                b.CallMessage(inv.method);
            }
        }

        static void ResumeCoroutines(MonoBehaviour b, bool endOfFrame)
        {
            if (b.destroyed) return;
            foreach (var c in b.coroutines.ToArray())
                if (!c.done && c.Ready(endOfFrame)) c.Advance();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
        }

        static void ProcessDestroys()
        {
            var due = pendingDestroy.Where(p => p.Key <= Time.time).ToList();
            foreach (var p in due) pendingDestroy.Remove(p);
            foreach (var p in due) if (!p.Value.destroyed) DestroyNow(p.Value);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                GameObject.live.Remove(go);
            }
            else if (obj is Component c) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b && b.awoken)
            {
                if (active && b.enabled) b.CallMessage("OnDisable");
                b.CallMessage("OnDestroy");
                b.StopAllCoroutines();
                b.invokes.Clear();
                MonoBehaviour.all.Remove(b);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in MonoBehaviour.all.ToArray()) if (!b.destroyed) b.CallMessage("OnApplicationPause", paused);
            foreach (var b in MonoBehaviour.all.ToArray()) if (!b.destroyed) b.CallMessage("OnApplicationFocus", !paused);
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent here; Unity, when the player quits, also tears down
            // the loaded objects, which sends OnDisable and OnDestroy.
            foreach (var b in MonoBehaviour.all.ToArray()) if (!b.destroyed) b.CallMessage("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
