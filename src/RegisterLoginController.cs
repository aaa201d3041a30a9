/*
 * Drives the onboarding, registration and login screens of a scene. It switches panels on a
 * RegisterLoginForm, checks phone numbers, OTPs, usernames and active codes locally, and then
 * starts APIRequest coroutines whose callbacks update those panels or load the home scene. Most
 * handlers follow one order: check connectivity (or show the network popup), validate input, show
 * the waiting cycle, start a request, and hide the cycle in its callback. The phoneNumbers field
 * carries a number from one step to the next, so later OTP checks and phone logins use whatever
 * the previous step stored. Scene loads hide the waiting cycle once they complete.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using Firebase.RemoteConfig;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RegisterLoginController : MonoBehaviour
{
    /// <summary>
    /// Shared number for multi-step flows. GetPhoneNumbers, GetNumbers, UpdatePhoneThai, AcceptNow,
    /// VerifyPhoneNow and case 2 of LoginType_3Success write it, and the OTP, phone-login and
    /// update requests read it. It starts empty, so a step that reads it before any of those
    /// writers has run sends an empty number.
    /// </summary>
    private string phoneNumbers = "";
    /// <summary>
    /// Root of every panel this class toggles. The phone-registration panels are reached through
    /// form.profile, while the separate profileForm below is used only for hiding it and for the
    /// age check in BackToPanel.
    /// </summary>
    public RegisterLoginForm form;
    public ProfileForm profileForm;
    public GameObject loading;
    /// <summary>
    /// Static, so a value set before this scene loads survives the load. DelayTime reads it once
    /// and clears it before opening the login panel, so only that load skips onboarding and a later
    /// load of the scene shows onboarding again.
    /// </summary>
    public static bool isShowLoginPanelNow = false;
    /// <summary>
    /// Records whether the active-code panel was opened from the package panel. BackFromType_3
    /// reads it to return to packages instead of staying on the login panel.
    /// </summary>
    public bool isShowMKH;
    private void Start()
    {
        UsingFirebaseAnalytic.instance.OnboardingView("step1");
        StartCoroutine(DelayTime(false));
        SoundManager.instance.ChangeMusicEn();
        StartCoroutine(GetConfigAgeCategory());
    }

    /// <summary>
    /// Waits half a second and then reads the AgeCategory remote config value. isAgeCategory
    /// becomes true only when the value is exactly "on", compared case-sensitively; every other
    /// value leaves it false.
    /// </summary>
    private IEnumerator GetConfigAgeCategory()
    {
        yield return new WaitForSeconds(0.5f);
        var ageValue = FirebaseRemoteConfig.DefaultInstance.GetValue("AgeCategory").StringValue;
        isAgeCategory = ageValue.Equals("on");
    }

    /// <summary>
    /// Read by ShowLogin to decide whether the Thai extra-info button appears. This field is not
    /// the same as the parameter of DelayTime that has the same name: the parameter hides it inside
    /// that coroutine.
    /// </summary>
    private bool isReview = false;
    /// <summary>
    /// Written by GetConfigAgeCategory half a second after Start, so before then it keeps its
    /// serialized or default value. BackToPanel combines it with whether the Age object is active.
    /// </summary>
    public bool isAgeCategory;

    /// <summary>
    /// Runs 0.1 seconds after Start and uses its own isReview parameter. In this class it is
    /// started only from Start, with false, so the review branch runs only if another caller passes
    /// true.
    /// </summary>
    private IEnumerator DelayTime(bool isReview)
    {
        yield return new WaitForSeconds(0.1f);

        if (isReview)
        {
            form.onBoarding.textLogin.text = LeanLocalization.GetTranslationText("onboarding/buttonReview");
            form.onBoarding.gameObject.SetActive(true);
        }
        else if (Define.isVietNamVersion() || Define.isThailanVersion() || Define.isIndoVersion())
        {
            // When remote onboarding is on, the isNewOnBoarding flag picks which of the two panels
            // opens. When it is off, the new panel is forced on and the original one off.
            if (DataManager.Instance.isRemoteOnBoarding())
            {
                if (DataManager.Instance.jalnenixKeyBool.isNewOnBoarding)
                    form.onBoardingNew.gameObject.SetActive(true);
                else form.onBoarding.gameObject.SetActive(true);
            }
            else
            {
                form.onBoarding.gameObject.SetActive(false);
                form.onBoardingNew.gameObject.SetActive(true);
            }
        }
        // This check runs after the onboarding choice above, so ShowLogin hides whichever
        // onboarding panel was just opened. ShowLoginType_1(0) then opens the username panel with
        // the forgot-password link left as ToShowDefault sets it.
        if (isShowLoginPanelNow)
        {
            isShowLoginPanelNow = false;
            ShowLogin();
            ShowLoginType_1(0);
        }
    }

    /// <summary>
    /// Opens the package panel and hides the onboarding panel that DelayTime would have chosen for
    /// the same remote settings. When remote onboarding is off, both onboarding panels are hidden.
    /// </summary>
    public void ShowPanelPackage()
    {
        form.package.gameObject.SetActive(true);

        if (DataManager.Instance.isRemoteOnBoarding())
        {
            if (DataManager.Instance.jalnenixKeyBool.isNewOnBoarding)
            {
                form.onBoardingNew.gameObject.SetActive(false);
            }
            else
            {
                form.onBoarding.gameObject.SetActive(false);
            }
        }
        else
        {
            form.onBoardingNew.gameObject.SetActive(false);
            form.onBoarding.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the login panel with the active-code panel on top while keeping the package panel
    /// active. Passing true makes BackFromType_3 restore packages and hide login when the user
    /// backs out.
    /// </summary>
    public void OnClickPackage_ActiveCode()
    {
        form.login.gameObject.SetActive(true);
        ShowLoginType_3(true);
        form.package.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverses ShowPanelPackage. When remote onboarding is on, it reopens the panel that the
    /// isNewOnBoarding flag selects. When it is off, it shows the original onboarding panel and
    /// hides the new one. The package panel is closed last.
    /// </summary>
    public void BackFromPanelPackage()
    {
        if (DataManager.Instance.isRemoteOnBoarding())
        {
            if (DataManager.Instance.jalnenixKeyBool.isNewOnBoarding)
            {
                form.onBoardingNew.gameObject.SetActive(true);
            }
            else
            {
                form.onBoarding.gameObject.SetActive(true);
            }
        }
        else
        {
            form.onBoarding.gameObject.SetActive(true);
            form.onBoardingNew.gameObject.SetActive(false);
        }

        form.package.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates a trial user only when a connection is present. StartConfirmPhone then decides which
    /// phone panel follows.
    /// </summary>
    public void ShowRegister()
    {
        if (CheckInternetConnection.CheckConnectionNow())
        {
            CreateNewUser();
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Same as ShowRegister, but it first sets isCreateUserFromHasAccount. StartConfirmPhone reads
    /// that flag and clears it to choose the has-account path.
    /// </summary>
    public void ShowRegisterFromHasAccount()
    {
        if (CheckInternetConnection.CheckConnectionNow())
        {
            DataManager.Instance.jalnenixKeyBool.isCreateUserFromHasAccount = true;
            CreateNewUser();
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    public void OnTrackingRegister()
    {
        UsingFirebaseAnalytic.instance.OnboardingFreeTrial();
    }

    /// <summary>
    /// Switches on the Lean localization language name. "Thai" hides the normal and phone login
    /// buttons, shows the Thai login button, and shows the extra-info button unless isReview is
    /// set. "Indonesian" hides the phone button and the type 1 forgot-password link. Any other name
    /// only swaps the panels. Every case hides both onboarding panels and logs the login screen
    /// view.
    /// </summary>
    public void ShowLogin()
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "Thai":
                form.login.gameObject.SetActive(true);
                form.onBoarding.gameObject.SetActive(false);
                form.onBoardingNew.gameObject.SetActive(false);
                form.login.btnLogin.SetActive(false);
                form.login.btnPhone.SetActive(false);
                form.login.btnLoginThai.SetActive(true);
                if (!isReview) form.login.btnTimHieuThemTH.SetActive(true);
                UsingFirebaseAnalytic.instance.LoginScreenView();
                break;
            case "Indonesian":
                form.login.gameObject.SetActive(true);
                form.login.btnPhone.SetActive(false);
                form.login.type_1.forgetPass.gameObject.SetActive(false);
                form.onBoarding.gameObject.SetActive(false);
                form.onBoardingNew.gameObject.SetActive(false);
                UsingFirebaseAnalytic.instance.LoginScreenView();
                break;
            default:
                form.login.gameObject.SetActive(true);
                form.onBoarding.gameObject.SetActive(false);
                form.onBoardingNew.gameObject.SetActive(false);
                UsingFirebaseAnalytic.instance.LoginScreenView();
                break;
        }
    }

    /// <summary>
    /// Unity returns "n/a" for SystemInfo strings a platform does not support. In that case this
    /// method logs a message and returns an empty string instead of the identifier.
    /// </summary>
    private string GetDeviceID()
    {
        var deviceID = "";

        if (SystemInfo.deviceUniqueIdentifier != "n/a")
        {
            deviceID = SystemInfo.deviceUniqueIdentifier;
        }
        else
        {
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
        }
        return deviceID;
    }

    private string GetOperatingSystem()
    {
        var osSystem = SystemInfo.operatingSystem;
        Debug.Log("operatingSystem: " + osSystem);

        return osSystem;
    }

    /// <summary>
    /// The guard tests the unique identifier, not the model. On a platform that reports "n/a" for
    /// the identifier, the result is therefore empty even if a model string exists.
    /// </summary>
    private string GetDeviceModel()
    {
        var deviceModel = "";

        if (SystemInfo.deviceUniqueIdentifier != "n/a")
        {
            deviceModel = SystemInfo.deviceModel;
            Debug.Log("deviceModel: " + deviceModel);
        }
        else
        {
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
        }
        return deviceModel;
    }

    private void CreateNewUser()
    {
        // Passes StartConfirmPhone as the callback, which receives only the success flag of the
        // user creation.
        StartCoroutine(APIRequest.instance.ApiCreateNewUser(StartConfirmPhone));
    }

    /// <summary>
    /// A false result does nothing here: no panel opens and isCreateUserFromHasAccount keeps its
    /// value. On success the flag is cleared before the UI call, so the next plain registration
    /// takes the existing-user path.
    /// </summary>
    private void StartConfirmPhone(bool result)
    {
        if (result)
        {
            if (DataManager.Instance.jalnenixKeyBool.isCreateUserFromHasAccount)
            {
                DataManager.Instance.jalnenixKeyBool.isCreateUserFromHasAccount = false;
                SetUIUpdatePhoneWhenCreateUserFromHasAccount();
            }
            else
            {
                SetUIUpdatePhoneForExistUser();
            }
        }
    }

    /// <summary>
    /// In the Vietnam, Thailand and Indonesia versions this opens the profile phone panel with its
    /// error cleared and logs a trial-account view. In any other version it loads the home scene
    /// directly.
    /// </summary>
    private void SetUIUpdatePhoneForExistUser()
    {
        if (Define.isVietNamVersion() ||
            Define.isThailanVersion() ||
            Define.isIndoVersion()
            )
        {
            var profile = form.profile;
            profile.phone.errorPhone.text = "";
            profile.phone.errorPhone.gameObject.SetActive(false);
            profile.gameObject.SetActive(true);

            if (Define.isVietNamVersion())
            {
                // The voice prompt plays only in the Vietnam version. Thai and Indonesian users
                // see the panel without audio.
                SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SO_DT);
            }

            // The outer condition guarantees one of the three checks is true, so country_code
            // always ends as one of the three analytics keys.
            var country_code = "";
            if (Define.isVietNamVersion())
            {
                country_code = "user_vie";
            }
            else if (Define.isThailanVersion())
            {
                country_code = "user_tha";
            }
            else if (Define.isIndoVersion())
            {
                country_code = "user_indo";
            }
            UsingFirebaseAnalytic.instance.TrialAccountView(country_code);
        }
        else
        {
            GoToHomeScene();
        }
    }

    /// <summary>
    /// Opens the same phone panel as SetUIUpdatePhoneForExistUser, but without the version check or
    /// the country log. It records two learn-trial events instead. The login panel is closed
    /// because this path starts from ShowRegisterFromHasAccount while login may still be showing.
    /// </summary>
    public void SetUIUpdatePhoneWhenCreateUserFromHasAccount()
    {
        UsingFirebaseAnalytic.instance.TrackingOnBoardingNew_LearnTrial_FromHasAccount();
        UsingFirebaseAnalytic.instance.TrackingOnBoardingNew_LearnTrial_FromAll();

        var profile = form.profile;
        profile.phone.errorPhone.text = "";
        profile.phone.errorPhone.gameObject.SetActive(false);
        profile.gameObject.SetActive(true);

        if (Define.isVietNamVersion())
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SO_DT);
        }

        if (form.login.gameObject.activeSelf)
            form.login.gameObject.SetActive(false);
    }

    public void DeactiveProfileForm()
    {
        profileForm.gameObject.SetActive(false);
    }

    public void GetBirthday()
    {
    }

    public void GetLevel(int point)
    {
    }

    /// <summary>
    /// Set to true by the validate button and put back to false 0.1 seconds after GetPhoneNumbers
    /// rejects a number. No code in this class reads it.
    /// </summary>
    private bool _IsClickValidatePhone = false;
    public bool IsClickValidatePhone
    {
        get
        {
            return _IsClickValidatePhone;
        }
        set
        {
            _IsClickValidatePhone = value;
        }
    }

    public void OnBtnValidatePhoneClicked()
    {
        Debug.Log("OnBtnValidatePhoneClicked");
        IsClickValidatePhone = true;
    }
    /// <summary>
    /// Removes dashes and trims the ends before validation. For example, " 012-345-6789 " becomes
    /// "0123456789", which has 10 characters and a leading 0, so it passes. Spaces inside the
    /// number are kept and count toward the length. A valid number is stored in phoneNumbers and in
    /// PlayerPrefs under KEY_PHONE_REGISTER before the server check runs.
    /// </summary>
    public void GetPhoneNumbers()
    {
        var phoneForm = form.profile.phone;
        string numbers = phoneForm.inputPhone.text.Replace("-", string.Empty);
        numbers = numbers.Trim();

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(numbers))
            {
                WaitingCycle.WaitingForResponse();
                phoneNumbers = numbers;
                PlayerPrefs.SetString(DataInfo.KEY_PHONE_REGISTER, phoneNumbers);
                CheckValidNumbers();
                SoundManager.instance.StopfxSource();
            }
            else
            {
                UsingFirebaseAnalytic.instance.TrackingRegisterPhone_InValid();

                SoundManager.instance.StopfxSource();
                SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SDT);
                // Non-Vietnam versions show the localized incorrect-phone message. The Vietnam
                // version shows a fixed literal message instead of a translation key.
                if (!Define.isVietNamVersion())
                {
                    phoneForm.errorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
                }
                else
                {
                    phoneForm.errorPhone.text = "Xin hãy nhập số điện thoại đúng!";
                }
                phoneForm.PlayPutCorrectPhoneClip();
                phoneForm.SetActiveInputPhone();
                phoneForm.errorPhone.gameObject.SetActive(true);

                // The DOTween delayed call leaves IsClickValidatePhone true for 0.1 seconds after
                // a rejected number before resetting it.
                DOVirtual.DelayedCall(0.1f, () =>
                {
                    IsClickValidatePhone = false;
                });
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    public void OpenPageNext()
    {
        // Clears the phone input before leaving, so the field is empty if this scene is shown
        // again while the object persists.
        form.profile.phone.inputPhone.text = string.Empty;
        GoToHomeScene();
    }

    /// <summary>
    /// Reads index 0 of userInfo.access_token, so it needs at least one token. That token is copied
    /// into the profile data before ApiCheckPhoneV2 checks the stored number.
    /// </summary>
    private void CheckValidNumbers()
    {
        var userID = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        var token = APIRequest.instance.userInfo.access_token[0].token;
        DataManager.Instance.jalnenixKeyProfile.token = token;
        StartCoroutine(APIRequest.instance.ApiCheckPhoneV2(phoneNumbers, ReceivedResultCheckPhone));
    }

    /// <summary>
    /// res is the request outcome. When res is true, res2 equal to 1 leads to an existing-account
    /// path: the Thai version opens the Thai login panel with res3 as the username, and the other
    /// versions offer a dialog whose verify button requests an OTP. Any other res2 logs a completed
    /// registration and leaves the scene. When res is false, res1 is shown only if it is non-empty.
    /// The waiting cycle is hidden on every path.
    /// </summary>
    private void ReceivedResultCheckPhone(bool res, string res1, int res2, string res3)
    {
        var phoneForm = form.profile.phone;

        if (res)
        {
            UsingFirebaseAnalytic.instance.TrackingRegisterPhone_Valid();

            if (Define.isThailanVersion())
            {
                if (res2 == 1)
                {
                    var panelLogin = form.profile.loginThai;
                    panelLogin.ToShowDefault();
                    panelLogin.username.text = res3;
                    panelLogin.gameObject.SetActive(true);
                }
                else
                {
                    UsingFirebaseAnalytic.instance.CompletedRegistration("account_thailand");
                    if (Define.isVietNamVersion())
                    {
                        OpenPageNext();
                    }
                    else
                    {
                        GoToHomeScene();
                    }
                }
                WaitingCycle.HideCycle();
            }
            else
            {
                if (res2 == 1)
                {
                    // The skip callback is empty. The verify callback shows the waiting cycle
                    // again and requests an OTP for phoneNumbers, and ReceivedOTP handles the
                    // answer. The cycle is hidden right after the dialog is shown.
                    PopupManager.PopUpDialog(
                        LeanLocalization.GetTranslationText("common/notification"),
                        LeanLocalization.GetTranslationText("message/isVerifiedPhone"),
                        "",
                        LeanLocalization.GetTranslationText("common/skip"),
                        LeanLocalization.GetTranslationText("common/verify"),
                        PopupManager.DialogType.YesNoDialog,
                        null,
                        () =>
                        {
                        },
                        () =>
                        {
                            WaitingCycle.WaitingForResponse();
                            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, ReceivedOTP));
                        });
                    WaitingCycle.HideCycle();
                }
                else
                {
                    // Logs the trial registration to both analytics services. The Vietnam version
                    // leaves through OpenPageNext, which also clears the phone input.
                    UsingFirebaseAnalytic.instance.CompletedRegistration("account_trial");
                    UsingFirebaseAnalytic.instance.FB_CompletedRegistration();
                    if (Define.isVietNamVersion())
                    {
                        OpenPageNext();
                    }
                    else
                    {
                        GoToHomeScene();
                    }

                    WaitingCycle.HideCycle();
                }
            }
        }
        else
        {
            UsingFirebaseAnalytic.instance.TrackingRegisterPhone_InValid();

            if (!string.IsNullOrEmpty(res1))
            {
                phoneForm.errorPhone.text = res1;
                phoneForm.errorPhone.gameObject.SetActive(true);
                phoneForm.SetActiveInputPhone();
                SoundManager.instance.StopfxSource();
                SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SDT);
            }
            WaitingCycle.HideCycle();
        }
    }

    /// <summary>
    /// Strips every whitespace character from the username, so "ab cd" becomes "abcd", but only
    /// trims the ends of the password. The request also carries phoneNumbers, the saved user id (-1
    /// if none), the first access token, the device id and the device fields held on APIRequest.
    /// </summary>
    public void LoginOfflineUser()
    {
        var panelOltineUser = form.profile.phone.formInputUserPass;
        string def_username = panelOltineUser.username.text;
        string username = string.Concat(def_username.Where(c => !char.IsWhiteSpace(c)));
        string password = panelOltineUser.password.text.Trim();

        var userID = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        // The token is read before the connectivity check, so userInfo must hold a token even when
        // the network popup will be shown.
        var token = APIRequest.instance.userInfo.access_token[0].token;


        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputText(username) && ValidateInputText(password))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiLoginOfflineUser(username, password, phoneNumbers, token, userID, GetDeviceID(), APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, APIRequest.instance.screenSize, APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, LoginOfflineResult));
            }
            else
            {
                panelOltineUser.errror.text = LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
                panelOltineUser.errror.gameObject.SetActive(true);
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    public void OnClickIgnoreBtn()
    {
    }

    /// <summary>
    /// On success it logs an offline-account registration and loads home. On failure it shows the
    /// server message in the username/password form. The waiting cycle is hidden in both cases.
    /// </summary>
    private void LoginOfflineResult(bool res, string res2)
    {
        if (res)
        {
            UsingFirebaseAnalytic.instance.CompletedRegistration("account_offline");
            UsingFirebaseAnalytic.instance.FB_CompletedRegistration();
            GoToHomeScene();
        }
        else
        {
            var panelOltineUser = form.profile.phone.formInputUserPass;
            panelOltineUser.errror.text = res2;
            panelOltineUser.errror.gameObject.SetActive(true);
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// On success it clears the OTP input and error, passes the number to the phone form and opens
    /// step 2. On failure the message goes under the phone field, since step 2 is not open yet.
    /// </summary>
    private void ReceivedOTP(bool res, string res2)
    {
        var phoneForm = form.profile.phone;

        if (res)
        {
            phoneForm.inputOTP.text = null;
            phoneForm.errorOTP.gameObject.SetActive(false);
            phoneForm.SetTextToPhoneNumbers(phoneNumbers);
            phoneForm.step2.gameObject.SetActive(true);
        }
        else
        {
            phoneForm.errorPhone.text = res2;
            phoneForm.errorPhone.gameObject.SetActive(true);
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// The OTP only needs 4 or more characters here. After the server accepts it, the token is
    /// copied again and the phone is updated with flag 1. On success the waiting cycle is left up
    /// until the scene load completes.
    /// </summary>
    public void AuthenticatePhoneNumbers()
    {
        var phoneForm = form.profile.phone;
        string otp = phoneForm.inputOTP.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputOTP(otp))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
                {
                    if (res)
                    {
                        var userID = GetIntPlayerPref(DataInfo.KEY_USER_ID);
                        var token = APIRequest.instance.userInfo.access_token[0].token;
                        DataManager.Instance.jalnenixKeyProfile.token = token;
                        StartCoroutine(APIRequest.instance.ApiUpdateUserPhone(phoneNumbers, 1, AuthenticateDone));
                    }
                    else
                    {
                        phoneForm.errorOTP.text = res2;
                        phoneForm.errorOTP.gameObject.SetActive(true);
                        WaitingCycle.HideCycle();
                    }
                }));
            }
            else
            {
                phoneForm.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
                phoneForm.errorOTP.gameObject.SetActive(true);
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// All three result values are ignored: home loads whether or not the phone update succeeded.
    /// </summary>
    private void AuthenticateDone(bool res, string res1, int res2)
    {
        GoToHomeScene();
    }


    /// <summary>
    /// Unlike the type 1 login, the Thai username is only trimmed, so spaces inside it are sent as
    /// typed.
    /// </summary>
    public void LoginUserNameAndPasswordThai()
    {
        var panelLogin = form.profile.loginThai;
        string username = panelLogin.username.text.Trim();
        string password = panelLogin.password.text.Trim();

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputText(username) && ValidateInputText(password))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(username, password, LoginThaiSuccess));
            }
            else
            {
                panelLogin.errror.text = LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
                panelLogin.errror.gameObject.SetActive(true);
                panelLogin.DelayDisableError();
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Result 0 shows the server message and schedules it to be hidden. Result 1 loads home. Any
    /// other value only hides the waiting cycle.
    /// </summary>
    private void LoginThaiSuccess(int result, string res2, string name, int errorCode)
    {
        var panelLogin = form.profile.loginThai;
        switch (result)
        {
            case 0:
                panelLogin.errror.text = res2;
                panelLogin.errror.gameObject.SetActive(true);
                panelLogin.DelayDisableError();
                break;
            case 1:
                GoToHomeScene();
                break;
        }
        WaitingCycle.HideCycle();
    }

    public void BackFromLoginThai()
    {
        form.profile.loginThai.gameObject.SetActive(false);
    }

    private int GetIntPlayerPref(string key)
    {
        // Returns -1 when the key was never saved. The user-info request in GoToConfirmUserPanel
        // uses the same default and sends it as the string "-1".
        return PlayerPrefs.GetInt(key, -1);
    }

    private string GetStringPlayerPref(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }

    /// <summary>
    /// IsNullOrWhiteSpace already covers null and empty input, so the result is false for null, ""
    /// and whitespace-only text, and true otherwise.
    /// </summary>
    private bool ValidateInputText(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts characters, not digits. A number starting with "0" needs at least 10 characters, and
    /// any other number needs at least 9. For example, "912345678" passes, while "091234567" fails
    /// because its leading 0 raises the minimum. There is no upper limit and no digit check.
    /// </summary>
    private bool ValidateInputPhoneNumbers(string numbers)
    {
        if (numbers.StartsWith("0"))
        {
            if (numbers.Length < 10)
            {
                return false;
            }
            return true;
        }

        if (numbers.Length < 9)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only the length is checked: any four or more characters pass, whatever they are.
    /// </summary>
    private bool ValidateInputOTP(string otp)
    {
        if (otp.Length < 4)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The pattern has no anchors, so it matches when any single ASCII letter or digit appears
    /// anywhere. For example, "-a-" passes and "---" fails. A new Regex is built on every call.
    /// </summary>
    private bool ValidateInputCode(string code)
    {
        Regex rg = new Regex("[a-zA-Z0-9]");

        if (string.IsNullOrEmpty(code) || string.IsNullOrWhiteSpace(code) || !rg.IsMatch(code.Trim()))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shows an OK-only dialog with the localized network error. Its close callback is empty.
    /// </summary>
    private void PopupNetworkingWarning()
    {
        PopupManager.PopUpDialog(
                LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("message/unknownNetworkError"),
                LeanLocalization.GetTranslationText("common/close"),
                "",
                "",
                PopupManager.DialogType.OkDialog,
                null,
                () =>
                {

                },
                null);
    }

    /// <summary>
    /// Resets the panel to its default state first. Only langType 2 then hides the forgot-password
    /// link; DelayTime passes 0.
    /// </summary>
    public void ShowLoginType_1(int langType)
    {
        var panelType1 = form.login.type_1;
        panelType1.ToShowDefault();

        if (langType == 2)
            panelType1.forgetPass.gameObject.SetActive(false);

        panelType1.gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the login screen for the profile phone panel and calls OpenPanelPress(false) before
    /// activating the phone input.
    /// </summary>
    public void ShowLearnTrial()
    {
        var phoneForm = form.profile.phone;
        form.login.gameObject.SetActive(false);
        form.profile.gameObject.SetActive(true);
        phoneForm?.OpenPanelPress(false);
        phoneForm?.SetActiveInputPhone();
    }

    public void BackFromType_1()
    {
        form.login.type_1.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes every whitespace character, not just the ends, matching how LoginOfflineUser cleans
    /// its username.
    /// </summary>
    private string GetUserName()
    {
        var userName = form.login.type_1.username.text;
        return string.Concat(userName.Where(c => !char.IsWhiteSpace(c)));
    }
    private string GetPassword()
    {
        return form.login.type_1.password.text.Trim();
    }

    /// <summary>
    /// Same flow as the Thai login, but it reads the type 1 panel and reports to
    /// LoginType_1Success.
    /// </summary>
    public void LoginByUserNameAndPassword()
    {
        string username = GetUserName();
        string password = GetPassword();


        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputText(username) && ValidateInputText(password))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(username, password, LoginType_1Success));
            }
            else
            {
                form.login.type_1.errror.text = LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
                form.login.type_1.errror.gameObject.SetActive(true);
                form.login.type_1.DelayDisableError();
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// 0 is an error, 1 is success and 2 is a known account that needs a profile. For 2 the
    /// username is kept in glob_username for LoginFrom_SollabexTHService and the profile form is
    /// reset with its create button disabled. On success the spinner stays up until the scene
    /// loads.
    /// </summary>
    private void LoginType_1Success(int result, string res2, string name, int errorCode)
    {
        var panelType1 = form.login.type_1;
        switch (result)
        {
            case 0:
                panelType1.errror.text = res2;
                panelType1.errror.gameObject.SetActive(true);
                panelType1.DelayDisableError();
                WaitingCycle.HideCycle();
                break;
            case 1:
                UsingFirebaseAnalytic.instance.LoginSuccess("login_by_username_and_password_success");
                UsingFirebaseAnalytic.instance.LoginAccountSuccess();
                GoToHomeScene();
                break;
            case 2:
                glob_username = name;
                panelType1.panelUpdateProfileOffline.createProfile.interactable = false;
                panelType1.panelUpdateProfileOffline.inputPhone.text = "";
                panelType1.panelUpdateProfileOffline.errorPhone.gameObject.SetActive(false);
                panelType1.panelUpdateProfileOffline.fullName.text = "";
                panelType1.panelUpdateProfileOffline.gradeNum.ResetToDefaultValue();

                panelType1.panelUpdateProfileOffline.gameObject.SetActive(true);
                WaitingCycle.HideCycle();
                break;
        }
    }

    /// <summary>
    /// Hides the login panel first. If KEY_PRESS_HAS_ACCOUNT is YES, it is reset to NO and the
    /// learn-trial phone panel opens instead of onboarding, so only the first back press after that
    /// choice goes there. Otherwise, with remote onboarding on, the new panel opens in both
    /// branches, and its guide restarts only when isNewOnBoarding is set. With remote onboarding
    /// off, the original panel opens.
    /// </summary>
    public void BackToOnBoarding()
    {
        form.login.gameObject.SetActive(false);
        if (PlayerPrefs.GetString(DataInfo.KEY_PRESS_HAS_ACCOUNT, DataInfo.NO).Equals(DataInfo.YES))
        {
            PlayerPrefs.SetString(DataInfo.KEY_PRESS_HAS_ACCOUNT, DataInfo.NO);
            ShowLearnTrial();
            return;
        }

        if (DataManager.Instance.isRemoteOnBoarding())
        {
            if (DataManager.Instance.jalnenixKeyBool.isNewOnBoarding)
            {
                form.onBoardingNew.gameObject.SetActive(true);
                form.onBoardingNew.GetComponent<OnBoardingNew>().RestartShowGuiding();
            }
            else
            {
                form.onBoardingNew.gameObject.SetActive(true);
            }
        }
        else
        {
            form.onBoarding.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Holds the name from case 2 of LoginType_1Success until LoginFrom_SollabexTHService sends it.
    /// It stays empty if that case never ran.
    /// </summary>
    string glob_username = "";

    /// <summary>
    /// Sends the full name, grade string, saved username, entered phone and the app token stored
    /// under KEY_TOKEN to GetValidateToken with the fixed argument 4. None of these fields is
    /// validated locally; only connectivity is checked.
    /// </summary>
    public void LoginFrom_SollabexTHService()
    {
        var panelType1 = form.login.type_1;

        var username = glob_username;
        var appToken = GetStringPlayerPref(DataInfo.KEY_TOKEN);

        var phone = panelType1.panelUpdateProfileOffline.inputPhone.text;
        var fullName = panelType1.panelUpdateProfileOffline.fullName.text;
        var grade = panelType1.panelUpdateProfileOffline.GetStringGrade();

        if (CheckInternetConnection.CheckConnectionNow())
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.GetValidateToken(fullName, grade, username, phone, appToken, 4, ResponseFromSollabexTHService));
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Logs the entered phone before branching. Result 0 loads home. Result 1 shows the server
    /// message only when it is non-empty. Result 2 shows the localized VIP-account message. Closing
    /// either dialog hides both the profile form and the type 1 panel. The waiting cycle is hidden
    /// for every result, including values outside 0 to 2.
    /// </summary>
    private void ResponseFromSollabexTHService(int result, string res2)
    {
        var panelType1 = form.login.type_1;
        var Number = panelType1.panelUpdateProfileOffline.inputPhone.text;

        UsingFirebaseAnalytic.instance.JalnenixAccountOffline(Number);

        switch (result)
        {

            case 0:
                GoToHomeScene();
                break;
            case 1:
                if (!string.IsNullOrEmpty(res2))
                {
                    PopupManager.PopUpDialog(
                        LeanLocalization.GetTranslationText("errorNotify"),
                        res2,
                        LeanLocalization.GetTranslationText("common/close"),
                        "",
                        "",
                        PopupManager.DialogType.OkDialog,
                        null,
                        () =>
                        {
                            panelType1.panelUpdateProfileOffline.gameObject.SetActive(false);
                            panelType1.gameObject.SetActive(false);
                        },
                        null);
                }
                break;
            case 2:
                PopupManager.PopUpDialog(
                        LeanLocalization.GetTranslationText("common/notification"),
                        LeanLocalization.GetTranslationText("message/isVIPAccount"),
                        LeanLocalization.GetTranslationText("common/close"),
                        "",
                        "",
                        PopupManager.DialogType.OkDialog,
                        null,
                        () =>
                        {
                            panelType1.panelUpdateProfileOffline.gameObject.SetActive(false);
                            panelType1.gameObject.SetActive(false);
                        },
                        null);
                break;
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Index 0 logs a forgot-password event and any other index logs phone login step 1. Both open
    /// the same type 2 panel with a cleared number and a hidden error.
    /// </summary>
    public void ShowLoginType_2(int index)
    {
        if (index == 0)
            UsingFirebaseAnalytic.instance.ForgetPassword();
        else
            UsingFirebaseAnalytic.instance.LoginPhone("step1");

        var type2Form = form.login.type_2;
        type2Form.inputPhone.text = "";
        type2Form.errrorPhone.gameObject.SetActive(false);
        type2Form.gameObject.SetActive(true);
    }

    public void BackFromType_2()
    {
        form.login.type_2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the OTP part of the type 2 panel that GetNumbers opened, leaving the phone entry
    /// visible for another try.
    /// </summary>
    public void BackFromStep2()
    {
        var type2Form = form.login.type_2;
        type2Form.errrorPhone.gameObject.SetActive(false);
        type2Form.panel_2.SetActive(false);
    }

    /// <summary>
    /// Unlike GetPhoneNumbers, this does not strip dashes or trim, so "012-345-6789" counts as 12
    /// characters. The number is stored in phoneNumbers before the OTP request, because AuthToLogin
    /// and LoginByPhone read it later.
    /// </summary>
    public void GetNumbers()
    {
        var controller = form.login.type_2;
        string numbers = controller.inputPhone.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(numbers))
            {
                WaitingCycle.WaitingForResponse();
                phoneNumbers = numbers;
                StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, (res, res2) =>
                {
                    if (!res)
                    {
                        controller.errrorPhone.text = res2;
                        controller.errrorPhone.gameObject.SetActive(true);
                    }
                    else
                    {
                        controller.otp.text = "";
                        controller.errorOTP.gameObject.SetActive(false);
                        controller.panel_2.SetActive(true);
                        controller.SetTextToPhoneNumbers(numbers);
                        UsingFirebaseAnalytic.instance.LoginPhone("step2");
                    }
                    WaitingCycle.HideCycle();
                }));
            }
            else
            {
                controller.errrorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
                controller.errrorPhone.gameObject.SetActive(true);
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Checks the OTP against phoneNumbers from GetNumbers. The callback hides the waiting cycle as
    /// soon as the OTP check returns, while the login request started by LoginByPhone may still be
    /// running.
    /// </summary>
    public void AuthToLogin()
    {
        var controller = form.login.type_2;
        string otp = controller.otp.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputOTP(otp))
            {
                WaitingCycle.WaitingForResponse();

                StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
                        {
                            if (res)
                            {
                                LoginByPhone();
                            }
                            else
                            {
                                controller.errorOTP.text = res2;
                                controller.errorOTP.gameObject.SetActive(true);
                            }
                            WaitingCycle.HideCycle();
                        }));
            }
            else
            {
                controller.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
                controller.errorOTP.gameObject.SetActive(true);
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    private void LoginByPhone()
    {
        StartCoroutine(APIRequest.instance.ApiLoginByPhoneNumbers(phoneNumbers, LoginType_2Success));
    }

    /// <summary>
    /// On success it logs phone login step 3 and a login success, then loads home. On failure it
    /// shows the localized incorrect-OTP text, not the server message, and only when the server
    /// message is non-empty.
    /// </summary>
    private void LoginType_2Success(bool result, string res2)
    {
        if (result)
        {
            UsingFirebaseAnalytic.instance.LoginPhone("step3");
            UsingFirebaseAnalytic.instance.LoginSuccess("login_by_phone_numbers_success");
            GoToHomeScene();
        }
        else
        {
            if (!string.IsNullOrEmpty(res2))
            {
                form.login.type_2.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
                form.login.type_2.errorOTP.gameObject.SetActive(true);
            }
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Clears the code input and shows the active-code panel without hiding the panels under it.
    /// isShow is stored for BackFromType_3.
    /// </summary>
    public void ShowLoginType_3(bool isShow)
    {
        isShowMKH = isShow;
        var typeForm = form.login.type_3;
        typeForm.activeCode.text = "";
        typeForm.gameObject.SetActive(true);
    }

    /// <summary>
    /// Always hides the active-code panel. The package panel returns only when the panel was opened
    /// through OnClickPackage_ActiveCode.
    /// </summary>
    public void BackFromType_3()
    {
        form.login.type_3.gameObject.SetActive(false);
        if (isShowMKH)
        {
            form.package.gameObject.SetActive(true);
            form.login.gameObject.SetActive(false);
        }
    }

    private string GetActiveCode()
    {
        return form.login.type_3.activeCode.text;
    }

    /// <summary>
    /// Disables the confirm button while the request runs, and LoginType_3Success enables it again.
    /// A code without any letter or digit shows the localized failure panel and sends no request.
    /// The second argument is fixed at -1.
    /// </summary>
    public void LoginByActiveCode()
    {
        var controller = form.login.type_3;
        string code = GetActiveCode();
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputCode(code))
            {
                controller.confirm.enabled = false;
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(code, -1, LoginType_3Success));
            }
            else
            {
                controller.activeFail.ShowPanelFailed(LeanLocalization.GetTranslationText("activeCode/activatedFail_message"));
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Result 0 shows the server message in the math failure panel in the Vietnam version and in
    /// the generic failure panel otherwise, each only if that panel is assigned. Result 2 opens the
    /// used-code panel; outside Thailand it also stores the returned phone in phoneNumbers for
    /// ConfirmUsedActiveCode. For every result, the confirm button is enabled again and the waiting
    /// cycle is hidden.
    /// </summary>
    private void LoginType_3Success(int result, string res2, string phone)
    {
        var controller = form.login.type_3;

        switch (result)
        {
            case 0:
                if (Define.isVietNamVersion())
                {
                    if (controller.activeFailMath != null)
                    {
                        controller.activeFailMath.ShowPanelFailedMath(res2);
                    }
                }
                else
                {
                    if (controller.activeFail != null)
                    {
                        controller.activeFail.ShowPanelFailed(res2);
                    }
                }
                break;
            case 1:
                controller.successPanel.ShowPanelSuccess(res2);
                UsingFirebaseAnalytic.instance.LoginSuccess("login_by_active_code_success");

                // An is_voucher value of exactly "1" tags the activation as VIP2. Any other value
                // is tagged VIP1.
                var vipPackage = APIRequest.instance.userInfo.info.is_voucher.Equals("1") ? "VIP2" : "VIP1";
                UsingFirebaseAnalytic.instance.ActivedCode("Login_Scene", vipPackage);
                break;
            case 2:
                if (Define.isThailanVersion())
                {
                    controller.oldCodePanel.SetupPhoneTextInContent(true, "");
                    controller.oldCodePanel.gameObject.SetActive(true);
                }
                else
                {
                    controller.oldCodePanel.SetupPhoneTextInContent(false, phone);
                    controller.oldCodePanel.gameObject.SetActive(true);
                    phoneNumbers = phone;
                }
                break;
        }

        controller.confirm.enabled = true;

        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Set in GoToConfirmUserPanel to the info object held at that moment, before the delayed
    /// refresh starts. CallBackUserInfo reads active_state from this reference.
    /// </summary>
    private MainInfo mainUser;

    /// <summary>
    /// Shows the waiting cycle, waits 2 seconds through TaskUtil.Delay, then requests user info
    /// with the saved user id converted to a string.
    /// </summary>
    public void GoToConfirmUserPanel()
    {
        WaitingCycle.WaitingForResponse();
        mainUser = APIRequest.instance.userInfo.info;

        TaskUtil.Delay(this, () =>
        {
            StartCoroutine(
                APIRequest.instance.ApiUserInfo(
                    PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) + "", CallBackUserInfo
                )
            );
        }, 2f);
    }

    /// <summary>
    /// A false callback returns with nothing changed. When active_state is non-empty it is parsed
    /// as an integer: 4 or 7 open the Thai phone-update panel over the hidden success panel, and
    /// any other value opens the login confirm panel and closes the active-code panel. The local
    /// form variable hides the field, hence this.form.
    /// </summary>
    public void CallBackUserInfo(bool callback)
    {
        if (callback)
        {
            WaitingCycle.HideCycle();
            if (!string.IsNullOrEmpty(mainUser.active_state))
            {
                var ac_state = int.Parse(mainUser.active_state);
                if (
                    ac_state == 4
                    ||
                    ac_state == 7
                   )
                {
                    var form = this.form.login.type_3;
                    form.updatePhoneThai.gameObject.SetActive(true);
                    form.successPanel.gameObject.SetActive(false);
                }
                else
                {
                    this.form.login.confirm.gameObject.SetActive(true);
                    this.form.login.type_3.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Uses the raw input without trimming. Empty voucher_id and attach_phone values are sent as
    /// empty strings, along with the stored active code. SendPhoneThaiSuccess handles the reply.
    /// </summary>
    public void UpdatePhoneThai()
    {
        var inputPanel = form.login.type_3.updatePhoneThai;
        string numbers = inputPanel.inputPhone.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(numbers))
            {
                WaitingCycle.WaitingForResponse();
                phoneNumbers = numbers;
                var userInfo = APIRequest.instance.userInfo;

                var voucherID = "";
                if (!string.IsNullOrEmpty(userInfo.info.voucher_id))
                {
                    voucherID = userInfo.info.voucher_id;
                }

                var attachPhone = "";
                if (!string.IsNullOrEmpty(userInfo.info.attach_phone))
                {
                    attachPhone = userInfo.info.attach_phone;
                }

                StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, userInfo.info.active_code, voucherID, attachPhone, SendPhoneThaiSuccess));
            }
            else
            {
                inputPanel.errorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
                inputPanel.errorPhone.gameObject.SetActive(true);
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Success loads home. On failure a non-empty message appears under the Thai phone input. The
    /// waiting cycle is hidden in both cases.
    /// </summary>
    private void SendPhoneThaiSuccess(bool res, string mess)
    {
        if (res)
        {
            GoToHomeScene();
        }
        else
        {
            if (!string.IsNullOrEmpty(mess))
            {
                var inputPanel = form.login.type_3.updatePhoneThai;
                inputPanel.errorPhone.text = mess;
                inputPanel.errorPhone.gameObject.SetActive(true);
            }
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Takes the user's attach_phone as phoneNumbers with no local validation and sends an empty
    /// attach-phone argument. AcceptNowSuccess handles the result.
    /// </summary>
    public void AcceptNow()
    {
        var user = APIRequest.instance.userInfo.info;
        phoneNumbers = user.attach_phone;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, user.active_code, user.voucher_id, "", AcceptNowSuccess));
        }
        else
        {
            PopupNetworkingWarning();
        }
    }
    /// <summary>
    /// Success logs activation and loads home, leaving the waiting cycle to LoadSceneCompleted.
    /// Failure only hides the cycle and shows no message.
    /// </summary>
    private void AcceptNowSuccess(bool res, string mess)
    {
        if (res)
        {
            UsingFirebaseAnalytic.instance.FB_Actived();
            GoToHomeScene();
        }
        else
        {
            WaitingCycle.HideCycle();
        }
    }

    /// <summary>
    /// Reads the number from PlayerPrefs under KEY_ATTACH_PHONE. If that number fails validation,
    /// nothing happens and no message is shown. The OTP callback only hides the waiting cycle,
    /// whatever the result.
    /// </summary>
    public void VerifyPhoneNow()
    {
        phoneNumbers = PlayerPrefs.GetString(DataInfo.KEY_ATTACH_PHONE);
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(phoneNumbers))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
                {
                    WaitingCycle.HideCycle();
                }));
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    public void ChangeAnotherPhoneNumbers()
    {

    }

    public void VerifyPhoneFromUserInput(int step)
    {
        string numbers = "";
        var user = APIRequest.instance.userInfo.info;
        if (CheckInternetConnection.CheckConnectionNow())
        {

            if (ValidateInputPhoneNumbers(numbers))
            {
                WaitingCycle.WaitingForResponse();
                phoneNumbers = numbers;
                // When the user has a voucher id and is_voucher is "1", the number is first
                // checked on the server with the user id, first token and voucher id. The OTP is
                // requested only if that check passes; otherwise it is requested directly.
                if (!string.IsNullOrEmpty(user.voucher_id) && (user.is_voucher.Equals("1")))
                {
                    StartCoroutine(APIRequest.instance.ApiCheckPhone(phoneNumbers, user.id.ToString(), APIRequest.instance.userInfo.access_token[0].token, user.voucher_id, (res, res2) =>
                    {
                        if (res)
                        {
                            GetOTPWithPhone(step);
                        }
                        else
                        {
                            WaitingCycle.HideCycle();
                        }
                    }));
                }
                else
                {
                    GetOTPWithPhone(step);
                }
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Requests an OTP for phoneNumbers and only hides the waiting cycle in the callback, without
    /// using the step value or the result.
    /// </summary>
    private void GetOTPWithPhone(int step)
    {
        StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
        {
            WaitingCycle.HideCycle();
        }));
    }

    /// <summary>
    /// Resends an OTP to phoneNumbers. On failure, inputType picks where the message goes: 0 is the
    /// profile phone form, 1 is the type 2 login panel and 3 is the type 3 OTP panel. Other values,
    /// including 2, show nothing. The waiting cycle is hidden either way.
    /// </summary>
    public void ReSendOTP(int inputType)
    {
        if (CheckInternetConnection.CheckConnectionNow())
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
            {
                if (!res)
                {
                    switch (inputType)
                    {
                        case 0:
                            var formInput = form.profile.phone;
                            formInput.errorOTP.text = res2;
                            formInput.errorOTP.gameObject.SetActive(true);
                            break;
                        case 1:
                            var formInput_type2 = form.login.type_2;
                            formInput_type2.errorOTP.text = res2;
                            formInput_type2.errorOTP.gameObject.SetActive(true);
                            break;
                        case 3:
                            var formInput_type3 = form.login.type_3.otpPanel;
                            formInput_type3.errorOTP.text = res2;
                            formInput_type3.errorOTP.gameObject.SetActive(true);
                            break;
                    }
                }
                WaitingCycle.HideCycle();
            }));
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    public void Auth_ActiveCode()
    {
        string otp = "";

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputOTP(otp))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
                {
                    if (res)
                    {
                        ActiveCodeUpdateInfo();
                    }
                    WaitingCycle.HideCycle();
                }));
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Sends phoneNumbers with the user's active code and voucher id and an empty attach phone.
    /// AcceptPhoneSuccess receives the result.
    /// </summary>
    private void ActiveCodeUpdateInfo()
    {
        var user = APIRequest.instance.userInfo.info;
        StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, user.active_code, user.voucher_id, "", AcceptPhoneSuccess));
    }

    /// <summary>
    /// Success logs the activation and loads home. The waiting cycle is hidden whether or not the
    /// update succeeded.
    /// </summary>
    private void AcceptPhoneSuccess(bool res, string mess)
    {
        if (res)
        {
            UsingFirebaseAnalytic.instance.FB_Actived();
            GoToHomeScene();
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Shows the waiting cycle before the load, so it stays until LoadSceneCompleted hides it.
    /// </summary>
    private void NextToSceneHome()
    {
        WaitingCycle.WaitingForResponse();

        GoToHomeScene();
    }

    /// <summary>
    /// The Thai version only closes the used-code panel. Other versions need a connection and a
    /// valid phoneNumbers, normally stored by case 2 of LoginType_3Success. An invalid number
    /// closes the panel without a request. A valid one requests an OTP; on success the OTP panel
    /// opens with the number and the used-code panel closes, and on failure the used-code panel
    /// stays open.
    /// </summary>
    public void ConfirmUsedActiveCode()
    {
        var panelType3 = form.login.type_3;

        if (Define.isThailanVersion())
        {
            panelType3.oldCodePanel.gameObject.SetActive(false);
        }
        else
        {
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (ValidateInputPhoneNumbers(phoneNumbers))
                {
                    WaitingCycle.WaitingForResponse();
                    StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
                    {
                        if (res)
                        {
                            var panelOTP = panelType3.otpPanel;
                            panelOTP.inputOTP.text = "";
                            panelOTP.errorOTP.gameObject.SetActive(false);
                            // Passes the stored number to the OTP panel for display before the
                            // panel is activated.
                            panelOTP.ReplaceNumberToSpecialCharacter(phoneNumbers);
                            panelOTP.gameObject.SetActive(true);
                            panelType3.oldCodePanel.gameObject.SetActive(false);
                        }
                        WaitingCycle.HideCycle();
                    }));
                }
                else
                {
                    panelType3.oldCodePanel.gameObject.SetActive(false);
                }
            }
            else
            {
                PopupNetworkingWarning();
            }
        }
    }

    /// <summary>
    /// Same pattern as AuthToLogin, but for the type 3 OTP panel. An accepted OTP starts a phone
    /// login with phoneNumbers, and the waiting cycle is hidden as soon as the OTP check returns.
    /// </summary>
    public void Auth_UsedActiveCode()
    {
        var panelOTP = form.login.type_3.otpPanel;
        string otp = panelOTP.inputOTP.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputOTP(otp))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
                {
                    if (res)
                    {
                        LoginPhone_UsedActiveCode();
                    }
                    else
                    {
                        panelOTP.errorOTP.text = res2;
                        panelOTP.errorOTP.gameObject.SetActive(true);
                    }
                    WaitingCycle.HideCycle();
                }));
            }
            else
            {
                panelOTP.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
                panelOTP.errorOTP.gameObject.SetActive(true);
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    private void LoginPhone_UsedActiveCode()
    {
        StartCoroutine(APIRequest.instance.ApiLoginByPhoneNumbers(phoneNumbers, PhoneLogin_UsedCode_Success));
    }

    /// <summary>
    /// Mirrors LoginType_2Success without the analytics events. The localized incorrect-OTP text
    /// appears only when the server returns a non-empty message.
    /// </summary>
    private void PhoneLogin_UsedCode_Success(bool result, string res2)
    {
        if (result)
        {
            GoToHomeScene();
        }
        else
        {
            if (!string.IsNullOrEmpty(res2))
            {
                form.login.type_3.otpPanel.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
                form.login.type_3.otpPanel.errorOTP.gameObject.SetActive(true);
            }
        }
        WaitingCycle.HideCycle();
    }

    public void Back_FromUsedActiveCode()
    {
        form.login.type_3.otpPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribes LoadSceneCompleted to the async load, so a waiting cycle shown by the caller
    /// stays visible until the home scene finishes loading. The scene name comes from
    /// IxtaNix.DEFINE, not from Define.
    /// </summary>
    public void GoToHomeScene()
    {
        SceneManager.LoadSceneAsync(IxtaNix.DEFINE.SCENE_HOME).completed += LoadSceneCompleted;
    }

    /// <summary>
    /// Uses the same completion handler as GoToHomeScene, so the waiting cycle is hidden once the
    /// L1 scene has loaded.
    /// </summary>
    public void GoToL1NewScene()
    {
        SceneManager.LoadSceneAsync(Define.SCENE_L1_NEW).completed += LoadSceneCompleted;
    }

    private void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// If the age category is on and the Age object is active, the back press returns to the phone
    /// step through profileForm. Otherwise it stops the current sound and closes the innermost open
    /// phone panel: the OTP step first, then the username/password form. When neither is open, the
    /// Vietnam version replays its voice prompt and OnclickWhyPhone(true) is called.
    /// </summary>
    public void BackToPanel()
    {
        var profile = form.profile;
        if (isAgeCategory && profileForm.Age.activeSelf)
        {
            UsingFirebaseAnalytic.instance.TrackingL1_OnBackAge();
            profileForm.OpenPhone();
        }
        else
        {
            UsingFirebaseAnalytic.instance.TrackingRegisterPhone_ClickBack();
            SoundManager.instance.StopfxSource();
            if (profile.phone.step2.activeSelf)
            {
                profile.phone.step2.gameObject.SetActive(false);
            }
            else if (profile.phone.formInputUserPass.gameObject.activeSelf)
            {
                profile.phone.formInputUserPass.gameObject.SetActive(false);
            }
            else
            {
                if (Define.isVietNamVersion())
                {
                    SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SO_DT);
                }
                profile.phone.OnclickWhyPhone(true);
            }
        }

    }

    public void MakePhoneCall()
    {
        Define.PhoneCall();
    }

    /// <summary>
    /// Fallback address used when the server config has no MORE_INFOR_URL entry.
    /// </summary>
    string Default_MoreInfoUrl = "https://th.learning-app.example/apptl";

    /// <summary>
    /// Logs the webview event, then hands the resolved address to Application.OpenURL, which opens
    /// it outside the app.
    /// </summary>
    public void OnClickTimHieuThemTH()
    {
        UsingFirebaseAnalytic.instance.OpenWebviewThai();

        string thLoginInfoURL = GetMoreInforUrl();
        Application.OpenURL(thLoginInfoURL);
    }

    /// <summary>
    /// Walks the null-guarded chain APIRequest.instance, dataConfig and data. It returns the value
    /// of the first config whose key equals "MORE_INFOR_URL", compared case-sensitively. If any
    /// link is null or no key matches, the default address is returned.
    /// </summary>
    private string GetMoreInforUrl()
    {
        if (APIRequest.instance != null)
        {
            if (APIRequest.instance.dataConfig != null)
            {
                if (APIRequest.instance.dataConfig.data != null)
                {
                    foreach (var dataConfigArr in APIRequest.instance.dataConfig.data.configs)
                    {
                        if (dataConfigArr.key.Equals("MORE_INFOR_URL"))
                        {
                            return dataConfigArr.value;
                        }
                    }
                }
            }
        }

        return Default_MoreInfoUrl;
    }
}
