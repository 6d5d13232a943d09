// Unity stand-in (not the engine): Object base with Unity's null rule, Instantiate (copies serialized fields), Destroy, Find.
// Destroy is deferred to the end of the frame; a destroyed Object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives each object an integer id that serves as its hash. The == operator and the bool
    /// conversion treat a destroyed object as null. Destroy goes through EngineHost queues.
    /// Instantiate clones a whole GameObject tree in two passes. CloneTree builds bare objects and
    /// fills an old-to-new map. Activate then copies fields, remapping references that point inside
    /// the tree through that map, and finally registers the tree and runs Awake.
    /// </summary>
    public class Object
    {
        static int s_NextId = 1;
        internal int m_Id = s_NextId++;
        internal bool m_Destroyed;
        string m_Name = "";
        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

        public int GetInstanceID() { return m_Id; }
        public override int GetHashCode() { return m_Id; }
        public override bool Equals(object other) { var o = other as Object; if (other != null && (object)o == null) return false; return this == o; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null && (object)b == null) return true;
            if ((object)a == null) return !IsAlive(b);
            if ((object)b == null) return !IsAlive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t > 0f) EngineHost.Later(t, () => Destroy(obj));
            else EngineHost.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so anything alive is destroyed at once. Unity instead
        /// refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (IsAlive(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null && go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else if (go != null) go.m_Scene = Scenes.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = Instantiate(original, null, position, rotation, true);
            return o;
        }
        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pos = srcGo.transform.localPosition; var rot = srcGo.transform.localRotation;
            return Instantiate(original, parent, pos, rot, false, worldPositionStays);
        }
        /// <summary>
        /// worldPositionStays is not read here. The clone always takes the source's local position
        /// and rotation under the new parent. In Unity, passing true keeps the source's world pose
        /// instead.
        /// </summary>
        static Object Instantiate(Object original, Transform parent, Vector3 pos, Quaternion rot, bool world, bool worldPositionStays = true)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject go = Cloner.CloneTree(srcGo, map);
            go.name = srcGo.name + "(Clone)";
            if (parent != null) go.transform.SetParent(parent, false);
            if (world) { go.transform.position = pos; go.transform.rotation = rot; }
            else { go.transform.localPosition = pos; go.transform.localRotation = rot; }
            Cloner.Activate(go, map);
            return original is GameObject ? go : map[original];
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    // Copies GameObject trees for Instantiate: serialized fields are copied, references inside the tree remapped.
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.m_Active = src.m_Active; go.tag = src.tag; go.layer = src.layer; go.m_Scene = Scenes.Current;
            map[src] = go; map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_KeptNull = c.m_KeptNull;
                nc.m_GameObject = go; nc.name = go.name;
                go.m_Components.Add(nc);
                nc.m_Fill = c.m_Fill;
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.m_Parent = go.transform; go.transform.m_Children.Add(cg.transform);
            }
            go.transform.m_LocalPosition = src.transform.m_LocalPosition;
            go.transform.m_LocalRotation = src.transform.m_LocalRotation;
            go.transform.m_LocalScale = src.transform.m_LocalScale;
            return go;
        }

        internal static void Activate(GameObject root, Dictionary<Object, Object> map)
        {
            foreach (var kv in map.ToArray())
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
            root.RegisterTree();
            root.RunAwakeTree();
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type t)
        {
            FieldInfo[] r;
            if (s_Fields.TryGetValue(t, out r)) return r;
            var list = new List<FieldInfo>();
            for (var bt = t; bt != null && bt != typeof(Object) && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && bt.Assembly != typeof(Object).Assembly)
                        list.Add(f);
            return s_Fields[t] = list.ToArray();
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            var b = src as Behaviour;
            if (b != null) ((Behaviour)dst).enabled = b.enabled;
            if (src.GetType().Assembly == typeof(Object).Assembly)
            {
                for (var bt = src.GetType(); bt != typeof(Component) && bt != typeof(Behaviour) && bt != typeof(Object) && bt != null; bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
                return;
            }
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, 0));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 6) return v;
            if (t.IsArray)
            {
                var a = (Array)v; var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) l.Add(Copy(e, map, depth + 1));
                return l;
            }
            // A value whose type lacks the Serializable attribute or a parameterless constructor,
            // such as a Dictionary, is handed over as the same reference, so original and clone
            // share it. Unity does not serialize such a field, so its clones never share it this
            // way.
            if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return v;
            var c = Activator.CreateInstance(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
            return c;
        }
    }
}
