/*
 * Popup offering a VIP unlock from live class. On Start it records the popup type, logs the view
 * and fetches its images and audio. Unlocking hides the popup, shows a waiting spinner, records
 * the source in shared state and moves to the purchase screen half a second later. Closing resets
 * the popup type, logs the close and destroys the popup.
 */
using AdjustMKTPopup;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;

public class PopupLiveClassUnlockVIP : MarketingPopup
{
    private LiveClassController liveClassController;
    void Start()
    {
        InitData();
    }

    private void InitData()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.LiveClass;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.LiveClass_View;
        NonVipInstall.Tracking_Popup_Normal_View();

        liveClassController = GetComponentInParent<LiveClassController>();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_LiveClass(true);

        // Not awaited, so InitData returns before the fetch finishes.
        FetchDataPopup("Liveclass", imgBackground, imgClose, audioSource, this.transform.parent).Forget();
    }

    //khi click vào nút mở khóa
    public void UnlockLiveClassNow()
    {
        // Hidden by scaling to zero instead of being destroyed, so this object, which is passed to
        // the delayed call below, stays alive.
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(FindObjectOfType<LiveClassController>().canvas2.transform);
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.LiveClass);
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.LiveClass;
        UsingFirebaseAnalytic.instance.ClickPopupUnlockVIPFromLiveclass();

        TaskUtil.Delay(this, () =>
        {
            MHBLClass.MoveMHBL();
        }, 0.5f);

    }
    public void ClosePopup()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.LiveClass_X;
        NonVipInstall.Tracking_Popup_Normal_Close();

        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_LiveClass(false);
        Destroy(gameObject);
    }

}
