// Stand-in for the game's content server (not present): an HTTP server on the address it is given (from the game's settings) that serves files from a folder; "?file=<path>" or the URL path names the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServers
{
    public class ContentServer
    {
        HttpListener _listener;

        public ContentServer(string rootFolder) { RootFolder = Path.GetFullPath(rootFolder); }

        public string RootFolder { get; private set; }
        public string Address { get; private set; }
        public int Port { get; private set; }
        public string Url { get { return "http://" + Address + ":" + Port; } }
        public bool IsRunning { get { return _listener != null && _listener.IsListening; } }

        /// <summary>Every file path asked for, oldest first.</summary>
        public readonly List<string> Requests = new List<string>();

        /// <summary>Listens on the loopback address; port 0 picks a free port.</summary>
        public void Start(int port) { Start(IPAddress.Loopback.ToString(), port); }

        public void Start(string address, int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Parse(address), 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = address;
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://" + address + ":" + port + "/");
            _listener.Start();
            Console.WriteLine("[ContentServer] serving " + RootFolder + " at " + Url);
            var listener = _listener;
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { break; }
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        public void Stop()
        {
            if (_listener == null) return;
            try { _listener.Stop(); _listener.Close(); } catch (Exception) { }
            _listener = null;
        }

        void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string asked = context.Request.QueryString["file"] ?? Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                lock (Requests) Requests.Add(asked);
                string path = Resolve(asked);
                if (path == null)
                {
                    Console.WriteLine("[ContentServer] 404 " + asked);
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] bytes = File.ReadAllBytes(path);
                    response.StatusCode = 200;
                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[ContentServer] error: " + e.Message);
                try { response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        /// <summary>The file under RootFolder that a request names (letter case ignored), or null; nothing outside the folder.</summary>
        string Resolve(string asked)
        {
            var parts = (asked ?? string.Empty).Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Any(p => p == "." || p == "..")) return null;
            string current = RootFolder;
            for (int i = 0; i < parts.Length; i++)
            {
                string exact = Path.Combine(current, parts[i]);
                bool last = i == parts.Length - 1;
                if (last ? File.Exists(exact) : Directory.Exists(exact)) { current = exact; continue; }
                if (!Directory.Exists(current)) return null;
                string match = (last ? Directory.GetFiles(current) : Directory.GetDirectories(current))
                    .FirstOrDefault(p => string.Equals(Path.GetFileName(p), parts[i], StringComparison.OrdinalIgnoreCase));
                if (match == null) return null;
                current = match;
            }
            string full = Path.GetFullPath(current);
            return full.StartsWith(RootFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
        }
    }
}
