/*
 * Runs the LimitReport4 popup. Start records the popup as the report source and sets the channel.
 * Close clears that source, resets the flash sale and shows the home buttons again. The CTA writes
 * fixed part, lesson and unit ids into DataManager and opens the parent info screen on the REPORT
 * page instead of moving to MHBL.
 */
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FlashSalePanelPopUpUserFree : MarketingPopup
{
    private void Start() {
        FlashSale.sourceReportFromPopup = "LimitReport4";
        FlashSale.channel = FLASH_SALE_CHANNEL.LimitReport4;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        FetchDataPopup("LimitReport4", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }
    public void OnClose()
    {
        // This is cleared only here; OnClickCTA leaves the source set while the report opens.
        FlashSale.sourceReportFromPopup = string.Empty;
        FlashSale.ResetFlashSale();
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        HomeManager.instance.ShowOrHideAllButton(true);
        Destroy(gameObject);
    }
    public void OnClickCTA()
    {
        DataManager.Instance.jalnenixKeyInt.idPart = 999;
        DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = 243;
        DataManager.Instance.jalnenixKeyInt.idUnit = 48;
        // The live flag is lowered on both exits, so closing and the CTA leave it in the same
        // state.
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        FlashSale.channel = FLASH_SALE_CHANNEL.LimitReport4;
        HomeManager.instance.ShowOrHideAllButton(true);
        HomeManager.instance.OnClickInfoParent(POPUP_LESSON.REPORT);
        Destroy(gameObject);
    }
}
