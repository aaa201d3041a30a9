/*
 * Drives the used-code OTP panel by showing the target phone in the message, optionally masked. It
 * also runs a 60-second countdown that keeps the resend button hidden until it ends.
 */
using System.Collections;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelUsedCode_GetOTP : MonoBehaviour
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
    public void SetTime(float _time) {
        string m = "00:";
        // No zero padding: 7 seconds left displays "00:7s".
        m += _time % 60f;
        m += "s";

        timer.text = m;
    }

    /// <summary>
    ///  StartCountdown start count down
    /// </summary>
    public IEnumerator StartCountdown() {

        timer.text = "01:00s";
        timerPa.gameObject.SetActive(true);

        float timeGame = 60f;
        // Sixty one-second waits; the final SetTime writes "00:0s" before timerPa is hidden and
        // resend reappears.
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

    public void SetTextToPhoneNumbers(string input) {
        
        var convertedNumber = PhoneForm.PhoneNumberFormatter(input);
        content.text = $"{LeanLocalization.GetTranslationText("OTP_content")} " +
                              $"<b>{convertedNumber}</b>.";
    }
    
    public void ReplaceNumberToSpecialCharacter(string origin)
    {
         var charArray = origin.ToCharArray();
        // Stars the fourth to sixth characters from the end, so "ABCDEFGHIJ" becomes "ABCD***HIJ",
        // then passes the masked string to the formatter. The input needs at least six characters.
        for (int i = charArray.Length - 4; i > charArray.Length - 7; i--)
        {
            charArray[i] = '*';
        }
        
        SetTextToPhoneNumbers(new string(charArray));
    }
}
