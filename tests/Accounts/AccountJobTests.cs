using System;
using System.Linq;
using System.Reflection;
using IxtaNix;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Accounts
{
    /// <summary>
    /// The account jobs, each through the screen's own component with its serialized references
    /// set as the scene sets them, beside the splash's managers, against the stand-in server.
    /// </summary>
    public class AccountJobTests
    {
        /// <summary>The managers the splash scene leaves alive, the spinner the screens show, in the screen's scene.</summary>
        internal static APIRequest Managers(World w, string scene = "Class_FirstScene")
        {
            SceneManager.LoadScene(scene);
            World.Frames(2);
            w.Add<EventDispatcher>(); w.Add<IxtaNix.EventDispatcher>(); w.Add<MATH_JALNENIX.EventDispatcher>();
            var go = new GameObject("Managers");
            var dm = go.AddComponent<DataManager>();
            foreach (var f in typeof(DataManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(dm) == null && f.FieldType.IsClass && f.FieldType.IsSerializable && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(dm, Activator.CreateInstance(f.FieldType));
            var api = go.AddComponent<APIRequest>();
            go.AddComponent<UsingFirebaseAnalytic>();
            var spinner = w.Add<WaitingCycle>();
            spinner.load = new GameObject("load");
            spinner.load.transform.SetParent(spinner.transform);
            World.Frames();
            return api;
        }

        /// <summary>A server account signed in on this device, as the app keeps it.</summary>
        internal static Server.ServerUser SignedIn(APIRequest api, string phone = "")
        {
            var s = World.Server.State;
            var u = s.CreateUser("kid" + Guid.NewGuid().ToString("N").Substring(0, 8), "secret1", phone);
            var token = s.IssueToken(u);
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, u.Id);
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, u.ProfileId);
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, token);
            var dm = DataManager.Instance;
            dm.jalnenixKeyProfile.userId = u.Id.ToString();
            dm.jalnenixKeyProfile.profileid = u.ProfileId.ToString();
            dm.jalnenixKeyProfile.token = token;
            api.userInfo = new UserInfo { info = new MainInfo { id = u.Id, phone = u.Phone, username = u.Username, full_name = u.FullName } };
            return u;
        }

        /// <summary>A screen's component as the scene holds it: every serialized reference set to an object of the scene.</summary>
        internal static T Screen<T>(Transform parent = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent);
            var c = go.AddComponent<T>();
            Fill(c, 0);
            go.SetActive(true);
            World.Frames();
            return c;
        }

        /// <summary>Sets what Unity's loader never leaves null: lists empty, references to objects of the scene (a project's own parts filled in turn).</summary>
        static void Fill(Component c, int depth)
        {
            for (var t = c.GetType(); t != null && t.Assembly == typeof(APIRequest).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsStatic || (f.GetValue(c) is object v && !(v is UnityEngine.Object o && !o))) continue;
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) { f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                    if (ft.IsArray) { f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                    if (depth > 1 || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) || (ft.IsAbstract && ft != typeof(TMP_Text))) continue;
                    var child = new GameObject(f.Name, typeof(RectTransform));
                    child.transform.SetParent(c.transform);
                    if (ft == typeof(GameObject)) { child.SetActive(false); f.SetValue(c, child); continue; }
                    var part = child.AddComponent(ft == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : ft);
                    if (part is Selectable s) s.targetGraphic = child.AddComponent<Image>();
                    if (part is TMP_InputField ipf) ipf.placeholder = World.Child<TextMeshProUGUI>(ipf, "Placeholder");
                    if (ft.Assembly == typeof(APIRequest).Assembly) Fill(part, depth + 1);
                    f.SetValue(c, part);
                }
        }

        static string Field(Component c, string field) => ((TMP_Text)World.Get(c, field)).text;
        static void Enter(Component c, string field, string text) => ((TMP_InputField)World.Get(c, field)).text = text;
        static bool Shown(Component c, string field) => World.Get(c, field) is Component x ? x.gameObject.activeSelf : ((GameObject)World.Get(c, field)).activeSelf;
        static string Scene() => SceneManager.GetActiveScene().name;
        static string LastOtp(string phone) { lock (World.Server.State.Lock) return World.Server.State.SentOtps.Last(o => o.Phone == phone).Code; }
        static string NewPhone() => "09" + System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 100000000).ToString("D8");

        [Fact]
        public void LoginByAccount_ABlankPasswordIsRefusedHere_TheRightOneSignsInAndGoesHome()
        {
            using var w = new World();
            var api = Managers(w);
            var u = World.Server.State.CreateUser("kid" + Guid.NewGuid().ToString("N").Substring(0, 8), "pw-123456");
            var form = Screen<OnboardingLoginByAccount>();
            var error = ((GameObject)World.Get(form, "_error")).AddComponent<TextMeshProUGUI>();

            Enter(form, "_ipfUsername", " " + u.Username + " ");
            Enter(form, "_ipfPassword", "   ");
            form.OnClickLogin();
            Assert.True(error.gameObject.activeSelf);
            Assert.Equal(StringLibrary.INVALID_ACCOUNT_INFO, error.text);
            World.Frames(5);
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));

            Enter(form, "_ipfPassword", "pw-123456 ");
            form.OnClickLogin();
            World.RunUntil(() => Scene() == DEFINE.SCENE_HOME, what: "the login");

            Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(World.Server.State.TokenOf(u), PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        }

        [Fact]
        public void LoginByPhone_TheOtpTheServerSentSignsInAndGoesHome()
        {
            using var w = new World();
            var api = Managers(w);
            var u = World.Server.State.CreateUser(phone: NewPhone());
            var form = Screen<OnboardingForgotStepPhone>();

            Enter(form, "inputPhone", u.Phone + " ");
            form.OnClickNext();
            World.RunUntil(() => Shown(form, "inputOTPStep"), what: "the OTP request");
            Assert.Contains("***", Field(form, "toPhoneNumbers"));

            Enter(form, "inputOTP", LastOtp(u.Phone));
            form.OnVerifyOTP();
            World.RunUntil(() => Scene() == DEFINE.SCENE_HOME, what: "the phone login");

            Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(u.ProfileId, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
        }

        [Fact]
        public void TrialSignUp_APhoneOfAnAccountAsksTheOtpThenSignsInToIt()
        {
            using var w = new World();
            var api = Managers(w);
            var trial = SignedIn(api);
            var owner = World.Server.State.CreateUser(phone: NewPhone());
            var form = Screen<TrialPhoneInputValidateController>();

            Enter(form, "inputPhone", owner.Phone);
            form.OnClickVaoHoc();
            World.RunUntil(() => Shown(form, "verifyPhonePanel"), what: "the phone check");
            form.OnClickVerifyPhone();
            World.RunUntil(() => Shown(form, "inputOTPStep"), what: "the OTP request");
            Enter(form, "inputOTP", LastOtp(owner.Phone));
            form.OnVerifyOTP();
            World.RunUntil(() => Scene() == DEFINE.SCENE_HOME, what: "the sign-up");

            Assert.Equal(owner.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(1, World.Server.State.UserById(owner.Id).PhoneValidated);
            Assert.Equal("", trial.Phone);
            Assert.True(DataManager.Instance.ixtaNixConfig.isPlayVoiceIntro);
        }

        [Fact]
        public void TrialSignUp_ANewPhoneIsSavedOnTheTrialAccountWithoutOtp()
        {
            using var w = new World();
            var api = Managers(w);
            var trial = SignedIn(api);
            var phone = NewPhone();
            var form = Screen<TrialPhoneInputValidateController>();

            Enter(form, "inputPhone", phone);
            form.OnClickVaoHoc();
            World.RunUntil(() => Scene() == DEFINE.SCENE_HOME, what: "the sign-up");

            Assert.Equal(phone, trial.Phone);
            Assert.Equal(trial.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            lock (World.Server.State.Lock) Assert.DoesNotContain(World.Server.State.SentOtps, o => o.Phone == phone);
        }
    }
}
