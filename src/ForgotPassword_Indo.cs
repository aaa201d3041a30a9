/*
 * Password recovery screen. The controller opens it with StartForgotPassword, reads the contact
 * with GetEmailOrPhone and checks it with ValidateInput. It then shows either the inline error
 * text or the success panel carrying the value the server sent back.
 */
using TMPro;
using UnityEngine;

public class ForgotPassword_Indo : MonoBehaviour
{
    [SerializeField]
    public TMP_InputField inputEmailOrPhone;
    [SerializeField]
    public TMP_Text errorText;
    [SerializeField]
    public GameObject successPanel;
    [SerializeField]
    public TMP_Text content;

    private RegisterLoginController_Indo root;
    private void Start()
    {
        root = GetComponentInParent<RegisterLoginController_Indo>();
    }
    public void StartForgotPassword()
    {
        ResetForm();
        gameObject.SetActive(true);
    }
    private void ResetForm()
    {
        errorText.gameObject.SetActive(false);
        successPanel.SetActive(false);
    }
    private string m_Code = "";
    public string GetEmailOrPhone()
    {
        m_Code = inputEmailOrPhone.text;
        return m_Code;
    }
    /// <summary>
    /// Rejects empty or whitespace-only text and paints the field with the error color; any other
    /// text passes, whether it is an email or a phone number.
    /// </summary>
    public bool ValidateInput()
    {
        string source = inputEmailOrPhone.text;
        if (string.IsNullOrEmpty(source) || string.IsNullOrWhiteSpace(source))
        {
            inputEmailOrPhone.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = root.form.SetColorError();
            return false;
        }

        return true;
    }
    public void ResetInput()
    {
        inputEmailOrPhone.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = root.form.SetColorNormal();
    }
    public void ShowError(string mess)
    {
        errorText.text = mess;
        errorText.gameObject.SetActive(true);
    }
    public void ShowSuccessPanel(string mess)
    {
        // The message is TMP rich text: mess is wrapped in a color tag between two fixed lines, so
        // any tags inside mess are rendered as well.
        content.text = "Informasi akun anda telah dikirim ke \n<color=#08C3F9>" + mess + "</color> \nSilakan periksa.";
        successPanel.SetActive(true);
    }
    public void OnClickBack()
    {
        gameObject.SetActive(false);

    }
    /// <summary>
    /// Hides only the success panel; the recovery screen itself stays open.
    /// </summary>
    public void BackFromSuccessPanel()
    {
        successPanel.SetActive(false);
    }
}
