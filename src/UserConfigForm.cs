/*
 * Runs the account settings screen: it shows profile fields, opens edit panels and sends changes
 * through APIRequest.instance coroutines. EditInfo stores the chosen field in stamp, and
 * AcceptInfoUser, Save and the server callback all read that value to pick the field, the
 * validation and the panel that closes or shows an error, so EditInfo must run before Accept.
 * Display data flows from userInfo through ConvertToDisplayData into userData and then into
 * infoConfig. A phone change runs as three steps: request an OTP, check it, then update the
 * number. The subtitle and gender toggles keep their state in the first child of their
 * GameObjects.
 */
using Lean.Localization;
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Security.Cryptography;

public class UserConfigForm : MonoBehaviour
{
    public PhoneNumbersController updatePhone;
    public UserInfoConfig infoConfig;
    public EditUserInfoForm formEdit;
    public EditUserPasswordForm formEditPassword;
    public static UserConfigForm instance;
    public TMP_Text textVersion;
    public GameObject OnOffPhuDe;
    public GameObject GioiTinh;
    public GameObject PanelQuanLyThietBi;
    public GameObject panelLanguages;
    public GameObject btnVeChungToi;
    public GameObject K1;

    /// <summary>
    /// Field codes: 0 full name, 1 phone, 2 username, 3 email, 4 address, 5 password. At -1, before
    /// any EditInfo call, AcceptInfoUser falls to its default case and saves the data unchanged.
    /// </summary>
    private int stamp = -1;
    /// <summary>
    /// Set in ConfirmPhoneNumbers once a number passes validation. ResendOTP, ConfirmOTP and
    /// UpdatePhoneNumbers reuse it, so they rely on that step having run first.
    /// </summary>
    private string phoneNumbers = "";

    private void Awake()
    {
        // A later Awake overwrites instance, so it points to the most recently awakened form.
        instance = this;
    }

    void Start()
    {
        // The first child is the toggle's on-mark. A missing Sub_UnSub key reads as "0", so the
        // mark starts hidden.
        if (PlayerPrefs.GetString("Sub_UnSub", "0") == "0")
        {
            OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(true);
        }

        // Only the first entry of users is read. Gender 0 hides the mark and any other value shows
        // it.
        if (APIRequest.instance.userInfo.users[0].gender == 0)
        {
            GioiTinh.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            GioiTinh.transform.GetChild(0).gameObject.SetActive(true);
        }
        // In review mode the about-us button and K1 are hidden.
        if (DataManager.Instance.jalnenixKeyBool.isReview)
        {
            btnVeChungToi.SetActive(false);
            K1.SetActive(false);
        }
        textVersion.text = "Version: " + Application.version;
        // The code is appended only when present and a valid integer: version 2.1 with code 45
        // shows "Version: 2.1-45". A non-numeric code leaves the plain version and logs the
        // failure.
        if (!string.IsNullOrEmpty(AppConfig.GetInstance().bundleVersionCode))
        {
            if (int.TryParse(AppConfig.GetInstance().bundleVersionCode, out int bundleVersionCode))
            {
                textVersion.text += "-" + bundleVersionCode;
                BabiLog.Log("parser", "done");
            }
            else
            {
                BabiLog.Log("parser", "failed");
            }
        }
    }

    /// <summary>
    /// Rebuilds userData from userInfo on every call, so values held only in userData are replaced
    /// by what userInfo holds. It then passes the six fields to infoConfig in the order Initialize
    /// expects.
    /// </summary>
    private void FillDataUserInfo()
    {
        UserInfo userInfo = APIRequest.instance.userInfo;
        APIRequest.instance.userData = ConvertToDisplayData(userInfo);
#pragma warning disable IDE0017 // Đơn giản hóa khởi tạo đối tượng
        UserData dataShow = APIRequest.instance.userData;
        infoConfig.Initialize(dataShow.fullName,
                              dataShow.phone, 
                              dataShow.userName,
                              dataShow.email, 
                              dataShow.address,
                              dataShow.password);
#pragma warning restore IDE0017 // Đơn giản hóa khởi tạo đối tượng
    }

