/*
 * Limit popup built on MarketingPopup. Start sets isPopupUserFreeLive to true and sends limit view
 * tracking. It swaps in the English sprites when the language is English or Portuguese, and uses
 * isShowBtnHocThuMienPhi to choose between the free-trial and the buy button. It then fetches data
 * for "PopUpLimit" without awaiting. Each of the three click handlers sets isPopupUserFreeLive
 * back to false before destroying the popup.
 */
using AdjustMKTPopup;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PanelPopUpUserFree : MarketingPopup
{
    public GameObject objRemoteTrue,
        objRemoteFalse,
        BtnHocThuMienPhi,
        BtnMuaGoiCuoc;

    public bool isShowBtnHocThuMienPhi;
    public Image bgVn;
    public Image img1, img2, img3;
    public Sprite bgTrial2VN, bgEn, img1sprt, img2sprt, img3sprt;

    private void Start()
    {
        InitData();
    }

    private void InitData()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopupLimit;
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = true;
        UsingFirebaseAnalytic.instance.TrackingShowUpPopupLimit();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Limit(_isView: true);

        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopupLimit_View;
        NonVipInstall.Tracking_Popup_Normal_View();

        objRemoteFalse.SetActive(false);
        objRemoteTrue.SetActive(true);
        // Any other language keeps the sprites assigned in the scene; English and Portuguese share
        // the same set.
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":

                bgVn.sprite = bgEn;
                img1.sprite = img1sprt;
                img2.sprite = img2sprt;
                img3.sprite = img3sprt;
                break;
            case "Portuguese":

                bgVn.sprite = bgEn;
                img1.sprite = img1sprt;
                img2.sprite = img2sprt;
                img3.sprite = img3sprt;

                break;
        }

        if (isShowBtnHocThuMienPhi)
        {
            // This runs after the language switch, so the trial background replaces bgEn for every
            // language.
            bgVn.sprite = bgTrial2VN;
            BtnHocThuMienPhi.SetActive(true);
            BtnMuaGoiCuoc.SetActive(false);
        }
        else
        {
            BtnHocThuMienPhi.SetActive(false);
            BtnMuaGoiCuoc.SetActive(true);
        }

        // Unlike the unlock popup, this fetch runs for VIP and non-VIP users alike.
        FetchDataPopup("PopUpLimit", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }

    public void OnClickHocThuMienPhi()
    {
        // HomeManager is asked to check for its full popup only when the free trial is complete;
        // either way the flag is cleared and the popup destroyed.
        if (DataManager.Instance.isUserFreeTrialComplete())
        {
            HomeManager.instance.CheckShowPopupFullOnPopupLimit();
        }

        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        Destroy(gameObject);
    }

    public void OnClose()
    {
        // Only this handler sends close tracking; the trial and buy handlers do not.
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.PopupLimit_X;
        NonVipInstall.Tracking_Popup_Normal_Close();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Limit(_isView: false);
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        Destroy(gameObject);
    }

    public void OnClickMuaGoiCuoc()
    {
        HomeManager.instance.OnClickButtonKhuyenMaiFromUserFree();
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        Destroy(gameObject);
    }
}
