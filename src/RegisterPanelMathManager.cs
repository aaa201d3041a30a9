/*
 * Drives a registration panel that has name, phone and address fields and a countdown shown in the
 * 00:HH:MM:SS pattern. Update refreshes the countdown every frame and, while a field is focused,
 * moves the content by the keyboard height minus an offset chosen for that field. OnRegister shows
 * the error object of each empty field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RegisterPanelMathManager : MonoBehaviour
{
    [SerializeField] GameObject PanelRewardPopup;
    [SerializeField] GameObject PanelSuccessPopup;

    [SerializeField] private InputField mInputName;
    [SerializeField] private InputField mInputPhone;
    [SerializeField] private InputField mInputAddress;

    [SerializeField] GameObject errorName;
    [SerializeField] GameObject errorPhone;
    [SerializeField] GameObject errorAddress;

    [SerializeField] private TMPro.TextMeshProUGUI textTime;
    [SerializeField] private RectTransform rectContent;
    private bool mIsFocused;
    void Start()
    {
        InitData();
    }

    void OnDestroy()
    {
        PanelRewardPopup = null;
        PanelSuccessPopup = null;
    }

    void InitData()
    {
        string phone = APIRequest.instance.userInfo.info.phone;
        mInputPhone.text = phone;
    }

    void Update()
    {
        DateTime currently = DateTime.Now;

        // Time left until the end of the day. For example, at 14:20:05 the text reads 00:09:39:54.
        int seconds_hour = 23 - currently.Hour;
        int seconds_minute = 59 - currently.Minute;
        int seconds = 59 - currently.Second;
        textTime.text = "00:" + seconds_hour.ToString("00") + ":" + seconds_minute.ToString("00") + ":" +
                        seconds.ToString("00");

        bool isShow = false;
        float yValue = 0;
        // When several fields report focus, the last check sets the offset: name 800, phone 750,
        // address 680.
        if (mInputName.isFocused)
        {
            isShow = true;
            yValue = 800;
        }

        if (mInputPhone.isFocused)
        {
            isShow = true;
            yValue = 750;
        }

        if (mInputAddress.isFocused)
        {
            isShow = true;
            yValue = 680;
        }

        if (isShow)
        {
            mIsFocused = true;
            // The value is clamped at 0 from below and then scaled by Screen.width / 750, so a
            // 1500-pixel-wide screen doubles it. With GetKeyboardHeight returning 0, the offset
            // makes it negative, and the clamp gives 0.
            float yPOs = GetKeyboardHeight() - yValue;
            yPOs = Mathf.Clamp(yPOs, 0, yPOs);
            yPOs = yPOs * (Screen.width) / 750;
            Vector2 currentPos = rectContent.anchoredPosition;
            currentPos.y = yPOs;
            rectContent.anchoredPosition = currentPos;

            HideImageBackgroundFromiOS(true, currentPos);
        }
    }

    /// <summary>
    /// Every empty field gets its error shown, not only the first one.
    /// </summary>
    public void OnRegister()
    {
        string name = mInputName.text;
        string phone = mInputPhone.text;
        string adress = mInputAddress.text;
        bool check = true;
        if (name == "")
        {
            errorName.SetActive(true);
            check = false;
        }

        if (phone == "")
        {
            errorPhone.SetActive(true);
            check = false;
        }

        if (adress == "")
        {
            errorAddress.SetActive(true);
            check = false;
        }
    }

    private void HideImageBackgroundFromiOS(bool isFocused, Vector2 currentPos)
    {
    }

    public int GetKeyboardHeight()
    {
        return 0;
    }
}
