/*
 * Keep-user offer popup. On enable it saves the current source, switches it to KeepUser and logs a
 * view. Continuing logs a click, marks KeepUser as the channel in three other systems and hands
 * off to the parent panel, which OnRegister must supply before ContinueProcess runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Benefit
{
    public class BenefitKeepUserPopupCtrl : MonoBehaviour
    {
        private BenefitRegisterPanelCtrl mParentPanle;

        [SerializeField] Transform canvasLoading;
        void OnEnable()
        {
            TrackingView();
        }

        void TrackingView()
        {
            // The saved source is what TrackingBenifit_Register restores later.
            BenefitClass.sourceBackup = BenefitClass.source;
            BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.KeepUser;
            BenefitClass.TrackingBenifit_View();
        }
        public void OnRegister(BenefitRegisterPanelCtrl parrent)
        {
            this.mParentPanle = parrent;
        }

        public void OnClose()
        {
            this.gameObject.SetActive(false);
        }

        public void ContinueProcess()
        {
            BenefitClass.TrackingBenifit_Click();

            NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.KeepUser;
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.KeepUser;
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.KeepUser);

            // Asks the registered panel to scroll to its bottom with "RemindPopup", then hides
            // this popup.
            this.mParentPanle.OnScrollToBottom("RemindPopup");
            this.gameObject.SetActive(false);

        }
    }
}
