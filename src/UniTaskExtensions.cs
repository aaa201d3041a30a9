using Cysharp.Threading.Tasks;
using UnityEngine;

public static class UniTaskExtensions {
    /// <summary>
    /// Fire-and-forget: the result is dropped and the caller cannot await completion.
    /// </summary>
    public static void RunTaskHandlingError<T>(this UniTask<T> task) {
        task.RunTaskHandlingErrorAsync().Forget();
    }

    /// <summary>
    /// On failure the error is logged and the default value of T is returned; the work is not
    /// retried.
    /// </summary>
    public static async UniTask<T> RunTaskHandlingErrorAsync<T>(this UniTask<T> task) {
        try {
            return await task;
        } catch (System.Exception e) {
            Debug.Log(e.Message);
            return default(T);
        }
    }
}
