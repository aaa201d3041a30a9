// Stand-in for Unity (UnityEngine): Mathf, Random, AnimationCurve, Keyframe, LayerMask.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    /// <summary>
    /// Mathf wraps System.Math in float form. Random takes every value from one shared
    /// System.Random through Next, which also counts draws so that state can be saved and restored.
    /// AnimationCurve keeps its keys sorted by time, wraps t by its pre and post modes, and
    /// evaluates cubic Hermite segments. LayerMask converts to and from int and looks names up in a
    /// fixed table.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity;
        public static readonly float Epsilon = float.Epsilon;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Tan(float f) => (float)Math.Tan(f);
        public static float Asin(float f) => (float)Math.Asin(f);
        public static float Acos(float f) => (float)Math.Acos(f);
        public static float Atan(float f) => (float)Math.Atan(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int v) => Math.Abs(v);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Min(params float[] v) { if (v.Length == 0) return 0; float m = v[0]; foreach (var x in v) if (x < m) m = x; return m; }
        public static int Min(int a, int b) => a < b ? a : b;
        public static int Min(params int[] v) { if (v.Length == 0) return 0; int m = v[0]; foreach (var x in v) if (x < m) m = x; return m; }
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Max(params float[] v) { if (v.Length == 0) return 0; float m = v[0]; foreach (var x in v) if (x > m) m = x; return m; }
        public static int Max(int a, int b) => a > b ? a : b;
        public static int Max(params int[] v) { if (v.Length == 0) return 0; int m = v[0]; foreach (var x in v) if (x > m) m = x; return m; }
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Exp(float p) => (float)Math.Exp(p);
        public static float Log(float f, float p) => (float)Math.Log(f, p);
        public static float Log(float f) => (float)Math.Log(f);
        public static float Log10(float f) => (float)Math.Log10(f);
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Round(float f) => (float)Math.Round(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
        public static float LerpAngle(float a, float b, float t) { float d = Repeat(b - a, 360); if (d > 180) d -= 360; return a + d * Clamp01(t); }
        public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0f;
        public static float MoveTowards(float c, float t, float d) => Math.Abs(t - c) <= d ? t : c + Sign(t - c) * d;
        public static float MoveTowardsAngle(float c, float t, float d) { float da = DeltaAngle(c, t); if (-d < da && da < d) return t; return MoveTowards(c, c + da, d); }
        public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
        public static float SmoothDamp(float c, float t, ref float vel, float smoothTime) => SmoothDamp(c, t, ref vel, smoothTime, Infinity, Time.deltaTime);
        public static float SmoothDamp(float c, float t, ref float vel, float smoothTime, float maxSpeed) => SmoothDamp(c, t, ref vel, smoothTime, maxSpeed, Time.deltaTime);
        public static float SmoothDamp(float c, float target, ref float vel, float smoothTime, float maxSpeed, float dt)
        {
            smoothTime = Math.Max(0.0001f, smoothTime); float o = 2f / smoothTime, x = o * dt, e = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float ch = c - target, orig = target, maxCh = maxSpeed * smoothTime; ch = Clamp(ch, -maxCh, maxCh); target = c - ch;
            float tmp = (vel + o * ch) * dt; vel = (vel - o * tmp) * e; float r = target + (ch + tmp) * e;
            if (orig - c > 0f == r > orig) { r = orig; vel = (r - orig) / dt; }
            return r;
        }
        public static float Repeat(float t, float len) => Clamp(t - (float)Math.Floor(t / len) * len, 0f, len);
        public static float PingPong(float t, float len) { t = Repeat(t, len * 2f); return len - Math.Abs(t - len); }
        public static float DeltaAngle(float c, float t) { float d = Repeat(t - c, 360f); if (d > 180f) d -= 360f; return d; }
        public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
        public static bool IsPowerOfTwo(int v) => v > 0 && (v & (v - 1)) == 0;
        public static int NextPowerOfTwo(int v) { int p = 1; while (p < v) p <<= 1; return p; }
        public static int ClosestPowerOfTwo(int v) { int n = NextPowerOfTwo(v), p = n >> 1; return n - v <= v - p ? n : p; }
    }

    public static class Random
    {
        /// <summary>
        /// Draws come from System.Random, so a given seed gives a different sequence than in Unity;
        /// the same seed repeats the same sequence only within this class.
        /// </summary>
        static System.Random rng = new System.Random();
        [Serializable] public struct State { public int seed; public long count; }
        static State st;
        public static void InitState(int seed) { rng = new System.Random(seed); st = new State { seed = seed }; }
        public static State state
        {
            get => st;
            // Unity's state is an opaque generator snapshot, but here it is the seed plus a draw
            // count, and assigning it reseeds and replays count draws, so restoring after n draws
            // costs n calls.
            set { rng = new System.Random(value.seed); st = new State { seed = value.seed }; for (long i = 0; i < value.count; i++) Next(); }
        }
        static double Next() { st.count++; return rng.NextDouble(); }
        public static int seed { get => st.seed; set => InitState(value); }
        public static float value => (float)Next();
        public static int Range(int min, int max) => max <= min ? min : min + (int)Math.Min(max - min - 1, Math.Floor(Next() * ((long)max - min)));
        /// <summary>
        /// Unity's float Range can return max, but here the factor from NextDouble stays below 1,
        /// so max comes back only through float rounding.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (float)Next();
        public static Vector2 insideUnitCircle { get { double a = Next() * 2 * Math.PI, r = Math.Sqrt(Next()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); } }
        public static Vector3 onUnitSphere { get { double z = Next() * 2 - 1, a = Next() * 2 * Math.PI, r = Math.Sqrt(1 - z * z); return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z); } }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(Next());
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => ColorHSV(0, 1, 0, 1, 0, 1, 1, 1);
        public static Color ColorHSV(float hMin, float hMax) => ColorHSV(hMin, hMax, 0, 1, 0, 1, 1, 1);
        public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax) => ColorHSV(hMin, hMax, sMin, sMax, 0, 1, 1, 1);
        public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax, float vMin, float vMax) => ColorHSV(hMin, hMax, sMin, sMax, vMin, vMax, 1, 1);
        public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax, float vMin, float vMax, float aMin, float aMax)
        { var c = Color.HSVToRGB(Range(hMin, hMax), Range(sMin, sMax), Range(vMin, vMax), true); c.a = Range(aMin, aMax); return c; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; inWeight = outWeight = 1f / 3f; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> k = new List<Keyframe>();
        public WrapMode preWrapMode = WrapMode.ClampForever, postWrapMode = WrapMode.ClampForever;
        public AnimationCurve(params Keyframe[] keys) { if (keys != null) this.keys = keys; }
        public AnimationCurve() { }
        public Keyframe[] keys { get => k.ToArray(); set { k = new List<Keyframe>(value ?? new Keyframe[0]); k.Sort((a, b) => a.time.CompareTo(b.time)); } }
        public int length => k.Count;
        public Keyframe this[int i] => k[i];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key) { int i = 0; while (i < k.Count && k[i].time < key.time) i++; if (i < k.Count && k[i].time == key.time) return -1; k.Insert(i, key); return i; }
        public int MoveKey(int i, Keyframe key) { k.RemoveAt(i); return AddKey(key); }
        public void RemoveKey(int i) => k.RemoveAt(i);
        public float Evaluate(float t)
        {
            if (k.Count == 0) return 0; if (k.Count == 1) return k[0].value;
            float t0 = k[0].time, t1 = k[k.Count - 1].time, len = t1 - t0;
            if (t < t0) t = Wrap(preWrapMode, t, t0, len); else if (t > t1) t = Wrap(postWrapMode, t, t0, len);
            if (t <= t0) return k[0].value; if (t >= t1) return k[k.Count - 1].value;
            int i = 1; while (k[i].time < t) i++;
            Keyframe a = k[i - 1], b = k[i]; float dt = b.time - a.time; if (dt <= 0) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        static float Wrap(WrapMode m, float t, float t0, float len)
        {
            if (len <= 0) return t0;
            if (m == WrapMode.Loop) return t0 + Mathf.Repeat(t - t0, len);
            if (m == WrapMode.PingPong) return t0 + Mathf.PingPong(t - t0, len);
            return t;
        }
        public static AnimationCurve Linear(float ts, float vs, float te, float ve) { float sl = te == ts ? 0 : (ve - vs) / (te - ts); return new AnimationCurve(new Keyframe(ts, vs, 0, sl), new Keyframe(te, ve, sl, 0)); }
        public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) => new AnimationCurve(new Keyframe(ts, vs, 0, 0), new Keyframe(te, ve, 0, 0));
        public static AnimationCurve Constant(float ts, float te, float v) => new AnimationCurve(new Keyframe(ts, v, 0, 0), new Keyframe(te, v, 0, 0));
    }

    [Serializable]
    public struct LayerMask
    {
        int m;
        public int value { get => m; set => m = value; }
        /// <summary>
        /// Only these built-in names are known, and index 3 has none. Any other name gives -1 from
        /// NameToLayer and sets no bit in GetMask, whereas Unity also resolves layers named in the
        /// project settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public static int NameToLayer(string n) { for (int i = 0; i < names.Length; i++) if (names[i] == n && n != null) return i; return -1; }
        public static string LayerToName(int l) => l >= 0 && l < names.Length ? names[l] ?? "" : "";
        public static int GetMask(params string[] ns) { int r = 0; foreach (var n in ns) { int l = NameToLayer(n); if (l >= 0) r |= 1 << l; } return r; }
        public static implicit operator int(LayerMask l) => l.m;
        public static implicit operator LayerMask(int v) => new LayerMask { m = v };
    }
}
