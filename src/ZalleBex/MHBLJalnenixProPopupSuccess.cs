/*
 * Once enabled, closes itself after 3 s by starting the waiting indicator and loading the home
 * scene 0.5 s later; TrackingCTA records PopupSuccessRegis as the parent channel.
 */
using Firebase.Analytics;
using UnityEngine;
namespace ZalleBex
{
    public class MHBLJalnenixProPopupSuccess : MonoBehaviour
    {
        private void OnEnable()
        {
            Invoke(nameof(OnClose), 3f);
            TrackingCTAFooter();
        }

        private void TrackingCTAFooter()
        {
        }
        
        public void OnClose()
        {
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () => { Define.loadScene(Define.SCENE_HOME); }, 0.5f);
        }
        
        public void TrackingCTA()
        {
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupSuccessRegis;
        }
    }
}
