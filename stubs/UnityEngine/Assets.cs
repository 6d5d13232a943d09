// Unity stand-in (not the engine): art and data assets (textures, sprites, materials, shaders, meshes, fonts, clips, bundles); blank, they keep values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool Resize(int w, int h) { width = w; height = h; return true; }
        // Reads the size from a PNG/JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 0x50) { Resize(Be(data, 16), Be(data, 20)); return true; }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) { i++; continue; }
                int m = data[i + 1];
                if (m >= 0xC0 && m <= 0xC3) { Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]); break; }
                i += 2 + ((data[i + 2] << 8) | data[i + 3]);
            }
            return true;
        }
        static int Be(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Texture2D texture { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        /// <summary>
        /// Makes a new Shader for any name, so it never returns null; Unity returns null when no
        /// shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { int id; if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
        internal static string IdName(int id) { return s_Ids.FirstOrDefault(kv => kv.Value == id).Key ?? id.ToString(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; renderQueue = source.renderQueue; }
        internal Material() : this((Shader)null) { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        T Get<T>(string n, T d) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : d; }
        public void SetColor(string name, Color c) { m_Props[name] = c; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float v) { m_Props[name] = v; }
        public void SetFloat(int id, float v) { SetFloat(Shader.IdName(id), v); }
        public void SetVector(string name, Vector4 v) { m_Props[name] = v; }
        public void SetMatrix(string name, Matrix4x4 m) { m_Props[name] = m; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
    }

    public sealed class Font : Object { }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AnimationClip : Object { }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        public string text { get { var b = m_Bytes; int o = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(b, o, b.Length - o); } }
        public override string ToString() { return text; }
    }

    // A bundle loaded from bytes or a file; its assets are looked up as Resources paths of this project.
    public sealed class AssetBundle : Object
    {
        internal byte[] m_Data;
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle { m_Data = binary }; }
        public Object mainAsset { get { return null; } }
        /// <summary>
        /// Always an empty array, whatever bytes the bundle was loaded from; Unity returns the
        /// bundle's assets of type T.
        /// </summary>
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }
        public void Unload(bool unloadAllLoadedObjects) { m_Data = null; }
    }
}
