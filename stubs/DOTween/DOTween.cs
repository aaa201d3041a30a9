// Stand-in for DOTween (DG.Tweening): Tween/Tweener/Sequence, the tween loop (on Engine.BeforeUpdate), eases, DOTween, DOVirtual, chain setters.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom, CubicBezier }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }
    public enum LinkBehaviour { PauseOnDisable, PauseOnDisablePlayOnEnable, PauseOnDisableRestartOnEnable, PlayOnEnable, RestartOnEnable, KillOnDisable, KillOnDestroy, CompleteOnDisable, CompleteAndKillOnDisable, RewindOnDisable, RewindAndKillOnDisable }
    public enum TweenType { Tweener, Sequence, Callback }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    public abstract class Tween
    {
        public float timeScale = 1;
        public bool isBackwards;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill, onStart;
        public bool active = true;
        public bool playedOnce;
        public float position;
        public TweenType tweenType;

        internal float duration, delay, elapsedDelay, fullPos;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = DOTween.defaultLoopType;
        internal Ease easeType = DOTween.defaultEaseType;
        internal AnimationCurve easeCurve;
        internal float easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude, easePeriod = DOTween.defaultEasePeriod;
        internal bool isPlaying = true, isComplete, autoKill = DOTween.defaultAutoKill, isRelative, isSpeedBased, isIndependentUpdate, startupDone, delayDone;
        internal UpdateType updateType = UpdateType.Normal;
        internal Sequence sequenceParent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal float Eased(float t) => EaseManager.Evaluate(easeType, easeCurve, t, easeOvershootOrAmplitude, easePeriod);

        internal virtual void Startup() { }
        internal abstract void Evaluate(int loop, float local);

        internal void Tick(float dt)
        {
            if (!active || !isPlaying) return;
            // A tween whose Unity target was destroyed is killed silently whatever useSafeMode
            // says. In the package, this check is part of safe mode.
            if (target is UnityEngine.Object uo && uo == null) { DoKill(false, true); return; }
            dt *= timeScale;
            if (!delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay; elapsedDelay = delay; delayDone = true;
            }
            MoveTo(isBackwards ? fullPos - dt : fullPos + dt);
            if (isBackwards && active && fullPos <= 0) { isPlaying = false; onRewind?.Invoke(); }
        }

        // Moves to a position on the whole timeline (all loops), firing callbacks on the way.
        internal void MoveTo(float to)
        {
            if (!active) return;
            if (!startupDone) { startupDone = true; Startup(); if (!active) return; }
            if (!playedOnce) { playedOnce = true; onStart?.Invoke(); if (!active) return; }
            float full = FullDuration;
            if (to < 0) to = 0;
            if (to > full) to = full;
            if (duration > 0)
            {
                int a = (int)Math.Floor(fullPos / duration), b = (int)Math.Floor(to / duration);
                while (a < b && a < int.MaxValue - 1)
                {
                    fullPos = (a + 1) * duration; completedLoops = a + 1; position = duration;
                    Evaluate(a, duration);
                    if (!active) return;
                    onStepComplete?.Invoke();
                    if (!active) return;
                    a++;
                }
                while (a > b) { fullPos = a * duration; completedLoops = a; position = 0; Evaluate(a, 0); if (!active) return; a--; }
            }
            fullPos = to;
            int li; float lp;
            if (duration <= 0) { li = Math.Max(loops, 1) - 1; lp = 0; completedLoops = Math.Max(loops, 1); }
            else if (to >= full) { li = loops - 1; lp = duration; completedLoops = loops; }
            else { li = (int)Math.Floor(to / duration); lp = to - li * duration; completedLoops = li; }
            position = lp;
            Evaluate(li, lp);
            if (!active) return;
            onUpdate?.Invoke();
            if (!active) return;
            if (to >= full)
            {
                if (isComplete) return;
                isComplete = true; isPlaying = false;
                if (duration <= 0) onStepComplete?.Invoke();
                onComplete?.Invoke();
                if (autoKill && sequenceParent == null && active) DoKill();
            }
            else isComplete = false;
        }

        internal void DoKill(bool complete = false, bool silent = false)
        {
            if (!active) return;
            if (complete && loops >= 0) MoveTo(FullDuration);
            if (!active) return;
            active = false; isPlaying = false;
            TweenManager.Remove(this);
            if (this is Sequence s) foreach (var c in s.children) if (c.tween != null) c.tween.DoKill(false, true);
            onKill?.Invoke();
        }

        internal void DoRewind(bool includeDelay = true)
        {
            if (startupDone && fullPos > 0) MoveTo(0);
            fullPos = 0; position = 0; completedLoops = 0; isComplete = false;
            if (includeDelay) { elapsedDelay = 0; delayDone = delay <= 0; }
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool isFrom;
        internal abstract void DoFrom(bool relative);
    }

    public sealed class Sequence : Tween
    {
        internal sealed class Item { public float time; public Tween tween; public TweenCallback callback; }
        internal readonly List<Item> children = new List<Item>();
        float lastT = -1, lastAppend;
        int lastLoop = -1;

        internal Sequence() { easeType = Ease.Linear; tweenType = TweenType.Sequence; }

        internal Sequence Add(float time, Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return this;
            TweenManager.Remove(t);
            t.sequenceParent = this; t.isPlaying = true;
            if (t.loops < 0) t.loops = 1;
            time += t.delay; t.delay = 0; t.delayDone = true;
            children.Add(new Item { time = time, tween = t });
            children.Sort((x, y) => x.time.CompareTo(y.time));
            duration = Math.Max(duration, time + t.FullDuration);
            lastAppend = time;
            return this;
        }
        internal void Shift(float by) { foreach (var c in children) c.time += by; duration += by; lastAppend += by; }
        public Sequence Append(Tween t) { float at = duration; Add(at, t); lastAppend = at; return this; }
        public Sequence Join(Tween t) => Add(lastAppend, t);
        public Sequence Insert(float atPosition, Tween t) { float keep = lastAppend; Add(atPosition, t); lastAppend = keep; return this; }
        public Sequence Prepend(Tween t) { if (t == null || !t.active) return this; Shift(t.FullDuration + t.delay); return Insert(0, t); }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence PrependInterval(float interval) { Shift(interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);
        public Sequence PrependCallback(TweenCallback callback) => InsertCallback(0, callback);
        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            children.Add(new Item { time = atPosition, callback = callback });
            children.Sort((x, y) => x.time.CompareTo(y.time));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Evaluate(int loop, float local)
        {
            float t = loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local;
            if (duration > 0 && easeType != Ease.Linear) t = duration * Eased(t / duration);
            if (loop != lastLoop)
            {
                if (lastLoop >= 0 && loopType != LoopType.Yoyo) { Goto(0); lastT = -1; }
                lastLoop = loop;
            }
            Goto(t);
        }

        void Goto(float t)
        {
            if (t >= lastT)
            {
                float from = lastT;
                for (int i = 0; i < children.Count && active; i++)
                {
                    var c = children[i];
                    if (c.callback != null) { if (from < c.time && c.time <= t || from < 0 && c.time <= 0) c.callback(); }
                    else if (t >= c.time || c.tween.startupDone) c.tween.MoveTo(Mathf.Clamp(t - c.time, 0, c.tween.FullDuration));
                }
            }
            else
            {
                for (int i = children.Count - 1; i >= 0 && active; i--)
                {
                    var c = children[i];
                    if (c.tween != null && c.tween.startupDone) c.tween.MoveTo(Mathf.Clamp(t - c.time, 0, c.tween.FullDuration));
                }
            }
            lastT = t;
        }

        internal void ResetChildren() { lastT = -1; lastLoop = -1; }
    }

    // Ticks the root tweens once per frame from Engine.BeforeUpdate.
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static readonly List<Func<bool>> watchers = new List<Func<bool>>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; Engine.BeforeUpdate += Update; }
            CheckReset();
            tweens.Add(t);
        }
        // Engine.Reset sets Time.frameCount back to 0: tweens from before it are dropped.
        static int lastFrame;
        static void CheckReset() { int f = Time.frameCount; if (f < lastFrame) Clear(); lastFrame = f; }
        internal static void Remove(Tween t) => tweens.Remove(t);
        internal static void Watch(Func<bool> done) { if (!hooked) { hooked = true; Engine.BeforeUpdate += Update; } CheckReset(); watchers.Add(done); }

        internal static void Update()
        {
            CheckReset();
            float dt = Time.deltaTime * DOTween.timeScale, udt = Time.unscaledDeltaTime * DOTween.timeScale;
            foreach (var t in tweens.ToArray())
            {
                // Late and Fixed tweens are ticked in the same Engine.BeforeUpdate pass as Normal
                // ones, before any Update. The package ticks them in LateUpdate and FixedUpdate.
                if (!t.active || t.updateType == UpdateType.Manual) continue;
                // Any exception from a tween is logged and the tween is killed, whether or not
                // safe mode is on.
                try { t.Tick(t.isIndependentUpdate ? udt : dt); }
                catch (Exception e) { Debug.LogException(e); t.DoKill(false, true); }
            }
            for (int i = watchers.Count - 1; i >= 0; i--) if (watchers[i]()) watchers.RemoveAt(i);
        }
        internal static void Clear() { tweens.Clear(); watchers.Clear(); }
    }

    public interface IDOTweenInit { IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity); }
    /// <summary>
    /// SetCapacity ignores both numbers and only returns itself for chaining.
    /// </summary>
    sealed class DOTweenInit : IDOTweenInit { public IDOTweenInit SetCapacity(int a, int b) => this; }

    public static class DOTween
    {
        public static readonly string Version = "1.2.765";
        /// <summary>
        /// useSafeMode, useSmoothDeltaTime, defaultRecyclable and showUnityEditorReport are never
        /// read in this stub. Ticks always use Time.deltaTime or Time.unscaledDeltaTime, and the
        /// safe-mode checks always run. In the package these settings change how tweens are updated
        /// and pooled.
        /// </summary>
        public static bool useSafeMode = true, showUnityEditorReport, defaultAutoKill = true, defaultRecyclable, useSmoothDeltaTime;
        public static float timeScale = 1, defaultEaseOvershootOrAmplitude = 1.70158f, defaultEasePeriod;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static UpdateType defaultUpdateType = UpdateType.Normal;
        public static bool defaultTimeScaleIndependent;
        public static AutoPlay defaultAutoPlay = AutoPlay.All;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

        /// <summary>
        /// Init ignores all its arguments and sets nothing up. Tweens start working on their first
        /// registration anyway, because TweenManager.Add hooks itself to Engine.BeforeUpdate. The
        /// package's Init applies recycling, safe mode and log behaviour and creates its update
        /// component.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) => new DOTweenInit();
        /// <summary>
        /// SetTweensCapacity does nothing here, unlike the package, which sets the capacity of its
        /// tween pools.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
        /// <summary>
        /// Clear ignores destroy and only empties the tween and watcher lists. Tweens are dropped
        /// without their onKill callbacks. In the package, passing true also destroys its DOTween
        /// object.
        /// </summary>
        public static void Clear(bool destroy = false) => TweenManager.Clear();

        internal static T Register<T>(T t) where T : Tween
        {
            t.isIndependentUpdate = defaultTimeScaleIndependent; t.updateType = defaultUpdateType;
            bool play = defaultAutoPlay == AutoPlay.All || (t is Sequence ? defaultAutoPlay == AutoPlay.AutoPlaySequences : defaultAutoPlay == AutoPlay.AutoPlayTweeners);
            t.isPlaying = play;
            TweenManager.Add(t);
            return t;
        }

        public static Sequence Sequence() => Register(new Sequence());
        public static Sequence Sequence(object target) => Register(new Sequence()).SetTarget(target);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => ValueTweener<float>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration) => ValueTweener<double>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) => ValueTweener<int>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration) => ValueTweener<long>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => ValueTweener<Vector2>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => ValueTweener<Vector3>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration) => ValueTweener<Vector4>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => ValueTweener<Color>.Create(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
            => ValueTweener<Vector3>.Create(() => getter().eulerAngles, v => setter(Quaternion.Euler(v)), endValue, duration);
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) { float v = startValue; return To(() => v, x => { v = x; setter(x); }, endValue, duration); }
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
            => To(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);

        static int Each(object targetOrId, Action<Tween> op)
        {
            int n = 0;
            foreach (var t in TweenManager.tweens.ToArray())
                if (t.active && (targetOrId == null || Matches(t, targetOrId))) { op(t); n++; }
            return n;
        }
        internal static bool Matches(Tween t, object x) => ReferenceEquals(t.target, x) || (t.id != null && t.id.Equals(x)) || (x is string s && t.stringId == s) || (x is int i && t.intId == i);

        public static int Kill(object targetOrId, bool complete = false) => targetOrId == null ? 0 : Each(targetOrId, t => t.Kill(complete));
        public static int Kill(object target, object id, bool complete = false) { int n = 0; foreach (var t in TweenManager.tweens.ToArray()) if (ReferenceEquals(t.target, target) && Equals(t.id, id)) { t.Kill(complete); n++; } return n; }
        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));
        public static int KillAll(bool complete, params object[] idsOrTargetsToExclude) => Each(null, t => { foreach (var x in idsOrTargetsToExclude) if (Matches(t, x)) return; t.Kill(complete); });
        public static int Complete(object targetOrId, bool withCallbacks = false) => Each(targetOrId, t => t.Complete(withCallbacks));
        public static int CompleteAll(bool withCallbacks = false) => Each(null, t => t.Complete(withCallbacks));
        public static int Play(object targetOrId) => Each(targetOrId, t => t.Play());
        public static int PlayAll() => Each(null, t => t.Play());
        public static int Pause(object targetOrId) => Each(targetOrId, t => t.Pause());
        public static int PauseAll() => Each(null, t => t.Pause());
        public static int TogglePause(object targetOrId) => Each(targetOrId, t => t.TogglePause());
        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1) => Each(targetOrId, t => t.Restart(includeDelay, changeDelayTo));
        public static int RestartAll(bool includeDelay = true) => Each(null, t => t.Restart(includeDelay));
        public static int Rewind(object targetOrId, bool includeDelay = true) => Each(targetOrId, t => t.Rewind(includeDelay));
        public static int RewindAll(bool includeDelay = true) => Each(null, t => t.Rewind(includeDelay));
        public static int Goto(object targetOrId, float to, bool andPlay = false) => Each(targetOrId, t => t.Goto(to, andPlay));
        public static int PlayForward(object targetOrId) => Each(targetOrId, t => t.PlayForward());
        public static int PlayBackwards(object targetOrId) => Each(targetOrId, t => t.PlayBackwards());
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (var t in TweenManager.tweens) if (t.active && Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.isPlaying)) return true;
            return false;
        }
        public static int TotalPlayingTweens() { int n = 0; foreach (var t in TweenManager.tweens) if (t.active && t.isPlaying) n++; return n; }
        public static int TotalActiveTweens() => TweenManager.tweens.Count;
        public static List<Tween> TweensByTarget(object target, bool playingOnly = false) => TweenManager.tweens.FindAll(t => ReferenceEquals(t.target, target) && (!playingOnly || t.isPlaying));
        public static List<Tween> TweensById(object id, bool playingOnly = false) => TweenManager.tweens.FindAll(t => Equals(t.id, id) && (!playingOnly || t.isPlaying));
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in TweenManager.tweens.ToArray()) if (t.active && t.updateType == UpdateType.Manual) t.Tick(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }
        public static Tweener Int(int from, int to, float duration, TweenCallback<int> onVirtualUpdate)
        {
            int v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }
        public static Tweener Vector3(Vector3 from, Vector3 to, float duration, TweenCallback<Vector3> onVirtualUpdate)
        {
            var v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }
        public static Tweener Color(Color from, Color to, float duration, TweenCallback<Color> onVirtualUpdate)
        {
            var v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(UpdateType.Normal, ignoreTimeScale);
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
            => from + (to - from) * EaseManager.Evaluate(easeType, null, lifetimePercentage, DOTween.defaultEaseOvershootOrAmplitude, DOTween.defaultEasePeriod);
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType, float overshoot)
            => from + (to - from) * EaseManager.Evaluate(easeType, null, lifetimePercentage, overshoot, DOTween.defaultEasePeriod);
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType, float amplitude, float period)
            => from + (to - from) * EaseManager.Evaluate(easeType, null, lifetimePercentage, amplitude, period);
        public static float EasedValue(float from, float to, float lifetimePercentage, AnimationCurve easeCurve)
            => from + (to - from) * EaseManager.Evaluate(Ease.INTERNAL_Custom, easeCurve, lifetimePercentage, 0, 0);
    }

    internal static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);
        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
        static float Elastic(float t, float a, float p, bool outward)
        {
            if (t <= 0) return 0; if (t >= 1) return 1;
            if (p <= 0) p = 0.3f;
            float s;
            if (a < 1) { a = 1; s = p / 4; } else s = p / TwoPi * (float)Math.Asin(1 / a);
            if (outward) return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / p) + 1;
            t -= 1; return -(a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s) * TwoPi / p));
        }
        static float Flash(float t, float flashes, float period, int mode)
        {
            int n = Math.Max(1, (int)Math.Round(flashes));
            float seg = t * n; int k = Math.Min((int)seg, n - 1); float f = seg - k;
            float v = k % 2 == 0 ? f : 1 - f;
            float lin = mode == 1 ? t * t : mode == 2 ? 1 - (1 - t) * (1 - t) : t;
            return t >= 1 ? (n % 2 == 1 ? 1 : 0) * 0 + 1 : Mathf.Lerp(v, lin, Mathf.Clamp01(Math.Abs(period)));
        }

        public static float Evaluate(Ease e, AnimationCurve curve, float t, float s, float p)
        {
            if (t <= 0 && e != Ease.INTERNAL_Custom) return 0;
            if (t >= 1 && e != Ease.INTERNAL_Custom && e != Ease.INTERNAL_Zero) return 1;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -2 * t * t + 4 * t - 1;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 + 4 * (t - 1) * (t - 1) * (t - 1);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t -= 1; return 1 - t * t * t * t;
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (t - 1) * (t - 1) * (t - 1) * (t - 1);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1; return t * t * t * t * t + 1;
                case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 + 16 * (float)Math.Pow(t - 1, 5);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: t -= 1; return (float)Math.Sqrt(1 - t * t);
                case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1 - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
                case Ease.InElastic: return Elastic(t, s, p, false);
                case Ease.OutElastic: return Elastic(t, s, p, true);
                case Ease.InOutElastic: return t < 0.5f ? 0.5f * Elastic(2 * t, s, p <= 0 ? 0.45f : p, false) : 0.5f + 0.5f * Elastic(2 * t - 1, s, p <= 0 ? 0.45f : p, true);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack: { float s2 = s * 1.525f; t *= 2; if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2)); t -= 2; return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2); }
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1 - Bounce(1 - 2 * t)) : 0.5f * Bounce(2 * t - 1) + 0.5f;
                case Ease.Flash: return Flash(t, s, p, 0);
                case Ease.InFlash: return Flash(t, s, p, 1);
                case Ease.OutFlash: return Flash(t, s, p, 2);
                case Ease.InOutFlash: return Flash(t, s, p, 0);
                case Ease.INTERNAL_Zero: return 1;
                case Ease.INTERNAL_Custom: return curve != null ? curve.Evaluate(t) : t;
                default: return -t * (t - 2);
            }
        }
    }

    // Chain setters (return the same tween so calls chain).
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (t != null) t.id = objectId; return t; }
        public static T SetId<T>(this T t, string stringId) where T : Tween { if (t != null) { t.stringId = stringId; t.id = stringId; } return t; }
        public static T SetId<T>(this T t, int intId) where T : Tween { if (t != null) { t.intId = intId; t.id = intId; } return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween => t.SetLink(gameObject, LinkBehaviour.KillOnDestroy);
        /// <summary>
        /// The behaviour argument is ignored. Every link acts as KillOnDestroy and nothing happens
        /// on disable. The check is a watcher polled once per BeforeUpdate, so the kill lands on
        /// the first frame after the GameObject is destroyed, not at the moment of destruction. The
        /// package carries out each LinkBehaviour, such as pausing or completing on disable.
        /// </summary>
        public static T SetLink<T>(this T t, GameObject gameObject, LinkBehaviour behaviour) where T : Tween
        {
            if (t == null || gameObject == null) return t;
            TweenManager.Watch(() => { if (!t.active) return true; if (gameObject != null) return false; t.Kill(); return true; });
            return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null && !t.startupDone && t.sequenceParent == null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (t != null && !t.startupDone && t.sequenceParent == null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; } return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) { t.easeType = ease; t.easeCurve = null; if (ease == Ease.Flash || ease == Ease.InFlash || ease == Ease.OutFlash || ease == Ease.InOutFlash) t.easeOvershootOrAmplitude = 1; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (t != null) { t.easeType = ease; t.easeOvershootOrAmplitude = overshoot; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { if (t != null) { t.easeType = ease; t.easeOvershootOrAmplitude = amplitude; t.easePeriod = period; } return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { if (t != null) { t.easeType = Ease.INTERNAL_Custom; t.easeCurve = animCurve; } return t; }
        /// <summary>
        /// The customEase function is ignored. With the ease set to INTERNAL_Custom and no curve,
        /// EaseManager.Evaluate returns t, so the tween runs linearly instead of following the
        /// given function.
        /// </summary>
        public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween { if (t != null) { t.easeType = Ease.INTERNAL_Custom; t.easeCurve = null; } return t; }
        /// <summary>
        /// SetRecyclable has no effect here, whereas in the package it marks the tween for pooling
        /// on kill.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable = true) where T : Tween => t;
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { if (t != null) t.updateType = updateType; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { if (t != null) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; } return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && t.sequenceParent == null) { t.delay = delay; t.delayDone = delay <= 0; } return t; }
        /// <summary>
        /// asPrependedIntervalIfSequence is ignored, so a root Sequence always gets a plain start
        /// delay. The package, when this flag is true, adds the delay as a prepended interval
        /// instead.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay, bool asPrependedIntervalIfSequence) where T : Tween => t.SetDelay(delay);
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.startupDone) t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null && !t.startupDone) t.isSpeedBased = isSpeedBased; return t; }
        /// <summary>
        /// SetInverted has no effect, unlike in the package, where it makes the tween play its
        /// values inverted.
        /// </summary>
        public static T SetInverted<T>(this T t, bool inverted = true) where T : Tween => t;

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        public static Tweener From(this Tweener t) { t?.DoFrom(false); return t; }
        public static Tweener From(this Tweener t, bool isRelative) { t?.DoFrom(isRelative); return t; }
        /// <summary>
        /// setImmediately is ignored, and DoFrom runs the same way as with the other From
        /// overloads.
        /// </summary>
        public static Tweener From(this Tweener t, bool setImmediately, bool isRelative) { t?.DoFrom(isRelative); return t; }

        public static Sequence Append(this Sequence s, Tween t) => s?.Append(t);
    }

    // Control and query methods on a tween (null-safe, as in the package).
    public static class TweenExtensions
    {
        public static void Play(this Tween t) => t.Play<Tween>();
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active) return t;
            if (t.sequenceParent != null) return t;
            if (!t.isPlaying && !(t.isComplete && !t.isBackwards)) { t.isPlaying = true; t.onPlay?.Invoke(); }
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.sequenceParent != null) return t;
            if (t.isPlaying) { t.isPlaying = false; t.onPause?.Invoke(); }
            return t;
        }
        public static void TogglePause(this Tween t) { if (t == null || !t.active) return; if (t.isPlaying) t.Pause(); else t.Play(); }
        public static void PlayForward(this Tween t) { if (t == null || !t.active) return; t.isBackwards = false; if (!t.isComplete) t.Play(); }
        public static void PlayBackwards(this Tween t) { if (t == null || !t.active) return; t.isBackwards = true; t.isComplete = false; if (t.fullPos > 0) t.isPlaying = true; }
        public static void Flip(this Tween t) { if (t != null && t.active) t.isBackwards = !t.isBackwards; }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.isBackwards = false;
            t.DoRewind(includeDelay);
            if (t is Sequence s) s.ResetChildren();
            t.isPlaying = true;
            if (t.delayDone) t.MoveTo(0);
        }
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.isPlaying = false;
            bool was = t.fullPos > 0;
            t.DoRewind(includeDelay);
            if (t is Sequence s) s.ResetChildren();
            if (was) t.onRewind?.Invoke();
        }
        public static void SmoothRewind(this Tween t) => t.PlayBackwards();
        public static void Complete(this Tween t) => t.Complete(false);
        /// <summary>
        /// withCallbacks is ignored. Moving to FullDuration runs Sequence.Goto, which fires every
        /// inserted callback between the current position and the end. So a Sequence's inner
        /// callbacks fire even when this is false, unlike in the package, where they fire only when
        /// it is true.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.sequenceParent != null || t.loops < 0) return;
            t.delayDone = true;
            t.MoveTo(t.FullDuration);
        }
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.delayDone = true;
            t.MoveTo(to);
            if (t.active) t.isPlaying = andPlay && !t.isComplete;
        }
        public static void Kill(this Tween t, bool complete = false) { if (t != null && t.active && t.sequenceParent == null) t.DoKill(complete); }
        public static void ManualUpdate(this Tween t, float deltaTime, float unscaledDeltaTime) { if (t != null && t.active) t.Tick(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime); }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;
        public static bool IsBackwards(this Tween t) => t != null && t.isBackwards;
        public static bool IsInitialized(this Tween t) => t != null && t.startupDone;
        public static int CompletedLoops(this Tween t) => t != null && t.active ? t.completedLoops : 0;
        public static int Loops(this Tween t) => t != null && t.active ? t.loops : 0;
        public static float Delay(this Tween t) => t != null && t.active ? t.delay : 0;
        public static float ElapsedDelay(this Tween t) => t != null && t.active ? t.elapsedDelay : 0;
        public static float Duration(this Tween t, bool includeLoops = true) => t == null || !t.active ? 0 : includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.FullDuration) : t.duration;
        public static float Elapsed(this Tween t, bool includeLoops = true) => t == null || !t.active ? 0 : includeLoops ? t.fullPos : t.position;
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0;
            if (includeLoops) return t.loops < 0 || t.FullDuration <= 0 ? (t.duration > 0 ? t.position / t.duration : 1) : t.fullPos / t.FullDuration;
            return t.duration > 0 ? t.position / t.duration : 1;
        }
        public static float ElapsedDirectionalPercentage(this Tween t) => t.ElapsedPercentage(false);

        public static CustomYieldInstruction WaitForCompletion(this Tween t, bool returnCustomYieldInstruction = false) => new DOTweenCYInstruction.WaitForCompletion(t);
        public static CustomYieldInstruction WaitForKill(this Tween t, bool returnCustomYieldInstruction = false) => new DOTweenCYInstruction.WaitForKill(t);
        public static CustomYieldInstruction WaitForRewind(this Tween t, bool returnCustomYieldInstruction = false) => new DOTweenCYInstruction.WaitForRewind(t);
        public static CustomYieldInstruction WaitForStart(this Tween t, bool returnCustomYieldInstruction = false) => new DOTweenCYInstruction.WaitForStart(t);
        public static CustomYieldInstruction WaitForElapsedLoops(this Tween t, int elapsedLoops, bool returnCustomYieldInstruction = false) => new DOTweenCYInstruction.WaitForElapsedLoops(t, elapsedLoops);
        public static CustomYieldInstruction WaitForPosition(this Tween t, float position, bool returnCustomYieldInstruction = false) => new DOTweenCYInstruction.WaitForPosition(t, position);

        static Task Until(Tween t, Func<bool> done)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (done()) tcs.SetResult(true); else TweenManager.Watch(() => { if (!done()) return false; tcs.TrySetResult(true); return true; });
            return tcs.Task;
        }
        public static Task AsyncWaitForCompletion(this Tween t) => Until(t, () => t == null || !t.active || t.isComplete);
        public static Task AsyncWaitForKill(this Tween t) => Until(t, () => t == null || !t.active);
        public static Task AsyncWaitForStart(this Tween t) => Until(t, () => t == null || !t.active || t.playedOnce);
        public static Task AsyncWaitForElapsedLoops(this Tween t, int elapsedLoops) => Until(t, () => t == null || !t.active || t.completedLoops >= elapsedLoops);
    }
}
