// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): a media player that opens files/URLs and reports its events on the frame loop; no picture or sound.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPersistentDataFolder }
    public enum ErrorCode { None = 0, LoadFailed = 100, DecodeFailed = 200 }

    [Serializable]
    public class MediaPath
    {
        public MediaPathType PathType;
        public string Path;
        public MediaPath() { }
        public MediaPath(string path, MediaPathType type) { Path = path; PathType = type; }
        public string GetResolvedFullPath()
        {
            switch (PathType)
            {
                case MediaPathType.RelativeToPersistentDataFolder: return System.IO.Path.Combine(Application.persistentDataPath, Path);
                case MediaPathType.RelativeToStreamingAssetsFolder: return System.IO.Path.Combine(Application.streamingAssetsPath, Path);
                case MediaPathType.RelativeToDataFolder: return System.IO.Path.Combine(Application.dataPath, Path);
                case MediaPathType.RelativeToProjectFolder: return System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.dataPath, "..", Path));
                default: return Path;
            }
        }
    }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error, SubtitleChange, Stalled, Unstalled, ResolutionChanged, StartedSeeking, FinishedSeeking, StartedBuffering, FinishedBuffering }
    }

    public interface IMediaControl
    {
        bool CanPlay(); void Play(); void Pause(); void Stop(); void Rewind();
        bool IsPlaying(); bool IsPaused(); bool IsFinished(); bool IsLooping();
        void SetLooping(bool looping); void MuteAudio(bool mute); void SetVolume(float volume);
        void Seek(double time); void SeekFast(double time);
        double GetCurrentTime(); int GetCurrentTimeFrames(float overrideFrameRate = 0f);
        ErrorCode GetLastError();
    }

    public interface IMediaInfo { double GetDuration(); float GetVideoFrameRate(); bool HasVideo(); bool HasAudio(); }

    /// <summary>
    /// A local file must exist (else Error/LoadFailed); an http(s) URL is taken as reachable. Duration comes from an MP4 header
    /// when there is one, else DefaultDuration seconds. Playback advances in game time.
    /// </summary>
    public class MediaPlayer : MonoBehaviour
    {
        public static double DefaultDuration = 10;
        public MediaPath m_MediaPath = new MediaPath();
        public bool m_AutoOpen = true, m_AutoStart = true, m_Loop, m_Muted;
        [Range(0, 1)] public float m_Volume = 1;
        public float m_PlaybackRate = 1;
        MediaPlayerEvent events;
        Player p;
        Player player => p != null && p.mp == this ? p : (p = new Player(this));

        public MediaPlayerEvent Events => events ??= new MediaPlayerEvent();
        public IMediaControl Control => player;
        public IMediaInfo Info => player;
        public MediaPath MediaPath => m_MediaPath;
        public bool AutoOpen { get => m_AutoOpen; set => m_AutoOpen = value; }
        public bool AutoStart { get => m_AutoStart; set => m_AutoStart = value; }
        public bool Loop { get => m_Loop; set => m_Loop = value; }
        public float PlaybackRate { get => m_PlaybackRate; set => m_PlaybackRate = value; }
        public bool MediaOpened => player.state >= 2;

        void Start() { if (m_AutoOpen && !string.IsNullOrEmpty(m_MediaPath?.Path) && player.state == 0) OpenMedia(m_MediaPath, m_AutoStart); }

        public bool OpenMedia(MediaPathType pathType, string path, bool autoPlay = true) => OpenMedia(new MediaPath(path, pathType), autoPlay);
        public bool OpenMedia(MediaPath path, bool autoPlay = true)
        {
            CloseMedia();
            m_MediaPath = path;
            player.Open(path.GetResolvedFullPath(), autoPlay);
            return true;
        }
        public bool OpenMedia(bool autoPlay = true) => OpenMedia(m_MediaPath, autoPlay);

        public void CloseMedia()
        {
            if (player.state == 0) return;
            Raise(MediaPlayerEvent.EventType.Closing);
            player.Reset();
        }

        public void Play() => player.Play();
        public void Pause() => player.Pause();
        public void Stop() => player.Stop();
        public void Rewind(bool pause) { player.Seek(0); if (pause) player.Pause(); }

        void Update() => player.Tick(Time.deltaTime);
        void OnDestroy() => CloseMedia();

        internal void Raise(MediaPlayerEvent.EventType type, ErrorCode code = ErrorCode.None) => events?.Invoke(this, type, code);

        sealed class Player : IMediaControl, IMediaInfo
        {
            internal readonly MediaPlayer mp;
            internal int state; // 0 closed, 1 opening, 2 ready, -1 failed
            string fullPath;
            bool autoPlay, playing, paused, finished, startedOnce, firstFrame;
            double time, duration;
            ErrorCode error;
            public Player(MediaPlayer owner) { mp = owner; }

            public void Reset() { state = 0; playing = paused = finished = startedOnce = firstFrame = false; time = duration = 0; error = ErrorCode.None; }
            public void Open(string path, bool auto) { Reset(); fullPath = path; autoPlay = auto; state = 1; }

            public void Tick(float dt)
            {
                if (state == 1)
                {
                    // http and https URLs are accepted without any network request, so an
                    // unreachable URL opens as ready here, whereas AVPro Video raises Error after
                    // the load fails.
                    bool url = fullPath != null && (fullPath.StartsWith("http://") || fullPath.StartsWith("https://"));
                    string local = fullPath != null && fullPath.StartsWith("file://") ? new Uri(fullPath).LocalPath : fullPath;
                    if (!url && (string.IsNullOrEmpty(local) || !File.Exists(local)))
                    {
                        state = -1; error = ErrorCode.LoadFailed;
                        mp.Raise(MediaPlayerEvent.EventType.Error, error);
                        return;
                    }
                    // No header is read for URLs, and a file with no readable header gets
                    // DefaultDuration, so both report 10 seconds by default instead of the real
                    // length.
                    duration = (url ? 0 : Mp4Duration(local)) is double d && d > 0 ? d : DefaultDuration;
                    state = 2;
                    mp.Raise(MediaPlayerEvent.EventType.MetaDataReady);
                    mp.Raise(MediaPlayerEvent.EventType.ReadyToPlay);
                    if (autoPlay && state == 2) Play();
                    return;
                }
                if (state != 2 || !playing) return;
                if (!firstFrame) { firstFrame = true; mp.Raise(MediaPlayerEvent.EventType.FirstFrameReady); }
                time += dt * mp.m_PlaybackRate;
                if (time < duration) return;
                if (mp.m_Loop) { time = duration > 0 ? time % duration : 0; return; }
                time = duration; playing = false; finished = true;
                mp.Raise(MediaPlayerEvent.EventType.FinishedPlaying);
            }

            public bool CanPlay() => state == 2;
            public void Play()
            {
                if (state != 2 || playing) return;
                if (finished) { time = 0; finished = false; }
                playing = true; paused = false;
                if (!startedOnce) { startedOnce = true; mp.Raise(MediaPlayerEvent.EventType.Started); }
            }
            public void Pause() { if (playing) { playing = false; paused = true; } }
            public void Stop() { playing = false; paused = false; }
            public void Rewind() => Seek(0);
            public bool IsPlaying() => playing;
            public bool IsPaused() => paused;
            public bool IsFinished() => finished;
            public bool IsLooping() => mp.m_Loop;
            public void SetLooping(bool looping) => mp.m_Loop = looping;
            public void MuteAudio(bool mute) => mp.m_Muted = mute;
            public void SetVolume(float volume) => mp.m_Volume = volume;
            public void Seek(double t) { if (state == 2) { time = Math.Max(0, Math.Min(t, duration)); finished = false; } }
            public void SeekFast(double t) => Seek(t);
            public double GetCurrentTime() => time;
            public int GetCurrentTimeFrames(float overrideFrameRate = 0f) => (int)Math.Floor(time * (overrideFrameRate > 0 ? overrideFrameRate : GetVideoFrameRate()));
            public ErrorCode GetLastError() => error;
            public double GetDuration() => state == 2 ? duration : 0;
            /// <summary>
            /// Fixed at 30, so GetCurrentTimeFrames counts 30 frames per second of playback
            /// whatever the file; AVPro Video reports the stream's own rate.
            /// </summary>
            public float GetVideoFrameRate() => 30f;
            /// <summary>
            /// Any opened media claims both video and audio, where AVPro Video reports the streams
            /// the media actually has.
            /// </summary>
            public bool HasVideo() => state == 2;
            public bool HasAudio() => state == 2;

            // Reads the movie header ('mvhd': timescale and duration) from the start or the end of an MP4/MOV file.
            static double Mp4Duration(string path)
            {
                try
                {
                    using var f = File.OpenRead(path);
                    // Only the first and last 1 MiB are searched, so a movie header lying between
                    // them is missed and DefaultDuration is used.
                    foreach (long start in new[] { 0L, Math.Max(0, f.Length - (1 << 20)) })
                    {
                        var buf = new byte[(int)Math.Min(1 << 20, f.Length - start)];
                        f.Position = start; f.Read(buf, 0, buf.Length);
                        for (int i = 0; i + 32 < buf.Length; i++)
                        {
                            if (buf[i] != 'm' || buf[i + 1] != 'v' || buf[i + 2] != 'h' || buf[i + 3] != 'd') continue;
                            int v = buf[i + 4], p = i + (v == 1 ? 24 : 16);
                            if (p + (v == 1 ? 12 : 8) > buf.Length) break;
                            uint scale = BE(buf, p);
                            ulong dur = v == 1 ? ((ulong)BE(buf, p + 4) << 32) | BE(buf, p + 8) : BE(buf, p + 4);
                            return scale > 0 ? (double)dur / scale : 0;
                        }
                    }
                }
                catch (IOException) { }
                return 0;
            }
            static uint BE(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
        }
    }
}

namespace AVProWindowsMediaDemo { }
