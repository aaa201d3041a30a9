// Stand-in for Unity (Unity.Jobs, Unity.Burst, Unity.Collections, UnityEngine.Jobs): jobs run synchronously when scheduled; NativeArray is a shared managed buffer.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent, AudioKernel }
    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }
    public struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        sealed class Box { public T[] a; }
        Box m_B;
        /// <summary>
        /// The options argument is ignored: the buffer is always zeroed, whereas Unity leaves the
        /// memory uninitialized when UninitializedMemory is passed.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (allocator <= Allocator.None) throw new ArgumentException("Allocator must be Temp, TempJob or Persistent", nameof(allocator));
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length), "Length must be >= 0");
            m_B = new Box { a = new T[length] };
        }
        public NativeArray(T[] array, Allocator allocator) : this(array?.Length ?? throw new ArgumentNullException(nameof(array)), allocator) { Array.Copy(array, m_B.a, array.Length); }
        public NativeArray(NativeArray<T> array, Allocator allocator) : this(array.Length, allocator) { Array.Copy(array.Arr, m_B.a, array.Length); }
        T[] Arr { get { if (m_B == null) return new T[0]; if (m_B.a == null) throw new ObjectDisposedException("The NativeArray has been deallocated"); return m_B.a; } }
        public bool IsCreated => m_B != null && m_B.a != null;
        public int Length => Arr.Length;
        public T this[int i] { get => Arr[i]; set => Arr[i] = value; }
        public void Dispose() { if (m_B == null) throw new InvalidOperationException("The NativeArray can not be Disposed because it was not allocated with a valid allocator."); if (m_B.a == null) throw new ObjectDisposedException("The NativeArray has been deallocated"); m_B.a = null; }
        public T[] ToArray() => (T[])Arr.Clone();
        public void CopyFrom(T[] array) { if (array.Length != Length) throw new ArgumentException("source and destination length must be the same"); Array.Copy(array, Arr, array.Length); }
        public void CopyFrom(NativeArray<T> array) => CopyFrom(array.Arr);
        public void CopyTo(T[] array) { if (array.Length != Length) throw new ArgumentException("source and destination length must be the same"); Array.Copy(Arr, array, array.Length); }
        public void CopyTo(NativeArray<T> array) => CopyTo(array.Arr);
        public static void Copy(NativeArray<T> src, NativeArray<T> dst) => dst.CopyFrom(src);
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Arr).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public bool Equals(NativeArray<T> o) => ReferenceEquals(m_B, o.m_B);
        public override bool Equals(object o) => o is NativeArray<T> n && Equals(n);
        public override int GetHashCode() => m_B == null ? 0 : m_B.GetHashCode();
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class WriteOnlyAttribute : Attribute { }
    /// <summary>
    /// This attribute has no effect in this stub, unlike Unity, where a NativeArray field marked
    /// with it is disposed when the job completes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class DeallocateOnJobCompletionAttribute : Attribute { }
}
namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Assembly)]
    public class BurstCompileAttribute : Attribute { public BurstCompileAttribute() { } public bool CompileSynchronously { get; set; } public bool Debug { get; set; } }
}
namespace Unity.Jobs
{
    public interface IJob { void Execute(); }
    public interface IJobParallelFor { void Execute(int index); }
    public struct JobHandle
    {
        /// <summary>
        /// Always true, because every Schedule call here has already run the job; in Unity a
        /// scheduled job runs on worker threads, and Complete blocks until it finishes.
        /// </summary>
        public bool IsCompleted => true;
        public void Complete() { }
        public static void CompleteAll(ref JobHandle a, ref JobHandle b) { }
        public static void ScheduleBatchedJobs() { }
        /// <summary>
        /// Returns a default handle without tracking the inputs, since every scheduled job has
        /// already finished.
        /// </summary>
        public static JobHandle CombineDependencies(JobHandle a, JobHandle b) => default;
        public static JobHandle CombineDependencies(JobHandle a, JobHandle b, JobHandle c) => default;
    }
    public static class IJobExtensions
    {
        /// <summary>
        /// Runs Execute at once on the calling thread and ignores dependsOn, unlike Unity, which
        /// queues the job to run on worker threads after its dependency.
        /// </summary>
        public static JobHandle Schedule<T>(this T job, JobHandle dependsOn = default) where T : struct, IJob { job.Execute(); return default; }
        public static void Run<T>(this T job) where T : struct, IJob => job.Execute();
    }
    public static class IJobParallelForExtensions
    {
        /// <summary>
        /// Calls Execute for indices 0 to arrayLength - 1 in order on the calling thread, and
        /// ignores innerloopBatchCount and dependsOn, unlike Unity, which splits the range into
        /// batches across worker threads.
        /// </summary>
        public static JobHandle Schedule<T>(this T job, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor { for (int i = 0; i < arrayLength; i++) job.Execute(i); return default; }
        public static void Run<T>(this T job, int arrayLength) where T : struct, IJobParallelFor { for (int i = 0; i < arrayLength; i++) job.Execute(i); }
    }
}
namespace UnityEngine.Jobs
{
    public struct TransformAccess
    {
        readonly Transform t; internal TransformAccess(Transform t) { this.t = t; }
        public bool isValid => t != null;
        public Vector3 position { get => t.position; set => t.position = value; }
        public Quaternion rotation { get => t.rotation; set => t.rotation = value; }
        public Vector3 localPosition { get => t.localPosition; set => t.localPosition = value; }
        public Quaternion localRotation { get => t.localRotation; set => t.localRotation = value; }
        public Vector3 localScale { get => t.localScale; set => t.localScale = value; }
    }
    public struct TransformAccessArray : IDisposable
    {
        List<Transform> m_T;
        public TransformAccessArray(Transform[] transforms, int desiredJobCount = -1) { m_T = new List<Transform>(transforms ?? new Transform[0]); }
        public TransformAccessArray(int capacity, int desiredJobCount = -1) { m_T = new List<Transform>(capacity); }
        public bool isCreated => m_T != null;
        public int length => m_T?.Count ?? 0;
        public int capacity { get => m_T?.Capacity ?? 0; set => m_T.Capacity = value; }
        public Transform this[int i] { get => m_T[i]; set => m_T[i] = value; }
        public void Add(Transform t) => m_T.Add(t);
        public void RemoveAtSwapBack(int i) { m_T[i] = m_T[m_T.Count - 1]; m_T.RemoveAt(m_T.Count - 1); }
        public void SetTransforms(Transform[] t) { m_T.Clear(); m_T.AddRange(t); }
        public void Dispose() { if (m_T == null) throw new InvalidOperationException("TransformAccessArray is not created"); m_T = null; }
    }
    public interface IJobParallelForTransform { void Execute(int index, TransformAccess transform); }
    public static class IJobParallelForTransformExtensions
    {
        public static Unity.Jobs.JobHandle Schedule<T>(this T job, TransformAccessArray transforms, Unity.Jobs.JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        { for (int i = 0; i < transforms.length; i++) if (transforms[i] != null) job.Execute(i, new TransformAccess(transforms[i])); return default; }
        public static void RunReadOnly<T>(this T job, TransformAccessArray transforms) where T : struct, IJobParallelForTransform => Schedule(job, transforms);
    }
}
