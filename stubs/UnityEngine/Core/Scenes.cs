// Stand-in for Unity (UnityEngine.SceneManagement): scenes are built by Engine.SceneBuilder; loading replaces the objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }
    public enum LocalPhysicsMode { None, Physics2D, Physics3D }
    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode; public LocalPhysicsMode localPhysicsMode;
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        SceneManager.Info I => SceneManager.InfoOf(m_Handle);
        public string name => I?.name;
        /// <summary>
        /// The path is always built from a fixed Assets/Scenes folder plus the name; Unity reports
        /// the scene's real asset path.
        /// </summary>
        public string path => I == null ? null : "Assets/Scenes/" + I.name + ".unity";
        public int buildIndex => I?.buildIndex ?? -1;
        public bool isLoaded => I != null && I.loaded;
        public bool isDirty => false;
        public bool IsValid() => I != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { int h = m_Handle; return GameObject.s_All.Where(g => g && g.transform.parent == null && g.m_SceneHandle == h).ToArray(); }
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        internal class Info { public int handle, buildIndex; public string name; public bool loaded; }
        internal const int DontDestroyHandle = -2;
        static readonly List<Info> s_Scenes = new List<Info>();
        static readonly Info s_Dont = new Info { handle = DontDestroyHandle, buildIndex = -1, name = "DontDestroyOnLoad", loaded = true };
        static int s_NextHandle = 1, s_Active, s_Building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static Info InfoOf(int h) => h == DontDestroyHandle ? s_Dont : s_Scenes.FirstOrDefault(s => s.handle == h);
        internal static int CurrentHandle => s_Building != 0 ? s_Building : s_Active;
        internal static void ResetState() { s_Scenes.Clear(); s_Active = 0; s_Building = 0; s_Pending.Clear(); }
        /// <summary>
        /// With an empty Engine.SceneNames list, every scene name is accepted; Unity rejects names
        /// that are not in the build settings.
        /// </summary>
        internal static bool CanLoad(string name) => Engine.SceneNames.Count == 0 || Engine.SceneNames.Contains(name);

        public static int sceneCount => s_Scenes.Count;
        public static int loadedSceneCount => s_Scenes.Count(s => s.loaded);
        public static int sceneCountInBuildSettings => Engine.SceneNames.Count;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene(); s_Active = scene.handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes[index].handle);
        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.FirstOrDefault(s => s.name == name || s.name == System.IO.Path.GetFileNameWithoutExtension(name ?? ""))?.handle ?? 0);
        public static Scene GetSceneByBuildIndex(int index) => new Scene(s_Scenes.FirstOrDefault(s => s.buildIndex == index)?.handle ?? 0);
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go && scene.IsValid()) go.transform.root.gameObject.m_SceneHandle = scene.handle; }

        static string NameOf(int index)
        {
            if (index < 0 || index >= Engine.SceneNames.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded");
            return Engine.SceneNames[index];
        }

        class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public int readyFrame; }
        static readonly List<Pending> s_Pending = new List<Pending>();

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        /// <summary>
        /// This overload returns default, an invalid Scene, whereas Unity returns the Scene being
        /// loaded.
        /// </summary>
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters) { LoadScene(sceneName, parameters.loadSceneMode); return default; }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
            s_Pending.Add(new Pending { name = sceneName, mode = mode, readyFrame = Time.frameCount + 1 });
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) => LoadSceneAsync(sceneName, parameters.loadSceneMode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return null; }
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { name = sceneName, mode = mode, op = op, readyFrame = Time.frameCount + 2 });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        /// <summary>
        /// The options argument is dropped, so UnloadAllEmbeddedSceneObjects behaves the same as
        /// None, unlike in Unity.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var info = InfoOf(scene.handle);
            if (info == null || info.handle == DontDestroyHandle) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            // Objects are destroyed at once, and unloading the only loaded scene is allowed here;
            // Unity refuses to unload the last loaded scene and returns null.
            Unload(info);
            Engine.s_Later.Add((Time.frameCount + 1, op.Complete));
            return op;
        }

        static void Unload(Info info)
        {
            foreach (var g in GameObject.s_All.ToArray())
                if (g && g.transform.parent == null && g.m_SceneHandle == info.handle) g.DestroyNow();
            info.loaded = false;
            s_Scenes.Remove(info);
            sceneUnloaded?.Invoke(new Scene(info.handle));
            if (s_Active == info.handle)
            {
                var old = new Scene(info.handle);
                s_Active = s_Scenes.FirstOrDefault()?.handle ?? 0;
                if (s_Active != 0) activeSceneChanged?.Invoke(old, new Scene(s_Active));
            }
        }

        internal static void ProcessPending()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (p.op != null)
                {
                    if (p.op.progress < 0.9f) p.op.progress = 0.9f;
                    if (!p.op.allowSceneActivation || Time.frameCount < p.readyFrame) continue;
                }
                else if (Time.frameCount < p.readyFrame) continue;
                s_Pending.Remove(p);
                DoLoad(p.name, p.mode);
                p.op?.Complete();
            }
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in GameObject.s_All.ToArray())
                    if (g && g.transform.parent == null && !g.m_DontDestroy) g.DestroyNow();
                foreach (var s in s_Scenes.ToArray()) { s.loaded = false; s_Scenes.Remove(s); sceneUnloaded?.Invoke(new Scene(s.handle)); }
            }
            var info = new Info { handle = s_NextHandle++, name = name, buildIndex = Engine.SceneNames.IndexOf(name) };
            s_Scenes.Add(info);
            if (mode == LoadSceneMode.Single || s_Active == 0) { s_Active = info.handle; Time.s_LevelLoad = Time.s_Time; }
            Console.WriteLine("[scene] " + name);
            int prevBuilding = s_Building;
            s_Building = info.handle;
            GameObject.s_Building++;
            try { Engine.SceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = prevBuilding; GameObject.s_Building--; }
            foreach (var g in new Scene(info.handle).GetRootGameObjects()) g.RefreshActive();
            info.loaded = true;
            var scene = new Scene(info.handle);
            sceneLoaded?.Invoke(scene, mode);
            if (mode == LoadSceneMode.Single && old != scene) activeSceneChanged?.Invoke(old, scene);
        }
    }
}
