/*
 * Shows a bank-transfer details popup that scales in from zero over 0.25 s with DOTween and logs a
 * show-up event. Start fills the input fields with fixed text, with the user's phone from
 * APIRequest in the content line. When the tween completes, m_isUpdate lets Update redraw a
 * countdown to local midnight every frame. Copy buttons put a field on the clipboard and switch
 * its icon. The transfer button logs and swaps Form3 for PopupSuccess, and both close methods
 * destroy the whole object.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MHBLForm3Controller : MonoBehaviour
{
    [SerializeField] GameObject Form3;
    [SerializeField] GameObject PopupSuccess;
    [SerializeField] InputField ipfBank;
    [SerializeField] InputField ipfHumanReceived;
    [SerializeField] InputField ipfSTK;
    [SerializeField] InputField ipfContent;
    [SerializeField] InputField ipfMoney;

    [SerializeField] TextMeshProUGUI txtHour;
    [SerializeField] TextMeshProUGUI txtMinutes;
    [SerializeField] TextMeshProUGUI txtSeconds;

    [SerializeField] Sprite spCopy;
    [SerializeField] Sprite spCopied;
    [SerializeField] List<Image> copys;

    /// <summary>
    /// Stays false until the scale tween ends, so the countdown starts only once the form is fully
    /// shown.
    /// </summary>
    private bool m_isUpdate;

    private void Start()
    {
        UsingFirebaseAnalytic.instance.TrackingMHBLForm3Showup();
        Form3.transform.localScale = Vector3.zero;
        Form3.transform.DOScale(Vector3.one, 0.25f).OnComplete(CompleteScale);
        InitData();
    }
    private void CompleteScale()
    {
        m_isUpdate = true;
    }
    void InitData()
    {
        ipfBank.text = "Quân đội MB Chi nhánh Hoàn Kiếm";
        ipfHumanReceived.text = "CONG TY CO PHAN GIAO DUC IXSATRO CORPORATION";
        ipfSTK.text = "0000000000000";
        ipfMoney.text = "1.490.000₫ - Jalnenix trọn đời";
        ipfContent.text = "So dien thoai " + getPhone(APIRequest.instance.userInfo.info.phone.ToString()) + " - nhan voucher App Jalnenix tron doi";
    }

    private string getPhone(string phone)
    {
        // Example: "123" becomes "0123"; a number already starting with 0 is returned unchanged.
        if (!phone.StartsWith("0"))
        {
            return "0" + phone;
        }

        return phone;
    }

    public void OnClickTransferBank()
    {
        UsingFirebaseAnalytic.instance.TrackingMHBLForm3Success();
        Form3.SetActive(false);
        PopupSuccess.SetActive(true);
    }

    public void OnCopy(int id)
    {
        TextEditor temp = new TextEditor();

        // Ids 1 to 3 map to receiver, account number and content; the bank and amount fields have
        // no copy case.
        switch (id)
        {
            case 1:
                temp.text = ipfHumanReceived.text;
                break;
            case 2:
                temp.text = ipfSTK.text;
                break;
            case 3:
                temp.text = ipfContent.text;
                break;
        }

        temp.SelectAll();
        temp.Copy();

        // copys is indexed from 0, so id 1 marks copys[0]; every other icon goes back to spCopy.
        ShowCopySelected(id - 1);
    }

    void ShowCopySelected(int id)
    {
        for (int i = 0; i < copys.Count; i++)
        {
            if (i == id)
            {
                copys[i].sprite = spCopied;
            }
            else
            {
                copys[i].sprite = spCopy;
            }
        }
    }

    private void Update()
    {
        if (!m_isUpdate)
        {
            return;
        }

        System.DateTime currentDate = System.DateTime.Now;
        // Time left until local midnight: at 10:30:15 this shows 13:29:45.
        System.TimeSpan left = currentDate.Date.AddDays(1) - currentDate;
        // TotalHours keeps the count from wrapping; exactly at midnight the remaining time is a
        // full day and this shows 24.
        int hour = (int)left.TotalHours;
        int minutes = left.Minutes;
        int seconds = left.Seconds;
        if (txtHour)
        {
            // Format "00" pads single digits, so 5 shows as 05.
            txtHour.text = hour.ToString("00");
        }
        if (txtMinutes)
        {
            txtMinutes.text = minutes.ToString("00");
        }
        if (txtSeconds)
        {
            txtSeconds.text = seconds.ToString("00");
        }
    }

    public void OnCloseForm3()
    {
        Destroy(this.gameObject);
    }

    public void OnCloseSuccessForm3()
    {
        Destroy(this.gameObject);
    }
}
