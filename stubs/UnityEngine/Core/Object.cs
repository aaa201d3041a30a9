// Stand-in for Unity (UnityEngine): Object, GameObject, Component, Behaviour, ScriptableObject; objects live in plain lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model in memory. Game objects and ScriptableObjects sit in static
    /// lists that the Find methods scan. Instantiate copies a whole tree by reflection, including
    /// its serializable fields, and points references into the copy. Destruction runs OnDisable and
    /// OnDestroy through the reflection-based Messages helper and then takes objects out of those
    /// lists.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int s_nextId;
        int m_Id = System.Threading.Interlocked.Increment(ref s_nextId);
        internal bool m_Destroyed;
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_Id;
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool ax = IsAlive(x), ay = IsAlive(y);
            if (!ax || !ay) return ax == ay;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => IsAlive(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored here, so an asset object is destroyed as readily as a
        /// scene one. Unity refuses to destroy an asset unless this argument is true and logs an
        /// error instead.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (IsAlive(obj)) obj.DestroyNow(); }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var r = go.transform.root.gameObject;
            r.m_DontDestroy = true; r.m_SceneHandle = UnityEngine.SceneManagement.SceneManager.DontDestroyHandle;
        }

        // Instantiate
        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = Create(original.GetType());
                var map0 = new Dictionary<object, object>();
                CopyFields(original, copy, map0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) ScriptableObject.s_Live.Add(so);
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject.s_Building++;
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Transform st) { var dt = (Transform)kv.Value; dt.CopyLocalFrom(st); if (st is RectTransform sr && dt is RectTransform dr) dr.CopyRectFrom(sr); }
            }
            finally { GameObject.s_Building--; }
            clone.name = srcGo.name + "(Clone)";
            // With worldStays and a parent but no explicit pose, only the source's world position
            // is restored below. Unity's Instantiate keeps the world rotation and scale as well.
            Vector3 srcWorld = srcGo.transform.position;
            if (parent != null) clone.transform.SetParentRaw(parent);
            if (pos.HasValue) { clone.transform.position = pos.Value; clone.transform.rotation = rot.Value; }
            else if (worldStays && parent != null) clone.transform.position = srcWorld;
            foreach (var g in clone.Walk(true)) g.m_IsAsset = false;
            clone.Register();
            clone.RefreshActive();
            return original is GameObject ? clone : (Object)map[original];
        }

        internal static Object Create(Type t)
        {
            try { return (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException)
            {
                var o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                typeof(Object).GetField("m_Id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, System.Threading.Interlocked.Increment(ref s_nextId));
                o.name = "";
                return o;
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (!IsAlive(c)) continue;
                Component nc;
                if (c is Transform) { if (c is RectTransform && !(go.transform is RectTransform)) go.ReplaceTransform(new RectTransform()); nc = go.transform; }
                else { nc = (Component)Activator.CreateInstance(c.GetType(), true); go.Attach(nc); if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled; }
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        // Fields an Instantiate copies: Unity's serialized fields for scripts; every field of the engine stand-ins (UnityEngine.*, TMPro).
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] InstanceFields(Type t)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(t, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var x = t; x != null && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                    if (x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour))
                        foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (IsEngineType(x) || (!fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false) || fi.IsDefined(typeof(SerializeReference), false)) && Serializable(fi.FieldType, 0)))
                                list.Add(fi);
                return s_Fields[t] = list.ToArray();
            }
        }
        static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro"));
        internal static bool Serializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || depth > 2) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], depth + 1);
            if (t.IsGenericType && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && IsEngineType(t));
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in InstanceFields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), f.FieldType, map, 0));
        }

        static object Remap(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : v;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
            if (v is Delegate) return v;
            // Every UnityEvent field of the copy gets a new, empty event here, so listeners set on
            // the original are not carried over. Unity's Instantiate copies an event's persistent
            // listeners.
            if (v is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (t.IsArray)
            {
                var a = (Array)v; var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)v; var nl = (IList)Activator.CreateInstance(t);
                var et = t.GetGenericArguments()[0];
                foreach (var e in l) nl.Add(Remap(e, et, map, depth + 1));
                return nl;
            }
            if (t.IsValueType)
            {
                if (!HasObjectRefs(t, 0)) return v;
                var boxed = Activator.CreateInstance(t);
                foreach (var f in InstanceFields(t)) f.SetValue(boxed, Remap(f.GetValue(v), f.FieldType, map, depth + 1));
                return boxed;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                && !typeof(IEnumerable).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true)
            {
                if (map.TryGetValue(v, out var done)) return done;
                var n = Activator.CreateInstance(t, true);
                map[v] = n;
                foreach (var f in InstanceFields(t)) f.SetValue(n, Remap(f.GetValue(v), f.FieldType, map, depth + 1));
                return n;
            }
            return v;
        }
        static bool HasObjectRefs(Type t, int depth)
        {
            if (depth > 3 || t.IsPrimitive || t.IsEnum) return false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsValueType || HasObjectRefs(f.FieldType, depth + 1)) { if (f.FieldType != typeof(string)) return true; }
            return false;
        }

        // Find
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindAll(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Typed(type, FindAll(type, false));
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => Typed(type, FindAll(type, includeInactive));
        // Arrays typed as Unity returns them, so (Renderer[])FindObjectsOfTypeAll(typeof(Renderer)) works.
        internal static Object[] Typed(Type type, IEnumerable<Object> items)
        {
            var l = items.ToList();
            if (!typeof(Object).IsAssignableFrom(type)) return l.ToArray();
            var a = (Object[])Array.CreateInstance(type, l.Count);
            for (int i = 0; i < l.Count; i++) a[i] = l[i];
            return a;
        }
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in GameObject.s_All.ToArray())
            {
                if (!IsAlive(go) || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (IsAlive(c) && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (var so in ScriptableObject.s_Live.ToArray())
                if (IsAlive(so) && type.IsInstanceOfType(so)) yield return so;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal static int s_Building;
        internal int m_SceneHandle;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_DontDestroy, m_IsAsset, m_Registered, m_LastActive;
        Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            Attach(new Transform());
            if (live) { Register(); m_LastActive = s_Building == 0; }
            else m_IsAsset = true;
        }
        internal void Register()
        {
            if (m_Registered) return;
            m_Registered = true; s_All.Add(this);
            m_SceneHandle = UnityEngine.SceneManagement.SceneManager.CurrentHandle;
            foreach (Transform c in transform.m_Children) c.gameObject.Register();
        }
        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform t) { m_Transform = t; m_Components.Insert(0, t); }
            else m_Components.Add(c);
        }
        internal void ReplaceTransform(Transform nt)
        {
            var old = m_Transform;
            nt.m_GameObject = this;
            if (old != null)
            {
                nt.CopyLocalFrom(old);
                var p = old.m_Parent;
                if (p != null) { int i = p.m_Children.IndexOf(old); p.m_Children[i] = nt; nt.m_Parent = p; }
                foreach (var ch in old.m_Children) { ch.m_Parent = nt; nt.m_Children.Add(ch); }
                old.m_Children.Clear(); old.m_Parent = null;
                m_Components[m_Components.IndexOf(old)] = nt;
                old.m_Destroyed = true;
            }
            else m_Components.Insert(0, nt);
            m_Transform = nt;
        }

        internal void RefreshActive()
        {
            if (m_Destroyed || s_Building > 0) return;
            bool now = activeInHierarchy;
            if (now != m_LastActive)
            {
                m_LastActive = now;
                foreach (var c in m_Components.ToArray())
                {
                    if (m_Destroyed || m_LastActive != now) return;
                    if (IsAlive(c)) { if (now) c.OnBecameActive(); else c.OnBecameInactive(); }
                }
            }
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.RefreshActive();
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && !m_IsAsset && m_Registered && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public bool isStatic { get; set; }
        /// <summary>
        /// Any integer is accepted as a layer here. Unity only takes layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored as a tag here. Unity throws a UnityException when the tag is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        /// <summary>
        /// Compares plain strings here. Unity logs an error when the tag given is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;
        public UnityEngine.SceneManagement.Scene scene => new UnityEngine.SceneManagement.Scene(transform.root.gameObject.m_SceneHandle);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshActive();
        }
        [Obsolete] public bool active { get => activeSelf; set => SetActive(value); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
            Component c;
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("Cannot add component of type " + type.Name);
            c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (s_Building == 0 && activeInHierarchy) c.OnBecameActive();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (IsAlive(c) && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && (!(component is Object o) || IsAlive(o)); }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => TypedC(type, m_Components.Where(c => IsAlive(c) && type.IsInstanceOfType(c)));
        static Component[] TypedC(Type type, IEnumerable<Component> items) => typeof(Component).IsAssignableFrom(type) ? (Component[])Typed(type, items) : items.ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => Walk(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>()); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => TypedC(type, Walk(includeInactive).SelectMany(g => g.GetComponents(type)));
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            for (var t = transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.GetComponents<T>());
            return r.ToArray();
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !m_IsAsset) yield break;
            if (m_IsAsset && !includeInactive && !m_ActiveSelf) yield break;
            yield return this;
            foreach (var ch in transform.m_Children.ToArray())
                foreach (var g in ch.gameObject.Walk(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && IsAlive(mb)) any |= Messages.Send(mb, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// options is ignored: each object gets the message with DontRequireReceiver, so no error
        /// is logged when nothing receives it. Unity logs one under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Walk(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// options is ignored here as in BroadcastMessage, so a message nothing receives logs no
        /// error, unlike Unity under RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transform; t != null; t = t.m_Parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = i < 0 ? path : path.Substring(0, i);
                foreach (var g in s_All.ToArray())
                    if (IsAlive(g) && g.transform.m_Parent == null && g.name == first && g.activeInHierarchy)
                    {
                        if (i < 0) return g;
                        var t = g.transform.Find(path.Substring(i + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return s_All.ToArray().FirstOrDefault(g => IsAlive(g) && g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag just finds nothing here. Unity throws a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => s_All.ToArray().FirstOrDefault(g => IsAlive(g) && g.m_Tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => s_All.ToArray().Where(g => IsAlive(g) && g.m_Tag == tag && g.activeInHierarchy).ToArray();
        /// <summary>
        /// Only makes an empty object named after the primitive type. Unity's primitive also gets a
        /// MeshFilter, a MeshRenderer and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            // As in Unity: every script of the tree gets OnDisable, parents first, before any object of it goes.
            DisableTree();
            // As in Unity: the tree's objects are all still there while its scripts' OnDestroy run; then they go.
            CallOnDestroyTree();
            foreach (Transform ch in transform.m_Children.ToArray()) ch.gameObject.DestroyTree(wasActive);
            DestroyTree(wasActive, true);
        }
        void CallOnDestroyTree()
        {
            foreach (Transform ch in transform.m_Children.ToArray()) if (IsAlive(ch.gameObject)) ch.gameObject.CallOnDestroyTree();
            foreach (var c in m_Components.ToArray()) if (IsAlive(c)) c.CallOnDestroy();
        }
        void DisableTree()
        {
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour mb && IsAlive(mb) && mb.m_On) { mb.m_On = false; Messages.Call(mb, "OnDisable"); }
            foreach (Transform ch in transform.m_Children.ToArray()) if (IsAlive(ch.gameObject)) ch.gameObject.DisableTree();
        }
        void DestroyTree(bool parentActive, bool top = false)
        {
            if (m_Destroyed) return;
            bool act = parentActive && m_ActiveSelf;
            if (!top) foreach (Transform ch in transform.m_Children.ToArray()) ch.gameObject.DestroyTree(act);
            // As in Unity: every script's OnDisable runs before any component of the object goes.
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour mb && IsAlive(mb) && mb.m_On) { mb.m_On = false; Messages.Call(mb, "OnDisable"); }
            foreach (var c in m_Components.ToArray())
                if (!(c is Transform) && IsAlive(c)) c.DestroyComponent(act);
            if (top && transform.m_Parent != null) transform.m_Parent.m_Children.Remove(transform);
            m_Destroyed = true;
            transform.m_Destroyed = true;
            s_All.Remove(this);
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => m_GameObject.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => m_GameObject.GetComponentInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(t, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type t, bool includeInactive = false) => m_GameObject.GetComponentInParent(t, includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.BroadcastMessage(methodName, parameter, options);

        internal override void DestroyNow()
        {
            if (this is Transform) { m_GameObject?.DestroyNow(); return; }
            DestroyComponent(m_GameObject != null && m_GameObject.activeInHierarchy);
        }
        internal virtual void CallOnDestroy() { }
        internal virtual void OnBecameActive() { }
        internal virtual void OnBecameInactive() { }
        internal virtual void DestroyComponent(bool wasActive)
        {
            m_Destroyed = true;
            m_GameObject?.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; OnEnabledChanged(); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed;
        internal virtual void OnEnabledChanged() { }
    }

    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_Live = new List<ScriptableObject>();
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            s_Live.Add(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
            return t == null ? null : CreateInstance(t);
        }
        public void SetDirty() { }
        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            Messages.Call(this, "OnDisable");
            Messages.Call(this, "OnDestroy");
            m_Destroyed = true;
            s_Live.Remove(this);
        }
    }

    /// <summary>
    /// These exception types derive straight from Exception here. Unity's derive from
    /// SystemException, so a catch of SystemException stops them only in Unity.
    /// </summary>
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
    public class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string message) : base(message) { } }
    public class MissingComponentException : Exception { public MissingComponentException() { } public MissingComponentException(string message) : base(message) { } }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException() { } public UnassignedReferenceException(string message) : base(message) { } }

    /// <summary>Finds and calls Unity's message methods (Awake, Update, ...) by reflection, private or public.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static MethodInfo Find(Type t, string name, bool withArg = false)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((t, name, withArg), out var m)) return m;
                for (var x = t; m == null && x != null && x != typeof(MonoBehaviour) && x != typeof(ScriptableObject) && x != typeof(object); x = x.BaseType)
                    foreach (var mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                        int n = mi.GetParameters().Length;
                        if (n == 0 && (m == null || withArg)) m = mi;
                        if (n == 1 && withArg) { m = mi; break; }
                    }
                return s_Cache[(t, name, withArg)] = m;
            }
        }
        internal static object Call(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name, arg != null);
            return m == null ? null : Invoke(target, m, arg);
        }
        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                var r = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObject != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target as Object); return null; }
            catch (ArgumentException ex) { Debug.LogException(ex, target as Object); return null; }
        }
        internal static bool Send(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, true);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }
    }
}
