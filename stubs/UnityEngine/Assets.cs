// Unity stand-in (not the engine): art and data assets (textures, sprites, materials, shaders, meshes, fonts, clips, bundles); blank, keep values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33 }
    public enum SpriteMeshType { FullRect, Tight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; format = TextureFormat.RGBA32; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return 1; } }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
        Color32[] Px { get { if (m_Pixels == null || m_Pixels.Length != width * height) m_Pixels = new Color32[width * height]; return m_Pixels; } }
        public Color GetPixel(int x, int y) { return Px[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Px[y * width + x] = c; }
        public Color[] GetPixels() { return Px.Select(c => (Color)c).ToArray(); }
        public Color[] GetPixels(int x, int y, int w, int h) { var r = new Color[w * h]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j); return r; }
        public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < Px.Length; i++) Px[i] = colors[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
        public Color32[] GetPixels32() { return (Color32[])Px.Clone(); }
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < colors.Length && i < Px.Length; i++) Px[i] = colors[i]; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h) { width = w; height = h; m_Pixels = null; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool hasMipMap) { format = f; return Resize(w, h); }
        public void Compress(bool highQuality) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        // Reads the size from a PNG/JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 0x50) { Resize(Be(data, 16), Be(data, 20)); return true; }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    int m = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
                    if (m >= 0xC0 && m <= 0xC3) { Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]); return true; }
                    i += 2 + len;
                }
                return true;
            }
            return false;
        }
        static int Be(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
        public byte[] EncodeToPNG() { return new byte[0]; }
        public byte[] EncodeToJPG() { return new byte[0]; }
        public byte[] EncodeToJPG(int quality) { return new byte[0]; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depth) { return new RenderTexture(width, height, depth); }
        public static void ReleaseTemporary(RenderTexture temp) { }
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
        public Vector2[] uv { get { return new Vector2[0]; } }
        public Vector2[] vertices { get { return new Vector2[0]; } }
        public ushort[] triangles { get { return new ushort[0]; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name }; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) { var s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name) { Shader s; if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name }; return s; }
        public static int PropertyToID(string name) { int id; if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
        internal static string IdName(int id) { return s_Ids.FirstOrDefault(kv => kv.Value == id).Key ?? id.ToString(); }
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; }
        public static int globalMaximumLOD { get; set; }
        public int renderQueue { get; set; } = 2000;
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; renderQueue = source.renderQueue; }
        public Material(string contents) { shader = Shader.Find(contents); }
        internal Material() : this((Shader)null) { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public int passCount { get { return 1; } }
        public string[] shaderKeywords { get { return m_Keywords.ToArray(); } set { m_Keywords.Clear(); foreach (var k in value) m_Keywords.Add(k); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return m_Props.ContainsKey("_MainTex_ST") ? (Vector2)m_Props["_MainTex_ST"] : Vector2.one; } set { m_Props["_MainTex_ST"] = value; } }
        T Get<T>(string n, T d) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : d; }
        public bool HasProperty(string name) { return m_Props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public bool HasProperty(int id) { return HasProperty(Shader.IdName(id)); }
        public void SetColor(string name, Color c) { m_Props[name] = c; }
        public void SetColor(int id, Color c) { SetColor(Shader.IdName(id), c); }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public Color GetColor(int id) { return GetColor(Shader.IdName(id)); }
        public void SetFloat(string name, float v) { m_Props[name] = v; }
        public void SetFloat(int id, float v) { SetFloat(Shader.IdName(id), v); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(Shader.IdName(id)); }
        public void SetInt(string name, int v) { m_Props[name] = (float)v; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 v) { m_Props[name] = v; }
        public void SetVector(int id, Vector4 v) { SetVector(Shader.IdName(id), v); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture t) { m_Props[name] = t; }
        public void SetTexture(int id, Texture t) { SetTexture(Shader.IdName(id), t); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int id) { return GetTexture(Shader.IdName(id)); }
        public void SetTextureOffset(string name, Vector2 o) { m_Props[name + "_Offset"] = o; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_Offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 s) { m_Props[name + "_Scale"] = s; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_Scale", Vector2.one); }
        public void SetMatrix(string name, Matrix4x4 m) { m_Props[name] = m; }
        public void EnableKeyword(string k) { m_Keywords.Add(k); }
        public void DisableKeyword(string k) { m_Keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) { return m_Keywords.Contains(k); }
        public bool SetPass(int pass) { return true; }
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.m_Props) m_Props[kv.Key] = kv.Value; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public void SetColor(string name, Color c) { m_Props[name] = c; }
        public void SetFloat(string name, float v) { m_Props[name] = v; }
        public void SetTexture(string name, Texture t) { m_Props[name] = t; }
        public void SetVector(string name, Vector4 v) { m_Props[name] = v; }
        public void Clear() { m_Props.Clear(); }
        public bool isEmpty { get { return m_Props.Count == 0; } }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        public int subMeshCount { get; set; } = 1;
        public Bounds bounds { get; set; }
        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; normals = new Vector3[0]; }
        public void RecalculateBounds() { if (vertices.Length == 0) { bounds = new Bounds(); return; } var b = new Bounds(vertices[0], Vector3.zero); foreach (var v in vertices) b.Encapsulate(v); bounds = b; }
        public void RecalculateNormals() { normals = vertices.Select(v => Vector3.back).ToArray(); }
        public void MarkDynamic() { }
        public void Optimize() { }
        public void SetTriangles(int[] t, int submesh) { triangles = t; }
        public int[] GetTriangles(int submesh) { return triangles; }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        public void SetTriangles(List<int> t, int submesh) { triangles = t.ToArray(); }
    }

    public struct CharacterInfo
    {
        public int index; public Rect uv; public Rect vert; public float width; public int size; public FontStyle style; public bool flipped;
        public int advance { get { return (int)width; } set { width = value; } }
        public int glyphWidth { get { return (int)vert.width; } set { vert.width = value; } }
        public int glyphHeight { get { return (int)vert.height; } set { vert.height = value; } }
        public int minX { get { return (int)vert.xMin; } set { vert.xMin = value; } }
        public int maxX { get { return (int)vert.xMax; } set { vert.xMax = value; } }
        public int minY { get { return (int)vert.yMin; } set { vert.yMin = value; } }
        public int maxY { get { return (int)vert.yMax; } set { vert.yMax = value; } }
        public int bearing { get { return (int)vert.x; } set { vert.x = value; } }
        public Vector2 uvBottomLeft { get { return uv.min; } set { } }
        public Vector2 uvBottomRight { get { return new Vector2(uv.xMax, uv.yMin); } set { } }
        public Vector2 uvTopLeft { get { return new Vector2(uv.xMin, uv.yMax); } set { } }
        public Vector2 uvTopRight { get { return uv.max; } set { } }
    }

    // A font with a fixed advance: each glyph is half the size wide.
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; } = 16;
        public int ascent { get { return fontSize; } }
        public int lineHeight { get { return fontSize; } }
        public string[] fontNames { get; set; } = new string[0];
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public static event Action<Font> textureRebuilt;
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (size <= 0) size = fontSize;
            info = new CharacterInfo { index = ch, size = size, style = style, width = size / 2, vert = new Rect(0, 0, size / 2, -size), uv = new Rect(0, 0, 0, 0) };
            return true;
        }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get { return (int)(length * frequency); } }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public bool isReadyToPlay { get { return true; } }
        public bool LoadAudioData() { return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency }; }
        public bool GetData(float[] data, int offsetSamples) { return true; }
        public bool SetData(float[] data, int offsetSamples) { return true; }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events.Clear(); m_Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
    }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Over = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] { get { AnimationClip c; return m_Over.TryGetValue(name, out c) ? c : null; } set { m_Over[name] = value; } }
        public AnimationClip this[AnimationClip clip] { get { return this[clip.name]; } set { this[clip.name] = value; } }
    }
    public sealed class Avatar : Object { public bool isValid { get { return true; } } public bool isHuman { get { return false; } } }
    public sealed class PhysicsMaterial2D : Object { public float friction { get; set; } = 0.4f; public float bounciness { get; set; } }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        public string text { get { var b = m_Bytes; int o = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(b, o, b.Length - o); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Activator.CreateInstance(type, true); Messages.CallAsset(o, "Awake"); Messages.CallAsset(o, "OnEnable"); return o; }
        public static ScriptableObject CreateInstance(string className) { return CreateInstance(Messages.FindType(className)); }
        public void SetDirty() { }
    }

    // Bundles are read from files: each entry of a bundle file is a Resources-style path of this project.
    public sealed class AssetBundle : Object
    {
        internal byte[] m_Data;
        public Object mainAsset { get { return null; } }
        public bool isStreamedSceneAssetBundle { get { return false; } }
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle { m_Data = binary }; }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return LoadFromMemory(binary); }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { m_Data = File.ReadAllBytes(path), name = Path.GetFileNameWithoutExtension(path) } : null; }
        public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { var r = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) }; r.Finish(); return r; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; r.Finish(); return r; }
        public bool Contains(string name) { return Resources.Load(name) != null; }
        public string[] GetAllAssetNames() { return new string[0]; }
        public string[] GetAllScenePaths() { return new string[0]; }
        public Object Load(string name) { return Resources.Load(name); }
        public Object Load(string name, Type type) { return Resources.Load(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(name); }
        public Object LoadAsset(string name) { return Resources.Load(name); }
        public Object LoadAsset(string name, Type type) { return Resources.Load(name, type); }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var r = new AssetBundleRequest { asset = Resources.Load(name, type) }; r.Finish(); return r; }
        public void Unload(bool unloadAllLoadedObjects) { m_Data = null; }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } } }
}
