using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;

public static class EnumerableAsyncExtensions
{
    /// <summary>Runs the action on every item at once and waits for all of them.</summary>
    public static UniTask ParallelAsync<T>(this IEnumerable<T> items, Func<T, UniTask> action)
    {
        return UniTask.WhenAll((items ?? Enumerable.Empty<T>()).Select(action));
    }
}
