/*
 * Drives the activation-code panel. Confirm checks the connection and the code format, disables
 * the confirm button, shows the waiting indicator, and starts either the English or the Math API
 * coroutine, chosen by DataManager's typeAtiveCode. The matching callback maps an integer result
 * to the fail, success or already-used panel, re-enables the button and hides the indicator. When
 * the user acknowledges success, OnCheckActiveSuccess reads active_state from the user info the
 * API filled in. It then either refreshes user info after a delay and leaves the panel, or opens
 * the phone-confirmation panel. Most exits depend on the code type: English destroys this object,
 * Math loads the current math level scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Lean.Localization;
using ExtensionMethod;
using DG.Tweening;
using SA.Functional.Data;

namespace IxtaNix
{
    public class OnboardingActiveCode : MonoBehaviour
    {
        [SerializeField] InputField _ipfCode;
        [SerializeField] Button _btnConfirm;

        [SerializeField] GameObject _panelMain;
        [Header("Activecode Fail")]
        [SerializeField] GameObject _panelActiveFail;
        [Header("Activecode Success")]
        [SerializeField] GameObject _panelActiveSuccess;
        [Header("Activecode Old Code")]
        [SerializeField] GameObject _panelOldCode;
        [Header("Activecode Confirm Info")]
        [SerializeField] GameObject _panelConfirmPhone;

        string _phoneNumbers = "";
        private string _resoponeSuccess = string.Empty;

        public void OnClickBackActiveCode()
        {

            // English destroys this object. Math waits 0.15 seconds with the indicator shown, then
            // switches the edu mode and loads the math scene. Any other type only clears the field
            // and hides the main panel.
            if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
            {
                Destroy(gameObject);
            }
            else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
            {
                WaitingCycle.WaitingForResponse(null);
                TaskUtil.Delay(this, () =>
                {
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                }, 0.15f);
            }
            else
            {
                _ipfCode.text = "";
                _panelMain.SetActive(false);
            }
        }


        public void OnClickAceptActiveCode()
        {
            // This local is used only for validation; the coroutines below read _ipfCode.text
            // again.
            string _codeActive = _ipfCode.text;
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (DEFINE.ValidateInputCode(_codeActive))
                {
                    // Both callbacks re-enable the button, so it stays off while a request is in
                    // flight and blocks repeated submissions.
                    _btnConfirm.enabled = false;
                    // The value is -1 when no user id has been stored, and it is sent to the API
                    // as it is.
                    int uid = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                    WaitingCycle.WaitingForResponse(null);
                    if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
                    {
                        StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(_ipfCode.text, uid, CallbackActiveCode));
                    }
                    else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
                    {
                        StartCoroutine(APIRequest.instance.ApiLoginByActiveCodeMath(_ipfCode.text, uid, CallbackActiveCodeMath));
                    }
                }
                else
                {
                    ShowPanelActiveFailed();
                }
            }
            else
            {
                // Posting with true asks the listener for this event to show the disconnect
                // notice.
                this.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
            }
        }

        public void CallbackActiveCode(int callback, string message, string phone)
        {
            // Result codes: 0 shows the failure panel, 1 shows success, 2 shows the already-used
            // panel. Any other value only restores the button and hides the indicator.
            switch (callback)
            {
                case 0:
                    ShowPanelActiveFailed();
                    break;
                case 1:
                    ShowPanelActiveSuccess();
                    // The VIP day counts are copied from APIRequest.instance.userInfo as the
                    // request left them, so they must be filled in before the callback reports 1.
                    DataManager.Instance.jalnenixKeyProfile.vipDay = APIRequest.instance.userInfo.info.days_vip;
                    DataManager.Instance.jalnenixKeyProfile.vipDayClass = APIRequest.instance.userInfo.info.days_vip_class;
                    DataManager.Instance.jalnenixKeyProfile.vipDayMath = APIRequest.instance.userInfo.info.days_vip_math;
                    DataManager.Instance.jalnenixKeyProfile.vipDayStory = APIRequest.instance.userInfo.info.days_vip_story;
                    // Sets DataManager's checkVipDay flag after the VIP counts are copied.
                    DataManager.Instance.jalnenixKeyBool.checkVipDay = true;
                    break;
                case 2:
                    _panelOldCode.SetActive(true);
                    break;
            }
            _btnConfirm.enabled = true;
            WaitingCycle.HideCycle();
        }
        public void CallbackActiveCodeMath(int callback, string message, string phone)
        {
            switch (callback)
            {
                case 0:
                    ShowPanelActiveFailed();
                    break;
                case 1:
                    ShowPanelActiveSuccess();
                    break;
                case 2:
                    _panelOldCode.SetActive(true);
                    break;
                // In the Math flow, code 3 is handled the same as 0.
                case 3:
                    ShowPanelActiveFailed();
                    break;
            }
            _btnConfirm.enabled = true;
            WaitingCycle.HideCycle();
        }
        public void OnclickCallPhone()
        {
            DEFINE.PhoneCall();
        }
        public void ShowPanelActiveFailed()
        {
            _panelActiveFail.SetActive(true);
        }
        public void OnCloseActiveFailed()
        {
            _panelActiveFail.SetActive(false);
        }
        public void ShowPanelActiveSuccess()
        {
            _panelActiveSuccess.SetActive(true);
        }
        /// <summary>
        /// The branch depends on info.active_state. A null or empty value goes straight to a
        /// delayed user-info refresh. "0" refreshes with the home menu selected. Any other number
        /// opens phone confirmation for English, while Math only hides the success panel. int.Parse
        /// throws FormatException on a value that is not a number.
        /// </summary>
        public void OnCheckActiveSuccess()
        {
            MainInfo info = APIRequest.instance.userInfo.info;
            _panelActiveSuccess.SetActive(false);

            //----goto popup bgv
            DataManager.Instance.ixtaNixConfig.isOpenPopupBGV = true;
            if (!string.IsNullOrEmpty(info.active_state))
            {
                if (int.Parse(info.active_state) == 0)
                {
                    WaitingCycle.WaitingForResponse(null);
                    DEFINE._currentMenu = BottomMenu.HOME;
                    // The refresh starts 5 seconds later, with the waiting indicator shown the
                    // whole time.
                    TaskUtil.Delay(this, () =>
                    {
                        //----login by API active account
                        StartCoroutine(APIRequest.instance.ApiUserInfo(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString(), (bool isDone) =>
                            {
                                // On success, English hides the indicator and destroys this
                                // object, and Math loads its scene. On failure, a localized
                                // network error dialog appears, and its close action loads the
                                // home scene.
                                if (isDone)
                                {
                                    //---login success
                                    if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
                                    {
                                        WaitingCycle.HideCycle();
                                        Destroy(gameObject);
                                    }
                                    else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
                                    {
                                        WaitingCycle.WaitingForResponse(null);
                                        TaskUtil.Delay(this, () =>
                                        {
                                            DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                                            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                                        }, 0.15f);
                                    }
                                }
                                else
                                {
                                    //check net error => show API error
                                    PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/unknownNetworkError"), LeanLocalization.GetTranslationText("common/close"), "", "",
                                        PopupManager.DialogType.OkDialog, null, () =>
                                        {
                                            DEFINE.LoadScene(DEFINE.SCENE_HOME);
                                        });
                                }
                            }));
                    }, 5f);
                }
                else
                {
                    if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
                    {
                        //-- goto confirm info
                        _panelConfirmPhone.SetActive(true);
                        // The confirm panel must carry a ConfirmInfomation component, or
                        // GetComponent returns null here.
                        _panelConfirmPhone.GetComponent<ConfirmInfomation>().GoToConfirmUserPanel();
                    }
                }
            }
            else
            {
                // An empty or null active_state takes the same 5-second refresh, but it is routed
                // through CallBackUserInfo.
                WaitingCycle.WaitingForResponse(null);
                TaskUtil.Delay(this, () =>
                {
                    //----login by API active account
                    StartCoroutine(APIRequest.instance.ApiUserInfo(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString(), CallBackUserInfo));
                }, 5f);
            }
        }

        /// <summary>
        /// Matches the inline callback in OnCheckActiveSuccess, and also hides the success panel
        /// when the refresh succeeds.
        /// </summary>
        public void CallBackUserInfo(bool callback)
        {
            if (callback)
            {
                _panelActiveSuccess.SetActive(false);
                //---login success
                if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
                {
                    WaitingCycle.HideCycle();
                    Destroy(gameObject);
                }
                else if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
                {
                    WaitingCycle.WaitingForResponse(null);
                    TaskUtil.Delay(this, () =>
                    {
                        DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                        Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                    }, 0.15f);
                }
            }
            else
            {
                //check net error => show API error
                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/unknownNetworkError"), LeanLocalization.GetTranslationText("common/close"), "", "",
                    PopupManager.DialogType.OkDialog, null, () =>
                    {
                        DEFINE.LoadScene(DEFINE.SCENE_HOME);
                    });
            }
        }

        public void OnClickCloseUsedCode()
        {
            _panelOldCode.SetActive(false);
        }
    }
}
