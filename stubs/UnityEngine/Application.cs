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
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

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
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static bool isLoadingLevel { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "com.speedrunning";
        public static string identifier { get { return bundleIdentifier; } }
        public static string productName { get; set; } = "SpeedRunning";
        public static string companyName { get; set; } = "";
        public static string unityVersion { get { return "5.6.0f1"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Set by Quit(); the Player stops its loop when it sees it.
        public static bool quitRequested { get; private set; }
        public static string lastOpenedURL { get; private set; }

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
        internal static void RaiseLog(string msg, string stack, LogType type)
        {
            var a = logMessageReceived; if (a != null) a(msg, stack, type);
            var b = logMessageReceivedThreaded; if (b != null) b(msg, stack, type);
        }

        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            foreach (var g in EngineHost.AllObjects()) foreach (var c in g.m_Components.ToArray()) Messages.Call(c, "OnApplicationQuit");
        }
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return Scenes.IndexOf(levelName) >= 0; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < Scenes.s_Table.Count; }
        public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static int levelCount { get { return Scenes.s_Table.Count; } }
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void LoadLevelAdditive(int index) { SceneManager.LoadScene(index, LoadSceneMode.Additive); }
        public static void LoadLevelAdditive(string name) { SceneManager.LoadScene(name, LoadSceneMode.Additive); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManager.LoadSceneAsync(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return SceneManager.LoadSceneAsync(index, LoadSceneMode.Additive); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive); }

        internal static void Reset() { quitRequested = false; lastOpenedURL = null; logMessageReceived = null; logMessageReceivedThreaded = null; }
    }

    public static class Debug
    {
        // Stand-in switch: echo log lines to the console (on by default).
        public static bool echo = true;
        public static bool isDebugBuild { get { return true; } }
        static void Write(LogType type, object message, Object context)
        {
            var text = message == null ? "Null" : message.ToString();
            if (echo) { var w = type == LogType.Log ? Console.Out : Console.Error; lock (w) w.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + text); }
            Application.RaiseLog(text, message is Exception ? ((Exception)message).StackTrace ?? "" : "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }


    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
        internal static void Reset() { width = 1280; height = 720; }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "StandIn"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Input the Player or a test sets: SetKey/SetMouseButton/mousePosition/touches/SetAxis; "Down"/"Up" hold for the next frame.
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_Pressed = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_Released = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static List<Touch> s_Touches = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool mousePresent { get { return true; } }
        public static bool touchSupported { get { return false; } }
        public static string inputString { get; set; } = "";
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static void SetTouches(params Touch[] touches) { s_Touches = new List<Touch>(touches); }

        static int Next { get { return Time.frameCount + 1; } }
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && !s_Pressed.ContainsKey(key)) { s_Pressed[key] = Next; s_Released.Remove(key); }
            else if (!down && s_Pressed.ContainsKey(key)) { s_Pressed.Remove(key); s_Released[key] = Next; }
        }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }

        public static bool GetKey(KeyCode key) { return s_Pressed.ContainsKey(key) && s_Pressed[key] <= Time.frameCount; }
        public static bool GetKeyDown(KeyCode key) { int f; return s_Pressed.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { int f; return s_Released.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        static KeyCode Parse(string n) { KeyCode k; return Enum.TryParse(n.Replace(" ", ""), true, out k) ? k : KeyCode.None; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_Pressed.Count > 0; } }
        public static bool anyKeyDown { get { return s_Pressed.Values.Any(f => f == Time.frameCount); } }
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static void ResetInputAxes() { s_Axes.Clear(); }
        internal static void Reset() { s_Pressed.Clear(); s_Released.Clear(); s_Axes.Clear(); s_Touches.Clear(); mousePosition = Vector3.zero; inputString = ""; }
    }

}
