/*
 * Drives a two-step registration popup. The user first picks parent or student, and a parent then
 * types a birth year on a digit pad, confirms it and is registered. OnEnable reads the allowed age
 * range from MHBLClass config and opens the user-type step. NavigateStep toggles the three panels
 * and plays each panel's audio clip. Digit buttons feed ChooseNumber, which checks the full year
 * against the server's current year and opens the confirm panel; ConfirmAge then sends the
 * registration through DataManager. Each step writes MHBLClass.mhbl2Form23 before calling the
 * tracking method that follows.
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
    public class MHBLForm2ControllerVer1 : MonoBehaviour
    {
        [SerializeField]
        private GameObject TypeUser, ParentAge, AgeConfirm, PopupSuccess, BlockInput, BtnBack, Error;
        [SerializeField]
        private List<Text> textAges;
        [SerializeField]
        private Text textAgeConfirm;
        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip typeUserClip, yearParentClip, confirmYearClip;

        /// <summary>
        /// Birth year as typed, joined from the digit labels. ChooseNumber sets it and ConfirmAge
        /// parses it, so ConfirmAge relies on a full entry having been made first.
        /// </summary>
        private string ageInput;
        /// <summary>
        /// Count of digits entered so far, from 0 up to textAges.Count; the next digit goes into
        /// slot numInput.
        /// </summary>
        private int numInput;
        /// <summary>
        /// Accepted age range, inclusive, where age is server year minus typed year; both bounds
        /// are overwritten from config in InitData.
        /// </summary>
        private int ageFrom = 18;
        private int ageTo = 100;
        
        /// <summary>
        /// Runs on every activation, so config and panel state are set again each time the popup is
        /// shown, followed by the show-up events.
        /// </summary>
        private void OnEnable()
        {         
            InitData();

            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_showup;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            MHBLClass.Tracking_Normal_MHBL2_CTA_Form2();
        }

        private void InitData()
        {
            // The config value must hold two numbers split by a hyphen, such as "18-100"; with
            // fewer than two parts the read of index 1 throws. TryParse writes 0 for a part that
            // is not a number, replacing the field's default.
            string[] partDiscount = MHBLClass.NORMAL_MHBL_FORM3_VERIFY_AGE_VER3.Split('-');
            Int32.TryParse(partDiscount[0], out ageFrom);
            Int32.TryParse(partDiscount[1], out ageTo);
            // Hides a success popup left over from an earlier run.
            PopupSuccess.SetActive(false);
            NavigateStep(true, false, false, false);
        }

        /// <summary>
        /// Sets each panel active or inactive from its flag. isOpenV2 only matters together with
        /// the parent-age panel: it marks a fresh entry, tracking the Form3 show-up, resetting the
        /// digit count and clearing every label. Calls that pass false keep the typed digits, as
        /// ChangeAge and the confirm step do.
        /// </summary>
        private void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
        {
            TypeUser.SetActive(isOpenTypeUser);
            if (isOpenTypeUser)
            {
                PlaySE(typeUserClip);
            }

            ParentAge.SetActive(isOpenParentAge);
            if (isOpenParentAge && isOpenV2)
            {
                MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_showup;
                MHBLClass.Tracking_Normal_MHBL2_Form23();
                numInput = 0;
                for (int i = 0; i < textAges.Count; i++)
                {
                    textAges[i].text = string.Empty;
                }
                PlaySE(yearParentClip);
            }
            AgeConfirm.SetActive(isOpenAgeConfirm);
            if (isOpenAgeConfirm)
            {
                PlaySE(confirmYearClip);
            }
        }

        /// <summary>
        /// Plays nothing when either the source or the clip is unassigned; a new clip replaces
        /// whatever was playing.
        /// </summary>
        private void PlaySE(AudioClip clipPlay)
        {
            if (audioSource != null && clipPlay != null)
            {
                audioSource.clip = clipPlay;
                audioSource.Play();
            }
        }

        /// <summary>
        /// Parent path: opens a fresh year entry at once and tracks the click. It then sends the
        /// stored name, phone, address, user id and token with the final flag "yes". The request
        /// runs as a coroutine on this component, so deactivating the popup stops it.
        /// </summary>
        public void ChooseParent()
        {            
            NavigateStep(false, true, false, true);
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_clickPH;
            MHBLClass.Tracking_Normal_MHBL2_Form23();

            MHBLClass.Tracking_MHBL_Ver2_Form2();

            string userInputName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string userInputPhone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string userInputAddress = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
            // The value stored under KEY_USER_ID, -1 when none is saved, sent as text.
            int email = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string authToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(userInputName, userInputPhone, userInputAddress, "1", "", "", "1", email.ToString(), authToken, "", "", "", "", "yes", UploadSucessParentCallBack));
        }

        /// <summary>
        /// Success only sends the notify log, and the year entry stays open; a failed upload does
        /// nothing here.
        /// </summary>
        private void UploadSucessParentCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                Debug.Log("success upload");
                // Notify Log to Server
                FinishForm2FromNotifyTracking();
            }
        }

        /// <summary>
        /// Student path: sends the same request as ChooseParent with the flag "no". The popup
        /// closes only in the success callback.
        /// </summary>
        public void ChooseStudent()
        {
            NavigateStep(true, false, false, false);
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_clickTE;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            
            string userInputName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string userInputPhone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string userInputAddress = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
            int email = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string authToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(userInputName, userInputPhone, userInputAddress, "1", "", "", "1", email.ToString(), authToken, "", "", "", "", "no", UploadSucessStudentCallBack));
        }

        /// <summary>
        /// Success hides the spinner and closes the popup; on failure the popup stays as it is.
        /// </summary>
        private void UploadSucessStudentCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                Debug.Log("success upload");
                WaitingCycle.HideCycle();
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Tracks a Form2 close, then resets to the user-type step before deactivating so the next
        /// opening starts clean. CloseFormV2 does the same without tracking, and
        /// CloseFormV2HasLogEvent tracks a Form3 close instead.
        /// </summary>
        public void CloseForm()
        {
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_close;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            Error.SetActive(false);
            NavigateStep(true, false, false, false);
            gameObject.SetActive(false);
        }

        public void CloseFormV2()
        {
            Error.SetActive(false);
            NavigateStep(true, false, false, false);
            gameObject.SetActive(false);
        }

        public void CloseFormV2HasLogEvent()
        {
            Error.SetActive(false);
            NavigateStep(true, false, false, false);
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_close;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns from year entry to the user-type panel, tracked as a new Form2 show-up.
        /// </summary>
        public void BackToTypeUser()
        {
            Error.SetActive(false);
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_showup;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            Error.SetActive(false);
            NavigateStep(true, false, false, false);
        }

        /// <summary>
        /// Removes the last digit. The count drops by one but never below 0, and every label from
        /// index numInput up is cleared: with 3 of 4 digits entered, numInput becomes 2 and slots 2
        /// and 3 are emptied. The error is hidden only when DataManager's Form3 remote rule is on.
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
                }
            }

            if (DataManager.Instance.isRemoteRuleForm3())
            {
                Error.SetActive(false);
            }
        }

        /// <summary>
        /// Digits past the last slot are ignored, so after a full entry the user must delete before
        /// typing again.
        /// </summary>
        public void ChooseNumber(int number)
        {
            if (numInput < textAges.Count)
            {
                numInput++;
                textAges[numInput - 1].text = number.ToString();
                // When the last slot fills, the labels are joined into the year and input is
                // blocked. With the range 18-100, a year 30 below the server year gives age 30 and
                // passes: after 0.5 s the confirm text is set and the confirm panel opens over the
                // still visible entry panel. Otherwise a warning is tracked, the error is shown
                // and input is unblocked, with the digits kept.
                if (numInput == textAges.Count)
                {
                    string ageComplete = string.Empty;
                    for (int i = 0; i < textAges.Count; i++)
                    {
                        ageComplete += textAges[i].text.ToString();
                    }
                    ageInput = ageComplete;
                    BlockInput.SetActive(true);
                    MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_finish;
                    MHBLClass.Tracking_Normal_MHBL2_Form23();
                    int x = 0;
                    // The current year comes from the server config's current_time, not from the
                    // device clock.
                    int yearCurrent = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                    // A year that does not parse leaves x at 0, so the age equals the server year
                    // and falls outside a range such as 18-100.
                    Int32.TryParse(ageInput, out x);
                    if (yearCurrent - x >= ageFrom && yearCurrent - x <= ageTo)
                    {
                        TaskUtil.Delay(this, () => {
                            // move confirm
                            ShowAgeConfirm(ageComplete);
                            NavigateStep(false, true, true, false);
                            BlockInput.SetActive(false);
                        }, 0.5f);
                    }
                    else
                    {
                        MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_warning;
                        MHBLClass.Tracking_Normal_MHBL2_Form23();

                        Error.SetActive(true);
                        BlockInput.SetActive(false);
                    }
                        
                }
            }
        }

        /// <summary>
        /// Builds the confirm question around the typed year.
        /// </summary>
        private void ShowAgeConfirm(string age)
        {
            textAgeConfirm.text = "Bạn sinh năm " + age + " phải không ?";
        }

        /// <summary>
        /// Repeats ChooseNumber's range check on the stored year. In range, it tracks verify, shows
        /// the spinner and sends the registration with the year as a number, which finishes in
        /// UploadSucessCallBack. Out of range, no request is sent, but the panels close and the
        /// success popup and finish log follow, as on success.
        /// </summary>
        public void ConfirmAge()
        {
            // Int32.Parse throws on a null or non-numeric ageInput, so this must follow a full
            // entry in ChooseNumber.
            int stepConvert = Int32.Parse(ageInput);
            int x = 0;
            int yearCurrent = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
            Int32.TryParse(ageInput, out x);
            if (yearCurrent - x >= ageFrom && yearCurrent - x <= ageTo)
            {
                MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_PH_verify;
                MHBLClass.Tracking_Normal_MHBL2_Form23();
                MHBLClass.Tracking_MHBL_Ver2_Form3();
                WaitingCycle.WaitingForResponse();
                // Sync thêm thông tin
                string userInputName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
                string userInputPhone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
                string userInputAddress = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
                int email2 = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                string authToken2 = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
                DataManager.Instance.SendRegisterApiBuyPackageV2(userInputName, userInputPhone, userInputAddress, stepConvert, email2.ToString(), authToken2, UploadSucessCallBack);
            }
            else
            {
                MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form3_PH_nonverify;
                MHBLClass.Tracking_Normal_MHBL2_Form23();
                NavigateStep(false, false, false, false);
                WaitingCycle.HideCycle();
                PopupSuccess.SetActive(true);
                FinishForm3FromNotifyTracking();
            }
        }

        /// <summary>
        /// Success saves today's date in the device's short format and the registered flag, then
        /// hides the panels and shows the success popup. Failure only hides the spinner, leaving
        /// the confirm panel up for another try.
        /// </summary>
        private void UploadSucessCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                PlayerPrefs.SetString(DataInfo.KEY_SAVE_DATE_NORMAL_MHBL_VERIFY, DateTime.Now.ToShortDateString());
                MHBLClass.Tracking_Normal_MHBL2_CTA_Form3();
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);
                NavigateStep(false, false, false, false);
                WaitingCycle.HideCycle();
                PopupSuccess.SetActive(true);
                FinishForm3FromNotifyTracking();
            }
            else
            {
                WaitingCycle.HideCycle();
            }
        }

        /// <summary>
        /// Goes back to the entry panel with the digits kept, since isOpenV2 is false.
        /// </summary>
        public void ChangeAge()
        {
            NavigateStep(false, true, false, false);
        }

        #region NotifyTracking
        /// <summary>
        /// Sends the log only when UsingFirebaseAuth holds a non-empty notify code.
        /// </summary>
        private void FinishForm2FromNotifyTracking()
        {
            string notifyReceiveName = UsingFirebaseAuth.ReceiveNotifyCode;
            if (!string.IsNullOrEmpty(notifyReceiveName))
                L1NewFinishForm2FromNotify(notifyReceiveName);
        }

        /// <summary>
        /// Posts the trigger event and notify name as a key-value map; the Form3 version differs
        /// only in the event name.
        /// </summary>
        void L1NewFinishForm2FromNotify(string notifyName = "")
        {
            Dictionary<string, string> request = new Dictionary<string, string>();
            request.Add("trigger_event", "Register_Form2_MHBL");
            request.Add("noti_name", notifyName);
            DataManager.Instance.SendNotifyLogToServer(request);
        }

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
