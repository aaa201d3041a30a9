// Stand-in for Unity (UnityEngine): Application, PlayerPrefs, Debug, Screen, Display, SystemInfo, QualitySettings (a Windows player).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Application
    {
        static string s_Root;
        /// <summary>
        /// Unlike Unity, which uses a per-user system folder for these paths, this stub puts
        /// persistent, cache and data folders under a PlayerData folder beside the program and
        /// creates them on first access.
        /// </summary>
        static void Ensure() { if (s_Root == null) SetFolders(Path.Combine(AppContext.BaseDirectory, "PlayerData")); }
        internal static void SetFolders(string root)
        {
            s_Root = Path.GetFullPath(root);
            persistent = Path.Combine(s_Root, "persistent"); cache = Path.Combine(s_Root, "cache"); data = Path.Combine(s_Root, "data");
            foreach (var d in new[] { persistent, cache, data, Path.Combine(data, "StreamingAssets") }) Directory.CreateDirectory(d);
        }
        static string persistent, cache, data;
        internal static string rootFolder { get { Ensure(); return s_Root; } }
        public static string persistentDataPath { get { Ensure(); return persistent; } }
        public static string temporaryCachePath { get { Ensure(); return cache; } }
        public static string dataPath { get { Ensure(); return data; } }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string consoleLogPath => Path.Combine(rootFolder, "Player.log");
        public static string absoluteURL => "";
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion => "2021.3.0f1";
        public static string identifier { get; set; } = "com.kidsapp.program";
        public static string productName { get; set; } = "Program";
        public static string companyName { get; set; } = "KidsApp";
        public static string installerName => "";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static bool isBatchMode => false;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static event Action<string, string, LogType> logMessageReceived;
        public static event Action<string, string, LogType> logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// Unity opens the URL in the system browser, but this stub only records it in OpenedURLs
        /// and prints it to the console.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("[open-url] " + url); }
        public static void Quit() => Quit(0);
        /// <summary>
        /// Unity ends the player, but this stub only runs the quit callbacks and saves PlayerPrefs;
        /// the exit code is ignored and the process is not stopped here.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            quitting?.Invoke();
            foreach (var b in Engine.s_Behaviours.ToArray()) if (b) Messages.Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }
        public static bool CanStreamedLevelBeLoaded(string levelName) => UnityEngine.SceneManagement.SceneManager.CanLoad(levelName);
        /// <summary>
        /// Unity checks the index against the scenes in the build, but this stub accepts any
        /// non-negative index.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex >= 0;
        internal static void RaiseLog(string msg, string stack, LogType type) { logMessageReceived?.Invoke(msg, stack, type); logMessageReceivedThreaded?.Invoke(msg, stack, type); }
        internal static void RaiseFocus(bool f) => focusChanged?.Invoke(f);
    }
    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> i = new Dictionary<string, int>(); public Dictionary<string, float> f = new Dictionary<string, float>(); public Dictionary<string, string> s = new Dictionary<string, string>(); }
        static Store s_Store;
        static bool s_Dirty;
        static readonly object s_Lock = new object();
        /// <summary>
        /// Unity on Windows keeps PlayerPrefs in the registry, but this stub keeps them in a JSON
        /// file in persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Store S
        {
            get
            {
                if (s_Store != null) return s_Store;
                try { s_Store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : null; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return s_Store ??= new Store();
            }
        }
        internal static void Unload() { lock (s_Lock) { if (s_Dirty && s_Store != null) Save(); s_Store = null; s_Dirty = false; } }
        static void Touch(string key, int which)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            var st = S;
            if (which != 0) st.i.Remove(key);
            if (which != 1) st.f.Remove(key);
            if (which != 2) st.s.Remove(key);
            s_Dirty = true;
        }
        public static void SetInt(string key, int value) { lock (s_Lock) { Touch(key, 0); S.i[key] = value; } }
        public static void SetFloat(string key, float value) { lock (s_Lock) { Touch(key, 1); S.f[key] = value; } }
        public static void SetString(string key, string value) { lock (s_Lock) { Touch(key, 2); S.s[key] = value ?? ""; } }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (s_Lock) return key != null && S.i.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { lock (s_Lock) return key != null && S.f.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (s_Lock) return key != null && S.s.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { lock (s_Lock) return key != null && (S.i.ContainsKey(key) || S.f.ContainsKey(key) || S.s.ContainsKey(key)); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (key != null) Touch(key, -1); } }
        public static void DeleteAll() { lock (s_Lock) { s_Store = new Store(); s_Dirty = true; } }
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Store == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Store, Formatting.Indented));
                s_Dirty = false;
            }
        }
        internal static void SaveIfDirty() { if (s_Dirty) try { Save(); } catch (Exception e) { Debug.LogWarning("PlayerPrefs save failed: " + e.Message); } }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(object message);
        void Log(LogType logType, object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }
    sealed class ConsoleLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(object message) => Debug.Write(LogType.Log, message);
        public void Log(LogType logType, object message) => Debug.Write(logType, message);
        public void Log(string tag, object message) => Debug.Write(LogType.Log, tag + ": " + message);
        public void LogWarning(string tag, object message) => Debug.Write(LogType.Warning, tag + ": " + message);
        public void LogError(string tag, object message) => Debug.Write(LogType.Error, tag + ": " + message);
        public void LogException(Exception exception) => Debug.Write(LogType.Exception, exception);
    }

    public static class Debug
    {
        static readonly ConsoleLogger s_Logger = new ConsoleLogger();
        public static ILogger unityLogger => s_Logger;
        public static ILogger logger => s_Logger;
        /// <summary>
        /// This stub always reports a non-development build, whereas Unity returns true in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }
        static readonly object s_Lock = new object();
        internal static void Write(LogType type, object message)
        {
            string text = message is Exception ex ? ex.GetType().FullName + ": " + ex.Message + "\n" + ex.StackTrace : message?.ToString() ?? "Null";
            if (s_Logger.logEnabled)
                lock (s_Lock)
                {
                    switch (type)
                    {
                        case LogType.Log: Console.WriteLine(text); break;
                        case LogType.Warning: Console.WriteLine("[warning] " + text); break;
                        default: Console.WriteLine("[" + (type == LogType.Exception ? "exception" : "error") + "] " + text); break;
                    }
                }
            // Unity passes a stack trace to logMessageReceived handlers, but this stub always
            // passes an empty string.
            try { Application.RaiseLog(message is Exception e2 ? e2.GetType().Name + ": " + e2.Message : text, "", type); } catch { }
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void LogAssertion(object message) => Write(LogType.Assert, message);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        /// <summary>
        /// Unity lists every resolution the monitor supports, but this stub returns only the
        /// current one, with a fixed 60 Hz refresh rate.
        /// </summary>
        public static Resolution[] resolutions => new[] { currentResolution };
        /// <summary>
        /// Unity applies a resolution change on a later frame, but this stub changes width and
        /// height at once and ignores any refresh rate.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
        public static void SetResolution(int width, int height, FullScreenMode mode) { SetResolution(width, height, mode != FullScreenMode.Windowed); fullScreenMode = mode; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public class Display
    {
        public static Display main { get; } = new Display();
        public static Display[] displays => new[] { main };
        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
        public int renderingWidth => Screen.width;
        public int renderingHeight => Screen.height;
        public bool active => true;
        public void Activate() { }
    }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha = SHA1.Create();
                // Unity on Windows derives this identifier from the hardware, but this stub hashes
                // the data root folder, so it changes if that folder moves.
                var h = sha.ComputeHash(Encoding.UTF8.GetBytes(Application.rootFolder));
                return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
            }
        }
        public static string deviceModel => "PC";
        public static string deviceName => "Program-PC";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => "Windows 10  (10.0.19045) 64bit";
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Windows;
        /// <summary>
        /// Unity reports the real amount of memory, but this stub returns fixed values here and for
        /// the graphics fields.
        /// </summary>
        public static int systemMemorySize => 16384;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => "x64";
        public static string graphicsDeviceName => "Stand-in GPU";
        public static string graphicsDeviceVersion => "Direct3D 11.0 [level 11.1]";
        public static string graphicsDeviceVendor => "Stand-in";
        public static int graphicsMemorySize => 4096;
        public static bool supportsVibration => false;
        public static bool supportsGyroscope => false;
        public static bool supportsAccelerometer => false;
        public static int batteryLevel => -1;
    }
    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = index;
        static int s_Level = 2;
        /// <summary>
        /// Unity takes the quality level names from the project settings, but this stub always has
        /// these three.
        /// </summary>
        public static string[] names => new[] { "Low", "Medium", "High" };
    }
}

namespace UnityEngine.Device
{
    /// <summary>The device-simulator alias of Screen; src/ only names it in a using alias.</summary>
    public static class Screen { }
}

namespace UnityEngine
{
    /// <summary>The clipboard, as GUIUtility holds it.</summary>
    public static class GUIUtility
    {
        /// <summary>
        /// Unity reads and writes the operating system clipboard here, but this stub only holds the
        /// string in memory.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>The text editor that src/ uses only to copy text to the clipboard.</summary>
    public class TextEditor
    {
        public string text = "";
        int m_SelectStart, m_SelectEnd;
        public void SelectAll() { m_SelectStart = 0; m_SelectEnd = text.Length; }
        public void Copy() { if (m_SelectEnd > m_SelectStart) GUIUtility.systemCopyBuffer = text.Substring(m_SelectStart, m_SelectEnd - m_SelectStart); }
    }
}
