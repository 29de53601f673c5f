// Stand-in for UnityEngine's WWW and WWWForm (engine not present): real HTTP(S) through a shared HttpClient and real file reads (file://, jar:file://...!/assets/ mapped to streamingAssetsPath, plain paths), each on a background Task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Shared request plumbing for WWW and UnityWebRequest.</summary>
    internal static class NetIO
    {
        internal static readonly HttpClient Http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        /// <summary>The file a URL names, or null for http(s). An Android package path maps into streamingAssetsPath.</summary>
        internal static string LocalPath(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return null;
            int a = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase) && a >= 0)
                return Path.Combine(Application.streamingAssetsPath, Uri.UnescapeDataString(url.Substring(a + "!/assets/".Length)));
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string p = Uri.UnescapeDataString(url.Substring(7));
                if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);   // file:///C:/...
                return p;
            }
            return url;
        }

        internal static string Text(byte[] b)
        {
            if (b == null) return "";
            int s = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, s, b.Length - s);
        }

        /// <summary>
        /// Runs the request, passing the content length and each received chunk to the callbacks (a false return
        /// stops it); returns (status code, error or null, response headers).
        /// </summary>
        internal static async Task<(long code, string error, Dictionary<string, string> headers, string reason)> Fetch(
            string url, string method, byte[] body, IDictionary<string, string> headers, CancellationToken ct,
            Action<long> length, Func<byte[], int, bool> chunk)
        {
            var resHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var buf = new byte[65536];
            try
            {
                string path = LocalPath(url);
                if (path != null)
                {
                    if (!File.Exists(path)) return (0, "Couldn't open file " + path, resHeaders, null);
                    using (var fs = File.OpenRead(path))
                    {
                        length(fs.Length);
                        int n;
                        while ((n = await fs.ReadAsync(buf, 0, buf.Length, ct)) > 0)
                            if (!chunk(buf, n)) return (200, "Request aborted", resHeaders, null);
                    }
                    return (200, null, resHeaders, "OK");
                }
                using (var req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null) req.Content = new ByteArrayContent(body);
                    if (headers != null)
                        foreach (var h in headers)
                            if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                            {
                                if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
                                req.Content.Headers.Remove(h.Key);
                                req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                    using (var res = await Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct))
                    {
                        foreach (var h in res.Headers) resHeaders[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in res.Content.Headers) resHeaders[h.Key] = string.Join(", ", h.Value);
                        long code = (long)res.StatusCode;
                        if (res.Content.Headers.ContentLength.HasValue) length(res.Content.Headers.ContentLength.Value);
                        using (var s = await res.Content.ReadAsStreamAsync(ct))
                        {
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length, ct)) > 0)
                                if (!chunk(buf, n)) return (code, "Request aborted", resHeaders, res.ReasonPhrase);
                        }
                        return (code, null, resHeaders, res.ReasonPhrase);
                    }
                }
            }
            catch (OperationCanceledException) { return (0, "Request aborted", resHeaders, null); }
            catch (Exception e) { return (0, e.InnerException != null ? e.InnerException.Message : e.Message, resHeaders, null); }
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in _fields) sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    /// <summary>Starts at construction; waits in a coroutine until isDone. POSTs when post data is given.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly MemoryStream _buf = new MemoryStream();
        private volatile bool _done;
        private long _length = -1, _received;
        private byte[] _bytes;
        private string _error;
        private Texture2D _texture;
        private AssetBundle _bundle;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(async () =>
            {
                var r = await NetIO.Fetch(url, postData != null ? "POST" : "GET", postData, headers, _cts.Token,
                    len => _length = len, (b, n) => { lock (_buf) _buf.Write(b, 0, n); Interlocked.Add(ref _received, n); return true; });
                lock (_buf) _bytes = _buf.ToArray();
                responseHeaders = r.headers;
                // STATUS holds only the version and code here, e.g. "HTTP/1.1 404", while Unity's
                // also carries the reason phrase, as in "HTTP/1.1 404 Not Found".
                if (r.headers != null) responseHeaders["STATUS"] = "HTTP/1.1 " + r.code;
                _error = r.error ?? (r.code >= 400 ? r.code + " " + r.reason : null);
                _done = true;
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return _done; } }
        public override bool keepWaiting { get { return !_done; } }
        /// <summary>Null on success.</summary>
        public string error { get { return _done ? _error : null; } }
        public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
        public string text { get { return _done ? NetIO.Text(_bytes) : ""; } }
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref _received); } }
        public float progress { get { return _done ? 1f : _length > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref _received) / _length) : 0f; } }
        /// <summary>
        /// Fixed at 0 until the download ends, while Unity reports real upload progress.
        /// </summary>
        public float uploadProgress { get { return _done ? 1f : 0f; } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// One texture is made and kept for all calls, and one first made before isDone stays an
        /// empty 2x2 even after the download ends; Unity allocates a new Texture2D on each access
        /// and fills it from the data.
        /// </summary>
        public Texture2D texture
        {
            get { if (_texture == null) { _texture = new Texture2D(2, 2); if (_done) _texture.LoadImage(_bytes); } return _texture; }
        }
        /// <summary>The downloaded bytes read as a bundle (see AssetBundle).</summary>
        public AssetBundle assetBundle { get { if (_bundle == null && _done && _error == null) _bundle = AssetBundle.LoadFromMemory(_bytes); return _bundle; } }
        public void Dispose() { _cts.Cancel(); }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
