// Stand-in for Unity (UnityEngine): KeyCode, Input (reports nothing pressed but the mouse a test or the host plays through SetMouse), Touch, TouchPhase.
using System;
namespace UnityEngine
{
    /// <summary>
    /// Only mouse button 0 keeps state. SetMouse stores its held flag and position, and on a change
    /// of the flag it records the frame after Time.frameCount, so GetMouseButtonDown or
    /// GetMouseButtonUp is true only in that frame. ResetMouse clears all three.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public TouchType type { get; set; }
    }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum IMECompositionMode { Auto, On, Off }

    public static class Input
    {
        /// <summary>
        /// Unknown key, button and axis names give false or 0 here, whereas Unity throws
        /// ArgumentException for a key name it does not know or a button or axis that is not set
        /// up.
        /// </summary>
        public static bool GetKey(KeyCode k) => false;
        public static bool GetKey(string k) => false;
        public static bool GetKeyDown(KeyCode k) => false;
        public static bool GetKeyDown(string k) => false;
        public static bool GetKeyUp(KeyCode k) => false;
        public static bool GetKeyUp(string k) => false;
        public static bool GetButton(string b) => false;
        public static bool GetButtonDown(string b) => false;
        public static bool GetButtonUp(string b) => false;
        static bool s_Held; static int s_ChangeFrame = -1; static Vector3 s_Mouse;
        /// <summary>Not a Unity API: holds or releases mouse button 0 at a screen position; Down/Up report it during the next frame.</summary>
        public static void SetMouse(bool held, Vector3 position) { if (held != s_Held) s_ChangeFrame = Time.frameCount + 1; s_Held = held; s_Mouse = position; }
        internal static void ResetMouse() { s_Held = false; s_ChangeFrame = -1; s_Mouse = Vector3.zero; }
        public static bool GetMouseButton(int b) => b == 0 && s_Held;
        public static bool GetMouseButtonDown(int b) => b == 0 && s_Held && s_ChangeFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int b) => b == 0 && !s_Held && s_ChangeFrame == Time.frameCount;
        public static float GetAxis(string a) => 0;
        public static float GetAxisRaw(string a) => 0;
        public static Vector3 mousePosition => s_Mouse;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => true;
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static string inputString => "";
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int i) => throw new ArgumentException("Index out of bounds.");
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 acceleration => Vector3.zero;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static string compositionString => "";
        public static Vector2 compositionCursorPos { get; set; }
        public static Compass compass { get; } = new Compass();
        public static LocationService location { get; } = new LocationService();
        public static Gyroscope gyro { get; } = new Gyroscope();
    }
    public class Compass { public bool enabled { get; set; } public float magneticHeading => 0; public float trueHeading => 0; public Vector3 rawVector => Vector3.zero; }
    public class Gyroscope { public bool enabled { get; set; } public Quaternion attitude => Quaternion.identity; public Vector3 rotationRate => Vector3.zero; }
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }
    public struct LocationInfo { public float latitude, longitude, altitude, horizontalAccuracy; public double timestamp; }
    public class LocationService
    {
        public bool isEnabledByUser => false;
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData => default;
        public void Start() { status = LocationServiceStatus.Failed; }
        public void Start(float a, float b) => Start();
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }
}
