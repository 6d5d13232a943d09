// Unity stand-in (not the engine): Component, Behaviour, MonoBehaviour (coroutines, Invoke, messages by reflection).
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

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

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
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t) { return m_GameObject.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_GameObject.GetComponentsInChildren(includeInactive, result); }
        public void GetComponentsInChildren<T>(List<T> result) { m_GameObject.GetComponentsInChildren(result); }
        public Component[] GetComponentsInChildren(Type t) { return m_GameObject.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
        public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }
        public Component[] GetComponentsInParent(Type t, bool includeInactive = false) { return m_GameObject.GetComponentsInParent(t, includeInactive); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { m_GameObject.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { m_GameObject.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

        internal override void DestroyNow()
        {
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
        public bool useGUILayout { get; set; }
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return EngineHost.StartCoroutine(this, e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }
        public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { EngineHost.Invoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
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
        internal static void CallAsset(Object o, string name)
        {
            var m = Find(o.GetType(), name, 0);
            if (m != null) try { m.Invoke(o, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
        internal static bool Has(Component c, string name) { return c is MonoBehaviour && Find(c.GetType(), name, 0) != null; }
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
