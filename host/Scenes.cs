using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds what the Unity scenes and prefabs would hold, with the Inspector's values. Objects are
    /// made inactive, filled in, then switched on, so Awake sees its fields set as in a loaded scene.
    /// Art is blank: renderers and images without pictures.
    /// </summary>
    public static partial class Scenes
    {
        static GameHost host;

        public static void Build(GameHost gameHost)
        {
            host = gameHost;
            Engine.BeginAssets();
            Engine.RegisterPrefab("Prefabs/ScenePrefab", ScenePrefabAsset());
            Engine.RegisterPrefab("LanteraVideoPrefab", LanteraVideoAsset());
            Engine.RegisterPrefab("ValvitixBannerPrefab", ValvitixBannerAsset());
            Engine.EndAssets();
            Engine.RegisterScene("Levels", () => Node("Levels", null).AddComponent<ScenePrefabsManager>());
            BuildMain();
        }

        static GameObject Node(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        static MeshRenderer Mesh(string name, Transform parent, Vector3 size, params string[] materials)
        {
            var r = Add<MeshRenderer>(Node(name, parent));
            r.localSize = size;
            r.sharedMaterials = Array.ConvertAll(materials.Length > 0 ? materials : new[] { name }, m => new Material((Shader)null) { name = m });
            return r;
        }

        static SpriteRenderer Glow(string name, Transform parent, bool on)
        {
            var r = Add<SpriteRenderer>(Node(name, parent));
            r.enabled = on;
            return r;
        }

        static T Trigger<T>(string name, Transform parent, Vector3 pos, Vector3 size) where T : MonoBehaviour
        {
            var go = Node(name, parent, pos.x, pos.y, pos.z);
            var box = Add<BoxCollider>(go);
            box.isTrigger = true;
            box.size = size;
            return Add<T>(go);
        }
    }
}
