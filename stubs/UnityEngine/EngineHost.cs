// Unity stand-in (not the engine): the frame loop the Player and tests drive, plus Time and coroutines.
// EngineHost.Step() runs one frame of Time.fixedDeltaTime; Run(seconds)/RunUntil(cond, max) step; Reset() destroys everything and clears
// the stand-in's state; Paced follows the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly HashSet<GameObject> s_ObjectSet = new HashSet<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly HashSet<Behaviour> s_BehaviourSet = new HashSet<Behaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        static double s_PacedStart;

        // When true, Step() waits so that frames follow the wall clock (the Player sets it; tests leave it off).
        public static bool Paced { get; set; }

        internal static bool s_InStep;
        public static void Step()
        {
            bool outer = !s_InStep;
            s_InStep = true;
            try { Frame(); } finally { if (outer) s_InStep = false; }
        }

        static void Frame()
        {
            float dt = Time.fixedDeltaTime;
            if (Paced)
            {
                double due = s_PacedStart + Time.m_Real + dt;
                var wait = due - s_Clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                else if (wait < -1) s_PacedStart -= wait;
            }
            Time.Advance(dt);
            Scenes.ProcessPending();
            RunStarts();
            // Fixed steps count against scaled time: with the default 0.02 step, timeScale 2 makes
            // each frame add 0.04 to time and run two FixedUpdates, while timeScale 0.5 runs one
            // every other frame. At most four run per frame and the check below drops any
            // remaining backlog; Unity bounds that catch-up with Time.maximumDeltaTime instead.
            for (int i = 0; i < 4 && Time.m_FixedTime + Time.fixedDeltaTime <= Time.m_Time + 1e-6; i++)
            {
                Time.m_FixedTime += Time.fixedDeltaTime;
                Time.m_InFixed = true;
                ForEachEnabled("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.m_InFixed = false;
                RunRoutines(Wait.FixedUpdate);
            }
            if (Time.m_FixedTime + Time.fixedDeltaTime <= Time.m_Time) Time.m_FixedTime = Time.m_Time;
            RunStarts();
            ForEachEnabled("Update");
            RunRoutines(Wait.Frame);
            RunTimers();
            ForEachEnabled("LateUpdate");
            // OnGUI runs once per frame here; Unity calls it several times per frame, at least
            // once for layout and once for repaint.
            GUI.Pass(() => ForEachEnabled("OnGUI"));
            RunRoutines(Wait.EndOfFrame);
            FlushDestroy();
        }

        public static void Run(float seconds)
        {
            int n = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.fixedDeltaTime));
            for (int i = 0; i < n; i++) Step();
        }

        // Steps until the condition holds or the time runs out; returns whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition()) { if (Time.unscaledTime >= end) return false; Step(); }
            return true;
        }

        public static void Reset()
        {
            foreach (var g in AllObjects()) if (g.transform.parent == null && !g.m_Destroyed) { try { g.DestroyNow(); } catch (Exception e) { Debug.LogException(e); } }
            lock (s_ObjectSet) { s_Objects.Clear(); s_ObjectSet.Clear(); }
            s_Behaviours.Clear(); s_BehaviourSet.Clear();
            s_DestroyQueue.Clear(); s_Routines.Clear(); s_Timers.Clear();
            Time.Reset(); Scenes.Reset(); Resources.Reset(); PlayerPrefs.Reset(); Physics2D.Reset(); Input.Reset();
            Application.Reset(); Screen.Reset(); GUI.Reset(); Blanks.s_Depth = 0;
            s_PacedStart = s_Clock.Elapsed.TotalSeconds;
        }

        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        internal static void Register(GameObject g) { lock (s_ObjectSet) if (s_ObjectSet.Add(g)) s_Objects.Add(g); }
        internal static void Unregister(GameObject g) { lock (s_ObjectSet) if (s_ObjectSet.Remove(g)) s_Objects.Remove(g); }
        internal static IEnumerable<GameObject> AllObjects() { lock (s_ObjectSet) return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }
        internal static void MarkAsset(GameObject g, bool asset)
        {
            g.m_IsAsset = asset;
            if (asset) Unregister(g); else Register(g);
            foreach (var c in g.transform.m_Children) MarkAsset(c.gameObject, asset);
        }
        internal static void Track(Behaviour b) { if (s_BehaviourSet.Add(b)) s_Behaviours.Add(b); }
        internal static void QueueDestroy(Object o) { if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }
        internal static void Later(float seconds, Action a) { s_Timers.Add(new Timer { m_Due = Time.time + seconds, m_Action = a }); }

        static void FlushDestroy()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var all = s_DestroyQueue.ToArray(); s_DestroyQueue.Clear();
                foreach (var o in all) if (o) { try { o.DestroyNow(); } catch (Exception e) { Debug.LogException(e); } }
            }
            s_Behaviours.RemoveAll(b => { if (b.m_Destroyed) { s_BehaviourSet.Remove(b); return true; } return false; });
        }

        static void RunStarts()
        {
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Messages.Call(b, "Start");
                }
        }

        static void ForEachEnabled(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled && b is MonoBehaviour)
                    Messages.Call(b, message);
        }

        // ---- coroutines ----
        internal enum Wait { Frame, FixedUpdate, EndOfFrame }
        internal sealed class Routine
        {
            internal MonoBehaviour m_Owner;
            internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
            internal string m_Name;
            internal object m_Waiting;
            internal float m_Until;
            internal Wait m_Phase;
            internal bool m_Done;
            internal Coroutine m_Handle;
            internal int m_Frame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            if (e == null) throw new NullReferenceException("routine is null");
            var r = new Routine { m_Owner = owner, m_Name = name };
            r.m_Stack.Push(e);
            r.m_Handle = new Coroutine(r);
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
                r.m_Done = true; return r.m_Handle;
            }
            s_Routines.Add(r);
            Advance(r);
            return r.m_Handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var r in s_Routines) if ((object)r.m_Owner == owner && (name == null || r.m_Name == name)) r.m_Done = true;
        }

        static bool Ready(Routine r, Wait phase)
        {
            if (r.m_Phase != phase) return false;
            if (r.m_Frame >= Time.frameCount && phase == Wait.Frame) return false;
            var w = r.m_Waiting;
            if (w == null) return Time.time >= r.m_Until;
            var cy = w as CustomYieldInstruction; if (cy != null) return !cy.keepWaiting;
            var ao = w as AsyncOperation; if (ao != null) return ao.isDone;
            var co = w as Coroutine; if (co != null) return co.m_Routine == null || co.m_Routine.m_Done;
            return true;
        }

        static void RunRoutines(Wait phase)
        {
            foreach (var r in s_Routines.ToArray())
            {
                if (r.m_Done) continue;
                if (!r.m_Owner || !r.m_Owner.gameObject.activeInHierarchy) { r.m_Done = true; continue; }
                if (Ready(r, phase)) Advance(r);
            }
            s_Routines.RemoveAll(r => r.m_Done);
        }

        static void Advance(Routine r)
        {
            while (!r.m_Done)
            {
                var e = r.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, r.m_Owner); r.m_Done = true; return; }
                if (r.m_Done) return;
                if (!more) { r.m_Stack.Pop(); if (r.m_Stack.Count == 0) { r.m_Done = true; return; } continue; }
                var y = e.Current;
                r.m_Waiting = null; r.m_Until = 0f; r.m_Phase = Wait.Frame; r.m_Frame = Time.frameCount;
                var nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction)) { r.m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds) r.m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
                else if (y is WaitForFixedUpdate) r.m_Phase = Wait.FixedUpdate;
                else if (y is WaitForEndOfFrame) r.m_Phase = Wait.EndOfFrame;
                else if (y is CustomYieldInstruction || y is AsyncOperation || y is Coroutine) r.m_Waiting = y;
                return;
            }
        }

        // ---- timers (Destroy with a delay) ----
        sealed class Timer { internal float m_Due; internal Action m_Action; }
        static void RunTimers()
        {
            foreach (var t in s_Timers.ToArray())
            {
                if (t.m_Due > Time.time || !s_Timers.Contains(t)) continue;
                s_Timers.Remove(t); Safe(t.m_Action);
            }
        }
    }

    public static class Time
    {
        internal static double m_Time, m_Real, m_Unscaled, m_FixedTime;
        internal static bool m_InFixed;
        static float s_Dt, s_UnscaledDt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Gives frame time even inside FixedUpdate; Unity returns Time.fixedTime there.
        /// </summary>
        public static float time { get { return (float)m_Time; } }
        public static float unscaledTime { get { return (float)m_Unscaled; } }
        /// <summary>
        /// Grows by exactly one step per frame, even when Paced; Unity reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)m_Real; } }
        /// <summary>
        /// Outside FixedUpdate this is the step times timeScale and is the same every frame, 0.02
        /// by default or 0.01 at timeScale 0.5; Unity measures each frame's actual length.
        /// </summary>
        public static float deltaTime { get { return m_InFixed ? fixedDeltaTime * timeScale : s_Dt; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDt; } }
        internal static void Advance(float dt)
        {
            frameCount++;
            s_UnscaledDt = dt; s_Dt = dt * timeScale;
            m_Real += dt; m_Unscaled += dt; m_Time += s_Dt;
        }
        internal static void Reset() { m_Time = m_Real = m_Unscaled = m_FixedTime = 0; frameCount = 0; s_Dt = s_UnscaledDt = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class Coroutine : YieldInstruction { internal EngineHost.Routine m_Routine; internal Coroutine(EngineHost.Routine r) { m_Routine = r; } }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A plain event here: a handler added after Finish never runs, whereas Unity calls a
        /// handler added to a finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish() { m_Done = true; if (completed != null) completed(this); }
    }
}
