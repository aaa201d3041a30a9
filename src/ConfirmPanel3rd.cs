/*
 * Drives the OTP entry panel by showing the formatted target phone in the message. When
 * SetHideBtnReSend is called, it hides the resend button and runs a 60-second countdown that
 * brings the button back at the end.
 */
using System.Collections;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPanel3rd : MonoBehaviour
{
    public TMP_Text content;
    public TMP_InputField inputOTP;
    public TMP_Text errorOTP;
    public TMP_Text timer;
    public TMP_Text timerPa;
    public Button resendOTP;

    /// <summary>
    ///  SetTime set time on text
    /// </summary>
    public void SetTime(float _time)
    {
        string m = "00:";
        // Seconds are shown unpadded: 59 gives "00:59s" and 5 gives "00:5s".
        m += _time % 60f;
        m += "s";

        timer.text = m;
    }

    /// <summary>
    ///  StartCountdown start count down
    /// </summary>
    public IEnumerator StartCountdown()
    {
        timer.text = "01:00s";
        timerPa.gameObject.SetActive(true);

        float timeGame = 60f;
        // Ticks once per second for sixty ticks; the last tick writes "00:0s" before timerPa is
        // hidden.
        while (timeGame > 0f) {
            yield return new WaitForSeconds(1);
            timeGame -= 1f;
            SetTime(timeGame);
        }

        timerPa.gameObject.SetActive(false);
        resendOTP.gameObject.SetActive(true);
    }

    public void SetHideBtnReSend()
    {
        resendOTP.gameObject.SetActive(false);
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input)
    {
        var convertedNumber = PhoneForm.PhoneNumberFormatter(input);
        content.text = $"{LeanLocalization.GetTranslationText("OTP_content")} " +
                       $"<b>{convertedNumber}</b>.";
    }
}
