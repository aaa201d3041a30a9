// Stand-in for Unity (UnityEngine, UnityEngine.Android/Playables/Rendering/Profiling/SocialPlatforms): Handheld, TouchScreenKeyboard, Android Java bridge (a PC build: calls do nothing), Gizmos, Profiler, small anchors of the other namespaces.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's device, Android bridge, gizmo, profiler and social-profile APIs for a build
    /// with none of them. Most calls do nothing or return false, default, zero or null. Android
    /// Java objects only log a warning when constructed, and every permission check reports the
    /// permission as granted.
    /// </summary>
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search, DecimalPad, OneTimeCode }
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }
        public static bool isSupported => false;
        public static bool isInPlaceEditingAllowed => false;
        public static bool hideInput { get; set; }
        public static bool visible => false;
        public static Rect area => new Rect(0, 0, 0, 0);
        public string text { get; set; }
        public bool active { get; set; }
        public Status status { get; internal set; } = Status.Visible;
        public int characterLimit { get; set; }
        public bool canGetSelection => false;
        public bool canSetSelection => false;
        public RangeInt selection { get; set; }
        public TouchScreenKeyboardType type { get; }
        public int targetDisplay { get; set; }
        TouchScreenKeyboard(string text, TouchScreenKeyboardType type) { this.text = text ?? ""; this.type = type; active = true; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0)
            => new TouchScreenKeyboard(text, keyboardType) { characterLimit = characterLimit };
    }
    public struct RangeInt { public int start, length; public RangeInt(int start, int length) { this.start = start; this.length = length; } public int end => start + length; }

    public static class Handheld
    {
        public static void Vibrate() { }
        public static bool PlayFullScreenMovie(string path) => false;
        public static bool PlayFullScreenMovie(string path, Color bgColor) => false;
        public static void SetActivityIndicatorStyle(int style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static bool use32BitDisplayBuffer { get; set; } = true;
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { Debug.LogWarning("AndroidJavaObject: Java is not available in this PC build (" + className + ")"); }
        internal AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) => default;
        public void SetStatic<T>(string fieldName, T val) { }
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { Debug.LogWarning("AndroidJavaClass: Java is not available in this PC build (" + className + ")"); }
    }
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 from, Vector3 dir) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
    }
}
namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA", Microphone = "android.permission.RECORD_AUDIO", FineLocation = "android.permission.ACCESS_FINE_LOCATION", CoarseLocation = "android.permission.ACCESS_COARSE_LOCATION", ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE", ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        public static bool HasUserAuthorizedPermission(string permission) => true;
        public static void RequestUserPermission(string permission) { }
        public static void RequestUserPermissions(string[] permissions) { }
    }
}
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing, Delayed }
    public enum DirectorWrapMode { Hold, Loop, None }
}
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }
    public static class GraphicsSettings { public static RenderPipelineAsset renderPipelineAsset { get; set; } }
    public class RenderPipelineAsset : ScriptableObject { }
}
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object target) { }
        public static void EndSample() { }
        /// <summary>
        /// All three memory queries return the managed heap size from GC.GetTotalMemory. In Unity,
        /// the allocated and reserved totals instead cover Unity's native allocators.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
    }
}
namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
    public interface IUserProfile { string userName { get; } string id { get; } bool isFriend { get; } UserState state { get; } }
}
namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        public UserProfile() { }
        public UserProfile(string name, string id, bool friend, UserState state) { userName = name; this.id = id; isFriend = friend; this.state = state; }
        public string userName { get; protected set; } = "Uninitialized";
        public string id { get; protected set; } = "0";
        public bool isFriend { get; protected set; }
        public UserState state { get; protected set; } = UserState.Offline;
        public override string ToString() => id + " - " + userName + " - " + isFriend + " - " + state;
    }
}
