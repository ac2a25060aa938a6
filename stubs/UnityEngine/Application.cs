// Stand-in for UnityEngine.Application, Screen and SystemInfo: an Android device, not the editor.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { English = 10 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }

    public static partial class Application
    {
        public static event Action<string> URLOpened;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static string version { get; set; } = "1.0";
        public static string buildGUID { get; set; } = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).ManifestModule.ModuleVersionId.ToString("N");
        public static string identifier { get; set; } = "com.example.game";
        public static int targetFrameRate { get; set; } = 60;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Unity gives the app's own cache folder, but this one is a per-process folder under the
        /// system temp path, created on each read.
        /// </summary>
        public static string temporaryCachePath { get { return Folder("cache"); } }

        static string Folder(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), "game-" + Environment.ProcessId, name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Nothing opens: the URL is only logged and passed to URLOpened listeners.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.Log(LogType.Log, "[device] open URL " + url);
            URLOpened?.Invoke(url);
        }
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static partial class SystemInfo
    {
        public static string operatingSystem { get; set; } = "Android OS 11 / API-30";
    }
}
