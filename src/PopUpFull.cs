/*
 * Full-screen marketing popup that picks its background by the current language each time it is
 * enabled. English and Portuguese use one sprite and Spanish another; Thai keeps the existing
 * image; any other language fetches the content remotely. Enabling also sets the normal-popup type
 * and sends the view events. The link button hides the popup and starts the parent-info flow, and
 * the close button sends close tracking when NonVipInstall.isNone is true.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopUpFull : AdjustMKTPopup.MarketingPopup
{
    public Sprite PopupEn;
    public Sprite PopupES;
    public Sprite spriteNonVipParent;
    public Sprite spriteNonVipChildrent;

    public GameObject btnClose;
    public GameObject btnCloseNonVip;
    public AudioClip clipNonVipParent;
    public AudioClip clipNonVipChildren;

    private void OnEnable()
    {
        InitData();
    }

    /// <summary>
    /// Drops the references to three sprites when the popup is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        spriteNonVipParent = null;
        PopupEn =null;
        PopupES =null;
    }
    void InitData()
    {
        btnClose.SetActive(true);
        btnCloseNonVip.SetActive(false);
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopUpFull;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopUpFull_View;
        NonVipInstall.Tracking_Popup_Normal_View();
        UsingFirebaseAnalytic.instance.TrackingShowUpPopupFull();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Full(true);
        // The case labels must match LeanLocalization.CurrentLanguage exactly; any other language
        // name reaches the remote fetch.
        switch (Lean.Localization.LeanLocalization.CurrentLanguage)
        {
            case "English":
                imgBackground.sprite = PopupEn;

                break;
            case "Portuguese":
                imgBackground.sprite = PopupEn;
                break;
            case "Spanish":
                imgBackground.sprite = PopupES;
                break;
            // For Thai no sprite is assigned and no fetch runs, so imgBackground keeps the image
            // it already has.
            case "Thai":
                break;
            default:
                FetchDataPopup("PopUpFull",imgBackground,imgClose,audioSource,transform.parent).Forget();
                break;
        }
    }

    /// <summary>
    /// Scaling to zero hides the popup without destroying it, before the parent-info step starts
    /// after a delay of 1 passed to the HomeManager coroutine.
    /// </summary>
    public void OnClickLink()
    {
        transform.localScale = Vector3.zero;
        // Looks up a gift popup by its exact object name and destroys it if found.
        GameObject giftCG = GameObject.Find("PopupGiftCategroy(Clone)");
        if (giftCG)
        {
            Destroy(giftCG);
        }

        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpFull);
        StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopUpFull;
    }

    /// <summary>
    /// Close tracking, button restore and type reset run only when NonVipInstall.isNone is true;
    /// otherwise the popup is only destroyed.
    /// </summary>
    public void OnClickDestroy()
    {
        if (NonVipInstall.isNone())
        {
            NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
            NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.PopUpFull_X;
            NonVipInstall.Tracking_Popup_Normal_Close();
            HomeManager.instance.ShowOrHideAllButton(true);
            UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Full(false);
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
