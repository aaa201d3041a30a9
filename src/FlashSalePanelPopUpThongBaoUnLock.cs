/*
 * Runs the Unlock4 flash-sale popup. Start sets the channel, logs a view and loads content without
 * awaiting it. Close resets the flash-sale state and stops sound effects. The CTA goes to the
 * parent gate when that flag is on; otherwise it hides the popup and calls FlashSale.MoveMHBL
 * after 0.5 seconds.
 */
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FlashSalePanelPopUpThongBaoUnLock : MarketingPopup
{
    private void Start() {
        FlashSale.channel = FLASH_SALE_CHANNEL.Unlock4;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        FetchDataPopup("Unlock4", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }
    public void OnClose()
    {
        FlashSale.ResetFlashSale();
        SoundManager.instance.StopfxSource();
        Destroy(this.gameObject);
    }
    public void OnClickCTA()
    {
        FlashSale.channel = FLASH_SALE_CHANNEL.Unlock4;
        if(FlashSale.IS_ON_PARENTGATE_FLASHSALE){
            HomeManager.instance.OnClickInfoParent(POPUP_LESSON.INFO_MHBL);
            Destroy(gameObject);
            return;
        }
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        TaskUtil.Delay(this, () => {
            FlashSale.MoveMHBL();
        }, 0.5f);
    }
}
