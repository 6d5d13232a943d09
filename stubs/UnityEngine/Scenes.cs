// Unity stand-in (not the engine): scenes by name from a table the start fills (SceneManager.Register(name, build)).
// Loads run at the start of the next frame: single destroys all but DontDestroyOnLoad roots; then OnLevelWasLoaded(index) and sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Scenes
    {
        internal class Data { internal string m_Name; internal int m_Index; internal bool m_Loaded; }
        internal static readonly List<Data> s_Data = new List<Data>();
        internal static readonly List<KeyValuePair<string, Action>> s_Table = new List<KeyValuePair<string, Action>>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        class Pending { internal int m_Index; internal string m_Name; internal LoadSceneMode m_Mode; internal AsyncOperation m_Op; }
        internal static Scene Current, Active, DontDestroyScene;
        internal static bool s_Building;

        static Scenes() { Reset(); }
        internal static void Reset()
        {
            s_Data.Clear(); s_Pending.Clear(); s_Table.Clear(); SceneManager.ClearEvents();
            Current = Active = New("", -1); s_Data[0].m_Loaded = true;
            DontDestroyScene = New("DontDestroyOnLoad", -1); s_Data[1].m_Loaded = true;
        }
        static Scene New(string name, int index) { s_Data.Add(new Data { m_Name = name, m_Index = index }); return new Scene { m_Handle = s_Data.Count - 1 }; }
        internal static Data Get(Scene s) { return s.m_Handle >= 0 && s.m_Handle < s_Data.Count ? s_Data[s.m_Handle] : null; }

        internal static int IndexOf(string name)
        {
            for (int i = 0; i < s_Table.Count; i++) if (string.Equals(s_Table[i].Key, name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        internal static void Register(string name, Action build)
        {
            int i = IndexOf(name);
            if (i >= 0) s_Table[i] = new KeyValuePair<string, Action>(name, build); else s_Table.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static AsyncOperation Queue(int index, string name, LoadSceneMode mode)
        {
            if (index < 0) index = IndexOf(name);
            if (index < 0 || index >= s_Table.Count)
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been registered (SceneManager.Register).");
            else name = s_Table[index].Key;
            var p = new Pending { m_Index = index, m_Name = name, m_Mode = mode, m_Op = new AsyncOperation() };
            s_Pending.Add(p);
            return p.m_Op;
        }

        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                var p = s_Pending[0];
                if (!p.m_Op.allowSceneActivation) { p.m_Op.m_Progress = 0.9f; return; }
                s_Pending.RemoveAt(0);
                Load(p);
            }
        }

        static void Load(Pending p)
        {
            if (p.m_Mode == LoadSceneMode.Single)
            {
                foreach (var g in EngineHost.AllObjects())
                    if (g.transform.parent == null && g.m_Scene != DontDestroyScene) g.DestroyNow();
                foreach (var d in s_Data) if (d != s_Data[1]) d.m_Loaded = false;
                Time.m_LevelLoad = Time.m_Time;
            }
            var scene = New(p.m_Name ?? "", p.m_Index);
            var prev = Current;
            Current = scene;
            if (p.m_Mode == LoadSceneMode.Single) Active = scene;
            s_Building = true;
            try { if (p.m_Index >= 0) s_Table[p.m_Index].Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = false; Current = p.m_Mode == LoadSceneMode.Single ? scene : prev; }
            Get(scene).m_Loaded = true;
            foreach (var g in EngineHost.AllObjects().ToArray())
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour && c.m_Awoken && ((Behaviour)c).isActiveAndEnabled) Messages.Call(c, "OnLevelWasLoaded", (object)p.m_Index);
            SceneManager.RaiseLoaded(scene, p.m_Mode);
            p.m_Op.Finish();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_Handle;
        public string name { get { var d = Scenes.Get(this); return d == null ? "" : d.m_Name; } }
        public string path { get { return "Assets/" + name + ".unity"; } }
        public int buildIndex { get { var d = Scenes.Get(this); return d == null ? -1 : d.m_Index; } }
        public bool isLoaded { get { var d = Scenes.Get(this); return d != null && d.m_Loaded; } }
        public int handle { get { return m_Handle; } }
        public bool IsValid() { return Scenes.Get(this) != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects() { var h = m_Handle; return EngineHost.AllObjects().Where(g => g.transform.parent == null && g.m_Scene.m_Handle == h).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        // Stand-in API: the start registers each scene's name (build index = order) and the action that builds its root objects.
        public static void Register(string sceneName, Action build) { Scenes.Register(sceneName, build); }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m)
        {
            if (sceneLoaded != null) sceneLoaded(s, m);
            if (m == LoadSceneMode.Single && activeSceneChanged != null) activeSceneChanged(s, s);
        }
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }

        public static int sceneCount { get { return Scenes.s_Data.Count(d => d.m_Loaded && d.m_Index >= 0); } }
        public static int sceneCountInBuildSettings { get { return Scenes.s_Table.Count; } }
        public static Scene GetActiveScene() { return Scenes.Active; }
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; Scenes.Active = Scenes.Current = scene; return true; }
        public static Scene GetSceneByName(string name)
        {
            for (int i = Scenes.s_Data.Count - 1; i >= 0; i--) if (Scenes.s_Data[i].m_Loaded && string.Equals(Scenes.s_Data[i].m_Name, name, StringComparison.OrdinalIgnoreCase)) return new Scene { m_Handle = i };
            return new Scene { m_Handle = -1 };
        }
        public static Scene GetSceneAt(int index) { var l = Enumerable.Range(0, Scenes.s_Data.Count).Where(i => Scenes.s_Data[i].m_Loaded && Scenes.s_Data[i].m_Index >= 0).ToList(); return new Scene { m_Handle = l[index] }; }
        public static void LoadScene(string sceneName) { Scenes.Queue(-1, sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Scenes.Queue(-1, sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex) { Scenes.Queue(sceneBuildIndex, null, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Scenes.Queue(sceneBuildIndex, null, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Scenes.Queue(-1, sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Scenes.Queue(-1, sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Scenes.Queue(sceneBuildIndex, null, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Scenes.Queue(sceneBuildIndex, null, mode); }
        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        public static bool UnloadScene(Scene scene) { return Unload(scene); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { var op = new AsyncOperation(); Unload(GetSceneByName(sceneName)); op.Finish(); return op; }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { var op = new AsyncOperation(); Unload(scene); op.Finish(); return op; }
        static bool Unload(Scene s)
        {
            if (!s.isLoaded) return false;
            foreach (var g in s.GetRootGameObjects()) g.DestroyNow();
            Scenes.Get(s).m_Loaded = false;
            if (sceneUnloaded != null) sceneUnloaded(s);
            return true;
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.m_Scene = scene; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }
    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 a) { foreach (var c in m_Calls.ToArray()) c(a); }
    }
}
