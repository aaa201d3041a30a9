/*
 * A failure popup: each show method activates the panel. ShowPanelFailed writes the given message,
 * ShowPanelFailedDifferentVersion writes a fixed message regardless of its argument, and CallCSKH
 * places a call through Define.PhoneCall.
 */
using TMPro;
using UnityEngine;

public class ActiveCodeFailedPanel : MonoBehaviour
{
    public TMP_Text content;

    public void ShowPanelFailed(string text)
    {
        content.text = text;
        this.gameObject.SetActive(true);
    }
    public void ShowPanelFailedMath(string text)
    {
    
        this.gameObject.SetActive(true);
    }
    public void ShowPanelFailedDifferentVersion(string text)
    {
        content.text = "Vui lòng không sử dụng mã code Tiếng Anh để kích hoạt vip Toán.";
        this.gameObject.SetActive(true);
    }
    public void CallCSKH()
    {
        Define.PhoneCall();
    }
}
