/*
 * Coordinates the onboarding screen. At start it sets the window to a 9:16 shape and shows the
 * main panel after a short delay. It wires global events so other controllers can open or close
 * the main, register and login panels, toggle two guide hints, or raise a network-error popup. A
 * review flag in the config swaps the title, image and trial button label between two variants and
 * suppresses both guide hints.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.Video;
using TMPro;

namespace IxtaNix
{
    public class OnboardingUIController : MonoBehaviour
    {
#region Variables
        [SerializeField] public OnboardingMain _panelMain;
        [SerializeField] public OnboardingRegister _panelRegister;
        [SerializeField] public OnboardingLogin _panelLogin;

        [SerializeField] TMP_Text _txtLearnTrial;

        [SerializeField] GameObject _titleNormal;
        [SerializeField] GameObject _titleReview;
        [SerializeField] GameObject _imgNormal;
        [SerializeField] GameObject _imgReview;

        [SerializeField] GameObject _guidingLearnTrial;
        [SerializeField] GameObject _guidingGoLearn;
#endregion
#region Private_Methods
        void Start()
        {
            InitData();
        }
        void InitData()
        {
            // Width is height × 9/16 in integer arithmetic: a 1920 px display gives 17280 / 16 =
            // 1080 px. The final false requests a windowed screen rather than fullscreen.
            Screen.SetResolution(Display.main.systemHeight * 9/16, Display.main.systemHeight, false);
            _panelMain.gameObject.SetActive(false);

            // Invoke finds ActivePanelMain by its string name, so the method name must keep
            // matching; the panel was hidden just above and appears 0.25 s later.
            Invoke("ActivePanelMain", 0.25f);

            // Every payload here is cast to bool, so these events must be posted with a bool
            // argument. The network-error listener ignores its payload, so it can be posted
            // without one.
            this.RegisterListener(EventID.ONBOARDING_SHOW_MAIN, (param) => OnShowMain((bool)param));
            this.RegisterListener(EventID.ONBOARDING_SHOW_REGISTER, (param) => OnShowRegister((bool)param));
            this.RegisterListener(EventID.ONBOARDING_SHOW_LOGIN, (param) => OnShowLogin((bool)param));
            this.RegisterListener(EventID.ONBOARDING_NETWORK_ERROR, (param) => PopupNetworkingWarning());
            this.RegisterListener(EventID.ONBOARDING_GUILDING_TRIAL_LEARN, (param) => OnShowGuildingTrialLearn((bool)param));
            this.RegisterListener(EventID.ONBOARDING_GUILDING_GO_LEARN, (param) => OnShowGuidingGoLearn((bool)param));

            // Review mode shows the review title and image, uses a different trial label, and
            // makes both guide-hint handlers return early.
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                _txtLearnTrial.text = "Học ngay";

                _titleNormal.SetActive(false);
                _titleReview.SetActive(true);

                _imgNormal.SetActive(false);
                _imgReview.SetActive(true);
            }
            else
            {
                _txtLearnTrial.text = "Học thử miễn phí";

                _titleNormal.SetActive(true);
                _titleReview.SetActive(false);

                _imgNormal.SetActive(true);
                _imgReview.SetActive(false);
            }
        }
        void ActivePanelMain()
        {
            OnShowMain(true);
        }
        void OnShowMain(bool _isShow)
        {
            if (_panelMain) {
                _panelMain.ShowHidePanel(_isShow);
                // The trial-learning guide hint follows the main panel's visibility.
                if (_isShow) {
                    OnShowGuildingTrialLearn(true);
                } else {
                    OnShowGuildingTrialLearn(false);
                }
            }
        }
        void OnShowRegister(bool _isShow)
        {
            if (_panelRegister) {
                _panelRegister.ShowHidePanel(_isShow);
            }
        }
        void OnShowLogin(bool _isShow)
        {
            if (_panelLogin) {
                _panelLogin.ShowHidePanel(_isShow);
            }
        }
        void OnShowGuildingTrialLearn(bool _isShow)
        {
            // Returning early in review mode means the hint is never shown there, even when the
            // event is posted.
            if (DataManager.Instance.ixtaNixConfig.isReview) {
                return;
            }
            if (_guidingLearnTrial) {
                _guidingLearnTrial.SetActive(_isShow);
            }
        }
        void OnShowGuidingGoLearn(bool _isShow)
        {
            if (DataManager.Instance.ixtaNixConfig.isReview) {
                return;
            }
            if (_guidingGoLearn) {
                _guidingGoLearn.SetActive(_isShow);
            }
        }
        private void PopupNetworkingWarning()
        {
            // OK-only dialog with a localized title, message and close label; the close action is
            // an empty lambda, so closing only dismisses the dialog.
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/unknownNetworkError"),LeanLocalization.GetTranslationText("common/close"),"", "",
                PopupManager.DialogType.OkDialog,null,
                () =>{},null);
        }
#endregion
    }
}
