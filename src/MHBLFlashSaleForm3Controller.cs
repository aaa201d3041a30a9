/*
 * Collects a parent's year digit by digit on a keypad. After a half-second pause it subtracts the
 * entered number from the server's current year to get an age. An age inside both configured
 * ranges is saved at once; an age inside the warning range only needs a confirmation; any other
 * age shows a warning and clears the digits. Saving sends the stored contact details and the year
 * through DataManager. On success it shows the success popup; on failure it closes the form and
 * shows an error dialog. Each enable re-reads the ranges and returns to the entry panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MHBLFlashSaleForm3Controller : MonoBehaviour
{
    [SerializeField]
    private GameObject ParentAge;
    [SerializeField]
    private GameObject AgeConfirm;
    [SerializeField]
    private GameObject PopupSuccess;
    [SerializeField]
    private GameObject BlockInput;
    [SerializeField]
    private GameObject BtnBack;
    [SerializeField]
    private GameObject Error;
    [SerializeField]
    private List<Text> textAges;
    [SerializeField]
    private List<Text> textAgesConfirm;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip yearParentClip;
    [SerializeField]
    private AudioClip confirmYearClip;

    /// <summary>
    /// The digits joined into a string by the delayed check.
    /// </summary>
    private string ageInput;
    /// <summary>
    /// Number of filled digit slots, kept between 0 and textAges.Count.
    /// </summary>
    private int numInput;
    /// <summary>
    /// The entered number parsed from ageInput; the checks treat it as a year, and OnConfirmAge
    /// reuses it.
    /// </summary>
    private int ageFinal;
    /// <summary>
    /// Incremented each time all slots are filled, so a stale delayed check can see that a newer
    /// one exists.
    /// </summary>
    private int _pendingCheckId;
    /// <summary>
    /// These defaults are overwritten by ReadConfigAge on every enable.
    /// </summary>
    private int _warningAgeForm = 18;
    private int _warningAgeTo = 100;
    private int _verifyAgeFrom = 21;
    private int _verifyAgeTo = 50;

    private Action<bool> onClickBackCallBack;
    private Action<bool> onClickCallBackClose;

    private void OnEnable()
    {
        TrackingView();
        ReadConfigAge();
        OpenParentAge();
    }

    #region Tracking

    private void TrackingView()
    {
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_showup;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
    }

    #endregion

    #region Logic

    private void ReadConfigAge()
    {
        // Config strings are split on '-' as "from-to"; "18-100" gives 18 and 100. A bound that
        // fails to parse becomes 0, because TryParse writes 0 on failure.
        var ageFormWarning = FlashSale.FLASHSALE_MHBL2_FORM3_WARNING_AGE.Split('-');
        int.TryParse(ageFormWarning[0], out this._warningAgeForm);
        int.TryParse(ageFormWarning[1], out this._warningAgeTo);

        var ageFormVerify = FlashSale.FLASHSALE_MHBL2_FORM3_VERIFY_AGE.Split('-');
        int.TryParse(ageFormVerify[0], out this._verifyAgeFrom);
        int.TryParse(ageFormVerify[1], out this._verifyAgeTo);
    }

    private bool isCorrectWarningAge(int _yearCurrent, int _ageInput)
    {
        // Both bounds are inclusive and apply to the current year minus the entered number.
        return _yearCurrent - _ageInput >= this._warningAgeForm && _yearCurrent - _ageInput <= this._warningAgeTo;
    }

    private bool isCorrectVerifyAge(int _yearCurrent, int _ageInput)
    {
        return _yearCurrent - _ageInput >= this._verifyAgeFrom && _yearCurrent - _ageInput <= this._verifyAgeTo;
    }

    public void RegisterCallBack(Action<bool> _onClickBackCallBack)
    {
        onClickBackCallBack = _onClickBackCallBack;
    }
    
    public void RegisterCallBackClose(Action<bool> _onClickCloseCallback)
    {
        onClickCallBackClose = _onClickCloseCallback;
    }

    public void OnClose()
    {
        onClickCallBackClose?.Invoke(true);

        //tracking
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_close;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
        this.gameObject.SetActive(false);
    }

    public void OnBackInputAge()
    {
        onClickBackCallBack?.Invoke(true);
    }

    public void OnBackConfirmAge()
    {
        OpenParentAge();
        ClearNumber();

        TrackingView();
    }

    public void ChooseNumber(int number)
    {
        // Presses after all slots are full are ignored.
        if (this.numInput < this.textAges.Count)
        {
            Error.SetActive(false);

            numInput += 1;
            // numInput is incremented first, so the digit lands at index numInput - 1.
            // textAgesConfirm must have at least as many slots as textAges.
            this.textAges[numInput - 1].text = number.ToString();
            this.textAgesConfirm[numInput - 1].text = number.ToString();

            if (this.numInput == this.textAges.Count)
            {
                // Only the newest full entry is evaluated. If a digit is deleted and re-entered
                // within 0.5 s, the earlier delayed check returns without doing anything.
                int checkId = ++_pendingCheckId;
                TaskUtil.Delay(this, () =>
                {
                    if (checkId != _pendingCheckId) return;
                    FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_finish;
                    FlashSale.Tracking_FlashSale_MHBL2_Form23();

                    string age = string.Empty;
                    // The slot texts are joined in order; slots 1, 2, 3, 4 give "1234".
                    for (int i = 0; i < this.textAges.Count; i++)
                    {
                        age += this.textAges[i].text;
                    }
                    ageInput = age;

                    // Blocks the keypad while the result is handled; ClearNumber, OpenParentAge
                    // and OpenConfirmAge lift the block.
                    this.BlockInput.SetActive(true);
                    // The year comes from the server config time rather than the device clock.
                    var currentYear = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                    int.TryParse(ageInput, out ageFinal);

                    // With ranges 18-100 and 21-50, a difference of 30 is saved, 19 opens the
                    // confirmation, and 10 or 120 shows the warning.
                    if (this.isCorrectVerifyAge(currentYear, ageFinal) && this.isCorrectWarningAge(currentYear, ageFinal))
                    {
                        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_PH_verify;
                        FlashSale.Tracking_FlashSale_MHBL2_Form23();

                        //tracking
                        FlashSale.Tracking_FlashSale_MHBL_Ver2_Form3();

                        this.SaveYearParent(ageFinal);
                    }
                    else
                    {
                        if (!this.isCorrectWarningAge(currentYear, ageFinal))
                        {
                            this.OpenWarning();
                            this.ClearNumber();
                        }
                        else
                        {
                            if (this.isCorrectWarningAge(currentYear, ageFinal) && !this.isCorrectVerifyAge(currentYear, ageFinal))
                            {
                                FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_PH_nonverify;
                                FlashSale.Tracking_FlashSale_MHBL2_Form23();

                                this.OpenConfirmAge();
                            }
                        }
                    }
                }, 0.5f);
            }
        }
    }

    /// <summary>
    /// stepConvert receives the entered year from both callers.
    /// </summary>
    private void SaveYearParent(int stepConvert)
    {
        var name = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        var phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        var address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        var userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        var token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        
        DataManager.Instance.SendRegisterApiBuyPackageV2(name, phone, address, stepConvert, userId.ToString(), token, UploadSucessCallBack);
    }

    /// <summary>
    /// Success hides the confirmation and shows the success popup. Failure closes the whole form
    /// and shows a dialog with one close button.
    /// </summary>
    private void UploadSucessCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            this.AgeConfirm.SetActive(false);
            this.OnOpenSuccess();
        }
        else
        {
            this.gameObject.SetActive(false);
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
            PopupManager.DialogType.OkDialog, null, () =>
            {
            }, null);
        }
    }

    public void DeleteNumber()
    {
        // Removes the last digit, clamped at zero. For example, 3 becomes 2, and then every slot
        // from index 2 on is emptied in both lists.
        this.numInput -= 1;
        this.numInput = this.numInput < 0 ? 0 : numInput;
        for (int i = 0; i < textAges.Count; i++)
        {
            if (i > this.numInput - 1)
            {
                this.textAges[i].text = string.Empty;
                this.textAgesConfirm[i].text = string.Empty;
            }
        }
        Error.SetActive(false);
    }

    private void ClearNumber()
    {
        for (int i = 0; i < textAges.Count; i++)
        {
            this.textAges[i].text = string.Empty;
            this.textAgesConfirm[i].text = string.Empty;
        }
        this.numInput = 0;
        this.BlockInput.SetActive(false);
    }

    /// <summary>
    /// Resets to the entry panel. The back button is only turned off here, when form 2 is disabled,
    /// and never turned back on.
    /// </summary>
    private void OpenParentAge()
    {
        this.BlockInput.SetActive(false);
        this.AgeConfirm.SetActive(false);
        this.ParentAge.SetActive(true);
        this.PopupSuccess.SetActive(false);

        PlaySE(this.yearParentClip);

        if (!FlashSale.IS_ON_MHBL_FLASHSALE2_FORM2)
        {
            this.BtnBack.SetActive(false);
        }
    }

    private void OpenConfirmAge()
    {
        this.BlockInput.SetActive(false);
        this.AgeConfirm.SetActive(true);
        this.ParentAge.SetActive(false);

        PlaySE(this.confirmYearClip);
    }

    /// <summary>
    /// Saves the number kept from the last delayed check, so a full entry must have been evaluated
    /// first.
    /// </summary>
    public void OnConfirmAge()
    {
        SaveYearParent(ageFinal);
    }

    public void OnCancelConfirmAge()
    {
        this.ParentAge.SetActive(true);
        this.AgeConfirm.SetActive(false);
        this.ClearNumber();

        TrackingView();
    }

    private void OnOpenSuccess()
    {
        ParentAge.SetActive(false);

        WaitingCycle.WaitingForResponse();
        // The waiting indicator shows for 0.25 s before the success popup replaces it.
        TaskUtil.Delay(this, () =>
        {
            PopupSuccess.SetActive(true);

            WaitingCycle.HideCycle();
        }, 0.25f);
    }

    private void OpenWarning()
    {
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_warning;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();

        Error.SetActive(true);
        // The warning hides itself after 2 s; typing a digit hides it sooner.
        TaskUtil.Delay(this, () =>
        {
            Error.SetActive(false);
        }, 2);
    }
    
    /// <summary>
    /// Does nothing when either the source or the clip is missing.
    /// </summary>
    private void PlaySE(AudioClip clipPlay)
    {
        if (audioSource != null && clipPlay != null)
        {
            this.audioSource.clip = clipPlay;
            this.audioSource.Play();
        }
    }

    #endregion
}
