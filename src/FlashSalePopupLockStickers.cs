/*
 * Runs the LockSticker4 popup over the sticker panel, using the PanelSticker singleton for its
 * canvas and gate prefab. Close resets the flash sale, clears the ignore-full-sticker flag and
 * stops the panel's lock coroutine. The CTA tags the MHBL entry as STICKER. It then shows the
 * sticker parent gate, or it hides the popup and moves to MHBL after 0.5 seconds.
 */
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FlashSalePopupLockStickers : MarketingPopup
{
    private void Start() {
        FlashSale.channel = FLASH_SALE_CHANNEL.LockSticker4;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        FetchDataPopup("LockSticker4", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }
    public void OnClose()
    {
        FlashSale.ResetFlashSale();
        DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull = false;
        PanelSticker.instance.StopCorotineShowLock();
        Destroy(this.gameObject);
    }
    public void OnClickCTA()
    {
        FlashSale.channel = FLASH_SALE_CHANNEL.LockSticker4;
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.STICKER;
        if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
        {
            // The gate is created on the panel's Canvas2, so it draws alongside the sticker UI.
            Instantiate(PanelSticker.instance.stickerParentGate, PanelSticker.instance.Canvas2.transform);
            Destroy(gameObject);
            return;
        }
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(PanelSticker.instance.Canvas2.transform);
        TaskUtil.Delay(this, () => {
            FlashSale.MoveMHBL();
        }, 0.5f);
    }
}
