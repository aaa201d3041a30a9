/*
 * Drives a multi-step flash-sale form: first a choice of user type, then, for parents, a birth
 * year typed digit by digit, a confirm step and a registration request. NavigateStep is the single
 * switch for which step panels are visible, and the button handlers go through it around their
 * FlashSale tracking events. The typed digits live in the textAges slots, with numInput counting
 * how many are filled. Once every slot is full the digits become ageInput, which both ChooseNumber
 * and ConfirmAge check against the remotely supplied ageFrom..ageTo range. Server calls send the
 * name, phone, address, user id and token read from PlayerPrefs and report back through callbacks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class MHBLFlashSaleForm2ControllerVersion3 : MonoBehaviour
{
    [SerializeField] GameObject TypeUser;
    [SerializeField] GameObject ParentAge;
    [SerializeField] GameObject AgeConfirm;
    [SerializeField] GameObject PopupSuccess;
    [SerializeField] GameObject BlockInput;
    [SerializeField] GameObject BtnBack;
    [SerializeField] GameObject Error;
    [SerializeField] List<Text> textAges;
    [SerializeField] Text textAgeConfirm;

    [Header("Audio")][SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip typeUserClip;
    [SerializeField] AudioClip yearParentClip;
    [SerializeField] AudioClip confirmYearClip;

    /// <summary>
    /// Birth year as typed; it is set only once every slot in textAges is filled.
    /// </summary>
    private string ageInput;
    /// <summary>
    /// Count of filled digit slots, kept between 0 and textAges.Count.
    /// </summary>
    private int numInput;

    /// <summary>
    /// Inclusive age bounds; InitData replaces both from remote config each time the object is
    /// enabled.
    /// </summary>
    private int ageFrom = 18;
    private int ageTo = 100;

    private void OnEnable()
    {
        InitData();
        TrackingViewForm2();
    }

    void InitData()
    {
        // The remote value is expected in "from-to" form; int.TryParse writes 0 into a bound whose
        // part fails to parse.
        string[] _ageRange = FlashSale.FLASHSALE_REMOTE_AGE_FORM_3.Split('-');
        int.TryParse(_ageRange[0], out ageFrom);
        int.TryParse(_ageRange[1], out ageTo);
        PopupSuccess.SetActive(false);
        // When this flag is off, the panels keep whatever state they were last left in.
        if (DataManager.Instance.isRemoteTypeUserForm2())
        {
            NavigateStep(true, false, false, false);
        }
    }

    void TrackingViewForm2()
    {
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_showup;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
    }

    void TrackingViewForm3()
    {
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_showup;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
    }

    void TrackingCTAFooter()
    {
        FlashSale.Tracking_FlashSale_MHBL2_CTA_Form2();
    }

    /// <summary>
    /// Each panel's visibility is set straight from its flag, so passing all false hides every
    /// step. The age entry is reset (digits cleared, numInput zeroed, form-3 view logged) only when
    /// isOpenV2 is also true, which lets ChangeAge and the confirm step keep the typed year
    /// visible.
    /// </summary>
    void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
    {
        TypeUser.SetActive(isOpenTypeUser);
        if (isOpenTypeUser)
        {
            PlaySE(typeUserClip);
        }

        ParentAge.SetActive(isOpenParentAge);
        if (isOpenParentAge && isOpenV2)
        {
            TrackingViewForm3();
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
    /// One AudioSource is reused, so a new clip cuts off the previous one; a missing source or clip
    /// is skipped without error.
    /// </summary>
    void PlaySE(AudioClip clipPlay)
    {
        if (audioSource != null && clipPlay != null)
        {
            audioSource.clip = clipPlay;
            audioSource.Play();
        }
    }

    public void ChooseParent()
    {
        NavigateStep(false, true, false, true);
        TrackingCTAFooter();
        ///tracking
        FlashSale.Tracking_FlashSale_MHBL_Ver2_Form2();
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_clickPH;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
        
        string _nameUser = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string _phoneUser = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string _addressUser = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        int user_id_string = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        
        // Same request as ChooseStudent except for the "yes" flag that marks the user as a parent;
        // the callback only logs success.
        StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(_nameUser, _phoneUser, _addressUser, "1", "", "", "1",
            user_id_string.ToString(), token,
            "", "", "", "", "yes", UploadSucessParentCallBack));
    }

    void UploadSucessParentCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log("success upload");
        }
    }

    public void ChooseStudent()
    {
        NavigateStep(true, false, false, false);
        TrackingCTAFooter();
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_clickTE;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
        
        string _nameUser = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string _phoneUser = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string _addressUser = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        int user_id_string = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        
        // Zero scale hides the form while leaving it active so the coroutine keeps running; the
        // callback restores the scale.
        transform.localScale = Vector3.zero;
        StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(_nameUser, _phoneUser, _addressUser, "1", "", "", "1",
            user_id_string.ToString(), token,
            "", "", "", "", "no", UploadSucessStudentCallBack)); 
    }

    void UploadSucessStudentCallBack(bool isSuccess)
    {
        // Runs on success or failure alike, so the form closes whenever the student request calls
        // back.
        WaitingCycle.HideCycle();
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// All three close methods reset to the user-type step before deactivating; they differ only in
    /// which close event, if any, is tracked.
    /// </summary>
    public void CloseForm()
    {
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_close;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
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
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_close;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
        gameObject.SetActive(false);
    }
    
    public void BackToTypeUser()
    {
        TrackingViewForm3();
        Error.SetActive(false);
        NavigateStep(true, false, false, false);
    }

    public void DeleteNumber()
    {
        // Example: with 3 digits filled, numInput becomes 2 and slots from index 2 onward are
        // cleared; at 0 it stays 0.
        numInput--;
        numInput = numInput < 0 ? 0 : numInput;
        for (int i = 0; i < textAges.Count; i++)
        {
            if (i > (numInput - 1))
            {
                textAges[i].text = string.Empty;
            }
        }
        // Error is cleared here only when the remote form-3 rule is on.
        if (DataManager.Instance.isRemoteRuleForm3())
        {
            Error.SetActive(false);
        }
    }

    public void ChooseNumber(int number)
    {
        // Presses after all slots are full are ignored until a digit is deleted.
        if (numInput < textAges.Count)
        {
            numInput = numInput + 1;
            textAges[numInput - 1].text = number.ToString();
            if (numInput == textAges.Count)
            {
                string _ageComplete = string.Empty;
                for (int i = 0; i < textAges.Count; i++)
                {
                    _ageComplete += textAges[i].text.ToString();
                }

                ageInput = _ageComplete;

                // Blocks further input while the year is checked; both branches below release it.
                this.BlockInput.SetActive(true);
                //nhap du
                FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_finish;
                FlashSale.Tracking_FlashSale_MHBL2_Form23();

                int _age = 0;
                int _curYear = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                int.TryParse(ageInput, out _age);
                // Age is the server's current year minus the typed year. For example, with a range
                // of 18-100, a year 40 below the current one gives age 40 and passes, while a year
                // 10 below gives 10 and shows Error.
                if (_curYear - _age >= ageFrom && _curYear - _age <= ageTo)
                {
                    // The 0.5 second wait lets the last digit show before the confirm step opens
                    // over the still-visible entry panel.
                    this.Delay(() =>
                    {
                        ShowAgeConfirm(_ageComplete);
                        NavigateStep(false, true, true, false);
                        BlockInput.SetActive(false);
                    }, 0.5f);
                }
                else
                {
                    Error.SetActive(true);
                    BlockInput.SetActive(false);
                }
            }
        }
    }

    void ShowAgeConfirm(string age)
    {
        // Puts the typed year into a question asking the user to confirm it as their birth year.
        textAgeConfirm.text = "Bạn sinh năm " + age + " phải không ?";
    }

    public void ConfirmAge()
    {
        // int.Parse throws if ageInput is null or not numeric, so this needs ChooseNumber to have
        // filled every slot first.
        int _age = int.Parse(ageInput);
        int _userAge = 0;
        int _curYear = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
        int.TryParse(ageInput, out _userAge);
        // Repeats ChooseNumber's range check so that only a year inside the range is sent.
        if (_curYear - _userAge >= ageFrom && _curYear - _userAge <= ageTo)
        {
            FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_PH_verify;
            FlashSale.Tracking_FlashSale_MHBL2_Form23();
            
            FlashSale.Tracking_FlashSale_MHBL_Ver2_Form3();
            WaitingCycle.WaitingForResponse();
            string _nameUser = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string _phoneUser = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string _addressUser = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
            int user_id_string = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            // Shows the waiting indicator first; the callback hides it.
            DataManager.Instance.SendRegisterApiBuyPackageV2(_nameUser, _phoneUser, _addressUser, _age,
                user_id_string.ToString(),
                token,
                UploadSucessCallBack);
        }
        else
        {
            // Out-of-range years only log the non-verified event; no panel changes.
            FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form3_PH_nonverify;
            FlashSale.Tracking_FlashSale_MHBL2_Form23();
        }
    }

    /// <summary>
    /// On failure the waiting indicator is hidden and the confirm step stays open for another try.
    /// </summary>
    void UploadSucessCallBack(bool isSuccess)
    {
        // On success a flag is saved to PlayerPrefs, every step panel is hidden and the success
        // popup replaces them.
        if (isSuccess)
        {
            FlashSale.Tracking_FlashSale_MHBL2_CTA_Footer_Form3();
            FlashSale.Tracking_FlashSale_MHBL2_CTA_KeepUser_Form3();

            PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);
            NavigateStep(false, false, false, false);
            WaitingCycle.HideCycle();
            PopupSuccess.SetActive(true);
        }
        else
        {
            WaitingCycle.HideCycle();
        }
    }

    /// <summary>
    /// Returns to the entry panel without clearing the digits, because isOpenV2 is false.
    /// </summary>
    public void ChangeAge()
    {
        NavigateStep(false, true, false, false);
    }
}
