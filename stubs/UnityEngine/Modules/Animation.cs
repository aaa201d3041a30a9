// Stand-in for Unity (UnityEngine): Animator (parameters and states kept, state time advances), AnimatorStateInfo, controllers, legacy Animation/AnimationClip, ParticleSystem (state and modules, no particles drawn).
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Full; internal float m_Norm, m_Len, m_Speed; internal bool m_Loop;
        public bool IsName(string name) => Animator.StringToHash(name) == m_Name || Animator.StringToHash(name) == m_Full;
        /// <summary>
        /// Always false in this stub, unlike Unity, which compares the tag against the current
        /// state's tag.
        /// </summary>
        public bool IsTag(string tag) => false;
        public int fullPathHash => m_Full;
        public int shortNameHash => m_Name;
        public int nameHash => m_Full;
        public float normalizedTime => m_Norm;
        public float length => m_Len;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public int tagHash => 0;
        public bool loop => m_Loop;
    }
    /// <summary>
    /// Gives no clip and a fixed weight of 1 in this stub, unlike Unity, which reports the clip
    /// playing in the state and its blend weight.
    /// </summary>
    public struct AnimatorClipInfo { public AnimationClip clip => null; public float weight => 1f; }
    public class AnimatorControllerParameter { public string name { get; set; } public AnimatorControllerParameterType type { get; set; } public int nameHash => Animator.StringToHash(name); }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_O = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController c) { runtimeAnimatorController = c; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] { get => m_O.TryGetValue(name, out var c) ? c : null; set => m_O[name] = value; }
        public AnimationClip this[AnimationClip clip] { get => clip == null ? null : this[clip.name]; set { if (clip != null) this[clip.name] = value; } }
        public int overridesCount => m_O.Count;
    }

    public class Animator : Behaviour
    {
        // State lives in one holder owned by this component; an Instantiate'd copy takes its own copy on first use.
        sealed class St
        {
            public object o; public Dictionary<int, float> F = new(), W = new(); public Dictionary<int, int> I = new(); public Dictionary<int, bool> B = new(); public HashSet<int> T = new();
            public Dictionary<int, (int state, float start, float offset)> L = new();
            public St Copy(object owner) => new St { o = owner, F = new(F), W = new(W), I = new(I), B = new(B), T = new(T), L = new(L) };
        }
        St m_S;
        St S => m_S == null ? (m_S = new St { o = this }) : ReferenceEquals(m_S.o, this) ? m_S : (m_S = m_S.Copy(this));
        Dictionary<int, float> m_F => S.F;
        Dictionary<int, int> m_I => S.I;
        Dictionary<int, bool> m_B => S.B;
        HashSet<int> m_T => S.T;
        Dictionary<int, (int state, float start, float offset)> m_Layers => S.L;
        Dictionary<int, float> m_Weights => S.W;
        public static int StringToHash(string name)
        {
            if (name == null) return 0; uint h = 0xFFFFFFFF;
            foreach (char ch in name) { h ^= (byte)ch; for (int k = 0; k < 8; k++) h = (h & 1) != 0 ? 0xEDB88320u ^ (h >> 1) : h >> 1; }
            return (int)~h;
        }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool fireEvents { get; set; } = true;
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        /// <summary>
        /// Fixed at one layer, no parameters and an empty parameter array whatever controller is
        /// assigned, unlike Unity, which reports the controller's own layers and parameters.
        /// </summary>
        public int layerCount => 1;
        public int parameterCount => 0;
        public AnimatorControllerParameter[] parameters => new AnimatorControllerParameter[0];
        public bool isHuman => false;
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        float Now => updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => m_T.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_T.Remove(id);
        internal bool IsTriggerSet(int id) => m_T.Contains(id);
        public void SetBool(string name, bool v) => m_B[StringToHash(name)] = v;
        public void SetBool(int id, bool v) => m_B[id] = v;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_B.TryGetValue(id, out var v) ? v : m_T.Contains(id);
        public void SetInteger(string name, int v) => m_I[StringToHash(name)] = v;
        public void SetInteger(int id, int v) => m_I[id] = v;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_I.TryGetValue(id, out var v) ? v : 0;
        public void SetFloat(string name, float v) => m_F[StringToHash(name)] = v;
        public void SetFloat(int id, float v) => m_F[id] = v;
        /// <summary>
        /// Damp time and delta time are ignored and the value is set at once, unlike Unity, which
        /// moves the float gradually toward the target.
        /// </summary>
        public void SetFloat(string name, float v, float dampTime, float deltaTime) => SetFloat(name, v);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_F.TryGetValue(id, out var v) ? v : 0;

        public void Play(string stateName) => Play(StringToHash(LastPart(stateName)), -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(StringToHash(LastPart(stateName)), layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(LastPart(stateName)), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            int l = Math.Max(0, layer);
            bool same = m_Layers.TryGetValue(l, out var cur) && cur.state == stateNameHash;
            if (float.IsNegativeInfinity(normalizedTime)) { if (same) return; normalizedTime = 0; }
            m_Layers[l] = (stateNameHash, Now, normalizedTime);
        }
        static string LastPart(string s) { if (s == null) return ""; int i = s.LastIndexOf('.'); return i >= 0 ? s.Substring(i + 1) : s; }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0) => Play(stateName, layer, fixedTime);
        /// <summary>
        /// Every CrossFade overload here jumps straight to the state and ignores the duration,
        /// unlike Unity, which blends from the old state over that time.
        /// </summary>
        public void CrossFade(string stateName, float duration) => Play(stateName, -1, 0);
        public void CrossFade(string stateName, float duration, int layer) => Play(stateName, layer, 0);
        public void CrossFade(string stateName, float duration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);
        public void CrossFade(int hash, float duration, int layer = -1, float normalizedTime = 0) => Play(hash, layer, normalizedTime);
        public void CrossFadeInFixedTime(string stateName, float duration, int layer = -1, float fixedTime = 0) => Play(stateName, layer, 0);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            if (!m_Layers.TryGetValue(layer, out var s)) return new AnimatorStateInfo { m_Len = 1, m_Speed = 1 };
            // The state length is fixed at 1 second and the normalized time grows from the clock
            // as offset plus elapsed time times speed, so at speed 1 it rises by 1 each second; in
            // Unity both come from the clip playing in the state.
            return new AnimatorStateInfo { m_Name = s.state, m_Full = s.state, m_Len = 1, m_Speed = speed, m_Norm = s.offset + (Now - s.start) * speed };
        }
        /// <summary>
        /// With no transitions in this stub there is never a next state or a transition, unlike
        /// Unity during a cross-fade.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => new AnimatorClipInfo[0];
        public int GetCurrentAnimatorClipInfoCount(int layer) => 0;
        public bool IsInTransition(int layer) => false;
        /// <summary>
        /// True for any state id once a controller is assigned, unlike Unity, which checks that the
        /// state exists on that layer.
        /// </summary>
        public bool HasState(int layer, int stateID) => runtimeAnimatorController != null;
        public float GetLayerWeight(int layer) => m_Weights.TryGetValue(layer, out var w) ? w : layer == 0 ? 1f : 0f;
        public void SetLayerWeight(int layer, float w) => m_Weights[layer] = w;
        /// <summary>
        /// Only the layer named "Base Layer" is known here; any other name gives -1, unlike Unity,
        /// which looks up the controller's layers.
        /// </summary>
        public int GetLayerIndex(string name) => name == "Base Layer" ? 0 : -1;
        public string GetLayerName(int layer) => layer == 0 ? "Base Layer" : "";
        public void Rebind() { m_Layers.Clear(); m_T.Clear(); }
        public void Update(float deltaTime) { foreach (var k in m_Layers.Keys.ToList()) { var s = m_Layers[k]; m_Layers[k] = (s.state, s.start, s.offset + deltaTime * speed); } }
        /// <summary>
        /// Playback control and writing default values have empty bodies in this stub.
        /// </summary>
        public void StopPlayback() { }
        public void StartPlayback() { }
        public void WriteDefaultValues() { }
        internal override void OnBecameInactive() { base.OnBecameInactive(); if (!keepAnimatorControllerStateOnDisable) Rebind(); }
    }
    /// <summary>
    /// Always invalid and non-human in this stub, unlike Unity, where a built avatar reports its
    /// own values.
    /// </summary>
    public class Avatar : Object { public bool isValid => false; public bool isHuman => false; }

    public sealed class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool empty => false;
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which poses the object at that time in the
        /// clip.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
        /// <summary>
        /// Only stretches the clip length to the curve's last key time and keeps no curve, unlike
        /// Unity, which stores the curve for playback.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { if (curve != null && curve.length > 0) length = Math.Max(length, curve[curve.length - 1].time); }
    }
    public class Motion : Object { }

    public sealed class AnimationState
    {
        internal float m_Start; internal bool m_Playing;
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public bool enabled { get => m_Playing; set => m_Playing = value; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0;
        public float time { get => m_Playing ? (Time.time - m_Start) * speed : 0; set => m_Start = Time.time - value / (speed == 0 ? 1 : speed); }
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
        internal bool Running => m_Playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || clip != null && clip.isLooping || time < length);
    }

    public sealed class Animation : Behaviour, IEnumerable<AnimationState>
    {
        sealed class St { public object o; public List<AnimationState> L = new(); }
        St m_S;
        List<AnimationState> m_States { get { if (m_S == null) m_S = new St { o = this }; else if (!ReferenceEquals(m_S.o, this)) m_S = new St { o = this, L = m_S.L.ConvertAll(x => x.Copy()) }; return m_S.L; } }
        AnimationClip m_Clip;
        public AnimationClip clip { get => m_Clip; set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);
        public void AddClip(AnimationClip c, string name) { if (c == null) return; m_States.RemoveAll(s => s.name == name); m_States.Add(new AnimationState { clip = c, name = name, wrapMode = wrapMode }); }
        public void RemoveClip(string name) => m_States.RemoveAll(s => s.name == name);
        public void RemoveClip(AnimationClip c) => m_States.RemoveAll(s => s.clip == c);
        public int GetClipCount() => m_States.Count;
        public bool isPlaying => isActiveAndEnabled && m_States.Any(s => s.Running);
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Running; }
        public bool Play() => m_Clip != null && Play(m_Clip.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            var st = this[name]; if (st == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in m_States) s.m_Playing = false;
            st.m_Playing = true; st.m_Start = Time.time; return true;
        }
        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
        /// <summary>
        /// Starts the clip at once instead of queuing it behind the others, unlike Unity.
        /// </summary>
        public AnimationState PlayQueued(string name, QueueMode q = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); return this[name]; }
        public void Stop() { foreach (var s in m_States) s.m_Playing = false; }
        public void Stop(string name) { var s = this[name]; if (s != null) s.m_Playing = false; }
        public void Rewind() { foreach (var s in m_States) s.m_Start = Time.time; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.m_Start = Time.time; }
        /// <summary>
        /// Empty in this stub, unlike Unity, which samples the current state into the object.
        /// </summary>
        public void Sample() { }
        public IEnumerator<AnimationState> GetEnumerator() => m_States.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_States.GetEnumerator();
        internal override void OnBecameActive() { base.OnBecameActive(); if (playAutomatically && enabled) Play(); }
    }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode; public float constantMin, constantMax, curveMultiplier; public AnimationCurve curveMin, curveMax;
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveMultiplier = 1; curveMin = curveMax = null; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1; curveMin = curveMax = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; constantMin = constantMax = 0; curveMultiplier = multiplier; curveMin = null; curveMax = curve; }
            public float constant { get => constantMax; set => constantMin = constantMax = value; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }
            public float Evaluate(float time) => mode == ParticleSystemCurveMode.Curve && curveMax != null ? curveMax.Evaluate(time) * curveMultiplier : constantMax;
            public float Evaluate(float time, float lerp) => mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, lerp) : Evaluate(time);
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve(v);
        }
        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode; public Color colorMin, colorMax; public Gradient gradientMin, gradientMax;
            public MinMaxGradient(Color c) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = c; gradientMin = gradientMax = null; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; gradientMin = gradientMax = null; }
            public MinMaxGradient(Gradient g) { mode = ParticleSystemGradientMode.Gradient; colorMin = colorMax = Color.white; gradientMin = null; gradientMax = g; }
            public Color color { get => colorMax; set => colorMin = colorMax = value; }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }
            public Color Evaluate(float t) => mode == ParticleSystemGradientMode.Gradient && gradientMax != null ? gradientMax.Evaluate(t) : colorMax;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient(g);
        }
        [Serializable]
        public struct Burst
        {
            public float time; public MinMaxCurve count; public int cycleCount; public float repeatInterval, probability;
            public Burst(float time, short count) : this(time, (float)count) { }
            public Burst(float time, float count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; probability = 1; }
            public Burst(float time, short min, short max) { this.time = time; count = new MinMaxCurve(min, max); cycleCount = 1; repeatInterval = 0.01f; probability = 1; }
            public Burst(float time, MinMaxCurve count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; probability = 1; }
            public short minCount { get => (short)count.constantMin; set => count.constantMin = value; }
            public short maxCount { get => (short)count.constantMax; set => count.constantMax = value; }
        }
        internal class Data
        {
            public float duration = 5, simSpeed = 1, gravity, maxParticles = 1000; public bool loop = true, playOnAwake = true, prewarm;
            public MinMaxCurve startLifetime = 5, startSpeed = 5, startSize = 1, startDelay = 0, startRotation = 0; public MinMaxGradient startColor = Color.white;
            public ParticleSystemSimulationSpace space; public bool emissionEnabled = true; public MinMaxCurve rateOverTime = 10, rateOverDistance = 0;
            public List<Burst> bursts = new List<Burst>(); public object o;
            public Data Copy(object owner) { var c = (Data)MemberwiseClone(); c.o = owner; c.bursts = new List<Burst>(bursts); return c; }
        }
        Data m_D;
        internal Data d => m_D == null ? (m_D = new Data { o = this }) : ReferenceEquals(m_D.o, this) ? m_D : (m_D = m_D.Copy(this));
        public struct MainModule
        {
            readonly Data d; internal MainModule(Data d) { this.d = d; }
            public float duration { get => d.duration; set => d.duration = value; }
            public bool loop { get => d.loop; set => d.loop = value; }
            public bool prewarm { get => d.prewarm; set => d.prewarm = value; }
            public bool playOnAwake { get => d.playOnAwake; set => d.playOnAwake = value; }
            public float simulationSpeed { get => d.simSpeed; set => d.simSpeed = value; }
            public MinMaxCurve startLifetime { get => d.startLifetime; set => d.startLifetime = value; }
            public MinMaxCurve startSpeed { get => d.startSpeed; set => d.startSpeed = value; }
            public MinMaxCurve startSize { get => d.startSize; set => d.startSize = value; }
            public MinMaxCurve startDelay { get => d.startDelay; set => d.startDelay = value; }
            public MinMaxCurve startRotation { get => d.startRotation; set => d.startRotation = value; }
            public MinMaxGradient startColor { get => d.startColor; set => d.startColor = value; }
            /// <summary>
            /// Only the constant of the assigned curve is stored, so curve or range modes are lost
            /// here, unlike Unity.
            /// </summary>
            public MinMaxCurve gravityModifier { get => d.gravity; set => d.gravity = value.constant; }
            public int maxParticles { get => (int)d.maxParticles; set => d.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => d.space; set => d.space = value; }
        }
        public struct EmissionModule
        {
            readonly Data d; internal EmissionModule(Data d) { this.d = d; }
            public bool enabled { get => d.emissionEnabled; set => d.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => d.rateOverTime; set => d.rateOverTime = value; }
            /// <summary>
            /// The setter replaces the whole rate curve with a constant, unlike Unity, where the
            /// multiplier scales the existing curve.
            /// </summary>
            public float rateOverTimeMultiplier { get => d.rateOverTime.constant; set => d.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => d.rateOverDistance; set => d.rateOverDistance = value; }
            public int burstCount { get => d.bursts.Count; set { while (d.bursts.Count > value) d.bursts.RemoveAt(d.bursts.Count - 1); while (d.bursts.Count < value) d.bursts.Add(new Burst(0, 30f)); } }
            public Burst GetBurst(int i) { if (i < 0 || i >= d.bursts.Count) throw new IndexOutOfRangeException("Burst index out of range"); return d.bursts[i]; }
            public void SetBurst(int i, Burst b) { if (i < 0 || i >= d.bursts.Count) throw new IndexOutOfRangeException("Burst index out of range"); d.bursts[i] = b; }
            public void SetBursts(Burst[] b) { d.bursts.Clear(); if (b != null) d.bursts.AddRange(b); }
            public void SetBursts(Burst[] b, int size) { d.bursts.Clear(); if (b != null) d.bursts.AddRange(b.Take(size)); }
            public int GetBursts(Burst[] b) { int n = Math.Min(b.Length, d.bursts.Count); d.bursts.CopyTo(0, b, 0, n); return n; }
        }
        public MainModule main => new MainModule(d);
        public EmissionModule emission => new EmissionModule(d);
        bool m_Playing, m_Paused, m_Emitting; float m_Start, m_PausedTime; int m_Count;
        float Elapsed => m_Paused ? m_PausedTime : (Time.time - m_Start) * d.simSpeed;
        public float time { get { if (!m_Playing && !m_Paused) return 0; float t = Elapsed; return d.loop ? t % Math.Max(d.duration, 1e-4f) : Math.Min(t, d.duration); } set { m_Start = Time.time - value / Math.Max(d.simSpeed, 1e-4f); if (m_Paused) m_PausedTime = value; } }
        bool Alive => m_Playing && (d.loop || Elapsed < d.duration + d.startLifetime.constantMax + d.startDelay.constantMax);
        public bool isPlaying => Alive && !m_Paused;
        public bool isEmitting => m_Emitting && isPlaying && (d.loop || Elapsed < d.duration);
        public bool isPaused => m_Paused;
        public bool isStopped => !Alive && !m_Paused;
        /// <summary>
        /// No particles are simulated: the count is whatever Emit added, or the burst maxima capped
        /// by maxParticles, unlike Unity, which counts live particles.
        /// </summary>
        public int particleCount => isPlaying || m_Paused ? Math.Max(m_Count, (int)Math.Min(d.maxParticles, d.bursts.Sum(b => b.count.constantMax))) : 0;
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }
        public Color startColor { get => d.startColor.color; set => d.startColor = value; }
        public float startSize { get => d.startSize.constant; set => d.startSize = value; }
        public float startLifetime { get => d.startLifetime.constant; set => d.startLifetime = value; }
        public float startSpeed { get => d.startSpeed.constant; set => d.startSpeed = value; }
        public float playbackSpeed { get => d.simSpeed; set => d.simSpeed = value; }
        public bool loop { get => d.loop; set => d.loop = value; }
        public float duration => d.duration;
        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) p.PlaySelf(); }
        void PlaySelf() { if (m_Paused) { m_Paused = false; m_Start = Time.time - m_PausedTime / Math.Max(d.simSpeed, 1e-4f); return; } if (isPlaying) { m_Emitting = true; return; } m_Playing = true; m_Emitting = true; m_Start = Time.time; m_Count = 0; }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior b) { foreach (var p in Family(withChildren)) { p.m_Emitting = false; p.m_Paused = false; if (b == ParticleSystemStopBehavior.StopEmittingAndClear || !p.Alive) { p.m_Playing = false; p.m_Count = 0; } else { p.m_Playing = false; } } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) if (p.m_Playing && !p.m_Paused) { p.m_PausedTime = p.Elapsed; p.m_Paused = true; } }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Family(withChildren)) p.m_Count = 0; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Family(withChildren).Any(p => p.Alive);
        public void Emit(int count) { m_Count = Math.Min((int)d.maxParticles, m_Count + Math.Max(0, count)); if (!m_Playing) { m_Playing = true; m_Start = Time.time; } }
        public void Simulate(float t) => Simulate(t, true, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var p in Family(withChildren)) { float prev = restart || !(p.m_Playing || p.m_Paused) ? 0 : p.Elapsed; p.m_Playing = true; p.m_Paused = true; p.m_PausedTime = prev + t; p.m_Emitting = true; }
        }
        internal override void OnBecameActive() { base.OnBecameActive(); if (d.playOnAwake) PlaySelf(); }
        internal override void OnBecameInactive() { base.OnBecameInactive(); m_Playing = m_Paused = false; m_Count = 0; }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial { get; set; }
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
    }
}
