/*
 * Provides the shared two-step UI for phone verification: a phone entry step, and an OTP step with
 * its prompt, error labels and a 60-second resend countdown. Subclasses read trimmed input through
 * the getters and call GetOTP and CheckOTP to start APIRequest coroutines on this component. Their
 * callbacks switch steps with ShowOTP, HideOTPStep or HideOTPOnBack, or show server messages
 * through the error setters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Lean.Localization;
using UnityEngine.UI;

namespace IxtaNix
{
    public class PhoneValidateNewController : MonoBehaviour
    {
        [SerializeField] private GameObject inputPhoneStep;
        [SerializeField] private GameObject inputOTPStep;
       
        public TMP_InputField inputPhone;
        [SerializeField] private TMP_Text errorPhone;

        [SerializeField] protected Button sendPhoneBtn;

        [SerializeField] private TMP_Text toPhoneNumbers;
        [SerializeField] protected TMP_InputField inputOTP;
        [SerializeField] private TMP_Text errorOTP;

        [SerializeField] TMP_Text timerPa;
        [SerializeField] TMP_Text timer;
        [SerializeField] Button reSend;

        Coroutine countdownTime;

        public void SetActiveInputPhone()
        {
            // Select input phone
            inputPhone.Select();
            inputPhone.ActivateInputField();            
        }       

        public void SetTextToPhoneNumbers(string input)
        {
            string phoneConvert = PhoneForm.PhoneNumberFormatter(ActiveOldCodePanel.ReplaceNumberToSpecialCharacter(input));
            // Three digits before the last three are hidden, then the number is formatted and
            // shown in bold.
            toPhoneNumbers.text = string.Format("{0} <b>{1}</b>.", "Nhập mã xác thực gồm  4 chữ số đã được gửi đến\n số điện thoại", phoneConvert);
        }
        
        public void SetTime(float _time)
        {
            // Shows the remaining seconds modulo 60 in default float formatting, so 59 becomes
            // 00:59s.
            string timegGet = "00:" + (_time % 60f).ToString() + "s";
            timer.text = timegGet;
        }

        private IEnumerator StartCountdown()
        {
            //Reset Text Timer
            timer.text = "01:00s";
            reSend.gameObject.SetActive(false);
            timerPa.gameObject.SetActive(true);

            // Counts down through 60 one-second waits and writes the new value after each one, so
            // 01:00s is followed by 00:59s. The resend button reappears only after the last tick.
            float timeGame = 60;
            while (timeGame > 0)
            {
                yield return new WaitForSeconds(1f);
                timeGame--;
                SetTime(timeGame);
            }
            timerPa.gameObject.SetActive(false);
            reSend.gameObject.SetActive(true);
        }

        public void SetHideBtnReSend()
        {
            // The handle is kept so HideOTPOnBack can stop the countdown. Unity starts coroutines
            // only while this GameObject is active.
            countdownTime = StartCoroutine(StartCountdown());
        }

        public string GetPhoneNumbersInput()
        {
            return inputPhone.text.Trim();
        }

        public string GetOTPInput()
        {
            return inputOTP.text.Trim();
        }
        
        public void ShowErrorPhoneInput(string textValue = "")
        {
            // Null or empty text hides the label, so calling with no argument clears the error.
            if (string.IsNullOrEmpty(textValue))
                errorPhone.gameObject.SetActive(false);
            else
            {
                errorPhone.text = textValue;
                errorPhone.gameObject.SetActive(true);
            }
        }

        public void ShowErrorOTPInput(string textValue = "")
        {
            if (string.IsNullOrEmpty(textValue))
                errorOTP.gameObject.SetActive(false);
            else
            {
                errorOTP.text = textValue;
                errorOTP.gameObject.SetActive(true);
            }
        }

        // Step input OTP
        public void ShowOTP(string toPhone)
        {
            inputOTPStep.SetActive(true);
            // Clears any earlier code and the old OTP error before the prompt is rewritten for the
            // given number.
            inputOTP.text = null;
            ShowErrorOTPInput("");
            SetTextToPhoneNumbers(toPhone);
        }

        protected void HideOTPStep()
        {
            inputOTPStep.SetActive(false);
            ClearOTPInput();
        }

        protected void ClearPhoneInput()
        {
            inputPhone.text = string.Empty;
        }
        protected void ClearOTPInput()
        {
            inputOTP.text = string.Empty;
        }

        // Back button
        public bool HideOTPOnBack()
        {   //IF OTP Step is active, don't disable Panel
            // activeInHierarchy is false when any parent is inactive, so this branch runs only
            // while the OTP step is actually shown. The OTP field text is left as it is.
            if (this.inputOTPStep.activeInHierarchy)
            {
                if (countdownTime != null)
                {
                    StopCoroutine(countdownTime);
                }
                timerPa.gameObject.SetActive(false);
                reSend.gameObject.SetActive(true);

                //Disable OTP step + Show Phone Step
                this.inputOTPStep.SetActive(false);
                return true;
            }
            // false to disable the panel
            return false;
        }

        public bool IsCurrentStepOTP()
        {
            return inputOTPStep.activeInHierarchy;
        }

        protected void GetOTP(string phoneNumbers, System.Action<bool, string> callback)
        {
            // The request runs as a coroutine on this component, so Unity stops it if this
            // GameObject is deactivated before the callback fires.
            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, callback));
        }
        
        protected void CheckOTP(string phoneNumbers, string otpCode, System.Action<bool, string> callback)
        {
            StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otpCode, callback));
        }
    }
}
