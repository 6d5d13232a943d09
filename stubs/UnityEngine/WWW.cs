// Unity stand-in (not the engine): WWW over HttpClient (http/https) or the file system (file://); WWWForm for POST bodies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value ?? ""))); }
        public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { m_Files.Add(Tuple.Create(fieldName, contents, fileName, mimeType)); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", m_Files.Count > 0 ? "multipart/form-data" : "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value))))); } }
        internal HttpContent Content()
        {
            if (m_Files.Count == 0) return new ByteArrayContent(data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
            var mp = new MultipartFormDataContent();
            foreach (var f in m_Fields) mp.Add(new ByteArrayContent(f.Value), f.Key);
            foreach (var f in m_Files) { var c = new ByteArrayContent(f.Item2); c.Headers.Add("Content-Type", f.Item4); mp.Add(c, f.Item1, f.Item3); }
            return mp;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        float m_Progress;
        Texture2D m_Texture;
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, null, false) { m_Form = form; Begin(); }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, false) { if (m_Form == null) Begin(); }
        WWW(string url, byte[] postData, Dictionary<string, string> headers, bool defer) { this.url = url; m_Post = postData; m_Headers = headers; }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        readonly byte[] m_Post; readonly Dictionary<string, string> m_Headers; WWWForm m_Form; bool m_Begun;
        void Begin()
        {
            if (m_Begun) return; m_Begun = true;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { var p = Uri.UnescapeDataString(url.Substring(7)); if (p.StartsWith("/") && p.Length > 2 && p[2] == ':') p = p.Substring(1); m_Bytes = File.ReadAllBytes(p); }
                catch (Exception e) { m_Error = "Couldn't open file " + url + ": " + e.Message; }
                m_Progress = 1f; m_Done = true; return;
            }
            Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(m_Post == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (m_Post != null) req.Content = m_Form != null ? m_Form.Content() : new ByteArrayContent(m_Post) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
                    if (m_Headers != null)
                        foreach (var h in m_Headers)
                            if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                    using (var resp = await s_Http.SendAsync(req).ConfigureAwait(false))
                    {
                        var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var hd = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "STATUS", "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase } };
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hd[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        responseHeaders = hd;
                        m_Bytes = body;
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
                m_Progress = 1f; m_Done = true;
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        public float uploadProgress { get { return m_Done ? 1f : 0f; } }
        public int bytesDownloaded { get { return m_Done ? m_Bytes.Length : 0; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { if (!m_Done) return ""; var b = m_Bytes; int o = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(b, o, b.Length - o); } }
        public Texture2D texture { get { if (m_Texture == null) { m_Texture = new Texture2D(); if (m_Done) m_Texture.LoadImage(m_Bytes); } return m_Texture; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public AudioClip audioClip { get { return new AudioClip { name = url }; } }
        public AudioClip GetAudioClip(bool threeD) { return audioClip; }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return audioClip; }
        public AssetBundle assetBundle { get { return m_Done && m_Error == null ? AssetBundle.LoadFromMemory(m_Bytes) : null; } }
        public ThreadPriority threadPriority { get; set; }
        public void LoadImageIntoTexture(Texture2D tex) { if (m_Done) tex.LoadImage(m_Bytes); }
        public override bool keepWaiting { get { return !m_Done; } }
        public void Dispose() { }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }
    }
}
