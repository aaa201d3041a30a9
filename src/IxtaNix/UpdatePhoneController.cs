/*
 * Lets the player change or confirm the account phone through the shared phone and OTP steps. The
 * phone is then saved with a user-info update, and the account home scene reloads after a delay. A
 * flag set by GetOTPDirectly before StartPanel skips the phone step and requests an OTP for the
 * phone already in the cached user info. OnClickBack clears that flag, so it must be set again
 * before each opening.
 */
using Lean.Localization;
using UnityEngine;

namespace IxtaNix
{
    public class UpdatePhoneController : PhoneValidateNewController
    {
        private bool isGetOTPDirectly;
        public void GetOTPDirectly(bool value = false)
        {
            isGetOTPDirectly = value;
        }
        
        public void StartPanel()
        {
            // Activated first because GetOTP starts its coroutine on this object, which Unity
            // allows only while the GameObject is active.
            this.gameObject.SetActive(true);
            
            //Check whether flag = true else clear Input Phone, hide OTP Step
            if (isGetOTPDirectly)
            {
                // The null-conditional chain yields null when user info or its info block is
                // missing; an OTP is requested only if CheckPhone's validation passes.
                string currentPhone = APIRequest.instance.userInfo?.info?.phone;
                CheckPhone(currentPhone);
            }
            else
            {
                HideOTPStep();
            }
        }
        
        public void OnClickBack()
        {
            // Empty data in Input OTP
            if(isGetOTPDirectly)
            {
                HideOTPOnBack();
            
                inputPhone.text = string.Empty;
                inputOTP.text = string.Empty;
                this.gameObject.SetActive(false);
            }
            else
            {
                if (!HideOTPOnBack())
                {
                    inputPhone.text = string.Empty;
                    inputOTP.text = string.Empty;
                    this.gameObject.SetActive(false);
                }
            }

            isGetOTPDirectly = false;
        }
        public void OnClickVerify()
        {
            // 1. Validate input and get otp code
            string phoneNumbers = GetPhoneNumbersInput();  
            CheckPhone(phoneNumbers);
        }

        private void CheckPhone(string currentPhone)
        {
            // An invalid number sends no request and shows no error; only a valid one is stored
            // for resend and the OTP check.
            if (DEFINE.ValidateInputPhoneNumbers(currentPhone))
            {
                phoneNumbers = currentPhone;
                GetOTP(phoneNumbers, ReceivedOTP);
            }
        }
        // End first step

        // Verify OTP
        public void ResendOTP()
        {
            GetOTP(phoneNumbers, ReceivedOTP);
        }

        private void ReceivedOTP(bool res, string res2)
        {
            if (res)
            {
                // OTP step
                ShowOTP(phoneNumbers);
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
                // Sends flag 1 with only the phone filled in; the remaining fields are passed as
                // null.
                StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(1, MesOnUpdatePhoneNumbers, phoneNumbers, null, null, null, null,  null));
            }
            else
            {
                ShowErrorOTPInput(res2);
                WaitingCycle.HideCycle();
            }
        }

        private void MesOnUpdatePhoneNumbers(bool res, string res1)
        {
            if (res)
            {
                LoadCurrentScene();
            }
            else
            {
                // A failure with an empty message leaves the screen unchanged.
                if (!string.IsNullOrEmpty(res1))
                {
                    ShowErrorOTPInput(res1);
                }
            }
        }

        private void LoadCurrentScene()
        {
            // Shows the waiting indicator, then TaskUtil.Delay on this component loads the account
            // home scene after DEFINE.TIME_LOADING.
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () => 
            {
                DEFINE.LoadScene(DEFINE.SCENE_HOME_ACCOUNT);
            }, DEFINE.TIME_LOADING);
        }

        private string phoneNumbers = "";
    }
}
