/*
 * Username and password login screen. ShowError writes one message line and, on every call, colors
 * one field by code: 101 username, 102 password, anything else username. ValidateAllInputs relies
 * on this to layer its messages. The show/hide button swaps the password field between masked and
 * plain text and picks the matching sprite from the shared form.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class Login_Indo : MonoBehaviour
{
	[SerializeField]
	public TMP_InputField username;
	[SerializeField]
	public TMP_InputField password;
	[SerializeField]
	public TMP_Text error;
	[SerializeField]
	public Button mButtonShowHidePass;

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
		username.text = "";
		password.text = "";
		error.gameObject.SetActive(false);
	}
	/// <summary>
	/// The text is kept once shown unless canChangeNewText is true, so the first message stays
	/// until ResetInput hides it; the field coloring still happens on every call.
	/// </summary>
	public void ShowError(string mess, int isFocusUsername = 0, bool canChangeNewText = false)
	{
		if (!error.gameObject.activeSelf || canChangeNewText)
		{
			error.text = mess;
			error.gameObject.SetActive(true);
		}


		switch (isFocusUsername)
		{
			case 101:
				SetInputColor(username, true);
				break;
			case 102:
				SetInputColor(password, true);
				break;
			default:
				SetInputColor(username, true);
				break;
		}
	}
	/// <summary>
	/// The content type is the toggle state. Password means masked, so the click unmasks the field
	/// and shows the "shown" sprite; any other type switches back to masked.
	/// </summary>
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

	private void ChangeTypeInput(TMP_InputField input, TMP_InputField.ContentType type)
	{
		input.contentType = type;
		// ForceLabelUpdate redraws the text so the new masking shows at once.
		input.ForceLabelUpdate();
	}
	private string m_UserNameVal = "";
	public string GetUserName()
	{
		m_UserNameVal = username.text;
		return m_UserNameVal;
	}
	private string m_PasswordVal = "";
	public string GetPassword()
	{
		m_PasswordVal = password.text;
		return m_PasswordVal;
	}
	public void SetInputColor(TMP_InputField inputField, bool isError)
	{
		inputField.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = root.form.SetColor(isError);
	}

	/// <summary>
	/// Both checks always run so both fields can be colored, and each returns true when its field
	/// is filled. With both fields empty: the username message is shown, the password call only
	/// colors its field, then the combined message replaces the text and the username is colored
	/// again. The result is true only when both fields are filled.
	/// </summary>
	public bool ValidateAllInputs()
	{
		bool isEmptyUsername = ValidateUsername();
		bool isEmptyPass = ValidatePassword();
		if (!isEmptyUsername && !isEmptyPass) ShowError("Masukkan nama akun dan kata sandi",101,true);
		if (isEmptyUsername && isEmptyPass) return true;
		return false;
	}
	private bool ValidateUsername()
	{
		string source = username.text;
		if (string.IsNullOrEmpty(source) || string.IsNullOrWhiteSpace(source))
		{
			ShowError("Masukkan nama akun", 101);
			return false;
		}

		return true;
	}

	private bool ValidatePassword()
	{
		string source = password.text;
		if (string.IsNullOrEmpty(source) || string.IsNullOrWhiteSpace(source))
		{
			ShowError("Masukkan kata sandi", 102);
			return false;
		}

		return true;
	}
	public void ResetInput()
	{
		SetInputColor(username, false);
		SetInputColor(password, false);
		error.gameObject.SetActive(false);
	}

	public void OnClickBack()
	{
		gameObject.SetActive(false);

	}
}
