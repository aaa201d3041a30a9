/*
 * Shows the sticker marketing popup. On Start it picks the banner art and either fetches remote
 * popup content or falls back to a local clip, then records view analytics, pauses background
 * music and removes any open sticker-detail object. Closing records close analytics, clears the
 * ignore-sticker flag, resumes music and destroys the popup. The link button hides the popup and
 * shows a waiting indicator, and after half a second it writes the register-source state and moves
 * to the registration flow. Deactivating the object also destroys it, so a popup is never reused
 * after being deactivated.
 */
using System.Collections;
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class BannerSticker : MarketingPopup
{
    /// <summary>
    /// The new modifier hides the base class member of the same name, so assignments here touch
    /// only this field and not the one the base class code uses.
    /// </summary>
    public new GameObject buttonX;
    public Sprite BannerEn;
    public Sprite BannerES;
    public Image imgBanner;
    public Sprite spRemoteTrue;
    public Sprite spRemoteFalse;
    public GameObject btnRegisterRemoteFalse;

    // Start is called before the first frame update
    void Start()
    {
        InitData();
    }

    private void InitData()
    {
        // In the remote branch, FetchDataPopup is started with Forget, so InitData carries on
        // without waiting for it. The local branch instead hides the loading and guiding objects
        // itself and plays the default clip.
        if (DataManager.Instance.isRemotePopupSticker())
        {
            imgBanner.sprite = spRemoteTrue;
            btnRegisterRemoteFalse.SetActive(false);
            FetchDataPopup("PopUpSticker", imgBackground, imgClose, audioSource, this.transform.parent).Forget();
        }
        else
        {
            imgBanner.sprite = spRemoteFalse;
            // The register button on the local banner is shown only in the Vietnam build.
            if (Define.isVietNamVersion())
            {
                btnRegisterRemoteFalse.SetActive(true);
            }
            else
            {
                btnRegisterRemoteFalse.SetActive(false);
            }

            loading.SetActive(false);
            guiding.SetActive(false);
            PlayClipDefault();
        }

        buttonX.SetActive(true);

        // The shared static popup type must be set before Tracking_Popup_Normal_View so the view
        // event is reported for this popup.
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopUpSticker;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopUpSticker_View;
        NonVipInstall.Tracking_Popup_Normal_View();

        UsingFirebaseAnalytic.instance.TrackingShowUpPopUpSticker();
        // true marks a view here; OnClickDestroyBanner sends false for the close.
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Sticker(true);

        // Music stays paused while the popup is open and is resumed only in OnClickDestroyBanner.
        SoundManager.instance.PauseIsPlayMusicBackGround(true);

        // Outside the Vietnam build the root Image gets the English or Spanish banner; the Vietnam
        // build keeps the sprite set on the object.
        if (!Define.isVietNamVersion())
        {
            if (!Define.isSpanish())
            {
                this.gameObject.GetComponent<Image>().sprite = BannerEn;
            }
            else
            {
                this.gameObject.GetComponent<Image>().sprite = BannerES;
            }
        }

        StartCoroutine(DelayTime());
    }

    /// <summary>
    /// Any deactivation, including a parent being deactivated, destroys the popup instead of
    /// leaving it hidden.
    /// </summary>
    void OnDisable()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Removes the first object tagged StickerDetail at once, then re-activates the close button
    /// after three seconds.
    /// </summary>
    IEnumerator DelayTime()
    {
        if (GameObject.FindGameObjectWithTag("StickerDetail") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("StickerDetail"));
        }

        yield return new WaitForSeconds(3f);
        buttonX.SetActive(true);
    }

    //Close Banner
    public void OnClickDestroyBanner()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.PopUpSticker_X;
        NonVipInstall.Tracking_Popup_Normal_Close();

        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Sticker(false);
        // OnClickLink sets this flag to true, and closing clears it again.
        DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull = false;
        SoundManager.instance.PauseIsPlayMusicBackGround(false);

        Destroy(this.gameObject);
    }

    //Link to Register IAP
    public void OnClickLink()
    {
        // Scaling to zero hides the popup while keeping it active, so OnDisable does not destroy
        // it before the delayed callback below runs.
        this.transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(global::PanelSticker.instance.Canvas2.transform);
        // After 0.5 s the register source, channel and parent info are written, and only then is
        // MoveMHBL called, so those values are in place when the move starts.
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull = true;
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpSticker);
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.STICKER;
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopUpSticker;
            DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;

            MHBLClass.MoveMHBL();
        }, 0.5f);
    }
}
