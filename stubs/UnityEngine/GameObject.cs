// Unity stand-in (not the engine): GameObject with components, active state, tags/layers, Find and messages.
// Awake/OnEnable run when a component is added to (or first activated in) an active object; prefab templates never wake.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAsset;
        internal Scene m_Scene;
        Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { m_Scene = Scenes.Current; EngineHost.Register(this); }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool noRegister)
        {
            this.name = name;
            m_Transform = new Transform(); m_Transform.m_GameObject = this; m_Transform.m_Awoken = true;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored, where Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here, where Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return m_Active; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy { get { return m_Active && !m_IsAsset && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            if (!value && was) ChangeTree(false);
            m_Active = value;
            if (value && activeInHierarchy) RunAwakeTree();
        }

        internal void ChangeTree(bool on)
        {
            foreach (var c in m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null || !b.m_Live) continue;
                b.m_Live = false;
                Messages.Call(c, "OnDisable");
                if (c is MonoBehaviour) EngineHost.StopCoroutines((MonoBehaviour)c, null);
            }
            foreach (var ch in m_Transform.m_Children.ToArray()) if (ch.gameObject.m_Active) ch.gameObject.ChangeTree(on);
        }

        internal void RunAwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (var c in m_Components.ToArray()) c.Wake();
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.RunAwakeTree();
        }

        internal void RegisterTree()
        {
            EngineHost.Register(this);
            foreach (var ch in m_Transform.m_Children) { ch.gameObject.m_Scene = m_Scene; ch.gameObject.RegisterTree(); }
        }

        internal override void DestroyNow() { DestroyTree(false); }
        void DestroyTree(bool disabled)
        {
            if (m_Destroyed) return;
            if (!disabled && activeInHierarchy) ChangeTree(false);
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.DestroyTree(true);
            foreach (var c in m_Components.ToArray()) if (c.m_Awoken && !(c is Transform)) Messages.Call(c, "OnDestroy");
            foreach (var c in m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour) EngineHost.StopCoroutines((MonoBehaviour)c, null); }
            m_Destroyed = true;
            if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            EngineHost.Unregister(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1 })
                    if (rt != null && rt != componentType && GetComponent(rt) == null && Blanks.Concrete(rt) != null) AddComponent(Blanks.Concrete(rt));
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            c.m_Fill = m_IsAsset || Scenes.s_Building || !EngineHost.s_InStep || Blanks.s_Depth > 0;
            m_Components.Add(c);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return Walk(this, includeInactive).SelectMany(g => g.m_Components).FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Walk(this, includeInactive).SelectMany(g => g.m_Components).OfType<T>().ToArray(); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// Inactive objects are searched too, where Unity's one-argument GetComponentInParent
        /// returns components only from active objects.
        /// </summary>
        public Component GetComponentInParent(Type type) { for (var t = m_Transform; t != null; t = t.m_Parent) { var c = t.gameObject.GetComponent(type); if (c != null) return c; } return null; }

        static IEnumerable<GameObject> Walk(GameObject g, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy && !g.m_IsAsset) yield break;
            if (!includeInactive && !g.m_Active) yield break;
            yield return g;
            foreach (var ch in g.m_Transform.m_Children.ToArray()) foreach (var x in Walk(ch.gameObject, includeInactive)) yield return x;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in EngineHost.AllObjects())
                    if (r.transform.parent == null && r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return EngineHost.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// An undefined tag simply matches nothing and gives null here, where Unity throws for a
        /// tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return EngineHost.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
