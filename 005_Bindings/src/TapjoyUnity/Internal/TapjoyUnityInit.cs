/*
 * On the first Awake of any instance, installs the Android API binding and forwards Unity's scene
 * events and scene queries to UnityDependency. Each Scene is turned into a SceneCompat by Wrap. A
 * static flag makes every later instance skip the setup, so the handlers are attached only once.
 */
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal
{
	public sealed class TapjoyUnityInit : MonoBehaviour
	{
		private static bool initialized = false;
		void Awake()
		{
			if (!initialized)
			{
				// The flag is set before any setup work, so a second Awake never adds duplicate
				// scene handlers.
				initialized = true;
				ApiBindingAndroid.Install();
				SceneManager.activeSceneChanged += delegate (Scene oldScene, Scene newScene)
				{
					UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
				};

				SceneManager.sceneLoaded += delegate (Scene scene, LoadSceneMode mode)
				{
					UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
				};

				SceneManager.sceneUnloaded += delegate (Scene scene)
				{
					UnityDependency.OnSceneUnloaded(Wrap(scene));
				};
				UnityDependency.sceneCount = delegate () { return SceneManager.sceneCount; };
				UnityDependency.GetActiveScene = delegate () { return Wrap(SceneManager.GetActiveScene()); };
				UnityDependency.GetSceneAt = delegate (int index) { return Wrap(SceneManager.GetSceneAt(index)); };
				UnityDependency.ToJson = JsonUtility.ToJson;
			}
		}

		static SceneCompat Wrap(Scene scene)
		{
			// Copies validity, build index, name and path as they are at call time, so the
			// SceneCompat does not follow later changes to the scene.
			return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
		}
	}
}
