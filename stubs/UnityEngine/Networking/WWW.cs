// Stand-in for Unity (UnityEngine): WWWForm (urlencoded or multipart body) and the legacy WWW, over UnityWebRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, byte[] value, string file, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = new string(Enumerable.Range(0, 40).Select(_ => "abcdefghijklmnopqrstuvwxyz0123456789"[System.Random.Shared.Next(36)]).ToArray());
        bool containsFiles;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => fields.Add((fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            containsFiles = true;
            fields.Add((fieldName, contents ?? Array.Empty<byte>(), fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        { ["Content-Type"] = containsFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (!containsFiles)
                {
                    W(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value)))));
                    return ms.ToArray();
                }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\nContent-Type: " + f.mime + "\r\nContent-disposition: form-data; name=\"" + f.name + "\"");
                    if (f.file != null) W("; filename=\"" + f.file + "\"");
                    W("\r\n\r\n");
                    ms.Write(f.value, 0, f.value.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(),
                postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;
        public string url => request.url;
        public bool isDone => request.isDone;
        public string error => request.isDone ? request.error : null;
        public float progress => request.downloadProgress < 0 ? 0 : request.downloadProgress;
        public float uploadProgress => request.uploadProgress < 0 ? 0 : request.uploadProgress;
        public int bytesDownloaded => (int)request.downloadedBytes;
        public byte[] bytes => request.isDone ? request.downloadHandler.data : Array.Empty<byte>();
        public string text => request.isDone ? request.downloadHandler.text : "";

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var d = request.GetResponseHeaders() ?? new Dictionary<string, string>();
                // The text after the code is the HttpStatusCode name, such as NotFound for 404,
                // whereas Unity's WWW keeps the server's own status line under STATUS.
                if (request.responseCode > 0) d["STATUS"] = "HTTP/1.1 " + request.responseCode + " " + (HttpStatusCode)request.responseCode;
                return d;
            }
        }

        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); var b = bytes; if (b.Length > 0) t.LoadImage(b); return t; }
        }
        /// <summary>
        /// Returns the same readable texture as texture in this stub, while Unity gives a texture
        /// whose pixels scripts cannot read back.
        /// </summary>
        public Texture2D textureNonReadable => texture;

        public void LoadImageIntoTexture(Texture2D tex) { var b = bytes; if (tex != null && b.Length > 0) tex.LoadImage(b); }

        public AudioClip GetAudioClip() => GetAudioClip(false, false);
        public AudioClip GetAudioClip(bool threeD) => GetAudioClip(threeD, false);
        public AudioClip GetAudioClip(bool threeD, bool stream) =>
            GetAudioClip(threeD, stream, (url ?? "").EndsWith(".wav", StringComparison.OrdinalIgnoreCase) ? AudioType.WAV : AudioType.MPEG);
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            var h = new DownloadHandlerAudioClip(url, audioType) { streamAudio = stream };
            h.Receive(bytes, null);
            return h.audioClip;
        }

        public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
        public static string UnEscapeURL(string s) => UnityWebRequest.UnEscapeURL(s);

        public void Dispose() => request.Dispose();
    }
}
