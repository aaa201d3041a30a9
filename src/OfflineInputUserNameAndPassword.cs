/*
 * Holds the offline username and password form; ClearInput empties both fields and hides the error
 * label.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfflineInputUserNameAndPassword : MonoBehaviour
{
    public TMP_InputField username;
    public TMP_InputField password;
    public TMP_Text errror;
    public Button accept;
    public Button cancel;

    public void ClearInput()
    {
        username.text = null;
        password.text = null;
        errror.gameObject.SetActive(false);
    }
}
