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

        public Play(bool toMenu = true)
        {
            Host = new GameHost(Output.Add);
            Host.Boot(Prefs);
            if (toMenu) Do("wait 3");
        }

        public Play Do(params string[] commands)
        {
            foreach (var c in commands) Host.Execute(c);
            return this;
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
