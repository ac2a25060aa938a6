// Stand-in for the Tapjoy SDK's Unity side: the Android API binding and the scene hooks it is fed; it records what it gets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapjoy
{
    static class Sdk
    {
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    public class SceneCompat
    {
        public readonly object scene;
        public readonly bool isValid;
        public readonly int buildIndex;
        public readonly string name;
        public readonly string path;

        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            this.scene = scene;
            this.isValid = isValid;
            this.buildIndex = buildIndex;
            this.name = name;
            this.path = path;
        }
    }
}

namespace TapjoyUnity.Internal
{
    using TapjoyUnity.Internal.UnityCompat;

    public static class ApiBindingAndroid
    {
        public static bool Installed { get; private set; }
        public static void Install() { Installed = true; }
    }

    public static class UnityDependency
    {
        public static readonly List<string> SceneEvents = new List<string>();
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene) { SceneEvents.Add("active " + newScene.name); }
        public static void OnSceneLoaded(SceneCompat scene, int mode) { SceneEvents.Add("loaded " + scene.name); }
        public static void OnSceneUnloaded(SceneCompat scene) { SceneEvents.Add("unloaded " + scene.name); }
    }
}
