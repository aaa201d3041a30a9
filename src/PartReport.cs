/*
 * Drives a part's report entry: its star display, its lock button and what a click does.
 * SetPointToUnlockReport unlocks the entry and lights one to three stars based on the score.
 * Clicking the report sets report flags in DataManager and requests the teacher comment. The
 * callback then opens the lesson report and counts the lit stars into numberStarPartReport.
 * Clicking the locked button, in the Vietnamese version and outside review, opens a flash-sale,
 * skip or notice popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartReport : MonoBehaviour
{
    public Text textNumber;
    public GameObject btnVisible;
    public GameObject Star;
    public GameObject imgComplete;
    public GameObject PanelPopUpPanelThongBao;


    public void SetPointToUnlockReport(float score = 0)
    {

        btnVisible.SetActive(false);
        imgComplete.SetActive(true);

        // Scores up to 30 light one star, above 30 and below 80 light two, and 80 or more light
        // three. For example, 50 lights children 0 and 1.
        if (score <= 30)
        {
            Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
            Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
        }

        else if (score > 30 && score < 80)
        {
            Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
        }
    }
    public void OnclickPartReport()
    {
        DataManager.Instance.jalnenixKeyInt.idPart = 999;
        // The counter is reset here because the callback only increments it.
        DataManager.Instance.jalnenixKeyInt.numberStarPartReport = 0;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = true;
        if (!DataManager.Instance.jalnenixKeyBool.isLessonComplete)
        {
            DataManager.Instance.jalnenixKeyBool.isClickReportFirst = true;
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        }
        StartCoroutine(APIRequest.instance.ApiTeacherCommentReport(CallbackTeacherComment));
    }

    void CallbackTeacherComment(bool callback)
    {

        // This runs whatever the request outcome, since the callback flag is not checked.
        HomeManager.instance.OnClickLessonReport();
        for (int j = 0; j < Star.transform.GetChild(1).childCount; j++)
        {
            if (Star.transform.GetChild(1).GetChild(j).gameObject.activeSelf)
            {
                DataManager.Instance.jalnenixKeyInt.numberStarPartReport++;
            }
        }
    }

    void CheckPopupPart()
    {
        // During a flash sale, the popup shown depends on whether flash-sale popups are off.
        // Otherwise, non-VIP users on L1U01B01 with skip enabled get the skip panel, and everyone
        // else gets the notice popup.
        if (FlashSale.isFlashSale())
        {
            if (FlashSale.isOffPopup())
            {
                HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.VIPAccess_Unlock4);
            }
            else
            {
                HomeManager.instance.CheckShowPopupPanelThongBaoFlashSale();
            }
        }
        else
        {
            //Added to handle skip L1
            if (!Define.isUserVip())
            {
                if (DataManager.Instance.jalnenixConfigAPI.isUsingSkipPartL1 && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
                {
                    HomeManager.instance.ShowSkipL1Panel();
                    return;
                }
            }

            NonVipInstall.isNone();
            HomeManager.instance.CheckShowPopupPanelThongBao(true);
        }
    }

    public void OnClickBtnPartVisible()
    {
        if (DataManager.Instance.jalnenixKeyBool.isReview) return;

        if (Define.isVietNamVersion())
        {
            CheckPopupPart();
        }
    }

    /// <summary>
    /// An entry counts as locked while its lock button is visible.
    /// </summary>
    public bool isLock()
    {
        return btnVisible.activeSelf;
    }
}
