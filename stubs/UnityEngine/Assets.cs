// Unity stand-in (not the engine): art and data assets (textures, sprites, materials, shaders, meshes, fonts, clips, bundles); blank, they keep values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        Color32[] Px { get { if (m_Pixels == null || m_Pixels.Length != width * height) m_Pixels = new Color32[width * height]; return m_Pixels; } }
        public Color GetPixel(int x, int y) { return Px[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Px[y * width + x] = c; }
        public Color[] GetPixels() { return Px.Select(c => (Color)c).ToArray(); }
        public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < Px.Length; i++) Px[i] = colors[i]; }
        public void Apply() { }
        public bool Resize(int w, int h) { width = w; height = h; m_Pixels = null; return true; }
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
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Texture2D texture { get; private set; }
        public Vector4 border { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name }; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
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
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { m_Props["_MainTex_Offset"] = value; } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { m_Props["_MainTex_Scale"] = value; } }
        T Get<T>(string n, T d) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : d; }
        public bool HasProperty(string name) { return m_Props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public void SetColor(string name, Color c) { m_Props[name] = c; }
        public void SetColor(int id, Color c) { SetColor(Shader.IdName(id), c); }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float v) { m_Props[name] = v; }
        public void SetFloat(int id, float v) { SetFloat(Shader.IdName(id), v); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(Shader.IdName(id)); }
        public void SetVector(string name, Vector4 v) { m_Props[name] = v; }
        public void SetMatrix(string name, Matrix4x4 m) { m_Props[name] = m; }
        public void SetTexture(string name, Texture t) { m_Props[name] = t; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; }
        public void RecalculateBounds() { if (vertices.Length == 0) { bounds = new Bounds(); return; } var b = new Bounds(vertices[0], Vector3.zero); foreach (var v in vertices) b.Encapsulate(v); bounds = b; }
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
        public int fontSize { get; set; } = 16;
        public bool dynamic { get { return true; } }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class RuntimeAnimatorController : Object { }
    public sealed class Avatar : Object { }
    public sealed class PhysicsMaterial2D : Object { public float friction { get; set; } = 0.4f; public float bounciness { get; set; } }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        public string text { get { var b = m_Bytes; int o = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(b, o, b.Length - o); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Activator.CreateInstance(type, true); Messages.CallAsset(o, "Awake"); Messages.CallAsset(o, "OnEnable"); return o; }
    }

    // A bundle loaded from bytes or a file; its assets are looked up as Resources paths of this project.
    public sealed class AssetBundle : Object
    {
        internal byte[] m_Data;
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle { m_Data = binary }; }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { m_Data = File.ReadAllBytes(path), name = Path.GetFileNameWithoutExtension(path) } : null; }
        public Object mainAsset { get { return null; } }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }
        public bool Contains(string name) { return Resources.Load(name) != null; }
        public Object LoadAsset(string name) { return Resources.Load(name); }
        public Object LoadAsset(string name, Type type) { return Resources.Load(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(name); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var r = new AssetBundleRequest { asset = Resources.Load(name, type) }; r.Finish(); return r; }
        public void Unload(bool unloadAllLoadedObjects) { m_Data = null; }
    }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
}
