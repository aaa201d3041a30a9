/*
 * Popup for a lost network connection: it fills its texts from localization keys and can quit the
 * application.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class L1New_ThongBaoPopUp : MonoBehaviour
{
    [SerializeField] private Text textPopUp1 = null;
    [SerializeField] private GameObject btnQuit = null;
    [SerializeField] private Text contentText = null;

    public void ShowPopupDisconnectNetwork()
    {
        // The third argument asks Lean Localization to return the key text itself when no
        // translation exists.
        textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected_2", null, true);
        this.btnQuit.SetActive(true);
        contentText.text = LeanLocalization.GetTranslationText("common/exit", null, true);
    }

    public void QuitApp()
    {
        Application.Quit();
    }
}
