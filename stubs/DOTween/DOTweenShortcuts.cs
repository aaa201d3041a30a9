// Stand-in for DOTween (DG.Tweening): value tweener core and the DO* shortcut extensions (Transform, UI, TMP, Material, Camera, Audio, Sprite).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // Interpolation per value type (Lerp unclamped, relative add, distance for speed-based tweens).
    internal static class Ops<T>
    {
        public static readonly Func<T, T, float, T> Lerp;
        public static readonly Func<T, T, T> Add;
        public static readonly Func<T, T, float> Dist;
        static Ops()
        {
            object l = null, a = null, d = null; var ty = typeof(T);
            if (ty == typeof(float)) { l = (Func<float, float, float, float>)((x, y, t) => x + (y - x) * t); a = (Func<float, float, float>)((x, y) => x + y); d = (Func<float, float, float>)((x, y) => Math.Abs(y - x)); }
            else if (ty == typeof(double)) { l = (Func<double, double, float, double>)((x, y, t) => x + (y - x) * t); a = (Func<double, double, double>)((x, y) => x + y); d = (Func<double, double, float>)((x, y) => (float)Math.Abs(y - x)); }
            else if (ty == typeof(int)) { l = (Func<int, int, float, int>)((x, y, t) => (int)Math.Round(x + (y - x) * (double)t)); a = (Func<int, int, int>)((x, y) => x + y); d = (Func<int, int, float>)((x, y) => Math.Abs(y - x)); }
            else if (ty == typeof(long)) { l = (Func<long, long, float, long>)((x, y, t) => (long)Math.Round(x + (y - x) * (double)t)); a = (Func<long, long, long>)((x, y) => x + y); d = (Func<long, long, float>)((x, y) => Math.Abs(y - x)); }
            else if (ty == typeof(Vector2)) { l = (Func<Vector2, Vector2, float, Vector2>)((x, y, t) => x + (y - x) * t); a = (Func<Vector2, Vector2, Vector2>)((x, y) => x + y); d = (Func<Vector2, Vector2, float>)((x, y) => (y - x).magnitude); }
            else if (ty == typeof(Vector3)) { l = (Func<Vector3, Vector3, float, Vector3>)((x, y, t) => x + (y - x) * t); a = (Func<Vector3, Vector3, Vector3>)((x, y) => x + y); d = (Func<Vector3, Vector3, float>)((x, y) => (y - x).magnitude); }
            else if (ty == typeof(Vector4)) { l = (Func<Vector4, Vector4, float, Vector4>)((x, y, t) => x + (y - x) * t); a = (Func<Vector4, Vector4, Vector4>)((x, y) => x + y); d = (Func<Vector4, Vector4, float>)((x, y) => (y - x).magnitude); }
            else if (ty == typeof(Color)) { l = (Func<Color, Color, float, Color>)((x, y, t) => x + (y - x) * t); a = (Func<Color, Color, Color>)((x, y) => x + y); d = (Func<Color, Color, float>)((x, y) => Math.Abs(y.r - x.r) + Math.Abs(y.g - x.g) + Math.Abs(y.b - x.b) + Math.Abs(y.a - x.a)); }
            else if (ty == typeof(Quaternion)) { l = (Func<Quaternion, Quaternion, float, Quaternion>)((x, y, t) => Quaternion.SlerpUnclamped(x, y, t)); a = (Func<Quaternion, Quaternion, Quaternion>)((x, y) => x * y); d = (Func<Quaternion, Quaternion, float>)((x, y) => Quaternion.Angle(x, y)); }
            Lerp = (Func<T, T, float, T>)l; Add = (Func<T, T, T>)a; Dist = (Func<T, T, float>)d;
        }
    }

    public class ValueTweener<T> : Tweener
    {
        internal DOGetter<T> getter;
        internal DOSetter<T> setter;
        internal T startValue, endValue;
        internal Func<T, T, T> adjustEnd;
        internal Action startupHook;

        internal static ValueTweener<T> Create(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target = null)
            => DOTween.Register(new ValueTweener<T> { getter = getter, setter = setter, endValue = endValue, duration = duration, target = target });

        internal override void Startup()
        {
            startupHook?.Invoke();
            if (!isFrom)
            {
                startValue = getter();
                if (isRelative) endValue = Ops<T>.Add(startValue, endValue);
                if (adjustEnd != null) endValue = adjustEnd(startValue, endValue);
            }
            if (isSpeedBased) duration = duration > 0 ? Ops<T>.Dist(startValue, endValue) / duration : 0;
        }
        internal override void DoFrom(bool relative)
        {
            if (startupDone) return;
            startupHook?.Invoke();
            var cur = getter();
            startValue = relative ? Ops<T>.Add(cur, endValue) : endValue;
            endValue = cur;
            if (adjustEnd != null) endValue = adjustEnd(startValue, endValue);
            isFrom = true; startupDone = true;
            if (isSpeedBased) duration = duration > 0 ? Ops<T>.Dist(startValue, endValue) / duration : 0;
            setter(startValue);
        }
        internal override void Evaluate(int loop, float local)
        {
            float t = duration > 0 ? local / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            float e = Eased(t);
            if (loopType == LoopType.Incremental) e += loop;
            setter(Ops<T>.Lerp(startValue, endValue, e));
        }
        public Tweener ChangeEndValue(T newEndValue, bool snapStartValue = false) { endValue = newEndValue; if (snapStartValue && startupDone) startValue = getter(); return this; }
        public Tweener ChangeStartValue(T newStartValue, float newDuration = -1) { startValue = newStartValue; isFrom = true; if (newDuration > 0) duration = newDuration; return this; }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public AxisConstraint axisConstraint; public bool snapping; }
    public struct ColorOptions { public bool alphaOnly; }
    public struct QuaternionOptions { public RotateMode rotateMode; }
    public struct StringOptions { public bool richTextEnabled; public ScrambleMode scrambleMode; }
}

