/*
 * Holds references for the second confirmation panel: the phone input, the OTP button and the
 * error text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPanel2nd : MonoBehaviour
{
    public TMP_InputField intputNumbers;
    public Button BtnToOTP;
    public TMP_Text errorPhone;
}
