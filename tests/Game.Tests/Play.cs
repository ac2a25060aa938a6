using System;
using System.Collections.Generic;
using System.IO;
using Host;

namespace Game.Tests
{
    /// <summary>
    /// The game on the host's scene, with fresh prefs, driven by the player's commands.
    /// </summary>
    public class Play : IDisposable
    {
        public readonly List<string> Output = new List<string>();
        public readonly GameHost Host;
        public readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");

        /// <summary>
        /// Boots at the given 0-based level; past the first, today's daily bonus counts as taken.
        /// afterReset runs on the emptied engine before the scene is built (to register assets).
        /// </summary>
        public Play(int level = 0, bool toMenu = true, Action afterReset = null)
        {
            if (level > 0)
            {
                UnityEngine.PlayerPrefs.UseFile(Prefs);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("currentLevelID", level);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("dbr", DateTime.Now.Date.ToString());
            }
            Host = new GameHost(Output.Add);
            Host.Boot(Prefs, afterReset);
            if (toMenu) Do("wait 3");
        }

        public Play Do(params string[] commands)
        {
            foreach (var c in commands) Host.Execute(c);
            return this;
        }

        /// <summary>
        /// Taps the play area until the condition holds; false if it never does.
        /// </summary>
        public bool TapUntil(Func<bool> condition, int taps = 60)
        {
            for (int i = 0; i < taps && !condition(); i++) Do("tap 0.5 0.4", "wait 0.3");
            return condition();
        }

        public ParkIt.Platform Platform(int chunk)
        {
            return UnityEngine.Object.FindObjectOfType<ScenePrefabsManager>().levelPlatforms[chunk];
        }

        public bool Printed(string text)
        {
            return Output.Exists(line => line.Contains(text));
        }

        public BoardManager.Board Board { get { return BoardManager.Instance.CurrentBoard; } }

        public void Dispose()
        {
            Host.Quit();
            File.Delete(Prefs);
        }
    }
}
