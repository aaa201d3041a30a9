// Stand-in for Unity (UnityEngine): Resources (files under Engine.ResourcesFolder, blank placeholders otherwise), TextAsset, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                var b = m_Bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public byte[] bytes => m_Bytes;
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly string[] s_TextExt = { ".json", ".txt", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md" };
        internal static void ClearCache() => s_Cache.Clear();

        static string FindFile(string path, bool textOnly)
        {
            var root = Engine.ResourcesFolder;
            if (string.IsNullOrEmpty(root) || path == null) return null;
            var full = Path.Combine(root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var bn = Path.GetFileName(full);
            foreach (var ext in s_TextExt) if (File.Exists(full + ext)) return full + ext;
            if (textOnly) return null;
            return Directory.GetFiles(dir, bn + ".*").FirstOrDefault(f => !f.EndsWith(".meta"));
        }

        static Object Make(string path, Type type, string file)
        {
            string name = Path.GetFileName(path ?? "");
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && s_TextExt.Contains(Path.GetExtension(file).ToLowerInvariant())))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file), name);
            // When no file is found, a GameObject or Object request still yields a new blank
            // prefab, and Load then caches it; Unity's Resources.Load returns null for a path with
            // no asset.
            if (type == typeof(GameObject) || type == typeof(Object)) return Prefab(name);
            // Component types likewise get a fresh prefab with the component added even when
            // nothing exists at the path, where Unity would return null.
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Prefab(name);
                return type.IsAbstract ? null : go.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type); so.name = name;
                if (file != null && s_TextExt.Contains(Path.GetExtension(file))) try { JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so); } catch (Exception e) { Debug.LogWarning(e.Message); }
                return so;
            }
            if (type.IsAbstract) return null;
            var o = Object.Create(type);
            o.name = name;
            return o;
        }
        static GameObject Prefab(string name) { var go = new GameObject(name, false); go.ReplaceTransform(new RectTransform()); Engine.PrefabBuilder?.Invoke(name, go); return go; }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (s_Cache.TryGetValue(key, out var o) && o) return o;
            var file = FindFile(path, systemTypeInstance == typeof(TextAsset));
            o = Make(path, systemTypeInstance, file);
            if (o != null) s_Cache[key] = o;
            return o;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var root = Engine.ResourcesFolder;
            var dir = Path.Combine(root ?? "", path ?? "");
            var r = new List<Object>();
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (systemTypeInstance == typeof(TextAsset) && !s_TextExt.Contains(Path.GetExtension(f).ToLowerInvariant())) continue;
                    var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    var o = Load(rel, systemTypeInstance);
                    if (o != null && !r.Contains(o)) r.Add(o);
                }
            else if (FindFile(path, false) != null) { var o = Load(path, systemTypeInstance); if (o != null) r.Add(o); }
            return Object.Typed(systemTypeInstance, r);
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var rq = new ResourceRequest();
            Engine.s_Later.Add((Time.frameCount + 1, () => { rq.m_Asset = Load(path, type); rq.Complete(); }));
            return rq;
        }
        /// <summary>
        /// In this stub the returned operation completes on the next frame without freeing any
        /// asset, whereas Unity actually unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.s_Later.Add((Time.frameCount + 1, op.Complete));
            return op;
        }
        /// <summary>
        /// In this stub the body is empty, so the asset stays loaded and cached; Unity frees the
        /// asset's memory here.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.Typed(type, Object.FindAll(type, true).Concat(s_Cache.Values.Where(v => v && type.IsInstanceOfType(v))).Distinct());
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
    }

    public static class JsonUtility
    {
        sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var r = new List<MemberInfo>();
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.Name.Contains("<")) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !f.IsDefined(typeof(SerializeReference), true)) continue;
                        if (typeof(Object).IsAssignableFrom(f.FieldType) || !Object.Serializable(f.FieldType, 0)) continue;
                        r.Add(f);
                    }
                return r;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.PropertyName = member.Name;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(Type.EmptyTypes) == null && !objectType.IsAbstract)
                    c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
        }
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            FloatFormatHandling = FloatFormatHandling.DefaultValue,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try { return JsonConvert.DeserializeObject(json, type, s_Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}
