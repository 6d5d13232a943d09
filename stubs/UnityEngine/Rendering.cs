// Unity stand-in (not the engine): renderers, cameras, Animator/Animation, AudioSource, particles, lights: keep their values, draw and play nothing.
// Times (an animation's normalizedTime, a sound's isPlaying) follow Time.time; cameras project with real maths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TransparencySortMode { Default, Perspective, Orthographic }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }
    public enum LightType { Spot, Directional, Point, Area }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        [NonSerialized] bool m_Instanced;
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }
        public bool castShadows { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public virtual Bounds bounds { get { return new Bounds(transform.position, lossySize()); } }
        internal virtual Vector3 lossySize() { return transform.lossyScale; }
        public Material sharedMaterial { get { return m_Shared.Length > 0 ? m_Shared[0] : null; } set { m_Shared = new[] { value }; m_Instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } set { m_Shared = value ?? new Material[0]; m_Instanced = false; } }
        public Material material
        {
            get
            {
                if (m_Shared.Length == 0) m_Shared = new[] { new Material(Shader.Find("Sprites/Default")) };
                if (!m_Instanced) { m_Shared = m_Shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); m_Instanced = true; }
                return m_Shared[0];
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials { get { var m = material; return (Material[])m_Shared.Clone(); } set { m_Shared = value; m_Instanced = true; } }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; }
        internal override Vector3 lossySize() { var s = sprite == null ? Vector3.zero : sprite.bounds.size; return Vector3.Scale(s, transform.lossyScale); }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Pos = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public int positionCount { get { return m_Pos.Length; } set { Array.Resize(ref m_Pos, value); } }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_Pos[index] = position; }
        public Vector3 GetPosition(int index) { return m_Pos[index]; }
        public void SetPositions(Vector3[] positions) { m_Pos = (Vector3[])positions.Clone(); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
    public sealed class TrailRenderer : Renderer { public float time { get; set; } = 5f; public float startWidth { get; set; } = 1f; public float endWidth { get; set; } public void Clear() { } }
    public sealed class ParticleSystemRenderer : Renderer { }

    public enum TextAlignment { Left, Center, Right }
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Color color { get; set; } = Color.white;
        public bool richText { get; set; } = true;
        public float tabSize { get; set; } = 4f;
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera current { get; internal set; }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        public static int GetAllCameras(Camera[] cameras) { var a = allCameras; int n = Math.Min(a.Length, cameras.Length); Array.Copy(a, cameras, n); return n; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        public RenderingPath renderingPath { get; set; }
        public bool useOcclusionCulling { get; set; }
        public bool hdr { get; set; }
        float m_Aspect = -1f;
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } set { m_Aspect = value; } }
        public void ResetAspect() { m_Aspect = -1f; }
        public Rect pixelRect { get { float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; } }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
        public Matrix4x4 projectionMatrix { get { float h = orthographicSize; return Matrix4x4.Ortho(-h * aspect, h * aspect, -h, h, nearClipPlane, farClipPlane); } set { } }

        Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }
        float HalfH(float z) { return orthographic ? orthographicSize : Mathf.Max(z, 1e-4f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = ToLocal(p); var hh = HalfH(l.z);
            return new Vector3((l.x / (hh * aspect) + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var hh = HalfH(v.z);
            return ToWorld(new Vector3((v.x * 2f - 1f) * hh * aspect, (v.y * 2f - 1f) * hh, v.z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) { var o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)); return new Ray(o, transform.forward); }
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)); return new Ray(transform.position, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; rect = other.rect; targetTexture = other.targetTexture;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash; internal float m_Time, m_Length; internal bool m_Loop; internal string m_Tag;
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash || name.EndsWith("." + Animator.m_Names.GetValueOrDefault(m_Hash)); }
        public bool IsTag(string tag) { return m_Tag == tag; }
        public int fullPathHash { get { return m_Hash; } }
        public int nameHash { get { return m_Hash; } }
        public int shortNameHash { get { return m_Hash; } }
        public int tagHash { get { return Animator.StringToHash(m_Tag ?? ""); } }
        public float normalizedTime { get { return m_Time; } }
        public float length { get { return m_Length; } }
        public float speed { get { return 1f; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }
    }
    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
    public class AnimatorControllerParameter { public string name { get; set; } public AnimatorControllerParameterType type { get; set; } public int nameHash { get { return Animator.StringToHash(name); } } public float defaultFloat { get; set; } public int defaultInt { get; set; } public bool defaultBool { get; set; } }

    // Keeps parameters and the played state; a state lasts 1 second (stateLength) and loops unless played with a 0 speed.
    public sealed class Animator : Behaviour
    {
        internal static readonly Dictionary<int, string> m_Names = new Dictionary<int, string>();
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        int m_State; double m_Start; string m_StateName = "";
        public static float stateLength = 1f;
        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (var c in name ?? "") h = (h ^ c) * 16777619; m_Names[h] = name; return h; }
        }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool logWarnings { get; set; } = true;
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public int layerCount { get { return 1; } }
        public bool isInitialized { get { return true; } }
        public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }
        public string currentStateName { get { return m_StateName; } }
        public AnimatorControllerParameter[] parameters { get { return m_Params.Select(kv => new AnimatorControllerParameter { name = m_Names.GetValueOrDefault(kv.Key) }).ToArray(); } }
        public int parameterCount { get { return m_Params.Count; } }
        T Get<T>(int id) { object v; return m_Params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
        public void SetBool(string name, bool v) { m_Params[StringToHash(name)] = v; }
        public void SetBool(int id, bool v) { m_Params[id] = v; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float v) { m_Params[StringToHash(name)] = v; }
        public void SetFloat(string name, float v, float dampTime, float deltaTime) { SetFloat(name, v); }
        public void SetFloat(int id, float v) { m_Params[id] = v; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int v) { m_Params[StringToHash(name)] = v; }
        public void SetInteger(int id, int v) { m_Params[id] = v; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { m_Params[id] = false; }
        public bool IsParameterControlledByCurve(string name) { return false; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { m_StateName = stateName.Contains('.') ? stateName.Substring(stateName.LastIndexOf('.') + 1) : stateName; Play(StringToHash(m_StateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_State = stateNameHash; m_StateName = m_Names.GetValueOrDefault(stateNameHash) ?? "";
            m_Start = Time.m_Time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime) * stateLength;
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int hash, float transitionDuration) { Play(hash); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Hash = m_State, m_Length = stateLength, m_Loop = true, m_Time = (float)((Time.m_Time - m_Start) * speed / stateLength) };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public bool IsInTransition(int layerIndex) { return false; }
        public int GetLayerIndex(string layerName) { return 0; }
        public string GetLayerName(int layerIndex) { return "Base Layer"; }
        public float GetLayerWeight(int layerIndex) { return 1f; }
        public void SetLayerWeight(int layerIndex, float weight) { }
        public void Rebind() { m_Params.Clear(); }
        public void Update(float deltaTime) { m_Start -= deltaTime; }
        public void StopPlayback() { }
        public void StartPlayback() { }
    }

    public sealed class AnimationState
    {
        internal Animation m_Owner; internal double m_Start = double.NaN;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public float length { get { return clip == null ? 1f : clip.length; } }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float time { get { return double.IsNaN(m_Start) ? 0f : (float)((Time.m_Time - m_Start) * speed); } set { m_Start = Time.m_Time - value / (speed == 0f ? 1f : speed); } }
        public float normalizedTime { get { return time / length; } set { time = value * length; } }
        internal bool Playing { get { return !double.IsNaN(m_Start) && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }
        public int GetClipCount() { return m_States.Count; }
        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
        public void AddClip(AnimationClip clip, string newName) { RemoveClip(newName); m_States.Add(new AnimationState { m_Owner = this, clip = clip, name = newName, wrapMode = clip == null ? wrapMode : clip.wrapMode }); }
        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }
        public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }
        AnimationState State(string name)
        {
            if (name == null) name = clip == null ? "" : clip.name;
            var s = this[name];
            if (s == null) { s = new AnimationState { m_Owner = this, name = name, clip = name == (clip == null ? null : clip.name) ? clip : null, wrapMode = wrapMode }; m_States.Add(s); }
            return s;
        }
        public bool Play() { return Play(null, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(null, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode) { foreach (var o in m_States) { o.m_Start = double.NaN; o.enabled = false; } var s = State(animation); s.enabled = true; s.time = 0f; return true; }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
        public void Blend(string animation) { Play(animation); }
        public void Blend(string animation, float targetWeight, float fadeLength) { Play(animation); }
        public void Stop() { foreach (var s in m_States) { s.m_Start = double.NaN; s.enabled = false; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.m_Start = double.NaN; s.enabled = false; } }
        public void Rewind() { foreach (var s in m_States) if (!double.IsNaN(s.m_Start)) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
        public bool isPlaying { get { return m_States.Any(s => s.Playing); } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Playing; }
        internal override void OnAwakeInternal() { if (clip != null) AddClip(clip, clip.name); if (playAutomatically && clip != null) Play(); }
    }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        double m_Start = double.NaN, m_PausedAt = double.NaN;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioClip lastOneShot { get; private set; }
        public float time { get { return double.IsNaN(m_Start) ? 0f : (float)((double.IsNaN(m_PausedAt) ? Time.m_Unscaled : m_PausedAt) - m_Start); } set { m_Start = Time.m_Unscaled - value; } }
        public bool isPlaying { get { return !double.IsNaN(m_Start) && double.IsNaN(m_PausedAt) && (loop || clip == null || time < clip.length); } }
        public void Play() { m_Start = Time.m_Unscaled; m_PausedAt = double.NaN; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { m_Start = Time.m_Unscaled + delay; m_PausedAt = double.NaN; }
        public void PlayScheduled(double time) { Play(); }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
        public void Stop() { m_Start = double.NaN; m_PausedAt = double.NaN; }
        public void Pause() { if (!double.IsNaN(m_Start)) m_PausedAt = Time.m_Unscaled; }
        public void UnPause() { if (!double.IsNaN(m_PausedAt)) { m_Start += Time.m_Unscaled - m_PausedAt; m_PausedAt = double.NaN; } }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        internal override void OnAwakeInternal() { if (playOnAwake && clip != null && enabled) Play(); }
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }

    public sealed class ParticleSystem : Component
    {
        double m_Start = double.NaN; bool m_Paused;
        public struct MinMaxCurve
        {
            public float constant { get; set; } public float constantMin { get; set; } public float constantMax { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; } public Color colorMin { get; set; } public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public struct MainModule
        {
            internal ParticleSystem m_Ps;
            public float duration { get { return m_Ps.duration; } set { m_Ps.duration = value; } }
            public bool loop { get { return m_Ps.loop; } set { m_Ps.loop = value; } }
            public MinMaxCurve startLifetime { get { return m_Ps.startLifetime; } set { m_Ps.startLifetime = value.constant; } }
            public MinMaxCurve startSpeed { get { return m_Ps.startSpeed; } set { m_Ps.startSpeed = value.constant; } }
            public MinMaxCurve startSize { get { return m_Ps.startSize; } set { m_Ps.startSize = value.constant; } }
            public MinMaxCurve startDelay { get { return m_Ps.startDelay; } set { m_Ps.startDelay = value.constant; } }
            public MinMaxGradient startColor { get { return m_Ps.startColor; } set { m_Ps.startColor = value.color; } }
            public float simulationSpeed { get { return m_Ps.playbackSpeed; } set { m_Ps.playbackSpeed = value; } }
            public bool playOnAwake { get { return m_Ps.playOnAwake; } set { m_Ps.playOnAwake = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_Ps.simulationSpace; } set { m_Ps.simulationSpace = value; } }
            public int maxParticles { get { return m_Ps.maxParticles; } set { m_Ps.maxParticles = value; } }
        }
        public struct EmissionModule { internal ParticleSystem m_Ps; public bool enabled { get { return m_Ps.enableEmission; } set { m_Ps.enableEmission = value; } } public MinMaxCurve rateOverTime { get; set; } }
        public MainModule main { get { return new MainModule { m_Ps = this }; } }
        public EmissionModule emission { get { return new EmissionModule { m_Ps = this }; } }
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startDelay { get; set; }
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public int particleCount { get { return isPlaying ? 1 : 0; } }
        public float time { get { return double.IsNaN(m_Start) ? 0f : (float)(Time.m_Time - m_Start); } set { m_Start = Time.m_Time - value; } }
        public bool isPlaying { get { return !double.IsNaN(m_Start) && !m_Paused && (loop || time < duration); } }
        public bool isStopped { get { return double.IsNaN(m_Start) || (!loop && time >= duration); } }
        public bool isPaused { get { return m_Paused; } }
        public bool isEmitting { get { return isPlaying; } }
        IEnumerable<ParticleSystem> All(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in All(withChildren)) { p.m_Start = Time.m_Time; p.m_Paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in All(withChildren)) { p.m_Start = double.NaN; p.m_Paused = false; } }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in All(withChildren)) p.m_Paused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return All(withChildren).Any(p => p.isPlaying); }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { foreach (var p in All(withChildren)) { p.m_Start = Time.m_Time - t; p.m_Paused = true; } }
        public void Emit(int count) { }
        internal override void OnAwakeInternal() { if (playOnAwake) Play(false); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int GetQualityLevel() { return 0; }
        public static void SetQualityLevel(int index) { }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
        public static string[] names { get { return new[] { "Default" }; } }
    }

    public static class Cursor { public static bool visible { get; set; } = true; public static CursorLockMode lockState { get; set; } }
    public enum CursorLockMode { None, Locked, Confined }
    public static class RenderSettings { public static Color ambientLight { get; set; } public static bool fog { get; set; } }
}
