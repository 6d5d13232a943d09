// Unity stand-in (not the engine): Application, Debug, Screen, SystemInfo, Input (values the Player/tests set), Gizmos/GUI (draw nothing).
// Application.dataPath: the folder holding SpeedRunning.sln (walked up from the current dir, then the app's dir); settable.
// persistentDataPath: settable; by default a per-process temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static string s_DataPath;
        public static string dataPath { get { return s_DataPath ?? (s_DataPath = FindRoot()); } set { s_DataPath = value; Resources.Reset(); } }
        static string FindRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "SpeedRunning.sln"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }
        static string s_Persistent;
        public static string persistentDataPath { get { if (s_Persistent == null) { s_Persistent = Path.Combine(Path.GetTempPath(), "unity-standin-data-" + Environment.ProcessId); Directory.CreateDirectory(s_Persistent); } return s_Persistent; } set { s_Persistent = value; } }
        /// <summary>
        /// Always true here; in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        // Set by Quit(); the Player stops its loop when it sees it.
        public static bool quitRequested { get; private set; }

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void RaiseLog(string msg, string stack, LogType type)
        {
            var a = logMessageReceived; if (a != null) a(msg, stack, type);
            var b = logMessageReceivedThreaded; if (b != null) b(msg, stack, type);
        }

        /// <summary>
        /// Only raises quitRequested and at once sends OnApplicationQuit to the MonoBehaviours of
        /// every live object, with later calls doing nothing; Unity shuts the player down instead
        /// and ignores Quit in the editor.
        /// </summary>
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            foreach (var g in EngineHost.AllObjects()) foreach (var c in g.m_Components.ToArray()) Messages.Call(c, "OnApplicationQuit");
        }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return Scenes.IndexOf(levelName) >= 0; }
        public static void LoadLevelAdditive(string name) { SceneManager.LoadScene(name, LoadSceneMode.Additive); }

        internal static void Reset() { quitRequested = false; logMessageReceived = null; logMessageReceivedThreaded = null; }
    }

    public static class Debug
    {
        // Stand-in switch: echo log lines to the console (on by default).
        public static bool echo = true;
        /// <summary>
        /// The context argument is ignored here; Unity uses it to highlight that object when the
        /// console entry is selected in the editor.
        /// </summary>
        static void Write(LogType type, object message, Object context)
        {
            var text = message == null ? "Null" : message.ToString();
            if (echo) { var w = type == LogType.Log ? Console.Out : Console.Error; lock (w) w.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + text); }
            Application.RaiseLog(text, message is Exception ? ((Exception)message).StackTrace ?? "" : "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }


    public static class Screen
    {
        /// <summary>
        /// Stays 1280 by 720 unless Reset runs, as nothing else sets it; Unity reports the current
        /// screen or window size.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        internal static void Reset() { width = 1280; height = 720; }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "StandIn"; } }
    }

    // Input the Player or a test sets: SetKey/mousePosition/SetAxis; "Down"/"Up" hold for the next frame.
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_Pressed = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_Released = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; set; } = "";

        static int Next { get { return Time.frameCount + 1; } }
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && !s_Pressed.ContainsKey(key)) { s_Pressed[key] = Next; s_Released.Remove(key); }
            else if (!down && s_Pressed.ContainsKey(key)) { s_Pressed.Remove(key); s_Released[key] = Next; }
        }
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }

        public static bool GetKey(KeyCode key) { return s_Pressed.ContainsKey(key) && s_Pressed[key] <= Time.frameCount; }
        public static bool GetKeyDown(KeyCode key) { int f; return s_Pressed.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { int f; return s_Released.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKeyDown { get { return s_Pressed.Values.Any(f => f == Time.frameCount); } }
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
        internal static void Reset() { s_Pressed.Clear(); s_Released.Clear(); s_Axes.Clear(); mousePosition = Vector3.zero; inputString = ""; }
    }

}
