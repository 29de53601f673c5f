// Stand-in for the game's TCP server (rating and billing check; not present): listens on the address it is given (from the game's settings) and speaks Networking.TcpConnect's wire format; it keeps what it is sent and answers billing checks "not verified".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServers
{
    /// <summary>
    /// Wire format (as TcpConnect reads and writes it):
    /// - encrypted: each message is Base64(AES-CBC-PKCS7(payload)) + '\n', key and IV as UTF-8 text;
    ///   a request payload is JSON text {"cmd":name,...} or a command byte followed by JSON;
    ///   an answer to newAccount (0x01), newPerson (0x02), saveRating (0x65), getRating (0x66) or to a
    ///   byte-led request starts with that command byte, then JSON; other answers are JSON alone.
    /// - plain: a request is JSON text {"cmd":name,...}; the answer is JSON text with "cmd":name first, then '\n'.
    /// Commands: saveRating {userName, score, scoreType, level} keeps the score (one per user and type);
    /// getRating {scoreType} answers {"cmd":"getRating","scoreType":..,"ratings":[{userName,score,scoreType,level}..]}
    /// best first; a billing check (a name holding "verif", "bill", "purchase" or "payment") answers the request's
    /// fields with "verified":false,"result":"NotVerified" unless BillingVerifies is set; anything else is echoed with "result":"ok".
    /// </summary>
    public class GameTcpServer
    {
        /// <summary>The key and IV the game's own code uses (GALMEZA.Utils); TcpConnect is given its own by its caller.</summary>
        public const string DefaultCryptKey = "YOUR_16_CHAR_KEY";
        public const string DefaultInitVector = "AODVNUASDNVVAOVF";

        static readonly Dictionary<string, byte> CommandNumbers = new Dictionary<string, byte>
        {
            { "newAccount", 0x01 }, { "newPerson", 0x02 }, { "saveRating", 0x65 }, { "getRating", 0x66 }
        };

        public class RatingRecord
        {
            public string UserName;
            public long Score;
            public string ScoreType;
            public int Level;
            internal JToken RawType;
        }

        readonly byte[] _key, _iv;
        readonly List<RatingRecord> _ratings = new List<RatingRecord>();
        readonly List<string> _received = new List<string>();
        TcpListener _listener;
        CancellationTokenSource _stop;

        public GameTcpServer() : this(DefaultCryptKey, DefaultInitVector) { }

        public GameTcpServer(string cryptKey, string initVector)
        {
            _key = Encoding.UTF8.GetBytes(cryptKey);
            _iv = Encoding.UTF8.GetBytes(initVector);
        }

        /// <summary>Test hook: only a test's own call may set it; while false every billing check answers "not verified".</summary>
        public bool BillingVerifies;

        public string Address { get; private set; }
        public int Port { get; private set; }
        public bool IsRunning { get { return _listener != null; } }

        /// <summary>Every request received (its JSON, with "cmd"), oldest first.</summary>
        public List<string> Received { get { lock (_received) return _received.ToList(); } }

        /// <summary>The scores kept, best first.</summary>
        public List<RatingRecord> Ratings { get { lock (_ratings) return _ratings.OrderByDescending(r => r.Score).ToList(); } }

        /// <summary>Listens on the loopback address; port 0 picks a free port.</summary>
        public void Start(int port) { Start(IPAddress.Loopback.ToString(), port); }

        public void Start(string address, int port)
        {
            _listener = new TcpListener(IPAddress.Parse(address), port);
            _listener.Start();
            Address = address;
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _stop = new CancellationTokenSource();
            Console.WriteLine("[GameTcpServer] listening at " + Address + ":" + Port);
            var listener = _listener;
            var token = _stop.Token;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(token); }
                    catch (Exception) { break; }
                    _ = Task.Run(() => Serve(client, token));
                }
            });
        }

        public void Stop()
        {
            if (_listener == null) return;
            _stop.Cancel();
            try { _listener.Stop(); } catch (Exception) { }
            _listener = null;
        }

        async Task Serve(TcpClient client, CancellationToken token)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var pending = new List<byte>();
                    var chunk = new byte[65536];
                    int n;
                    while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
                    {
                        pending.AddRange(chunk.Take(n));
                        foreach (var answer in Consume(pending))
                            await stream.WriteAsync(answer, 0, answer.Length, token);
                    }
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    Console.WriteLine("[GameTcpServer] connection closed: " + e.Message);
                }
                catch (OperationCanceledException) { }
            }
        }

        /// <summary>Takes every complete message out of pending and returns the answers to send.</summary>
        List<byte[]> Consume(List<byte> pending)
        {
            var answers = new List<byte[]>();
            while (true)
            {
                int skip = 0;
                while (skip < pending.Count && (pending[skip] == '\n' || pending[skip] == '\r' || pending[skip] == ' ' || pending[skip] == 0)) skip++;
                pending.RemoveRange(0, skip);
                if (pending.Count == 0) break;

                if (pending[0] == '{')
                {
                    int end = JsonEnd(pending);
                    if (end < 0) break;
                    string json = Encoding.UTF8.GetString(pending.GetRange(0, end + 1).ToArray());
                    pending.RemoveRange(0, end + 1);
                    var request = ParseObject(json);
                    string name = (string)(request["cmd"] ?? request["command"]) ?? "unknown";
                    answers.Add(Encoding.ASCII.GetBytes(Handle(name, request).ToString(Formatting.None) + "\n"));
                }
                else
                {
                    int newline = pending.IndexOf((byte)'\n');
                    if (newline < 0) break;
                    byte[] line = pending.GetRange(0, newline).ToArray();
                    pending.RemoveRange(0, newline + 1);
                    byte[] answer = HandleEncrypted(line);
                    if (answer != null) answers.Add(answer);
                }
            }
            return answers;
        }

        byte[] HandleEncrypted(byte[] line)
        {
            byte[] payload;
            try
            {
                using (var aes = CreateAes())
                {
                    byte[] cipher = Convert.FromBase64String(Encoding.UTF8.GetString(line).Trim());
                    payload = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameTcpServer] unreadable message dropped: " + e.Message);
                return null;
            }

            string name;
            JObject request;
            byte? number = null;
            if (payload.Length > 0 && payload[0] == '{')
            {
                request = ParseObject(Encoding.UTF8.GetString(payload).TrimEnd('\0'));
                name = (string)(request["cmd"] ?? request["command"]) ?? "unknown";
                byte known;
                if (CommandNumbers.TryGetValue(name, out known)) number = known;
            }
            else if (payload.Length > 0)
            {
                number = payload[0];
                name = CommandNumbers.FirstOrDefault(p => p.Value == payload[0]).Key ?? "command" + payload[0];
                string body = Encoding.UTF8.GetString(payload, 1, payload.Length - 1).TrimEnd('\0');
                request = body.TrimStart().StartsWith("{") ? ParseObject(body) : new JObject { ["raw"] = body };
            }
            else return null;

            byte[] answerJson = Encoding.UTF8.GetBytes(Handle(name, request).ToString(Formatting.None));
            byte[] answer = number.HasValue ? new[] { number.Value }.Concat(answerJson).ToArray() : answerJson;
            using (var aes = CreateAes())
            {
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(answer, 0, answer.Length);
                return Encoding.UTF8.GetBytes(Convert.ToBase64String(cipher) + "\n");
            }
        }

        JObject Handle(string name, JObject request)
        {
            request["cmd"] = name;
            lock (_received) _received.Add(request.ToString(Formatting.None));
            Console.WriteLine("[GameTcpServer] " + name);

            var answer = new JObject { ["cmd"] = name };
            if (name == "saveRating")
            {
                var record = new RatingRecord
                {
                    UserName = (string)First(request, "userName", "accountName", "name", "user") ?? string.Empty,
                    Score = (long?)First(request, "score", "value") ?? 0,
                    RawType = First(request, "scoreType", "type", "ratingType") ?? 0,
                    Level = (int?)First(request, "level") ?? 0
                };
                record.ScoreType = record.RawType.ToString();
                lock (_ratings)
                {
                    _ratings.RemoveAll(r => r.UserName == record.UserName && r.ScoreType == record.ScoreType);
                    _ratings.Add(record);
                }
                answer["result"] = "ok";
            }
            else if (name == "getRating")
            {
                JToken type = First(request, "scoreType", "type", "ratingType");
                var list = Ratings.Where(r => type == null || r.ScoreType == type.ToString());
                answer["scoreType"] = type;
                answer["ratings"] = new JArray(list.Select(r => new JObject
                {
                    ["userName"] = r.UserName, ["score"] = r.Score, ["scoreType"] = r.RawType, ["level"] = r.Level
                }));
            }
            else
            {
                foreach (var p in request.Properties()) answer[p.Name] = p.Value;
                string lower = name.ToLowerInvariant();
                if (new[] { "verif", "bill", "purchase", "payment" }.Any(lower.Contains))
                {
                    answer["verified"] = BillingVerifies;
                    answer["result"] = BillingVerifies ? "Success" : "NotVerified";
                }
                else answer["result"] = "ok";
            }
            return answer;
        }

        static JToken First(JObject o, params string[] names)
        {
            foreach (var n in names)
            {
                var t = o.GetValue(n, StringComparison.OrdinalIgnoreCase);
                if (t != null && t.Type != JTokenType.Null) return t;
            }
            return null;
        }

        static JObject ParseObject(string json)
        {
            try { return JObject.Parse(json); }
            catch (JsonException) { return new JObject { ["raw"] = json }; }
        }

        /// <summary>Index of the brace closing the JSON object at the start of data, or -1 if it has not all arrived.</summary>
        static int JsonEnd(List<byte> data)
        {
            int depth = 0;
            bool inString = false, escaped = false;
            for (int i = 0; i < data.Count; i++)
            {
                char c = (char)data[i];
                if (inString)
                {
                    if (escaped) escaped = false;
                    else if (c == '\\') escaped = true;
                    else if (c == '"') inString = false;
                }
                else if (c == '"') inString = true;
                else if (c == '{') depth++;
                else if (c == '}' && --depth == 0) return i;
            }
            return -1;
        }

        Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = _key;
            aes.IV = _iv;
            return aes;
        }
    }
}
