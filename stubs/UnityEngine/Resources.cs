// Stand-in for UnityEngine.Resources: prefabs the host registered, and the data files shipped in Resources/ folders.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static Object Load(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out var asset)) return asset;
            foreach (var ext in new[] { ".json", ".txt", "" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        /// <summary>
        /// Already complete when returned, whereas Unity's unload finishes on a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public partial class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }
}

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
        }
    }
}
