/*
 * Runs the FullReport4 popup. Start sets the report source and the channel, and loads content
 * without awaiting it. Close clears the source, resets the flash sale and restores the home
 * buttons. The CTA keeps the source set, restores the buttons and opens the parent info screen at
 * REPORT.
 */
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FlashSalePopUpFull : MarketingPopup
{
    private void Start() {
        FlashSale.sourceReportFromPopup = "FullReport4";
        FlashSale.channel = FLASH_SALE_CHANNEL.FullReport4;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        FetchDataPopup("FullReport4", imgBackground, imgClose, audioSource, transform.parent).Forget();
    }
    public void OnClose()
    {
        FlashSale.sourceReportFromPopup = string.Empty;
        FlashSale.ResetFlashSale();
        HomeManager.instance.ShowOrHideAllButton(true);
        Destroy(gameObject);
    }
    public void OnClickCTA()
    {
        FlashSale.channel = FLASH_SALE_CHANNEL.FullReport4;
        HomeManager.instance.ShowOrHideAllButton(true);
        HomeManager.instance.OnClickInfoParent(POPUP_LESSON.REPORT);
        Destroy(gameObject);
    }
    /// <summary>
    /// Acts only on true: it hides the waiting indicator, opens the lesson report and destroys the
    /// popup. On false it does nothing.
    /// </summary>
    private void CallbackTeacherComment(bool callback)
    {
        if(callback){
            WaitingCycle.HideCycle();
            HomeManager.instance.OnClickLessonReport();
            Destroy(gameObject);
        }
    }
}
