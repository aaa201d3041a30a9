/*
 * Drives the trial-learning phone entry. After the player types a number, the server says whether
 * it must be verified. If not, the home scene loads at once; if so, an optional OTP flow saves the
 * phone on the account first. While enabled, a guide hint points at an empty, unfocused phone
 * field, and button changes are broadcast so the onboarding UI can toggle its go-learn guide.
 */
using UnityEngine;
using Lean.Localization;

namespace IxtaNix
{
    public class TrialPhoneInputValidateController : PhoneValidateNewController
    {
        private OnboardingController mainController;
        private string phoneNumbers = "";

        [SerializeField] private GameObject verifyPhonePanel;

        [SerializeField] private Sprite grayColor;
        [SerializeField] private Sprite greenColor;

        [SerializeField] private TopController top;
        [SerializeField] private GameObject _guidingInputPhone;

        private bool _isCheckFocus = false;

        void Awake()
        {
            mainController = GetComponentInParent<OnboardingController>();
            _isCheckFocus = false;
        }
        private void Start()
        {
            inputPhone.onValueChanged.AddListener(delegate { UpdateButtonSprite(); });
        }

        private void OnEnable() {
            // Both methods are found by name through Invoke. Focus is given after 0.15 s, and
            // Update stays idle until the hint checks are switched on at 0.5 s.
            Invoke("SetActiveInputPhone", 0.15f);
            Invoke("DelayCheckGuiding", 0.5f);
        }
        private void OnDisable() {
            _isCheckFocus = false;
            _guidingInputPhone.SetActive(false);
        }
        void DelayCheckGuiding() {
            _isCheckFocus = true;
        }

        void Update() {
            if (!_isCheckFocus) {
                return;
            }

            // Focus always hides the hint. Without focus, the hint is turned on only when the
            // field is empty, so text typed in alone does not hide it.
            if (inputPhone.isFocused) {
                _guidingInputPhone.SetActive(false);
            } else {
                if (inputPhone.text.Length == 0)
                {
                    _guidingInputPhone.SetActive(true);
                }
            }
        }

        private void UpdateButtonSprite()
        {
            // Ten characters is the threshold for enabling the button and showing the go-learn
            // guide: 9 digits keeps it gray. The real format check happens on click.
            if (inputPhone.text.Length >= 10)
            {
                sendPhoneBtn.image.sprite = greenColor;
                sendPhoneBtn.interactable = true;
                this.PostEvent(EventID.ONBOARDING_GUILDING_GO_LEARN, true);
            }
            else
            {
                sendPhoneBtn.image.sprite = grayColor;
                sendPhoneBtn.interactable = false;
                this.PostEvent(EventID.ONBOARDING_GUILDING_GO_LEARN, false);
            }
        }

        public void OnClickVaoHoc()
        {
            // This local shadows the field. The field is set only inside CheckPhoneNewUser, after
            // validation passes.
            string phoneNumbers = GetPhoneNumbersInput();
            CheckPhoneNewUser(phoneNumbers);
        }

        private void CheckPhoneNewUser(string phone)
        {
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (DEFINE.ValidateInputPhoneNumbers(phone))
                {
                    WaitingCycle.WaitingForResponse();
                    phoneNumbers = phone;
                    CheckValidPhoneNumbers();
                }
                else
                {
                    //Show Error Input Phone
                    ShowErrorPhoneInput(StringLibrary.INVALID_PHONE_INPUT);
                }
            }
            else
            {
                //Wait Notification Network Popup
                this.PostEvent(EventID.ONBOARDING_NETWORK_ERROR);
            }
        }

        private void CheckValidPhoneNumbers()
        {
            StartCoroutine(APIRequest.instance.ApiCheckPhoneV2(phoneNumbers, ReceivedResultCheckPhoneV2));    
        }

        void ReceivedResultCheckPhoneV2(bool res, string res1, int res2, string res3) 
        {
            if (res)
            {
                this.PostEvent(EventID.ONBOARDING_GUILDING_GO_LEARN, false);
                // res2 is the server's verify flag: 1 opens the verify prompt panel. Any other
                // value marks the intro voice to play and loads home with no OTP. The go-learn
                // guide is hidden in both cases.
                if (res2 == 1)
                {
                    //Yes OTP Verify
                    ShowVerifyPhonePanel(true);
                    WaitingCycle.HideCycle();
                }
                else
                {
                    //No OTP Verify
                    DataManager.Instance.ixtaNixConfig.isPlayVoiceIntro = true;
                    DEFINE.LoadScene(DEFINE.SCENE_HOME);
                }
            } 
            else 
            {
                // On failure, res1 is the server message shown under the phone field.
                ShowErrorPhoneInput(res1);
            }
            WaitingCycle.HideCycle();
        }

        public void ShowVerifyPhonePanel(bool isShow = false) 
        {
            verifyPhonePanel.SetActive(isShow);
        }

        public void OnClickCancel()
        {
            // Restores the go-learn guide that was hidden when the server answered.
            this.PostEvent(EventID.ONBOARDING_GUILDING_GO_LEARN, true);
            ShowVerifyPhonePanel(false);
        }

        public void OnClickVerifyPhone()
        {
            // The prompt closes at once. ReceivedOTP then opens the OTP step, or shows an error
            // under the phone field because the OTP step is not open yet.
            GetOTP(phoneNumbers, ReceivedOTP); 
            ShowVerifyPhonePanel(false);
        }
        
        public void ResendOTP()
        {
            GetOTP(phoneNumbers, ReceivedOTP);
        }

        void ReceivedOTP(bool res, string res2)
        {
            if (res)
            {
                // OTP step
                ShowOTP(phoneNumbers);
                // With no TopController assigned, the null-conditional skips the progress update.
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
                    // A passing OTP check continues in UpdateUserPhoneNumbers, which saves the
                    // phone on the account with flag 1; AuthenticateDone then loads home.
                    CheckOTP(phoneNumbers, otpCode, UpdateUserPhoneNumbers);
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
        
        void UpdateUserPhoneNumbers(bool res, string res2)
        {
            if (res)
            {
                StartCoroutine(APIRequest.instance.ApiUpdateUserPhone(phoneNumbers, 1, AuthenticateDone));
            }
            else
            {
                ShowErrorOTPInput(res2);
                WaitingCycle.HideCycle();
            }
        }
        
        void AuthenticateDone(bool res, string res1, int res2)
        {
            // Loads home without reading the update result.
            DataManager.Instance.ixtaNixConfig.isPlayVoiceIntro = true;
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }

        public void ClearInput()
        {
            // Clears both fields but leaves step visibility and error labels unchanged.
            ClearPhoneInput();
            ClearOTPInput();
        }

        public void OnClickPolicy() 
        {
            Define.ClickPolicy();
        }
    }
}
