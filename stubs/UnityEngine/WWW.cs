// Unity stand-in (not the engine): WWW over HttpClient (http/https) or the file system (file://).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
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
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { this.url = url; m_Post = postData; m_Headers = headers; Begin(); }

        readonly byte[] m_Post; readonly Dictionary<string, string> m_Headers;
        void Begin()
        {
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
                    if (m_Post != null) req.Content = new ByteArrayContent(m_Post) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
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
        /// <summary>
        /// m_Progress is only ever set to 1 when the load ends, so progress stays 0 until then and
        /// then jumps to 1, unlike Unity, which reports partial download progress.
        /// </summary>
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { if (!m_Done) return ""; var b = m_Bytes; int o = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(b, o, b.Length - o); } }
        public Texture2D texture { get { if (m_Texture == null) { m_Texture = new Texture2D(); if (m_Done) m_Texture.LoadImage(m_Bytes); } return m_Texture; } }
        public AssetBundle assetBundle { get { return m_Done && m_Error == null ? AssetBundle.LoadFromMemory(m_Bytes) : null; } }
        public override bool keepWaiting { get { return !m_Done; } }
        /// <summary>
        /// Dispose does nothing in this stub, and an HTTP request already running carries on,
        /// unlike Unity, where Dispose aborts a download still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
