// Stand-in for Unity (UnityEngine): AssetBundle (a bundle here is a folder or a zip of files; any other existing file gives placeholder assets), its requests, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        /// <summary>Not Unity API: lets the host or a test build an asset (e.g. a prefab) asked of a bundle; null falls back to the built-in loading.</summary>
        public static Func<AssetBundle, string, Type, Object> AssetBuilder;
        static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);
        string m_Key; string m_Dir; byte[] m_Zip; Dictionary<string, string> m_Entries; // lower-case asset name -> entry
        AssetBundle() { }
        public string sourcePath { get; private set; } = "";
        public bool isStreamedSceneAssetBundle => m_Entries != null && m_Entries.Keys.Any(k => k.EndsWith(".unity"));

        static AssetBundle Open(string key, string path, byte[] bytes)
        {
            if (s_Loaded.TryGetValue(key, out var prev) && prev)
            { Debug.LogError("The AssetBundle '" + key + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            var b = new AssetBundle { m_Key = key, sourcePath = path ?? "", name = Path.GetFileName(path ?? "memory") };
            try
            {
                if (path != null && Directory.Exists(path))
                {
                    b.m_Dir = path; b.m_Entries = new Dictionary<string, string>();
                    foreach (var f in Directory.GetFiles(path, "*", SearchOption.AllDirectories)) { var rel = Path.GetRelativePath(path, f).Replace('\\', '/'); if (!rel.EndsWith(".meta")) b.m_Entries[rel.ToLowerInvariant()] = rel; }
                }
                else
                {
                    bytes ??= File.ReadAllBytes(path);
                    if (bytes.Length > 4 && bytes[0] == 'P' && bytes[1] == 'K')
                    {
                        b.m_Zip = bytes; b.m_Entries = new Dictionary<string, string>();
                        using (var z = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read)) foreach (var e in z.Entries) if (e.Name.Length > 0) b.m_Entries[e.FullName.Replace('\\', '/').ToLowerInvariant()] = e.FullName;
                    }
                }
            }
            catch (Exception e) { Debug.LogError("Failed to read AssetBundle " + key + ": " + e.Message); return null; }
            s_Loaded[key] = b; return b;
        }
        public static AssetBundle LoadFromFile(string path) => LoadFromFile(path, 0, 0);
        public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path, crc, 0);
        /// <summary>
        /// Both crc and offset are ignored, so no checksum is verified and reading always starts at
        /// the beginning of the file or folder, unlike Unity, which checks the CRC and reads the
        /// bundle from the given byte offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (string.IsNullOrEmpty(path) || !(File.Exists(path) || Directory.Exists(path))) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return Open(Path.GetFullPath(path), path, null);
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => LoadFromFileAsync(path, 0, 0);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => LoadFromFileAsync(path, crc, 0);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) => new AssetBundleCreateRequest(() => LoadFromFile(path, crc, offset));
        public static AssetBundle LoadFromMemory(byte[] binary) => LoadFromMemory(binary, 0);
        /// <summary>
        /// The crc argument is ignored here, whereas Unity verifies it against the data.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            if (binary == null || binary.Length == 0) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            string key; using (var sha = System.Security.Cryptography.SHA1.Create()) key = "memory:" + Convert.ToBase64String(sha.ComputeHash(binary));
            return Open(key, null, binary);
        }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => LoadFromMemoryAsync(binary, 0);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => new AssetBundleCreateRequest(() => LoadFromMemory(binary, crc));
        public static AssetBundle LoadFromStream(Stream s) { var m = new MemoryStream(); s.CopyTo(m); return LoadFromMemory(m.ToArray()); }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.Values.Where(b => b).ToList();
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_Loaded.Values.ToList()) if (b) b.Unload(unloadAllObjects); s_Loaded.Clear(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(m_Key);
            if (unloadAllLoadedObjects) foreach (var o in m_Made) if (o) DestroyImmediate(o, true);
            m_Made.Clear(); m_Destroyed = true;
        }
        /// <summary>
        /// The returned operation is already complete when UnloadAsync returns, unlike Unity, where
        /// unloading finishes over later frames.
        /// </summary>
        public UnloadOp UnloadAsync(bool unloadAllLoadedObjects) { Unload(unloadAllLoadedObjects); var op = new UnloadOp(); op.Done(); return op; }
        public sealed class UnloadOp : AsyncOperation { internal void Done() => Complete(); }
        readonly List<Object> m_Made = new List<Object>();

        public string[] GetAllAssetNames() => m_Entries == null ? new string[0] : m_Entries.Keys.Where(k => !k.EndsWith(".unity")).Select(k => k.StartsWith("assets/") ? k : "assets/" + k).ToArray();
        public string[] GetAllScenePaths() => m_Entries == null ? new string[0] : m_Entries.Keys.Where(k => k.EndsWith(".unity")).ToArray();
        string Find(string n)
        {
            if (m_Entries == null || string.IsNullOrEmpty(n)) return null;
            n = n.Replace('\\', '/').ToLowerInvariant(); if (n.StartsWith("assets/") && !m_Entries.ContainsKey(n)) n = n.Substring(7);
            if (m_Entries.TryGetValue(n, out var e)) return e;
            foreach (var kv in m_Entries)
            {
                var k = kv.Key; var fn = k.Substring(k.LastIndexOf('/') + 1);
                if (k.EndsWith("/" + n) || fn == n || Path.GetFileNameWithoutExtension(fn) == n) return kv.Value;
            }
            return null;
        }
        /// <summary>
        /// A bundle built from a file that is neither a folder nor a zip has no entry table, so
        /// Contains answers true for every name, unlike Unity, which answers false for names the
        /// bundle lacks.
        /// </summary>
        public bool Contains(string name) => m_Entries == null || Find(name) != null;
        byte[] Read(string entry)
        {
            if (m_Dir != null) return File.ReadAllBytes(Path.Combine(m_Dir, entry));
            using (var z = new ZipArchive(new MemoryStream(m_Zip), ZipArchiveMode.Read)) { var e = z.GetEntry(entry); var m = new MemoryStream(); using (var s = e.Open()) s.CopyTo(m); return m.ToArray(); }
        }
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed) throw new InvalidOperationException("AssetBundle has been unloaded");
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (name.Length == 0) throw new ArgumentException("The input asset name cannot be empty.");
            var built = AssetBuilder?.Invoke(this, name, type);
            if (built != null) { m_Made.Add(built); return built; }
            string entry = Find(name);
            if (m_Entries != null && m_Entries.Count > 0 && entry == null) return null;
            var o = Make(Path.GetFileNameWithoutExtension(entry ?? name), type, entry == null ? null : Read(entry));
            if (o != null) m_Made.Add(o);
            return o;
        }
        static Object Make(string n, Type type, byte[] data)
        {
            if (type == typeof(TextAsset)) return new TextAsset(data ?? new byte[0], n);
            if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
            {
                var t = new Texture2D(2, 2) { name = n }; if (data != null) t.LoadImage(data);
                if (type != typeof(Sprite)) return t;
                return Named(Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)), n);
            }
            if (type == typeof(AudioClip)) return Named(Wav(data, n), n);
            if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(n, false);
            if (typeof(Component).IsAssignableFrom(type)) { var go = new GameObject(n, false); return type.IsAbstract ? null : go.AddComponent(type); }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type); so.name = n;
                if (data != null) try { JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(data), so); } catch (Exception) { }
                return so;
            }
            try { var o = (Object)Activator.CreateInstance(type, true); o.name = n; return o; } catch (Exception) { return null; }
        }
        static T Named<T>(T o, string n) where T : Object { if (o != null) o.name = n; return o; }
        internal static AudioClip Wav(byte[] d, string n)
        {
            int ch = 1, rate = 44100, bits = 16, len = 0;
            if (d != null && d.Length > 44 && d[0] == 'R' && d[1] == 'I' && d[8] == 'W')
            {
                int p = 12;
                while (p + 8 <= d.Length)
                {
                    string id = Encoding.ASCII.GetString(d, p, 4); int sz = BitConverter.ToInt32(d, p + 4);
                    if (id == "fmt ") { ch = BitConverter.ToInt16(d, p + 10); rate = BitConverter.ToInt32(d, p + 12); bits = BitConverter.ToInt16(d, p + 22); }
                    else if (id == "data") { len = Math.Min(sz, d.Length - p - 8); break; }
                    p += 8 + sz + (sz & 1);
                }
            }
            int frames = Math.Max(1, len / Math.Max(1, ch * Math.Max(1, bits / 8)));
            return AudioClip.FromInfo(n, frames, ch, rate);
        }
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).OfType<T>().ToArray();
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type) => m_Entries == null ? new Object[0] : m_Entries.Values.Select(e => LoadAsset(e, type)).Where(o => o != null).ToArray();
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest(() => new[] { LoadAsset(name, type) });
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object => new AssetBundleRequest(() => LoadAllAssets(typeof(T)));
        public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest(() => LoadAllAssets());
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        Func<AssetBundle> m_Load; AssetBundle m_Bundle;
        internal AssetBundleCreateRequest(Func<AssetBundle> load) { m_Load = load; Engine.s_Later.Add((Time.frameCount + 1, Finish)); }
        void Finish() { if (m_Load == null) return; var l = m_Load; m_Load = null; m_Bundle = l(); Complete(); }
        public AssetBundle assetBundle { get { Finish(); return m_Bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        Func<Object[]> m_Load; Object[] m_All = new Object[0];
        internal AssetBundleRequest(Func<Object[]> load) { m_Load = load; Engine.s_Later.Add((Time.frameCount + 1, Finish)); }
        void Finish()
        {
            if (m_Load == null) return; var l = m_Load; m_Load = null;
            try { m_All = l().Where(o => o != null).ToArray(); } catch (Exception e) { Debug.LogException(e); }
            Complete();
        }
        public Object asset { get { Finish(); return m_All.Length > 0 ? m_All[0] : null; } }
        public Object[] allAssets { get { Finish(); return m_All; } }
    }

    public static class Caching
    {
        /// <summary>
        /// All Caching members give fixed values in this stub: clearing always reports success, no
        /// version is ever cached, the cache count is always 1 and ready is always true, unlike
        /// Unity, where these reflect the real cache state.
        /// </summary>
        public static bool ClearCache() => true;
        public static bool ClearCache(int expiration) => true;
        public static bool ClearAllCachedVersions(string assetBundleName) => true;
        public static bool IsVersionCached(string url, int version) => false;
        public static bool ready => true;
        public static bool compressionEnabled { get; set; } = true;
        public static int cacheCount => 1;
    }
}
