using System;
using System.IO;
using System.Reflection;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Support
{
    /// <summary>
    /// One test's world: the engine stand-in reset into a fresh data folder, the app's hosts pointed
    /// at the stand-in server (started once for the run), and helpers to build objects as a scene
    /// would and to run frames until the job is done.
    /// </summary>
    public sealed class World : IDisposable
    {
        static Server.AppServer s_server;
        static string s_url;

        public static Server.AppServer Server
        {
            get
            {
                if (s_server == null) { s_server = new Server.AppServer(); s_url = s_server.Start(); }
                return s_server;
            }
        }

        public readonly string DataFolder;

        /// <summary>The exceptions the app logged during the test.</summary>
        public readonly System.Collections.Generic.List<string> Faults = new System.Collections.Generic.List<string>();

        public World(bool online = true)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Engine.Reset(DataFolder);
            Engine.SceneBuilder = null;
            UnityWebRequest.ServerOverride = online && Server != null ? s_url : null;
            Application.logMessageReceived += Logged;
        }

        void Logged(string message, string stack, LogType type)
        {
            if (type == LogType.Exception) Faults.Add(message + "\n" + stack);
        }

        /// <summary>
        /// The app from its start, as `dotnet run --project host` runs it: the host's scene, prefab and bundle
        /// builders, user's login saved as the app saves it (none: no login), the splash run until scene has
        /// loaded, then a few frames of that scene's Start.
        /// </summary>
        public void Start(string scene, Server.ServerUser user = null)
        {
            // A fresh start of the app: the theme singleton is created once per process.
            ThemeController.Instance = (ThemeController)Activator.CreateInstance(typeof(ThemeController), true);
            if (user != null) Host.Start.SaveLogin(Server.State, user, DataFolder);
            Assert.True(Host.Start.Run(DataFolder, s_url, "SplashScene", scene, 3000), $"the start did not reach {scene}");
            if (scene == IxtaNix.DEFINE.SCENE_HOME)
            {
                // A child taps once the home has loaded: its loading view gone, the profile read.
                var loading = (GameObject)Get(Find<IxtaNix.HomeUIManager>(), "_panelLoading");
                RunUntil(() => !loading.activeSelf && APIRequest.instance.profileUser != null, 900, "loading the home");
            }
            Frames(30);
        }

        /// <summary>Runs frames until the named scene is the active one, as the app's own handler loads it.</summary>
        public static void Reach(string scene, int maxFrames = 3000) =>
            RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene, maxFrames, "loading " + scene);

        /// <summary>The scene's (or a kept object's) T, shown or hidden, as the host built it.</summary>
        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

        /// <summary>A new active object holding a T, as a scene's object would.</summary>
        public T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

        /// <summary>A child object of parent holding a T.</summary>
        public static T Child<T>(Component parent, string name = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        /// <summary>Fills c's unset serialized fields as the scene loader does (host/SceneBuilder.Fill); returns c.</summary>
        public static T Fill<T>(T c) where T : Component { Host.SceneBuilder.Fill(c, c.transform); return c; }

        /// <summary>A prefab: an object holding a filled T, as Resources or a serialized reference holds it.</summary>
        public static GameObject Prefab<T>() where T : Component => Fill(new GameObject(typeof(T).Name, typeof(RectTransform)).AddComponent<T>()).gameObject;

        /// <summary>A screen's component as its scene holds it: built inactive, filled, then set() sets the references the test chooses, then opened.</summary>
        public static T Screen<T>(Action<T> set = null, bool open = true, Transform parent = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent);
            var c = go.AddComponent<T>();
            Fill(c);
            set?.Invoke(c);
            if (open) go.SetActive(true);
            return c;
        }

        /// <summary>Every scene's three event hubs and the managers the splash scene leaves alive, filled as the scene loader fills them, logging on.</summary>
        public (APIRequest api, DataManager dm) Splash()
        {
            Fill(Add<EventDispatcher>()); Fill(Add<IxtaNix.EventDispatcher>()); Fill(Add<MATH_JALNENIX.EventDispatcher>());
            var go = new GameObject("Managers");
            Fill(go.AddComponent<AppConfig>()).mLogConfig = ElogConfig.LOG_ON;
            var dm = Fill(go.AddComponent<DataManager>());
            var api = Fill(go.AddComponent<APIRequest>());
            foreach (var t in new[] { typeof(UsingFirebaseAnalytic), typeof(UsingFirebaseAuth), typeof(SoundManager), typeof(CasePushNotificationCtrls) })
                Host.SceneBuilder.Fill(go.AddComponent(t), go.transform);
            Frames();
            return (api, dm);
        }

        /// <summary>The server's user of that name, made if new.</summary>
        public static Server.ServerUser User(string name, string password = "secret1")
        {
            var s = Server.State;
            return s.UserByName(name) ?? s.CreateUser(name, password, "09" + Math.Abs(name.GetHashCode() % 100000000).ToString("D8"));
        }

        /// <summary>u signed in on this device as the splash signs in: a token of u's validated.</summary>
        public static Server.ServerUser SignIn(APIRequest api, Server.ServerUser u)
        {
            Assert.True(Await(api.ValidateToken(u.Id, Server.State.IssueToken(u)), "validating the token"));
            return u;
        }

        public static T Await<T>(UniTask<T> task, string what)
        {
            RunUntil(() => task.Status != UniTaskStatus.Pending, 3000, what);
            return task.GetAwaiter().GetResult();
        }

        /// <summary>A new active child object of parent holding the given components.</summary>
        public static GameObject Under(Transform parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            foreach (var c in components) go.AddComponent(c);
            return go;
        }

        /// <summary>Sets a serialized (possibly private or inherited) field, as the scene file would.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return target; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Reads a field, private or not.</summary>
        public static object Get(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Calls a method, private or not.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        public static void Frames(int n = 1) => Engine.Step(n);

        /// <summary>Runs frames until done() holds; fails the test if it never does.</summary>
        public static void RunUntil(Func<bool> done, int maxFrames = 3000, string what = "the job")
        {
            Assert.True(Engine.RunUntil(done, maxFrames), $"{what} did not finish within {maxFrames} frames");
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Logged;
            Engine.SceneBuilder = null;
            Engine.PrefabBuilder = null;
            AssetBundle.AssetBuilder = null;
            Engine.Reset(DataFolder);
            UnityWebRequest.ServerOverride = null;
            try { Directory.Delete(DataFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
