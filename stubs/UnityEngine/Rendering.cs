// Unity stand-in (not the engine): renderers, cameras, Animator/Animation, AudioSource, particles: keep their values, draw and play nothing.
// Times (a sound's or particles' isPlaying) follow Time; cameras project with real maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        [NonSerialized] bool m_Instanced;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// The base Renderer's bounds here are a box at the transform's position, sized by its
        /// lossy scale, with any mesh ignored; Unity gives the world-space bounds of what the
        /// renderer draws.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Material sharedMaterial { get { return m_Shared.Length > 0 ? m_Shared[0] : null; } set { m_Shared = new[] { value }; m_Instanced = false; } }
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
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds bounds { get { var s = sprite == null ? Vector3.zero : sprite.bounds.size; return new Bounds(transform.position, Vector3.Scale(s, transform.lossyScale)); } }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
        public Rect pixelRect { get { float w = Screen.width, h = Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; rect = other.rect;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }

        Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        float HalfH(float z) { return orthographic ? orthographicSize : Mathf.Max(z, 1e-4f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        public Vector3 WorldToViewportPoint(Vector3 p) { var l = ToLocal(p); var hh = HalfH(l.z); return new Vector3((l.x / (hh * aspect) + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) { var hh = HalfH(v.z); return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * hh * aspect, (v.y * 2f - 1f) * hh, v.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash || name.EndsWith("." + Animator.NameOf(m_Hash)); }
        public int fullPathHash { get { return m_Hash; } }
        public int nameHash { get { return m_Hash; } }
        public float length { get { return Animator.stateLength; } }
    }

    // Keeps parameters and the played state; a state lasts Animator.stateLength seconds (stand-in setting, 1 by default).
    public sealed class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        int m_State; double m_Start;
        public static float stateLength = 1f;
        public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (var c in name ?? "") h = (h ^ c) * 16777619; lock (s_Names) s_Names[h] = name; return h; } }
        internal static string NameOf(int hash) { string n; lock (s_Names) return s_Names.TryGetValue(hash, out n) ? n : ""; }
        public float speed { get; set; } = 1f;
        /// <summary>
        /// Fixed at one layer here; Unity returns the number of layers in the assigned controller.
        /// </summary>
        public int layerCount { get { return 1; } }
        public bool logWarnings { get; set; } = true;
        public void SetBool(string name, bool v) { m_Params[StringToHash(name)] = v; }
        public void SetBool(int id, bool v) { m_Params[id] = v; }
        public void SetFloat(string name, float v) { m_Params[StringToHash(name)] = v; }
        public void SetFloat(int id, float v) { m_Params[id] = v; }
        public void SetInteger(string name, int v) { m_Params[StringToHash(name)] = v; }
        public void SetInteger(int id, int v) { m_Params[id] = v; }
        /// <summary>
        /// A trigger stays true here because no transition ever consumes it; in Unity, a transition
        /// that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1)), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { m_State = stateNameHash; m_Start = Time.m_Time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime) * stateLength; }
        // the states a controller runs through by itself from its default one (a prefab's stand-in for the controller asset);
        // enabling starts the first, each moves on to the next after stateLength, the last stays
        public string[] states;
        internal override void OnEnableInternal() { if (states != null && states.Length > 0) Play(states[0]); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int i = states == null ? -1 : Array.IndexOf(states, NameOf(m_State));
            while (i >= 0 && i < states.Length - 1 && (Time.m_Time - m_Start) * speed >= stateLength)
            {
                var start = m_Start + stateLength / speed;
                Play(states[++i]);
                m_Start = start;
            }
            return new AnimatorStateInfo { m_Hash = m_State };
        }
        /// <summary>
        /// Always an empty state here, since nothing transitions; Unity describes the target state
        /// while a transition runs.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool Play() { return Play(clip == null ? "" : clip.name); }
        /// <summary>
        /// Plays nothing and returns true for any name; Unity returns false when the named
        /// animation can't be played.
        /// </summary>
        public bool Play(string animation) { return true; }
        internal override void OnAwakeInternal() { if (playAutomatically && clip != null) Play(); }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        double m_Start = double.NaN, m_PausedAt = double.NaN;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        // Stand-in: the last clip given to PlayOneShot, for the Player's log.
        public AudioClip lastOneShot { get; private set; }
        public float time { get { return double.IsNaN(m_Start) ? 0f : (float)((double.IsNaN(m_PausedAt) ? Time.m_Unscaled : m_PausedAt) - m_Start); } set { m_Start = (double.IsNaN(m_PausedAt) ? Time.m_Unscaled : m_PausedAt) - value; } }
        public bool isPlaying { get { return !double.IsNaN(m_Start) && double.IsNaN(m_PausedAt) && (loop || clip == null || time < clip.length); } }
        public void Play() { m_Start = Time.m_Unscaled; m_PausedAt = double.NaN; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void Stop() { m_Start = double.NaN; m_PausedAt = double.NaN; }
        public void Pause() { if (!double.IsNaN(m_Start) && double.IsNaN(m_PausedAt)) m_PausedAt = Time.m_Unscaled; }
        internal override void OnAwakeInternal() { if (playOnAwake && clip != null && enabled) Play(); }
    }

    public sealed class ParticleSystem : Component
    {
        double m_Start = double.NaN;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public bool enableEmission { get; set; } = true;
        public bool isPlaying { get { return !double.IsNaN(m_Start) && (loop || Time.m_Time - m_Start < duration); } }
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Start = Time.m_Time; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Start = double.NaN; }
        public bool IsAlive() { return GetComponentsInChildren<ParticleSystem>(true).Any(p => p.isPlaying); }
        internal override void OnAwakeInternal() { if (playOnAwake) m_Start = Time.m_Time; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// These draw calls do nothing here; Unity draws gizmos in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
