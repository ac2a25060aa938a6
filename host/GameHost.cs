using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays Unity's part: builds the scene, runs the player loop and turns typed commands into input.
    /// </summary>
    public class GameHost
    {
        readonly Action<string> output;
        public readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();

        public GameHost(Action<string> output)
        {
            this.output = output;
        }

        public void Boot(string prefsFile)
        {
            Engine.Reset();
            PluginManager.Reset();
            LevelManager.currentLevelChunkID = 0;
            PlayerPrefs.UseFile(prefsFile);
            Screen.width = 1080;
            Screen.height = 1920;
            Engine.LogWritten += (type, message) => output(type == LogType.Log ? message : type + ": " + message);
            if (Environment.GetEnvironmentVariable("GAME_HOST_MAP") == null)
                UnityEngine.Networking.UnityWebRequest.HostMap["video-ads.example"] = "127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVERS_PORT") ?? "5055");
            Scenes.Build(this);
            BoardManager.Instance.OnBoardShow += board => output("[board] " + board);
            Engine.Step();
        }

        public void Quit()
        {
            Engine.Quit();
        }

        static Vector2 ScreenPoint(string x, string y)
        {
            return new Vector2(float.Parse(x, CultureInfo.InvariantCulture) * Screen.width, float.Parse(y, CultureInfo.InvariantCulture) * Screen.height);
        }

        /// <summary>
        /// Runs one command; false once the player quits.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            try
            {
                switch (words[0])
                {
                    case "tap":
                        Input.SetPointer(true, ScreenPoint(words[1], words[2]));
                        Engine.Step();
                        Input.SetPointer(false, ScreenPoint(words[1], words[2]));
                        Engine.Step();
                        break;
                    case "hold":
                        Input.SetPointer(true, ScreenPoint(words[1], words[2]));
                        Engine.RunFor(float.Parse(words[3], CultureInfo.InvariantCulture));
                        Input.SetPointer(false, ScreenPoint(words[1], words[2]));
                        Engine.Step();
                        break;
                    case "press":
                        Press(words[1]);
                        break;
                    case "key":
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                        Input.SetKey(key, true);
                        Engine.Step();
                        Input.SetKey(key, false);
                        Engine.Step();
                        break;
                    case "wait":
                        Engine.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "pause":
                        Engine.SendApplicationPause(true);
                        Engine.Step();
                        break;
                    case "resume":
                        Engine.SendApplicationPause(false);
                        Engine.Step();
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        return false;
                    default:
                        output("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is ArgumentException)
            {
                output("usage: tap X Y | hold X Y SECONDS | press BUTTON | key KEY | wait SECONDS | pause | resume | show | quit");
            }
            return true;
        }

        public bool Press(string name)
        {
            Button button;
            if (!Buttons.TryGetValue(name, out button) || !InSight(button))
            {
                output("no button " + name + " to press");
                return false;
            }
            button.onClick.Invoke();
            Engine.Step();
            return true;
        }

        /// <summary>
        /// A button can be pressed while it is active and interactable, on a board that is shown.
        /// </summary>
        static bool InSight(Button button)
        {
            return button.isActiveAndEnabled && button.IsInteractable() && InSight(button.transform);
        }

        /// <summary>
        /// Not on a board that is hidden, nor on a panel slid out of the screen.
        /// </summary>
        static bool InSight(Transform t)
        {
            var board = t.GetComponentInParent<BoardAnim>();
            if (board != null && !board.isShown) return false;
            for (; t != null; t = t.parent)
            {
                var slide = t.GetComponent<GuiRectAnim>();
                if (slide != null && !slide.show) return false;
            }
            return true;
        }

        /// <summary>
        /// The board shown, the texts in sight, the buttons that can be pressed and the ad banner.
        /// </summary>
        public void Show()
        {
            output("board: " + BoardManager.Instance.CurrentBoard);
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
                if (text.enabled && text.color.a > 0f && !string.IsNullOrEmpty(text.text) && InSight(text.transform)) output("  " + text.name + ": " + text.text.Replace("\n", " "));
            output("  buttons: " + string.Join(", ", Buttons.Where(b => InSight(b.Value)).Select(b => b.Key)));
            var banner = ValvitixBanner.Instance;
            if (banner != null && banner.ValvitixSmallBanner.activeInHierarchy) output("  banner: " + banner.ValvitixSmallBanner.GetComponent<Renderer>().material.mainTexture.name);
        }
    }
}
