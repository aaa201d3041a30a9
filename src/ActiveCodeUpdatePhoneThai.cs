/*
 * Resets a phone entry panel by clearing the phone field and hiding its error label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActiveCodeUpdatePhoneThai : MonoBehaviour
{
    public TMP_InputField inputPhone;
    public TMP_Text errorPhone;

    public void ToDefault()
    {
        inputPhone.text = "";
        errorPhone.gameObject.SetActive(false);
    }

}
