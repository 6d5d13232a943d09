/*
 * Drives the game from console lines. PlayerOptions turns paired flags into server addresses, a
 * prefs folder and a script switch. Player.Start then loads the first scene, and Run passes each
 * line from a background reader thread to Execute. Between lines, frames step on their own, or in
 * script mode only inside "wait". Execute handles the UI commands itself and hands other words to
 * ToolCommands. Show reports the screens, the dialogs, the GUI buttons and the log that Start's
 * handler gathers. Find resolves object names for both.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace SpeedRunning.Player
{
    // The Player's options: the scene-serialized addresses of this machine, the PlayerPrefs folder, pacing.
    public class PlayerOptions
    {
        public string GameHost = "127.0.0.1";
        public int GamePort = 7350;
        public string LobbyHost = "127.0.0.1";
        public int LobbyPort = 3343;
        public string FileServer = "http://127.0.0.1:8080/";
        /// <summary>
        /// Null unless --prefs is given; Start then leaves PlayerPrefs and persistentDataPath
        /// untouched.
        /// </summary>
        public string Prefs;
        public bool Script;

        public static PlayerOptions Parse(string[] args)
        {
            var o = new PlayerOptions();
            // Reads flag and value pairs, so a trailing flag with no value is dropped: [--game,
            // 9000, --script] reads only --game.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--game": o.GamePort = Port(v, ref o.GameHost); break;
                    case "--lobby": o.LobbyPort = Port(v, ref o.LobbyHost); break;
                    case "--files": o.FileServer = v; break;
                    case "--prefs": o.Prefs = v; break;
                    // Only "1" or "true", exact case, turn script mode on; any other value turns
                    // it off.
                    case "--script": o.Script = v == "1" || v == "true"; break;
                    // An unknown flag throws, so Main ends before any scene loads.
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return o;
        }

        static int Port(string v, ref string host)
        {
            int colon = v.LastIndexOf(':');
            if (colon > 0) host = v.Substring(0, colon);
            return int.Parse(v.Substring(colon + 1));
        }
    }

    // The Unity player: loads the first scene, runs frames at the fixed step, and reads typed lines:
    // click <object> | press <object> [up] | type <object> <text> | wait <seconds> | show | quit
    public class Player
    {
        readonly PlayerOptions m_options;
        readonly TextWriter m_out;
        /// <summary>
        /// Gets lines from any thread through Start's handler and is emptied by Show; every access
        /// locks it.
        /// </summary>
        readonly List<string> m_log = new List<string>();

        public Player(PlayerOptions options, TextWriter output)
        {
            m_options = options;
            m_out = output;
        }

        public static int Main(string[] args)
        {
            var player = new Player(PlayerOptions.Parse(args), Console.Out);
            player.Start();
            player.Run(Console.In);
            return 0;
        }

        public void Start()
        {
            EngineHost.Reset();
            // The folder is created and set before the scene loads, so game code reading
            // PlayerPrefs or persistentDataPath sees it.
            if (m_options.Prefs != null)
            {
                Directory.CreateDirectory(m_options.Prefs);
                PlayerPrefs.Folder = Application.persistentDataPath = m_options.Prefs;
            }
            EngineHost.Paced = true;
            Debug.echo = false;
            // Hooked before the scene loads, so early messages are kept too. Non-Log types get a
            // prefix, such as "Error: ".
            Application.logMessageReceivedThreaded += (msg, stack, type) =>
            {
                lock (m_log) m_log.Add((type == LogType.Log ? "" : type + ": ") + msg);
            };
            MiracleSDKNative.Attach();
            SceneTable.Register(m_options);
            SceneManager.LoadScene(SceneTable.FirstScene);
            EngineHost.Step();
        }

        // Frames run by the clock between lines; with --script they run only in "wait", so a script plays the same each time.
        public void Run(TextReader input)
        {
            // A background thread reads stdin so the main loop can keep stepping frames while
            // ReadLine blocks. CompleteAdding at end of input lets the loop finish.
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            while (!Application.quitRequested)
            {
                string line;
                if (m_options.Script)
                {
                    // Blocks for the next line; it is false only once input has ended and the
                    // queue is drained.
                    if (!lines.TryTake(out line, Timeout.Infinite)) break;
                }
                else if (!lines.TryTake(out line))
                {
                    // No line is queued: stop if input is closed and drained, otherwise run one
                    // frame and look again.
                    if (lines.IsCompleted) break;
                    EngineHost.Step();
                    continue;
                }
                if (!Execute(line)) break;
            }
            Quit();
        }

        public bool Execute(string line)
        {
            // Only the first word is split off, so "type Name hello world" gives command "type"
            // and argument "Name hello world".
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            float seconds;
            GameObject go;
            switch (parts.Length == 0 ? string.Empty : parts[0])
            {
                case "":
                    return true;
                case "quit":
                    return false;
                case "wait":
                    // A missing or unparsable time waits 1 second. The invariant culture reads
                    // "0.5" as half a second on any locale.
                    EngineHost.Run(float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 1f);
                    break;
                case "show":
                    m_out.Write(Show());
                    break;
                case "click":
                    go = Find(arg);
                    // An object of that name takes precedence; the bracketed GUI button is clicked
                    // only when no object matches. Otherwise, no object or a failed UICamera.Click
                    // prints a message.
                    if (go == null && GUI.shown.Contains("[" + arg + "]")) GUI.Click(arg);
                    else if (go == null || !UICamera.Click(go)) m_out.WriteLine("nothing to click: " + arg);
                    break;
                case "press":
                    var pressArgs = arg.Split(' ');
                    // The press goes down unless the second word is "up".
                    go = Find(pressArgs[0]);
                    if (go == null) m_out.WriteLine("no active object " + pressArgs[0]);
                    else UICamera.Press(go, pressArgs.Length < 2 || pressArgs[1] != "up");
                    break;
                case "type":
                    var nameAndText = arg.Split(new[] { ' ' }, 2);
                    go = Find(nameAndText[0]);
                    // The input may sit on the object or on any child. No text after the name
                    // clears the field.
                    var input = go == null ? null : go.GetComponentInChildren<UIInput>();
                    if (input == null) m_out.WriteLine("no active input " + nameAndText[0]);
                    else input.value = nameAndText.Length > 1 ? nameAndText[1] : string.Empty;
                    break;
                default:
                    // Words not handled above go to ToolCommands; if it declines them too, the
                    // command list is printed.
                    if (!ToolCommands.Execute(line, m_out))
                        m_out.WriteLine("commands: click <object> | press <object> [up] | type <object> <text> | wait <seconds> | show | quit | " +
                            "key|hold|release <KeyCode> | point <x> <y> | axis <name> <value> | set <object> <member> <value> | call <object> <method> [args] | load <scene>");
                    break;
            }
            m_out.Flush();
            return true;
        }

        public void Quit()
        {
            // Undoes Start's settings: resets the engine and turns console echo back on.
            Application.Quit();
            EngineHost.Reset();
            Debug.echo = true;
        }

        // An active object by name, or by the end of its path ("MainUI/StartButton").
        public static GameObject Find(string path)
        {
            // Matches from the end of the path upward. "MainUI/StartButton" needs a Transform
            // named StartButton whose parent is named MainUI; higher ancestors aren't checked, and
            // the first match found is returned.
            var names = path.Split('/');
            foreach (var t in Object.FindObjectsOfType<Transform>())
            {
                var at = t;
                int i = names.Length - 1;
                while (i >= 0 && at != null && at.name == names[i]) { at = at.parent; i--; }
                if (i < 0) return t.gameObject;
            }
            return null;
        }

        // The active screens with their labels, the open dialogs, and the log since the last show.
        public string Show()
        {
            var w = new StringWriter();
            var ui = UnitySingleton<UIManager>.Instance;
            // Without a UIManager, only the scene, the dialogs, the GUI buttons and the log are
            // listed.
            var containers = ui == null ? new MonoBehaviour[0] : new MonoBehaviour[] { ui.CommonUIContainer, ui.LobbyUIContainer, ui.LevelUIContainer };
            w.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            // Each active direct child of a container counts as a screen, unless it has a Camera.
            foreach (var c in containers.Where(c => c != null))
                foreach (Transform screen in c.transform)
                    if (screen.gameObject.activeInHierarchy && screen.GetComponent<Camera>() == null) Widgets(w, "screen", screen);
            if (ui != null && ui.UserInfoUI != null && ui.UserInfoUI.activeInHierarchy) Widgets(w, "screen", ui.UserInfoUI.transform);
            if (SharedMsgUI.Instance != null)
                foreach (Transform dialog in SharedMsgUI.Instance.transform)
                    if (dialog.gameObject.activeInHierarchy) Widgets(w, "dialog", dialog);
            foreach (var t in GUI.shown) w.WriteLine("gui: " + t);
            // Reading and clearing under the lock shows each log line exactly once, even while
            // other threads keep logging.
            lock (m_log)
            {
                foreach (var l in m_log) w.WriteLine("log: " + l);
                m_log.Clear();
            }
            return w.ToString();
        }

        static void Widgets(StringWriter w, string kind, Transform root)
        {
            w.WriteLine(kind + " " + root.name);
            // Covers the root and its active descendants. Buttons print as [name] and inputs as
            // <name>; other objects are listed only if their label text is non-empty. Label text
            // follows the name, so a button StartButton labelled Go prints "  [StartButton] Go".
            foreach (var t in root.GetComponentsInChildren<Transform>())
            {
                var label = t.GetComponent<UILabel>();
                bool button = t.GetComponent<UIButton>() != null, input = t.GetComponent<UIInput>() != null;
                if (button || input || (label != null && !string.IsNullOrEmpty(label.text)))
                    w.WriteLine("  " + (button ? "[" + t.name + "]" : input ? "<" + t.name + ">" : t.name) + (label != null ? " " + label.text : ""));
            }
        }
    }
}