    /// <summary>
    /// Copies the six fields of userInfo.info into a new UserData without trimming or validating
    /// them.
    /// </summary>
    private UserData ConvertToDisplayData(UserInfo userInfo)
    {
        #region object-initialize
        return new UserData
        {
            fullName = userInfo.info.full_name,
            phone = userInfo.info.phone,
            address = userInfo.info.address,
            email = userInfo.info.email,
            userName = userInfo.info.username,
            password = userInfo.info.password,
        };
        #endregion
    }

    /// <summary>
    /// stamp is stored first so the later Accept and save steps know the field. 1 opens the phone
    /// flow, 5 opens the password panel with its old error hidden, and any other value goes to the
    /// shared edit panel.
    /// </summary>
    public void EditInfo(int intVal)
    {
        stamp = intVal;
        if (intVal == 1)
        {
            ShowFormUpdatePhoneNumbers();
        }
        else if (intVal == 5)
        {
            formEditPassword.errorText.gameObject.SetActive(false);
            formEditPassword.gameObject.SetActive(true);
        }
        else
        {
            SetTitleForEditPanel(intVal);
        }
    }

    /// <summary>
    /// One edit panel serves several fields: each case sets the localized title, the current value
    /// and the input rules. Cases 0 and 4 use a single ASCII line, with name-style character checks
    /// only for 0; 2 is alphanumeric and 3 is standard. Any other value leaves the title and
    /// current text empty.
    /// </summary>
    private void SetTitleForEditPanel(int condition)
    {
        #region switch
        UserData dataChange = APIRequest.instance.userData;
        TMP_InputField inputResults = formEdit.inputResult;
        string title = "";
        string infoCurr = "";
        switch (condition)
        {
            case 0:
                title = LeanLocalization.GetTranslationText("user/fullname");
                infoCurr = dataChange.fullName;
                inputResults.characterLimit = 255;
                inputResults.contentType = TMP_InputField.ContentType.Custom;
                inputResults.lineType = TMP_InputField.LineType.SingleLine;
                inputResults.inputType = TMP_InputField.InputType.Standard;
                inputResults.keyboardType = TouchScreenKeyboardType.ASCIICapable;
                inputResults.characterValidation = TMP_InputField.CharacterValidation.Name;
                break;
            case 2:
                title = LeanLocalization.GetTranslationText("user/username");
                infoCurr = dataChange.userName;
                inputResults.contentType = TMP_InputField.ContentType.Alphanumeric;
                inputResults.characterLimit = 255;
                break;
            case 3:
                title = LeanLocalization.GetTranslationText("user/email");
                infoCurr = dataChange.email;
                inputResults.contentType = TMP_InputField.ContentType.Standard;
                inputResults.characterLimit = 255;
                break;
            case 4:
                title = LeanLocalization.GetTranslationText("user/address");
                infoCurr = dataChange.address;
                inputResults.characterLimit = 255;
                inputResults.contentType = TMP_InputField.ContentType.Custom;
                inputResults.lineType = TMP_InputField.LineType.SingleLine;
                inputResults.inputType = TMP_InputField.InputType.Standard;
                inputResults.keyboardType = TouchScreenKeyboardType.ASCIICapable;
                inputResults.characterValidation = TMP_InputField.CharacterValidation.None;
                break;
        }
        #endregion switch
        formEdit.title.text = title;
        // The placeholder repeats the title, so an empty field still shows which value is
        // expected.
        formEdit.inputResult.placeholder.GetComponent<TMP_Text>().text = title;
        formEdit.inputResult.text = infoCurr;
        formEdit.errorText.gameObject.SetActive(false);
        formEdit.gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses the trimmed input for the field in stamp. Username, email and password must pass their
    /// checks, or a localized error is shown and the method returns without saving. Full name and
    /// address are accepted as typed, even when empty.
    /// </summary>
    public void AcceptInfoUser()
    {
        UserData dataSave = APIRequest.instance.userData;
        string dataInput = formEdit.inputResult.text.Trim();
        switch (stamp)
        {
            case 0:
                dataSave.fullName = dataInput;
                break;
            case 2:
                if (CheckValidInputUsername(dataInput))
                {
                    dataSave.userName = dataInput;
                }
                else
                {
                    formEdit.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidUsername");
                    formEdit.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            case 3:
                if (CheckValidInputEmail(dataInput))
                {
                    dataSave.email = dataInput;
                }
                else
                {
                    formEdit.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidEmail");
                    formEdit.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            case 4:
                dataSave.address = dataInput;
                break;
            case 5:
                string dataPasswordInput = formEditPassword.inputPasswordResult.text.Trim();
                // A password must pass the username character check and be at least six characters
                // after trimming: "abc12" fails on length and "abc123" passes.
                if (CheckValidInputUsername(dataPasswordInput) && dataPasswordInput.Length >=6)
                {
                    dataSave.password = dataPasswordInput;
                }
                else
                {
                    formEditPassword.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidPassword");
                    formEditPassword.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            default:
                break;
        }
        // Reached by every accepted case and by the default case, including stamp 1 or -1.
        SaveUserInfo(dataSave);
    }

    public void BackFromEditInfo()
    {
        formEdit.gameObject.SetActive(false);
    }

    public void BackFromPassword()
    {
        formEditPassword.gameObject.SetActive(false);
    }

    /// <summary>
    /// On success the panel matching stamp closes and the info list is refilled. On failure the
    /// panel stays open with the error that Save puts on it.
    /// </summary>
    private void SaveUserInfo(UserData dataSave)
    {
        Save(dataSave, () =>
        {
            Debug.Log("Save done!");
            if (stamp != 5)
            {
                BackFromEditInfo();
            }
            else
            {
                BackFromPassword();
            }

            FillDataUserInfo();
        });
    }

    /// <summary>
    /// Turns null or whitespace-only fields into empty strings and sends all six with stamp, so
    /// unchanged fields go out too. The arguments are passed in this order: phone, full name,
    /// address, email, password, username. The callback reads stamp when the reply arrives, so a
    /// stamp changed in the meantime sends the result to the other panel.
    /// </summary>
    private void Save(UserData dataSave, Action action)
    {
        string fn = string.IsNullOrWhiteSpace(dataSave.fullName) ? "" : dataSave.fullName;
        string phone = string.IsNullOrWhiteSpace(dataSave.phone) ? "" : dataSave.phone;
        string un = string.IsNullOrWhiteSpace(dataSave.userName) ? "" : dataSave.userName;
        string e = string.IsNullOrWhiteSpace(dataSave.email) ? "" : dataSave.email;
        string add = string.IsNullOrWhiteSpace(dataSave.address) ? "" : dataSave.address;
        string pass = string.IsNullOrWhiteSpace(dataSave.password) ? "" : dataSave.password;

        StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(stamp,
            (bool res, string res2) =>
            {
                if (res)
                {
                    // A null action is skipped.
                    action?.Invoke();
                }
                else
                {
                    if (stamp != 5)
                    {
                        formEdit.errorText.text = res2;
                        formEdit.errorText.gameObject.SetActive(true);
                    }
                    else
                    {
                        formEditPassword.errorText.text = res2;
                        formEditPassword.errorText.gameObject.SetActive(true);
                    }
                }
            }, phone, fn, add, e, pass, un));
    }

    /// <summary>
    /// The notify and active-code buttons are hidden when the active code is not shown for this
    /// language or the app is in review, and shown otherwise. The parent panel is then given the
    /// name, id and VIP class days and its register UI is refreshed, after which this form destroys
    /// itself.
    /// </summary>
    public void UserConfigBack()
    {
        if (!PanelAccountDetail.instance.IsShowActiveCodeByLanguage() || DataManager.Instance.jalnenixKeyBool.isReview)
        {
            PanelAccountDetail.instance.BtnNotify.SetActive(false);
            PanelAccountDetail.instance.btnActiveCode.SetActive(false);
        }
        else
        {
            PanelAccountDetail.instance.BtnNotify.SetActive(true);
            PanelAccountDetail.instance.btnActiveCode.SetActive(true);
        }

        MainInfo mainInfo = APIRequest.instance.userInfo.info;
        GetComponentInParent<PanelAccountDetail>().Initialize(mainInfo.full_name, mainInfo.id.ToString(), APIRequest.instance.userInfo.info.days_vip_class.ToString());
        if (PanelAccountDetail.instance != null)
        {
            // The non-VIP bottom bar shows only in the Vietnam version for a user who is not VIP.
            PanelAccountDetail.instance.ShowBottomNonVip(Define.isVietNamVersion() && !Define.isUserVip());
            PanelAccountDetail.instance.ShowRegisterUI(Define.isUserVip());
            PanelAccountDetail.instance.ShowRegisterUIRenreTec(true);

        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Outside the Vietnam version the info list always opens. Inside it, a user without a phone is
    /// sent to the phone form first.
    /// </summary>
    public void ShowUserInfo()
    {
        if (!Define.isVietNamVersion())
        {
            FillDataUserInfo();
            infoConfig.gameObject.SetActive(true);
        }
        else
        {
            if (!string.IsNullOrEmpty(APIRequest.instance.userInfo.info.phone))
            {
                FillDataUserInfo();
                infoConfig.gameObject.SetActive(true);

            }
            else
            {
                ShowFormUpdatePhoneNumbers();
            }
        }
    }

    public void BackFromListInfo()
    {
        infoConfig.gameObject.SetActive(false);
    }

    public void OnClickBtnLogOut()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("logout"),
                                 LeanLocalization.GetTranslationText("message/wantLogout"),
                                 "",
                                 LeanLocalization.GetTranslationText("common/yes"),
                                 LeanLocalization.GetTranslationText("common/no"),
                                 PopupManager.DialogType.YesNoDialog,
                                 null,
                                 delegate ()
                                 {
                                     PanelAccountDetail.instance.Logout();
                                 },
                                 null);
    }

    /// <summary>
    /// Only in the Vietnam version: it deletes the VideoGame and VideoGame1 folders and their
    /// contents where they exist, flips the subtitle mark and stores "1" or "0" in Sub_UnSub for
    /// Start to read. Other versions show an unavailable notice.
    /// </summary>
    public void OnClickBtnPhuDe()
    {
        if (Define.isVietNamVersion())
        {
            string path = Application.persistentDataPath + "/VideoGame";
            string path1 = Application.persistentDataPath + "/VideoGame1";
            DirectoryInfo d = new DirectoryInfo(path);
            DirectoryInfo d1 = new DirectoryInfo(path1);
            if (d.Exists)
            {
                d.Delete(true);
            }
            if (d1.Exists)
            {
                d1.Delete(true);
            }

            if (OnOffPhuDe.transform.GetChild(0).gameObject.activeSelf)
            {
                OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
                PlayerPrefs.SetString("Sub_UnSub", "0");
            }
            else
            {
                OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(true);
                PlayerPrefs.SetString("Sub_UnSub", "1");
            }
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                                 LeanLocalization.GetTranslationText("feature/unavailable"),
                                 LeanLocalization.GetTranslationText("common/close"),
                                 "",
                                 "",
                                 PopupManager.DialogType.OkDialog,
                                 null,
                                 delegate ()
                                 {
                                     //Close
                                 },
                                 null);
        }
    }

    public void OnClickButonGioiTinh()
    {
        // A missing profile id reads as -1 and a missing token as an empty string.
        int id = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // This reads and flips the GioiTinh child, so the gender checkmark changes while gender
        // is sent.
        if (GioiTinh.transform.GetChild(0).gameObject.activeSelf)
        {
            // Turning the mark off sends gender 0 with the current profile name, birthday and an
            // empty byte array. Callbackgender only logs the result, so the mark keeps its new
            // state either way.
            GioiTinh.transform.GetChild(0).gameObject.SetActive(false);
            StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(APIRequest.instance.userInfo.users[0].profile_name, APIRequest.instance.userInfo.users[0].birthday, 0, new byte[0], id, token, Callbackgender));
        }
        else
        {
            // Turning the mark on sends gender 1, which Start shows as on because any non-zero
            // gender shows the mark.
            GioiTinh.transform.GetChild(0).gameObject.SetActive(true);
            StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(APIRequest.instance.userInfo.users[0].profile_name, APIRequest.instance.userInfo.users[0].birthday, 1, new byte[0], id, token, Callbackgender));
        }
    }

