/*
 * Registration panel for a paid package, opened inside a live class or elsewhere. Init picks the
 * first step and a lifetime: the commercial window length in live class, 60 seconds otherwise. A
 * coroutine destroys the panel when that time runs out. Steps go from intro to form to success or
 * fail; each shows its own object, and SetStepDeActive hides the rest. Submitting checks the
 * connection and input, calls the register API with a live class flag, and stores today's date on
 * success.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class PanelRegisterVAS : MonoBehaviour
{
    public GameObject step1_Detail, step1_Live, step_Register, step_Success, step_Fail;
    public TMP_InputField inputFullName, inputPhone;
    private bool isLiveclass;
    /// <summary>
    /// Seconds; 0 or less means no auto close, since SetCountdownTime then starts nothing.
    /// </summary>
    private int durationShow = 0;
    private Coroutine autoKill = null;
    public GameObject guide;
    public void Init(bool inLiveClass)
    {
        isLiveclass = inLiveClass;
        if (inLiveClass)
        {
            // The difference of the two commercial times is used as seconds: start 100 and end 160
            // give 60 seconds. A zero or negative difference disables the auto close.
            int min = APIRequest.instance.dataGameLiveClass.data.info.endTimeCommercial - APIRequest.instance.dataGameLiveClass.data.info.startTimeCommercial;
            durationShow = min;

            step1_Live.SetActive(true);

            Color c = new Color(1f, 1f, 1f, 0);
            // Transparent backdrop in live class mode, so only the step content shows over the
            // class.
            this.GetComponent<Image>().color = c;

        }
        else
        {
            durationShow = 60;
            step1_Detail.SetActive(true);
            UsingFirebaseAnalytic.instance.TriggerEvents("popup_package");
        }
        SetStepDeActive(1);
        SetCountdownTime();
    }

    private void SetCountdownTime()
    {
        if (durationShow > 0)
        {
            autoKill = StartCoroutine(CountdownToDestroy());
        }
    }

    private IEnumerator CountdownToDestroy()
    {
        // A realtime wait, so a paused or scaled Time.timeScale does not stretch the lifetime.
        yield return new WaitForSecondsRealtime(durationShow);
        DestroyPanel();
    }

    private void DestroyPanel()
    {
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        // Stops the timer when a button closes the panel early.
        if (autoKill != null) StopCoroutine(autoKill);
        autoKill = null;
    }

    public void OnClickClose()
    {
        DestroyPanel();
    }

    public void OnClickHide()
    {
        // In live class, hiding returns to the first step instead of closing; the timer keeps
        // running.
        if (isLiveclass)
        {
            step1_Live.SetActive(true);
            SetStepDeActive(1);
        }
        else
        {
            DestroyPanel();
        }
    }

    public void OnClick1stReg()
    {
        if (isLiveclass)
        {
            UsingFirebaseAnalytic.instance.TriggerEvents("clickbuy_liveclass");
        }
        else
        {
            UsingFirebaseAnalytic.instance.TriggerEvents("clickbuy_popup");
        }

        step_Register.SetActive(true);
        inputPhone.text = APIRequest.instance.userInfo.info.phone;
        SetStepDeActive(2);

        if (guide)
        {
            guide.SetActive(false);
        }
    }

    /// <summary>
    /// index names the step being shown and hides all the others; the caller turns that step on
    /// itself, as ShowError does with step_Fail before passing 4. step1_Detail and step1_Live both
    /// count as step 1.
    /// </summary>
    private void SetStepDeActive(int index)
    {
        switch (index)
        {
            case 1:
                step_Register.SetActive(false);
                step_Success.SetActive(false);
                step_Fail.SetActive(false);
                break;
            case 2:
                step1_Detail.SetActive(false);
                step1_Live.SetActive(false);
                step_Success.SetActive(false);
                step_Fail.SetActive(false);
                break;
            case 3:
                step1_Detail.SetActive(false);
                step1_Live.SetActive(false);
                step_Register.SetActive(false);
                step_Fail.SetActive(false);

                break;
            case 4:
                step1_Detail.SetActive(false);
                step1_Live.SetActive(false);
                step_Register.SetActive(false);
                step_Success.SetActive(false);
                break;
        }
    }

    public void OnClickSubmitForm()
    {
        string fullname = inputFullName.text.Trim();
        string numbers = inputPhone.text.Trim();
        // The offline check comes first and shows the fail step without sending anything.
        if (!CheckInternetConnection.CheckConnectionNow()) {
            ShowError();
            return;
        }



        if (ValidateInputFullName(fullname) && ValidateInputPhoneNumbers(numbers))
        {
            StartCoroutine(
                APIRequest.instance.ApiRegisterVAS(fullname,
                numbers,
                //Send value = 1 if Payback In liveClass
                isLiveclass ? "1" : "0",
                "liveClass",
                RegisterVASResult));
        }
        else
        {
            ShowError();
        }
    }

    private void RegisterVASResult(bool result, string res2)
    {
        if (result)
        {
            // Saves only the calendar day of success, as day, month and year digits, under the
            // shared key.
            string timeResCall = DateTime.Today.ToString("ddMMyyyy");
            PlayerPrefs.SetString(DataInfo.OrderVASSuccess, timeResCall);
            ShowSuccess();
            UsingFirebaseAnalytic.instance.TriggerEvents("clickbuy_formpackage");
        }
        else
        {
            ShowError();
        }
    }

    private void ShowError()
    {
        step_Fail.SetActive(true);
        SetStepDeActive(4);
    }

    private void ShowSuccess()
    {
        step_Success.SetActive(true);
        SetStepDeActive(3);
    }

    private bool ValidateInputPhoneNumbers(string numbers)
    {
        // Checks length only: "1234567" passes and "123456" fails, whatever the characters are.
        if (numbers.Length < 7)
        {
            return false;
        }
        return true;
    }

    private bool ValidateInputFullName(string name)
    {

        // The caller trims the name, so input of spaces alone arrives empty and fails.
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        return true;
    }

}
