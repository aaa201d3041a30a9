/*
 * Runs the LiveClass4 flash-sale popup inside the live-class scene. It depends on a
 * LiveClassController found at click time. The CTA tags the MHBL entry as LIVECLASS, then takes
 * one of two paths. With the parent gate on, it spawns the controller's gate prefab. Otherwise it
 * shows a waiting indicator on the controller's canvas and calls FlashSale.MoveMHBL after half a
 * second.
 */
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FlashSalePopupLiveClassUnlockVIP : MarketingPopup
{
    private void Start() {
        FlashSale.channel = FLASH_SALE_CHANNEL.LiveClass4;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        FetchDataPopup("LiveClass4", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }
    public void OnClose()
    {
        FlashSale.ResetFlashSale();
        Destroy(this.gameObject);
    }
    public void OnClickCTA()
    {
        LiveClassController liveClassController = FindObjectOfType<LiveClassController>();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS;
        if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
        {
            // If no controller exists, no gate is shown, but the popup is still destroyed.
            if(liveClassController)
            {
                GameObject parentGate = Instantiate(liveClassController.parentGate, liveClassController.canvas2.transform);
                // The spawned gate is configured through PanelBoMe with child index 1.
                parentGate.GetComponent<PanelBoMe>().indexChild = 1;
            }
            Destroy(gameObject);
            return;
        }
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(liveClassController.canvas2.transform);
        TaskUtil.Delay(this, () => {
            FlashSale.MoveMHBL();
        }, 0.5f);

    }
}
