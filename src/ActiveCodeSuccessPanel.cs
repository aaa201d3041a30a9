/*
 * A success popup: ShowPanelSuccess sets the message, activates the panel and then sets the button
 * label from typeAtiveCode. For ENGLISH and MATH this replaces any label set before the call; for
 * other types that earlier label is kept.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

public class ActiveCodeSuccessPanel : MonoBehaviour
{
    public TMP_Text content;
    public TMP_Text btnLabel;

    public void ShowPanelSuccess(string text)
    {
        content.text = text;
        this.gameObject.SetActive(true);
        ShowTitleClose();
    }

    private void ShowTitleClose()
    {
        if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
        {
            btnLabel.text = LeanLocalization.GetTranslationText("common/check");
        }
        if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
        {
            btnLabel.text = LeanLocalization.GetTranslationText("common/close");
        }
        
    }
}
