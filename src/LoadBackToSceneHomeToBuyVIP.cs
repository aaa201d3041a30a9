/*
 * A story-category marketing popup that chooses between flash-sale and regular behaviour by
 * checking FlashSale.isFlashSale() each time it starts, is enabled or is clicked. On start it
 * fetches the flash-sale popup content or shows the default; on enable and on close it records
 * view or close tracking. LoadBack stores the channel and source in DataManager state and
 * analytics before moving on to the purchase flow after a short delay.
 */
using System;
using AdjustMKTPopup;
using static UnityEngine.Debug;
using UnityEngine;
using Firebase.Analytics;
using TMPro;
using Object = UnityEngine.Object;

public class LoadBackToSceneHomeToBuyVIP : MarketingPopup
{
    readonly string eventName = "story_register_vip_buttonClick";

    void Start()
    {
        if (FlashSale.isFlashSale())
        {
            FetchDataPopup("PopUpStory4", imgBackground, imgClose, audioSource, null).Forget();
        }
        else
        {
            ShowDefault();
        }
    }

    [SerializeField] GameObject Canvas2;

    public void OnEnable()
    {
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.PopUpStory4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        }
        else if (NonVipInstall.isNone())
        {
            NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Category_Popup_Story;
            NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.Category_Popup_Story_View;
            NonVipInstall.Tracking_Popup_Normal_View();
        }
    }
    public void LoadBack()
    {
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.PopUpStory4;
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Category_Popup_Story;
            // With the parent gate flag on, a gate panel is placed under Canvas2 and this popup is
            // destroyed instead of moving straight on.
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                Instantiate(CategoryManager.Instance.PanelParentGate, Canvas2.transform)
                    .GetComponent<PanelBoMe>().indexChild = 1;
                Destroy(gameObject);
            }
            else
            {
                // Scaling to zero hides the popup without destroying it, so this component, which
                // is passed to TaskUtil.Delay, stays in place for the delayed move.
                transform.localScale = Vector3.zero;
                WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);
                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);
            }
        }
        else
        {
            // The regular path shows the waiting indicator on this popup's own Canvas2, while the
            // flash-sale path uses CategoryManager's Canvas2.
            WaitingCycle.WaitingForResponse(Canvas2.transform);
            UsingFirebaseAnalytic.instance.LogEvent(eventName);
            DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Category_Popup_Story);
            UsingFirebaseAnalytic.instance.SetSourceCategoryDetails(REGISTER_CATEGORY_DETAILS.Story);
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Category_Popup_Story;
            TaskUtil.Delay(this, () =>
            {
                MHBLClass.MoveMHBL();
            }, 0.5f);
        }
    }

    public void OnClose()
    {
        if (NonVipInstall.isNone())
        {
            NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.Category_Popup_Story_X;
            NonVipInstall.Tracking_Popup_Normal_Close();
        }
    }
}
