/*
 * Runs a two-step phone check for an active-code account update. The player enters a phone number
 * and receives an OTP. After the OTP is confirmed, the active code and voucher stored on the
 * account are sent with that phone, and the home scene loads. The PhoneValidateNewController base
 * supplies the steps, error labels and API wrappers, and this subclass keeps the validated number
 * in phoneNumbers for resend and confirmation.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxtaNix
{
    public class ActiveCodeUpdatePhone : PhoneValidateNewController
    {
        private OnboardingController mainController;

        [SerializeField] private TopController top;

        [SerializeField] private Sprite grayColor;
        [SerializeField] private Sprite greenColor;

        void Awake()
        {
            mainController = GetComponentInParent<OnboardingController>();
        }
        public void Start()
        {
            inputPhone.onValueChanged.AddListener(delegate { UpdateButtonSprite(); });
        }

        private void UpdateButtonSprite()
        {
            // Any non-empty text, even one character, turns the button green and enables it; the
            // full format check runs only on submit, in CheckLoginByPhoneNumbers.
            if (inputPhone.text.Length > 0)
            {
                sendPhoneBtn.image.sprite = greenColor;
                sendPhoneBtn.enabled = true;
            }
            else
            {
                sendPhoneBtn.image.sprite = grayColor;
                sendPhoneBtn.enabled = false;
            }
        }

        public void OnClickBack()
        {
            // HideOTPOnBack returns true when it has just closed an open OTP step, so Back then
            // only returns to the phone step; otherwise both inputs are cleared and the panel is
            // hidden.
            if (HideOTPOnBack())
            {
                top?.ResetTop();   
            }
            else
            {
                inputPhone.text = string.Empty;
                inputOTP.text = string.Empty;
                this.gameObject.SetActive(false);
            }
        }

        public void VerifyPhoneFromUserInput()
        {
            string phoneNumbers = GetPhoneNumbersInput();
            CheckLoginByPhoneNumbers(phoneNumbers);
        }
        private void CheckLoginByPhoneNumbers(string phone)
        {
            // Connectivity is checked before the format check. The waiting indicator is shown only
            // when both pass, and ReceivedOTP hides it again.
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (DEFINE.ValidateInputPhoneNumbers(phone))
                {
                    WaitingCycle.WaitingForResponse();
                    // Stored only after validation passes, so ResendOTP and the OTP check use the
                    // last number that passed.
                    phoneNumbers = phone;
                    GetOTP();
                }
                else
                {
                    ShowErrorPhoneInput(StringLibrary.INVALID_PHONE_INPUT);
                }
            }
            else
            {
                //Wait Notification Network Popup
                this.PostEvent(EventID.ONBOARDING_NETWORK_ERROR);
            }
        }
        private void GetOTP()
        {
            GetOTP(phoneNumbers, ReceivedOTP);
        }
        public void ResendOTP()
        {
            GetOTP(phoneNumbers, ReceivedOTP);
        }
        void ReceivedOTP(bool res, string res2)
        {
            // On failure the message goes to the OTP error label if the OTP step is already open,
            // as after a resend; otherwise it goes under the phone field.
            if (res)
            {
                ShowOTP(phoneNumbers);
                top?.SetFullStep();
            }
            else if (IsCurrentStepOTP())
            {
                ShowErrorOTPInput(res2);
            }
            else
            {
                ShowErrorPhoneInput(res2);
            }

            WaitingCycle.HideCycle();
        }

        public void OnVerifyOTP()
        {
            string otpCode = GetOTPInput();
            AuthenticatePhoneNumbers(otpCode);
        }
        
        private void AuthenticatePhoneNumbers(string otpCode)
        {
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (DEFINE.ValidateInputOTP(otpCode))
                {
                    CheckOTP(phoneNumbers, otpCode, OnValidPhoneNumbers);
                }
                else
                {
                    ShowErrorOTPInput(LeanLocalization.GetTranslationText("message/incorrectOTP"));
                }
            }
            else
            {
                //Wait Notification Network Popup
                this.PostEvent(EventID.ONBOARDING_NETWORK_ERROR);
            }
        }
        private void OnValidPhoneNumbers(bool res, string res2)
        {
            if (res)
            {
                ActiveCodeUpdateInfo();
            }
            else
            {
                ShowErrorOTPInput(res2);
                WaitingCycle.HideCycle();
            }
        }

        private string phoneNumbers = "";

        private void ActiveCodeUpdateInfo()
        {
            // Active code and voucher id come from the user info cached on APIRequest, so that
            // info must be loaded before this step.
            MainInfo info = APIRequest.instance.userInfo.info;
            StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, info.active_code, info.voucher_id, "", UpdateInfoDone));
        }

        void UpdateInfoDone(bool res, string res1)
        {
            // Loads home without reading either response value.
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }
    }
}
