/*
 * Category-scene flash-sale popup: on Start it tags the channel, logs a view and loads its
 * content. Closing resets the flash-sale channel state; the CTA either opens a parent gate or,
 * when the gate is off, hides the popup and moves to the flash-sale scene after half a second.
 */
using UnityEngine;

public class FlashSaleCategoryPopupMHBLController : AdjustMKTPopup.MarketingPopup
{
    // Start is called before the first frame update
    void Start()
    {
        FlashSale.channel = FLASH_SALE_CHANNEL.PopupCategories4;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        FetchDataPopup("PopupCategories4", imgBackground, imgClose, audioSource, this.transform.parent).Forget();
    }

    public void OnClose()
    {
        FlashSale.ResetFlashSale();
        Destroy(this.gameObject);
    }

    public void OnClickCTA()
    {
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
        // With the gate on, the gate panel gets indexChild 1 and this popup is destroyed right
        // away.
        if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
        {
            GameObject popup = Instantiate(CategoryManager.Instance.PanelParentGate, CategoryManager.Instance.Canvas2.transform);
            popup.GetComponent<PanelBoMe>().indexChild = 1;
            Destroy(this.gameObject);
        }
        else
        {
            // Hidden by scaling to zero rather than destroyed, and the delayed MoveMHBL call is
            // given this component as its owner.
            this.transform.localScale = Vector3.zero;
            WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);
            TaskUtil.Delay(this, () =>
            {
                // app page flashsale
                FlashSale.MoveMHBL();
            }, 0.5f);
        }
    }
}
