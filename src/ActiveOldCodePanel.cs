/*
 * Fills a panel reporting an already used code. It builds the localized message, adding a masked
 * phone number when one is known. It also labels the single next button as login or close, based
 * on login state and whether a phone is known.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

public class ActiveOldCodePanel : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text content;
    public GameObject _btnNext;

    public void SetupPhoneTextInContent(bool isLoged, string phoneNumbers)
    {
        if (!string.IsNullOrEmpty(phoneNumbers))
        {
            string content_phone = ReplaceNumberToSpecialCharacter(phoneNumbers);
            content.text = string.Format("{0} {1} {2}", LeanLocalization.GetTranslationText("common/textPhone"), content_phone, LeanLocalization.GetTranslationText("activeCode/usedCode_messageWithPhone"));
        }
        else
        {
            content.text = string.Format($"{LeanLocalization.GetTranslationText("activeCode/usedCode_message")}");
        }

        // The button reads login only for a logged-out user with a known phone; every other
        // combination gets close.
        if (!isLoged && !string.IsNullOrEmpty(phoneNumbers))
        {
            _btnNext.GetComponentInChildren<TMP_Text>().text = LeanLocalization.GetTranslationText("login");
        }
        else
        {
            _btnNext.GetComponentInChildren<TMP_Text>().text = LeanLocalization.GetTranslationText("common/close");
        }
    }

    public void SetupTextInContent(string contentText = null)
    {
        if (string.IsNullOrEmpty(contentText))
        {
            content.text = string.Format($"{LeanLocalization.GetTranslationText("activeCode/usedCode_message")}");
        }
        else
        {
            content.text = contentText;
        }
        _btnNext.GetComponentInChildren<TMP_Text>().text = LeanLocalization.GetTranslationText("common/close");
    }

    public static string ReplaceNumberToSpecialCharacter(string origin)
    {
        var charArray = origin.ToCharArray();
        // Stars the fourth to sixth characters from the end: for "ABCDEFGHIJ" the loop visits
        // indices 6, 5 and 4, giving "ABCD***HIJ". The input needs at least six characters.
        for (int i = charArray.Length - 4; i > charArray.Length - 7; i--)
        {
            charArray[i] = '*';
        }

        return new string(charArray);
    }
}
