// Stand-in for Unity (UnityEngine.Networking): UnityWebRequest and its async operation, over one shared HttpClient.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT",
            kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        /// <summary>Base URL (e.g. http://127.0.0.1:5123) that *.example hosts are sent to; wins over env PROGRAM_SERVER.</summary>
        public static string ServerOverride;

        static readonly CookieContainer cookies = new CookieContainer();
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = cookies, UseCookies = true, AllowAutoRedirect = true, AutomaticDecompression = DecompressionMethods.All })
        { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        static readonly ConcurrentQueue<UnityWebRequestAsyncOperation> finished = new ConcurrentQueue<UnityWebRequestAsyncOperation>();

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        CancellationTokenSource cts;
        UnityWebRequestAsyncOperation op;
        volatile bool done, aborted;
        bool counted;
        long received, expected = -1;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public int timeout { get; set; }
        /// <summary>
        /// redirectLimit, chunkedTransfer and useHttpContinue are only stored and no request reads
        /// them, so redirects follow HttpClient's own limit, whereas Unity applies these settings
        /// to each request.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => done;
        public bool isModifiable => op == null;
        public bool isNetworkError => result == Result.ConnectionError || result == Result.DataProcessingError;
        public bool isHttpError => result == Result.ProtocolError;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);
        /// <summary>
        /// Jumps from 0 to the full body length only once the request is done, unlike Unity, which
        /// counts bytes as they are sent; uploadProgress below likewise goes straight from 0 to 1.
        /// </summary>
        public ulong uploadedBytes => done && uploadHandler?.data != null ? (ulong)uploadHandler.data.Length : 0;
        public float downloadProgress => done ? 1f : expected > 0 ? Math.Clamp((float)downloadedBytes / expected, 0f, 1f) : op != null ? 0f : -1f;
        public float uploadProgress => done ? 1f : op != null ? 0f : -1f;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri?.AbsoluteUri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData) { contentType = "application/octet-stream" });
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, System.Text.Encoding.UTF8.GetBytes(bodyData ?? ""));

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData == null) return r;
            var body = formData.data;
            if (body.Length > 0) r.uploadHandler = new UploadHandlerRaw(body) { contentType = formData.headers["Content-Type"] };
            return r;
        }

        public static UnityWebRequest Post(string uri, string postData) =>
            Post(uri, postData, "application/x-www-form-urlencoded");

        public static UnityWebRequest Post(string uri, string postData, string contentType) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                string.IsNullOrEmpty(postData) ? null : new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData)) { contentType = contentType });

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var f = new WWWForm();
            if (formFields != null) foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }

        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => s == null ? null : WebUtility.UrlDecode(s);

        public static void ClearCookieCache() { foreach (Cookie c in cookies.GetAllCookies()) c.Expired = true; }
        public static void ClearCookieCache(Uri uri)
        {
            if (uri == null) { ClearCookieCache(); return; }
            foreach (var u in new[] { uri, Target(uri.AbsoluteUri, out _, out _) })
                if (u != null && u.IsAbsoluteUri && u.Scheme.StartsWith("http")) foreach (Cookie c in cookies.GetCookies(u)) c.Expired = true;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            requestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be changed");
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            Engine.BeforeUpdate -= Pump;
            Engine.BeforeUpdate += Pump;
            cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            if (Target(url, out _, out var failure) == null) Fail(Result.ConnectionError, failure);
            else { counted = true; Interlocked.Increment(ref Engine.s_NetPending); Task.Run(RunAsync); }
            return op;
        }

        public void Abort()
        {
            if (op == null || done) return;
            aborted = true;
            try { cts?.Cancel(); } catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
        }

        static void Pump()
        {
            while (finished.TryDequeue(out var o)) o.Complete();
        }

        // Maps a URL to where it is really sent: *.example hosts to the local server (or null when offline), loopback as is.
        static Uri Target(string s, out string originalHost, out string failure)
        {
            originalHost = null; failure = null;
            if (string.IsNullOrEmpty(s)) { failure = "Cannot resolve destination host"; return null; }
            if (!s.Contains("://") && Path.IsPathRooted(s)) return new Uri(Path.GetFullPath(s));
            if (!Uri.TryCreate(s.Contains("://") ? s : "http://" + s, UriKind.Absolute, out var u)) { failure = "Cannot resolve destination host"; return null; }
            if (u.IsFile) return u;
            if (u.Scheme != "http" && u.Scheme != "https") { failure = "Unsupported Protocol"; return null; }
            var host = u.Host.ToLowerInvariant();
            if (u.IsLoopback) return u;
            if (host.EndsWith(".example"))
            {
                var server = ServerOverride ?? Environment.GetEnvironmentVariable("PROGRAM_SERVER");
                if (string.IsNullOrWhiteSpace(server) || !Uri.TryCreate(server.Trim().TrimEnd('/'), UriKind.Absolute, out var b))
                { failure = "Cannot resolve destination host"; return null; }
                originalHost = u.Host;
                return new Uri(b.GetLeftPart(UriPartial.Authority) + b.AbsolutePath.TrimEnd('/') + u.PathAndQuery);
            }
            // Any host other than loopback and *.example fails here without any network call,
            // unlike Unity, which sends the request to the real host.
            failure = "Cannot resolve destination host";
            return null;
        }

        async Task RunAsync()
        {
            byte[] body = null;
            try
            {
                var target = Target(url, out var originalHost, out var failure);
                if (target == null) { Fail(Result.ConnectionError, failure); return; }
                if (target.IsFile)
                {
                    var path = target.LocalPath;
                    if (!File.Exists(path)) { Fail(Result.ConnectionError, "Cannot connect to destination host"); return; }
                    body = await File.ReadAllBytesAsync(path, cts.Token);
                    Interlocked.Exchange(ref received, body.Length);
                    responseCode = 200;
                    responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["Content-Length"] = body.Length.ToString() };
                    Finish(body, Result.Success, null);
                    return;
                }
                using var msg = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), target);
                var up = uploadHandler?.data;
                if (up != null && up.Length > 0 || uploadHandler != null && method != kHttpVerbGET && method != kHttpVerbHEAD)
                {
                    msg.Content = new ByteArrayContent(up ?? Array.Empty<byte>());
                    var ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var h in requestHeaders)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) || h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                // Rerouted requests carry this extra header naming the host from the URL, which
                // Unity never adds.
                if (originalHost != null) msg.Headers.TryAddWithoutValidation("X-Original-Host", originalHost);
                using var resp = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cts.Token);
                var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key] = string.Join(", ", h.Value);
                responseHeaders = hs;
                responseCode = (long)resp.StatusCode;
                expected = resp.Content.Headers.ContentLength ?? -1;
                // The whole body is buffered here and handed to the download handler once, in
                // Finish, unlike Unity, which feeds the handler chunk by chunk as data arrives; a
                // DownloadHandlerFile therefore writes nothing until the response has ended.
                using (var s = await resp.Content.ReadAsStreamAsync(cts.Token))
                {
                    var ms = new MemoryStream();
                    var buf = new byte[81920];
                    int n;
                    while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref received, n); }
                    body = ms.ToArray();
                }
                if ((int)resp.StatusCode >= 400)
                    Finish(body, Result.ProtocolError, $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}".TrimEnd());
                else Finish(body, Result.Success, null);
            }
            catch (OperationCanceledException)
            {
                if (aborted) { downloadHandler?.OnAbort(); Fail(Result.ConnectionError, "Request aborted"); }
                else Fail(Result.ConnectionError, "Request timeout");
            }
            catch (HttpRequestException) { Fail(Result.ConnectionError, "Cannot connect to destination host"); }
            catch (Exception e) { Fail(Result.DataProcessingError, e.Message); }
        }

        void Finish(byte[] body, Result r, string err)
        {
            var herr = downloadHandler?.Receive(body ?? Array.Empty<byte>(), GetResponseHeader("Content-Type"));
            if (herr != null && r == Result.Success) { r = Result.DataProcessingError; err = herr; }
            Fail(r, err);
        }

        void Fail(Result r, string err)
        {
            if (done) return;
            result = r; error = err;
            done = true;
            if (counted) Interlocked.Decrement(ref Engine.s_NetPending);
            finished.Enqueue(op);
        }
    }
}
