/*
 * Copies the active code, attached phone and voucher id from the fetched user info into
 * PlayerPrefs, then shows this confirmation panel when an active state is present. Other buttons
 * open the phone-update step or place a call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmInfomation : MonoBehaviour
{
    [SerializeField] GameObject panel_1st;
    [SerializeField] GameObject updatePhone;

    string phoneNumbers = "";

    public void GoToConfirmUserPanel()
    {
        var info = APIRequest.instance.userInfo.info;

        PlayerPrefs.SetString(DataInfo.KEY_ATTACH_PHONE, info.attach_phone);
        PlayerPrefs.SetString(DataInfo.KEY_ACTIVE_CODE, info.active_code);
        PlayerPrefs.SetString(DataInfo.KEY_VOUCHER_ID, info.voucher_id);

        if (!string.IsNullOrEmpty(info.active_state)) {
            gameObject.SetActive(true);
        }
    }

    public void MakePhoneCall()
    {
        Define.PhoneCall();
    }

    public void ShowVerifyPhoneStep() {
        updatePhone.SetActive(true);
    }
}
