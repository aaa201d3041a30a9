/*
 * When enabled, sends the Form3 CTA tracking and schedules OnClose for three seconds later, which
 * loads the home scene after a further 0.5 s. TrackingCTA sets the channel parent to
 * PopupSuccessRegis and then sends the COD tracking call.
 */
using UnityEngine;

namespace MHBLNormalNew
{
    public class MHBLSuccessController : MonoBehaviour
    {
        private void OnEnable()
        {
            // Each time the object is enabled, another close is scheduled.
            Invoke(nameof(OnClose), 3.0f);
            TrackingCTAFooter();
        }

        private void TrackingCTAFooter()
        {
            MHBLClass.Tracking_Normal_MHBL2_CTA_Form3();
        }

        public void OnClose()
        {
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                Define.loadScene(Define.SCENE_HOME);
            }, 0.5f);
        }

        public void TrackingCTA()
        {
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupSuccessRegis;
            MHBLClass.Tracking_MHBL_Ver2_COD();
        }
    }
}
