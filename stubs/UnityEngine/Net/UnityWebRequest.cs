// Stand-in for UnityEngine.Networking's UnityWebRequest and handlers (engine not present): a real request on a background Task (see NetIO); download handler callbacks run on that task's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        protected DownloadHandler() { }
        public bool isDone { get; private set; }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        protected virtual byte[] GetData() { return null; }
        protected virtual string GetText() { var d = GetData(); return d != null ? NetIO.Text(d) : null; }
        protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void CompleteContent() { }
        protected virtual float GetProgress() { return 0f; }
        public virtual void Dispose() { }
        internal bool Receive(byte[] d, int n) { return ReceiveData(d, n); }
        internal void Length(long n) { ReceiveContentLength((int)Math.Min(int.MaxValue, n)); }
        internal void Complete() { CompleteContent(); isDone = true; }
        internal float Progress() { return GetProgress(); }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream _buf = new MemoryStream();
        protected override bool ReceiveData(byte[] data, int dataLength) { lock (_buf) _buf.Write(data, 0, dataLength); return true; }
        protected override byte[] GetData() { lock (_buf) return _buf.ToArray(); }
    }

    /// <summary>Base for handlers that take the data themselves by overriding ReceiveData and the other callbacks.</summary>
    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript() { }
        /// <summary>
        /// The preallocated buffer is ignored, and each ReceiveData call gets a fresh array exactly
        /// dataLength long; Unity instead copies data into this buffer and passes it to
        /// ReceiveData.
        /// </summary>
        public DownloadHandlerScript(byte[] preallocatedBuffer) { }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>Send/SendWebRequest start the request once; isDone turns true when it has ended.</summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";
        private readonly Dictionary<string, string> _reqHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> _resHeaders;
        private CancellationTokenSource _cts;
        private UnityWebRequestAsyncOperation _op;
        private volatile bool _done;
        private long _length = -1, _received;
        private string _error, _reason;
        private long _code;

        public string url;
        public string method = kHttpVerbGET;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public bool disposeDownloadHandlerOnDispose = true;
        public bool disposeUploadHandlerOnDispose = true;
        public bool chunkedTransfer;
        /// <summary>
        /// Neither redirectLimit nor chunkedTransfer is read by Send, so redirects follow
        /// HttpClient's own rules, unlike Unity, which stops after redirectLimit redirects.
        /// </summary>
        public int redirectLimit = 32;
        /// <summary>Seconds; 0 means none.</summary>
        public int timeout;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWW.EscapeURL(postData) ?? "")) { contentType = "application/x-www-form-urlencoded" });
        }

        /// <summary>
        /// Any name is accepted here, and a header set after Send has no effect because Send copies
        /// the headers; Unity throws for a null or empty name and for a call made after sending.
        /// </summary>
        public void SetRequestHeader(string name, string value) { _reqHeaders[name] = value; }
        public string GetRequestHeader(string name) { string v; return _reqHeaders.TryGetValue(name, out v) ? v : null; }
        public string GetResponseHeader(string name) { string v; return _resHeaders != null && _resHeaders.TryGetValue(name, out v) ? v : null; }

        public bool isDone { get { return _done; } }
        public bool isNetworkError { get { return _done && _error != null; } }
        public bool isError { get { return isNetworkError; } }
        public bool isHttpError { get { return _done && _error == null && _code >= 400; } }
        public string error { get { return !_done ? null : _error ?? (_code >= 400 ? "HTTP/1.1 " + _code + " " + _reason : null); } }
        public long responseCode { get { return _done ? _code : -1; } }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref _received); } }
        public float downloadProgress
        {
            get { if (_done) return 1f; if (_op == null) return -1f; long l = Interlocked.Read(ref _length); return l > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref _received) / l) : 0f; }
        }
        /// <summary>
        /// Upload progress stays at 0 until the request ends, while Unity reports the share of the
        /// body actually sent.
        /// </summary>
        public float uploadProgress { get { return _done ? 1f : _op == null ? -1f : 0f; } }

        public UnityWebRequestAsyncOperation SendWebRequest() { return Send(); }
        public UnityWebRequestAsyncOperation Send()
        {
            if (_op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; it cannot be sent again");
            _op = new UnityWebRequestAsyncOperation { webRequest = this };
            _cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            var headers = new Dictionary<string, string>(_reqHeaders);
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (uploadHandler != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
            var dh = downloadHandler;
            string u = url, m = method;
            Task.Run(async () =>
            {
                var r = await NetIO.Fetch(u, m, body, headers, _cts.Token,
                    len => { Interlocked.Exchange(ref _length, len); if (dh != null) dh.Length(len); },
                    (b, n) => { Interlocked.Add(ref _received, n); if (dh == null) return true; var c = new byte[n]; Buffer.BlockCopy(b, 0, c, 0, n); return dh.Receive(c, n); });
                try { if (dh != null) dh.Complete(); }
                catch (Exception e) { Debug.LogException(e); }
                _code = r.code; _error = r.error; _reason = r.reason; _resHeaders = r.headers;
                _done = true;
                _op.Finish();
            });
            return _op;
        }

        public void Abort() { if (_cts != null) _cts.Cancel(); }
        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }
    }
}