    public void Callbackgender(bool isSuccess, string message)
    {
        if (isSuccess)
        {
            Debug.Log("UPDATE THANH CONG GENDER");
        }
        else
        {
            Debug.Log("UPDATE KHONG THANH CONG GENDER");
        }
    }

    /// <summary>
    /// Device management opens only in the Vietnam version and only when phone_validated is 1.
    /// Otherwise a dialog offers skip or verify; verify sets PhoneValidateController's static flags
    /// and phone, then loads the PhoneValidate scene additively.
    /// </summary>
    public void OnClickBtnDevices()
    {
        if (Define.isVietNamVersion())
        {
            if (APIRequest.instance.userInfo.info.phone_validated == 1)
            {
                Instantiate(PanelQuanLyThietBi, gameObject.transform);
            }
            else
            {
                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                                    LeanLocalization.GetTranslationText("message/manageDevices"),
                                    "",
                                    LeanLocalization.GetTranslationText("common/skip"),
                                    LeanLocalization.GetTranslationText("common/verify"),
                                    PopupManager.DialogType.YesNoDialog,
                                    null,
                                    delegate ()
                                    {
                        },
                                    delegate ()
                                    {
                                        PhoneValidateController.isLoadedAdditiveType = true;
                                        PhoneValidateController.getOTPDirectly = true;
                                        PhoneValidateController.phoneNumbers = APIRequest.instance.userInfo.info.phone;
                                        SceneManager.LoadScene("PhoneValidate", LoadSceneMode.Additive);
                                    });
            }
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                                     LeanLocalization.GetTranslationText("feature/unavailable"),
                                     LeanLocalization.GetTranslationText("common/close"),
                                     "",
                                     "",
                                     PopupManager.DialogType.OkDialog,
                                     null,
                                     delegate ()
                                     {
                                         //Close
                                     },
                                     null);
        }
    }

    /// <summary>
    /// Always shows the unavailable notice.
    /// </summary>
    public void OnClickBtnNetwork3G4G()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                                 LeanLocalization.GetTranslationText("feature/unavailable"),
                                 LeanLocalization.GetTranslationText("common/close"),
                                 "",
                                 "",
                                 PopupManager.DialogType.OkDialog,
                                 null,
                                 delegate ()
                                 {
                                     //Close
                                 },
                                 null);
    }

    #region Validation
    /// <summary>
    /// The pattern has no anchors, so the check passes when the text is non-empty and contains at
    /// least one letter, digit or underscore anywhere: "a b!" passes and "!!" fails.
    /// </summary>
    private bool CheckValidInputUsername(string textInput)
    {
        var regex = new Regex("[a-zA-Z0-9_]");
        if (!string.IsNullOrEmpty(textInput) && regex.IsMatch(textInput))
        {
            return true;
        }
        return false;
    }

    private bool CheckValidInputEmail(string textInput)
    {
        var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
        if (regex.IsMatch(textInput))
        {
            return true;
        }
        return false;
    }

    private bool CheckValidInputPhoneNubers(string numbersInput)
    {
        // Checks length only: seven or more characters pass, and digits are not required.
        if (numbersInput.Length < 7)
        {
            return false;
        }
        return true;
    }

    private bool ValidateInputOTP(string otp)
    {
        // Four or more characters pass.
        if (otp.Length < 4)
        {
            return false;
        }
        return true;
    }
    private int GetIntPlayerPref(string key)
    {
        // A missing key gives -1 here and an empty string in GetStringPlayerPref.
        return PlayerPrefs.GetInt(key, -1);
    }

    private string GetStringPlayerPref(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }
    #endregion Validation

    #region update phone numbers
    /// <summary>
    /// Fills the phone input from userInfo or clears it, hides the old error and shows the form.
    /// panel_2 keeps whatever state it already had.
    /// </summary>
    private void ShowFormUpdatePhoneNumbers()
    {
        MainInfo mainInfo = APIRequest.instance.userInfo.info;
        if (!string.IsNullOrEmpty(mainInfo.phone))
        {
            updatePhone.inputPhone.text = mainInfo.phone;
        }
        else
        {
            updatePhone.inputPhone.text = "";
        }

        updatePhone.errrorPhone.gameObject.SetActive(false);
        updatePhone.gameObject.SetActive(true);
    }

    public void BackFromUpdatePhone()
    {
        updatePhone.gameObject.SetActive(false);
    }

    public void BackFromStep2()
    {
        updatePhone.errrorPhone.gameObject.SetActive(false);
        updatePhone.panel_2.SetActive(false);
    }

    /// <summary>
    /// Step one: a number of seven or more characters is stored in phoneNumbers and an OTP is
    /// requested while the spinner shows. On success the OTP field is cleared and step two opens
    /// with the number; the spinner hides on either outcome.
    /// </summary>
    public void ConfirmPhoneNumbers()
    {
        string numbers = updatePhone.inputPhone.text.Trim();
        if (CheckValidInputPhoneNubers(numbers))
        {
            WaitingCycle.WaitingForResponse(null);
            phoneNumbers = numbers;
            StartCoroutine(APIRequest.instance.ApiGetOTP(numbers,
                (bool res, string res2) =>
                {
                    if (!res)
                    {
                        updatePhone.errrorPhone.text = res2;
                        updatePhone.errrorPhone.gameObject.SetActive(true);
                    }
                    else
                    {
                        updatePhone.otp.text = "";
                        updatePhone.errorOTP.gameObject.SetActive(false);
                        updatePhone.panel_2.SetActive(true);
                        updatePhone.SetTextToPhoneNumbers(numbers);
                    }

                    WaitingCycle.HideCycle();
                }));
        }
        else
        {
            updatePhone.errrorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
            updatePhone.errrorPhone.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Requests a new OTP for the stored number; only a failure changes the UI.
    /// </summary>
    public void ResendOTP()
    {
        WaitingCycle.WaitingForResponse(null);
        StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers,
               (bool res, string res2) =>
               {
                   if (!res)
                   {
                       updatePhone.errorOTP.text = res2;
                       updatePhone.errorOTP.gameObject.SetActive(true);
                   }
                   WaitingCycle.HideCycle();
               }));
    }

    /// <summary>
    /// Step two: an OTP of four or more characters is checked against phoneNumbers, and only a
    /// match continues to UpdatePhoneNumbers.
    /// </summary>
    public void ConfirmOTP()
    {
        string otpValue = updatePhone.otp.text.Trim();
        if (ValidateInputOTP(otpValue))
        {
            WaitingCycle.WaitingForResponse(null);
            StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otpValue,
               (bool res, string res2) =>
               {
                   if (res)
                   {
                       UpdatePhoneNumbers();
                   }
                   else
                   {
                       updatePhone.errorOTP.text = res2;
                       updatePhone.errorOTP.gameObject.SetActive(true);
                   }
                   WaitingCycle.HideCycle();
               }));
        }
        else
        {
            updatePhone.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
            updatePhone.errorOTP.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Step three sends field code 1 with only the phone set; the other five fields are passed as
    /// null.
    /// </summary>
    private void UpdatePhoneNumbers()
    {
        int id = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);

        StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(1,
                MesOnUpdatePhoneNumbers,
                phoneNumbers,
                null,
                null,
                null,
                null,
                null));
    }

    /// <summary>
    /// On success the info list is refilled and shown, and both phone steps close. A failure with
    /// an empty message changes nothing.
    /// </summary>
    private void MesOnUpdatePhoneNumbers(bool res, string res1)
    {
        if (res)
        {
            FillDataUserInfo();
            infoConfig.gameObject.SetActive(true);
            updatePhone.panel_2.SetActive(false);
            updatePhone.gameObject.SetActive(false);
        }
        else
        {
            if (!string.IsNullOrEmpty(res1))
            {
                updatePhone.errorOTP.text = res1;
                updatePhone.errorOTP.gameObject.SetActive(true);
            }
        }
    }
    #endregion update phone numbers
    #region OnClick_btn_xaht
    public void OnClickRateApp()
    {
        Define.RateApp();
    }

    public void OnClickChiaSeUngDung()
    {
        Define.ShareApp();
    }

    public void OnClickVeChungToi()
    {
        Define.AboutJalnenix();
    }
    /// <summary>
    /// Each tap creates a new language panel as a child of this form.
    /// </summary>
    public void OnClickBtnLanguage()
    {
        Instantiate(panelLanguages, transform);
    }
    #endregion OnClick_btn_xaht
}
