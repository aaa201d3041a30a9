// Stand-in for UniTask (Cysharp.Threading.Tasks): the player-loop runner (on Engine.BeforeUpdate), Delay/Yield/WaitUntil, threads, Unity awaitables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    // Items are ticked once per frame from Engine.BeforeUpdate (end-of-frame ones from AfterUpdate); an item returns true when done.
    public static class UniTaskLoop
    {
        static readonly object gate = new object();
        static List<Func<bool>> running = new List<Func<bool>>(), pending = new List<Func<bool>>();
        static List<Func<bool>> endRunning = new List<Func<bool>>(), endPending = new List<Func<bool>>();
        static volatile int mainThreadId = -1;
        static bool hooked;

        // The loop thread is the one that last ran a frame (before any frame: the thread holding the engine's context).
        public static bool IsMainThread => mainThreadId >= 0 ? Thread.CurrentThread.ManagedThreadId == mainThreadId : SynchronizationContext.Current?.GetType().DeclaringType == typeof(Engine);

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.BeforeUpdate += () => Run(ref running, ref pending);
            Engine.AfterUpdate += () => Run(ref endRunning, ref endPending);
        }

        public static void Add(Func<bool> item, bool endOfFrame = false)
        {
            lock (gate) { Hook(); CheckReset(); (endOfFrame ? endPending : pending).Add(item); }
        }

        // Engine.Reset sets Time.frameCount back to 0: work queued before it is dropped.
        static int lastFrame;
        static void CheckReset()
        {
            int f = Time.frameCount;
            if (f < lastFrame) { running.Clear(); pending.Clear(); endRunning.Clear(); endPending.Clear(); }
            lastFrame = f;
        }

        public static void Post(Action action) => Add(() => { action(); return true; });

        /// <summary>Drops every queued item (for a fresh run).</summary>
        public static void Clear() { lock (gate) { running.Clear(); pending.Clear(); endRunning.Clear(); endPending.Clear(); } }

        static void Run(ref List<Func<bool>> list, ref List<Func<bool>> add)
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            lock (gate) { CheckReset(); list.AddRange(add); add.Clear(); }
            var items = list;
            int keep = 0;
            for (int i = 0; i < items.Count; i++)
            {
                bool done;
                try { done = items[i](); } catch (Exception e) { Debug.LogException(e); done = true; }
                if (!done) items[keep++] = items[i];
            }
            items.RemoveRange(keep, items.Count - keep);
        }

        // A promise completed by a per-frame tick; the tick returns true when it has settled the promise.
        internal static UniTask Every(Func<bool> tick, CancellationToken token, bool endOfFrame = false)
        {
            if (token.IsCancellationRequested) return UniTask.FromCanceled(token);
            var p = new UniTaskPromise<AsyncUnit>();
            Add(() =>
            {
                if (token.IsCancellationRequested) { p.TrySetCanceled(token); return true; }
                try { if (!tick()) return false; p.TrySetResult(default); }
                catch (Exception e) { p.TrySetException(e); }
                return true;
            }, endOfFrame);
            return new UniTask(p);
        }

        /// <summary>
        /// Any DelayType other than DeltaTime reads unscaledDeltaTime, so Realtime is counted in
        /// frame deltas here, unlike UniTask, which measures Realtime with a stopwatch.
        /// </summary>
        internal static float Delta(DelayType type) => type == DelayType.DeltaTime ? Time.deltaTime : Time.unscaledDeltaTime;
    }

    public readonly struct SwitchToMainThreadAwaitable
    {
        readonly CancellationToken token;
        public SwitchToMainThreadAwaitable(CancellationToken t) { token = t; }
        public Awaiter GetAwaiter() => new Awaiter(token);
        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly CancellationToken token;
            public Awaiter(CancellationToken t) { token = t; }
            public bool IsCompleted => UniTaskLoop.IsMainThread;
            public void GetResult() { token.ThrowIfCancellationRequested(); }
            public void OnCompleted(Action continuation) => UniTaskLoop.Post(continuation);
            public void UnsafeOnCompleted(Action continuation) => UniTaskLoop.Post(continuation);
        }
    }

    public readonly struct SwitchToThreadPoolAwaitable
    {
        public Awaiter GetAwaiter() => default;
        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            public bool IsCompleted => false;
            public void GetResult() { }
            public void OnCompleted(Action continuation) => ThreadPool.QueueUserWorkItem(_ => continuation());
            public void UnsafeOnCompleted(Action continuation) => ThreadPool.UnsafeQueueUserWorkItem(_ => continuation(), null);
        }
    }

    public readonly partial struct UniTask
    {
        /// <summary>
        /// The ignoreTimeScale flag only picks the DelayType. PlayerLoopTiming is ignored, so every
        /// delay here ticks from Engine.BeforeUpdate rather than at the requested player-loop
        /// timing as in UniTask.
        /// </summary>
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken, cancelImmediately);
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => Delay(delayTimeSpan, ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken, cancelImmediately);
        public static UniTask Delay(int millisecondsDelay, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), delayType, delayTiming, cancellationToken, cancelImmediately);
        /// <summary>
        /// Elapsed time is summed from one frame delta per tick. With 100 ms and 0.05 s frames, the
        /// first tick gives 0.05 and the second gives 0.10, which reaches the target, so the delay
        /// completes on the second tick. In UniTask, cancelImmediately cancels from the token's own
        /// callback. This stub also keeps the per-tick check, so the promise can also settle at the
        /// next frame tick.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default, bool cancelImmediately = false)
        {
            double target = delayTimeSpan.TotalSeconds, elapsed = 0;
            var p = Every(() => (elapsed += UniTaskLoop.Delta(delayType)) >= target - 1e-6, cancellationToken);
            return cancelImmediately ? p.AttachExternalCancellation(cancellationToken) : p;
        }
        static UniTask Every(Func<bool> tick, CancellationToken token, bool end = false) => UniTaskLoop.Every(tick, token, end);

        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        { int n = 0; return Every(() => ++n >= delayFrameCount, cancellationToken); }
        /// <summary>
        /// Yield and NextFrame both complete on the next loop tick and ignore the timing. In
        /// UniTask, Yield may finish later in the same frame, while NextFrame always waits for a
        /// later frame.
        /// </summary>
        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) => Every(() => true, cancellationToken);
        public static UniTask Yield(CancellationToken cancellationToken) => Every(() => true, cancellationToken);
        public static UniTask NextFrame(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) => Every(() => true, cancellationToken);
        public static UniTask NextFrame(CancellationToken cancellationToken) => Every(() => true, cancellationToken);
        public static UniTask WaitForEndOfFrame(CancellationToken cancellationToken = default) => Every(() => true, cancellationToken, true);
        /// <summary>
        /// The coroutineRunner is ignored. Completion comes from the AfterUpdate list rather than a
        /// WaitForEndOfFrame coroutine run on that behaviour, as in UniTask.
        /// </summary>
        public static UniTask WaitForEndOfFrame(MonoBehaviour coroutineRunner, CancellationToken cancellationToken = default) => Every(() => true, cancellationToken, true);
        /// <summary>
        /// This completes on the next BeforeUpdate tick, not after a FixedUpdate step as in
        /// UniTask.
        /// </summary>
        public static UniTask WaitForFixedUpdate(CancellationToken cancellationToken = default) => Every(() => true, cancellationToken);
        /// <summary>
        /// The timing and cancelImmediately arguments are ignored, so cancellation is only seen
        /// when the item is next ticked.
        /// </summary>
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default, bool cancelImmediately = false) => Every(predicate, cancellationToken);
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default, bool cancelImmediately = false) => Every(() => !predicate(), cancellationToken);
        public static UniTask WaitUntilCanceled(CancellationToken cancellationToken, PlayerLoopTiming timing = PlayerLoopTiming.Update) => Every(() => cancellationToken.IsCancellationRequested, default);
        public static UniTask<U> WaitUntilValueChanged<T, U>(T target, Func<T, U> monitorFunction, PlayerLoopTiming monitorTiming = PlayerLoopTiming.Update, IEqualityComparer<U> equalityComparer = null, CancellationToken cancellationToken = default) where T : class
        {
            var cmp = equalityComparer ?? EqualityComparer<U>.Default;
            U first = monitorFunction(target), now = first;
            var p = new UniTaskPromise<U>();
            Every(() => !cmp.Equals(first, now = monitorFunction(target)), cancellationToken).GetAwaiter().OnCompleted(() => { if (cancellationToken.IsCancellationRequested) p.TrySetCanceled(cancellationToken); else p.TrySetResult(now); });
            return new UniTask<U>(p);
        }

        public static SwitchToMainThreadAwaitable SwitchToMainThread(CancellationToken cancellationToken = default) => new SwitchToMainThreadAwaitable(cancellationToken);
        /// <summary>
        /// The timing is ignored. The continuation is posted to the BeforeUpdate list whatever
        /// timing is asked for.
        /// </summary>
        public static SwitchToMainThreadAwaitable SwitchToMainThread(PlayerLoopTiming timing, CancellationToken cancellationToken = default) => new SwitchToMainThreadAwaitable(cancellationToken);
        public static SwitchToThreadPoolAwaitable SwitchToThreadPool() => default;

        public static async UniTask RunOnThreadPool(Action action, bool configureAwait = true, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await SwitchToThreadPool();
            try { action(); } finally { if (configureAwait) await SwitchToMainThread(); }
            cancellationToken.ThrowIfCancellationRequested();
        }
        public static async UniTask<T> RunOnThreadPool<T>(Func<T> func, bool configureAwait = true, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await SwitchToThreadPool();
            try { return func(); } finally { if (configureAwait) await SwitchToMainThread(); }
        }
        public static async UniTask RunOnThreadPool(Func<UniTask> func, bool configureAwait = true, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await SwitchToThreadPool();
            try { await func(); } finally { if (configureAwait) await SwitchToMainThread(); }
        }
        public static async UniTask<T> RunOnThreadPool<T>(Func<UniTask<T>> func, bool configureAwait = true, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await SwitchToThreadPool();
            try { return await func(); } finally { if (configureAwait) await SwitchToMainThread(); }
        }
        public static UniTask Run(Action action, bool configureAwait = true, CancellationToken cancellationToken = default) => RunOnThreadPool(action, configureAwait, cancellationToken);
        public static UniTask<T> Run<T>(Func<T> func, bool configureAwait = true, CancellationToken cancellationToken = default) => RunOnThreadPool(func, configureAwait, cancellationToken);
        public static UniTask Run(Func<UniTask> func, bool configureAwait = true, CancellationToken cancellationToken = default) => RunOnThreadPool(func, configureAwait, cancellationToken);
        public static UniTask<T> Run<T>(Func<UniTask<T>> func, bool configureAwait = true, CancellationToken cancellationToken = default) => RunOnThreadPool(func, configureAwait, cancellationToken);

        public static IEnumerator ToCoroutine(Func<UniTask> taskFactory)
        {
            var aw = taskFactory().GetAwaiter();
            while (!aw.IsCompleted) yield return null;
            aw.GetResult();
        }
    }

    public class UnityWebRequestException : Exception
    {
        public UnityWebRequest UnityWebRequest { get; }
        public UnityWebRequest.Result Result { get; }
        public string Error { get; }
        public string Text { get; }
        public long ResponseCode { get; }
        public Dictionary<string, string> ResponseHeaders { get; }
        public UnityWebRequestException(UnityWebRequest request)
        {
            UnityWebRequest = request; Result = request.result; Error = request.error; ResponseCode = request.responseCode;
            try { Text = request.downloadHandler?.text; } catch { }
            try { ResponseHeaders = request.GetResponseHeaders(); } catch { }
        }
        public override string Message => string.IsNullOrEmpty(Text) ? Error : Error + Environment.NewLine + Text;
    }

    public static partial class UniTaskExtensions
    {
        static bool Failed(UnityWebRequest r) => r.result == UnityWebRequest.Result.ConnectionError || r.result == UnityWebRequest.Result.ProtocolError || r.result == UnityWebRequest.Result.DataProcessingError;

        static UniTask<T> Poll<T>(AsyncOperation op, Func<T> result, CancellationToken token, Action onCancel = null)
        {
            if (token.IsCancellationRequested) { onCancel?.Invoke(); return UniTask.FromCanceled<T>(token); }
            var p = new UniTaskPromise<T>();
            void Finish() { try { p.TrySetResult(result()); } catch (Exception e) { p.TrySetException(e); } }
            if (op.isDone) { Finish(); return new UniTask<T>(p); }
            UniTaskLoop.Add(() =>
            {
                if (token.IsCancellationRequested) { onCancel?.Invoke(); p.TrySetCanceled(token); return true; }
                if (!op.isDone) return false;
                Finish(); return true;
            });
            return new UniTask<T>(p);
        }

        /// <summary>
        /// The progress argument is never reported to, unlike UniTask, which forwards the
        /// operation's progress to it.
        /// </summary>
        public static UniTask ToUniTask(this AsyncOperation op, IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Poll(op, () => default(AsyncUnit), cancellationToken).AsUniTask();
        public static UniTask WithCancellation(this AsyncOperation op, CancellationToken cancellationToken) => op.ToUniTask(null, PlayerLoopTiming.Update, cancellationToken);
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation op) => op.ToUniTask().GetAwaiter();

        public static UniTask<UnityEngine.Object> ToUniTask(this ResourceRequest op, IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Poll(op, () => op.asset, cancellationToken);
        public static UniTask<UnityEngine.Object> WithCancellation(this ResourceRequest op, CancellationToken cancellationToken) => op.ToUniTask(null, PlayerLoopTiming.Update, cancellationToken);
        public static UniTask<UnityEngine.Object>.Awaiter GetAwaiter(this ResourceRequest op) => op.ToUniTask().GetAwaiter();

        public static UniTask<UnityWebRequest> ToUniTask(this UnityWebRequestAsyncOperation op, IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Poll(op, () => { var r = op.webRequest; if (Failed(r)) throw new UnityWebRequestException(r); return r; }, cancellationToken, () => op.webRequest.Abort());
        public static UniTask<UnityWebRequest> WithCancellation(this UnityWebRequestAsyncOperation op, CancellationToken cancellationToken) => op.ToUniTask(null, PlayerLoopTiming.Update, cancellationToken);
        public static UniTask<UnityWebRequest>.Awaiter GetAwaiter(this UnityWebRequestAsyncOperation op) => op.ToUniTask().GetAwaiter();

        // IEnumerator: stepped as a coroutine on the loop (null / WaitFor* / AsyncOperation / Coroutine / nested IEnumerator).
        public static UniTask ToUniTask(this IEnumerator enumerator, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var stack = new Stack<IEnumerator>(); stack.Push(enumerator);
            double wait = 0; AsyncOperation op = null; Coroutine co = null;
            bool Step()
            {
                if (wait > 0 && (wait -= Time.deltaTime) > 1e-6) return false;
                wait = 0;
                if (op != null) { if (!op.isDone) return false; op = null; }
                if (co != null) { if (!co.m_Done) return false; co = null; }
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    switch (top.Current)
                    {
                        case null: return false;
                        case WaitForSeconds w: wait = w.m_Seconds; return false;
                        case AsyncOperation a: if (a.isDone) continue; op = a; return false;
                        case Coroutine c: if (c.m_Done) continue; co = c; return false;
                        case IEnumerator e: stack.Push(e); continue;
                        default: return false;
                    }
                }
                return true;
            }
            return UniTaskLoop.Every(Step, cancellationToken);
        }
        /// <summary>
        /// The coroutineRunner is ignored. The enumerator is stepped on the loop instead of being
        /// started as a coroutine on that behaviour, as UniTask does.
        /// </summary>
        public static UniTask ToUniTask(this IEnumerator enumerator, MonoBehaviour coroutineRunner) => enumerator.ToUniTask();
        public static UniTask WithCancellation(this IEnumerator enumerator, CancellationToken cancellationToken) => enumerator.ToUniTask(PlayerLoopTiming.Update, cancellationToken);
        public static UniTask.Awaiter GetAwaiter(this IEnumerator enumerator) => enumerator.ToUniTask().GetAwaiter();
        public static IEnumerator ToCoroutine(this UniTask task)
        {
            var aw = task.GetAwaiter();
            while (!aw.IsCompleted) yield return null;
            aw.GetResult();
        }
        public static IEnumerator ToCoroutine<T>(this UniTask<T> task, Action<T> resultHandler = null)
        {
            var aw = task.GetAwaiter();
            while (!aw.IsCompleted) yield return null;
            resultHandler?.Invoke(aw.GetResult());
        }

        // Destroy-bound tokens: polls the object each frame and cancels once it is destroyed.
        static readonly ConditionalWeakTable<UnityEngine.Object, CancellationTokenSource> destroyTokens = new ConditionalWeakTable<UnityEngine.Object, CancellationTokenSource>();
        /// <summary>
        /// In UniTask, the token is canceled from the object's OnDestroy. Here the object is polled
        /// each BeforeUpdate tick, so cancellation comes on the first tick after destruction, and
        /// never if frames stop running.
        /// </summary>
        static CancellationToken DestroyToken(UnityEngine.Object obj)
        {
            if (obj == null) return new CancellationToken(true);
            lock (destroyTokens)
            {
                if (destroyTokens.TryGetValue(obj, out var cts)) return cts.Token;
                cts = new CancellationTokenSource();
                destroyTokens.Add(obj, cts);
                UniTaskLoop.Add(() => { if (obj != null) return false; cts.Cancel(); return true; });
                return cts.Token;
            }
        }
        public static CancellationToken GetCancellationTokenOnDestroy(this MonoBehaviour monoBehaviour) => DestroyToken(monoBehaviour);
        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject) => DestroyToken(gameObject);
        public static CancellationToken GetCancellationTokenOnDestroy(this Component component) => DestroyToken(component);

        public static IDisposable CancelAfterSlim(this CancellationTokenSource cts, int millisecondsDelay, DelayType delayType = DelayType.DeltaTime, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update)
            => cts.CancelAfterSlim(TimeSpan.FromMilliseconds(millisecondsDelay), delayType, delayTiming);
        public static IDisposable CancelAfterSlim(this CancellationTokenSource cts, TimeSpan delayTimeSpan, DelayType delayType = DelayType.DeltaTime, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update)
        {
            var stop = new CancellationTokenSource();
            var aw = UniTask.Delay(delayTimeSpan, delayType, delayTiming, stop.Token).GetAwaiter();
            aw.OnCompleted(() => { if (!stop.IsCancellationRequested) try { cts.Cancel(); } catch (ObjectDisposedException) { } });
            return stop;
        }
    }
}
