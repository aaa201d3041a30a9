/*
 * Submits an activation code and reacts to the server's answer. OnClickXacNhan checks the
 * connection and the code's form, disables the confirm button and shows a waiting cycle, then
 * starts an English or Math login-by-code request chosen by jalnenixState.JalnenixEdu. The
 * matching callback picks a failure, success or already-used panel from an integer result and
 * re-enables the button. Closing the success panel branches on the user's active_state: 0, 5 and 8
 * load the home scene, 6 and 9 open the phone-update form, and the others can open a confirm-info
 * prefab. Every state except 6 and 9 then refreshes user info two seconds later, and
 * CallBackUserInfo handles that result. Back navigation and the post-refresh step both depend on
 * typeAtiveCode.
 */
using System.Text.RegularExpressions;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lean.Localization;
using Firebase.Analytics;
using IxtaNix;
using Cysharp.Threading.Tasks;

public class ActiveCodeController : MonoBehaviour
{
    /// <summary>
    /// Holds the last phone number, either returned in an already-used-code response or entered in
    /// the phone form; CheckPhoneThai sends it in the update request.
    /// </summary>
    private string phoneNumbers = "";
    /// <summary>
    /// Message from the last successful Math activation; it is shown in the success panel.
    /// </summary>
    private string resoponeSuccess = string.Empty;
    public InputField activeCode;
    public Button confirm;
    public ActiveCodeSuccessPanel successPanel;
    public ActiveOldCodePanel oldCodePanel;
    public ActiveCodeFailedPanel activeFail;
    public ActiveCodeFailedPanel activeFailMath;
    public GameObject ConfirmInfoPrefab;
    public PanelUsedCode_GetOTP otpPanel;
    public ActiveCodeUpdatePhoneThai updatePhoneThai;

