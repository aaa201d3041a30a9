// Stand-in for Unity: not a Unity API. The engine's own frame loop, which the host (host/) and the
// tests drive in place of the Unity player. The package stand-ins (UniTask, DOTween) hook into it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Seconds of game time that one frame advances (Time.deltaTime), so runs repeat.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Called at the start of each frame, before the components' Update (package loops hook here).</summary>
        public static event Action BeforeUpdate;

        /// <summary>Called at the end of each frame, after LateUpdate and the coroutines.</summary>
        public static event Action AfterUpdate;

        /// <summary>Builds the named scene's root objects; set by the host or a test.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Gives a prefab that Resources.Load asks for by name its components (unset: a blank placeholder); set by the host or a test.</summary>
        public static Action<string, GameObject> PrefabBuilder;

        /// <summary>A new prefab asset (in no scene, never active itself), as a scene's prefab reference or a bundle's asset; set up by the host.</summary>
        public static GameObject NewAsset(string name) { var go = new GameObject(name, false); go.ReplaceTransform(new RectTransform()); return go; }

        /// <summary>Runs frames of the loop on the calling thread.</summary>
        public static void Step(int frames = 1)
        {
            InstallContext();
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Installs the loop's SynchronizationContext on the calling thread (Step and Reset do it).</summary>
        public static void InstallContext()
        {
            if (!(SynchronizationContext.Current is LoopContext)) SynchronizationContext.SetSynchronizationContext(s_Context);
            s_LoopThread = Thread.CurrentThread;
        }

        /// <summary>Runs frames until done() is true (checked before each frame); false if maxFrames ran out.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step();
                Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>Destroys all objects, clears the loop and points Application's folders under dataFolder.</summary>
        public static void Reset(string dataFolder)
        {
            foreach (var go in GameObject.s_All.ToArray()) if (go && go.transform.parent == null) go.DestroyNow();
            foreach (var go in GameObject.s_All.ToArray()) go.m_Destroyed = true;
            GameObject.s_All.Clear();
            foreach (var so in ScriptableObject.s_Live.ToArray()) so.m_Destroyed = true;
            ScriptableObject.s_Live.Clear();
            s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Later.Clear();
            lock (s_Posted) s_Posted.Clear();
            Time.Reset();
            Input.ResetMouse();
            QuitRequested = false; Microphone.Present = false;
            InstallContext();
            Application.SetFolders(dataFolder);
            PlayerPrefs.Unload();
            UnityEngine.SceneManagement.SceneManager.ResetState();
            Resources.ClearCache();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script, as when the player is backgrounded.</summary>
        public static void SetPaused(bool paused) { foreach (var b in s_Behaviours.ToArray()) if (b) Messages.Call(b, "OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationFocus(focus) to every live script and raises Application.focusChanged.</summary>
        public static void SetFocus(bool focus) { foreach (var b in s_Behaviours.ToArray()) if (b) Messages.Call(b, "OnApplicationFocus", focus); Application.RaiseFocus(focus); }

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal class InvokeEntry { public MonoBehaviour target; public string method; public float at, rate; }
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly Queue<(SendOrPostCallback, object)> s_Posted = new Queue<(SendOrPostCallback, object)>();
        static readonly LoopContext s_Context = new LoopContext();
        static Thread s_LoopThread;
        internal static readonly List<(int frame, Action action)> s_Later = new List<(int, Action)>();

        /// <summary>The scenes in build order (Build Settings); empty means any name loads.</summary>
        public static readonly List<string> SceneNames = new List<string>();

        /// <summary>Folder that Resources.Load reads (default: Resources next to the running assembly).</summary>
        public static string ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ScheduleDestroy(Object o, float t) => s_Destroys.Add((o, Time.time + Math.Max(0, t)));
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            s_Invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.time + Math.Max(0, time), rate = rate });

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { lock (s_Posted) s_Posted.Enqueue((d, state)); }
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == s_LoopThread) d(state);
                else { using (var ev = new ManualResetEventSlim()) { Post(_ => { try { d(state); } finally { ev.Set(); } }, null); ev.Wait(); } }
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        /// <summary>Requests sent on the network and not yet answered (UnityWebRequest counts them).</summary>
        internal static int s_NetPending;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        static double s_LastFrame;

        static void Frame()
        {
            // While a request is on the network a frame lasts its real time, as on a player running in real
            // time, so the game's clock doesn't run ahead of the answer.
            while (Volatile.Read(ref s_NetPending) > 0 && s_Clock.Elapsed.TotalSeconds - s_LastFrame < FrameStep) Thread.Sleep(1);
            s_LastFrame = s_Clock.Elapsed.TotalSeconds;
            Time.s_Delta = FrameStep * Time.timeScale; Time.s_UnscaledDelta = FrameStep;
            Time.s_Time += Time.s_Delta; Time.s_Unscaled += FrameStep; Time.s_Fixed = Time.s_Time;
            Time.s_Frame++;
            RunPosted();
            foreach (var l in s_Later.ToArray()) if (l.frame <= Time.s_Frame) { s_Later.Remove(l); Safe(l.action); }
            UnityEngine.SceneManagement.SceneManager.ProcessPending();
            if (BeforeUpdate != null) Safe(BeforeUpdate);
            // Start
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Messages.Call(b, "Start"); }
            CallAll("FixedUpdate");
            ResumeCoroutines(1);
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(0);
            CallAll("LateUpdate");
            if (AfterUpdate != null) Safe(AfterUpdate);
            ResumeCoroutines(2);
            RunDestroys();
            PlayerPrefs.SaveIfDirty();
        }

        static void CallAll(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || !b.isActiveAndEnabled) continue;
                var m = Messages.Find(b.GetType(), message);
                if (m != null) Messages.Invoke(b, m, null);
            }
        }

        static void ResumeCoroutines(int phase)
        {
            foreach (var c in s_Coroutines.ToArray())
                if (c.Ready(phase)) c.Advance();
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (Time.time < e.at - 1e-5f || !s_Invokes.Contains(e)) continue;
                if (!e.target) { s_Invokes.Remove(e); continue; }
                if (e.rate > 0) e.at += Math.Max(e.rate, 1e-4f); else s_Invokes.Remove(e);
                var m = Messages.Find(e.target.GetType(), e.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                else Messages.Invoke(e.target, m, null);
            }
        }

        static void RunDestroys()
        {
            var due = s_Destroys.Where(d => Time.time >= d.at - 1e-5f).ToList();
            s_Destroys.RemoveAll(d => Time.time >= d.at - 1e-5f);
            foreach (var d in due) if (d.obj) d.obj.DestroyNow();
        }

        internal static void RunPosted()
        {
            int n; lock (s_Posted) n = s_Posted.Count;
            for (; n > 0; n--)
            {
                (SendOrPostCallback cb, object st) item;
                lock (s_Posted) { if (s_Posted.Count == 0) return; item = s_Posted.Dequeue(); }
                try { item.cb(item.st); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
