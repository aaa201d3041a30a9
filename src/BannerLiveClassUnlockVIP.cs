/*
 * Shows the live-class marketing popup to non-VIP users. On Start it records the popup type in
 * NonVipInstall's static fields, sends the view tracking events, and loads the popup's assets
 * under the "LiveclassFull" key. CloseBanner and RegisterNow are the two exits. Closing resets the
 * type to None and destroys the popup. Registering hides it, stores the register and work channels
 * on DataManager, and moves to the MHBL screen half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using AdjustMKTPopup;

public class BannerLiveClassUnlockVIP : MarketingPopup
{
    private void Start ()
    {
        InitData ();
    }

    private void InitData ()
    {
        // Both type fields must be set before Tracking_Popup_Normal_View, because that call takes
        // no arguments and reads the popup identity from NonVipInstall's shared state.
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.LiveclassFull;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.LiveclassFull_View;
        NonVipInstall.Tracking_Popup_Normal_View ();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_LiveClassFull (true);

        // Forget starts the fetch without awaiting it, so InitData returns before the assets
        // finish loading.
        FetchDataPopup ("LiveclassFull", imgBackground, imgClose, audioSource, transform.parent).Forget ();
    }

    public void CloseBanner ()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        // This is set before Tracking_Popup_Normal_Close so that the close event reports the
        // live-class close type.
        NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.LiveclassFull_X;
        NonVipInstall.Tracking_Popup_Normal_Close ();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_LiveClassFull (false);
        Destroy (gameObject);
    }

    public void RegisterNow ()
    {
        // Scaling to zero hides the popup without destroying it, so this component stays alive to
        // run the delayed move below.
        transform.localScale = Vector3.zero;
        // A LiveClassController must exist in the scene, because its canvas2 transform is read
        // directly from the FindObjectOfType result.
        WaitingCycle.WaitingForResponse (FindObjectOfType<LiveClassController> ().canvas2.transform);
        // Event Firebase
        UsingFirebaseAnalytic.instance.ClickBannerUnlockVIPFromLiveclass ();
        // Cập nhật channel register
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.LiveClassFull;
        // Cập nhật channel work
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS;
        // Firebase
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult (REGISTER_RESULT_SOURCE.LiveClassFull);
        // Qua Màn Hình Bé bắt đầu học
        TaskUtil.Delay (this, () =>
        {
            MHBLClass.MoveMHBL ();
        }, 0.5f);
    }
}
