/*
 * Runs the NewPart4 flash-sale popup. On enable it sets the shared FlashSale channel, logs a view
 * event and starts loading the popup's content without awaiting it. Close resets the flash-sale
 * state. Register either hands off to the parent gate or hides the popup and calls
 * FlashSale.MoveMHBL half a second later.
 */
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FlashSaleNewPart : MarketingPopup
{
    private void OnEnable() {
        FlashSale.channel = FLASH_SALE_CHANNEL.NewPart4;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        FetchDataPopup("NewPart4", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }
    public void OnClose()
    {
        FlashSale.ResetFlashSale();
        Destroy(gameObject);
    }

    public void OnClickRegister()
    {
        // Clears the part id and marks the flow as coming from the game scene before the
        // flash-sale move.
        DataManager.Instance.jalnenixKeyInt.idPart = -1;
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
        FlashSale.channel = FLASH_SALE_CHANNEL.NewPart4;
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        if(FlashSale.IS_ON_PARENTGATE_FLASHSALE){
            HomeManager.instance.OnClickInfoParent(POPUP_LESSON.INFO_MHBL);
            Destroy(gameObject);
            return;
        }
        // The popup is hidden by scaling, not destroyed, so this object is still there for the
        // delayed call below, which receives this component.
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        TaskUtil.Delay(this, () => {
            FlashSale.MoveMHBL();
        }, 0.5f);
    }
}
