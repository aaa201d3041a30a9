// Stand-in for Firebase (Firebase, Firebase.Extensions, Firebase.DynamicLinks, Firebase.Messaging): the app check answers Available; no link or message ever arrives.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavilableMissing, UnavailablePermission, UnavailableUpdating, UnavailableUpdaterequired, UnavailableOther }
    public enum LogLevel { Verbose, Debug, Info, Warning, Error, Assert }

    public sealed class FirebaseApp
    {
        static FirebaseApp defaultInstance;
        public static FirebaseApp DefaultInstance => defaultInstance ??= new FirebaseApp();
        public static LogLevel LogLevel { get; set; } = LogLevel.Info;
        /// <summary>
        /// Resolves to Available at once without any check; on Android the Firebase SDK checks
        /// Google Play services and can report another status.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        // Runs the continuation on the engine loop: through the SynchronizationContext current at call time, else at the next frame's start.
        static Task Post<TTask>(TTask task, Action<TTask> continuation) where TTask : Task
        {
            var ctx = SynchronizationContext.Current;
            var done = new TaskCompletionSource<bool>();
            void Run()
            {
                try { continuation(task); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            }
            task.ContinueWith(_ =>
            {
                if (ctx != null) { ctx.Post(_ => Run(), null); return; }
                Action hook = null;
                hook = () => { UnityEngine.Engine.BeforeUpdate -= hook; Run(); };
                UnityEngine.Engine.BeforeUpdate += hook;
            }, TaskContinuationOptions.ExecuteSynchronously);
            return done.Task;
        }

        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) => Post(task, continuation);
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) => Post(task, continuation);
    }
}

namespace Firebase.DynamicLinks
{
    public sealed class ReceivedDynamicLink
    {
        public Uri Url { get; set; }
    }

    public sealed class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; set; }
    }

    public static class DynamicLinks
    {
        /// <summary>
        /// Handlers are discarded, so no link is ever delivered; Firebase raises this when the app
        /// is opened through a dynamic link.
        /// </summary>
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived { add { } remove { } }
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; set; }
    }

    public static class FirebaseMessaging
    {
        /// <summary>
        /// Both events drop their handlers, so no token or message ever arrives, unlike Firebase
        /// Messaging.
        /// </summary>
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived { add { } remove { } }
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived { add { } remove { } }
    }
}

namespace FIRLogging { }
