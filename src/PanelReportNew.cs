/*
 * Report popup tagged PopupReportNew. On start it sets that tag as the registration source and
 * channel and logs a popup view. Register scales the popup to zero, shows the waiting indicator on
 * the active scene's canvas, and calls MoveMHBL half a second later.
 */
using UnityEngine;

public class PanelReportNew : MonoBehaviour
{
    private void Start()
    {
        Tracking();
    }

    void Tracking()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupReportNew);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupReportNew;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopupReportNew;
        NonVipInstall.Tracking_Popup_Normal_View();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    public void OnRegister()
    {
        transform.localScale = Vector3.zero;
        // Only the home and L1_NEW scenes get a waiting indicator and a channel value; any other
        // scene goes straight to the delayed call.
        if (Define.getNameScene().Equals(Define.SCENE_HOME))
        {
            WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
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
