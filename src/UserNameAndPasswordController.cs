/*
 * Resets the username and password login form and hides its error label, either at once or three
 * seconds later through a delayed DisableError.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UserNameAndPasswordController : MonoBehaviour
{
    public Button back;
    public Button login;
    public Button forgetPass;
    public TMP_InputField username;
    public TMP_InputField password;
    public TMP_Text errror;
    public UpdateProfileOffline panelUpdateProfileOffline;
    
    public void ToShowDefault()
    {
        username.text = "";
        password.text = "";
        errror.gameObject.SetActive(false);
    }

    public void DelayDisableError()
    {
        // The method is looked up by name, so renaming DisableError stops the delayed hide.
        Invoke("DisableError", 3);
    }

    private void DisableError()
    {
        errror.gameObject.SetActive(false);
    }
}
