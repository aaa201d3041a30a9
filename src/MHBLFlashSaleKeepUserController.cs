/*
 * Popup with two buttons that behave alike. Each sets its own footer session value, sets the click
 * type to KEEP_USER, sends the CTA tracking event, invokes the registered callback with true and
 * hides the popup.
 */
using System;
using UnityEngine;

public class MHBLFlashSaleKeepUserController : MonoBehaviour
{
    /// <summary>
    /// Invoked with true by both buttons. If nothing was registered, the call is skipped.
    /// </summary>
    Action<bool> onClickCTACallBack;

    public void RegisterCallBack(Action<bool> _onClickCTACallBack)
    {
        this.onClickCTACallBack = _onClickCTACallBack;
    }

    public void OnClose()
    {
        FlashSale.mhblFlashSaleFooterSession = FlashSale.MHBLFlashSale_CTA_FOOTER.Close_Popup_Keepuser;
        FlashSale.mhblTypeClick = FlashSale.MHBLFlashSale_TYPE_CLICK.KEEP_USER;
        FlashSale.Tracking_FlashSale_MHBL2_CTA_Click();
        onClickCTACallBack?.Invoke(true);
        gameObject.SetActive(false);
    }
    public void OnClickCTA()
    {
        FlashSale.mhblFlashSaleFooterSession = FlashSale.MHBLFlashSale_CTA_FOOTER.Click_Popup_Keepuser;
        FlashSale.mhblTypeClick = FlashSale.MHBLFlashSale_TYPE_CLICK.KEEP_USER;
        FlashSale.Tracking_FlashSale_MHBL2_CTA_Click();
        onClickCTACallBack?.Invoke(true);
        gameObject.SetActive(false);
    }
}
