/*
 * Registration form for the VIP story package, used either as a popup or as an embedded body, as
 * chosen by isPopup. Start prefills the phone from the user info and clears the name. Each frame,
 * Update refreshes a countdown and slides the form up while a field is focused and back when none
 * is. OnRegister checks the name and phone, then calls the buy-package API, and CallBackBuyPackage
 * either marks success in PlayerPrefs and opens the success popup on RegisterVipStoryManager, or
 * shows an error dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RegisterPopupStoryManager : MonoBehaviour
{
    public InputField mInputName;

    public InputField mInputPhone;

    public InputField mInputAddress;

    public GameObject errorName;
    public GameObject errorPhone;
    public GameObject errorAddress;

    private List<InputField> mInputFieldsInSection;

    public TextMeshProUGUI textTime;

    public RectTransform rectTransform;

    /// <summary>
    /// True for the popup layout, false for the embedded body; it picks the slide target and
    /// whether onEndEdit handlers are added.
    /// </summary>
    public bool isPopup;

    /// <summary>
    /// Y position the embedded body slides to while a field is focused.
    /// </summary>
    public float limitRegister = 0;

    private void Start()
    {
        InitData();
    }

    private void InitData()
    {
        // The stored phone gets a leading 0 when it lacks one, e.g. 912345678 becomes 0912345678.
        string phone = getPhone(APIRequest.instance.userInfo.info.phone);
        mInputPhone.text = phone;

        mInputFieldsInSection = new List<InputField>();
        mInputFieldsInSection.Add(mInputName);
        mInputFieldsInSection.Add(mInputPhone);

        mInputName.text = string.Empty;
        // Only the embedded body hooks onEndEdit on the three fields, so it slides back down when
        // the touch keyboard closes.
        if (!isPopup)
        {
            mInputAddress.keyboardType = TouchScreenKeyboardType.Default;
            mInputAddress.onEndEdit.AddListener(delegate(string val)
            {
                if (!isPopup)
                {
                    if (TouchScreenKeyboard.isSupported)
                    {
                        // A done, cancelled or lost-focus keyboard status, or the field no longer
                        // being focused, counts as closed; the name and phone handlers below use
                        // the same test.
                        if (mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done ||
                            mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                            mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                            !mInputAddress.isFocused)
                        {
                            SetBodyRegister(false);
                        }
                    }
                }
            });

            mInputName.keyboardType = TouchScreenKeyboardType.Default;
            mInputName.onEndEdit.AddListener(delegate(string val)
            {
                if (!isPopup)
                {
                    if (TouchScreenKeyboard.isSupported)
                    {
                        if (mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done ||
                            mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                            mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                            !mInputName.isFocused)
                        {
                            SetBodyRegister(false);
                        }
                    }
                }
            });

            mInputPhone.keyboardType = TouchScreenKeyboardType.Default;
            mInputPhone.onEndEdit.AddListener(delegate(string val)
            {
                if (!isPopup)
                {
                    if (TouchScreenKeyboard.isSupported)
                    {
                        if (mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done ||
                            mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                            mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                            !mInputPhone.isFocused)
                        {
                            SetBodyRegister(false);
                        }
                    }
                }
            });
        }
    }

    private string getPhone(string phone)
    {
        if (!phone.StartsWith("0"))
        {
            // add 0 to begin of phone numbers
            return "0" + phone;
        }

        return phone;
    }

    private void Update()
    {
        // Shows a countdown toward midnight. For example at 10:15:20 it shows 00:13:44:40.
        var x = System.DateTime.Now;
        var left = x.Date.AddDays(1) - x;
        var h = (int)left.TotalHours;
        var m = left.Minutes;
        var s = left.Seconds;

        textTime.text = "00:" + h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");

        // flg records whether any field is focused; address is checked last, so its offset wins
        // over the name's.
        var flg = false;
        var pos = 0f;
        if (mInputName.isFocused)
        {
            flg = true;
            pos = 630f;
        }

        if (mInputPhone.isFocused)
        {
            flg = true;
        }

        if (mInputAddress.isFocused)
        {
            flg = true;
            pos = 750f;
        }

        if (flg == true)
        {
            var delta = GetKeyboardHeight() - pos;
            delta = Mathf.Clamp(delta, 0, delta);
            // The embedded body goes to limitRegister, while the popup always goes to 225 whatever
            // offset was computed.
            if (!isPopup)
            {
                SetBodyRegister(true);
            }
            else if (isPopup)
            {
                delta = 225;
                Vector2 anchoredPos = rectTransform.anchoredPosition;
                anchoredPos.y = delta;
                rectTransform.DOAnchorPosY(delta, 0.25f);
            }
        }
        else if (isPopup)
        {
            rectTransform.DOAnchorPosY(0, 0.25f);
        }
    }


    public void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the name and phone errors three seconds after the call; each failed check schedules
    /// its own delay.
    /// </summary>
    private void DisableAllText()
    {
        this.Delay(() =>
        {
            errorName.SetActive(false);
            errorPhone.SetActive(false);
        }, 3f);
    }

    /// <summary>
    /// Both empty checks run, so both errors can show at once. The length check runs only when both
    /// fields are filled: 9 to 15 characters passes, while 0912345, with 7 characters, shows the
    /// phone error and stops.
    /// </summary>
    public void OnRegister()
    {
        string strName = mInputName.text;
        string phone = mInputPhone.text;

        bool canRegister = true;
        if (strName == "")
        {
            errorName.SetActive(true);
            DisableAllText();
            canRegister = false;
        }

        if (phone == "")
        {
            errorPhone.SetActive(true);
            DisableAllText();
            canRegister = false;
        }

        if (canRegister)
        {
            if (phone.Length < 9 || phone.Length > 15)
            {
                errorPhone.SetActive(true);
                DisableAllText();
                return;
            }

            // The user id falls back to -1 and the token to an empty string when nothing is
            // stored.
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

            StartCoroutine(APIRequest.instance.ApiBuyPackageStory(strName, phone, "", "1", "1", userId.ToString(),
                token, "", "", "", "",
                CallBackBuyPackage));
        }
    }

    /// <summary>
    /// Success needs both a completed request and resultCode 1; any other outcome shows the same OK
    /// error dialog.
    /// </summary>
    void CallBackBuyPackage(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                // Only the popup closes itself; the embedded form stays in place under the success
                // popup.
                if (isPopup)
                {
                    this.gameObject.SetActive(false);
                }

                PlayerPrefs.SetString(DataInfo.REGISTER_STORY_SUCCESS, DataInfo.YES);
                FindObjectOfType<RegisterVipStoryManager>().OpenPopupSuccessRegister();
            }
            else
            {
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!",
                    "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () => { });
            }
        }
        else
        {
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!",
                "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () => { });
        }
    }

    /// <summary>
    /// Tweens the form over 0.25 seconds to limitRegister when focused, or back to 0.
    /// </summary>
    public void SetBodyRegister(bool isFocus)
    {
        if (isFocus)
        {
            rectTransform.DOAnchorPosY(limitRegister, 0.25f);
        }
        else
        {
            rectTransform.DOAnchorPosY(0, 0.25f);
        }
    }

    public int GetKeyboardHeight()
    {
        return 0;
    }
}
