// Unity stand-in (not the engine): Resources.Load from every folder named Resources below Application.dataPath (skips bin/obj/.git).
// A file "<path>.<ext>" gives a TextAsset; "<path>.prefab.json" a prefab built from JSON (an inactive template; Instantiate copies it);
// any other asked type gives a blank placeholder named after the path. Prefab JSON: {"name","active","tag","layer","position","scale",
// "components":[{"type":"UILabel","enabled":true,"fields":{"text":"Hi","target":"#Child/Path"}}],"children":[...]}; "#a/b" names an
// object in the prefab ("#" the root); a string for an asset field loads it by Resources path; vectors and colours are number arrays;
// "#" works in arrays and nested objects too ({"mTarget":"#LoginUI","mMethodName":"GuestLoginOnClick"} in an onClick list);
// a null value keeps an engine-object field null (no blank child), as an empty slot in a scene does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        static Dictionary<string, List<string>> s_Index;
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        internal static readonly Dictionary<Object, string> s_Paths = new Dictionary<Object, string>();
        internal static void Reset() { s_Index = null; s_Loaded.Clear(); s_Paths.Clear(); }

        static Dictionary<string, List<string>> Index()
        {
            if (s_Index != null) return s_Index;
            var idx = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            var stack = new Stack<string>(); stack.Push(Application.dataPath);
            while (stack.Count > 0)
            {
                var dir = stack.Pop();
                string[] subs; try { subs = Directory.GetDirectories(dir); } catch { continue; }
                foreach (var d in subs)
                {
                    var n = Path.GetFileName(d);
                    if (n == "bin" || n == "obj" || n.StartsWith(".")) continue;
                    if (n.Equals("Resources", StringComparison.OrdinalIgnoreCase))
                        foreach (var f in Directory.GetFiles(d, "*", SearchOption.AllDirectories))
                        {
                            if (f.EndsWith(".meta")) continue;
                            var rel = f.Substring(d.Length + 1).Replace('\\', '/');
                            var key = rel.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase) ? rel.Substring(0, rel.Length - 12) : rel.Contains('.') ? rel.Substring(0, rel.LastIndexOf('.')) : rel;
                            List<string> l; if (!idx.TryGetValue(key, out l)) idx[key] = l = new List<string>();
                            l.Add(f);
                        }
                    else stack.Push(d);
                }
            }
            return s_Index = idx;
        }

        internal static string PrefabText(string path)
        {
            List<string> files; Index().TryGetValue(path, out files);
            var f = files == null ? null : files.FirstOrDefault(x => x.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase));
            if (f == null) throw new FileNotFoundException("no prefab file Resources/" + path);
            return File.ReadAllText(f);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// In this stub, a path with no matching file gives a blank placeholder from Blank for most
        /// types (TextAsset gives null, and a texture comes back empty); Unity returns null for an
        /// asset it can't find.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var key = type.FullName + "|" + path.ToLowerInvariant();
            Object o;
            if (s_Loaded.TryGetValue(key, out o) && o) return o;
            List<string> files; Index().TryGetValue(path, out files);
            var prefab = files == null ? null : files.FirstOrDefault(f => f.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase));
            var text = files == null ? null : files.FirstOrDefault(f => f != prefab);
            if (prefab != null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                var go = Prefabs.Build(File.ReadAllText(prefab), Path.GetFileName(path));
                o = type == typeof(GameObject) || type == typeof(Object) ? (Object)go : go.GetComponent(type);
            }
            else if (text != null && type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset { m_Bytes = File.ReadAllBytes(text), name = Path.GetFileName(path) };
            else if (type == typeof(Texture2D) || type == typeof(Texture)) { var t = new Texture2D(); if (text != null) t.LoadImage(File.ReadAllBytes(text)); o = t; }
            else if (type == typeof(TextAsset)) return null;
            else o = Blank(type, path);
            if (o != null) { if (string.IsNullOrEmpty(o.name)) o.name = Path.GetFileName(path); s_Loaded[key] = o; s_Paths[o] = path; }
            return o;
        }

        static Object Blank(Type type, string path)
        {
            var name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(GameObject)) return Prefabs.Template(name);
            if (typeof(Component).IsAssignableFrom(type)) { if (type.IsAbstract) return null; var g = Prefabs.Template(name); return type == typeof(Transform) ? g.transform : g.AddComponent(type); }
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract) return null;
            try { var o = (Object)Activator.CreateInstance(type, true); o.name = name; return o; } catch { return null; }
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// Only keys below path + "/" match, so a path naming a single asset gives an empty array
        /// here; Unity returns that one asset.
        /// </summary>
        public static Object[] LoadAll(string path, Type type)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var pre = path.Length == 0 ? "" : path + "/";
            return Index().Keys.Where(k => k.StartsWith(pre, StringComparison.OrdinalIgnoreCase)).Select(k => Load(k, type)).Where(o => o != null).ToArray();
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        /// <summary>
        /// Loads at once and returns a request that is already finished; Unity loads in the
        /// background and may finish the request on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { asset = Load(path, type) }; r.Finish(); return r; }
        /// <summary>
        /// Frees nothing and returns an operation that is already finished; Unity unloads assets
        /// that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    internal static class Prefabs
    {
        internal static GameObject Template(string name)
        {
            var go = new GameObject(name, true) { m_IsAsset = true };
            return go;
        }

        internal static GameObject Build(string json, string name)
        {
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var refs = new List<KeyValuePair<Action<GameObject>, int>>();
                var root = Node(doc.RootElement, null, name, refs);
                foreach (var r in refs) r.Key(root);
                return root;
            }
        }

        static GameObject Node(JsonElement e, Transform parent, string fallback, List<KeyValuePair<Action<GameObject>, int>> refs)
        {
            JsonElement v;
            // {"prefab":"UI/Screens/X"}: that prefab file's objects nested here ("#" inside it names its own objects)
            var go = e.TryGetProperty("prefab", out v) ? Build(Resources.PrefabText(v.GetString()), fallback) : Template(fallback);
            if (e.TryGetProperty("name", out v)) go.name = v.GetString();
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            if (e.TryGetProperty("active", out v)) go.m_Active = v.GetBoolean();
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
            if (e.TryGetProperty("position", out v)) go.transform.m_LocalPosition = (Vector3)Convert(v, typeof(Vector3), null, null);
            if (e.TryGetProperty("scale", out v)) go.transform.m_LocalScale = (Vector3)Convert(v, typeof(Vector3), null, null);
            if (e.TryGetProperty("components", out v))
                foreach (var ce in v.EnumerateArray())
                {
                    var tn = ce.GetProperty("type").GetString();
                    var t = Messages.FindType(tn);
                    if (t == null) { Debug.LogError("Prefab " + go.name + ": no component type " + tn); continue; }
                    var c = t == typeof(Transform) ? go.transform : go.GetComponent(t) != null && t.IsDefined(typeof(DisallowMultipleComponent), true) ? go.GetComponent(t) : go.AddComponent(t);
                    JsonElement fields;
                    if (ce.TryGetProperty("fields", out fields))
                        foreach (var f in fields.EnumerateObject()) Set(c, f.Name, f.Value, refs);
                    JsonElement en; if (ce.TryGetProperty("enabled", out en) && c is Behaviour) ((Behaviour)c).enabled = en.GetBoolean();
                }
            if (e.TryGetProperty("children", out v))
                foreach (var ch in v.EnumerateArray()) Node(ch, go.transform, "GameObject", refs);
            return go;
        }

        static void Set(Component c, string name, JsonElement value, List<KeyValuePair<Action<GameObject>, int>> refs)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo fi = null; PropertyInfo pi = null;
            for (var t = c.GetType(); t != null && fi == null && pi == null; t = t.BaseType)
            {
                fi = t.GetField(name, F | BindingFlags.DeclaredOnly);
                if (fi == null) { pi = t.GetProperty(name, F | BindingFlags.DeclaredOnly); if (pi != null && !pi.CanWrite) pi = null; }
            }
            if (fi == null && pi == null) { Debug.LogError("Prefab " + c.name + ": " + c.GetType().Name + " has no member " + name); return; }
            var type = fi != null ? fi.FieldType : pi.PropertyType;
            Action<object> set = x => { if (fi != null) fi.SetValue(c, x); else pi.SetValue(c, x); };
            if (value.ValueKind == JsonValueKind.Null && typeof(Object).IsAssignableFrom(type)) (c.m_KeptNull ?? (c.m_KeptNull = new HashSet<string>())).Add(name);
            if (value.ValueKind == JsonValueKind.String && value.GetString().StartsWith("#") && typeof(Object).IsAssignableFrom(type))
            {
                var path = value.GetString().Substring(1); var self = c.transform;
                refs.Add(new KeyValuePair<Action<GameObject>, int>(root => set(Ref(root, path, type)), 0));
                return;
            }
            set(Convert(value, type, c, refs));
        }

        static object Ref(GameObject root, string path, Type type)
        {
            var t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) return null;
            if (type == typeof(GameObject)) return t.gameObject;
            if (type == typeof(Transform)) return t;
            return t.gameObject.GetComponent(type);
        }

        // "#a/b" inside an array or a nested object (an EventDelegate's target) is resolved once the prefab is built.
        static bool IsRef(JsonElement x, Type t) { return x.ValueKind == JsonValueKind.String && x.GetString().StartsWith("#") && typeof(Object).IsAssignableFrom(t); }
        static void Defer(List<JsonElement> elems, Type et, List<KeyValuePair<Action<GameObject>, int>> refs, Action<int, object> set)
        {
            for (int i = 0; i < elems.Count; i++)
                if (IsRef(elems[i], et)) { int k = i; var path = elems[i].GetString().Substring(1); refs.Add(new KeyValuePair<Action<GameObject>, int>(root => set(k, Ref(root, path, et)), 0)); }
        }

        static object Convert(JsonElement v, Type t, Component c, List<KeyValuePair<Action<GameObject>, int>> refs)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt32()) : Enum.Parse(t, v.GetString(), true);
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Rect) || t == typeof(Color32))
            {
                var a = v.EnumerateArray().Select(x => (float)x.GetDouble()).Concat(new float[4]).ToArray();
                if (t == typeof(Vector2)) return new Vector2(a[0], a[1]);
                if (t == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
                if (t == typeof(Vector4)) return new Vector4(a[0], a[1], a[2], a[3]);
                if (t == typeof(Quaternion)) return Quaternion.Euler(a[0], a[1], a[2]);
                if (t == typeof(Rect)) return new Rect(a[0], a[1], a[2], a[3]);
                var col = new Color(a[0], a[1], a[2], v.GetArrayLength() > 3 ? a[3] : 1f);
                return t == typeof(Color) ? (object)col : (Color32)col;
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var elems = v.EnumerateArray().ToList();
                var items = elems.Select(x => IsRef(x, et) ? null : Convert(x, et, c, refs)).ToList();
                if (t.IsArray) { var arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); Defer(elems, et, refs, (i, x) => arr.SetValue(x, i)); return arr; }
                var list = (System.Collections.IList)Activator.CreateInstance(t); foreach (var i in items) list.Add(i); Defer(elems, et, refs, (i, x) => list[i] = x); return list;
            }
            if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
            {
                var s = v.GetString();
                return s.StartsWith("res:") ? Resources.Load(s.Substring(4), t) : Resources.Load(s, t);
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                var o = Activator.CreateInstance(t);
                foreach (var p in v.EnumerateObject())
                {
                    var f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (f != null && IsRef(p.Value, f.FieldType)) { var path = p.Value.GetString().Substring(1); refs.Add(new KeyValuePair<Action<GameObject>, int>(root => f.SetValue(o, Ref(root, path, f.FieldType)), 0)); }
                    else if (f != null) f.SetValue(o, Convert(p.Value, f.FieldType, c, refs));
                    else { var pr = t.GetProperty(p.Name); if (pr != null && pr.CanWrite) pr.SetValue(o, Convert(p.Value, pr.PropertyType, c, refs)); }
                }
                return o;
            }
            return JsonSerializer.Deserialize(v.GetRawText(), t);
        }
    }
}
