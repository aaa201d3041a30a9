/*
 * Runs a single-step birth-year entry for a parent, with a confirm panel for borderline ages.
 * OnEnable tracks the show-up, reads two age ranges from MHBLClass config and opens the entry
 * panel. Digit buttons feed ChooseNumber, and after a 0.5 s delay a full year is sorted into save,
 * confirm or warning. Saving goes through DataManager to UploadSucessCallBack and then the success
 * popup. Back and close buttons hand control to whatever delegates the owner registered, and
 * MHBLClass.mhbl2Form23 is set before each tracking call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Analytics;
using Firebase.Extensions;
using UnityEngine.SceneManagement;
using System.Text;

namespace MHBLNormalNew
{
    public class MHBLForm3Controller : MonoBehaviour
    {
        [SerializeField]
        private GameObject ParentAge, AgeConfirm, PopupSuccess, BlockInput, BtnBack, Error;
        [SerializeField]
        private List<Text> textAges;
        [SerializeField]
        private List<Text> textAgesConfirm;
        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip yearParentClip, confirmYearClip;

        private string ageInput;
        private int numInput;
        /// <summary>
        /// Parsed year from the last completed entry, kept so OnConfirmAge can send it.
        /// </summary>
        private int ageFinal;
        /// <summary>
        /// Token for the delayed check in ChooseNumber: each full entry increments it, and a
        /// delayed check whose captured value is no longer current returns without acting.
        /// </summary>
        private int _pendingCheckId;
        /// <summary>
        /// Outer warning range and inner verify range of ages, both inclusive; ReadConfigAge
        /// replaces these defaults.
        /// </summary>
        int _warningAgeForm = 18;
        int _warningAgeTo = 100;
        int _verifyAgeFrom = 21;
        int _verifyAgeTo = 50;

        private Action<bool> onClickBackCallBack;
        private Action<bool> onClickBackCallBackClose;

        private void OnEnable()
        {
            TrackingView();
            ReadConfigAge();
            OpenParentAge();
        }


        private void TrackingView() 
        {
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_showup;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
        }

        /// <summary>
        /// Each config value must be two numbers split by a hyphen; a part that fails to parse sets
        /// its bound to 0.
        /// </summary>
        private void ReadConfigAge() 
        {
            // Check điều kiện warning theo tuổi
            string[] warningAge = MHBLClass.NORMAL_MHBL2_FORM3_WARNING_AGE.Split('-');
            Int32.TryParse(warningAge[0], out _warningAgeForm);
            Int32.TryParse(warningAge[1], out _warningAgeTo);

            string[] verifyAgeStr = MHBLClass.NORMAL_MHBL2_FORM3_VERIFY_AGE.Split('-');
            Int32.TryParse(verifyAgeStr[0], out _verifyAgeFrom);
            Int32.TryParse(verifyAgeStr[1], out _verifyAgeTo);
        }

        /// <summary>
        /// Age is server year minus typed year, checked inclusively against the warning bounds.
        /// </summary>
        private bool isCorrectWarningAge(int _yearCurrent, int _ageInput) 
        {
            return _yearCurrent - _ageInput >= _warningAgeForm && _yearCurrent - _ageInput <= _warningAgeTo;
        }

        private bool isCorrectVerifyAge(int _yearCurrent, int _ageInput)
        {
            return _yearCurrent - _ageInput >= _verifyAgeFrom && _yearCurrent - _ageInput <= _verifyAgeTo;
        }

        /// <summary>
        /// Holds a single delegate, replacing any earlier one; invoking it does nothing while none
        /// is set.
        /// </summary>
        public void RegisterCallBack(Action<bool> _onClickBackCallBack) 
        {
            onClickBackCallBack = _onClickBackCallBack;
        }

        public void RegisterCallBackClose(Action<bool> _onClickBackCallBackClose)
        {
            onClickBackCallBackClose = _onClickBackCallBackClose;
        }

        /// <summary>
        /// The close callback runs before tracking and deactivation.
        /// </summary>
        public void OnClose() 
        {
            onClickBackCallBackClose?.Invoke(true);

            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_close;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            gameObject.SetActive(false);    
        }

        public void OnBackInputAge()
        {
            onClickBackCallBack?.Invoke(true);
        }

        /// <summary>
        /// Back from the confirm panel: reopens entry, clears the digits and tracks a new show-up.
        /// </summary>
        public void OnBackConfirmAge()
        {
            OpenParentAge();
            ClearNumber();
            TrackingView();
        }

        /// <summary>
        /// Each digit is written to both the entry and confirm labels at the same index, so
        /// textAgesConfirm needs at least as many labels as textAges. Typing a digit hides any
        /// warning.
        /// </summary>
        public void ChooseNumber(int number)
        {
            if (numInput < textAges.Count)
            {
                Error.SetActive(false);
                numInput++;
                textAges[numInput - 1].text = number.ToString();
                textAgesConfirm[numInput - 1].text = number.ToString();

                if (numInput == textAges.Count)
                {
                    // If the user deletes and retypes the last digit within 0.5 s, the token is
                    // incremented again and the first delayed check returns early, so only the
                    // latest entry is judged.
                    int checkId = ++_pendingCheckId;
                    TaskUtil.Delay(this, () => {
                        if (checkId != _pendingCheckId) return;
                        MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_finish;
                        MHBLClass.Tracking_Normal_MHBL2_Form23();

                        string ageComplete = string.Empty;
                        for (int i = 0; i < textAges.Count; i++)
                        {
                            ageComplete += textAges[i].text.ToString();
                        }

                        ageInput = ageComplete;
                        // Input stays blocked on the save path; the confirm and warning paths
                        // unblock it through OpenConfirmAge and ClearNumber.
                        BlockInput.SetActive(true);

                        int yearCurrent = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                        Int32.TryParse(ageInput, out ageFinal);

                        // With ranges 18-100 and 21-50, age 30 is in both and is saved at once.
                        // Age 19 is inside the warning range only and opens the confirm panel. Age
                        // 10 is outside the warning range and shows the warning with the digits
                        // cleared.
                        if (isCorrectVerifyAge(yearCurrent, ageFinal) && isCorrectWarningAge(yearCurrent, ageFinal))
                        {
                            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_PH_verify;
                            MHBLClass.Tracking_Normal_MHBL2_Form23();

                            MHBLClass.Tracking_MHBL_Ver2_Form3();
                            SaveYearParent(ageFinal);
                        }
                        else
                        {
                            if (!isCorrectWarningAge(yearCurrent, ageFinal)) 
                            {
                                // Show warning
                                OpenWarning();
                                ClearNumber();
                            }
                            else if (isCorrectWarningAge(yearCurrent, ageFinal) && !isCorrectVerifyAge(yearCurrent, ageFinal))
                            {
                                MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_PH_nonverify;
                                MHBLClass.Tracking_Normal_MHBL2_Form23();

                                // Show confirm age
                                OpenConfirmAge();
                            }
                        }

                    },0.5f);
                }
            }
        }

        #region Api_Call
        private void SaveYearParent(int stepConvert)
        {
            string userInputName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string userInputPhone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string userInputAddress = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
            int email = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string authToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            DataManager.Instance.SendRegisterApiBuyPackageV2(userInputName, userInputPhone, userInputAddress, stepConvert, email.ToString(), authToken, UploadSucessCallBack);
        }

        /// <summary>
        /// Success hides the confirm panel, sends the notify log and opens the success popup.
        /// Failure closes the form and shows an OK dialog with an error message.
        /// </summary>
        private void UploadSucessCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                AgeConfirm.SetActive(false);

                // Notify Log to Server
                FinishForm3FromNotifyTracking();

                OnOpenSuccess();
            }
            else
            {
                gameObject.SetActive(false);
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () => { }, null);
            }
        }

        #endregion

        /// <summary>
        /// Clamps the count at 0, clears both label sets from numInput on, and always hides the
        /// warning.
        /// </summary>
        public void DeleteNumber()
        {
            numInput--;
            numInput = numInput < 0 ? 0 : numInput;
            for (int i = 0; i < textAges.Count; i++)
            {
                if (i > numInput - 1)
                {
                    textAges[i].text = string.Empty;
                    textAgesConfirm[i].text = string.Empty;
                }
            }

            Error.SetActive(false);
        }

        /// <summary>
        /// Empties both label sets, resets the count and unblocks input.
        /// </summary>
        private void ClearNumber() 
        {
            for (int i = 0; i < textAges.Count; i++)
            {
                textAges[i].text = string.Empty;
                textAgesConfirm[i].text = string.Empty;
            }

            numInput = 0;
            BlockInput.SetActive(false);
        }

        /// <summary>
        /// Shows only the entry panel. The back button is hidden when
        /// MHBLClass.IS_ON_MHBL2_FORM2_VER is off, and nothing in this class shows it again.
        /// </summary>
        private void OpenParentAge() 
        {
            BlockInput.SetActive(false);
            AgeConfirm.SetActive(false);
            ParentAge.SetActive(true);
            PopupSuccess.SetActive(false);          

            PlaySE(yearParentClip);

            if (!MHBLClass.IS_ON_MHBL2_FORM2_VER)
            {
                BtnBack.SetActive(false);
            }
        }

        #region Age_Confirm
        private void OpenConfirmAge() 
        {
            BlockInput.SetActive(false);
            AgeConfirm.SetActive(true);
            ParentAge.SetActive(false);

            PlaySE(confirmYearClip);
        }

        /// <summary>
        /// Sends the year kept from the last completed entry.
        /// </summary>
        public void OnConfirmAge() 
        {
            SaveYearParent(ageFinal);
        }

        public void OnCancelConfirmAge() 
        {
            ParentAge.SetActive(true);
            AgeConfirm.SetActive(false);
            ClearNumber();
            TrackingView();
        }
        #endregion

        /// <summary>
        /// Hides the entry panel at once and shows the spinner. After 0.25 s it stores the
        /// registered flag and today's date in the device's short format and shows the popup.
        /// </summary>
        private void OnOpenSuccess() 
        {
            ParentAge.SetActive(false);
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);
                PlayerPrefs.SetString(DataInfo.KEY_SAVE_DATE_NORMAL_MHBL_VERIFY, DateTime.Now.ToShortDateString());
                PopupSuccess.SetActive(true);
                WaitingCycle.HideCycle();
            }, 0.25f);
        }

        /// <summary>
        /// Tracks the warning and shows the error for 2 s; typing or deleting a digit in that time
        /// hides it sooner.
        /// </summary>
        private void OpenWarning() 
        {
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_warning;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            Error.SetActive(true);
            TaskUtil.Delay(this, () =>
            {
                Error.SetActive(false);
            }, 2f);
        }

        private void PlaySE(AudioClip clipPlay)
        {
            if (audioSource != null && clipPlay != null)
            {
                audioSource.clip = clipPlay;
                audioSource.Play();
            }
        }

        #region NotifyTracking
        /// <summary>
        /// Sends the log only when UsingFirebaseAuth holds a non-empty notify code.
        /// </summary>
        private void FinishForm3FromNotifyTracking()
        {
            string notifyReceiveName = UsingFirebaseAuth.ReceiveNotifyCode;
            if (!string.IsNullOrEmpty(notifyReceiveName))
                L1NewFinishForm3FromNotify(notifyReceiveName);
        }

        void L1NewFinishForm3FromNotify(string notifyName = "")
        {
            Dictionary<string, string> request = new Dictionary<string, string>();
            request.Add("trigger_event", "Register_Form3_MHBL");
            request.Add("noti_name", notifyName);
            DataManager.Instance.SendNotifyLogToServer(request);
        }
        #endregion NotifyTracking
    }
}
