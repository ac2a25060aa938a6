// Stand-in for UnityEngine.SceneManagement: a scene is the builder the host registered under its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        internal readonly int handle;
        readonly string nameValue;
        internal Scene(int handle) { this.handle = handle; nameValue = SceneManager.NameOf(handle); }
        public string name { get { return nameValue; } }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool IsValid() { return handle > 0; }
        /// <summary>
        /// Each load takes a new handle, so a scene loaded twice gets two build indexes here, while
        /// Unity's buildIndex is the scene's fixed place in the build settings.
        /// </summary>
        public int buildIndex { get { return handle - 1; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.live.Where(g => !g.isAsset && g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
    }

    public static partial class SceneManager
    {
        internal static readonly Dictionary<int, string> loaded = new Dictionary<int, string> { { 1, "Main" } };
        static int nextHandle = 2;
        const float LoadTime = 0.5f;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return loaded.Count; } }
        /// <summary>
        /// Always the "Main" scene of handle 1, whereas in Unity a Single load makes the new scene
        /// active.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene(1); }
        public static Scene GetSceneAt(int index) { return new Scene(loaded.Keys.ElementAt(index)); }
        internal static string NameOf(int handle) { return loaded.TryGetValue(handle, out var n) ? n : null; }

        internal static void Reset()
        {
            loaded.Clear();
            loaded[1] = "Main";
            nextHandle = 2;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.scenes.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            Engine.After(LoadTime, () =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var go in GameObject.live.ToArray())
                        if (!go.isAsset && !go.keepOnLoad && go.transform.parent == null) Object.Destroy(go);
                int handle = nextHandle++;
                loaded[handle] = sceneName;
                int previous = Engine.CurrentSceneHandle;
                Engine.CurrentSceneHandle = handle;
                try { build(); }
                finally { Engine.CurrentSceneHandle = previous; }
                sceneLoaded?.Invoke(new Scene(handle), mode);
                op.Complete();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            int handle = loaded.FirstOrDefault(p => p.Value == sceneName).Key;
            if (handle == 0) return null;
            var scene = new Scene(handle);
            foreach (var go in scene.GetRootGameObjects()) Object.Destroy(go);
            loaded.Remove(handle);
            Engine.NextFrame(() =>
            {
                sceneUnloaded?.Invoke(scene);
                op.Complete();
            });
            return op;
        }
    }
}
