/*
 * Runs the app's account flows from start to finish as xUnit tests. Each test builds a World,
 * starts a scene for a newly created server user (or for no user), and calls the same handler
 * methods that the UI buttons call. It then checks two things: what is visible (active panels,
 * texts, the current scene) and what reached the server state and PlayerPrefs. Helpers build on
 * each other: Home loads the home, ToAccount passes the parent gate, Settings opens the settings
 * panel, and AccountLogin and SignIn start from the first scene. Server state is read inside a
 * lock on its Lock object. The second half reaches the older account screens through the Math
 * map's gift box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// The account jobs from the start: the scenes the host builds, reached and worked through the
    /// app's own handlers, against the stand-in server.
    /// </summary>
    public class AccountJobTests
    {
        /// <summary>Nothing the app ran threw.</summary>
        static void Clean(World w) => Assert.True(w.Faults.Count == 0, string.Join("\n", w.Faults));
        /// <summary>
        /// Returns the active Unity scene's name. Tests compare it with the DEFINE or Define scene
        /// constants to check where a flow ended up.
        /// </summary>
        static string Scene() => SceneManager.GetActiveScene().name;
        /// <summary>
        /// Reads a private field by name through World.Get, casts it to TMP_Text and returns its
        /// text. The cast throws if the field holds any other type.
        /// </summary>
        static string Text(object c, string field) => ((TMP_Text)World.Get(c, field)).text;
        /// <summary>
        /// Types into a form by setting a TMP_InputField's text directly. No key presses are
        /// simulated, so only what the app reads from .text on submit matters.
        /// </summary>
        static void Enter(object c, string field, string text) => ((TMP_InputField)World.Get(c, field)).text = text;
        /// <summary>
        /// Handles fields of either kind. A Component reports its GameObject's activeSelf, and
        /// anything else is cast to GameObject. activeSelf ignores parents, so a panel counts as
        /// shown even when a parent is hidden.
        /// </summary>
        static bool Shown(object c, string field) => World.Get(c, field) is Component x ? x.gameObject.activeSelf : ((GameObject)World.Get(c, field)).activeSelf;
        /// <summary>
        /// Returns the newest code sent to that phone, reading SentOtps under the state's lock.
        /// Because it uses Last, a resent code wins over an earlier one. It throws if nothing was
        /// sent to the phone.
        /// </summary>
        static string LastOtp(string phone) { lock (World.Server.State.Lock) return World.Server.State.SentOtps.Last(o => o.Phone == phone).Code; }
        /// <summary>
        /// Builds "09" plus eight zero-padded digits; for example, 4213 becomes 0900004213. The
        /// value comes from a cryptographic RNG, so two tests rarely draw the same phone.
        /// </summary>
        static string NewPhone() => "09" + System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 100000000).ToString("D8");
        /// <summary>
        /// Names are "kid" plus the first eight hex characters of a new Guid, so users from
        /// different tests do not clash on username. The phone defaults to the empty string.
        /// </summary>
        static Server.ServerUser NewUser(string phone = "", string password = "secret1") =>
            World.Server.State.CreateUser("kid" + Guid.NewGuid().ToString("N").Substring(0, 8), password, phone);

        /// <summary>The home's parent gate, as the account button opens it.</summary>
        static JalnenixParentGate OpenGate()
        {
            // The bottom menu's account handler opens the gate. One frame lets it appear before
            // Find looks for it.
            World.Find<MenuBottomController>().OnClickAccount();
            World.Frames();
            return World.Find<JalnenixParentGate>();
        }

        /// <summary>
        /// Each digit d is found as the keypad child named d.ToString() (7 finds "7"), and that
        /// button's onClick is invoked, in the order given. Transform.Find returns null for a
        /// missing child, so GetComponent would then throw.
        /// </summary>
        static void Press(GameObject keypad, IEnumerable<int> digits)
        {
            foreach (var d in digits) keypad.transform.Find(d.ToString()).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// The gate's private listDA is cast to a list of digits. Pressing those digits back in is
        /// how ToAccount and the parent gate test pass the gate.
        /// </summary>
        static List<int> Answer(JalnenixParentGate gate) => (List<int>)World.Get(gate, "listDA");

        /// <summary>The home, once its loading panel is gone, for u (a child who has picked a gender: no intro).</summary>
        static void Home(World w, Server.ServerUser u)
        {
            // Marking the gender as already picked keeps the gender intro from opening.
            // GenderIntro leaves it false so that the intro does appear.
            u.UpdatedGender = true;
            w.Start(DEFINE.SCENE_HOME, u);
            // Gives the loading panel ten frames to go before callers look for home objects.
            World.Frames(10);
        }

        /// <summary>The account scene, as a parent reaches it from the home.</summary>
        static void Account(World w, Server.ServerUser u)
        {
            Home(w, u);
            ToAccount();
        }

        /// <summary>From the loaded home to the account scene, through the parent gate.</summary>
        internal static void ToAccount()
        {
            // Opens the gate and presses its own answer. A passed gate leads to the account scene,
            // which Reach is given, and thirty frames let that scene's panels set up.
            var gate = OpenGate();
            Press(gate.Input, Answer(gate));
            World.Reach(DEFINE.SCENE_HOME_ACCOUNT);
            World.Frames(30);
        }

        /// <summary>The account's settings panel, as its button opens it.</summary>
        static HomeAccountSetupAccount Settings()
        {
            // The settings panel does not exist until this handler runs, so Find is retried until
            // it returns one. Five more frames let the panel fill before it is returned.
            World.Find<HomeAccountController>().OnClickSettingAccount();
            World.RunUntil(() => World.Find<HomeAccountSetupAccount>() != null, 300, "opening the settings");
            World.Frames(5);
            return World.Find<HomeAccountSetupAccount>();
        }

        /// <summary>The login choices of the first scene, as "I have an account" opens them.</summary>
        static OnboardingLogin Login(World w)
        {
            w.Start(DEFINE.SCENE_FIRST_SCENE);
            World.Find<OnboardingMain>().OnClickHasAccount();
            World.Frames(2);
            var login = World.Find<OnboardingLogin>();
            // Unlike Shown, activeInHierarchy also needs every parent to be active, so this checks
            // that the login choices are really visible.
            Assert.True(login.gameObject.activeInHierarchy);
            return login;
        }

        /// <summary>The login by name and password, as its choice opens it.</summary>
        static OnboardingLoginByAccount AccountLogin(World w)
        {
            Login(w).OnClickLoginByAccount();
            World.Frames(2);
            return World.Find<OnboardingLoginByAccount>();
        }

        /// <summary>The home, as the app loads it, once it holds the week's lessons.</summary>
        static IxtaNix.HomeManager HomeLessons()
        {
            // Lessons arrive after the scene is active, so the check repeats until either list is
            // non-empty. Counting learned lessons too lets a user whose week is already done pass.
            World.Reach(DEFINE.SCENE_HOME);
            var home = World.Find<IxtaNix.HomeManager>();
            World.RunUntil(() => home._lessonNormal.Count + home._lessonLearned.Count > 0, 900, "the home's lessons");
            return home;
        }

        /// <summary>u signed in on this world's device (its data folder) by name and password; the home once it has loaded its lessons.</summary>
        static void SignIn(World w, Server.ServerUser u)
        {
            // Opens the name-and-password form, fills it from the server user's own fields,
            // submits, and waits for a home with lessons. This is the sign-in the device test runs
            // twice.
            var form = AccountLogin(w);
            Enter(form, "_ipfUsername", u.Username);
            Enter(form, "_ipfPassword", u.Password);
            form.OnClickLogin();
            HomeLessons();
            // A second, as a child looks at the home before tapping (its delayed checks run).
            World.Frames(30);
        }

        /// <summary>
        /// The username is padded with spaces and the password is only spaces. The first submit
        /// must show INVALID_ACCOUNT_INFO and store no token, so a blank password is judged after
        /// trimming. The second submit has a trailing space on the password and must still sign in.
        /// </summary>
        [Fact]
        public void LoginByAccount_ABlankPasswordIsRefused_TheRightOneSignsInAndGoesHome()
        {
            using var w = new World();
            var u = NewUser(password: "pw-123456");
            var form = AccountLogin(w);
            // _error is read as a GameObject, and its TMP_Text child carries the message checked
            // below.
            var error = (GameObject)World.Get(form, "_error");

            Enter(form, "_ipfUsername", " " + u.Username + " ");
            Enter(form, "_ipfPassword", "   ");
            form.OnClickLogin();
            Assert.True(error.activeSelf);
            Assert.Equal(StringLibrary.INVALID_ACCOUNT_INFO, error.GetComponent<TMP_Text>().text);
            // Five extra frames give any late reply time to write a token, so the absence check is
            // not just early.
            World.Frames(5);
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));

            Enter(form, "_ipfPassword", "pw-123456 ");
            form.OnClickLogin();
            // Reaching the home scene shows the corrected password was accepted despite its
            // trailing space.
            World.Reach(DEFINE.SCENE_HOME);

            // The -1 default tells a missing id apart from any stored id, including zero.
            Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            // The device must keep exactly the token the server holds for that user.
            Assert.Equal(World.Server.State.TokenOf(u), PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
            Clean(w);
        }

        /// <summary>
        /// Phone login first sends a wrong code, which must show errorOTP, keep the first scene and
        /// store no token. It then sends the server's real code on the same form, which must store
        /// both the user id and the profile id.
        /// </summary>
        [Fact]
        public void LoginByPhone_AWrongOtpIsRefused_TheOneTheServerSentSignsInAndGoesHome()
        {
            using var w = new World();
            var u = NewUser(NewPhone());
            Login(w).OnClickByPhone();
            World.Frames(2);
            var form = World.Find<OnboardingForgotStepPhone>();

            // The trailing space checks that the phone is trimmed before the OTP request.
            Enter(form, "inputPhone", u.Phone + " ");
            form.OnClickNext();
            World.RunUntil(() => Shown(form, "inputOTPStep"), 300, "the OTP request");
            // The number shown is masked. Only the "***" part is checked, not the exact format.
            Assert.Contains("***", Text(form, "toPhoneNumbers"));
            // Picks a code that cannot match. If the server's last code happens to be 000000 the
            // guess is 111111, otherwise it is 000000.
            Enter(form, "inputOTP", LastOtp(u.Phone) == "000000" ? "111111" : "000000");
            form.OnVerifyOTP();
            World.RunUntil(() => Shown(form, "errorOTP"), 300, "the refusal");
            // Ten frames after the refusal show the scene did not change late.
            World.Frames(10);
            Assert.Equal(DEFINE.SCENE_FIRST_SCENE, Scene());
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));

            // The same form is reused. LastOtp still returns the code from the one request made.
            Enter(form, "inputOTP", LastOtp(u.Phone));
            form.OnVerifyOTP();
            World.Reach(DEFINE.SCENE_HOME);
            Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(u.ProfileId, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            Clean(w);
        }

        /// <summary>
        /// Here the OTP itself is right, but no account owns the phone. The app must refuse, stay
        /// on the first scene and save no token.
        /// </summary>
        [Fact]
        public void LoginByPhone_AnUnregisteredPhoneWithItsRightOtpIsRefusedAndStaysOnTheForm()
        {
            using var w = new World();
            var phone = NewPhone();
            Login(w).OnClickByPhone();
            World.Frames(2);
            var form = World.Find<OnboardingForgotStepPhone>();

            Enter(form, "inputPhone", phone);
            form.OnClickNext();
            World.RunUntil(() => Shown(form, "inputOTPStep"), 300, "the OTP request");
            Enter(form, "inputOTP", LastOtp(phone));
            form.OnVerifyOTP();
            World.RunUntil(() => Shown(form, "errorOTP"), 300, "the refusal");
            World.Frames(10);
            Assert.Equal(DEFINE.SCENE_FIRST_SCENE, Scene());
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));
            Clean(w);
        }

        /// <summary>The trial sign-up's phone entry, as "learn for free" opens it with a new trial account.</summary>
        static TrialPhoneInputValidateController TrialPhone(World w)
        {
            // "Learn for free" creates a trial account before the phone form becomes active. The
            // check waits on that activation, so KEY_USER_ID already holds the trial's id when
            // this returns.
            w.Start(DEFINE.SCENE_FIRST_SCENE);
            World.Find<OnboardingMain>().OnClickRegister();
            var form = World.Find<TrialPhoneInputValidateController>();
            World.RunUntil(() => form.gameObject.activeInHierarchy, 300, "the trial account");
            return form;
        }

        /// <summary>
        /// A phone no account has is saved on the trial account itself. The stored user id stays
        /// the trial's, and the home loads the listed week in order, since Assert.Equal compares
        /// sequences item by item.
        /// </summary>
        [Fact]
        public void TrialSignUp_ANewPhoneIsSavedOnTheNewTrialAccountAndTheHomeLoadsItsLessons()
        {
            using var w = new World();
            var form = TrialPhone(w);
            // Looks up the trial user by the id the app stored. The same object is checked after
            // the submit to see the server updated it.
            var trial = World.Server.State.UserById(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            var phone = NewPhone();

            Enter(form, "inputPhone", phone);
            form.OnClickVaoHoc();
            var home = HomeLessons();

            Assert.Equal(phone, trial.Phone);
            Assert.Equal(trial.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            // Level 1's first week.
            Assert.Equal(new[] { 111, 112 }, home._lessonNormal.Select(l => l._id));
            Clean(w);
        }

        /// <summary>
        /// The owner is created after the trial form opens. Entering the owner's phone must make
        /// the app ask to verify it through verifyPhonePanel, then through an OTP. The app must
        /// then sign in to the owner, not the trial, and mark the phone validated as 1.
        /// </summary>
        [Fact]
        public void TrialSignUp_APhoneOfAnAccountAsksTheOtpThenSignsInToThatAccount()
        {
            using var w = new World();
            var form = TrialPhone(w);
            var owner = NewUser(NewPhone());

            Enter(form, "inputPhone", owner.Phone);
            form.OnClickVaoHoc();
            World.RunUntil(() => Shown(form, "verifyPhonePanel"), 300, "the phone check");
            form.OnClickVerifyPhone();
            World.RunUntil(() => Shown(form, "inputOTPStep"), 300, "the OTP request");
            Enter(form, "inputOTP", LastOtp(owner.Phone));
            form.OnVerifyOTP();
            World.Reach(DEFINE.SCENE_HOME);

            Assert.Equal(owner.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(1, owner.PhoneValidated);
            Clean(w);
        }

        /// <summary>
        /// Wrong keys shift each answer digit by one modulo 10; for example, 3,9,0 becomes 4,0,1,
        /// so no key matches its place. After forty frames the gate must be gone.
        /// Assert.False(gate) relies on Unity's bool conversion being false for a destroyed object.
        /// The home scene must stay. A fresh gate answered correctly must reach the account, whose
        /// bottom menu returns home.
        /// </summary>
        [Fact]
        public void ParentGate_WrongKeysCloseIt_TheNumbersShownOpenTheAccount_WhoseMenuGoesHome()
        {
            using var w = new World();
            Home(w, NewUser());
            var gate = OpenGate();
            var answer = Answer(gate);
            // Because every pressed digit differs from the answer, the refusal does not depend on
            // the random numbers the gate shows.
            Press(gate.Input, answer.Select(d => (d + 1) % 10));
            World.Frames(40);
            Assert.False(gate);
            Assert.Equal(DEFINE.SCENE_HOME, Scene());

            // OpenGate is called again because the first gate object was destroyed. The new gate
            // has its own answer.
            gate = OpenGate();
            Press(gate.Input, Answer(gate));
            World.Reach(DEFINE.SCENE_HOME_ACCOUNT);
            World.Frames(30);
            World.Find<MenuBottomController>().OnClickHome();
            World.Reach(DEFINE.SCENE_HOME);
            Clean(w);
        }

        /// <summary>
        /// Counts activation attempts so far, under the lock. Tests take this count before
        /// submitting so they can isolate their own attempt.
        /// </summary>
        static int Attempts() { lock (World.Server.State.Lock) return World.Server.State.ActivationAttempts.Count; }

        /// <summary>The server got the one code sent since before, and u is still unpaid.</summary>
        static void Refused(int before, Server.ServerUser u)
        {
            // Single throws unless exactly one attempt arrived after before. That attempt's code
            // must equal the typed text, and the user must still have zero VIP days, so a refused
            // code gives no access.
            lock (World.Server.State.Lock) Assert.Equal("ENG-2024-ABCD", World.Server.State.ActivationAttempts.Skip(before).Single()["code"]);
            Assert.Equal(0, u.VipDays);
        }

        /// <summary>
        /// A code submitted from the account's panel reaches the server, which refuses it. The
        /// failure panel must show, the success panel must not, and the confirm button must be
        /// enabled again.
        /// </summary>
        [Fact]
        public void ActivationCode_TheServerRefusesItAndTheFailurePanelShows()
        {
            using var w = new World();
            var u = NewUser();
            Account(w, u);
            World.Find<HomeAccountController>().OnClickActiveCode();
            World.RunUntil(() => World.Find<OnboardingActiveCode>() != null, 300, "opening the code panel");
            var panel = World.Find<OnboardingActiveCode>();
            var before = Attempts();

            ((InputField)World.Get(panel, "_ipfCode")).text = "ENG-2024-ABCD";
            panel.OnClickAceptActiveCode();
            World.RunUntil(() => Shown(panel, "_panelActiveFail"), 300, "the refused code");

            Refused(before, u);
            Assert.True(((Button)World.Get(panel, "_btnConfirm")).enabled);
            Assert.False(Shown(panel, "_panelActiveSuccess"));
            Clean(w);
        }

        /// <summary>
        /// A user with a phone edits three things in turn. The padded name "  Be Na " must be
        /// stored and shown as "Be Na". The password must be stored as typed. A new phone goes
        /// through its own OTP.
        /// </summary>
        [Fact]
        public void EditProfile_TheNameThePasswordAndThePhoneAreSavedOnTheServer()
        {
            using var w = new World();
            var u = NewUser(NewPhone());
            Account(w, u);
            var setup = Settings();
            setup.OnClickInfoAccount();
            World.RunUntil(() => Shown(setup, "_panelInfoAccount"), 300, "opening the profile");
            var info = World.Find<HomeAccountInfo>();
            World.Frames();
            Assert.Equal(u.Username, Text(info, "_txtUserName"));

            info.OnClickName();
            Enter(info, "_ipfResultInfo", "  Be Na ");
            info.OnClickConfirmEditInfo();
            // The edit panel closing is the sign that the server answered. Only then is the server
            // user's name read.
            World.RunUntil(() => !Shown(info, "_panelEditInfo"), 300, "saving the name");
            Assert.Equal("Be Na", u.FullName);
            Assert.Equal("Be Na", Text(info, "_txtName"));

            info.OnClickPassword();
            Enter(info, "_ipfResultPassword", "new-pass9");
            info.OnClickConfirmEditPassword();
            World.RunUntil(() => !Shown(info, "_panelEditPassword"), 300, "saving the password");
            Assert.Equal("new-pass9", u.Password);

            var phone = NewPhone();
            info.OnClickPhone();
            // The phone editor is a separate UpdatePhoneController that the profile opens.
            // Entering a number and verifying sends the OTP that is read back below.
            var update = World.Find<UpdatePhoneController>();
            Assert.True(update.gameObject.activeInHierarchy);
            Enter(update, "inputPhone", phone);
            update.OnClickVerify();
            World.RunUntil(() => Shown(update, "inputOTPStep"), 300, "the OTP request");
            Enter(update, "inputOTP", LastOtp(phone));
            update.OnVerifyOTP();
            // After the OTP the controller destroys itself while the account reloads, so the check
            // waits for Unity's destroyed-is-false. The wait allows 600 rather than 300.
            World.RunUntil(() => !update, 600, "reloading the account");
            Assert.Equal(phone, u.Phone);
            Clean(w);
        }

        [Fact]
        public void Logout_WipesTheSessionAndGoesToTheFirstScene()
        {
            using var w = new World();
            Account(w, NewUser());
            // Sets an extra key before logging out, so the test can see logout delete it along
            // with the token.
            PlayerPrefs.SetString("Sub_UnSub", "1");
            Settings().OnClickLogOut();
            World.RunUntil(() => World.Find<HomeAccountLogoutPopup>() != null, 300, "the logout popup");

            World.Find<HomeAccountLogoutPopup>().OnClickYes();
            World.Reach(DEFINE.SCENE_FIRST_SCENE);

            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));
            Assert.False(PlayerPrefs.HasKey("Sub_UnSub"));
            // Logout must also drop the cached user info on the APIRequest singleton.
            Assert.Null(APIRequest.instance.userInfo);
            Clean(w);
        }

        /// <summary>Offline the server keeps the account, but the device still forgets it and nothing throws.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DeleteAccount_AfterTheSumGateTheServerDeactivatesItAndTheDeviceForgetsIt(bool online)
        {
            // The same delete path runs twice. With the network on, the server must remove the
            // user. With it off, the server still has the user after sixty frames. In both cases
            // the app returns to the first scene and forgets KEY_USER_ID.
            using var w = new World();
            var u = NewUser();
            Account(w, u);
            World.Find<HomeAccountController>().OnClickAccountDeactive();
            World.RunUntil(() => World.Find<DeactiveAccountPanel>() != null, 300, "the delete panel");
            var panel = World.Find<DeactiveAccountPanel>();
            World.Frames(2);
            // Deleting has three steps: step_1 must show first, Next opens the step_2 parent gate,
            // and a correct answer shows step_3.
            Assert.True(Shown(panel, "step_1"));

            panel.OnClickNext();
            World.Frames(2);
            var gate = (global::Home.ParentGade.ParentGateView)World.Get(panel, "step_2");
            Assert.True(gate.gameObject.activeSelf);
            // The gate's answer is a number from another test class's helper. Its decimal digits
            // are typed one at a time as strings through the handler the gate's keys call.
            foreach (var digit in AccountFormTests.Answer(gate).ToString()) gate.OnValueChangeClicked(digit.ToString());
            Assert.True(Shown(panel, "step_3"));
            // Clearing ServerOverride is how these tests cut the network. It is cleared only after
            // the gate, so everything before the confirm still runs online.
            if (!online) UnityEngine.Networking.UnityWebRequest.ServerOverride = null;
            panel.OnClickConfirm();
            World.Reach(DEFINE.SCENE_FIRST_SCENE);
            // Online, the check waits until the server no longer knows the id. Offline, sixty
            // frames pass and the user must still exist.
            if (online) World.RunUntil(() => World.Server.State.UserById(u.Id) == null, 300, "the deactivation");
            else { World.Frames(60); Assert.NotNull(World.Server.State.UserById(u.Id)); }

            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_USER_ID));
            Clean(w);
        }

        [Fact]
        public void Devices_TheParentVerifiesThePhoneByOtp_ThenRemovesAnotherDeviceButNotThisOne_OfflineTheErrorShows()
        {
            // The user is marked as having picked a gender, so neither sign-in opens the intro.
            var u = NewUser(NewPhone());
            u.UpdatedGender = true;
            string tablet;
            // A first World signs the same user in and keeps that world's deviceUniqueIdentifier
            // as the other device. The test relies on each World having its own identifier, since
            // the list below must hold two distinct rows.
            using (var before = new World()) { SignIn(before, u); tablet = SystemInfo.deviceUniqueIdentifier; }
            using var w = new World();
            SignIn(w, u);
            ToAccount();
            Settings().OnClickManagerDevice();
            var panel = World.Find<PanelQuanLyThietBi>();
            // With the phone not yet validated, the device manager first shows its verify-phone
            // popup.
            Assert.True(Shown(panel, "verifyPhonePopup"));

            panel.OnClickVerifyPhone();
            var update = World.Find<UpdatePhoneController>();
            World.RunUntil(() => Shown(update, "inputOTPStep"), 300, "the OTP request");
            Enter(update, "inputOTP", LastOtp(u.Phone));
            update.OnVerifyOTP();
            // The phone editor destroys itself once the OTP is accepted. Settings are then
            // reopened, and the popup must no longer show.
            World.RunUntil(() => !update, 600, "reloading the account");
            World.Frames(30);
            Settings().OnClickManagerDevice();
            panel = World.Find<PanelQuanLyThietBi>();
            Assert.False(Shown(panel, "verifyPhonePopup"));
            Assert.Equal(1, u.PhoneValidated);

            // The private devices list fills after the server replies, so the check waits for both
            // rows.
            var rows = (List<Device>)World.Get(panel, "devices");
            World.RunUntil(() => rows.Count == 2, 300, "the device list");
            // The row for the current device must hide its delete button, so a device cannot
            // remove itself here.
            Assert.False(rows.Single(d => d.deviceID == SystemInfo.deviceUniqueIdentifier).ButtonDelete.gameObject.activeSelf);
            var other = rows.Single(d => d.deviceID == tablet);
            // The network drops: the removal fails and says so; the device stays.
            var online = UnityEngine.Networking.UnityWebRequest.ServerOverride;
            UnityEngine.Networking.UnityWebRequest.ServerOverride = null;
            other.ButtonDelete.onClick.Invoke();
            panel.OnClickYes();
            // A non-empty OK label means the failure dialog's message was set. The row must still
            // exist, and the dialog is dismissed before the next try.
            World.RunUntil(() => PopupManager.Instance.okLabel.text != "", 300, "the failed removal's message");
            Assert.True(other);
            PopupManager.Instance.DismissDialog(true);
            UnityEngine.Networking.UnityWebRequest.ServerOverride = online;

            // With the network back, the delete button must open confirmPopup. Yes then removes
            // the row, whose destruction ends the wait.
            other.ButtonDelete.onClick.Invoke();
            Assert.True(Shown(panel, "confirmPopup"));
            panel.OnClickYes();
            World.RunUntil(() => !other, 300, "removing the device");

            // The server must keep exactly one device, this world's.
            Assert.Equal(new[] { SystemInfo.deviceUniqueIdentifier }, u.Devices.Select(d => d.DeviceId));
            Clean(w);
        }

        [Fact]
        public void Language_TheOnePickedInTheAccountIsAppliedAndRemembered()
        {
            using var w = new World();
            // CurrentLanguage is static and outlives the World, so it is restored in finally to
            // keep the change from leaking into other tests.
            var before = Lean.Localization.LeanLocalization.CurrentLanguage;
            try
            {
                Account(w, NewUser());
                Settings().OnClickLanguage();
                World.RunUntil(() => World.Find<LanguageController>() != null, 300, "the language panel");
                var picker = World.Find<LanguageController>();
                World.Frames();
                // The Vietnamese toggle is checked first, as the language in effect before any
                // pick.
                Assert.True(((Toggle)World.Get(picker, "toggle_VN")).isOn);

                // Picking a language and applying it are separate calls, in this order.
                picker.SetCurrentLanguage("English");
                picker.SetLanguageByString();
                World.Frames();

                Assert.Equal("English", Lean.Localization.LeanLocalization.CurrentLanguage);
                // The pick is stored in FileBasedPrefs, not PlayerPrefs, under
                // KEY_SET_LANGUAGE_DONE. The picker must then be destroyed.
                Assert.Equal("English", FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, ""));
                Assert.False(picker);
                Clean(w);
            }
            finally { Lean.Localization.LeanLocalization.CurrentLanguage = before; }
        }

        /// <summary>
        /// UpdatedGender is left false, so the home opens the intro. Choosing true must disable
        /// both gender buttons at once, before any reply. The server must then record the pick,
        /// with true kept as Gender 1, and the intro must move to its second step.
        /// </summary>
        [Fact]
        public void GenderIntro_ANewAccountPicksAGender_TheButtonsLockAndTheServerKeepsIt()
        {
            using var w = new World();
            var u = NewUser();
            w.Start(DEFINE.SCENE_HOME, u);
            World.RunUntil(() => World.Find<L1NewClass_IntroPanel>() != null, 600, "the intro");
            var intro = World.Find<L1NewClass_IntroPanel>();

            intro.ChooseGender(true);
            Assert.Equal(new[] { false, false }, ((List<Button>)World.Get(intro, "genderButtons")).Select(b => b.interactable));
            World.RunUntil(() => u.UpdatedGender, 300, "saving the gender");
            Assert.Equal(1, u.Gender);
            World.RunUntil(() => ((GameObject)World.Get(intro, "step_2")).activeSelf, 300, "the intro's second step");
            Clean(w);
        }
        // The older account screens: the parents' account (HomeAccount), reached by a non-VIP user's gift box on the
        // Math map, and the older first scenes its logout opens.

        /// <summary>The older parents' account, as the Math map's gift box opens it for a non-VIP user once the parent gate is passed.</summary>
        internal static PanelAccountDetail OlderAccount(World w, Server.ServerUser u)
        {
            // Loads the home, opens Math, and waits for its lessons. The gift box then opens a
            // ParentGateMath.
            Home(w, u);
            World.Find<IxtaNix.HomeManager>().OnClickMath();
            World.Reach("Math_1");
            var math = World.Find<MathManager>();
            World.RunUntil(() => math.mathLessons.Count > 0, 600, "the Math map");
            math.OnMoveToMHBLEnglish();
            ParentGateMath gate = null;
            // The lambda assigns gate as it checks. The wait also needs the gate's answer to hold
            // three digits, since the gate fills it after it appears.
            World.RunUntil(() => (gate = World.Find<ParentGateMath>()) != null && ((List<int>)World.Get(gate, "listDA")).Count == 3, 300, "the parent gate");
            Press(gate.Input, (List<int>)World.Get(gate, "listDA"));
            // This flow uses the Define constants rather than DEFINE.
            World.Reach(Define.SCENE_HOME_ACCOUNT);
            World.Frames(30);
            return World.Find<PanelAccountDetail>();
        }

        /// <summary>
        /// The older code entry must send exactly one attempt with the typed code. Its failure
        /// popup must read "Invalid activation code", confirm must stay enabled, and the success
        /// panel must stay hidden.
        /// </summary>
        [Fact]
        public void OlderActivationCode_TheServerRefusesItAndTheFailurePanelShows()
        {
            using var w = new World();
            var u = NewUser();
            OlderAccount(w, u).OnclikNhapMaKichHoat();
            var entry = World.Find<ActiveCodeController>();
            var before = Attempts();

            entry.activeCode.text = "ENG-2024-ABCD";
            entry.OnClickXacNhan();
            World.RunUntil(() => entry.activeFail.gameObject.activeSelf, 300, "the refused code");

            Refused(before, u);
            Assert.Equal("Invalid activation code", entry.activeFail.content.text);
            Assert.True(entry.confirm.enabled);
            Assert.False(entry.successPanel.gameObject.activeSelf);
            Clean(w);
        }

        /// <summary>
        /// The order form starts with the account's phone. Submitting with name and address empty
        /// must show the first and third error marks but not the second, and must create no order.
        /// </summary>
        [Fact]
        public void OlderOrderPage_TheFormMarksEmptyFields_OrdersUnpaid_ThenItsSecondStepRefusesAChildsBirthYearAndSendsAParents()
        {
            using var w = new World();
            var u = NewUser(NewPhone());
            var register = OlderAccount(w, u).ButtonDangKyMua.GetComponent<Button>();
            Assert.True(register.interactable);
            register.onClick.Invoke();
            // The order form sits under RegisterPanelCtrl as mBottomForm. Its three error marks
            // are taken as the first three children of mErrorText.
            var form = World.Find<RegisterPanelCtrl>().mBottomForm;
            World.Frames(2);
            var errors = Enumerable.Range(0, 3).Select(i => form.mErrorText.transform.GetChild(i).gameObject).ToList();
            Assert.Equal(u.Phone, form.mInputPhone.text);
            // The order count is taken first, so the order this test makes is the only one after
            // before.
            int before; lock (World.Server.State.Lock) before = World.Server.State.Orders.Count;

            form.OnRegister();
            Assert.Equal(new[] { true, false, true }, errors.Select(e => e.activeSelf));
            form.mInputName.text = "Tran B";
            form.mInputAddress.text = "5 Hang Ma";
            form.OnRegister();
            Server.ServerRecord order = null;
            // SingleOrDefault, read under the lock, returns null until the order arrives. It
            // throws if two arrive.
            World.RunUntil(() => { lock (World.Server.State.Lock) order = World.Server.State.Orders.Skip(before).SingleOrDefault(); return order != null; }, 300, "the order");

            Assert.Equal(("Tran B", u.Phone, "5 Hang Ma", u.Id.ToString()), (order["name"], order["phone"], order["address"], order["userid"]));

            MHBLForm2Controller step = null;
            World.RunUntil(() => (step = World.Find<MHBLForm2Controller>()) != null, 300, "the second step");
            World.Frames();
            Assert.True(Shown(step, "TypeUser"));
            step.ChooseParent();
            // d - '0' turns a digit character into its number; for example, '7' becomes 7. Typing
            // the current year minus five, a five-year-old parent, must show Error.
            foreach (var d in (DateTime.Now.Year - 5).ToString()) step.ChooseNumber(d - '0'); // a parent of five
            Assert.True(Shown(step, "Error"));
            // A year is four digits, so four deletes clear it before the current year minus thirty
            // is typed.
            for (int i = 0; i < 4; i++) step.DeleteNumber();
            foreach (var d in (DateTime.Now.Year - 30).ToString()) step.ChooseNumber(d - '0');
            World.RunUntil(() => Shown(step, "AgeConfirm"), 300, "the year's confirmation");
            step.ConfirmAge();
            World.RunUntil(() => Shown(step, "PopupSuccess"), 300, "the second step's order");

            // Skip(before + 1) leaves out the first order and keeps only the second step's
            // requests.
            List<Server.ServerRecord> sent; lock (World.Server.State.Lock) sent = World.Server.State.Orders.Skip(before + 1).ToList();
            // The step sends two requests in order, told apart by the last segment of their
            // routes: the parent flag, then the birthday.
            Assert.Equal(new[] { "orderPackageStep2Parent", "orderPackageStep2" }, sent.Select(o => o.Route.Split('/').Last()));
            Assert.Equal(("yes", (DateTime.Now.Year - 30).ToString(), u.Id.ToString()), (sent[0]["isParent"], sent[1]["parentBirthday"], sent[1]["userid"]));
            // Orders leave the user unpaid.
            Assert.Equal(0, u.VipDays);
            Clean(w);
        }

        /// <summary>
        /// The card shows the profile name. Editing it to "Bong Bi " and saving must store "Bong
        /// Bi", and the card must update. The birthday and gender must come back as the fixed
        /// values in the check.
        /// </summary>
        [Fact]
        public void OlderProfileCard_TheEditedNameIsSavedOnTheServerAndShownOnTheCard()
        {
            using var w = new World();
            var u = NewUser();
            OlderAccount(w, u).OnClickShowProfile();
            var profile = World.Find<EditForm>();
            World.Frames(2);
            var card = profile.showListProfile.card;
            Assert.Equal(u.ProfileName, card.nameText.text);

            card.OnEditButtonClicked();
            Assert.Equal(u.ProfileName, profile.editProfile.nameProfileText.text);
            profile.editProfile.nameProfileText.text = "Bong Bi ";
            profile.SaveProfile();
            World.RunUntil(() => !profile.editProfile.gameObject.activeSelf, 300, "saving the profile");

            Assert.Equal(("Bong Bi", "2015-05-05", 0), (u.ProfileName, u.Birthday, u.Gender));
            Assert.Equal("Bong Bi", card.nameText.text);
            Clean(w);
        }

        /// <summary>
        /// The older delete button opens the same DeactiveAccountPanel. Next must hide step_1 and
        /// show its parent gate in step_2.
        /// </summary>
        [Fact]
        public void OlderDeleteAccount_ThePanelGoesOnToItsParentGate()
        {
            using var w = new World();
            OlderAccount(w, NewUser()).OnClickDeleteAccount();
            var panel = World.Find<DeactiveAccountPanel>();
            World.Frames(2);
            Assert.True(Shown(panel, "step_1"));

            panel.OnClickNext();
            Assert.True(((global::Home.ParentGade.ParentGateView)World.Get(panel, "step_2")).gameObject.activeSelf);
            Assert.False(Shown(panel, "step_1"));
            Clean(w);
        }

        /// <summary>
        /// Each setting shows its state through its first child. Both marks start off. The gender
        /// button must turn only the gender mark on, and the server must then hold Gender 1, read
        /// under the lock.
        /// </summary>
        [Fact]
        public void OlderSettings_TheGenderToggleFlipsTheGenderMarkAndSendsIt_TheSubtitleMarkStays()
        {
            using var w = new World();
            var u = NewUser();
            var settings = OlderSettings(w, u);
            var gender = settings.GioiTinh.transform.GetChild(0).gameObject;
            var subtitle = settings.OnOffPhuDe.transform.GetChild(0).gameObject;
            Assert.Equal((false, false), (gender.activeSelf, subtitle.activeSelf));
            settings.OnClickButonGioiTinh();
            Assert.Equal((true, false), (gender.activeSelf, subtitle.activeSelf));
            World.RunUntil(() => { lock (World.Server.State.Lock) return u.Gender == 1; }, 300, "the gender's update");
            Clean(w);
        }

        /// <summary>
        /// With an unverified phone, the devices button shows a dialog. Dismissing it with false
        /// opens the phone check, which sends an OTP. Cancelling must close the check but keep the
        /// account scene and both EventDispatcher singletons alive.
        /// </summary>
        [Fact]
        public void OlderSettings_TheDevicesOfAnUnverifiedPhoneOpenItsCheckOverTheAccount_CancelledTheAccountKeepsItsEventHubs()
        {
            using var w = new World();
            var u = NewUser(NewPhone());
            OlderSettings(w, u).OnClickBtnDevices();
            PopupManager.Instance.DismissDialog(false);
            World.RunUntil(() => World.Find<PhoneValidateController>() != null, 300, "the phone check");
            World.RunUntil(() => { lock (World.Server.State.Lock) return World.Server.State.SentOtps.Any(o => o.Phone == u.Phone); }, 300, "the OTP");
            World.Find<PhoneValidateController>().CancelValidatePhone();
            World.Frames(5);

            Assert.Null(World.Find<PhoneValidateController>());
            Assert.Equal(Define.SCENE_HOME_ACCOUNT, Scene());
            Assert.True(IxtaNix.EventDispatcher.HasInstance());
            Assert.True(MATH_JALNENIX.EventDispatcher.HasInstance());
            Clean(w);
        }

        /// <summary>The older account's settings, as its button opens them.</summary>
        static UserConfigForm OlderSettings(World w, Server.ServerUser u)
        {
            // Opens the older account for the user, then its config form.
            OlderAccount(w, u).OnClickUserConfig();
            World.Frames(2);
            return World.Find<UserConfigForm>();
        }

        /// <summary>The logout of the older settings, confirmed, and the first scene it opens.</summary>
        static void OlderLogout(UserConfigForm settings, string scene)
        {
            // DismissDialog(true) confirms the logout popup. The scene is a parameter because the
            // Indonesian flow ends on its own first scene.
            settings.OnClickBtnLogOut();
            PopupManager.Instance.DismissDialog(true);
            World.Reach(scene);
            World.Frames(30);
        }

        /// <summary>The older first scene with a new trial account's phone step, as "learn for free" opens it.</summary>
        static RegisterLoginController OlderSignUp(World w)
        {
            // Logs out a throwaway user to reach the older first scene. "Learn for free" then
            // creates a trial account, whose profile form shows once that is done.
            OlderLogout(OlderSettings(w, NewUser()), Define.SCENE_FIRST_SCENE);
            var c = World.Find<RegisterLoginController>();
            c.ShowRegister();
            World.RunUntil(() => c.form.profile.gameObject.activeSelf, 300, "the trial account");
            return c;
        }

        /// <summary>
        /// The username has a leading space. A password one character off must be refused with its
        /// message, and the device must keep the trial's id. The right password with a trailing
        /// space must then sign in to the account.
        /// </summary>
        [Fact]
        public void OlderOfflineLogin_AWrongPasswordIsRefused_TheRightOneSignsInToTheAccountAndGoesHome()
        {
            using var w = new World();
            var c = OlderSignUp(w);
            var trial = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            var account = NewUser(password: "pw-654321");
            var form = c.form.profile.phone.formInputUserPass;

            form.username.text = " " + account.Username;
            form.password.text = "pw-654322";
            c.LoginOfflineUser();
            World.RunUntil(() => form.errror.text == "Wrong username or password", 300, "the refusal");
            // Thirty frames after the message show that no late sign-in or scene change follows.
            World.Frames(30);
            Assert.Equal(Define.SCENE_FIRST_SCENE, Scene());
            Assert.Equal(trial, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));

            form.password.text = "pw-654321 ";
            c.LoginOfflineUser();
            World.Reach(DEFINE.SCENE_HOME);

            Assert.Equal(account.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Clean(w);
        }

        /// <summary>
        /// A phone typed on the age screen and a chosen age must reach the server as one "age" log,
        /// sent with the device's profile id. The app must then go home.
        /// </summary>
        [Fact]
        public void OlderAgeGroup_TheChosenAgeIsSentWithThePhoneAndGoesHome()
        {
            using var w = new World();
            var c = OlderSignUp(w);
            var phone = NewPhone();
            c.profileForm.OpenAge();
            var ages = c.profileForm.Age.GetComponent<AgeCategoryController>();
            ages.Phone.inputPhone.text = phone;
            int before; lock (World.Server.State.Lock) before = World.Server.State.Logs.Count;

            ages.ageCategories[1].AgeSelect();
            World.Reach(DEFINE.SCENE_HOME);

            Server.ServerRecord sent; lock (World.Server.State.Lock) sent = World.Server.State.Logs.Skip(before).Single(l => l.Kind == "age");
            Assert.Equal(ages.ageCategories[1].age.ToString(), sent["age"]);
            // Dashes are removed from the sent phone before comparing, so the check does not
            // depend on how the app formats it.
            Assert.Equal(phone, sent["phone"].Replace("-", ""));
            Assert.Equal(PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID).ToString(), sent["profileid"]);
            Clean(w);
        }

        /// <summary>
        /// Another account's phone on the trial's phone step makes the app ask through a popup.
        /// Dismissing that popup with false must send an OTP to the phone. The right code must sign
        /// in to that account and mark its phone validated.
        /// </summary>
        [Fact]
        public void OlderPhone_AnotherAccountsPhoneAsksItsOtp_TheRightOneSignsInToThatAccountAndGoesHome()
        {
            using var w = new World();
            var c = OlderSignUp(w);
            var owner = NewUser(NewPhone());
            var phone = c.form.profile.phone;
            phone.inputPhone.text = owner.Phone;

            c.GetPhoneNumbers();
            World.RunUntil(() => PopupManager.Instance.noLabel.text != "", 300, "the verify question");
            PopupManager.Instance.DismissDialog(false);
            World.RunUntil(() => { lock (World.Server.State.Lock) return World.Server.State.SentOtps.Any(o => o.Phone == owner.Phone); }, 300, "the OTP");
            phone.inputOTP.text = LastOtp(owner.Phone);
            c.AuthenticatePhoneNumbers();
            World.Reach(DEFINE.SCENE_HOME);

            Assert.Equal(owner.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(1, owner.PhoneValidated);
            Clean(w);
        }

        /// <summary>The Indonesian first scene, as the older account's logout opens it once Indonesian is picked.</summary>
        static RegisterLoginController_Indo Indonesian(World w, Server.ServerUser u)
        {
            // Picks Indonesian in the older settings. Logging out then lands on the Indonesian
            // first scene rather than the usual one.
            var settings = OlderSettings(w, u);
            settings.OnClickBtnLanguage();
            World.Frames(2);
            var languages = World.Find<LanguagesController>();
            languages.SetCurrentLanguage("Indonesian");
            languages.SetLanguageByString();
            OlderLogout(settings, Define.SCENE_FIRST_SCENE_INDO);
            return World.Find<RegisterLoginController_Indo>();
        }

        /// <summary>
        /// Reads the colour of the ProceduralImage behind an input. Tests compare it with
        /// SetColorError to see that a field is marked.
        /// </summary>
        static Color Colour(TMP_InputField field) => field.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color;

        /// <summary>
        /// Mismatched passwords must show the form's error, colour the repeat field and create no
        /// user. After ResetInput and a matching repeat, the user must exist with that password,
        /// and the OTP step must show. The right code must validate the phone and open the
        /// activation code panel.
        /// </summary>
        [Fact]
        public void IndonesianRegister_MismatchedPasswordsAreMarked_ThenTheFormAndTheOtpLeadToTheActivationCode()
        {
            using var w = new World();
            var before = Lean.Localization.LeanLocalization.CurrentLanguage;
            try
            {
                var root = Indonesian(w, NewUser());
                var form = root.form.register_Indo;
                var phone = NewPhone();
                root.ShowRegister();
                World.RunUntil(() => form.gameObject.activeSelf, 300, "the trial account");
                World.Frames();

                // Appending the phone makes the full name unique, and the user is looked up by
                // that name.
                form.fullName.text = "budi" + phone;
                form.password.text = "rahasia1";
                form.rePassword.text = "rahasia2";
                form.phoneNumbers.text = phone;
                form.email.text = "budi@mail.example";
                root.ConfirmRegister();
                Assert.Equal("Kata sandi tidak sama!", form.error.text);
                Assert.Equal(root.form.SetColorError(), Colour(form.rePassword));
                Assert.Null(World.Server.State.UserByName("budi" + phone));

                form.ResetInput();
                form.rePassword.text = "rahasia1";
                root.ConfirmRegister();
                World.RunUntil(() => root.form.verifyPhone_Indo.gameObject.activeSelf, 300, "the OTP request");
                var u = World.Server.State.UserByName("budi" + phone);
                Assert.Equal("rahasia1", u.Password);
                root.form.verifyPhone_Indo.otp.text = LastOtp(phone);
                root.VerifyOTP();
                World.RunUntil(() => root.form.activeCode_Indo.gameObject.activeSelf, 300, "the phone check");
                Assert.Equal(1, u.PhoneValidated);
                Clean(w);
            }
            finally { Lean.Localization.LeanLocalization.CurrentLanguage = before; }
        }

        /// <summary>
        /// A wrong password must show the error and colour the username field. The right one must
        /// store the user id and, for this user with no VIP days, open the activation code panel.
        /// </summary>
        [Fact]
        public void IndonesianLogin_AWrongPasswordIsMarked_TheRightOneOfANonVipAsksTheActivationCode()
        {
            using var w = new World();
            var before = Lean.Localization.LeanLocalization.CurrentLanguage;
            try
            {
                var u = NewUser(password: "rahasia1");
                var root = Indonesian(w, u);
                var form = root.form.login_Indo;
                root.ShowLogin();
                World.Frames();

                form.username.text = u.Username;
                form.password.text = "salah";
                root.OnClickLogin();
                World.RunUntil(() => form.error.gameObject.activeSelf, 300, "the refusal");
                Assert.Equal(root.form.SetColorError(), Colour(form.username));

                form.ResetInput();
                form.password.text = "rahasia1";
                root.OnClickLogin();
                World.RunUntil(() => root.form.activeCode_Indo.gameObject.activeSelf, 300, "the login");
                Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
                Clean(w);
            }
            finally { Lean.Localization.LeanLocalization.CurrentLanguage = before; }
        }

        /// <summary>
        /// A phone that belongs to an account must show the reset success panel. That panel's text
        /// must contain the phone.
        /// </summary>
        [Fact]
        public void IndonesianForgotPassword_AKnownPhoneShowsTheSuccessPanel()
        {
            using var w = new World();
            var before = Lean.Localization.LeanLocalization.CurrentLanguage;
            try
            {
                var u = NewUser(NewPhone());
                var root = Indonesian(w, u);
                root.OnClickForgotPassword();
                World.Frames();

                root.form.forgotPassword_Indo.inputEmailOrPhone.text = u.Phone;
                root.ForgotPassword();
                World.RunUntil(() => root.form.forgotPassword_Indo.successPanel.activeSelf, 300, "the reset request");
                Assert.Contains(u.Phone, root.form.forgotPassword_Indo.content.text);
                Clean(w);
            }
            finally { Lean.Localization.LeanLocalization.CurrentLanguage = before; }
        }
    }
}
