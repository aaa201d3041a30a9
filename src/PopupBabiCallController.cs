/*
 * Shows either the quit popup or the error popup inside this panel, and hides both together with
 * the panel.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

public class PopupBabiCallController : MonoBehaviour
{
    public GameObject popupQuit;
    public GameObject popupError;

    public TMP_Text titleText;
    public TMP_Text btnEndCallText;

    /// <summary>
    /// isSKip chooses the localized skip texts instead of the quit texts for the title and the
    /// end-call button.
    /// </summary>
    public void ShowPopupQuit(bool isSKip = false)
    {
        popupQuit.SetActive(true);
        popupError.SetActive(false);
        this.gameObject.SetActive(true);

        if(isSKip == true)
        {
            titleText.text = LeanLocalization.GetTranslationText("videoCall/skipDetail");
            btnEndCallText.text = LeanLocalization.GetTranslationText("common/skip");
        }
        else
        {
            titleText.text = LeanLocalization.GetTranslationText("videoCall/quitDetail");
            btnEndCallText.text = LeanLocalization.GetTranslationText("common/exit");
        }
    }

    public void ShowPopupError()
    {
        popupQuit.SetActive(false);
        popupError.SetActive(true);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns off both child popups as well as the panel, so the next Show call starts from a known
    /// state.
    /// </summary>
    public void HidePanelPopup()
    {
        popupQuit.SetActive(false);
        popupError.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
