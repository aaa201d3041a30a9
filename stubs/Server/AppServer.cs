// Stand-in for the app's own server: a plain local HTTP server (listener, request parsing, router), written from the app's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>A parsed request: parameters are looked up in form fields, JSON body, query, then headers.</summary>
    public sealed class Req
    {
        public string Method, Path, Host, ContentType;
        public byte[] Body = Array.Empty<byte>();
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        public JObject Json;

        public string P(string name)
        {
            if (Form.TryGetValue(name, out var v)) return v;
            if (Json != null && Json.TryGetValue(name, StringComparison.OrdinalIgnoreCase, out var t)) return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            if (Query.TryGetValue(name, out v)) return v;
            return Headers.TryGetValue(name, out v) ? v : null;
        }
        public int I(string name, int def = 0) => int.TryParse(P(name), out var v) ? v : def;
        public string Bearer => Headers.TryGetValue("Authorization", out var a) && a.StartsWith("Bearer ") ? a.Substring(7) : null;

        static readonly HashSet<string> noise = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "Host", "Connection", "Content-Length", "Content-Type", "Accept", "Accept-Encoding", "User-Agent", "X-Original-Host", "Expect", "Authorization" };
        /// <summary>Every parameter the request carried (headers, query, JSON, form; later ones win).</summary>
        public Dictionary<string, string> All()
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in Headers) if (!noise.Contains(kv.Key)) d[kv.Key] = kv.Value;
            foreach (var kv in Query) d[kv.Key] = kv.Value;
            if (Json != null) foreach (var p in Json.Properties()) d[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
            foreach (var kv in Form) d[kv.Key] = kv.Value;
            foreach (var kv in Files) d[kv.Key] = "<" + kv.Value.Length + " bytes>";
            return d;
        }
    }

    /// <summary>A raw reply (status, type, bytes) for what is not a JSON object.</summary>
    public sealed class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body;
        public static Reply Json(int status, object o) => new Reply { Status = status, Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o)) };
    }

    public sealed partial class AppServer : IDisposable
    {
        readonly Dictionary<string, Func<Req, object>> routes = new Dictionary<string, Func<Req, object>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Func<Req, object>> hostRoutes = new Dictionary<string, Func<Req, object>>(StringComparer.OrdinalIgnoreCase);
        HttpListener listener;
        CancellationTokenSource cts;
        public ServerState State { get; } = new ServerState();
        public string DataFolder { get; }
        public string BaseUrl { get; private set; }
        public event Action<string> Log;

        public AppServer(string dataFolder = null)
        {
            DataFolder = dataFolder ?? FindDataFolder();
            RegisterAccount();
            RegisterLessons();
            RegisterMisc();
            LoadSeedUsers();
        }

        static string FindDataFolder()
        {
            var d = Path.Combine(AppContext.BaseDirectory, "ServerData");
            if (Directory.Exists(d)) return d;
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var c = Path.Combine(dir.FullName, "stubs", "Server", "Data");
                if (Directory.Exists(c)) return c;
            }
            return d;
        }

        internal void Write(string line) { try { Log?.Invoke(line); } catch { } }

        /// <summary>Route under /api/ (the app's mainURL) for every API host.</summary>
        void Map(string route, Func<Req, object> h) => routes["/api/" + route.Trim('/')] = h;
        /// <summary>Route on one host only (key "host/path").</summary>
        void MapHost(string host, string path, Func<Req, object> h) => hostRoutes[host + path] = h;

        public string Start(int port = 0)
        {
            if (listener != null) return BaseUrl;
            for (int attempt = 0; ; attempt++)
            {
                int p = port;
                if (p == 0) { var t = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0); t.Start(); p = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
                var l = new HttpListener();
                l.Prefixes.Add($"http://127.0.0.1:{p}/");
                try { l.Start(); listener = l; BaseUrl = $"http://127.0.0.1:{p}/"; break; }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { l.Close(); }
            }
            cts = new CancellationTokenSource();
            var token = cts.Token;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync().ConfigureAwait(false); }
                    catch { break; }
                    _ = Task.Run(() => Handle(ctx));
                }
            });
            Write("server listening on " + BaseUrl);
            return BaseUrl;
        }

        public void Stop()
        {
            cts?.Cancel();
            try { listener?.Stop(); listener?.Close(); } catch { }
            listener = null;
        }

        public void Dispose() => Stop();

        void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try { reply = Dispatch(Parse(ctx.Request)); }
            catch (Exception e) { Write("error " + ctx.Request.Url.AbsolutePath + ": " + e.Message); reply = Reply.Json(500, new { resultCode = 0, message = e.Message }); }
            try
            {
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                ctx.Response.OutputStream.Close();
            }
            catch { }
        }

        /// <summary>Routes one parsed request (also usable without the listener).</summary>
        public Reply Dispatch(Req r)
        {
            var host = (r.Host ?? "").ToLowerInvariant();
            if (host.StartsWith("static.") || host.StartsWith("cdn.")) return ServeStatic(r.Path);
            if (!hostRoutes.TryGetValue(host + r.Path, out var h) && !routes.TryGetValue(r.Path.TrimEnd('/'), out h))
            {
                Write("unhandled " + r.Path + " (" + host + ")");
                return Reply.Json(404, new { resultCode = 0, message = "unhandled " + r.Path });
            }
            var result = h(r);
            return result as Reply ?? Reply.Json(200, result);
        }

        Reply ServeStatic(string path)
        {
            var root = Path.GetFullPath(Path.Combine(DataFolder, "static"));
            var file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
            if (!file.StartsWith(root) || !File.Exists(file))
            {
                Write("static not found " + path);
                return new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("not found") };
            }
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var type = ext switch { ".json" => "application/json", ".png" => "image/png", ".jpg" => "image/jpeg", ".mp3" => "audio/mpeg", ".mp4" => "video/mp4", ".txt" => "text/plain", _ => "application/octet-stream" };
            return new Reply { ContentType = type, Body = File.ReadAllBytes(file) };
        }

        static Req Parse(HttpListenerRequest q)
        {
            var r = new Req { Method = q.HttpMethod, Path = q.Url.AbsolutePath, ContentType = q.ContentType ?? "" };
            foreach (string k in q.Headers.AllKeys) r.Headers[k] = q.Headers[k];
            r.Host = r.Headers.TryGetValue("X-Original-Host", out var oh) && !string.IsNullOrEmpty(oh) ? oh : q.Url.Host;
            foreach (string k in q.QueryString.AllKeys) if (k != null) r.Query[k] = q.QueryString[k];
            using (var ms = new MemoryStream()) { q.InputStream.CopyTo(ms); r.Body = ms.ToArray(); }
            ParseBody(r);
            return r;
        }

        internal static void ParseBody(Req r)
        {
            if (r.Body.Length == 0) return;
            var ct = r.ContentType.ToLowerInvariant();
            var text = Encoding.UTF8.GetString(r.Body);
            if (ct.Contains("multipart/form-data")) { ParseMultipart(r, ct); return; }
            var trimmed = text.TrimStart();
            if (ct.Contains("json") || trimmed.StartsWith("{"))
            {
                try { r.Json = JObject.Parse(text); return; } catch { }
            }
            if (ct.Contains("urlencoded") || text.Contains("="))
                foreach (var pair in text.Split('&'))
                {
                    var i = pair.IndexOf('=');
                    if (i <= 0) continue;
                    r.Form[Unescape(pair.Substring(0, i))] = Unescape(pair.Substring(i + 1));
                }
        }

        static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        static void ParseMultipart(Req r, string ct)
        {
            var bi = ct.IndexOf("boundary=");
            if (bi < 0) return;
            var boundary = "--" + r.ContentType.Substring(bi + 9).Trim('"', ' ');
            var latin = Encoding.Latin1.GetString(r.Body);
            foreach (var part in latin.Split(boundary).Skip(1))
            {
                var he = part.IndexOf("\r\n\r\n");
                if (he < 0) continue;
                var head = part.Substring(0, he);
                var val = part.Substring(he + 4);
                if (val.EndsWith("\r\n")) val = val.Substring(0, val.Length - 2);
                var nm = System.Text.RegularExpressions.Regex.Match(head, "name=\"([^\"]*)\"");
                if (!nm.Success) continue;
                var bytes = Encoding.Latin1.GetBytes(val);
                if (head.Contains("filename=")) r.Files[nm.Groups[1].Value] = bytes;
                else r.Form[nm.Groups[1].Value] = Encoding.UTF8.GetString(bytes);
            }
        }

        // ---- JSON envelope helpers: the app tests resultCode == 1 for success; anything else is a refusal. ----
        internal static JObject Ok(string message = "Success", object extra = null)
        {
            var o = new JObject { ["resultCode"] = 1, ["message"] = message };
            if (extra != null) o.Merge(JObject.FromObject(extra));
            return o;
        }
        internal static JObject Fail(string message, int code = 0, object extra = null)
        {
            var o = new JObject { ["resultCode"] = code, ["message"] = message };
            if (extra != null) o.Merge(JObject.FromObject(extra));
            return o;
        }

        internal JToken ReadData(string file)
        {
            var p = Path.Combine(DataFolder, file);
            return File.Exists(p) ? JToken.Parse(File.ReadAllText(p)) : null;
        }

        /// <summary>The signed-in user named by the request's token (header/field "token" or Bearer), or null.
        /// When the request also names a userid/profileid, it must be that user's.</summary>
        internal ServerUser Auth(Req r)
        {
            var u = State.UserByToken(r.P("token")) ?? State.UserByToken(r.Bearer);
            if (u == null) return null;
            var uid = r.P("userid") ?? r.P("userId") ?? r.P("accountid");
            if (int.TryParse(uid, out var id) && id > 0 && id != u.Id) return null;
            var pid = r.P("profileid") ?? r.P("profile_id");
            if (int.TryParse(pid, out id) && id > 0 && id != u.ProfileId) return null;
            return u;
        }

        internal static JObject Unauthorized() => Fail("Invalid or expired token", 0, new { errorCode = 401 });

        /// <summary>Records the request in a State list and logs it.</summary>
        internal ServerRecord Record(List<ServerRecord> list, Req r, string kind)
        {
            var rec = State.Record(list, r.Path, kind, r.All());
            Write(kind + " " + r.Path);
            return rec;
        }

        internal string Now() => (DateTime.Now + State.ClockOffset).ToString("yyyy-MM-dd HH:mm:ss");
    }
}
