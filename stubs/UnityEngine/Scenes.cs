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
                if (!p.m_Op.allowSceneActivation) return;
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
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m)
        {
            if (sceneLoaded != null) sceneLoaded(s, m);
            // Both arguments are the newly loaded scene here, unlike Unity, whose
            // activeSceneChanged passes the previously active scene first and the new active scene
            // second.
            if (m == LoadSceneMode.Single && activeSceneChanged != null) activeSceneChanged(s, s);
        }
        internal static void ClearEvents() { sceneLoaded = null; activeSceneChanged = null; }

        public static int sceneCount { get { return Scenes.s_Data.Count(d => d.m_Loaded && d.m_Index >= 0); } }
        public static Scene GetActiveScene() { return Scenes.Active; }
        public static Scene GetSceneAt(int index) { var l = Enumerable.Range(0, Scenes.s_Data.Count).Where(i => Scenes.s_Data[i].m_Loaded && Scenes.s_Data[i].m_Index >= 0).ToList(); return new Scene { m_Handle = l[index] }; }
        public static void LoadScene(string sceneName) { Scenes.Queue(-1, sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Scenes.Queue(-1, sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Scenes.Queue(-1, sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Scenes.Queue(-1, sceneName, mode); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
