/*
 * Report popup. On start it records the iSpeak report as the registration source and channel and
 * logs a popup view. Register hides it by scaling it to zero, shows the waiting indicator on the
 * current scene's canvas, and calls MoveMHBL half a second later.
 */
using UnityEngine;

//this class using for Progress a reports.
public class PanelReportISpeak : MonoBehaviour
{
    private void Start()
    {
        Tracking();
    }

    void Tracking()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupReportIspeak);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupReportIspeak;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopupReportIspeak;
        NonVipInstall.Tracking_Popup_Normal_View();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    public void OnRegister()
    {
        transform.localScale = Vector3.zero;
        if (Define.getNameScene().Equals(Define.SCENE_HOME))
        {
            WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
            // From home the source channel is NONE, and from L1_NEW it is L1_NEW. Other scenes set
            // neither and show no waiting indicator.
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }
        else if (Define.getNameScene().Equals(Define.SCENE_L1_NEW))
        {
            WaitingCycle.WaitingForResponse(L1NewController.instance.GetCanvasPopup());
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.L1_NEW;
        }
        TaskUtil.Delay(this, () =>
        {

            MHBLClass.MoveMHBL();
        }, .5f);
    }
}
