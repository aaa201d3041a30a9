// Stand-in for Unity (UnityEngine): AudioClip (real sample array), AudioSource (plays nothing; keeps time), AudioListener, AudioSettings, Microphone, WebCamTexture (no devices).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public enum AudioClipLoadType { DecompressOnLoad, CompressedInMemory, Streaming }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
    public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public sealed class AudioClip : Object
    {
        float[] m_Data = new float[0];
        int m_Samples, m_Channels = 1, m_Freq = 44100;
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => Create(name, lengthSamples, channels, frequency, stream, null, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) => Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (channels < 1) throw new ArgumentException("Number of channels in created clip must be greater than 0.");
            if (lengthSamples < 1) throw new ArgumentException("Length of created clip must be larger than 0.");
            if (frequency < 1) throw new ArgumentException("Frequency in created clip must be greater than 0.");
            var c = new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Freq = frequency, m_Data = new float[(long)lengthSamples * channels] };
            if (pcmreadercallback != null) pcmreadercallback(c.m_Data);
            return c;
        }
        public float length => m_Freq > 0 ? (float)m_Samples / m_Freq : 0;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Freq;
        public bool ambisonic => false;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public bool preloadAudioData => true;
        public bool loadInBackground => false;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;
        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            long off = (long)offsetSamples * m_Channels; for (int i = 0; i < data.Length; i++) data[i] = m_Data[(off + i) % m_Data.Length];
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            if (offsetSamples < 0 || offsetSamples >= m_Samples) { Debug.LogError("AudioClip.SetData failed; invalid offsetSamples"); return false; }
            long off = (long)offsetSamples * m_Channels; for (int i = 0; i < data.Length; i++) m_Data[(off + i) % m_Data.Length] = data[i];
            return true;
        }
        internal static AudioClip FromInfo(string name, int samples, int channels, int freq) => new AudioClip { name = name, m_Samples = samples, m_Channels = Math.Max(1, channels), m_Freq = Math.Max(1, freq), m_Data = new float[(long)samples * Math.Max(1, channels)] };
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip; bool m_Playing, m_Paused; double m_Start; float m_PausedAt, m_Offset; double m_ShotEnd = -1;
        static double Now => Time.unscaledTimeAsDouble;
        public AudioClip clip { get => m_Clip; set { if (m_Clip == value) return; m_Clip = value; m_Playing = false; m_Offset = 0; } }
        public float volume { get => m_Vol; set => m_Vol = Mathf.Clamp01(value); }
        float m_Vol = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        float Len => m_Clip != null ? m_Clip.length : 0;
        float Raw => m_Paused ? m_PausedAt : m_Offset + (float)((Now - m_Start) * Math.Abs(pitch));
        public float time
        {
            get { if (!m_Playing && !m_Paused) return m_Offset; float t = Raw, l = Len; return l <= 0 ? 0 : loop ? t % l : Math.Min(t, l); }
            set { float v = Math.Max(0, value); if (m_Paused) m_PausedAt = v; else { m_Offset = v; m_Start = Now; } }
        }
        public int timeSamples { get => m_Clip == null ? 0 : (int)(time * m_Clip.frequency); set { if (m_Clip != null) time = (float)value / m_Clip.frequency; } }
        bool ClipPlaying => m_Playing && !m_Paused && m_Clip != null && (loop || Raw < Len) && pitch != 0;
        public bool isPlaying => isActiveAndEnabled && (ClipPlaying || (m_ShotEnd >= 0 && Now < m_ShotEnd && !m_Paused));
        public bool isVirtual => false;
        public void Play() { if (m_Clip == null) return; m_Playing = true; m_Paused = false; m_Start = Now; if (m_Offset >= Len) m_Offset = 0; }
        public void Play(ulong delay) => PlayDelayed(m_Clip == null ? 0 : (float)delay / m_Clip.frequency);
        public void PlayDelayed(float delay) { if (m_Clip == null) return; Play(); m_Start = Now + Math.Max(0, delay); }
        public void PlayScheduled(double t) => PlayDelayed((float)Math.Max(0, t - AudioSettings.dspTime));
        /// <summary>
        /// Empty in this stub, unlike Unity, which moves the scheduled start or end time.
        /// </summary>
        public void SetScheduledStartTime(double t) { }
        public void SetScheduledEndTime(double t) { }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            double end = Now + c.length / Math.Max(0.01f, Math.Abs(pitch)); if (end > m_ShotEnd) m_ShotEnd = end;
        }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which plays the clip from a temporary source at
        /// that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v) { }
        public void Stop() { m_Playing = false; m_Paused = false; m_Offset = 0; m_ShotEnd = -1; }
        public void Stop(bool stopOneShots) { m_Playing = false; m_Paused = false; m_Offset = 0; if (stopOneShots) m_ShotEnd = -1; }
        public void Pause() { if (m_Paused || !m_Playing) return; m_PausedAt = Raw; m_Paused = true; }
        public void UnPause() { if (!m_Paused) return; m_Paused = false; m_Offset = m_PausedAt; m_Start = Now; }
        /// <summary>
        /// Zero-fills the buffer in this stub, unlike Unity, which returns the real spectrum or
        /// output samples.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        internal override void OnBecameActive() { base.OnBecameActive(); if (playOnAwake && enabled && m_Clip != null) Play(); }
        internal override void OnEnabledChanged() { base.OnEnabledChanged(); if (enabled && playOnAwake && m_Clip != null && gameObject != null && gameObject.activeInHierarchy) Play(); }
    }

    public sealed class AudioListener : Behaviour
    {
        static float s_Vol = 1f;
        public static float volume { get => s_Vol; set => s_Vol = Mathf.Clamp01(value); }
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
    }

    public struct AudioConfiguration { public AudioSpeakerMode speakerMode; public int dspBufferSize, sampleRate, numRealVoices, numVirtualVoices; }
    public sealed class AudioSettings
    {
        public static double dspTime => Time.unscaledTimeAsDouble;
        public static int outputSampleRate { get; set; } = 48000;
        public static AudioSpeakerMode driverCapabilities => AudioSpeakerMode.Stereo;
        public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
        public static AudioConfiguration GetConfiguration() => new AudioConfiguration { speakerMode = speakerMode, dspBufferSize = 1024, sampleRate = outputSampleRate, numRealVoices = 32, numVirtualVoices = 512 };
        /// <summary>
        /// Only the sample rate and speaker mode are stored, and subscribing to the change event
        /// does nothing, so handlers never run here, unlike Unity.
        /// </summary>
        public static bool Reset(AudioConfiguration c) { outputSampleRate = c.sampleRate; speakerMode = c.speakerMode; return true; }
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged { add { } remove { } }
    }

    public sealed class Microphone
    {
        /// <summary>Not Unity API: a test sets it to plug in a recording device that records silence (Engine.Reset unplugs it).</summary>
        public static bool Present;
        public static string[] devices => Present ? new[] { "Microphone" } : new string[0];
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (Present) return AudioClip.Create("Microphone", Math.Max(1, lengthSec * frequency), 1, frequency, false);
            Debug.LogError("Microphone: no recording device found"); return null;
        }
        public static void End(string deviceName) { }
        /// <summary>
        /// Always false and position 0 in this stub, even after Start gives a clip, unlike Unity
        /// while recording.
        /// </summary>
        public static bool IsRecording(string deviceName) => false;
        public static int GetPosition(string deviceName) => 0;
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
    }

    public enum WebCamKind { WideAngle = 1, Telephoto = 2, ColorAndDepth = 3, UltraWideAngle = 4 }
    public struct WebCamDevice
    {
        public string name { get; set; }
        public bool isFrontFacing { get; set; }
        public WebCamKind kind { get; set; }
        public bool isAutoFocusPointSupported => false;
    }
    public sealed class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new WebCamDevice[0];
        public string deviceName { get; set; } = "";
        public float requestedFPS { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying => false;
        public bool didUpdateThisFrame => false;
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;
        public WebCamTexture() { m_W = m_H = 16; }
        public WebCamTexture(string deviceName) : this() { this.deviceName = deviceName ?? ""; }
        public WebCamTexture(int w, int h) : this() { requestedWidth = w; requestedHeight = h; }
        public WebCamTexture(string deviceName, int w, int h) : this(deviceName) { requestedWidth = w; requestedHeight = h; }
        public WebCamTexture(string deviceName, int w, int h, int fps) : this(deviceName, w, h) { requestedFPS = fps; }
        public void Play() { Debug.LogError("Cannot start the webcam: no device"); }
        public void Pause() { }
        public void Stop() { }
        public Color32[] GetPixels32() => new Color32[m_W * m_H];
        public Color[] GetPixels() => new Color[m_W * m_H];
    }
}
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_P = new Dictionary<string, float>();
        public bool SetFloat(string n, float v) { m_P[n] = v; return true; }
        public bool GetFloat(string n, out float v) => m_P.TryGetValue(n, out v);
        public bool ClearFloat(string n) => m_P.Remove(n);
        /// <summary>
        /// Always empty in this stub, unlike Unity, which returns the mixer's groups matching the
        /// path.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string path) => new AudioMixerGroup[0];
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
}
