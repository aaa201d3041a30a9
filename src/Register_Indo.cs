/*
 * Registration screen with name, password, repeat password, phone and email fields. The controller
 * opens it with RegisterInfo, reads each field through the getters and calls ValidateAllInputs
 * before sending. ShowError shows the first message and colors fields by code, and ResetInput
 * clears both. Two independent show/hide buttons toggle masking on the password and on its repeat.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class Register_Indo : MonoBehaviour
{
	[SerializeField]
	public TMP_InputField fullName;
	[SerializeField]
	public TMP_InputField password;
	[SerializeField]
	public TMP_InputField rePassword;
	[SerializeField]
	public TMP_InputField phoneNumbers;
	[SerializeField]
	public TMP_InputField email;
	[SerializeField]
	public TMP_Text error;
	[SerializeField]
    public Button mButtonShowHidePass;
	[SerializeField]
    public Button mButtonShowHideRePass;

    /// <summary>
    /// Set in Start; the coloring and sprite methods read root.form, so they need Start to have
    /// run.
    /// </summary>
    private RegisterLoginController_Indo root;
	private void Start()
	{
		root = GetComponentInParent<RegisterLoginController_Indo>();
	}
	public void RegisterInfo()
	{ 
		ResetForm();
		gameObject.SetActive(true);
	}
	private void ResetForm()
	{
		fullName.text = "";
		password.text = "";
		rePassword.text = "";
		phoneNumbers.text = "";
		email.text = "";
		error.gameObject.SetActive(false);
	}
	/// <summary>
	/// The first message stays until ResetInput hides it; later calls only add colors. Codes map
	/// 101 to name, 102 to password, 103 to email, 104 to phone and 105 to repeat password. Any
	/// other code, including the default 0, colors nothing.
	/// </summary>
	public void ShowError(string mess, int code = 0)
	{
		if (!error.gameObject.activeSelf)
		{
			error.text = mess;
			error.gameObject.SetActive(true);
		}
		switch (code)
		{
			case 101:
				SetInputColor(fullName, true);
				break;
			case 102:
				SetInputColor(password, true);
				break;
			case 103:
				SetInputColor(email, true);
				break;
			case 104:
				SetInputColor(phoneNumbers, true);
				break;
			case 105:
				SetInputColor(rePassword, true);
				break;
			default:
				break;
		}
	}
	public void OnClickShowHidePass()
	{
		if (password.contentType == TMP_InputField.ContentType.Password)
		{
			ChangeTypeInput(password, TMP_InputField.ContentType.Standard);
			mButtonShowHidePass.GetComponent<Image>().sprite = root.form.GetShowHidePasswordSprite(true);
		}
		else
		{
			ChangeTypeInput(password, TMP_InputField.ContentType.Password);
			mButtonShowHidePass.GetComponent<Image>().sprite = root.form.GetShowHidePasswordSprite(false);
		}
	}
	public void OnClickShowHideRePass()
	{
		if (rePassword.contentType == TMP_InputField.ContentType.Password)
		{
			ChangeTypeInput(rePassword, TMP_InputField.ContentType.Standard);
			mButtonShowHideRePass.GetComponent<Image>().sprite = root.form.GetShowHidePasswordSprite(true);
		}
		else
		{
			ChangeTypeInput(rePassword, TMP_InputField.ContentType.Password);
			mButtonShowHideRePass.GetComponent<Image>().sprite = root.form.GetShowHidePasswordSprite(false);
		}
	}
	/// <summary>
	/// ForceLabelUpdate redraws the field so the masking change shows immediately.
	/// </summary>
	private void ChangeTypeInput(TMP_InputField input, TMP_InputField.ContentType type)
	{
		input.contentType = type;
		input.ForceLabelUpdate();
	}
	private string m_FullNameVal = "";
	public string GetFullName()
	{
		m_FullNameVal = fullName.text;
		return m_FullNameVal;
	}
	private string m_PasswordVal = "";
	public string GetPassword()
	{
		m_PasswordVal = password.text;
		return m_PasswordVal;
	}
	private string m_RePasswordVal = "";
	public string GetRePassword()
	{
		m_RePasswordVal = rePassword.text;
		return m_RePasswordVal;
	}
	private string m_PhoneNumbersVal = "";
	public string GetPhoneNumbers()
	{
		m_PhoneNumbersVal = phoneNumbers.text;
		return m_PhoneNumbersVal;
	}
	private string m_EmailVal = "";
	public string GetEmail()
	{
		m_EmailVal = email.text;
		return m_EmailVal;
	}
	public void SetInputColor(TMP_InputField inputField, bool isError)
	{
		inputField.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = root.form.SetColor(isError);
	}

	/// <summary>
	/// All three checks run without short-circuiting, so every failing field is colored. The
	/// visible message comes from the first failure in the order name, email, password.
	/// </summary>
	public bool ValidateAllInputs()
	{
		bool isValidUsername = ValidateUsername();
		bool isValidEmail = ValidateEmail();
		bool isValidPass = ValidatePassword();
		if (isValidUsername && isValidPass && isValidEmail) return true;
		return false;
	}
	private bool ValidateUsername()
	{
		// Only an empty string fails; a name made of spaces passes, unlike the login check.
		if (string.IsNullOrEmpty(fullName.text))
		{
			ShowError("Silakan isi data yang dibutuhkan", 101);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Empty fields and a mismatch are each reported. For example, "abc" against "abd" colors the
	/// repeat field and returns false, while two empty fields are equal but still fail as empty.
	/// </summary>
	private bool ValidatePassword()
	{
		string rootPassword = password.text;
		string rePass = rePassword.text;
		bool isEmpty1 = string.IsNullOrEmpty(rootPassword);
		bool isEmpty2 = string.IsNullOrEmpty(rePass);
		bool isEquals = rootPassword.Equals(rePass);
		if (isEmpty1) ShowError("Silakan isi data yang dibutuhkan",102);
		if (isEmpty2) ShowError("Silakan isi data yang dibutuhkan", 105);
		if (!isEquals) ShowError("Kata sandi tidak sama!", 105);

		if (isEmpty1 || isEmpty2 || !isEquals) return false;
		else return true; 
	}
	private bool ValidateEmail()
	{
		if (string.IsNullOrEmpty(email.text))
		{
			ShowError("Silakan isi data yang dibutuhkan", 103);
			return false;
		}

		return true;
	}
	private bool ValidatePhone()
	{
		if (string.IsNullOrEmpty(phoneNumbers.text))
		{
			ShowError("Silakan isi data yang dibutuhkan", 104);
			return false;
		}

		return true;
	}
	/// <summary>
	/// Returns all five fields to the normal color and hides the message, so the next ShowError can
	/// write new text.
	/// </summary>
	public void ResetInput()
	{
		SetInputColor(fullName, false);
		SetInputColor(password, false);
		SetInputColor(rePassword, false);
		SetInputColor(phoneNumbers, false);
		SetInputColor(email, false);
		error.gameObject.SetActive(false);
	}

	public void OnClickBack()
	{
		gameObject.SetActive(false);

	}
}
