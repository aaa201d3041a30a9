// Stand-in for Unity (UnityEngine.Networking): download/upload/certificate handlers and the texture/audio request helpers.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        byte[] body;
        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public byte[] data => GetData();
        public string text => GetText();

        // Called on the request's worker thread with the whole body; returns an error text, or null.
        internal virtual string Receive(byte[] bytes, string contentType)
        {
            body = bytes;
            isDone = true;
            return null;
        }
        internal virtual void OnAbort() { }
        protected virtual byte[] GetData() => body ?? Array.Empty<byte>();
        protected virtual string GetText() => body == null ? "" : Encoding.UTF8.GetString(body);
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www?.downloadHandler?.text;
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored in this stub, so it never changes the texture, whereas
        /// Unity uses it to decide whether the texture's pixels stay readable from scripts.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture
        {
            get
            {
                if (tex == null && isDone && data.Length > 0) { tex = new Texture2D(2, 2); tex.LoadImage(data); }
                return tex;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        readonly AudioType type;
        AudioClip clip;
        public bool streamAudio { get; set; }
        public bool compressed { get; set; }
        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; type = audioType; }
        public DownloadHandlerAudioClip(Uri uri, AudioType audioType) : this(uri?.OriginalString, audioType) { }

        public AudioClip audioClip
        {
            get
            {
                if (clip == null && isDone && data.Length > 0)
                {
                    Estimate(data, out var samples, out var channels, out var freq);
                    // The clip only gets a length estimated from the header and no samples are
                    // written into it, so it plays as silence in this stub, unlike Unity, which
                    // decodes the downloaded audio into the clip.
                    clip = AudioClip.Create(ClipName(url), Math.Max(1, samples), channels, freq, streamAudio);
                }
                return clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www) => ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;

        static string ClipName(string u)
        {
            if (string.IsNullOrEmpty(u)) return "";
            var p = Uri.TryCreate(u, UriKind.Absolute, out var uri) ? uri.AbsolutePath : u;
            var n = Path.GetFileNameWithoutExtension(p.TrimEnd('/'));
            return string.IsNullOrEmpty(n) ? u : n;
        }

        // Length from a WAV header or the first MP3 frame's bitrate; otherwise one second.
        static void Estimate(byte[] b, out int samples, out int channels, out int freq)
        {
            samples = 44100; channels = 1; freq = 44100;
            try
            {
                if (b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
                {
                    int pos = 12, bits = 16;
                    while (pos + 8 <= b.Length)
                    {
                        var id = Encoding.ASCII.GetString(b, pos, 4);
                        int size = BitConverter.ToInt32(b, pos + 4);
                        if (id == "fmt ") { channels = Math.Max(1, (int)BitConverter.ToInt16(b, pos + 10)); freq = BitConverter.ToInt32(b, pos + 12); bits = Math.Max(8, (int)BitConverter.ToInt16(b, pos + 22)); }
                        else if (id == "data") { size = Math.Min(size, b.Length - pos - 8); samples = size / (channels * bits / 8); return; }
                        pos += 8 + size + (size & 1);
                    }
                    return;
                }
                int i = 0;
                if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3') i = 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]);
                for (; i + 4 <= b.Length; i++)
                {
                    if (b[i] != 0xFF || (b[i + 1] & 0xE0) != 0xE0) continue;
                    int ver = (b[i + 1] >> 3) & 3, layer = (b[i + 1] >> 1) & 3, br = b[i + 2] >> 4, sr = (b[i + 2] >> 2) & 3;
                    if (ver == 1 || layer == 0 || br == 0 || br == 15 || sr == 3) continue;
                    int[] v1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 }, v2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
                    int kbps = ver == 3 ? v1[br] : v2[br];
                    freq = new[] { 44100, 48000, 32000 }[sr] / (ver == 3 ? 1 : ver == 2 ? 2 : 4);
                    channels = (b[i + 3] >> 6) == 3 ? 1 : 2;
                    samples = (int)((b.Length - i) * 8.0 / (kbps * 1000) * freq);
                    return;
                }
            }
            catch (Exception) { }
        }
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        readonly bool append;
        public bool removeFileOnAbort { get; set; }
        public DownloadHandlerFile(string path) : this(path, false) { }
        public DownloadHandlerFile(string path, bool append) { this.path = path; this.append = append; }

        internal override string Receive(byte[] bytes, string contentType)
        {
            base.Receive(null, contentType);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))); // as Unity: missing folders are made
                using var f = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
                f.Write(bytes, 0, bytes.Length);
                return null;
            }
            catch (Exception e) { return error = "Failed to write file: " + e.Message; }
        }
        protected override byte[] GetData() => null;
        protected override string GetText() => null;
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        /// <summary>
        /// Fixed at 1 in this stub, unlike Unity, where it reports how much of the body has been
        /// sent so far.
        /// </summary>
        public float progress => 1f;
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class CertificateHandler : IDisposable
    {
        /// <summary>
        /// UnityWebRequest in this stub never calls this, so an override has no effect on HTTPS
        /// requests, unlike Unity, which asks it to accept or reject the server certificate.
        /// </summary>
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }
}
