/*
 * Drives the register and login flow. Each public entry point checks the connection, validates a
 * form reached through form, shows the waiting cycle and starts an APIRequest coroutine; its
 * callback opens the next screen and hides the cycle. Registration runs create user, then
 * register, then either OTP send and verify or the activation code screen. Login goes to the home
 * scene or to the activation code screen, depending on the remaining VIP days.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class RegisterLoginController_Indo : MonoBehaviour
{
    [SerializeField]
    public RegisterLoginForm_Indo form;

    private void PopupNetworkingWarning()
    {
        Debug.Log("Show network error popup!!!");
        PopupManager.PopUpDialog("Notifikasi", "Error. Periksa koneksi internetmu!", "Tutup", "", "", PopupManager.DialogType.OkDialog, null, () => { });
    }

    #region REGISTER
    public void ShowRegister()
    {
        if (CheckInternetConnection.CheckConnectionNow())
        {
            CreateNewUser();
        }
        else PopupNetworkingWarning();
    }

    void CreateNewUser()
    {
        WaitingCycle.WaitingForResponse(null);
        StartCoroutine(APIRequest.instance.ApiCreateNewUser(StartConfirmInformation));
    }

    /// <summary>
    /// Opens the registration form only when the user was created; the cycle is hidden either way.
    /// </summary>
    void StartConfirmInformation(bool result)
    {
        if (result)
        {
            form.register_Indo.RegisterInfo();
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Field values and stored credentials are read before the connection check. The request starts
    /// only when ValidateAllInputs passes, and that method already shows its own messages.
    /// </summary>
    public void ConfirmRegister()
    {
        string fullName = form.register_Indo.GetFullName();
        string password = form.register_Indo.GetPassword();
        string rePassword = form.register_Indo.GetRePassword();
        string phoneNumbers = form.register_Indo.GetPhoneNumbers();
        string email = form.register_Indo.GetEmail();

        int id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (form.register_Indo.ValidateAllInputs())
            {
                WaitingCycle.WaitingForResponse(null);
                StartCoroutine(APIRequest.instance.ApiRegisterUserIndo(fullName, password, rePassword, phoneNumbers, token, id, email, CallbackRegister));

            }
        }
        else
        {
            form.register_Indo.ShowError("Gagal terhubung dengan server");
        }
    }

    /// <summary>
    /// A res1 of 1 means success, and res3 then chooses between OTP phone verification and going
    /// straight to the activation code screen. Any other res1 is passed on as the error code, so
    /// values 101 to 105 also color the matching register field.
    /// </summary>
    void CallbackRegister(int res1, string res2, bool res3)
    {
        if(res1 == 1)
        {
            if (res3)
            {
                SendOTP();
            }
            else form.activeCode_Indo.StartActiveCode();
        }
        else
        {
            form.register_Indo.ShowError(res2, res1);
        }
        WaitingCycle.HideCycle();
    }

    public void SendOTP()
    {
        WaitingCycle.WaitingForResponse(null);
        StartCoroutine(APIRequest.instance.ApiGetOTP(APIRequest.instance.userInfo.info.phone, ReceivedOTP));
    }

    /// <summary>
    /// On failure nothing is shown here; only the cycle is hidden.
    /// </summary>
    void ReceivedOTP(bool res, string res2)
    {
        if (res)
        {
            form.verifyPhone_Indo.StartVerifyPhone();
        }
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Unlike SendOTP, success leaves the current verify screen as it is; only a failure is
    /// reported.
    /// </summary>
    public void ResendOTP()
    {
        WaitingCycle.WaitingForResponse(null);
        StartCoroutine(APIRequest.instance.ApiGetOTP(APIRequest.instance.userInfo.info.phone, (bool res, string res2) => {
            if (!res) form.verifyPhone_Indo.ShowError(res2);
            WaitingCycle.HideCycle();
        }));
    }

    /// <summary>
    /// The OTP must be at least four characters before any request is made. A correct code stores
    /// the first access token from userInfo into the data manager profile and chains
    /// ApiUpdateUserPhone, so the waiting cycle stays up until AuthenticateDone hides it.
    /// </summary>
    public void VerifyOTP()
    {
        if (CheckInternetConnection.CheckConnectionNow())
        {
            string img_code = form.verifyPhone_Indo.GetOTPVal();
            if (form.verifyPhone_Indo.ValidateInputOTP())
            {
                WaitingCycle.WaitingForResponse(null);
                string username = APIRequest.instance.userInfo.info.phone;
                StartCoroutine(APIRequest.instance.ApiCheckOTP(username, img_code, (bool res, string res2) =>
                {
                    if (res)
                    {
                        int id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                        string token = APIRequest.instance.userInfo.access_token[0].token;
                        DataManager.Instance.jalnenixKeyProfile.token = token;
                        StartCoroutine(APIRequest.instance.ApiUpdateUserPhone(username, 1, AuthenticateDone));
                    }
                    else
                    {
                        form.verifyPhone_Indo.ShowError(res2);
                        WaitingCycle.HideCycle();
                    }

                }));
            }
            else
            {
                form.verifyPhone_Indo.ShowError("Kode salah!");
            }
        }
        else PopupNetworkingWarning();
    }
	#endregion

	#region LOGIN
	/// <summary>
	/// Called after the phone update; success moves on to the activation code screen.
	/// </summary>
	void AuthenticateDone(bool res, string res1, int res2)
    {
        if (res)
        {
            form.activeCode_Indo.StartActiveCode();
        }
        else
        {
            form.verifyPhone_Indo.ShowError(res1);
        }

        WaitingCycle.HideCycle();
    }

    public void ShowLogin()
    {
        form.login_Indo.StartVerifyPhone();
    }

    public void OnClickLogin()
    {
        string userName = form.login_Indo.GetUserName();
        string password = form.login_Indo.GetPassword();

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (form.login_Indo.ValidateAllInputs())
            {
                WaitingCycle.WaitingForResponse(null);
                StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(userName, password, LoginSuccess));
            }
        }
        else PopupNetworkingWarning();
    }

    /// <summary>
    /// A result of 1 with days_vip_class above zero goes home, while 0 days opens the activation
    /// code screen. A result of 0 passes errorCode to the login form, so 101 or 102 colors that
    /// field. Any other result only hides the cycle.
    /// </summary>
    void LoginSuccess(int result, string res2, string name, int errorCode)
    {
        if (result == 1)
        {
            if (APIRequest.instance.userInfo.info.days_vip_class > 0) GoToHomeScene();
            else
                form.activeCode_Indo.StartActiveCode();
        }
        else if(result == 0)
        {
            form.login_Indo.ShowError(res2,errorCode);
        }
        WaitingCycle.HideCycle();
    }

    void ActiveCodeSuccess(int result, string res2, string phone)
    {
        if (result == 1)
        {
            GoToHomeScene();
        }
        else
        {
            form.activeCode_Indo.ShowError(res2);
        }

        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// The stored user id, -1 when none is saved, is sent with the code. A code that fails local
    /// validation is reported without a request.
    /// </summary>
    public void ConfirmActiveCode()
    {
        string activeCode = form.activeCode_Indo.GetCode();
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (form.activeCode_Indo.ValidateInputCode())
            {
                WaitingCycle.WaitingForResponse(null);
                StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(activeCode, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1), ActiveCodeSuccess));
            }
            else
            {
                form.activeCode_Indo.ShowError("Kode aktivasi tidak terdaftar");
            }
        }
        else PopupNetworkingWarning();
    }

    public void ConfirmFreeTrial()
    {
        GoToHomeScene();
    }

    public void OnClickForgotPassword()
    {
        form.forgotPassword_Indo.StartForgotPassword();
    }
    /// <summary>
    /// There is no connection check here; an invalid entry is reported on the form without a
    /// request.
    /// </summary>
    public void ForgotPassword()
    {
        string emailOrPhone = form.forgotPassword_Indo.GetEmailOrPhone();
        if (form.forgotPassword_Indo.ValidateInput())
        {
            WaitingCycle.WaitingForResponse(null);
            StartCoroutine(APIRequest.instance.ApiForgotPasswordIndo(emailOrPhone, CallbackForgotPassword));
        }
        else form.forgotPassword_Indo.ShowError("Masukkan email Anda");
    }
    /// <summary>
    /// On success, res3 is the value placed in the success panel text.
    /// </summary>
    void CallbackForgotPassword(bool res1, string res2,string res3)
    {
        if (res1)
        {
            form.forgotPassword_Indo.ShowSuccessPanel(res3);
        }
        else
            form.forgotPassword_Indo.ShowError(res2);

        WaitingCycle.HideCycle();
    }
    /// <summary>
    /// Switches straight from recovery to login without calling ResetForm, so earlier login text
    /// stays.
    /// </summary>
    public void OnClickNext()
    {
        form.forgotPassword_Indo.gameObject.SetActive(false);
        form.login_Indo.gameObject.SetActive(true);
    }
    public void SendEmail()
    {
        string email = "support@mail.example";
        string subject = MyEscapeURL("My Subject");
        string body = MyEscapeURL("My Body\r\nFull of non-escaped chars");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    /// <summary>
    /// EscapeURL encodes spaces as '+', which a mailto link would show literally, so each '+' is
    /// turned into %20.
    /// </summary>
    string MyEscapeURL(string url)
    {
        return UnityWebRequest.EscapeURL(url).Replace("+", "%20");
    }
	#endregion

	/// <summary>
	/// The waiting cycle is hidden once the async load completes.
	/// </summary>
	public void GoToHomeScene()
    {
		SceneManager.LoadSceneAsync(IxtaNix.DEFINE.SCENE_HOME).completed += LoadSceneCompleted;
	}
	private void LoadSceneCompleted(AsyncOperation asyncOperation)
	{
		WaitingCycle.HideCycle();
	}
}
