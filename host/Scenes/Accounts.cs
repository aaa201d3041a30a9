using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

namespace Host
{
    /// <summary>The accounts' files: the first scene (onboarding, login, sign-up, activation), the account scene and the older account screens.</summary>
    public static partial class SceneBuilder
    {
        static void AccountFiles()
        {
            // Class_FirstScene: onboarding, the login choices (account, phone, activation code) and the trial sign-up by phone.
            Scene("Class_FirstScene", canvas => Add(canvas, "Onboarding", typeof(IxtaNix.OnboardingUIController), typeof(IxtaNix.OnboardingController)));
            Hold<IxtaNix.OnboardingLogin>(c =>
            {
                Set(c, "_panelLoginByAccount", Add<IxtaNix.OnboardingLoginByAccount>(c.transform, "LoginByAccount", false).gameObject);
                Set(c, "_panelLoginByPhone", Add<IxtaNix.OnboardingForgotStepPhone>(c.transform, "LoginByPhone", false).gameObject);
                Set(c, "_panelActiveCode", Add<IxtaNix.OnboardingActiveCode>(c.transform, "ActiveCode", false).gameObject);
            });
            Hold<IxtaNix.OnboardingLoginByAccount>(c => Set(c, "_error", Text(c, "Error", false).gameObject));
            // The trial phone entry opens with its panel.
            Hold<IxtaNix.OnboardingRegister>(c => Set(c, "phoneInput", Add<IxtaNix.TrialPhoneInputValidateController>(c.transform, "PhoneInput")));
            // The phone panels open on the phone step: the OTP step and the errors are hidden.
            Hold<IxtaNix.PhoneValidateNewController>(c =>
            {
                Set(c, "inputOTPStep", Hidden("InputOTPStep", c.transform));
                Set(c, "errorPhone", Text(c, "ErrorPhone", false));
                Set(c, "errorOTP", Text(c, "ErrorOTP", false));
            });
            Hold<IxtaNix.TrialPhoneInputValidateController>(c => Set(c, "verifyPhonePanel", Hidden("VerifyPhonePanel", c.transform)));
            Hold<IxtaNix.OnboardingActiveCode>(c =>
            {
                Set(c, "_panelActiveFail", Hidden("PanelActiveFail", c.transform));
                Set(c, "_panelActiveSuccess", Hidden("PanelActiveSuccess", c.transform));
                Set(c, "_panelOldCode", Hidden("PanelOldCode", c.transform));
                Set(c, "_panelConfirmPhone", Hidden("PanelConfirmPhone", c.transform));
            });

            // Class_Account: the account home and the panels its buttons open, and the bottom menu.
            Scene("Class_Account", canvas =>
            {
                Add(canvas, "Account", typeof(IxtaNix.HomeAccountController), typeof(IxtaNix.HomeAccountUIController));
                Add<IxtaNix.MenuBottomController>(canvas, "MenuBottom");
            });
            Hold<IxtaNix.HomeAccountUIController>(c =>
            {
                Set(c, "_panelSettingAccountPrefab", Prefab<IxtaNix.HomeAccountSetupAccount>("PanelSettingAccount").gameObject);
                Set(c, "_panelLanguagePrefab", Prefab<IxtaNix.LanguageController>("PanelLanguage").gameObject);
                Set(c, "_panelActiveCode", Prefab<IxtaNix.OnboardingActiveCode>("PanelActiveCode").gameObject);
                Set(c, "_logoutPrefab", Prefab<IxtaNix.HomeAccountLogoutPopup>("PopupLogout").gameObject);
                Set(c, "deActiveAccountPrefab", Prefab<DeactiveAccountPanel>("PanelDeactiveAccount").gameObject);
            });
            Hold<IxtaNix.HomeAccountSetupAccount>(c => Set(c, "_panelInfoAccount", Add<IxtaNix.HomeAccountInfo>(c.transform, "PanelInfoAccount", false).gameObject));
            Hold<IxtaNix.HomeAccountInfo>(c =>
            {
                Set(c, "_panelEditInfo", Hidden("PanelEditInfo", c.transform));
                Set(c, "_panelEditPassword", Hidden("PanelEditPassword", c.transform));
            });
            Hold<PanelQuanLyThietBi>(c => Set(c, "DevicePrefab", Prefab<Device>("Device").gameObject));
            // The delete gate's sum: its keypad view plays its voice from the object's AudioSource.
            Hold<DeactiveAccountPanel>(c =>
            {
                var gate = Hidden("Step2", c.transform);
                gate.AddComponent<AudioSource>();
                Set(c, "step_2", Held(gate.AddComponent<global::Home.ParentGade.ParentGateView>()));
            });

            // On the home (the Home part's scene): the parent gate before the account, and the gender intro.
            Hold<IxtaNix.MenuBottomController>(c => c._parentGate = Prefab<IxtaNix.JalnenixParentGate>("ParentGate").gameObject);
            Hold<IxtaNix.JalnenixParentGate>(c =>
            {
                // Its first child is the popup that scales out when the gate closes.
                Object("Popup", c.transform);
                c.NUM = Enumerable.Range(1, 3).Select(i => Object("Num" + i, c.transform, typeof(Text)).GetComponent<Text>()).ToList();
                c.Input = Object("Input", c.transform);
                foreach (var key in Enumerable.Range(0, 10).Select(i => i.ToString()).Concat(new[] { "Delete", "OK" }))
                    Object(key, c.Input, typeof(Image), typeof(Button));
            });
            Hold<IxtaNix.HomeUIManager>(c => Set(c, "_introL1New", Prefab<IxtaNix.L1NewClass_IntroPanel>("IntroL1New").gameObject));
            // The intro's first step holds the two gender buttons (girl, boy).
            Hold<IxtaNix.L1NewClass_IntroPanel>(c =>
            {
                Set(c, "fadePanel", Object("FadePanel", c.transform, typeof(Image)));
                var step1 = Object("Step1", c.transform);
                Set(c, "step_1", step1);
                Set(c, "genderButtons", new[] { "Girl", "Boy" }.Select(g => Object(g, step1, typeof(Image), typeof(Button)).GetComponent<Button>()).ToList());
            });

            // The older account screens: the parents' account (HomeAccount), its settings and the phone check loaded over it.
            Scene("HomeAccount", canvas => Add<PanelAccountDetail>(canvas));
            Hold<PanelAccountDetail>(c =>
            {
                c.ButtonDangKyMua = Object("ButtonDangKyMua", c.transform, typeof(Image), typeof(Button));
                c.footer = Object("Footer", c.transform, typeof(Image), typeof(Button));
                Set(c, "rectRegister", (RectTransform)Text(c, "Register", true).transform);
                c.userConfigPrefab = Prefab<UserConfigForm>("UserConfig").gameObject;
                c.NhapMaKichHoatPrefab = Prefab<ActiveCodeController>("NhapMaKichHoat").gameObject;
                c.MHBL_Default_Prefab = Prefab<RegisterPanelCtrl>("MHBL_Default").gameObject;
                c.MHBLForm2 = Prefab<MHBLForm2Controller>("MHBLForm2").gameObject;
                c.profilePrefab = Prefab<EditForm>("EditForm").gameObject;
                c.DeActiveAccountPrefab = Prefab<DeactiveAccountPanel>("PanelDeactiveAccount").gameObject;
            });
            // The order's second step: the birth year's four digits; its error and the input block hidden.
            Hold<MHBLForm2Controller>(c =>
            {
                Set(c, "textAges", Digits(c));
                Set(c, "Error", Hidden("Error", c.transform));
                Set(c, "BlockInput", Hidden("BlockInput", c.transform));
            });
            // The child's profile: the card shown, the edit form hidden, its gender buttons (girl, boy) marked by their first child.
            Hold<EditForm>(c => c.showListProfile = Add<ShowProfileForm>(c.transform, "ShowProfile"));
            Hold<ShowProfileForm>(c => c.card = Add<ProfileCardController>(c.transform, "Card"));
            Hold<EditProfileForm>(c => c.groupBtn = new[] { "Girl", "Boy" }.Select(g =>
            {
                var button = Object(g, c.transform, typeof(Image), typeof(Button));
                Hidden("On", button.transform);
                return button.GetComponent<Button>();
            }).ToList());
            // The order page: its scroll view, its form at the bottom and its popups (the form, details, keep-user: hidden); a form's
            // three error labels (name, phone, address) are hidden.
            Hold<RegisterPanelCtrl>(c =>
            {
                c.scrollRect = Add<MyScrollRect>(c.transform, "ScrollRect");
                c.mScrollRect = c.scrollRect.gameObject;
                c.mBottomForm = Add<RegisterPopupCtrl>(c.transform, "BottomForm");
                c.mDetailPopup = Add<DetailPopupCtrl>(c.transform, "DetailPopup", false).gameObject;
                c.mKeepUserPopup = Add<KeepUserPopupCtrl>(c.transform, "KeepUserPopup", false).gameObject;
                var popup = Add<RegisterPopupCtrl>(c.transform, "RegisterPopup", false);
                popup.mIsPopup = true;
                c.mRegisterPopup = popup.gameObject;
            });
            Hold<RegisterPopupCtrl>(c =>
            {
                c.mErrorText = Object("Errors", c.transform);
                foreach (var error in new[] { "ErrorName", "ErrorPhone", "ErrorAddress" }) Hidden(error, c.mErrorText.transform);
            });
            Hold<UserConfigForm>(c =>
            {
                // The switches show their state by their first child.
                c.OnOffPhuDe = Object("OnOffPhuDe", c.transform);
                Object("On", c.OnOffPhuDe);
                c.GioiTinh = Object("GioiTinh", c.transform);
                Object("On", c.GioiTinh);
                c.PanelQuanLyThietBi = Prefab<PanelQuanLyThietBi>("PanelQuanLyThietBi").gameObject;
                c.panelLanguages = Prefab<LanguagesController>("PanelLanguages").gameObject;
            });
            Hold<UserInfoConfig>(c => c.listInfo = Enumerable.Range(0, 6).Select(i => (TMP_Text)Text(c, "Info" + i, true)).ToList());
            Hold<PhoneNumbersController>(c => c.panel_2 = Hidden("Panel2", c.transform));
            Scene("PhoneValidate", canvas => Add<PhoneValidateController>(canvas));
            Hold<PhoneValidateController>(c => c.updatePhone = Add<PhoneNumbersController>(c.transform, "UpdatePhone"));

            // FirstScene: the older sign-up (trial account, phone, the age group, the offline login of an existing account).
            Scene("FirstScene", canvas => Add<RegisterLoginController>(canvas));
            Hold<RegisterLoginController>(c =>
            {
                c.form = Add<RegisterLoginForm>(c.transform, "Form");
                c.profileForm = c.form.profile;
            });
            Hold<RegisterLoginForm>(c => c.profile = Add<ProfileForm>(c.transform, "Profile", false));
            Hold<ProfileForm>(c =>
            {
                c.phone = Add<PhoneForm>(c.transform, "Phone");
                c.Phone = c.phone.gameObject;
                c.Background = Object("Background", c.transform, typeof(Image)).GetComponent<Image>();
                var age = Hidden("Age", c.transform).AddComponent<AgeCategoryController>();
                age.Phone = c.phone;
                c.Age = Held(age).gameObject;
            });
            // The age group: one item a year.
            Hold<AgeCategoryController>(c => c.ageCategories = new[] { 3, 4, 5, 6 }.Select(a =>
            {
                var item = Add<AgeCategory>(c.transform, "Age" + a);
                item.age = a;
                return item;
            }).ToList());

            // Indo_FirstScene: the Indonesian register, login, phone check, activation code and forgotten password.
            Scene("Indo_FirstScene", canvas => Add<RegisterLoginController_Indo>(canvas));
            Hold<RegisterLoginController_Indo>(c => c.form = Add<RegisterLoginForm_Indo>(c.transform, "Form"));
            Hold<RegisterLoginForm_Indo>(c =>
            {
                Set(c, "inputColors", new[] { new Color32(217, 217, 217, 255), new Color32(255, 77, 77, 255) }.Select(x => (Color)x).ToArray());
                c.register_Indo = Add<Register_Indo>(c.transform, "Register", false);
                c.verifyPhone_Indo = Add<VerifyPhone_Indo>(c.transform, "VerifyPhone", false);
                c.login_Indo = Add<Login_Indo>(c.transform, "Login", false);
                c.activeCode_Indo = Add<ActiveCode_Indo>(c.transform, "ActiveCode", false);
                c.forgotPassword_Indo = Add<ForgotPassword_Indo>(c.transform, "ForgotPassword", false);
            });
            // Each form's input field is drawn by its ProceduralImage, which the form colours on an error.
            Hold<Register_Indo>(c =>
            {
                (c.fullName, c.password, c.rePassword, c.phoneNumbers, c.email) = (Field(c, "FullName"), Field(c, "Password"), Field(c, "RePassword"), Field(c, "Phone"), Field(c, "Email"));
                c.error = Text(c, "Error", false);
            });
            Hold<Login_Indo>(c =>
            {
                (c.username, c.password) = (Field(c, "Username"), Field(c, "Password"));
                c.error = Text(c, "Error", false);
            });
            Hold<VerifyPhone_Indo>(c => c.error = Text(c, "Error", false));
            Hold<ActiveCode_Indo>(c =>
            {
                c.inputActiveCode = Field(c, "Code");
                c.failedActiveCodePanel = Hidden("FailedPanel", c.transform);
            });
            Hold<ForgotPassword_Indo>(c =>
            {
                c.inputEmailOrPhone = Field(c, "EmailOrPhone");
                c.errorText = Text(c, "Error", false);
                c.successPanel = Hidden("SuccessPanel", c.transform);
            });
        }

        /// <summary>A text of owner's, shown or hidden.</summary>
        static TextMeshProUGUI Text(Component owner, string name, bool shown)
        {
            var go = Object(name, owner.transform, typeof(TextMeshProUGUI));
            go.SetActive(shown);
            return go.GetComponent<TextMeshProUGUI>();
        }

        /// <summary>An input field of owner's, drawn by a ProceduralImage.</summary>
        static TMP_InputField Field(Component owner, string name) => Held(Object(name, owner.transform, typeof(ProceduralImage)).AddComponent<TMP_InputField>());
    }
}
