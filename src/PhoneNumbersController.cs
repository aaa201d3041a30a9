/*
 * Backs the phone-number login with OTP: it prefills the phone from stored user data and shows the
 * formatted number in the OTP message. After the resend confirmation it runs a 60-second countdown
 * that reveals the show button at the end; cancel just closes the confirmation panel.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PhoneNumbersController : MonoBehaviour
{
    public GameObject panel_1;
    public GameObject panel_2;
    public GameObject panelConfirmResend;

    public Button back;
    public Button back_2;
    public Button send;
    public Button show;
    public TMP_InputField inputPhone;
    public TMP_InputField otp;
    public TMP_Text errrorPhone;
    public TMP_Text errorOTP;
    public TMP_Text timer;
    public TMP_Text timerPa;
    public TMP_Text toPhoneNumbers;

    public void Start() {
        // Reads the singleton's user data at Start, so that data must be loaded before this object
        // starts.
        inputPhone.text = APIRequest.instance.userData.phone;
    }

    public void SetTime(float _time) {
        string m = "00:";
        // Seconds only, unpadded: 30 left shows "00:30s" and 3 shows "00:3s".
        m += _time % 60f;
        m += "s";

        timer.text = m;
    }

    public IEnumerator StartCountdown() {

        timer.text = "01:00s";
        timerPa.gameObject.SetActive(true);

        float timeGame = 60f;
        while (timeGame > 0f) {
            yield return new WaitForSeconds(1);
            timeGame -= 1f;
            SetTime(timeGame);
        }

        timerPa.gameObject.SetActive(false);
        show.gameObject.SetActive(true);
    }

    public void ShowPanelResend()
    {
        panelConfirmResend.gameObject.SetActive(true);
    }

    public void SetHidePanelReSend()
    {
        // Hides the confirmation and the show button first, so only the end of the countdown
        // brings the button back.
        panelConfirmResend.gameObject.SetActive(false);
        show.gameObject.SetActive(false);
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input) {
        
        var convertedNumber = PhoneForm.PhoneNumberFormatter(input);
        toPhoneNumbers.text = $"{LeanLocalization.GetTranslationText("OTP_content")} " +
                              $"<b>{convertedNumber}</b>.";
    }

    public void CancelResend()
    {
        panelConfirmResend.gameObject.SetActive(false);
    }

    public void MakePhoneCall()
    {
        Define.PhoneCall();
    }
}
