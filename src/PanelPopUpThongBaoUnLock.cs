/*
 * Unlock popup built on MarketingPopup. Start sets NonVipInstall's popup type and view, sends view
 * tracking and Firebase events, and for non-VIP users calls FetchDataPopup with key "PopUpUnlock"
 * and the base class's background, close image and audio source. OpenLimitPopup shows popUp1 with
 * a lock sound for VIP users and popUp3 with the default clip for everyone else.
 * ShowPopupDisconnectNetwork reuses popUp1 with localized text and an exit button. The close and
 * learn handlers record their action before destroying the popup.
 */
using System;
using AdjustMKTPopup;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PanelPopUpThongBaoUnLock : MarketingPopup
{
    public GameObject popUp1, popUp3;
    public Text textPopUp1;
    public Sprite spriteNonVipParent, spriteNonVipChildren;

    // CLIP
    [SerializeField] private AudioClip clipParent, clipChildren;

    private void Start()
    {
        InitData();
    }

    private void OnDestroy()
    {
        spriteNonVipParent = null;
        spriteNonVipChildren = null;
    }

    private void InitData()
    {
        // The static type fields are set before Tracking_Popup_Normal_View is called, so that call
        // runs with this popup's values.
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopupUnlock;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopupUnlock_View;
        NonVipInstall.Tracking_Popup_Normal_View();

        UsingFirebaseAnalytic.instance.UnlockPopupOpen();
        UsingFirebaseAnalytic.instance.TrackingShowUpPopupLimit();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Unlock(_isView: true);

        if (!Define.isUserVip())
        {
            // Forget starts the fetch without awaiting it, so Start returns at once. VIP users
            // skip it entirely.
            FetchDataPopup("PopUpUnlock", imgBackground, imgClose, audioSource, transform.parent).Forget();
        }
    }

    public void OpenLimitPopup()
    {
        if (Define.isUserVip())
        {
            popUp1.SetActive(true);
            popUp3.SetActive(false);
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
        }
        else
        {
            popUp1.SetActive(false);
            popUp3.SetActive(true);
            PlayClipDefault();
        }
    }

    public void OnClickPanelUnlock()
    {
        // The type is reset to None and the close type set before calling
        // Tracking_Popup_Normal_Close.
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.PopupUnlock_X;
        NonVipInstall.Tracking_Popup_Normal_Close();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Unlock(false);
        SoundManager.instance.StopfxSource();
        UnityEngine.Object.Destroy(gameObject);
    }

    public void OnClickButtonHocNgay()
    {
        // Records PopUpUnlock as both the registration source and the parent channel before
        // handing off to HomeManager.OnClickInfoParent(1).
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpUnlock);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopUpUnlock;
        UsingFirebaseAnalytic.instance.UnlockPopupClick();
        
        HomeManager.instance.OnClickInfoParent(1);
        UnityEngine.Object.Destroy(gameObject);
    }

    public void ShowPopupDisconnectNetwork()
    {
        popUp1.SetActive(true);
        popUp3.SetActive(false);
        textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected_2");
        // Expects popUp1's child 2 to hold the exit button with a Text at its child 0. A different
        // hierarchy makes GetChild throw.
        popUp1.transform.GetChild(2).gameObject.SetActive(true);
        popUp1.transform.GetChild(2).GetChild(0).GetComponent<Text>().text =
            LeanLocalization.GetTranslationText("common/exit");
    }

    public void QuitApp()
    {
        // Application.Quit is ignored in the Editor, where only the log shows the call happened.
        Application.Quit();
        Debug.Log("QUIT APP");
    }
}
