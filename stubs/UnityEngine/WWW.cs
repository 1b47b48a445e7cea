// Stand-in for Unity's WWW and AssetBundle: file:// URLs and plain paths are read from disk, http(s) is fetched with
// HttpClient on a worker thread (isDone turns true when it finishes). An asset bundle is a folder of asset files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error, m_LocalPath;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                Task.Run(() => Fetch(url, postData, headers));
            else
                ReadLocal(url);
        }

        void ReadLocal(string url)
        {
            string path = url;
            if (path.StartsWith("jar:")) path = path.Substring(4);
            if (path.StartsWith("file://")) path = path.Substring(7);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            m_LocalPath = path;
            try { if (!Directory.Exists(path)) m_Bytes = File.ReadAllBytes(path); }
            catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
            m_Done = true;
        }

        void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                HttpResponseMessage resp = s_Http.Send(req);
                m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                responseHeaders = resp.Headers.Concat(resp.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(",", h.Value));
                if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_Done = true;
        }

        public string url { get; }
        public bool isDone => m_Done;
        public byte[] bytes => m_Done ? m_Bytes : new byte[0];
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public string text
        {
            get
            {
                byte[] b = bytes;
                bool bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(b, 3, b.Length - 3) : Encoding.UTF8.GetString(b);
            }
        }

        public AssetBundle assetBundle => m_LocalPath != null && Directory.Exists(m_LocalPath) ? new AssetBundle(m_LocalPath) : null;

        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        readonly string m_Folder;

        internal AssetBundle(string folder) { m_Folder = folder; name = Path.GetFileName(folder); }

        public Object Load(string assetName) => Load(assetName, typeof(Object));
        public Object Load(string assetName, Type type) => Resources.LoadFrom(m_Folder, assetName, type);
    }
}
