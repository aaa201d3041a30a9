/*
 * Exposes an edit screen's title, error text, input and buttons; ClearAllText empties only the
 * input field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditUserInfoForm : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text errorText;
    public TMP_InputField inputResult;
    public Button acceptBtn;
    public Button clearBtn;
    public Button backBtn;

    public void ClearAllText()
    {
        inputResult.text = "";
    }
}
