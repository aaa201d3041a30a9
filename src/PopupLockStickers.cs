/*
 * Marketing popup shown for a locked sticker. On start it sets the view tracking state, raises a
 * DataManager flag and loads its content by key into the inherited image, close button and audio
 * fields. Closing clears that flag, records close tracking, stops the sticker panel's lock
 * coroutine and destroys the popup. The unlock button hides the popup and, after half a second,
 * either moves to MHBL or opens the parent gate under Canvas2.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PopupLockStickers : AdjustMKTPopup.MarketingPopup
{

    void Start()
    {
        InitData();
    }

    void InitData()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopUpLockSticker;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopUpLockSticker_View;
        NonVipInstall.Tracking_Popup_Normal_View();

        // Stays true while the popup is open; OnClickBtnClose sets it back to false.
        DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull = true;
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_LockSticker(true);

        // Forget starts the load without awaiting it, so InitData returns before the content
        // arrives.
        FetchDataPopup("PopUpUnLockSticker", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }

    public void OnClickBtnClose()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.PopUpLockSticker_X;
        NonVipInstall.Tracking_Popup_Normal_Close();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_LockSticker(false);
        DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull = false;
        PanelSticker.instance.StopCorotineShowLock();
        Destroy(this.gameObject);
    }
    public void OpenStickerParentGate()
    {
        // Scaling to zero hides the popup at once, while the delayed callback decides which path
        // to take.
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(PanelSticker.instance.Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            if (NonVipInstall.isNone() && !Define.isUserVip())
            {
                UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpLockSticker);
                DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.STICKER;
                DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopUpLockSticker;
                DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
                MHBLClass.MoveMHBL();
            }
            else
            {
                WaitingCycle.HideCycle();
                UsingFirebaseAnalytic.instance.SendTrackingEvent("click_lock_sticker");
                GameObject stickerParentGate = Instantiate(PanelSticker.instance.stickerParentGate, PanelSticker.instance.Canvas2.transform);
                Destroy(this.gameObject);
            }
        }, 0.5f);
    }
}
