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
            var (api, _) = w.Splash();
            World.Fill(w.Add<WaitingCycle>());
            World.Frames();
            return api;
        }

        /// <summary>A server account signed in on this device, as the app keeps it.</summary>
        internal static Server.ServerUser SignedIn(APIRequest api, string phone = "")
        {
            var s = World.Server.State;
            var u = s.CreateUser("kid" + Guid.NewGuid().ToString("N").Substring(0, 8), "secret1", phone);
            return World.SignIn(api, u);
        }

        /// <summary>A screen's component as the scene holds it: every serialized reference set to an object of the scene, its panels hidden.</summary>
        internal static T Screen<T>(Transform parent = null, Action<T> scene = null) where T : Component
        {
            var c = World.Screen<T>(c =>
            {
                for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is GameObject g) g.SetActive(false);
                scene?.Invoke(c);
            }, parent: parent);
            World.Frames();
            return c;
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

        [Fact]
        public void ActivationCode_TheServerRefusesItAndTheFailurePanelShows()
        {
            using var w = new World();
            var api = Managers(w, DEFINE.SCENE_HOME_ACCOUNT);
            var u = SignedIn(api);
            DataManager.Instance.jalnenixState.typeAtiveCode = TYPE_ACTIVE_CODE.ENGLISH;
            var screen = Screen<OnboardingActiveCode>();
            var code = (InputField)World.Get(screen, "_ipfCode");
            int before; lock (World.Server.State.Lock) before = World.Server.State.ActivationAttempts.Count;

            code.text = "ENG-2024-ABCD";
            screen.OnClickAceptActiveCode();
            Assert.False(((Button)World.Get(screen, "_btnConfirm")).enabled);
            World.RunUntil(() => Shown(screen, "_panelActiveFail"), what: "the refused code");

            lock (World.Server.State.Lock) Assert.Equal("ENG-2024-ABCD", World.Server.State.ActivationAttempts.Skip(before).Single()["code"]);
            Assert.True(((Button)World.Get(screen, "_btnConfirm")).enabled);
            Assert.False(Shown(screen, "_panelActiveSuccess"));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
            Assert.Equal(0, DataManager.Instance.jalnenixKeyProfile.vipDay);
        }

        [Fact]
        public void EditProfile_TheNameAndThenThePasswordAreSavedOnTheServer()
        {
            using var w = new World();
            var api = Managers(w, DEFINE.SCENE_HOME_ACCOUNT);
            var u = SignedIn(api, NewPhone());
            var setup = Screen<HomeAccountSetupAccount>();
            setup.OnClickInfoAccount();
            World.RunUntil(() => Shown(setup, "_panelInfoAccount"), what: "opening the profile");
            var info = Screen<HomeAccountInfo>(setup.transform);
            Assert.Equal(u.Username, Field(info, "_txtUserName"));

            info.OnClickName();
            Assert.True(Shown(info, "_panelEditInfo"));
            Enter(info, "_ipfResultInfo", "  Be Na ");
            info.OnClickConfirmEditInfo();
            World.RunUntil(() => !Shown(info, "_panelEditInfo"), what: "saving the name");
            Assert.Equal("Be Na", World.Server.State.UserById(u.Id).FullName);
            Assert.Equal("Be Na", Field(info, "_txtName"));

            info.OnClickPassword();
            Enter(info, "_ipfResultPassword", "new-pass9");
            info.OnClickConfirmEditPassword();
            World.RunUntil(() => !Shown(info, "_panelEditPassword"), what: "saving the password");
            Assert.Equal("new-pass9", World.Server.State.UserById(u.Id).Password);
            Assert.Equal("******", Field(info, "_txtPassword"));
        }

        [Fact]
        public void EditPhone_TheOtpTheServerSentChangesTheAccountPhone()
        {
            using var w = new World();
            var api = Managers(w, DEFINE.SCENE_HOME_ACCOUNT);
            var u = SignedIn(api, NewPhone());
            var phone = NewPhone();
            var panel = Screen<UpdatePhoneController>();
            panel.GetOTPDirectly(false);
            panel.StartPanel();

            Enter(panel, "inputPhone", phone);
            panel.OnClickVerify();
            World.RunUntil(() => Shown(panel, "inputOTPStep"), what: "the OTP request");
            Enter(panel, "inputOTP", LastOtp(phone));
            panel.OnVerifyOTP();
            World.RunUntil(() => World.Server.State.UserById(u.Id).Phone == phone, what: "the phone update");
            World.Frames(2);
            World.RunUntil(() => Scene() == DEFINE.SCENE_HOME_ACCOUNT && !panel, what: "reloading the account scene");
        }

        [Fact]
        public void Logout_WipesThePrefsAndTheSessionAndGoesToTheFirstScene()
        {
            using var w = new World();
            var api = Managers(w, DEFINE.SCENE_HOME_ACCOUNT);
            SignedIn(api);
            PlayerPrefs.SetString("Sub_UnSub", "1");
            var popup = Screen<HomeAccountLogoutPopup>();

            popup.OnClickYes();
            World.RunUntil(() => Scene() == DEFINE.SCENE_FIRST_SCENE, what: "the logout");

            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));
            Assert.False(PlayerPrefs.HasKey("Sub_UnSub"));
            Assert.Null(api.userInfo);
            Assert.True(DataManager.Instance.jalnenixKeyBool.isLogOut);
        }

        [Fact]
        public void Devices_AreListedAndAnotherDeviceIsRemovedButNotThisOne()
        {
            using var w = new World();
            var api = Managers(w, DEFINE.SCENE_HOME_ACCOUNT);
            var u = SignedIn(api);
            DataManager.Instance.jalnenixKeyProfile.deviceId = "this-pc";
            u.Devices.Add(new Server.ServerDevice { DeviceId = "this-pc", Model = "PC" });
            u.Devices.Add(new Server.ServerDevice { DeviceId = "old-tablet", Model = "Tablet" });
            var row = Screen<Device>();
            row.gameObject.SetActive(false);
            var panel = Screen<PanelQuanLyThietBi>(scene: p => World.Set(p, "DevicePrefab", row.gameObject));
            World.RunUntil(() => ((System.Collections.Generic.List<Device>)World.Get(panel, "devices")).Count == 2, what: "the device list");
            var rows = (System.Collections.Generic.List<Device>)World.Get(panel, "devices");
            Assert.Equal(new[] { "PC", "Tablet" }, rows.Select(d => d.nameDevice.text));
            Assert.False(rows[0].ButtonDelete.gameObject.activeSelf);

            rows[1].ButtonDelete.onClick.Invoke();
            Assert.True(Shown(panel, "confirmPopup"));
            panel.OnClickYes();
            World.RunUntil(() => !rows[1], what: "removing the device");

            Assert.Equal(new[] { "this-pc" }, u.Devices.Select(d => d.DeviceId));
            Assert.False(Shown(panel, "confirmPopup"));
        }

        [Fact]
        public void DeleteAccount_AfterTheParentGateTheServerDeactivatesItAndTheDeviceForgetsIt()
        {
            using var w = new World();
            var api = Managers(w, DEFINE.SCENE_HOME_ACCOUNT);
            var u = SignedIn(api);
            var panel = Screen<DeactiveAccountPanel>(scene: p => ((Component)World.Get(p, "step_2")).gameObject.AddComponent<AudioSource>());
            var gate = (global::Home.ParentGade.ParentGateView)World.Get(panel, "step_2");
            Assert.True(Shown(panel, "step_1"));

            panel.OnClickNext();
            World.Frames();
            Assert.True(gate.gameObject.activeSelf);
            foreach (var digit in AccountFormTests.Answer(gate).ToString()) gate.OnValueChangeClicked(digit.ToString());
            Assert.True(Shown(panel, "step_3"));
            panel.OnClickConfirm();
            World.RunUntil(() => Scene() == DEFINE.SCENE_FIRST_SCENE, what: "leaving the account");
            World.RunUntil(() => World.Server.State.UserById(u.Id) == null, what: "the deactivation");

            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_USER_ID));
            Assert.Null(api.userInfo);
        }

        [Fact]
        public void AgeGroup_TheChosenAgeIsKeptAndSentWithThePhone()
        {
            using var w = new World();
            var api = Managers(w, "FirstScene");
            var u = SignedIn(api, NewPhone());
            var items = new System.Collections.Generic.List<AgeCategory>();
            var picker = Screen<AgeCategoryController>(scene: c =>
            {
                foreach (var age in new[] { 4, 5, 6 })
                    items.Add(Screen<AgeCategory>(c.transform, a => { a.age = age; a.categoryController = c; }));
                c.ageCategories = items;
            });
            picker.Phone.inputPhone.text = u.Phone;
            int before; lock (World.Server.State.Lock) before = World.Server.State.Logs.Count;

            items[1].AgeSelect();
            World.RunUntil(() => { lock (World.Server.State.Lock) return World.Server.State.Logs.Skip(before).Any(l => l.Kind == "age"); }, what: "sending the age");

            Server.ServerRecord sent; lock (World.Server.State.Lock) sent = World.Server.State.Logs.Skip(before).Single(l => l.Kind == "age");
            Assert.Equal("5", sent["age"]);
            Assert.Equal(u.Phone, sent["phone"].Replace("-", ""));
            Assert.Equal(u.ProfileId.ToString(), sent["profileid"]);
            Assert.Equal("5", PlayerPrefs.GetString(DataInfo.YEAR_OF_USER));
            Assert.Equal(Color.white, (Color)((TMP_Text)World.Get(items[1], "textAge")).color);
            Assert.NotEqual(Color.white, (Color)((TMP_Text)World.Get(items[0], "textAge")).color);
        }

        [Fact]
        public void Language_TheChosenOneIsAppliedAndRemembered()
        {
            using var w = new World();
            var api = Managers(w, DEFINE.SCENE_HOME_ACCOUNT);
            api.dataConfig = new DataConfig { data = new NodeDataConfig { enable = 1 } };
            var before = Lean.Localization.LeanLocalization.CurrentLanguage;
            try
            {
                Lean.Localization.LeanLocalization.CurrentLanguage = "Vietnamese";
                PlayerPrefs.SetString("Sub_UnSub", "1");
                var picker = Screen<LanguageController>();
                Assert.True(((Toggle)World.Get(picker, "toggle_VN")).isOn);

                picker.SetCurrentLanguage("English");
                picker.SetLanguageByString();
                World.Frames();

                Assert.Equal("English", Lean.Localization.LeanLocalization.CurrentLanguage);
                Assert.Equal("English", FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, ""));
                Assert.Equal("0", PlayerPrefs.GetString("Sub_UnSub"));
                Assert.False(picker);
            }
            finally { Lean.Localization.LeanLocalization.CurrentLanguage = before; }
        }

        static RegisterLoginController_Indo Indo() => Screen<RegisterLoginController_Indo>(scene: c => c.form = Screen<RegisterLoginForm_Indo>(c.transform, f =>
        {
            f.register_Indo = Screen<Register_Indo>(f.transform);
            f.verifyPhone_Indo = Screen<VerifyPhone_Indo>(f.transform);
            f.activeCode_Indo = Screen<ActiveCode_Indo>(f.transform);
            f.forgotPassword_Indo = Screen<ForgotPassword_Indo>(f.transform);
            foreach (var part in new Component[] { f.register_Indo, f.verifyPhone_Indo, f.activeCode_Indo, f.forgotPassword_Indo }) part.gameObject.SetActive(false);
        }));

        [Fact]
        public void IndonesianRegister_ATrialAccountThenTheFormThenTheOtpLeadToTheActivationCode()
        {
            using var w = new World();
            Managers(w, "FirstScene");
            var root = Indo();
            var phone = NewPhone();

            root.ShowRegister();
            World.RunUntil(() => root.form.register_Indo.gameObject.activeSelf, what: "the trial account");
            var trialId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            Assert.NotNull(World.Server.State.UserById(trialId));
            var form = root.form.register_Indo;
            form.fullName.text = "budi" + phone;
            form.password.text = form.rePassword.text = "rahasia1";
            form.phoneNumbers.text = phone;
            form.email.text = "budi@mail.example";
            root.ConfirmRegister();
            World.RunUntil(() => root.form.verifyPhone_Indo.gameObject.activeSelf, what: "the OTP request");

            var u = World.Server.State.UserByName("budi" + phone);
            Assert.Equal("rahasia1", u.Password);
            Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            root.form.verifyPhone_Indo.otp.text = LastOtp(phone);
            root.VerifyOTP();
            World.RunUntil(() => root.form.activeCode_Indo.gameObject.activeSelf, what: "the phone check");
            Assert.Equal(1, u.PhoneValidated);
        }

        [Fact]
        public void IndonesianForgotPassword_AKnownPhoneShowsTheSuccessPanel()
        {
            using var w = new World();
            Managers(w, "FirstScene");
            var root = Indo();
            var u = World.Server.State.CreateUser(phone: NewPhone());

            root.OnClickForgotPassword();
            root.form.forgotPassword_Indo.inputEmailOrPhone.text = u.Phone;
            root.ForgotPassword();
            World.RunUntil(() => root.form.forgotPassword_Indo.successPanel.activeSelf, what: "the reset request");
            Assert.Contains(u.Phone, root.form.forgotPassword_Indo.content.text);
        }

        [Fact]
        public void LoginByPhone_AWrongOtpIsShownAndSignsNothingIn()
        {
            using var w = new World();
            Managers(w);
            var u = World.Server.State.CreateUser(phone: NewPhone());
            var form = Screen<OnboardingForgotStepPhone>();
            Enter(form, "inputPhone", u.Phone);
            form.OnClickNext();
            World.RunUntil(() => Shown(form, "inputOTPStep"), what: "the OTP request");

            Enter(form, "inputOTP", LastOtp(u.Phone) == "000000" ? "111111" : "000000");
            form.OnVerifyOTP();
            World.RunUntil(() => Shown(form, "errorOTP"), what: "the refusal");
            World.Frames(10);

            Assert.Equal("Class_FirstScene", Scene());
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));
            Assert.True(Shown(form, "inputOTPStep"));
        }
    }
}