namespace DG.Tweening
{
    internal static class Shortcut
    {
        static readonly System.Random rnd = new System.Random(7);

        public static Tweener Of<T>(object target, DOGetter<T> g, DOSetter<T> s, T end, float duration) => ValueTweener<T>.Create(g, s, end, duration, target);
        public static Tweener Axis(object target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration)
            => Of<float>(target, () => get()[axis], v => { var p = get(); p[axis] = v; set(p); }, end, duration);
        public static Tweener Axis2(object target, Func<Vector2> get, Action<Vector2> set, int axis, float end, float duration)
            => Of<float>(target, () => get()[axis], v => { var p = get(); p[axis] = v; set(p); }, end, duration);
        public static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
            => Of<float>(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, end, duration);

        // A 0..1 progress tween whose start state is captured when it starts.
        public static Tweener Progress(object target, float duration, Action startup, Action<float> apply)
        {
            float p = 0;
            var t = ValueTweener<float>.Create(() => 0f, v => { p = v; apply(v); }, 1f, duration, target);
            t.startupHook = startup;
            return t;
        }

        public static Tweener Rotate(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode)
        {
            var t = ValueTweener<Vector3>.Create(() => get().eulerAngles, v => set(Quaternion.Euler(v)), end, duration, target);
            if (mode == RotateMode.Fast) t.adjustEnd = (s, e) => { for (int i = 0; i < 3; i++) { float d = ((e[i] - s[i]) % 360 + 540) % 360 - 180; e[i] = s[i] + d; } return e; };
            else if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) t.isRelative = true;
            return t;
        }

