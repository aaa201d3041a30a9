/*
 * Activation-code screen. StartActiveCode hides the failure panel and shows the object. The
 * controller then reads the code with GetCode, checks it with ValidateInputCode, and reports input
 * or server failures through ShowError. Field coloring goes through the parent controller's form,
 * which is cached in Start, so the color methods depend on Start having run.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActiveCode_Indo : MonoBehaviour
{
    [SerializeField]
    public TMP_InputField inputActiveCode;
    [SerializeField]
    public GameObject failedActiveCodePanel;
    [SerializeField]
    public TMP_Text errorContent;
    [SerializeField]
    public Button activeCode,freeAccount;

    private RegisterLoginController_Indo root;
    private void Start()
    {
        root = GetComponentInParent<RegisterLoginController_Indo>();
    }
    public void StartActiveCode()
    {
        ResetForm();
        gameObject.SetActive(true);
    }
    private void ResetForm()
    {
        failedActiveCodePanel.SetActive(false);
    }
    /// <summary>
    /// Overwritten with the current input text on every GetCode call.
    /// </summary>
    private string m_Code = "";
    public string GetCode()
    {
        m_Code = inputActiveCode.text;
        return m_Code;
    }
    public void SetInputColor(TMP_InputField inputField, bool isError)
    {
        inputField.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = root.form.SetColor(isError);
    }

    /// <summary>
    /// Passes when the text holds at least one ASCII letter or digit anywhere: " -a- " passes and
    /// "---" fails. On failure the field is painted with the error color.
    /// </summary>
    public bool ValidateInputCode()
    {
        // This local hides the root field, which is why the color lookup below goes through
        // this.root.
        string root = inputActiveCode.text;
        Regex rx = new Regex(@"[a-zA-Z0-9]");
        if (string.IsNullOrEmpty(root) || string.IsNullOrWhiteSpace(root) || !rx.IsMatch(root.Trim()))
        {
            inputActiveCode.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = this.root.form.SetColorError();
            return false;
        }

        return true;
    }
    public void ResetInput()
    {
        inputActiveCode.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = root.form.SetColorNormal();
    }
  
    public void ShowError(string mess)
    {
        errorContent.text = mess;
        failedActiveCodePanel.SetActive(true);
    }
    public void OnClickBack()
    {
        gameObject.SetActive(false);

    }
    public void CloseActiveFailedPanel()
    {
        failedActiveCodePanel.SetActive(false);

    }
}
