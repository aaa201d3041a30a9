/*
 * The login chooser panel. On Start, the review flag from config hides the active-code button and
 * the title and swaps the trial label. The buttons open the account, phone and active-code
 * sub-panels by activating them. Back posts events to hide this panel and show the trial guide,
 * and registering a trial goes through OnboardingController.
 */
using TMPro;
using UnityEngine;

namespace IxtaNix
{
    public class OnboardingLogin : MonoBehaviour
    {
        OnboardingController mainController;
        [SerializeField] GameObject _panelMain;
        [SerializeField] GameObject _panelLoginByAccount;
        [SerializeField] GameObject _panelLoginByPhone;
        [SerializeField] GameObject _panelActiveCode;
        [SerializeField] GameObject activeCodeBtn;
        [SerializeField] GameObject titleMainLogin;

        [SerializeField] TMP_Text _txtLearnTrial;

        void Awake()
        {
            mainController = GetComponentInParent<OnboardingController>();
        }

        private void Start()
        {
            bool isReview = DataManager.Instance.ixtaNixConfig.isReview;
            DeactiveByReview(isReview);
        }

        void DeactiveByReview(bool isReviewTemp)
        {
            if (activeCodeBtn != null)
            {
                activeCodeBtn.SetActive(!isReviewTemp);
            }
            if (titleMainLogin != null)
            {
                titleMainLogin.SetActive(!isReviewTemp);
            }

            // Unity's bool conversion is false both for an unassigned and for a destroyed text
            // component.
            if (_txtLearnTrial)
            {
                // One of two fixed labels is chosen depending on review mode.
                _txtLearnTrial.text = isReviewTemp ? "Đăng ký học ngay" : "Đăng ký học thử";
            }
        }

        public void ShowHidePanel(bool isShow = false)
        {
            gameObject.SetActive(isShow);
        }

        public void OnClickBackToRegister()
        {
            //open panel register
            EventDispatcherExtension.PostEvent(this, EventID.ONBOARDING_SHOW_LOGIN, false);
            // Sent after the login-hide event, so the guide opens once this panel has been asked
            // to close.
            EventDispatcherExtension.PostEvent(this, EventID.ONBOARDING_GUILDING_TRIAL_LEARN, true);
        }

        public void OnClickLoginByAccount()
        {
            _panelLoginByAccount.SetActive(true);
        }
        public void OnClickByPhone()
        {
            _panelLoginByPhone.SetActive(true);
        }

        public void OnClickActiveCode()
        {
            _panelActiveCode.SetActive(true);
        }

        public void OnClickRegisterTrial()
        {
            // Does nothing when no OnboardingController is found among the parents.
            mainController?.ShowRegister();
        }
    }
}