    /// <summary>
    /// Leaves the screen according to typeAtiveCode. ENGLISH restores the account panel's register
    /// UI, when that panel exists, and destroys this object. MATH and STORY show a waiting cycle
    /// and load a scene half a second later. Any other value does nothing.
    /// </summary>
    public void OnClickBack()
    {
        if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
        {
            if (PanelAccountDetail.instance != null)
            {
                PanelAccountDetail.instance.ShowRegisterUI(Define.isUserVip());
                PanelAccountDetail.instance.ShowRegisterUIRenreTec(true);
            }
            GameObject.Destroy(this.gameObject);

        }
        else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
        {
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            }, 0.5f);
           
        }
        else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.STORY)
        {
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_CATEGORIES);
                DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            }, 0.5f);
            
        }

    }

    /// <summary>
    /// Nothing is sent when there is no connection; a network dialog is shown instead.
    /// </summary>
    public void OnClickXacNhan()
    {
        string code = activeCode.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputCode(code))
            {
                // The button stays disabled until a callback re-enables it, so a second tap cannot
                // start another request while one is pending.
                confirm.enabled = false;
                WaitingCycle.WaitingForResponse();
                if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
                {
                    // GetIntPlayerPref sends -1 when no user id is stored.
                    StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(activeCode.text, GetIntPlayerPref(DataInfo.KEY_USER_ID), CallbackActiveCode));
                }else  if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
                {
                    StartCoroutine(APIRequest.instance.ApiLoginByActiveCodeMath(activeCode.text, GetIntPlayerPref(DataInfo.KEY_USER_ID), CallbackActiveCodeMath));
                }
            }
            else
            {
                activeFail.ShowPanelFailed(LeanLocalization.GetTranslationText("activeCode/activatedFail_message"));
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Result codes: 0 is a failure and shows the server message, 1 is success, and 2 means the
    /// code was already used. Any other value only re-enables the button and hides the waiting
    /// cycle.
    /// </summary>
    public void CallbackActiveCode(int callback, string message, string phone)
    {
        switch (callback)
        {
            case 0:
                activeFail.ShowPanelFailed(message);
                break;
            case 1:
                // is_voucher equal to "1" is reported to analytics as VIP2; any other value is
                // reported as VIP1.
                string vipLevel = APIRequest.instance.userInfo.info.is_voucher.Equals("1") ? "VIP2" : "VIP1";
                UsingFirebaseAnalytic.instance.ActivedCode("Home_Scene", vipLevel);
                MainInfo info = APIRequest.instance.userInfo.info;
                if (!string.IsNullOrEmpty(info.active_state))
                {
                    // For active_state values other than 0, 5 and 8, the content is shown with the
                    // check label; 0, 5 and 8 hide the content and use the studying label.
                    // int.Parse throws if active_state is not numeric.
                    if (int.Parse(info.active_state) != 0 && int.Parse(info.active_state) != 5 && int.Parse(info.active_state) != 8)
                    {
                        successPanel.content.gameObject.SetActive(true);
                        successPanel.btnLabel.text = LeanLocalization.GetTranslationText("common/check");
                    }
                    else
                    {
                        successPanel.content.gameObject.SetActive(false);
                        successPanel.btnLabel.text = LeanLocalization.GetTranslationText("activeCode/studyingNow");
                    }
                    
                }
                // ShowPanelSuccess then relabels btnLabel through ShowTitleClose when
                // typeAtiveCode is ENGLISH or MATH, which replaces the label set above.
                successPanel.ShowPanelSuccess(message);
                // The VIP day counts for every category are copied into the shared profile, and
                // checkVipDay is set.
                DataManager.Instance.jalnenixKeyProfile.vipDay = APIRequest.instance.userInfo.info.days_vip;
                DataManager.Instance.jalnenixKeyProfile.vipDayMath = APIRequest.instance.userInfo.info.days_vip_math;
                DataManager.Instance.jalnenixKeyProfile.vipDayStory = APIRequest.instance.userInfo.info.days_vip_story;
                DataManager.Instance.jalnenixKeyProfile.vipDayClass = APIRequest.instance.userInfo.info.days_vip_class;
                DataManager.Instance.jalnenixKeyBool.checkVipDay = true;
                // The account detail is refreshed only when a PanelAccountDetail is among the
                // parent objects.
                PanelAccountDetail accountDetail = this.GetComponentInParent<PanelAccountDetail>();
                if (accountDetail != null)
                {
                    accountDetail.Initialize(info.full_name, info.id.ToString(), APIRequest.instance.userInfo.info.days_vip_class.ToString());
                }
                break;
            case 2:
                // When Define.isIndoVersion() is true, the panel shows the server message;
                // otherwise it shows the returned phone.
                if (Define.isIndoVersion())
                {
                    oldCodePanel.SetupTextInContent(message);
                }
                else
                {
                    oldCodePanel.SetupPhoneTextInContent(true, phone);
                }
                oldCodePanel.gameObject.SetActive(true);
                phoneNumbers = phone;
                break;
        }
        // Runs after every result code, including unknown ones.
        confirm.enabled = true;
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Uses the same codes as CallbackActiveCode plus 3, which shows the different-version failure
    /// text. Success here only shows the message and does not update VIP days or analytics.
    /// </summary>
    public void CallbackActiveCodeMath(int callback, string message, string phone)
    {
        switch (callback)
        {
            case 0:
                activeFail.ShowPanelFailed(message);
                break;
            case 1:
                resoponeSuccess = message;
                successPanel.ShowPanelSuccess(resoponeSuccess);
                break;
            case 2:
                oldCodePanel.SetupPhoneTextInContent(true, phone);
                oldCodePanel.gameObject.SetActive(true);
                phoneNumbers = phone;
                break;
            case 3:
                activeFail.ShowPanelFailedDifferentVersion(message);
                break;
        }
        confirm.enabled = true;
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Receives the user-info request started from OnClickClosePanelKickHoatThanhCong. On success,
    /// ENGLISH destroys this screen, while MATH resets typeAtiveCode to ENGLISH and loads the
    /// current math level. On failure, a dialog is shown whose callback loads the home scene.
    /// </summary>
    public void CallBackUserInfo(bool callback)
    {
        if (callback)
        {
            if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
            {
                WaitingCycle.HideCycle();
                Destroy(this.gameObject);
            }
            else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
            {
                DataManager.Instance.jalnenixState.typeAtiveCode = TYPE_ACTIVE_CODE.ENGLISH;
                Define.loadScene(DataManager.Instance.getMathLevelCurrent());
            }
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("message/unknownNetworkError"),
                LeanLocalization.GetTranslationText("common/close"), "", "",
                PopupManager.DialogType.OkDialog, null, () => { Define.loadScene(Define.SCENE_HOME); }, null);
        }
    }

    public void OnClickClosePanelKickHoatThanhCong()
    {
        // An empty active_state skips the branches and goes straight to the refresh below.
        MainInfo info = APIRequest.instance.userInfo.info;
        successPanel.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(info.active_state))
        {
            // States 0, 5 and 8 log an activation event and load the home scene, and the refresh
            // below still runs.
            if (int.Parse(info.active_state) == 0 
                || int.Parse(info.active_state) == 5 
                || int.Parse(info.active_state) == 8)
            {
                UsingFirebaseAnalytic.instance.FB_Actived();
                WaitingCycle.WaitingForResponse();
                GoToHomeScene();
            }
            else if (int.Parse(info.active_state) == 6 || int.Parse(info.active_state) == 9)
            {
                updatePhoneThai.ToDefault();
                updatePhoneThai.gameObject.SetActive(true);
                successPanel.gameObject.SetActive(false);
                return;
            }
            else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
            {
                GameObject confirmInfo = Instantiate(ConfirmInfoPrefab, this.transform.parent);
                confirmInfo.GetComponent<ConfirmInfomation>().GoToConfirmUserPanel();
            }
            
        }
        // Runs for every state except 6 and 9, including after the home scene load above: it shows a waiting
        // cycle on the account panel and fetches user info two seconds later.
        if (PanelAccountDetail.instance != null)
        {
            WaitingCycle.WaitingForResponse(PanelAccountDetail.instance.Canvas2.transform);
        }
        else
        {
            WaitingCycle.WaitingForResponse();
        }
        TaskUtil.Delay(this, () =>
        {
            // A missing user id is sent as "-1".
            StartCoroutine(APIRequest.instance.ApiUserInfo(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString(), CallBackUserInfo));
        }, 2);
        
    }

    public void OnClickCloasePanelKichHoatThatBai()
    {
        activeFail.gameObject.SetActive(false);
    }

    public void ConfirmUsedActiveCode()
    {
        oldCodePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The local phoneNumbers shadows the field, and the field is updated only after validation.
    /// With no connection, or with fewer than 7 characters, nothing happens and no message is
    /// shown.
    /// </summary>
    public void CheckPhoneThai()
    {
        string phoneNumbers = updatePhoneThai.inputPhone.text;
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(phoneNumbers))
            {
                WaitingCycle.WaitingForResponse();
                this.phoneNumbers = phoneNumbers;
                UserInfo info = APIRequest.instance.userInfo;
                string voucherId = "";
                // An empty voucher_id or attach_phone is sent as an empty string.
                if (!string.IsNullOrEmpty(info.info.voucher_id))
                {
                    voucherId = info.info.voucher_id;
                }

                string phoneVoucher = "";
                if (!string.IsNullOrEmpty(info.info.attach_phone))
                {
                    phoneVoucher = info.info.attach_phone;
                }

                StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(this.phoneNumbers, info.info.active_code, voucherId, phoneVoucher, SendPhoneThaiSuccess));
            }
        }
    }

    /// <summary>
    /// On success, the waiting cycle is hidden when the home scene finishes loading. On failure, a
    /// non-empty server message is shown under the phone input before the cycle is hidden.
    /// </summary>
    void SendPhoneThaiSuccess(bool res, string mess)
    {
        if (res)
        {
            GoToHomeScene();
        }
        else
        {
            if (string.IsNullOrEmpty(mess) == false)
            {
                updatePhoneThai.errorPhone.text = mess;
                updatePhoneThai.errorPhone.gameObject.SetActive(true);
            }
            WaitingCycle.HideCycle();
        }
    }

    public void BackUpdatePhoneThai()
    {
        updatePhoneThai.gameObject.SetActive(false);
    }

    public void OnclickCallPhone()
    {
        Define.PhoneCall();
    }
    #region custom funcs

    int GetIntPlayerPref(string key)
    {
        return PlayerPrefs.GetInt(key, -1);
    }

    /// <summary>
    /// The pattern is not anchored, so one letter or digit anywhere is enough: "ab-12" and "#a"
    /// pass, while "---" and "   " fail.
    /// </summary>
    bool ValidateInputCode(string code)
    {
        Regex regex = new Regex("[a-zA-Z0-9]");
        if (string.IsNullOrEmpty(code) || string.IsNullOrWhiteSpace(code) || !regex.IsMatch(code.Trim()))
        {
            return false;
        }
        return true;
    }

    bool ValidateInputPhoneNumbers(string numbers)
    {
        // Only the length is checked: "1234567" passes and "123456" fails, whatever the characters
        // are.
        if (numbers.Length < 7)
        {
            return false;
        }
        return true;
    }
 
    /// <summary>
    /// Callers show the waiting cycle first, and LoadSceneCompleted hides it once loading finishes.
    /// </summary>
    void GoToHomeScene()
    {
        SceneManager.LoadSceneAsync(IxtaNix.DEFINE.SCENE_HOME).completed += LoadSceneCompleted;
    }

    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// The dialog's close action does nothing, so the user must tap confirm again to retry.
    /// </summary>
    void PopupNetworkingWarning()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
            LeanLocalization.GetTranslationText("message/unknownNetworkError"),
            LeanLocalization.GetTranslationText("common/close"), "", "",
            PopupManager.DialogType.OkDialog, null, () => { }, null);
    }

    #endregion custom funcs

}
