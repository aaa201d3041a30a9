using System;
using System.Collections.Generic;
using System.Reflection;
using Tests.Support;
using TMPro;
using UnityEngine;

namespace Tests.Live
{
    static class LiveScene
    {
        /// <summary>The managers the splash scene keeps alive: APIRequest, DataManager (its serialized config objects filled as the scene's are) and the analytics relay.</summary>
        public static APIRequest Managers(World w)
        {
            var go = new GameObject("Managers");
            var dm = go.AddComponent<DataManager>();
            foreach (var f in typeof(DataManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(dm) == null && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(dm, Activator.CreateInstance(f.FieldType));
            go.AddComponent<UsingFirebaseAuth>();
            go.AddComponent<UsingFirebaseAnalytic>();
            return go.AddComponent<APIRequest>();
        }

        /// <summary>The loading spinner and the popup manager the screens show (the CircleLoading and PopupManager prefabs).</summary>
        public static void Spinner()
        {
            Screen<PopupManager>();
            var go = new GameObject("CircleLoading");
            go.AddComponent<WaitingCycle>().load = new GameObject("load");
            go.GetComponent<WaitingCycle>().load.transform.SetParent(go.transform);
        }

        /// <summary>A screen's component as the scene holds it: built inactive, each unset serialized
        /// reference a blank child (texts as TextMeshPro), then woken.</summary>
        public static T Screen<T>(string name = null, Action<T> before = null) where T : MonoBehaviour
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            Fill(c);
            before?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        public static void Fill(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.GetValue(c) is object v && !(v is UnityEngine.Object o && !o)) continue;
                    var ft = f.FieldType == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
                    {
                        var go = new GameObject(f.Name, typeof(RectTransform));
                        go.transform.SetParent(c.transform);
                        // The project's own screens start hidden, as a scene's panels do until shown.
                        if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == typeof(DataManager).Assembly) go.SetActive(false);
                        f.SetValue(c, ft == typeof(GameObject) ? go : ft == typeof(Transform) || ft == typeof(RectTransform) ? go.transform : (object)go.AddComponent(ft));
                    }
                }
        }

        /// <summary>The record button as the speaking prefabs hold it: voice rings, progress fill, the button.</summary>
        public static RecordButtonCtrl RecordButton(Component parent)
        {
            var rec = World.Child<RecordButtonCtrl>(parent, "Record");
            var voice = World.Child<UnityEngine.UI.ProceduralImage.ProceduralImage>(rec, "Voice");
            for (int i = 0; i < 4; i++) World.Child<UnityEngine.UI.ProceduralImage.ProceduralImage>(voice, "Ring" + i);
            rec.Voice = voice.gameObject;
            rec.mImageProcess = World.Child<UnityEngine.UI.ProceduralImage.ProceduralImage>(rec, "Fill").gameObject;
            rec.mBtn = World.Child<UnityEngine.UI.ProceduralImage.ProceduralImage>(rec, "Btn").gameObject;
            World.Child<UnityEngine.UI.Button>(rec.mBtn.transform, "Press");
            return rec;
        }

        /// <summary>A recording with sound in it, as the microphone would give.</summary>
        public static AudioClip Take()
        {
            var clip = AudioClip.Create("take", 16000, 1, 16000, false);
            var data = new float[16000];
            for (int i = 0; i < data.Length; i++) data[i] = Mathf.Sin(i * 0.05f) * 0.5f;
            clip.SetData(data, 0);
            return clip;
        }

        /// <summary>A user of the stand-in server, signed in as the app stores it.</summary>
        public static Server.ServerUser SignIn(string prefix)
        {
            var state = World.Server.State;
            var user = state.CreateUser(prefix + Guid.NewGuid().ToString("N").Substring(0, 6));
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, state.IssueToken(user));
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, user.ProfileId);
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, user.Id);
            return user;
        }
    }
}
