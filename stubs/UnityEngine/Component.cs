// Unity stand-in (not the engine): Component, Behaviour, MonoBehaviour (coroutines, messages by reflection).
// On Awake a null serialized Component/GameObject field gets a blank child named after the field (as a blank prefab would)
// for components from a scene build, a prefab or host code; AddComponent from a script during frames leaves nulls, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal HashSet<string> m_KeptNull;    // fields a prefab file sets to null: not blank-filled
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
        public override string name { get { return m_GameObject == null ? base.name : m_GameObject.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }
        internal bool m_Fill;   // from a scene, a prefab or the host: null references get blanks on Awake

        internal void Wake()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                if (this is MonoBehaviour) { Blanks.Fill(this); Messages.Call(this, "Awake"); }
                else OnAwakeInternal();
            }
            var b = this as Behaviour;
            if (b != null && b.enabled && !b.m_Live && !m_Destroyed && m_GameObject.activeInHierarchy) { b.m_Live = true; Messages.Call(this, "OnEnable"); OnEnableInternal(); EngineHost.Track(b); }
        }
        internal virtual void OnAwakeInternal() { }
        internal virtual void OnEnableInternal() { }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            // A Transform is skipped without a word here; Unity also refuses to destroy a
            // Transform but logs an error saying to destroy the GameObject instead.
            if (m_Destroyed || this is Transform) return;
            var b = this as Behaviour;
            if (b != null && b.m_Live) { b.m_Live = false; Messages.Call(this, "OnDisable"); }
            if (m_Awoken) Messages.Call(this, "OnDestroy");
            if (this is MonoBehaviour) EngineHost.StopCoroutines((MonoBehaviour)this, null);
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Started, m_Live;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!m_Awoken || m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
                if (value && !m_Live) { m_Live = true; Messages.Call(this, "OnEnable"); EngineHost.Track(this); }
                else if (!value && m_Live) { m_Live = false; Messages.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
        public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }
    }

    // Calls Unity's message methods by name (any visibility); a message returning IEnumerator runs as a coroutine.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type t, string name, int args)
        {
            var key = (t, name, args);
            MethodInfo m;
            lock (s_Cache) if (s_Cache.TryGetValue(key, out m)) return m;
            for (var bt = t; bt != null && m == null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
                m = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            lock (s_Cache) return s_Cache[key] = m;
        }
        internal static void Call(Component c, string name) { if (c is MonoBehaviour) Invoke(c, Find(c.GetType(), name, 0), null); }
        internal static bool Call(Component c, string name, object arg)
        {
            if (!(c is MonoBehaviour)) return false;
            var m = Find(c.GetType(), name, 1);
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg) || m.GetParameters()[0].ParameterType.IsPrimitive)) { Invoke(c, m, new[] { Convert(arg, m.GetParameters()[0].ParameterType) }); return true; }
            m = Find(c.GetType(), name, 0);
            if (m != null) { Invoke(c, m, null); return true; }
            return false;
        }
        static object Convert(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            try { return System.Convert.ChangeType(v, t); } catch { return v; }
        }
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            if (m == null) return;
            object r;
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); return; }
            var e2 = r as IEnumerator;
            // Any message that returns IEnumerator becomes a coroutine here, Awake and Update
            // included; Unity runs only some messages this way, Start among them, and reports an
            // error for an Update written as a coroutine.
            if (e2 != null && c is MonoBehaviour) EngineHost.StartCoroutine((MonoBehaviour)c, e2, m.Name);
        }
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            if (!go.activeInHierarchy) return false;
            foreach (var c in go.m_Components.ToArray())
                if (!c.m_Destroyed) any |= Call(c, name, arg);
            return any;
        }
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            Type t;
            if (s_Types.TryGetValue(name, out t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                try { t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x)); } catch { }
                if (t != null) break;
            }
            return s_Types[name] = t;
        }
    }

    // The null-serialized-field rule and Unity's serializer defaults (arrays/lists empty, strings "", [Serializable] objects made).
    internal static class Blanks
    {
        internal static int s_Depth;
        internal static void Fill(Component c)
        {
            if (s_Depth > 2 || !c.m_Fill) return;
            foreach (var f in Cloner.SerializedFields(c.GetType()))
            {
                if (c.m_KeptNull != null && c.m_KeptNull.Contains(f.Name)) continue;
                var v = f.GetValue(c);
                var ft = f.FieldType;
                if (v is Object && (Object)v != null) continue;
                if (v != null && !(v is Object)) continue;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    s_Depth++;
                    try
                    {
                        var go = new GameObject(f.Name);
                        go.transform.SetParent(c.transform, false);
                        if (ft == typeof(GameObject)) f.SetValue(c, go);
                        else if (ft == typeof(Transform)) f.SetValue(c, go.transform);
                        else { var ct = Concrete(ft); if (ct != null) f.SetValue(c, go.AddComponent(ct)); }
                    }
                    finally { s_Depth--; }
                }
                else if (typeof(Object).IsAssignableFrom(ft)) { var ct = Concrete(ft); if (ct != null) { var o = (Object)Activator.CreateInstance(ct, true); o.name = f.Name; f.SetValue(c, o); } }
                else if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(ft))
                    try { f.SetValue(c, Activator.CreateInstance(ft)); } catch { }
            }
        }
        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (t == typeof(Collider2D)) return typeof(BoxCollider2D);
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t == typeof(Texture)) return typeof(Texture2D);
            return t.Assembly.GetTypes().FirstOrDefault(x => t.IsAssignableFrom(x) && !x.IsAbstract && x.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }
    }
}
