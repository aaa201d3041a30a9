/*
 * Opens the web view panel on a page whose query carries the profile token, from either of two
 * buttons. Each button also adds a listener to btnBack. The listener added by OnClickTheLe only
 * hides the web view panel, while the one added by OnClickRutLixi destroys the popup; that path
 * also sets the "EventTet" PlayerPrefs value to 1.
 */
using UnityEngine;
public class PanelPopUpEventTet : MonoBehaviour
{
    public GameObject PanelUniWebView;
    public UniWebView UniWeviewTet;
    public void OnClickTheLe()
    {
        PanelUniWebView.SetActive(true);
        UniWeviewTet.Load("https://sollabex.vn/kbdx2021?b_token=" + DataManager.Instance.jalnenixKeyProfile.token,
            false);
        btnBack.onClick.AddListener(() =>
        {
            OnClickDestroyObject(false);
        });
        UniWeviewTet.Show();
    }

    public void OnClickRutLixi()
    {
        PanelUniWebView.SetActive(true);
        UniWeviewTet.Load("https://sollabex.vn/kbdx2021?b_token=" + DataManager.Instance.jalnenixKeyProfile.token,
            false);
        UniWeviewTet.Show();
        btnBack.onClick.AddListener(() =>
        {
            OnClickDestroyObject(true);
        });
        PlayerPrefs.SetInt("EventTet", 1);
    }

    public UnityEngine.UI.Button btnBack;

    public void OnClickDestroyObject(bool isDestroy)
    {
        if (!isDestroy)
        {
            PanelUniWebView.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
