// Stand-in for Unity (UnityEngine): MonoBehaviour, coroutines, yield instructions, AsyncOperation and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_On, m_Ended;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; } = true;

        internal override void OnBecameActive()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Engine.s_Behaviours.Add(this);
                Messages.Call(this, "Awake");
                if (m_Destroyed || !gameObject.activeInHierarchy) return;
            }
            if (m_Enabled && !m_On) { m_On = true; Messages.Call(this, "OnEnable"); }
        }
        internal override void OnBecameInactive()
        {
            if (m_On) { m_On = false; Messages.Call(this, "OnDisable"); }
            StopAllCoroutines();
        }
        internal override void OnEnabledChanged()
        {
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken) return;
            if (m_Enabled && !m_On) { m_On = true; Messages.Call(this, "OnEnable"); }
            else if (!m_Enabled && m_On) { m_On = false; Messages.Call(this, "OnDisable"); }
        }
        internal override void DestroyComponent(bool wasActive)
        {
            if (m_Destroyed) return;
            CallOnDestroy();
            base.DestroyComponent(wasActive);
            Engine.s_Behaviours.Remove(this);
        }
        /// <summary>Its OnDisable and OnDestroy, once (a destroyed tree calls every script's before any of its objects goes).</summary>
        internal override void CallOnDestroy()
        {
            if (m_Ended) return;
            m_Ended = true;
            if (m_On) { m_On = false; Messages.Call(this, "OnDisable"); }
            StopAllCoroutines();
            CancelInvoke();
            if (m_Awoken) Messages.Call(this, "OnDestroy");
        }

        // coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            Engine.s_Coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(e);
            if (c != null) c.m_MethodName = methodName;
            return c;
        }
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        // invoke
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.s_Invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => Engine.s_Invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public bool IsInvoking() => Engine.s_Invokes.Exists(i => i.target == this);
        public bool IsInvoking(string methodName) => Engine.s_Invokes.Exists(i => i.target == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_Phase; // 0 update, 1 fixed, 2 end of frame
        internal float m_WakeTime = -1;
        internal Coroutine m_WaitFor;
        internal AsyncOperation m_WaitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Root = routine; m_Stack.Push(routine); }
        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            Engine.s_Coroutines.Remove(this);
        }
        internal bool Ready(int phase)
        {
            if (m_Done || m_Phase != phase) return false;
            if (m_WaitFor != null) return m_WaitFor.m_Done;
            if (m_WaitOp != null) return m_WaitOp.isDone;
            if (m_WakeTime >= 0) return Time.time >= m_WakeTime - 1e-5f;
            return true;
        }
        internal void Advance()
        {
            m_WaitFor = null; m_WaitOp = null; m_WakeTime = -1; m_Phase = 0;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, m_Owner); Stop(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case null: return;
                    case WaitForSeconds w: m_WakeTime = Time.time + w.m_Seconds; return;
                    case WaitForFixedUpdate _: m_Phase = 1; return;
                    case WaitForEndOfFrame _: m_Phase = 2; return;
                    case Coroutine c: if (!c.m_Done) { m_WaitFor = c; return; } continue;
                    case AsyncOperation op: if (!op.isDone) { m_WaitOp = op; return; } continue;
                    case IEnumerator e: m_Stack.Push(e); continue;
                    default: return;
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_Until - 1e-5f) return true;
                m_Until = -1; return false;
            }
        }
        public override void Reset() { m_Until = -1; }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        bool m_Done;
        public bool isDone => m_Done;
        public float progress { get; protected internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        /// <summary>Marks the operation done (progress 1) and raises completed; subclasses call it when their work ends.</summary>
        protected internal void Complete()
        {
            if (m_Done) return;
            m_Done = true; progress = 1f;
            var c = m_Completed; m_Completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
        protected internal void SetDone() => Complete();
        protected internal void InvokeCompletionEvent() => Complete();
    }

    public static class Time
    {
        internal static float s_Time, s_Unscaled, s_Fixed, s_LevelLoad, s_Delta, s_UnscaledDelta;
        internal static int s_Frame;
        public static float time => s_Time;
        /// <summary>
        /// Widened from the float clock, so no more precise than time, unlike Unity, which keeps
        /// this value in double precision.
        /// </summary>
        public static double timeAsDouble => s_Time;
        public static float deltaTime => s_Delta;
        public static float unscaledTime => s_Unscaled;
        public static double unscaledTimeAsDouble => s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        /// <summary>
        /// Same as deltaTime here, with no smoothing, unlike Unity, which smooths deltaTime over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime => s_Delta;
        public static float fixedTime => s_Fixed;
        /// <summary>
        /// Gives the scaled fixedTime here, unlike Unity, which gives a fixed time that timeScale
        /// does not affect.
        /// </summary>
        public static float fixedUnscaledTime => s_Fixed;
        /// <summary>
        /// Only stored: the frame loop sets fixedTime to time and calls FixedUpdate once per frame
        /// whatever this step is, unlike Unity, which calls it as often as this step fits into the
        /// elapsed time.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_Frame;
        /// <summary>
        /// Unscaled game time, advanced by Engine.FrameStep each frame, not wall-clock time as in
        /// Unity, so WaitForSecondsRealtime also counts stepped frames.
        /// </summary>
        public static float realtimeSinceStartup => s_Unscaled;
        public static double realtimeSinceStartupAsDouble => s_Unscaled;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoad;
        /// <summary>
        /// Only stored: each frame still advances by Engine.FrameStep, unlike Unity, where a
        /// nonzero value fixes deltaTime to one over it.
        /// </summary>
        public static int captureFramerate { get; set; }
        internal static void Reset() { s_Time = s_Unscaled = s_Fixed = s_LevelLoad = s_Delta = s_UnscaledDelta = 0; s_Frame = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
    }
}
