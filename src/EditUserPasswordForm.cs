/*
 * Holds references to a password edit screen's title, error text, input and buttons.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class EditUserPasswordForm : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text errorText;
    public TMP_InputField inputPasswordResult;
    public Button acceptBtn;
    public Button backBtn;
}
