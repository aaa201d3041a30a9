using System;
using System.Collections.Generic;
using System.Reflection;
using Cysharp.Threading.Tasks;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    /// <summary>
    /// The objects the splash leaves alive (DataManager, APIRequest, SoundManager) with a child
    /// logged in against the stand-in server, and a scene-loader fill for the home's components.
    /// </summary>
    internal sealed class HomeScene : IDisposable
    {
        public readonly World W;
        public readonly APIRequest Api;
        public readonly DataManager Dm;
        public readonly Server.ServerUser User;
        public readonly List<string> Faults = new List<string>();

        public HomeScene(string name, bool online = true)
        {
            W = new World(online);
            Application.logMessageReceived += OnLog;
            // Every scene's three event hubs.
            new GameObject("EventDispatcher").AddComponent<EventDispatcher>();
            new GameObject("IxtaNix.EventDispatcher").AddComponent<IxtaNix.EventDispatcher>();
            new GameObject("Math.EventDispatcher").AddComponent<MATH_JALNENIX.EventDispatcher>();
            var go = new GameObject("Managers");
            Fill(go.AddComponent<AppConfig>()).mLogConfig = ElogConfig.LOG_ON;
            Dm = Fill(go.AddComponent<DataManager>());
            Api = Fill(go.AddComponent<APIRequest>());
            Fill(go.AddComponent<SoundManager>());
            Fill(go.AddComponent<CasePushNotificationCtrls>());
            Fill(go.AddComponent<UsingFirebaseAnalytic>());
            Fill(go.AddComponent<UsingFirebaseAuth>());
            World.Frames();
            var s = World.Server.State;
            User = s.UserByName(name) ?? s.CreateUser(name, "secret1", "09" + Math.Abs(name.GetHashCode() % 100000000).ToString("D8"));
            if (online) Assert.True(Await(Api.ValidateToken(User.Id, s.IssueToken(User)), "the login"));
            Dm.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
            Dm.ixtaNixConfig.currentLevel = Dm.jalnenixKeyInt.idLevel = User.CurrentLevel;
            Dm.ixtaNixConfig.week = Dm.ixtaNixConfig.weekIndex = User.WeekIndex;
        }

        /// <summary>The profile as the home's loader fetched it before a lesson starts.</summary>
        public void LoadProfile()
        {
            bool? ok = null;
            Api.StartCoroutine(Api.ApiProfileUser(r => ok = r));
            World.RunUntil(() => ok != null, 300, "the profile");
            Assert.True(ok);
        }

        void OnLog(string msg, string stack, LogType type)
        {
            if (type == LogType.Exception) Faults.Add(msg);
        }

        /// <summary>Records the points the app would have sent for a part.</summary>
        public void Scored(int lessonId, int partId, float point)
        {
            var st = World.Server.State;
            var rec = new Dictionary<string, string> { ["profileid"] = User.ProfileId.ToString(), ["lessonid"] = lessonId.ToString(), ["partid"] = partId.ToString(), ["point"] = point.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            typeof(Server.ServerState).GetMethod("Record", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(st, new object[] { st.Points, "upClassPartPoint", "class", rec });
        }

        public static T Await<T>(UniTask<T> task, string what)
        {
            World.RunUntil(() => task.Status != UniTaskStatus.Pending, 3000, what);
            return task.GetAwaiter().GetResult();
        }

        /// <summary>Fills unset serialized fields as Unity's loader does: strings "", lists empty, serializable classes created, references to blank children.</summary>
        public static T Fill<T>(T c) where T : Component
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    var v = f.GetValue(c);
                    if (v != null && !(v is UnityEngine.Object o && !o)) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform))
                    {
                        var go = new GameObject(f.Name, typeof(RectTransform));
                        go.transform.SetParent(c.transform);
                        f.SetValue(c, ft == typeof(GameObject) ? go : (object)go.transform);
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) && (!ft.IsAbstract || ft == typeof(TMPro.TMP_Text)))
                    {
                        if (ft == typeof(TMPro.TMP_Text)) ft = typeof(TMPro.TextMeshProUGUI);
                        var go = new GameObject(f.Name, typeof(RectTransform));
                        go.transform.SetParent(c.transform);
                        if (ft.Assembly == typeof(DataManager).Assembly && ft.Namespace?.StartsWith("UnityEngine") != true && ft.Namespace != "TMPro") go.SetActive(false);
                        f.SetValue(c, go.AddComponent(ft));
                    }
                    else if (Plain(ft))
                        f.SetValue(c, FillPlain(Activator.CreateInstance(ft), 4));
                }
            return c;
        }

        static bool Plain(Type t) => t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>A serializable class as Unity's loader makes it: its own strings, lists and nested serializable classes are set too.</summary>
        static object FillPlain(object o, int depth)
        {
            foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || f.GetValue(o) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(o, "");
                else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                else if (depth > 0 && Plain(ft)) f.SetValue(o, FillPlain(Activator.CreateInstance(ft), depth - 1));
            }
            return o;
        }

        /// <summary>A prefab: an inactive-free object holding a filled T, as Resources or a serialized reference holds it.</summary>
        public static GameObject Prefab<T>() where T : Component => Fill(new GameObject(typeof(T).Name, typeof(RectTransform)).AddComponent<T>()).gameObject;

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            W.Dispose();
        }
    }
}
