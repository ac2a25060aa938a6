/*
 * Drives the game without a device. Boot resets the engine and global state, builds the scene and
 * steps one frame. After that, each Execute call turns a typed command into pointer, key or pause
 * input and advances the engine by whole frames. Positions in commands are fractions of a fixed
 * 1080 by 1920 screen. Press and Show share one visibility test, so any button name Show lists can
 * be passed to Press. Quit detaches the log handler and destroys every root object.
 */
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
        /// <summary>
        /// Receives every line the host reports: log messages, board changes, command replies and
        /// usage text.
        /// </summary>
        readonly Action<string> output;

        public GameHost(Action<string> output)
        {
            this.output = output;
        }

        /// <summary>
        /// Starts the game afresh; afterReset runs on the emptied engine, before the scene is built.
        /// </summary>
        public void Boot(string prefsFile, Action afterReset = null)
        {
            Engine.Reset();
            if (afterReset != null) afterReset();
            PluginManager.Reset();
            LevelManager.currentLevelChunkID = 0;
            PlayerPrefs.UseFile(prefsFile);
            // Set before the scene is built; the banner asset sizes its view from these values,
            // giving 3 * 1080 / 1920 = 1.6875 units wide by 3 high.
            Screen.width = 1080;
            Screen.height = 1920;
            Engine.LogWritten += Print;
            // Unless GAME_HOST_MAP is set, requests to the two example hosts go to the local
            // machine, on GAME_SERVERS_PORT, or on 5055 when that is unset.
            if (Environment.GetEnvironmentVariable("GAME_HOST_MAP") == null)
                UnityEngine.Networking.UnityWebRequest.HostMap["video-ads.example"] = "127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVERS_PORT") ?? "5055");
            if (Environment.GetEnvironmentVariable("GAME_HOST_MAP") == null)
                UnityEngine.Networking.UnityWebRequest.HostMap["receipts.example"] = "127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVERS_PORT") ?? "5055");
            Scenes.Build(this);
            // From here on, each board shown is written as "[board] " followed by the board.
            BoardManager.Instance.OnBoardShow += board => output("[board] " + board);
            Engine.Step();
        }

        void Print(LogType type, string message)
        {
            // Plain logs pass through unchanged; other types are prefixed, as in "Warning: ...".
            output(type == LogType.Log ? message : type + ": " + message);
        }

        /// <summary>
        /// As in Unity, quitting then destroys every object, so what they subscribed to lets go of them.
        /// </summary>
        public void Quit()
        {
            // Print is detached only after Engine.Quit, so anything logged while quitting still
            // reaches output.
            Engine.Quit();
            Engine.LogWritten -= Print;
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
                foreach (var root in UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects()) UnityEngine.Object.DestroyImmediate(root);
        }

        static Vector2 ScreenPoint(string x, string y)
        {
            // Invariant culture makes "0.5" parse the same on every machine; with the 1080 by 1920
            // screen set in Boot, "0.5 0.25" becomes (540, 480).
            return new Vector2(float.Parse(x, CultureInfo.InvariantCulture) * Screen.width, float.Parse(y, CultureInfo.InvariantCulture) * Screen.height);
        }

        /// <summary>
        /// Runs one command; false once the player quits.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line is ignored and keeps the session going.
            if (words.Length == 0) return true;
            try
            {
                switch (words[0])
                {
                    case "tap":
                        // Down and up fall on separate frames, so the game sees the press in one
                        // Step and the release in the next.
                        Input.SetPointer(true, ScreenPoint(words[1], words[2]));
                        Engine.Step();
                        Input.SetPointer(false, ScreenPoint(words[1], words[2]));
                        Engine.Step();
                        break;
                    case "hold":
                        var from = ScreenPoint(words[1], words[2]);
                        // The destination is used only when both X2 and Y2 are given; a lone X2 is
                        // ignored and the pointer stays still.
                        var to = words.Length > 5 ? ScreenPoint(words[4], words[5]) : from;
                        // Duration in frames, at least one: 0.5 seconds at a frame time of 0.1
                        // gives 5 frames. The lerp then visits t = 0, 0.25, 0.5, 0.75 and 1, so
                        // the last held frame is already at the destination.
                        int frames = Mathf.Max(1, Mathf.RoundToInt(float.Parse(words[3], CultureInfo.InvariantCulture) / Engine.FrameTime));
                        for (int i = 0; i < frames; i++)
                        {
                            Input.SetPointer(true, Vector2.Lerp(from, to, frames > 1 ? i / (frames - 1f) : 1f));
                            Engine.Step();
                        }
                        Input.SetPointer(false, to);
                        Engine.Step();
                        break;
                    case "press":
                        Press(words[1]);
                        break;
                    case "key":
                        // Case-insensitive, so "space" and "Space" both work; an unknown name
                        // throws ArgumentException, which prints the usage line.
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
                        // The only path that returns false.
                        return false;
                    default:
                        output("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is ArgumentException)
            {
                // Reached when a word is missing, a number won't parse or a key name is unknown;
                // any other exception is not caught here.
                output("usage: tap X Y | hold X Y SECONDS [X2 Y2] | press BUTTON | key KEY | wait SECONDS | pause | resume | show | quit");
            }
            return true;
        }

        public bool Press(string name)
        {
            // When several buttons share a name, the first one found that is in sight is pressed.
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && InSight(b));
            if (button == null)
            {
                output("no button " + name + " to press");
                return false;
            }
            // onClick is invoked directly rather than through a pointer event, then one frame runs
            // so its effects show.
            button.onClick.Invoke();
            Engine.Step();
            return true;
        }

        /// <summary>
        /// A button can be pressed while it is active and interactable, on a board that is shown and
        /// not under a popup board.
        /// </summary>
        static bool InSight(Button button)
        {
            // When the current board has dontHideOther set, only buttons on that board or under no
            // BoardAnim pass; buttons on every other board are rejected.
            var popup = BoardManager.Instance.boards[(int)BoardManager.Instance.CurrentBoard];
            var board = button.GetComponentInParent<BoardAnim>();
            if (popup.dontHideOther && board != null && board != popup) return false;
            return button.isActiveAndEnabled && button.IsInteractable() && InSight(button.transform) && !UnderLock(button.transform);
        }

        /// <summary>
        /// The shop's lock overlay, while shown, covers what was laid before it on its panel.
        /// </summary>
        static bool UnderLock(Transform t)
        {
            var shop = ShopManager.Instance;
            if (shop == null || !shop.lockedShopScreenImageAnim.show) return false;
            var dimmer = shop.lockedShopScreenImageAnim.transform;
            while (t != null && t.parent != dimmer.parent) t = t.parent;
            // UI siblings draw in child order, so only siblings laid before the dimmer are
            // covered. In the shop, WatchAd and UnlockRandom come before LockedDimmer and are
            // blocked, while ShopBack, laid after it, stays pressable.
            for (int i = 0; t != null && dimmer.parent.GetChild(i) != dimmer; i++)
                if (dimmer.parent.GetChild(i) == t) return true;
            return false;
        }

        /// <summary>
        /// Not on a board that is hidden, nor on a panel slid out of the screen.
        /// </summary>
        static bool InSight(Transform t)
        {
            var board = t.GetComponentInParent<BoardAnim>();
            // A hidden board hides everything in it, whatever its children's own flags.
            if (board != null && !board.isShown) return false;
            for (; t != null; t = t.parent)
            {
                var slide = t.GetComponent<GuiRectAnim>();
                var group = t.GetComponent<CanvasGroup>();
                // Checks the transform itself and every ancestor; a group counts as hidden only at
                // alpha exactly 0, so a half-faded group is still in sight.
                if ((slide != null && !slide.show) || (group != null && group.alpha == 0f)) return false;
            }
            return true;
        }

        /// <summary>
        /// The board shown, the texts in sight, the buttons that can be pressed and the ad banner.
        /// </summary>
        public void Show()
        {
            output("board: " + BoardManager.Instance.CurrentBoard);
            // Texts that are disabled, fully transparent, empty or out of sight are left out, and
            // newlines become spaces so each text takes one output line.
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
                if (text.enabled && text.color.a > 0f && !string.IsNullOrEmpty(text.text) && InSight(text.transform)) output("  " + text.name + ": " + text.text.Replace("\n", " "));
            // Where(InSight) resolves to the Button overload, the same test Press uses.
            output("  buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Where(InSight).Select(b => b.name)));
            var banner = ValvitixBanner.Instance;
            // Reports the small banner's texture name only while the banner is active in the
            // hierarchy.
            if (banner != null && banner.ValvitixSmallBanner.activeInHierarchy) output("  banner: " + banner.ValvitixSmallBanner.GetComponent<Renderer>().material.mainTexture.name);
        }
    }
}
