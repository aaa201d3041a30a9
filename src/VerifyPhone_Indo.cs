/*
 * OTP entry screen. StartVerifyPhone clears the code and the error. The controller reads the code
 * with GetOTPVal, checks it with ValidateInputOTP and reports server failures through ShowError.
 */
using TMPro;
using UnityEngine;

public class VerifyPhone_Indo : MonoBehaviour
{
	[SerializeField]
	public TMP_InputField otp;
	[SerializeField]
	public TMP_Text error;

	private RegisterLoginController_Indo root;
	private void Start()
	{
		root = GetComponentInParent<RegisterLoginController_Indo>();
	}
	public void StartVerifyPhone()
	{
		ResetForm();
		gameObject.SetActive(true);
	}
	private void ResetForm()
	{
        otp.text = "";
        error.gameObject.SetActive(false);
    }
    private string m_OtpVal = "";
    public string GetOTPVal()
    {
        m_OtpVal = otp.text;
        return m_OtpVal;
    }
    /// <summary>
    /// Only the length is checked: any four or more characters pass, for example "12a4".
    /// </summary>
    public bool ValidateInputOTP()
    {
        if (otp.text.Length < 4)
            return false;
        return true;
    }

    public void ShowError(string mess)
    {
        error.text = mess;
        error.gameObject.SetActive(true);
    }
    /// <summary>
    /// Hides the message only; the typed code is kept.
    /// </summary>
    public void ResetInput()
    {
        error.gameObject.SetActive(false);
    }
    public void OnClickBack()
	{
		gameObject.SetActive(false);
	}
}
