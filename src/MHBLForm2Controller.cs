/*
 * Runs a parent-verification popup in steps: choose parent or student, type a birth year digit by
 * digit into the textAges slots, confirm it, then send a registration. OnEnable reads the allowed
 * age range from the flash-sale or normal config string and picks the first step. NavigateStep
 * switches the TypeUser, ParentAge and AgeConfirm panels and plays each step's clip. ChooseNumber
 * and DeleteNumber share numInput as the count of filled slots, and a full set leaves the year in
 * ageInput for ConfirmAge. Requests go out only in flash sale, for NonVipInstall.isNone() or for
 * VIP users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MHBLForm2Controller : MonoBehaviour
{
    [SerializeField] GameObject TypeUser;
    [SerializeField] GameObject ParentAge;
    [SerializeField] GameObject AgeConfirm;
    [SerializeField] GameObject PopupSuccess;
    [SerializeField] GameObject PopupSuccess_NonVip_TE;
    [SerializeField] GameObject BlockInput;
    [SerializeField] GameObject BtnBack;
    [SerializeField]GameObject Error;

    [SerializeField] List<Text> textAges;
    [SerializeField] Text textAgeConfirm;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip typeUserClip;
    [SerializeField] private AudioClip yearParentClip;
    [SerializeField] private AudioClip confirmYearClip;

    /// <summary>
    /// Digits typed so far as one string; set once every slot is filled and read by ConfirmAge.
    /// </summary>
    string ageInput;
    /// <summary>
    /// These defaults are replaced in OnEnable; int.TryParse writes 0, not the default, for a piece
    /// that does not parse.
    /// </summary>
    int ageFrom = 18;
    int ageTo = 100;
    /// <summary>
    /// Number of filled textAges slots, kept between 0 and textAges.Count.
    /// </summary>
    int numInput;
    private void OnEnable()
    {
        DataManager.Instance.GetValueRemoteRuleAgeForm3();
        string rangeAge = string.Empty;

        if (FlashSale.isFlashSale())
        {
            rangeAge = DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeForm3;
        }
        else
        {
            rangeAge = DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeForm3Normal;
        }

        // The range must be two numbers joined by '-'; for example "18-60" gives ageFrom 18 and
        // ageTo 60.
        string[] numbersAge = rangeAge.Split('-');

        int.TryParse(numbersAge[0], out ageFrom);
        int.TryParse(numbersAge[1], out ageTo);

        PopupSuccess.SetActive(false);
        PopupSuccess_NonVip_TE.SetActive(false);

        // With the remote switch on, the form starts at the parent/student choice. Otherwise it
        // opens straight on year entry with the back button hidden. That branch sets the panels
        // directly, so numInput and the slots are not cleared and no clip plays.
        if (DataManager.Instance.isRemoteTypeUserForm2())
        {
            NavigateStep(true, false, false, false);
            if (FlashSale.isFlashSale())
            {
                FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form2_showup4;
                UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
            }
            else
            {
                UsingFirebaseAnalytic.instance.TrackingFormV2Step1ShowUp();
            }
        }
        else
        {
            TypeUser.SetActive(false);
            ParentAge.SetActive(true);

            BtnBack.SetActive(false);

            if (FlashSale.isFlashSale())
            {
                FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form3_showup4;
                UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
            }

        }
    }

    /// <summary>
    /// Shows each panel by its flag. Only ChooseParent passes isOpenV2, so only entry from the
    /// choice step clears the slots, resets numInput and logs the step-2 event. ChangeAge and the
    /// confirm step reopen ParentAge without clearing.
    /// </summary>
    private void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
    {
        TypeUser.SetActive(isOpenTypeUser);
        if (isOpenTypeUser) PlaySE(typeUserClip);
        ParentAge.SetActive(isOpenParentAge);

        if (isOpenParentAge && isOpenV2)
        {
            if (FlashSale.isFlashSale())
            {
                FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form3_showup4;
                UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
            }
            else
            {
                UsingFirebaseAnalytic.instance.TrackingFormV2Step2ShowUp();
            }


            numInput = 0;
            for (int i = 0; i < textAges.Count; i++)
            {
                textAges[i].text = string.Empty;
            }
            PlaySE(yearParentClip);
        }

        AgeConfirm.SetActive(isOpenAgeConfirm);
        if (isOpenAgeConfirm) PlaySE(confirmYearClip);
    }

    private void PlaySE(AudioClip clipPlay)
    {
        // Does nothing when the source or clip is unassigned; a new clip replaces whatever was
        // playing.
        if (audioSource != null && clipPlay != null)
        {
            audioSource.clip = clipPlay;
            audioSource.Play();
        }

    }

    //Parent door
    public void ChooseParent()
    {
        NavigateStep(false, true, false, true);

        if (FlashSale.isFlashSale())
        {
            FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form2_clickPH4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
        }
            else
        {
            var channel = DataManager.Instance.jalnenixState.channelInfoParent;
            // Parents arriving from these popup channels are logged through SpinGift instead of
            // the normal step-1 event.
            if (channel == CHANNEL_INFO_PARENT.PopupSpinGift || channel == CHANNEL_INFO_PARENT.PopupVideo || channel == CHANNEL_INFO_PARENT.PopupUnlock_Test || channel == CHANNEL_INFO_PARENT.PopupReportNew || channel == CHANNEL_INFO_PARENT.PopupReportIspeak)
            {
                Spin.SpinGift.TrackingNormal_Test_V1_Form2();
            }
            else 
            { 
            UsingFirebaseAnalytic.instance.TrackingFormV2Step1ClickPH();
            }
                
        }

        string nameRegister = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string phoneRegister = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string addressRegister = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        if (FlashSale.isFlashSale() || NonVipInstall.isNone() || Define.isUserVip())
        {
            // Sends the parent flag "yes". UploadSucessParentCallBack only writes a log, so a
            // failed request leaves the form on year entry unchanged.
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(nameRegister, phoneRegister, addressRegister, "1", "", "", "1", idUser.ToString(), tokenUser, "", "", "", "", "yes", UploadSucessParentCallBack));
        }
    }

    void UploadSucessParentCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log("success upload");
        }
    }

    //Student door
    public void ChooseStudent()
    {
        NavigateStep(true, false, false, false);

        if (FlashSale.isFlashSale())
        {
            FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form2_clickTE4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
        }
        else
        {
            UsingFirebaseAnalytic.instance.TrackingFormV2Step1ClickTE();
        }

        string nameRegister = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string phoneRegister = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string addressRegister = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        // Hides the form while the request runs. Only a successful callback removes it; otherwise
        // it stays active at zero scale, and when the condition below is false no request is made.
        this.transform.localScale = Vector3.zero;

        if (FlashSale.isFlashSale() || NonVipInstall.isNone() || Define.isUserVip())
        {
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(nameRegister, phoneRegister, addressRegister, "1", "", "", "1", idUser.ToString(), tokenUser, "", "", "", "", "no", UploadSucessStudentCallBack));
        }
    }

    void UploadSucessStudentCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log("success upload");
            WaitingCycle.HideCycle();
            Destroy(this.gameObject);
        }
    }

    //Close form
    public void CloseForm()
    {
        if (FlashSale.isFlashSale())
        {
            FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form2_close4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
        }
        else
        {
            UsingFirebaseAnalytic.instance.TrackingFormV2Step1Close();
        }

        NavigateStep(true, false, false, false);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Closes without logging any event, unlike CloseForm and CloseFormV2HasLogEvent.
    /// </summary>
    public void CloseFormV2()
    {

        NavigateStep(true, false, false, false);
        Destroy(this.gameObject);
    }

    public void CloseFormV2HasLogEvent()
    {
        NavigateStep(true, false, false, false);

        if (FlashSale.isFlashSale())
        {
            FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form3_close4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
        }
        else
        {
            UsingFirebaseAnalytic.instance.TrackingFormV2Step2Close();
        }

        Destroy(this.gameObject);
    }
    //Back Type User

    public void BackToTypeUser()
    {
        // Logs the same step-2 close event as CloseFormV2HasLogEvent but keeps the form open at
        // the choice step, hiding any range error.
        if (FlashSale.isFlashSale())
        {
            FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form3_close4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
        }
        else
        {
            UsingFirebaseAnalytic.instance.TrackingFormV2Step2Close();
        }
        Error.SetActive(false);
        NavigateStep(true, false, false, false);
    }

    //input number
    public void DeleteNumber()
    {
        // Example with four slots and numInput 3: it drops to 2 and slots 2 and 3 are cleared. At
        // 0 it stays 0 and all slots are cleared.
        numInput--;
        numInput = (numInput < 0) ? 0 : numInput;
        for (int i = 0; i < textAges.Count; i++)
        {
            if (i > numInput - 1)
            {
                textAges[i].text = string.Empty;
            }
        }
        // The range error is shown only under the remote rule, so it is hidden here only then.
        if (DataManager.Instance.isRemoteRuleForm3())
        {
            Error.SetActive(false);
        }
    }

    public void ChooseNumber(int number)
    {
        // Input is ignored while every slot holds a digit, until DeleteNumber frees one.
        if (numInput >= textAges.Count) return;
        numInput++;
        textAges[numInput - 1].text = number.ToString();

        // With four slots, pressing 1, 9, 8, 5 builds "1985" as the last slot fills.
        if (numInput == textAges.Count)
        {
            string ageComplete = string.Empty;
            for (int i = 0; i < textAges.Count; i++)
            {
                ageComplete += textAges[i].text.ToString();
            }
            this.ageInput = ageComplete;
            // Blocks further taps during the range check and the 0.5 s delay below.
            BlockInput.SetActive(true);
            if (DataManager.Instance.isRemoteRuleForm3())
            {
                if (FlashSale.isFlashSale())
                {
                    FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.count_finish_formVerify4;
                    UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
                }
                else
                {
                    UsingFirebaseAnalytic.instance.TrackingSigUp_CountFinishFormVerify();
                }
                int birthYear = 0;
                // The current year comes from the server config time, not from the device clock.
                int currentYear = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                int.TryParse(ageInput, out birthYear);


                // The age is the server year minus the typed year, and it must lie within ageFrom
                // to ageTo inclusive.
                if ((currentYear - birthYear >= ageFrom) && (currentYear - birthYear <= ageTo))
                {
                    TaskUtil.Delay(this, () =>
                    {
                        ShowAgeConfirm(ageComplete);
                        // ParentAge stays open under the confirm panel.
                        NavigateStep(false, true, true, false);
                        BlockInput.SetActive(false);
                        if (FlashSale.isFlashSale())
                        {
                            FlashSale.channelForm = FLASH_SALE_FORM_VERIFY.Form3_PH_verify4;
                            UsingFirebaseAnalytic.instance.TrackingFlashSale_FormVerify();
                        }
                        else
                        {
                            var channel = DataManager.Instance.jalnenixState.channelInfoParent;
                            if (channel == CHANNEL_INFO_PARENT.PopupSpinGift || channel == CHANNEL_INFO_PARENT.PopupVideo || channel == CHANNEL_INFO_PARENT.PopupReportIspeak || channel == CHANNEL_INFO_PARENT.PopupReportNew || channel == CHANNEL_INFO_PARENT.PopupUnlock_Test)
                            {
                                Spin.SpinGift.TrackingNormal_Test_V1_Form3();
                            }
                            else
                            {
                                UsingFirebaseAnalytic.instance.TrackingSigUp_Formv3Step2_ph_verify();
                            }
                        }
                    }, 0.5f);
                }
                else
                {
                    // Out of range: the slots stay full, so the user must delete digits before
                    // typing again.
                    Error.SetActive(true);
                    BlockInput.SetActive(false);
                }
            }
            else
            {
                // Without the remote rule no range is checked here; ConfirmAge applies the 1950 to
                // 2000 check instead.
                TaskUtil.Delay(this, () =>
                {
                    ShowAgeConfirm(ageComplete);
                    NavigateStep(false, true, true, false);
                    BlockInput.SetActive(false);
                }, 0.5f);
            }
        }
    }

    private void ShowAgeConfirm(string age)
    {
        textAgeConfirm.text = "Bạn sinh năm " + age + " phải không ?";
    }

    //confirm age
    public void ConfirmAge()
    {
        int age = int.Parse(ageInput);
        // Under the remote rule the year is checked against ageFrom to ageTo again; a year outside
        // that range leads to no action here.
        if (DataManager.Instance.isRemoteRuleForm3())
        {
            int birthYear = 0;
            int currentYear = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
            int.TryParse(ageInput, out birthYear);
            if (((currentYear - birthYear) >= ageFrom) && ((currentYear - birthYear) <= ageTo))
            {
                if (!FlashSale.isFlashSale())
                {
                    UsingFirebaseAnalytic.instance.TrackingFormV2Step2Verify();
                }
                WaitingCycle.WaitingForResponse();

                string nameRegister = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
                string phoneRegister = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
                string addressRegister = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
                int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                string tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

                // Users outside flash sale, NonVipInstall.isNone() and VIP get PopupSuccess
                // without any request.
                if (FlashSale.isFlashSale() || NonVipInstall.isNone() || Define.isUserVip())
                {
                    DataManager.Instance.SendRegisterApiBuyPackageV2(nameRegister, phoneRegister, addressRegister, age, idUser.ToString(), tokenUser, UploadSucessCallBack);
                }
                else
                {
                    NavigateStep(false, false, false, false);
                    WaitingCycle.HideCycle();
                    PopupSuccess.SetActive(true);
                }

            }
        }
        else
        {
            // Without the remote rule the typed number is treated as a birth year and accepted
            // only from 1950 to 2000 inclusive. Any other year shows PopupSuccess without sending
            // and, outside flash sale, logs a non-verify event.
            if (age >= 1950 && age <= 2000)
            {
                if (!FlashSale.isFlashSale())
                {
                    UsingFirebaseAnalytic.instance.TrackingFormV2Step2Verify();
                }
                WaitingCycle.WaitingForResponse();

                string nameRegister = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
                string phoneRegister = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
                string addressRegister = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
                int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                string tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

                if (FlashSale.isFlashSale() || NonVipInstall.isNone() || Define.isUserVip())
                {
                    DataManager.Instance.SendRegisterApiBuyPackageV2(nameRegister, phoneRegister, addressRegister, age, idUser.ToString(), tokenUser, UploadSucessCallBack);
                }
                else
                {
                    NavigateStep(false, false, false, false);
                    WaitingCycle.HideCycle();
                    PopupSuccess.SetActive(true);
                }
            }
            else
            {
                if (!FlashSale.isFlashSale())
                {
                    UsingFirebaseAnalytic.instance.TrackingFormV2Step2NonVerify();
                }

                NavigateStep(false, false, false, false);
                WaitingCycle.HideCycle();
                PopupSuccess.SetActive(true);
                PopupSuccess_NonVip_TE.SetActive(false);
            }
        }
    }

    void UploadSucessCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            // Marks the registration as done in PlayerPrefs. Outside flash sale, today's short
            // date string is saved as well.
            PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);

            NavigateStep(false, false, false, false);
            WaitingCycle.HideCycle();
            if (FlashSale.isFlashSale())
            {
                PopupSuccess.SetActive(true);
            }
            else
            {
                PlayerPrefs.SetString(DataInfo.KEY_SAVE_DATE_NORMAL_MHBL_VERIFY, DateTime.Now.ToShortDateString());
                PopupSuccess.SetActive(true);
            }
        }
        else
        {
            // On failure only the spinner is hidden; the confirm panel stays up for another try.
            WaitingCycle.HideCycle();
        }
    }

    //Change age
    public void ChangeAge()
    {
        // Returns to year entry without clearing. numInput still equals textAges.Count, so
        // ChooseNumber ignores digits until DeleteNumber is used.
        NavigateStep(false, true, false, false);
    }
}