        static float PunchWave(float p, int vibrato, float elasticity)
        {
            if (p >= 1) return 0;
            float s = (float)Math.Sin(p * Math.PI * Math.Max(1, vibrato));
            if (s < 0) s *= Mathf.Clamp01(elasticity);
            return s * (1 - p);
        }
        public static Tweener Punch(object target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 start = default;
            return Progress(target, duration, () => start = get(), p => set(start + punch * PunchWave(p, vibrato, elasticity)));
        }
        public static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, Vector3 strength, float duration, bool fadeOut)
        {
            Vector3 start = default;
            return Progress(target, duration, () => start = get(), p =>
            {
                if (p >= 1) { set(start); return; }
                float k = fadeOut ? 1 - p : 1;
                var o = new Vector3((float)(rnd.NextDouble() * 2 - 1) * strength.x, (float)(rnd.NextDouble() * 2 - 1) * strength.y, (float)(rnd.NextDouble() * 2 - 1) * strength.z);
                set(start + o * k);
            });
        }
        public static Sequence Jump(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float jumpPower, int numJumps, float duration)
        {
            Vector3 start = default; int n = Math.Max(1, numJumps);
            var inner = Progress(target, duration, () => start = get(), p =>
            {
                float f = p >= 1 ? 0 : p * n % 1;
                var pos = start + (end - start) * p;
                pos.y += jumpPower * 4 * f * (1 - f);
                set(pos);
            }).SetEase(Ease.Linear);
            var s = DOTween.Sequence().SetTarget(target);
            s.Append(inner);
            return s.SetEase(DOTween.defaultEaseType);
        }
        public static Tweener Path(object target, Func<Vector3> get, Action<Vector3> set, Vector3[] path, float duration, PathType type, int resolution)
        {
            var pts = new List<Vector3>(); var cum = new List<float>();
            return Progress(target, duration, () =>
            {
                var wp = new List<Vector3> { get() }; wp.AddRange(path ?? new Vector3[0]);
                pts.Clear(); cum.Clear();
                if (type == PathType.Linear || wp.Count < 3) pts.AddRange(wp);
                else
                {
                    int res = Math.Max(1, resolution);
                    for (int i = 0; i < wp.Count - 1; i++)
                    {
                        Vector3 p0 = wp[Math.Max(i - 1, 0)], p1 = wp[i], p2 = wp[i + 1], p3 = wp[Math.Min(i + 2, wp.Count - 1)];
                        for (int k = 0; k < res; k++)
                        {
                            float t = (float)k / res, t2 = t * t, t3 = t2 * t;
                            pts.Add(0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3));
                        }
                    }
                    pts.Add(wp[wp.Count - 1]);
                }
                float len = 0; cum.Add(0);
                for (int i = 1; i < pts.Count; i++) { len += (pts[i] - pts[i - 1]).magnitude; cum.Add(len); }
            }, p =>
            {
                if (pts.Count == 0) return;
                float total = cum[cum.Count - 1], d = Mathf.Clamp01(p) * total;
                int i = 1; while (i < pts.Count - 1 && cum[i] < d) i++;
                if (pts.Count == 1 || total <= 0) { set(pts[pts.Count - 1]); return; }
                float seg = cum[i] - cum[i - 1];
                set(seg > 0 ? pts[i - 1] + (pts[i] - pts[i - 1]) * ((d - cum[i - 1]) / seg) : pts[i]);
            });
        }
        public static Tweener Text(object target, Func<string> get, Action<string> set, string end, float duration)
        {
            string start = "";
            return Progress(target, duration, () => start = get() ?? "", p =>
            {
                int n = (int)Math.Round(Mathf.Clamp01(p) * end.Length);
                set(end.Substring(0, n) + (start.Length > n ? start.Substring(n) : ""));
            });
        }
    }

    public static class ShortcutExtensions
    {
        // Transform
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => Shortcut.Of(t, () => t.position, v => t.position = v, endValue, duration);
        /// <summary>
        /// snapping is ignored by these shortcuts, as it is by all the Transform and RectTransform
        /// ones here except Slider.DOValue, unlike DOTween, which rounds the tweened values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Shortcut.Axis(t, () => t.position, v => t.position = v, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Shortcut.Axis(t, () => t.position, v => t.position = v, 1, endValue, duration);
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false) => Shortcut.Axis(t, () => t.position, v => t.position = v, 2, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => Shortcut.Of(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Shortcut.Axis(t, () => t.localPosition, v => t.localPosition = v, 0, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Shortcut.Axis(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration);
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false) => Shortcut.Axis(t, () => t.localPosition, v => t.localPosition = v, 2, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => Shortcut.Of(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) => Shortcut.Axis(t, () => t.localScale, v => t.localScale = v, 0, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => Shortcut.Axis(t, () => t.localScale, v => t.localScale = v, 1, endValue, duration);
        public static Tweener DOScaleZ(this Transform t, float endValue, float duration) => Shortcut.Axis(t, () => t.localScale, v => t.localScale = v, 2, endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Shortcut.Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Shortcut.Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);
        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) => Shortcut.Of(t, () => t.rotation, q => t.rotation = q, endValue, duration);
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) => Shortcut.Of(t, () => t.localRotation, q => t.localRotation = q, endValue, duration);
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) => Shortcut.Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity);
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) => Shortcut.Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) => Shortcut.Punch(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), punch, duration, vibrato, elasticity);
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) => t.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        /// <summary>
        /// vibrato and randomness are ignored here: each update sets a fresh uniform offset within
        /// strength, drawn from a generator with a fixed seed. DOTween uses vibrato to set how
        /// often the shake changes and randomness to vary its direction.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) => Shortcut.Shake(t, () => t.localPosition, v => t.localPosition = v, strength, duration, fadeOut);
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) => t.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) => Shortcut.Shake(t, () => t.localScale, v => t.localScale = v, strength, duration, fadeOut);
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true) => t.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) => Shortcut.Shake(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), strength, duration, fadeOut);
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) => Shortcut.Jump(t, () => t.position, v => t.position = v, endValue, jumpPower, numJumps, duration);
        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) => Shortcut.Jump(t, () => t.localPosition, v => t.localPosition = v, endValue, jumpPower, numJumps, duration);
        /// <summary>
        /// pathMode and gizmoColor are ignored here. DOTween uses pathMode when the tween orients
        /// the target along the path, and uses gizmoColor to draw the path in the editor.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) => Shortcut.Path(t, () => t.position, v => t.position = v, path, duration, pathType, resolution);
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) => Shortcut.Path(t, () => t.localPosition, v => t.localPosition = v, path, duration, pathType, resolution);
        /// <summary>
        /// DOTween's blendable tweens apply only their change per update, so several can run on one
        /// transform and their effects add up. Here it is a plain relative DOMove, so concurrent
        /// ones overwrite each other and the last to set the position wins.
        /// </summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false) => t.DOMove(byValue, duration).SetRelative();
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false) => t.DOLocalMove(byValue, duration).SetRelative();
        public static Tweener DOBlendableScaleBy(this Transform t, Vector3 byValue, float duration) => t.DOScale(byValue, duration).SetRelative();

        // Material, Camera, Audio, Sprite
        public static Tweener DOColor(this Material m, Color endValue, float duration) => Shortcut.Of(m, () => m.color, c => m.color = c, endValue, duration);
        public static Tweener DOColor(this Material m, Color endValue, string property, float duration) => Shortcut.Of(m, () => m.GetColor(property), c => m.SetColor(property, c), endValue, duration);
        public static Tweener DOFade(this Material m, float endValue, float duration) => Shortcut.Alpha(m, () => m.color, c => m.color = c, endValue, duration);
        public static Tweener DOFloat(this Material m, float endValue, string property, float duration) => Shortcut.Of(m, () => m.GetFloat(property), v => m.SetFloat(property, v), endValue, duration);
        public static Tweener DOColor(this Camera c, Color endValue, float duration) => Shortcut.Of(c, () => c.backgroundColor, v => c.backgroundColor = v, endValue, duration);
        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) => Shortcut.Of(c, () => c.orthographicSize, v => c.orthographicSize = v, endValue, duration);
        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration) => Shortcut.Of(c, () => c.fieldOfView, v => c.fieldOfView = v, endValue, duration);
        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) => c.transform.DOShakePosition(duration, strength, vibrato, randomness, false, fadeOut).SetTarget(c);
        public static Tweener DOFade(this AudioSource a, float endValue, float duration) => Shortcut.Of(a, () => a.volume, v => a.volume = v, endValue, duration);
        public static Tweener DOPitch(this AudioSource a, float endValue, float duration) => Shortcut.Of(a, () => a.pitch, v => a.pitch = v, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer s, Color endValue, float duration) => Shortcut.Of(s, () => s.color, v => s.color = v, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer s, float endValue, float duration) => Shortcut.Alpha(s, () => s.color, v => s.color = v, endValue, duration);

        // control by target
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DOComplete(this Material target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DORestart(this Component target, bool includeDelay = true) => DOTween.Restart(target, includeDelay);
        public static int DORestart(this Material target, bool includeDelay = true) => DOTween.Restart(target, includeDelay);
        public static int DOPlay(this Component target) => DOTween.Play(target);
        public static int DOPlay(this Material target) => DOTween.Play(target);
        public static int DOPause(this Component target) => DOTween.Pause(target);
        public static int DOPause(this Material target) => DOTween.Pause(target);
        public static int DORewind(this Component target, bool includeDelay = true) => DOTween.Rewind(target, includeDelay);
        public static int DOTogglePause(this Component target) => DOTween.TogglePause(target);
        public static int DOPlayForward(this Component target) => DOTween.PlayForward(target);
        public static int DOPlayBackwards(this Component target) => DOTween.PlayBackwards(target);
        public static int DOGoto(this Component target, float to, bool andPlay = false) => DOTween.Goto(target, to, andPlay);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => Shortcut.Of(g, () => g.alpha, v => g.alpha = v, endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => Shortcut.Of(g, () => g.color, v => g.color = v, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Shortcut.Alpha(g, () => g.color, v => g.color = v, endValue, duration);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) => Shortcut.Of(i, () => i.fillAmount, v => i.fillAmount = v, endValue > 1 ? 1 : endValue < 0 ? 0 : endValue, duration);
        /// <summary>
        /// richTextEnabled, scrambleMode and scrambleChars are ignored here, and characters are
        /// revealed in plain order. DOTween can skip over rich-text tags and can show scramble
        /// characters in the part of the text not yet revealed.
        /// </summary>
        public static Tweener DOText(this Text t, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) => Shortcut.Text(t, () => t.text, v => t.text = v, endValue, duration);
        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false) => Shortcut.Of(s, () => s.value, v => s.value = snapping ? Mathf.Round(v) : v, endValue, duration);
        public static Tweener DONormalizedPos(this ScrollRect s, Vector2 endValue, float duration, bool snapping = false) => Shortcut.Of(s, () => s.normalizedPosition, v => s.normalizedPosition = v, endValue, duration);
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false) => Shortcut.Of(s, () => s.horizontalNormalizedPosition, v => s.horizontalNormalizedPosition = v, endValue, duration);
        public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false) => Shortcut.Of(s, () => s.verticalNormalizedPosition, v => s.verticalNormalizedPosition = v, endValue, duration);
        public static Tweener DOAnchorPos(this RectTransform r, Vector2 endValue, float duration, bool snapping = false) => Shortcut.Of(r, () => r.anchoredPosition, v => r.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform r, float endValue, float duration, bool snapping = false) => Shortcut.Axis2(r, () => r.anchoredPosition, v => r.anchoredPosition = v, 0, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform r, float endValue, float duration, bool snapping = false) => Shortcut.Axis2(r, () => r.anchoredPosition, v => r.anchoredPosition = v, 1, endValue, duration);
        public static Tweener DOAnchorPos3D(this RectTransform r, Vector3 endValue, float duration, bool snapping = false) => Shortcut.Of(r, () => r.anchoredPosition3D, v => r.anchoredPosition3D = v, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform r, Vector2 endValue, float duration, bool snapping = false) => Shortcut.Of(r, () => r.sizeDelta, v => r.sizeDelta = v, endValue, duration);
        public static Tweener DOPunchAnchorPos(this RectTransform r, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) => Shortcut.Punch(r, () => r.anchoredPosition3D, v => r.anchoredPosition3D = v, punch, duration, vibrato, elasticity);
        public static Tweener DOShakeAnchorPos(this RectTransform r, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) => r.DOShakeAnchorPos(duration, new Vector2(strength, strength), vibrato, randomness, snapping, fadeOut);
        public static Tweener DOShakeAnchorPos(this RectTransform r, float duration, Vector2 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) => Shortcut.Shake(r, () => r.anchoredPosition3D, v => r.anchoredPosition3D = v, strength, duration, fadeOut);
        public static Sequence DOJumpAnchorPos(this RectTransform r, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) => Shortcut.Jump(r, () => r.anchoredPosition3D, v => r.anchoredPosition3D = v, new Vector3(endValue.x, endValue.y, r.anchoredPosition3D.z), jumpPower, numJumps, duration);
    }

    public static class ShortcutExtensionsTMPText
    {
        /// <summary>
        /// As with the UI Text overload, the rich-text and scramble arguments have no effect here.
        /// </summary>
        public static Tweener DOText(this TMP_Text t, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) => Shortcut.Text(t, () => t.text, v => t.text = v, endValue, duration);
        public static Tweener DOFontSize(this TMP_Text t, float endValue, float duration) => Shortcut.Of(t, () => t.fontSize, v => t.fontSize = v, endValue, duration);
    }

    public static class DOTweenModuleUtils
    {
        public static void Init() { }
    }
}
