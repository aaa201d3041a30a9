/*
 * The registration panel around TrialPhoneInputValidateController. Every show or hide clears the
 * phone input. Back returns from the OTP step to phone entry when that step is open; otherwise it
 * closes registration and reopens the trial guide through dispatcher events.
 */
using UnityEngine;


namespace IxtaNix
{
    public class OnboardingRegister : MonoBehaviour
    {
        [SerializeField] TopController top;
        [SerializeField] TrialPhoneInputValidateController phoneInput;


        public void ShowHidePanel(bool isShow = false)
        {
            gameObject.SetActive(isShow);
            // The input is cleared on show as well as on hide, so reopening always starts empty.
            // phoneInput must be assigned.
            phoneInput.ClearInput();
        }

        public void OnClickBack()
        {
            if (phoneInput.HideOTPOnBack())
            {
                //open panel register -> phone input
                this.PostEvent(EventID.ONBOARDING_GUILDING_GO_LEARN, true);

                // The step indicator is reset only when going back from the OTP step.
                if (top != null)
                {
                    top.ResetTop();
                }
                return;
            }
            //close panel register
            this.PostEvent(EventID.ONBOARDING_SHOW_REGISTER, false);
            //open panel guilding
            this.PostEvent(EventID.ONBOARDING_GUILDING_TRIAL_LEARN, true);
        }
    }
}
