/*
 * Runs a two-step phone check. The number is checked by length and an OTP is requested; panel_2
 * then takes the code, the server checks it, and the number is saved to the user profile. Static
 * fields carry settings across scene loads: getOTPDirectly with phoneNumbers skips step one, and
 * isLoadedAdditiveType decides whether finishing unloads this scene or loads home. Each request
 * shows WaitingCycle until its callback runs, and ClearData resets the statics on exit.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;
using Lean.Localization;

public class PhoneValidateController : MonoBehaviour
{
    /// <summary>
    /// Static, so values set before this scene loads are visible in Start and stay until ClearData.
    /// </summary>
    public static bool isLoadedAdditiveType = false;
    public static bool getOTPDirectly = false;
    public static string phoneNumbers = "";
    public PhoneNumbersController updatePhone;
    void Start()
    {
        //Nếu tham số getOTPDirectly là true thì gửi luôn OTP qua sđt có sẵn
        GetOTPNow();
    }

    private void GetOTPNow()
    {
        // Needs both the flag and a number of at least 7 characters; otherwise Start does nothing
        // and step one shows.
        if (getOTPDirectly && CheckValidInputPhoneNubers(phoneNumbers))
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
            {
                // Either way panel_2 opens with the number filled in; on failure the server
                // message shows in the OTP error label so the user can resend.
                if (!res)
                {
                    updatePhone.errorOTP.text = res2;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(phoneNumbers);
                }
                else
                {
                    updatePhone.otp.text = "";
                    updatePhone.errorOTP.gameObject.SetActive(false);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(phoneNumbers);
                }
                WaitingCycle.HideCycle();
            }));
        }
    }

    //Gửi OTP
    public void ConfirmPhoneNumbers()
    {
        string numbers = updatePhone.inputPhone.text.Trim();
        
        if (CheckValidInputPhoneNubers(numbers))
        {
            WaitingCycle.WaitingForResponse();
            // Stored before the request, so ResendOTP and ConfirmOTP use this number even if the
            // request fails.
            phoneNumbers = numbers;
            StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, (res, res2) =>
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

    //Gửi lại OTP
    public void ResendOTP()
    {
        WaitingCycle.WaitingForResponse();
        // Resends to the stored number without checking it again; success changes nothing visible.
        StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
        {
            if (!res)
            {
                updatePhone.errorOTP.text = res2;
                updatePhone.errorOTP.gameObject.SetActive(true);
            }

            WaitingCycle.HideCycle();
        }));
    }

    //Xác thực mã OTP
    public void ConfirmOTP()
    {
        string result = updatePhone.otp.text.Trim();
        // Needs at least 4 characters after trimming; the server decides whether the code is
        // right.
        if (ValidateInputOTP(result))
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, result, ((res, res2) =>
            {
                if (res)
                {
                    // HideCycle runs right after this starts the update, so the update request
                    // runs without the waiting cycle.
                    UpdatePhoneNumbers();
                }
                else
                {
                    updatePhone.errorOTP.text = res2;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                }

                WaitingCycle.HideCycle();
            })));
        }
        else
        {
            updatePhone.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
            updatePhone.errorOTP.gameObject.SetActive(true);
        }
    }

    //Cập nhật sđt vào DB
    private void UpdatePhoneNumbers()
    {
        int userID = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        
        StartCoroutine(
            APIRequest.instance.ApiUpdateUserInfo(1,MesOnUpdatePhoneNumbers,phoneNumbers)
        );
    }

    void MesOnUpdatePhoneNumbers(bool res, string res1)
    {
        if (res)
        {
            // The OK button's callback leaves the scene, so the dialog stays until the user
            // dismisses it.
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/phoneVerified"),
                LeanLocalization.GetTranslationText("hocthu_inputphone_btn1"), "", "", PopupManager.DialogType.OkDialog, this.transform, () =>
                {
                    UnloadSceneByType();
                }, null
            );
        }
        else
        {
            // A failed update with an empty message shows nothing.
            if (!string.IsNullOrEmpty(res1))
            {
                updatePhone.errorOTP.text = res1;
                updatePhone.errorOTP.gameObject.SetActive(true);
            }
        }
        WaitingCycle.HideCycle();
    }

    //kiểm tra sđt đầu vào
    private bool CheckValidInputPhoneNubers(string numbersInput)
    {
        // Only length is checked: "123456" fails, while "1234567", or any seven characters,
        // passes.
        if (numbersInput.Length < 7)
            return false;
        return true;
    }

    //kiểm tra OTP đầu vào
    private bool ValidateInputOTP(string otp)
    {
        if (otp.Length < 4)
            return false;
        return true;
    }

    public void BackFromStep2()
    {
        updatePhone.errrorPhone.gameObject.SetActive(false);
        updatePhone.panel_2.SetActive(false);
        
    }

    void UnloadSceneByType()
    {
        // Statics are cleared in both branches, so the next visit starts with default settings.
        if (isLoadedAdditiveType)
        {
            ClearData();
            SceneManager.UnloadSceneAsync("PhoneValidate");
        }
        else
        {
            ClearData();
            Define.loadScene(Define.SCENE_HOME);
        }
    }
    public void CancelValidatePhone()
    {
        UnloadSceneByType();
    }
    
    void ClearData()
    {
        isLoadedAdditiveType = false;
        getOTPDirectly = false;
        phoneNumbers = "";
    }
}
