/*
 * Phone-number and OTP login, built on PhoneValidateNewController, which supplies the input
 * fields, the send button and the OTP request and check calls. Next validates the number, stores
 * it in phoneNumbers and requests an OTP. Success switches to the OTP step and fills the step
 * indicator. Verify checks the OTP format, confirms it with the server, then logs in by phone and
 * loads home. Resend and verify use the stored number, not the current text in the field.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

namespace IxtaNix
{
    public class OnboardingForgotStepPhone : PhoneValidateNewController
    {
        OnboardingController mainController;


        [SerializeField] TopController top;

        private string phoneNumbers = "";
        [SerializeField] Sprite grayColor;
        [SerializeField] Sprite greenColor;

        void Awake()
        {
            mainController = GetComponentInParent<OnboardingController>();
        }

        public void Start()
        {
            // The button state refreshes on every edit. Until the first edit, the button keeps
            // whatever state it was set to in the inspector.
            inputPhone.onValueChanged.AddListener((string a) =>
            {
                UpdateButtonSprite();
            });
        }
        private void UpdateButtonSprite()
        {
            // Any non-empty text enables the button; the number format is checked only when Next
            // is pressed.
            if (inputPhone.text.Length > 0)
            {
                sendPhoneBtn.image.sprite = greenColor;
                sendPhoneBtn.interactable = true;
            }
            else
            {
                sendPhoneBtn.image.sprite = grayColor;
                sendPhoneBtn.interactable = false;
            }
        }

        public void MakePhoneCall()
        {
            DEFINE.PhoneCall();
        }

        public void OnClickBack()
        {
            // When the OTP step was open, it steps back to phone entry and the panel stays.
            // Otherwise both fields are cleared and the panel closes.
            if (HideOTPOnBack())
            {
                if (top!= null)
                {
                    top.ResetTop();
                }
                return;
            }
            inputPhone.text = string.Empty;
            inputOTP.text = string.Empty;

            gameObject.SetActive(false);
        }

        public void OnClickNext()
        {
            string phone = GetPhoneNumbersInput();
            CheckLoginByPhoneNumbers(phone);
        }


        void CheckLoginByPhoneNumbers(string phone)
        {
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (DEFINE.ValidateInputPhoneNumbers(phone))
                {
                    WaitingCycle.WaitingForResponse(null);
                    // The number is stored only after it passes validation, so a rejected entry
                    // never replaces it.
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
                this.PostEvent(EventID.ONBOARDING_NETWORK_ERROR);
            }
        }

        void GetOTP()
        {
            GetOTP(phoneNumbers, ReceivedOTP);
        }

        public void ResendOTP()
        {
            GetOTP(phoneNumbers, ReceivedOTP);
        }


        void ReceivedOTP(bool res, string res2)
        {
            if (res)
            {
                ShowOTP(phoneNumbers);
                if (top!=null)
                {
                    top.SetFullStep();

                }
            }
            else
            {
                // The error is shown on whichever step is visible: the OTP field on a resend, the
                // phone field on the first request.
                if (IsCurrentStepOTP())
                {
                    ShowErrorOTPInput(res2);
                }
                else
                {
                    ShowErrorPhoneInput(res2);
                }
            }
            // The indicator is hidden after both success and failure.
            WaitingCycle.HideCycle();
        }

        public void OnVerifyOTP()
        {
            string otpCode = GetOTPInput();
            AuthenticatePhoneNumbers(otpCode);
        }

        ///API managment


        void AuthenticatePhoneNumbers(string otpCode)
        {
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (DEFINE.ValidateInputOTP(otpCode))
                {
                    CheckOTP(phoneNumbers, otpCode, OnValidPhoneNumbers);
                }
                else
                {
                    // A badly formed OTP fails locally with the localized incorrect-OTP message,
                    // and no request is made.
                    ShowErrorOTPInput(LeanLocalization.GetTranslationText("message/incorrectOTP"));
                }

            }
            else
            {
                this.PostEvent(EventID.ONBOARDING_NETWORK_ERROR);
            }
        }
        void OnValidPhoneNumbers(bool res, string res2)
        {
            if (res)
            {
                // Only a server-confirmed OTP reaches the phone login; its result goes to
                // AuthenticateDone.
                StartCoroutine(APIRequest.instance.ApiLoginByPhoneNumbers(phoneNumbers, AuthenticateDone));
                return;
            }
            ShowErrorOTPInput(res2);
            WaitingCycle.HideCycle();
        }

        void AuthenticateDone(bool res, string res1)
        {
            // Home loads only when phone login succeeds; otherwise the error shows on the OTP input.
            if (res)
            {
                DEFINE.LoadScene(DEFINE.SCENE_HOME);
                return;
            }
            ShowErrorOTPInput(res1);
            WaitingCycle.HideCycle();
        }
    }
}
