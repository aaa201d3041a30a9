// Stand-in for Unity (UnityEngine.Video): VideoPlayer (decodes nothing; time advances with the frame loop, MP4 length read from the file, a URL's file fetched as it streams), VideoClip and enums.
using System;
using System.Collections.Generic;
using System.IO;
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }
    public enum VideoTimeSource { AudioDSPTimeSource, GameTimeSource }
    public enum VideoTimeReference { Freerun, InternalTime, ExternalTime }
    public enum Video3DLayout { No3D, SideBySide3D, OverUnder3D }

    public sealed class VideoClip : Object
    {
        VideoClip() { }
        /// <summary>A clip asset of the given length, as a scene or prefab file holds one (made by the host; Unity has no runtime constructor).</summary>
        public VideoClip(string path, double len, double fps, uint w, uint h) { originalPath = path; length = len; frameRate = fps; width = w; height = h; name = Path.GetFileNameWithoutExtension(path ?? ""); }
        public string originalPath { get; private set; } = "";
        public double length { get; private set; }
        public double frameRate { get; private set; } = 30;
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
        public uint width { get; private set; }
        public uint height { get; private set; }
        /// <summary>
        /// Always 1, whatever the file holds, unlike Unity, which reports the clip's real number of
        /// audio tracks.
        /// </summary>
        public ushort audioTrackCount => 1;
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public delegate void TimeEventHandler(VideoPlayer source, double seconds);
        /// <summary>
        /// frameDropped and clockResyncOccurred are never raised by this stub, unlike Unity, which
        /// raises them when frames are skipped or the clock resynchronizes.
        /// </summary>
        public event EventHandler prepareCompleted, loopPointReached, started, seekCompleted, frameDropped, clockResyncOccurred;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        static readonly List<VideoPlayer> s_Live = new List<VideoPlayer>();
        static VideoPlayer() { Engine.BeforeUpdate += Tick; }
        public VideoPlayer() { s_Live.Add(this); }

        VideoSource m_Source; string m_Url = ""; VideoClip m_Clip;
        bool m_Prepared, m_Preparing, m_Playing, m_Paused, m_PlayWhenPrepared, m_StartedSent; double m_Time, m_Len, m_Fps; uint m_W, m_H; int m_Gen;
        public VideoSource source { get => m_Source; set { if (m_Source != value) { m_Source = value; Unprepare(); } } }
        public string url { get => m_Url; set { value ??= ""; m_Source = VideoSource.Url; if (m_Url != value) { m_Url = value; Unprepare(); } } }
        public VideoClip clip { get => m_Clip; set { m_Source = VideoSource.VideoClip; if (m_Clip != value) { m_Clip = value; Unprepare(); } } }
        public bool isPrepared => m_Prepared;
        public bool isPlaying => m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        public bool canSetTime => true;
        public bool canSetTimeSource => true;
        public bool canSetSkipOnDrop => true;
        public bool canStep => true;
        public bool canSetPlaybackSpeed => true;
        public bool canSetDirectAudioVolume => true;
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public bool sendFrameReadyEvents { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; } = "_MainTex";
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;
        public VideoTimeSource timeSource { get; set; }
        public VideoTimeReference timeReference { get; set; }
        public double externalReferenceTime { get; set; }
        /// <summary>
        /// No frames are ever drawn, so this is just targetTexture once prepared, unlike Unity,
        /// which returns the texture holding the decoded frame.
        /// </summary>
        public Texture texture => m_Prepared ? targetTexture : null;
        /// <summary>
        /// Always 1 once prepared, unlike Unity, which reports the source's real number of audio
        /// tracks.
        /// </summary>
        public ushort audioTrackCount => (ushort)(m_Prepared ? 1 : 0);
        public ushort controlledAudioTrackCount { get; set; } = 1;
        public static ushort controlledAudioTrackMaxCount => 64;
        public double length => m_Prepared ? m_Len : m_Source == VideoSource.VideoClip && m_Clip != null ? m_Clip.length : 0;
        public float frameRate => m_Prepared ? (float)m_Fps : 0;
        public ulong frameCount => m_Prepared ? (ulong)Math.Round(m_Len * m_Fps) : 0;
        public uint width => m_W;
        public uint height => m_H;
        public double clockTime => m_Time;
        public double time { get => m_Time; set { m_Time = Math.Max(0, m_Len > 0 ? Math.Min(value, m_Len) : value); Later(() => seekCompleted?.Invoke(this)); } }
        public long frame { get => m_Prepared ? (long)(m_Time * m_Fps) : -1; set => time = m_Fps > 0 ? value / m_Fps : 0; }

        readonly Dictionary<ushort, bool> m_Mute = new Dictionary<ushort, bool>();
        readonly Dictionary<ushort, float> m_Vol = new Dictionary<ushort, float>();
        readonly Dictionary<ushort, AudioSource> m_Target = new Dictionary<ushort, AudioSource>();
        public void SetDirectAudioMute(ushort track, bool mute) => m_Mute[track] = mute;
        public bool GetDirectAudioMute(ushort track) => m_Mute.TryGetValue(track, out var m) && m;
        public void SetDirectAudioVolume(ushort track, float v) => m_Vol[track] = Mathf.Clamp01(v);
        public float GetDirectAudioVolume(ushort track) => m_Vol.TryGetValue(track, out var v) ? v : 1f;
        public void SetTargetAudioSource(ushort track, AudioSource s) => m_Target[track] = s;
        public AudioSource GetTargetAudioSource(ushort track) => m_Target.TryGetValue(track, out var s) ? s : null;
        /// <summary>
        /// Track enabling is ignored, and IsAudioTrackEnabled always returns true, unlike Unity,
        /// which keeps the enabled state of each track.
        /// </summary>
        public void EnableAudioTrack(ushort track, bool enabled) { }
        public bool IsAudioTrackEnabled(ushort track) => true;

        void Later(Action a) { int g = m_Gen; Engine.s_Later.Add((Time.frameCount + 1, () => { if (g == m_Gen && this) a(); })); }
        void Unprepare() { m_Gen++; m_Prepared = m_Preparing = m_Playing = m_Paused = m_PlayWhenPrepared = m_StartedSent = false; m_Time = 0; m_Len = 0; }

        public void Prepare()
        {
            if (m_Prepared) { Later(() => prepareCompleted?.Invoke(this)); return; }
            if (m_Preparing) return;
            m_Preparing = true;
            // A URL video streams from its server: it is prepared once its file has come.
            var fetch = m_Source == VideoSource.Url && m_Url.Contains("://") && !m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Networking.UnityWebRequest.Get(m_Url) : null;
            fetch?.SendWebRequest();
            void Prepared()
            {
                if (fetch != null && !fetch.isDone) { Later(Prepared); return; }
                m_Preparing = false;
                if (!Probe(fetch, out string err)) { m_PlayWhenPrepared = false; errorReceived?.Invoke(this, err); return; }
                m_Prepared = true; prepareCompleted?.Invoke(this);
                if (m_PlayWhenPrepared) { m_PlayWhenPrepared = false; m_Playing = true; }
            }
            Later(Prepared);
        }
        bool Probe(Networking.UnityWebRequest fetch, out string err)
        {
            // Mp4.Read gets only the length and size, so a URL source always reports 30 frames per
            // second, unlike Unity, which uses the file's real frame rate.
            err = null; m_Fps = 30; m_Len = 0; m_W = m_H = 0;
            if (m_Source == VideoSource.VideoClip)
            {
                if (m_Clip == null) { err = "VideoPlayer has no clip"; return false; }
                m_Len = m_Clip.length; m_Fps = m_Clip.frameRate; m_W = m_Clip.width; m_H = m_Clip.height; return true;
            }
            if (string.IsNullOrEmpty(m_Url)) { err = "VideoPlayer cannot play url: url is empty"; return false; }
            if (fetch != null)
            {
                using (fetch)
                {
                    if (fetch.result != Networking.UnityWebRequest.Result.Success) { err = "VideoPlayer cannot play url : " + m_Url + " (" + fetch.error + ")"; return false; }
                    Mp4.Read(() => new MemoryStream(fetch.downloadHandler.data), out m_Len, out m_W, out m_H);
                    return true;
                }
            }
            string path = m_Url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(new Uri(path).LocalPath);
            if (!File.Exists(path)) { err = "VideoPlayer cannot play url : " + m_Url; return false; }
            Mp4.Read(() => File.OpenRead(path), out m_Len, out m_W, out m_H);
            return true;
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("VideoPlayer.Play: cannot play a disabled video player"); return; }
            m_Paused = false;
            if (m_Prepared) { m_Playing = true; return; }
            m_PlayWhenPrepared = true; Prepare();
        }
        public void Pause() { if (m_Prepared) { m_Playing = true; m_Paused = true; } else Prepare(); }
        public void Stop() { Unprepare(); }
        public void StepForward() { if (m_Prepared && m_Fps > 0) time = m_Time + 1 / m_Fps; }

        static void Tick()
        {
            s_Live.RemoveAll(v => !v);
            foreach (var v in s_Live.ToArray()) v.Advance();
        }
        void Advance()
        {
            if (!m_Playing || m_Paused || !m_Prepared) return;
            if (!isActiveAndEnabled) { Unprepare(); return; }
            if (!m_StartedSent) { m_StartedSent = true; started?.Invoke(this); return; }
            // Time always advances with unscaled frame time times playbackSpeed; timeSource,
            // timeReference and externalReferenceTime are never consulted, unlike Unity, which can
            // follow them.
            m_Time += Time.unscaledDeltaTime * playbackSpeed;
            if (sendFrameReadyEvents && m_Fps > 0) frameReady?.Invoke(this, (long)(m_Time * m_Fps));
            if (m_Len > 0 && m_Time >= m_Len)
            {
                if (isLooping) m_Time %= m_Len; else { m_Time = m_Len; m_Playing = false; }
                loopPointReached?.Invoke(this);
            }
        }
        internal override void OnBecameActive() { base.OnBecameActive(); if (playOnAwake && enabled && HasSource) Play(); }
        internal override void OnBecameInactive() { base.OnBecameInactive(); Unprepare(); }
        internal override void OnEnabledChanged() { base.OnEnabledChanged(); if (!enabled) Unprepare(); else if (playOnAwake && HasSource && gameObject.activeInHierarchy) Play(); }
        bool HasSource => m_Source == VideoSource.Url ? !string.IsNullOrEmpty(m_Url) : m_Clip != null;
    }

    static class Mp4
    {
        public static void Read(Func<Stream> open, out double len, out uint w, out uint h)
        {
            len = 0; w = h = 0;
            try { using (var f = open()) { double l = 0; uint ww = 0, hh = 0; Scan(new BinaryReader(f), 0, f.Length, ref l, ref ww, ref hh); len = l; w = ww; h = hh; } }
            catch (Exception) { }
        }
        static uint U32(BinaryReader r) { var b = r.ReadBytes(4); return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]); }
        static ulong U64(BinaryReader r) => ((ulong)U32(r) << 32) | U32(r);
        static void Scan(BinaryReader r, long start, long end, ref double len, ref uint w, ref uint h)
        {
            long pos = start;
            while (pos + 8 <= end)
            {
                r.BaseStream.Position = pos;
                long size = U32(r); string type = new string(r.ReadChars(4)); long hdr = 8;
                if (size == 1) { size = (long)U64(r); hdr = 16; } else if (size == 0) size = end - pos;
                if (size < hdr) return;
                if (type == "moov" || type == "trak") Scan(r, pos + hdr, pos + size, ref len, ref w, ref h);
                else if (type == "mvhd")
                {
                    int ver = r.ReadByte(); r.ReadBytes(3);
                    if (ver == 1) { r.ReadBytes(16); uint ts = U32(r); ulong d = U64(r); if (ts > 0) len = (double)d / ts; }
                    else { r.ReadBytes(8); uint ts = U32(r); uint d = U32(r); if (ts > 0) len = (double)d / ts; }
                }
                else if (type == "tkhd" && w == 0)
                {
                    int ver = r.ReadByte(); r.ReadBytes(3); r.ReadBytes(ver == 1 ? 32 : 20); r.ReadBytes(52);
                    w = U32(r) >> 16; h = U32(r) >> 16;
                }
                pos += size;
            }
        }
    }
}
