/*
 * Runs a parent age gate. The user taps digits into a fixed row of slots. Once every slot is
 * filled, the digits are read as a birth year, turned into an age using the server's current year,
 * and checked against a range read from config. An out-of-range age shows a timed warning and
 * clears the row. An in-range age switches to a confirmation panel, and its confirm button sends
 * the age with the stored name and phone in a purchase request and fires tracking. numInput counts
 * filled slots and is shared by ChooseNumber, DeleteNumber and ClearNumber, and each enable or
 * return to entry restarts from an empty row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalleBex
{
    public class MHBLJalnenixProForm3Controller : MonoBehaviour
    {
        [SerializeField]
        private GameObject ParentAge; //AGE

        [SerializeField]
        private GameObject AgeConfirm; //AgeConfirm


        [SerializeField]
        private GameObject PopupSuccess; //PopupSuccess

        [SerializeField]
        private GameObject BlockInput; // disable nut numberical khi open confirm age

        [SerializeField]
        private GameObject BtnBack; // nut Back nhap nhap age

        [SerializeField]
        private GameObject Error; //Text nhac loi

        [SerializeField]
        private List<Text> textAges; //Text Number ages select

        [SerializeField]
        private List<Text> textAgesConfirm; //Text Number ages choose

        private string ageInput; // tuoi cua user
        /// <summary>
        /// Count of filled slots, from 0 up to textAges.Count; it is also the index of the next
        /// slot ChooseNumber writes.
        /// </summary>
        private int numInput; // so lanh age impute
        /// <summary>
        /// Holds the typed number as a birth year, not an age; the age is the current year minus
        /// this value.
        /// </summary>
        private int ageFinal; // age result

        /// <summary>
        /// Lower bound of the allowed age, inclusive; set from config on each enable.
        /// </summary>
        private int _verifyAgeFrom; // verify cho vao game

        /// <summary>
        /// Upper bound of the allowed age, inclusive; the 100 only lasts until ReadConfigAge runs,
        /// because int.TryParse writes 0 when it fails.
        /// </summary>
        private int _verifyAgeTo = 100; // verify cho vao game

        private Action<bool> onClickBackCallBack;

        /// <summary>
        /// Order matters: the range must be read before any digit is checked, and the entry panel
        /// and empty row are restored every time the object becomes active.
        /// </summary>
        private void OnEnable()
        {
            TrackingView();
            ReadConfigAge();
            OpenParentAge();
            ClearNumber();
        }

        private void TrackingView()
        {
            MHBLJalnenixPro.form3Click = FORM3_CLICK.Form3_showup;
            MHBLJalnenixPro.Tracking_RenreTec_Form3_Click();
        }

        private void ReadConfigAge()
        {
            // Expects the config as from-to, e.g. "5-12" gives from 5 and to 12; the parts are
            // parsed without trimming.
            string[] spitAge = MHBLJalnenixPro.AGE_RANGE_FORM3_MHBL_RENRETEC.Split('-');

            int.TryParse(spitAge[0], out _verifyAgeFrom);
            int.TryParse(spitAge[1], out _verifyAgeTo);
        }

        /// <summary>
        /// Accepts when year minus typed birth year lies within the range, ends included; e.g. with
        /// range 5-12 and year Y, birth years Y-5 and Y-12 pass while Y-4 and Y-13 fail.
        /// </summary>
        private bool isCorrectVerifyAge(int _yearCurrent, int _ageInput)
        {
            if (_yearCurrent - _ageInput < _verifyAgeFrom || _yearCurrent - _ageInput > _verifyAgeTo)
            {
                return false;
            }

            return true;
        }

        public void RegisterCallBack(Action<bool> _onClickBackCallBack)
        {
            this.onClickBackCallBack = _onClickBackCallBack;
        }

        public void OnClose()
        {
            // Clears the video-ignore flag that the register form sets while its fields are
            // edited.
            MHBLBabilProController.instance._isIgnoreVisibleVideo = false;
            MHBLJalnenixPro.form3Click = FORM3_CLICK.Form3_close;
            MHBLJalnenixPro.Tracking_RenreTec_Form3_Click();

            this.gameObject.SetActive(false);
        }

        public void OnBackInputAge()
        {
            onClickBackCallBack?.Invoke(true);
        }

        public void OnBackConfirmAge()
        {
            // Returns from confirmation to an empty entry panel and logs a fresh show-up event.
            OpenParentAge();
            ClearNumber();
            TrackingView();
        }

        public void ChooseNumber(int number)
        {
            // Ignores taps once every slot is filled, so numInput never exceeds the slot count.
            if (numInput >= textAges.Count)
            {
                return;
            }

            Error.SetActive(false);

            numInput += 1;

            // Writes the same digit to both rows so the confirmation panel shows exactly what was
            // typed.
            textAges[numInput - 1].text = number.ToString();
            textAgesConfirm[numInput - 1].text = number.ToString();

            if (numInput == textAges.Count)
            {
                MHBLJalnenixPro.form3Click = FORM3_CLICK.Form3_finish;
                MHBLJalnenixPro.Tracking_RenreTec_Form3_Click();

                // Waits half a second so the last digit is seen before the check; BlockInput then
                // stops further taps until a panel switch or ClearNumber hides it.
                TaskUtil.Delay(this, () =>
                {
                    string currentAge = String.Empty;
                    for (int i = 0; i < textAges.Count; i++)
                    {
                        // Joins slot texts in order, e.g. slots 1,2,3,4 give "1234".
                        currentAge += textAges[i].text.ToString();
                    }

                    this.ageInput = currentAge;
                    BlockInput.SetActive(true);
                    // The year comes from the server config time, not the device clock.
                    int currentYearGMT7 = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                    // A failed parse leaves ageFinal at 0, so the computed age equals the current
                    // year and fails any range whose upper end is below it.
                    int.TryParse(ageInput, out ageFinal);

                    if (!isCorrectVerifyAge(currentYearGMT7, ageFinal))
                    {
                        OpenWarning();
                        // Clearing also hides BlockInput, so the user can retype at once while the
                        // warning is still visible.
                        ClearNumber();
                    }
                    else if (isCorrectVerifyAge(currentYearGMT7, ageFinal))
                    {
                        OpenConfirmAge();
                    }
                }, 0.5f);
            }
        }

        /// <summary>
        /// stepConvert is the typed birth year, and the age sent is the current server year minus
        /// it. Name and phone are read from the PlayerPrefs keys the register form writes on
        /// success, and source "3" marks this form.
        /// </summary>
        private void SaveYearParent(int stepConvert)
        {
            var name = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            var phoneBuyPackage = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            var userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            var tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            var profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            var age = (Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year - stepConvert).ToString();
            var source = "3";
            var vipDay = DataManager.Instance.jalnenixKeyProfile.vipDay.ToString();

            StartCoroutine(APIRequest.instance.ApiBuyPackageRenreTec(userId.ToString(),
                tokenUser,
                profileId,
                name,
                phoneBuyPackage,
                age,
                source,
                vipDay,
                UploadSucessCallBack));
        }

        /// <summary>
        /// On success swaps the confirmation panel for the success popup; on failure closes the
        /// whole form and shows an OK dialog, and reopening it restarts through OnEnable.
        /// </summary>
        private void UploadSucessCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                AgeConfirm.SetActive(false);
                OnOpenSuccess();
            }
            else
            {
                this.gameObject.SetActive(false);
                PopupManager.PopUpDialog("Thông báo",
                    "Có lỗi xảy ra vui lòng thử lại sau!",
                    "Đóng",
                    "",
                    "",
                    PopupManager.DialogType.OkDialog,
                    null, () => { }, null);
            }
        }

        public void DeleteNumber()
        {
            // Steps back one slot, clamped at 0, then blanks every slot from index numInput
            // onward; e.g. with 3 filled, numInput becomes 2 and slots 2 and up are cleared.
            numInput -= 1;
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
        /// Resets the row and the count together, and hides BlockInput so taps work again.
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

        private void OpenParentAge()
        {
            BlockInput.SetActive(false);
            AgeConfirm.SetActive(false);
            ParentAge.SetActive(true);
            PopupSuccess.SetActive(false);

            // The back button is only ever hidden here, never shown, so otherwise its visibility
            // comes from the scene.
            if (!MHBLClass.IS_ON_MHBL2_FORM2_VER)
            {
                BtnBack.SetActive(false);
            }
        }

        private void OpenConfirmAge()
        {
            BlockInput.SetActive(false);
            AgeConfirm.SetActive(true);
            ParentAge.SetActive(false);
        }

        public void OnConfirmAge()
        {
            int currentYearGMT7 = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
            // The request is started before tracking and is not awaited, so the BL or 99K events
            // below fire whether or not the upload succeeds.
            SaveYearParent(ageFinal);
            // This value is the age, e.g. year Y and birth year Y-7 give 7, which selects the BL
            // events; any other age selects 99K.
            int currentYearByAge = currentYearGMT7 - ageFinal;
            if (currentYearByAge >= 7 && currentYearByAge <= 8)
            {
                MHBLJalnenixPro.Tracking_RenreTec_Form3_BL();
            }
            else
            {
                MHBLJalnenixPro.Tracking_RenreTec_Form3_99K();
            }
            // The click event is sent only while the age is still in range; the event chosen above
            // is sent regardless.
            if (isCorrectVerifyAge(currentYearGMT7, ageFinal))
            {
                if (currentYearByAge >= 7 && currentYearByAge <= 8)
                {
                    MHBLJalnenixPro.form3Click = FORM3_CLICK.Form3_BL;
                    MHBLJalnenixPro.Tracking_RenreTec_Form3_Click();
                }
                else
                {
                    MHBLJalnenixPro.form3Click = FORM3_CLICK.Form3_99K;
                    MHBLJalnenixPro.Tracking_RenreTec_Form3_Click();
                }
            }
        }

        /// <summary>
        /// Returns to an empty entry panel without resetting ageFinal, which the next full entry
        /// overwrites.
        /// </summary>
        public void OnCancelConfirmAge()
        {
            ParentAge.SetActive(true);
            AgeConfirm.SetActive(false);
            ClearNumber();
            TrackingView();
        }

        /// <summary>
        /// Shows the waiting spinner for a quarter second before revealing the success popup.
        /// </summary>
        private void OnOpenSuccess()
        {
            ParentAge.SetActive(false);
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                PopupSuccess.SetActive(true);
                WaitingCycle.HideCycle();
            }, 0.25f);
        }

        private void OpenWarning()
        {
            MHBLJalnenixPro.form3Click = FORM3_CLICK.Form3_warning;
            MHBLJalnenixPro.Tracking_RenreTec_Form3_Click();
            Error.SetActive(true);
            // Hides the error after two seconds; a new digit or a delete hides it sooner.
            TaskUtil.Delay(this, () => { Error.SetActive(false); }, 2);
        }
    }
}
