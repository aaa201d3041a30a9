// Stand-in for UniTask (Cysharp.Threading.Tasks): UniTask/UniTask<T>/UniTaskVoid, promises, builders, awaiters, factories.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    public enum UniTaskStatus { Pending, Succeeded, Faulted, Canceled }
    public enum PlayerLoopTiming { Initialization, LastInitialization, EarlyUpdate, LastEarlyUpdate, FixedUpdate, LastFixedUpdate, PreUpdate, LastPreUpdate, Update, LastUpdate, PreLateUpdate, LastPreLateUpdate, PostLateUpdate, LastPostLateUpdate, TimeUpdate, LastTimeUpdate }
    public enum DelayType { DeltaTime, UnscaledDeltaTime, Realtime }
    public readonly struct AsyncUnit { public static readonly AsyncUnit Default = default; }

    // The class-based core promise behind every pending UniTask.
    public class UniTaskPromise<T>
    {
        readonly object gate = new object();
        List<Action> continuations;
        ExceptionDispatchInfo error;
        T result;
        public UniTaskStatus Status { get; private set; }

        public bool TrySetResult(T value) { lock (gate) { if (Status != UniTaskStatus.Pending) return false; result = value; Status = UniTaskStatus.Succeeded; } Fire(); return true; }
        public bool TrySetException(Exception ex)
        {
            if (ex is OperationCanceledException oce) return TrySetCanceled(oce);
            lock (gate) { if (Status != UniTaskStatus.Pending) return false; error = ExceptionDispatchInfo.Capture(ex); Status = UniTaskStatus.Faulted; }
            Fire(); return true;
        }
        public bool TrySetCanceled(CancellationToken token = default) => TrySetCanceled(new OperationCanceledException(token));
        bool TrySetCanceled(OperationCanceledException ex)
        {
            lock (gate) { if (Status != UniTaskStatus.Pending) return false; error = ExceptionDispatchInfo.Capture(ex); Status = UniTaskStatus.Canceled; }
            Fire(); return true;
        }
        public Exception Exception => error?.SourceException;
        public T GetResult()
        {
            switch (Status)
            {
                case UniTaskStatus.Succeeded: return result;
                case UniTaskStatus.Pending: throw new InvalidOperationException("UniTask is not completed yet.");
                default: error.Throw(); return default;
            }
        }
        public void OnCompleted(Action continuation)
        {
            lock (gate) { if (Status == UniTaskStatus.Pending) { (continuations ??= new List<Action>()).Add(continuation); return; } }
            continuation();
        }
        void Fire()
        {
            List<Action> list;
            lock (gate) { list = continuations; continuations = null; }
            if (list == null) return;
            foreach (var c in list)
            {
                try { c(); } catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        internal readonly UniTaskPromise<AsyncUnit> promise;
        internal UniTask(UniTaskPromise<AsyncUnit> p) { promise = p; }
        public UniTaskStatus Status => promise?.Status ?? UniTaskStatus.Succeeded;
        public Awaiter GetAwaiter() => new Awaiter(this);
        public void Forget() { var aw = GetAwaiter(); aw.OnCompleted(() => { try { aw.GetResult(); } catch (Exception e) { UniTaskExtensions.Report(e); } }); }
        public UniTask<bool> SuppressCancellationThrow()
        {
            var src = this;
            if (src.Status == UniTaskStatus.Succeeded) return FromResult(false);
            var p = new UniTaskPromise<bool>();
            src.GetAwaiter().OnCompleted(() => { try { src.GetAwaiter().GetResult(); p.TrySetResult(false); } catch (OperationCanceledException) { p.TrySetResult(true); } catch (Exception e) { p.TrySetException(e); } });
            return new UniTask<bool>(p);
        }
        public override string ToString() => "(" + Status + ")";

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask task;
            public Awaiter(in UniTask t) { task = t; }
            public bool IsCompleted => task.Status != UniTaskStatus.Pending;
            public void GetResult() { task.promise?.GetResult(); }
            public void OnCompleted(Action continuation) { if (task.promise == null) continuation(); else task.promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }

        // factories
        public static readonly UniTask CompletedTask = default;
        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);
        public static UniTask FromException(Exception ex) { var p = new UniTaskPromise<AsyncUnit>(); p.TrySetException(ex); return new UniTask(p); }
        public static UniTask<T> FromException<T>(Exception ex) { var p = new UniTaskPromise<T>(); p.TrySetException(ex); return new UniTask<T>(p); }
        public static UniTask FromCanceled(CancellationToken token = default) { var p = new UniTaskPromise<AsyncUnit>(); p.TrySetCanceled(token); return new UniTask(p); }
        public static UniTask<T> FromCanceled<T>(CancellationToken token = default) { var p = new UniTaskPromise<T>(); p.TrySetCanceled(token); return new UniTask<T>(p); }
        public static UniTask Never(CancellationToken token = default) { var p = new UniTaskPromise<AsyncUnit>(); if (token.CanBeCanceled) token.Register(() => p.TrySetCanceled(token)); return new UniTask(p); }
        public static Action Action(Func<UniTaskVoid> asyncAction) => () => asyncAction().Forget();

        public static UniTask WhenAll(IEnumerable<UniTask> tasks) => WhenAll(tasks.ToArray());
        public static UniTask WhenAll(params UniTask[] tasks)
        {
            var p = new UniTaskPromise<AsyncUnit>();
            int left = tasks.Length;
            if (left == 0) return CompletedTask;
            foreach (var t in tasks)
            {
                var aw = t.GetAwaiter();
                aw.OnCompleted(() => { try { aw.GetResult(); } catch (Exception e) { p.TrySetException(e); } if (Interlocked.Decrement(ref left) == 0) p.TrySetResult(default); });
            }
            return new UniTask(p);
        }
        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks) => WhenAll(tasks.ToArray());
        public static UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks)
        {
            var p = new UniTaskPromise<T[]>();
            var results = new T[tasks.Length];
            int left = tasks.Length;
            if (left == 0) return FromResult(results);
            for (int i = 0; i < tasks.Length; i++)
            {
                int k = i; var aw = tasks[i].GetAwaiter();
                aw.OnCompleted(() => { try { results[k] = aw.GetResult(); } catch (Exception e) { p.TrySetException(e); } if (Interlocked.Decrement(ref left) == 0) p.TrySetResult(results); });
            }
            return new UniTask<T[]>(p);
        }
        public static async UniTask<(T1, T2)> WhenAll<T1, T2>(UniTask<T1> t1, UniTask<T2> t2) { await WhenAll(t1.AsUniTask(), t2.AsUniTask()); return (t1.GetAwaiter().GetResult(), t2.GetAwaiter().GetResult()); }
        public static async UniTask<(T1, T2, T3)> WhenAll<T1, T2, T3>(UniTask<T1> t1, UniTask<T2> t2, UniTask<T3> t3) { await WhenAll(t1.AsUniTask(), t2.AsUniTask(), t3.AsUniTask()); return (t1.GetAwaiter().GetResult(), t2.GetAwaiter().GetResult(), t3.GetAwaiter().GetResult()); }

        public static UniTask<int> WhenAny(IEnumerable<UniTask> tasks) => WhenAny(tasks.ToArray());
        public static UniTask<int> WhenAny(params UniTask[] tasks)
        {
            var p = new UniTaskPromise<int>();
            for (int i = 0; i < tasks.Length; i++)
            {
                int k = i; var aw = tasks[i].GetAwaiter();
                aw.OnCompleted(() => { try { aw.GetResult(); p.TrySetResult(k); } catch (Exception e) { p.TrySetException(e); } });
            }
            return new UniTask<int>(p);
        }
        public static UniTask<(int winArgumentIndex, T result)> WhenAny<T>(params UniTask<T>[] tasks)
        {
            var p = new UniTaskPromise<(int, T)>();
            for (int i = 0; i < tasks.Length; i++)
            {
                int k = i; var aw = tasks[i].GetAwaiter();
                aw.OnCompleted(() => { try { p.TrySetResult((k, aw.GetResult())); } catch (Exception e) { p.TrySetException(e); } });
            }
            return new UniTask<(int, T)>(p);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly UniTaskPromise<T> promise;
        readonly T result;
        public UniTask(T value) { promise = null; result = value; }
        internal UniTask(UniTaskPromise<T> p) { promise = p; result = default; }
        public UniTaskStatus Status => promise?.Status ?? UniTaskStatus.Succeeded;
        public Awaiter GetAwaiter() => new Awaiter(this);
        public void Forget() { var aw = GetAwaiter(); aw.OnCompleted(() => { try { aw.GetResult(); } catch (Exception e) { UniTaskExtensions.Report(e); } }); }
        public UniTask AsUniTask()
        {
            if (promise == null) return UniTask.CompletedTask;
            var src = promise; var p = new UniTaskPromise<AsyncUnit>();
            src.OnCompleted(() => { try { src.GetResult(); p.TrySetResult(default); } catch (Exception e) { p.TrySetException(e); } });
            return new UniTask(p);
        }
        public static implicit operator UniTask(UniTask<T> t) => t.AsUniTask();
        public UniTask<(bool IsCanceled, T Result)> SuppressCancellationThrow()
        {
            var src = this;
            if (promise == null) return UniTask.FromResult((false, result));
            var p = new UniTaskPromise<(bool, T)>();
            src.promise.OnCompleted(() => { try { p.TrySetResult((false, src.promise.GetResult())); } catch (OperationCanceledException) { p.TrySetResult((true, default)); } catch (Exception e) { p.TrySetException(e); } });
            return new UniTask<(bool, T)>(p);
        }
        public override string ToString() => promise == null ? result?.ToString() : "(" + Status + ")";

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> task;
            public Awaiter(in UniTask<T> t) { task = t; }
            public bool IsCompleted => task.Status != UniTaskStatus.Pending;
            public T GetResult() => task.promise == null ? task.result : task.promise.GetResult();
            public void OnCompleted(Action continuation) { if (task.promise == null) continuation(); else task.promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    public class UniTaskCompletionSource
    {
        readonly UniTaskPromise<AsyncUnit> p = new UniTaskPromise<AsyncUnit>();
        public UniTask Task => new UniTask(p);
        public bool TrySetResult() => p.TrySetResult(default);
        public bool TrySetException(Exception ex) => p.TrySetException(ex);
        public bool TrySetCanceled(CancellationToken token = default) => p.TrySetCanceled(token);
        public UniTaskStatus UnsafeGetStatus() => p.Status;
    }
    public class UniTaskCompletionSource<T>
    {
        readonly UniTaskPromise<T> p = new UniTaskPromise<T>();
        public UniTask<T> Task => new UniTask<T>(p);
        public bool TrySetResult(T value) => p.TrySetResult(value);
        public bool TrySetException(Exception ex) => p.TrySetException(ex);
        public bool TrySetCanceled(CancellationToken token = default) => p.TrySetCanceled(token);
        public UniTaskStatus UnsafeGetStatus() => p.Status;
    }
    /// <summary>
    /// Create returns a new source on every call with no pooling; the real type takes instances
    /// from a pool and returns them to it once the task's result is read.
    /// </summary>
    public class AutoResetUniTaskCompletionSource : UniTaskCompletionSource { public static AutoResetUniTaskCompletionSource Create() => new AutoResetUniTaskCompletionSource(); }
    public class AutoResetUniTaskCompletionSource<T> : UniTaskCompletionSource<T> { public static AutoResetUniTaskCompletionSource<T> Create() => new AutoResetUniTaskCompletionSource<T>(); }

    public static partial class UniTaskExtensions
    {
        internal static bool IsCancel(Exception e) => e is OperationCanceledException;
        internal static void Report(Exception e) { if (!IsCancel(e)) UnityEngine.Debug.LogException(e); }

        /// <summary>
        /// handleExceptionOnMainThread is ignored, so the handler runs on whatever thread completes
        /// the task; the real extension switches to the main thread before calling the handler when
        /// this flag is true.
        /// </summary>
        public static void Forget(this UniTask task, Action<Exception> handler, bool handleExceptionOnMainThread = true)
        {
            var aw = task.GetAwaiter();
            aw.OnCompleted(() => { try { aw.GetResult(); } catch (Exception e) { handler?.Invoke(e); } });
        }
        public static UniTask AsUniTask<T>(this UniTask<T> task) => task.AsUniTask();

        // Task / ValueTask interop
        public static UniTask AsUniTask(this Task task, bool useCurrentSynchronizationContext = true) => AsUniTask(task.ContinueWith(_ => { _.GetAwaiter().GetResult(); return default(AsyncUnit); }, TaskContinuationOptions.ExecuteSynchronously), useCurrentSynchronizationContext).AsUniTask();
        public static UniTask<T> AsUniTask<T>(this Task<T> task, bool useCurrentSynchronizationContext = true)
        {
            if (task.IsCompleted) return task.Status == TaskStatus.RanToCompletion ? UniTask.FromResult(task.Result) : task.IsCanceled ? UniTask.FromCanceled<T>() : UniTask.FromException<T>(task.Exception.InnerException ?? task.Exception);
            var p = new UniTaskPromise<T>();
            var ctx = useCurrentSynchronizationContext ? SynchronizationContext.Current : null;
            task.ContinueWith(t =>
            {
                Action set = () => { if (t.IsCanceled) p.TrySetCanceled(); else if (t.IsFaulted) p.TrySetException(t.Exception.InnerException ?? t.Exception); else p.TrySetResult(t.Result); };
                if (ctx != null) ctx.Post(_ => set(), null); else set();
            }, TaskContinuationOptions.ExecuteSynchronously);
            return new UniTask<T>(p);
        }
        public static UniTask AsUniTask(this ValueTask task) => task.IsCompletedSuccessfully ? UniTask.CompletedTask : task.AsTask().AsUniTask();
        public static UniTask<T> AsUniTask<T>(this ValueTask<T> task) => task.IsCompletedSuccessfully ? UniTask.FromResult(task.Result) : task.AsTask().AsUniTask();
        public static UniTask ToUniTask(this Task task, bool useCurrentSynchronizationContext = true) => task.AsUniTask(useCurrentSynchronizationContext);
        public static UniTask<T> ToUniTask<T>(this Task<T> task, bool useCurrentSynchronizationContext = true) => task.AsUniTask(useCurrentSynchronizationContext);
        public static Task AsTask(this UniTask task)
        {
            var tcs = new TaskCompletionSource<bool>(); var aw = task.GetAwaiter();
            aw.OnCompleted(() => { try { aw.GetResult(); tcs.TrySetResult(true); } catch (OperationCanceledException) { tcs.TrySetCanceled(); } catch (Exception e) { tcs.TrySetException(e); } });
            return tcs.Task;
        }
        public static Task<T> AsTask<T>(this UniTask<T> task)
        {
            var tcs = new TaskCompletionSource<T>(); var aw = task.GetAwaiter();
            aw.OnCompleted(() => { try { tcs.TrySetResult(aw.GetResult()); } catch (OperationCanceledException) { tcs.TrySetCanceled(); } catch (Exception e) { tcs.TrySetException(e); } });
            return tcs.Task;
        }

        // cancellation
        public static UniTask AttachExternalCancellation(this UniTask task, CancellationToken token)
        {
            if (!token.CanBeCanceled || task.Status != UniTaskStatus.Pending) return task;
            if (token.IsCancellationRequested) return UniTask.FromCanceled(token);
            var p = new UniTaskPromise<AsyncUnit>(); var aw = task.GetAwaiter();
            var reg = token.Register(() => p.TrySetCanceled(token));
            aw.OnCompleted(() => { reg.Dispose(); try { aw.GetResult(); p.TrySetResult(default); } catch (Exception e) { p.TrySetException(e); } });
            return new UniTask(p);
        }
        public static UniTask<T> AttachExternalCancellation<T>(this UniTask<T> task, CancellationToken token)
        {
            if (!token.CanBeCanceled || task.Status != UniTaskStatus.Pending) return task;
            if (token.IsCancellationRequested) return UniTask.FromCanceled<T>(token);
            var p = new UniTaskPromise<T>(); var aw = task.GetAwaiter();
            var reg = token.Register(() => p.TrySetCanceled(token));
            aw.OnCompleted(() => { reg.Dispose(); try { p.TrySetResult(aw.GetResult()); } catch (Exception e) { p.TrySetException(e); } });
            return new UniTask<T>(p);
        }
        public static UniTask WithCancellation(this UniTask task, CancellationToken token) => task.AttachExternalCancellation(token);
        public static UniTask<T> WithCancellation<T>(this UniTask<T> task, CancellationToken token) => task.AttachExternalCancellation(token);
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    internal sealed class StateMachineRunner<TSM> where TSM : IAsyncStateMachine
    {
        public TSM machine;
        public readonly Action MoveNext;
        public StateMachineRunner() { MoveNext = () => machine.MoveNext(); }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        UniTaskPromise<AsyncUnit> promise;
        object runner;
        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { promise = new UniTaskPromise<AsyncUnit>() };
        public UniTask Task => new UniTask(promise);
        public void Start<TSM>(ref TSM sm) where TSM : IAsyncStateMachine => sm.MoveNext();
        public void SetStateMachine(IAsyncStateMachine sm) { }
        public void SetResult() => promise.TrySetResult(default);
        public void SetException(Exception e) => promise.TrySetException(e);
        public void AwaitOnCompleted<TA, TSM>(ref TA awaiter, ref TSM sm) where TA : INotifyCompletion where TSM : IAsyncStateMachine => awaiter.OnCompleted(Builders.Runner(ref runner, ref sm));
        public void AwaitUnsafeOnCompleted<TA, TSM>(ref TA awaiter, ref TSM sm) where TA : ICriticalNotifyCompletion where TSM : IAsyncStateMachine => awaiter.UnsafeOnCompleted(Builders.Runner(ref runner, ref sm));
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        UniTaskPromise<T> promise;
        object runner;
        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { promise = new UniTaskPromise<T>() };
        public UniTask<T> Task => new UniTask<T>(promise);
        public void Start<TSM>(ref TSM sm) where TSM : IAsyncStateMachine => sm.MoveNext();
        public void SetStateMachine(IAsyncStateMachine sm) { }
        public void SetResult(T value) => promise.TrySetResult(value);
        public void SetException(Exception e) => promise.TrySetException(e);
        public void AwaitOnCompleted<TA, TSM>(ref TA awaiter, ref TSM sm) where TA : INotifyCompletion where TSM : IAsyncStateMachine => awaiter.OnCompleted(Builders.Runner(ref runner, ref sm));
        public void AwaitUnsafeOnCompleted<TA, TSM>(ref TA awaiter, ref TSM sm) where TA : ICriticalNotifyCompletion where TSM : IAsyncStateMachine => awaiter.UnsafeOnCompleted(Builders.Runner(ref runner, ref sm));
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        object runner;
        public static AsyncUniTaskVoidMethodBuilder Create() => default;
        public UniTaskVoid Task => default;
        public void Start<TSM>(ref TSM sm) where TSM : IAsyncStateMachine => sm.MoveNext();
        public void SetStateMachine(IAsyncStateMachine sm) { }
        public void SetResult() { }
        public void SetException(Exception e) => UniTaskExtensions.Report(e);
        public void AwaitOnCompleted<TA, TSM>(ref TA awaiter, ref TSM sm) where TA : INotifyCompletion where TSM : IAsyncStateMachine => awaiter.OnCompleted(Builders.Runner(ref runner, ref sm));
        public void AwaitUnsafeOnCompleted<TA, TSM>(ref TA awaiter, ref TSM sm) where TA : ICriticalNotifyCompletion where TSM : IAsyncStateMachine => awaiter.UnsafeOnCompleted(Builders.Runner(ref runner, ref sm));
    }

    internal static class Builders
    {
        // Boxes the state machine once (the builder's runner field is set first so the boxed copy shares it).
        public static Action Runner<TSM>(ref object runner, ref TSM sm) where TSM : IAsyncStateMachine
        {
            if (runner is StateMachineRunner<TSM> r) return r.MoveNext;
            r = new StateMachineRunner<TSM>();
            runner = r;
            r.machine = sm;
            return r.MoveNext;
        }
    }
}
