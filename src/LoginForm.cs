/*
 * Holds references only: the three login controllers, the confirmation panel, and the buttons and
 * labels of the login screen. It has no logic of its own.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

// Class này quản lý 3 loại login
public class LoginForm : MonoBehaviour
{
    public UserNameAndPasswordController type_1;
    public PhoneNumbersController type_2;
    public ActiveCodeController type_3;

    public ConfirmInfomation confirm;

    public GameObject BtnNhapMaKichHoat;
    public GameObject TextDangNhap;
    public TMP_Text textLogin;
    public GameObject btnLogin;
    public GameObject btnPhone;
    public GameObject btnLoginThai;
    public GameObject btnTimHieuThemTH;
}
