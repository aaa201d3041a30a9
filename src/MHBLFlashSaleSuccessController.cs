/*
 * On each enable, sends a tracking event and schedules OnClose after three seconds. OnClose calls
 * WaitingCycle.WaitingForResponse(null) and loads the home scene half a second later.
 */
using UnityEngine;

public class MHBLFlashSaleSuccessController : MonoBehaviour
{

    private void OnEnable()
    {
        Invoke("OnClose",3f);
        TrackingCTAFooter();
    }

    private void TrackingCTAFooter()
    {
        FlashSale.Tracking_FlashSale_MHBL2_CTA_Form3();
    }

    public void OnClose()
    {
        WaitingCycle.WaitingForResponse(null);
        TaskUtil.Delay(this, () => {
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);
    }

    public void TrackingCTA()
    {
        FlashSale.channel = FLASH_SALE_CHANNEL.PopupSuccessRegis4;
        FlashSale.Tracking_FlashSale_MHBL_Ver2_Click();
    }
}
