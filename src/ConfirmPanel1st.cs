/*
 * Configures the first confirmation panel for one of three active states. It chooses which buttons
 * and the phone input are visible and fills the localized message; states 2 and 3 embed the given
 * number in bold.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPanel1st : MonoBehaviour
{
    public TMP_Text contentText;
    public Button switchNumbers;
    public Button accept;
    public Button verify;
    public Button next;
    public Button close;
    public TMP_InputField inputNumbers;
    public TMP_Text errorText;

    /// <summary>
    /// State 1 asks for a number through the input and next button, state 2 offers verify or
    /// switch, and state 3 offers accept or switch. Any other state leaves buttons and text as they
    /// were.
    /// </summary>
    public void SetInputStyleByActiveState(int state, int isVoucher, string numbers = null)
    {
        switch (state) {
            case 1:
                ChangeContentText(1, numbers);
                switchNumbers.gameObject.SetActive(false);
                accept.gameObject.SetActive(false);
                verify.gameObject.SetActive(false);
                next.gameObject.SetActive(true);
                inputNumbers.gameObject.SetActive(true);
                break;
            case 2:
                ChangeContentText(2, numbers);
                switchNumbers.gameObject.SetActive(true);
                accept.gameObject.SetActive(false);
                verify.gameObject.SetActive(true);
                next.gameObject.SetActive(false);
                inputNumbers.gameObject.SetActive(false);
                break;
            case 3:
                ChangeContentText(3, numbers);
                switchNumbers.gameObject.SetActive(true);
                accept.gameObject.SetActive(true);
                verify.gameObject.SetActive(false);
                next.gameObject.SetActive(false);
                inputNumbers.gameObject.SetActive(false);
                break;
        }

        // Sits after the switch, so close is hidden for every state, known or not.
        close.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the message from translation keys per state. For state 2 with numbers "ABC" the text
    /// is the type2 text, a space, &lt;b&gt;ABC&lt;/b&gt;, a period, a space, then the type2_end
    /// text; an unknown state leaves the text unchanged.
    /// </summary>
    void ChangeContentText(int state, string numbers = null)
    {
        switch (state) {
            case 1:
                var content_1 = string.Format($"{LeanLocalization.GetTranslationText("activeCode/verifyPhone_type1")}");
                contentText.text = content_1;
                break;
            case 2:
                var content_2 = string.Format($"{LeanLocalization.GetTranslationText("activeCode/verifyPhone_type2")} " +
                                              $"<b>{numbers}</b>. {LeanLocalization.GetTranslationText("activeCode/verifyPhone_type2_end")}");
                contentText.text = content_2;
                break;
            case 3:
                var content_3 = string.Format($"{LeanLocalization.GetTranslationText("activeCode/verifyPhone_type3")} " +
                                              $"<b>{numbers}</b>. {LeanLocalization.GetTranslationText("activeCode/verifyPhone_type3_end")}");
                contentText.text = content_3;
                break;
        }
    }
}
