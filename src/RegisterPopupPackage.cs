/*
 * Runs the name-and-phone registration form, either inline on the package page or as a popup
 * (isPopup). Each frame it refreshes a countdown to local midnight, shows or hides the guide
 * bubbles for name, phone and the register button from three flags, and moves the form or page
 * while a field has focus. OnRegister checks that both fields are filled and sends them to the VAS
 * registration API. The callback either has PackageMHBLController show the success popup or shows
 * an error dialog.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RegisterPopupPackage : MonoBehaviour
{
    [SerializeField] public InputField mInputName = null;
    [SerializeField] public InputField mInputPhone = null;
    public GameObject errorName;
    public GameObject errorPhone;
    protected List<InputField> mInputFieldsInSection = null;
    public TextMeshProUGUI textTime;
    public RectTransform mMainObj;
    /// <summary>
    /// True when this form is a separate popup: it then moves mMainObj itself, while the inline
    /// form asks PackageMHBLController to move the page.
    /// </summary>
    public bool isPopup = false;
    public bool isShowGudingName = false;
    public bool isShowGuidingPhone = false;
    public bool isShowGuidingRegister = false;
    /// <summary>
    /// Gates the register guide and its voice so they fire once; focusing a field sets it again,
    /// and firing clears it.
    /// </summary>
    public bool isPlayAudio = true;

    [Header("Guiding")]
    [SerializeField] protected GameObject guidingName;
    [SerializeField] protected GameObject guidingPhone;
    [SerializeField] protected GameObject guidingRegister;
    [SerializeField] protected PackageMHBLController packageMHBLController;

    protected virtual void OnEnable()
    {
        // InitData runs at once; half a second later the name is cleared, its guide shown and all
        // guide flags raised.
        TaskUtil.Delay(this, () =>
        {
            mInputName.text = string.Empty;
            ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_NAME, true);
            ResetvariablesBool(true);
        }, 0.5f);
        InitData();
    }
    public void ResetvariablesBool(bool isStart)
    {
        if (isStart)
        {
            isShowGudingName = true;
            isShowGuidingPhone = true;
            isShowGuidingRegister = true;
        }
        else
        {
            isShowGudingName = false;
            isShowGuidingPhone = false;
            isShowGuidingRegister = false;
        }
    }
    private void InitData()
    {
        // Prefills the phone from the user profile. The phone guide flag cleared here is set back
        // to true by the delayed step at the end of this method.
        string phone = getPhone(APIRequest.instance.userInfo.info.phone);
        if (!string.IsNullOrEmpty(phone))
        {
            isShowGuidingPhone = false;
        }
        mInputPhone.text = phone;
        mInputFieldsInSection = new List<InputField>();
        mInputFieldsInSection.Add(mInputName);
        mInputFieldsInSection.Add(mInputPhone);
        mInputName.text = string.Empty;
        // Only the inline form hooks onEndEdit: when the touch keyboard reports done, cancelled or
        // lost focus, or the field is unfocused, the page slides back to 0.
        if (!isPopup)
        {
            mInputName.keyboardType = TouchScreenKeyboardType.Default;
            mInputName.onEndEdit.AddListener((string val) =>
            {
                if (!isPopup && TouchScreenKeyboard.isSupported && (mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled || mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus || !mInputName.isFocused))
                {
                    packageMHBLController.SetBodyRegister(false);
                }
            });
            mInputPhone.keyboardType = TouchScreenKeyboardType.Default;
            mInputPhone.onEndEdit.AddListener((string val) =>
            {
                if (!isPopup && TouchScreenKeyboard.isSupported && (mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled || mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus || !mInputPhone.isFocused))
                {
                    packageMHBLController.SetBodyRegister(false);
                }
            });
        }
        TaskUtil.Delay(this, () =>
        {
            isShowGudingName = true;
            isShowGuidingPhone = true;
            isShowGuidingRegister = true;
        }, 0.5f);
    }
    private string getPhone(string phone)
    {
        // Adds a leading zero when missing, e.g. "912345678" becomes "0912345678"; a number
        // already starting with 0 is returned unchanged.
        if (!phone.StartsWith("0"))
        {
            return "0" + phone;
        }
        return phone;
    }

    private void Update()
    {
        DateTime today = DateTime.Now;
        // Midnight at the start of today; adding one day gives the next midnight. At 21:15:30 the
        // gap is 2:44:30, shown as "00:02:44:30" with the first field fixed.
        DateTime tomorrow = new DateTime(today.Year, today.Month, today.Day, 0, 0, 0);
        TimeSpan distanceTime = tomorrow.AddDays(1) - today;
        textTime.text = "00:" + distanceTime.Hours.ToString("00") + ":" + distanceTime.Minutes.ToString("00") + ":" + distanceTime.Seconds.ToString("00");

        bool isFocus = false;
        float keyboardDistanceYUI = 0;
        // A focused name field hides its guide and raises the register flags again; its 630 offset
        // is subtracted from the keyboard height below.
        if (mInputName.isFocused)
        {
            isFocus = true;
            isPlayAudio = true;
            keyboardDistanceYUI = 630f;
            isShowGuidingRegister = true;
            ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_NAME, false);
        }
        else
        {
            // An unfocused empty field shows its guide again, but only while its flag is set.
            if (isShowGudingName && string.IsNullOrEmpty(mInputName.text))
            {
                ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_NAME, true);
            }
        }
        if (mInputPhone.isFocused)
        {
            isFocus = true;
            isPlayAudio = true;
            isShowGuidingRegister = true;
            ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_PHONE, false);
        }
        else
        {
            if (isShowGuidingPhone && string.IsNullOrEmpty(mInputPhone.text))
            {
                ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_PHONE, true);
            }
        }
        if (isFocus)
        {
            mIsFocusedCheck = true;

            // GetKeyboardHeight returns 0, so the subtraction and clamp give 0 in every case; the
            // popup branch then replaces it with a fixed 250.
            float keyboardHeight = GetKeyboardHeight() - keyboardDistanceYUI;
            keyboardHeight = Mathf.Clamp(keyboardHeight, 0, keyboardHeight);
            if (!isPopup)
            {
                packageMHBLController.SetBodyRegister(true);
            }
            else if (isPopup)
            {
                keyboardHeight = 250f;
                var posAnchor = mMainObj.anchoredPosition;
                posAnchor.y = keyboardHeight;
                mMainObj.DOAnchorPosY(keyboardHeight, .25f);
            }
        }
        else
        {
            // With no field focused the popup tweens back to 0; the inline page is moved back by
            // the onEndEdit listeners instead.
            if (isPopup)
            {
                mMainObj.DOAnchorPosY(0, .25f);
            }

        }
        if (isShowGuidingRegister)
        {
            // The register guide and the register-now voice fire once both fields have text and
            // neither is focused; isPlayAudio then stays false until a field is focused again.
            if (!string.IsNullOrEmpty(mInputName.text) && !string.IsNullOrEmpty(mInputPhone.text) && !mInputName.isFocused && !mInputPhone.isFocused)
            {
                if (isPlayAudio)
                {
                    isPlayAudio = false;
                    ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.REGISTER, true);
                    packageMHBLController.PlayRegisterNow();
                }
            }
            else
            {
                ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.REGISTER, false);
            }
        }
        else
        {
            ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.REGISTER, false);
        }
        // While its flag is cleared, a guide is hidden every frame, whatever else has called
        // ShowGuiding.
        if (!isShowGudingName)
        {
            ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_NAME, false);

        }
        if (!isShowGuidingPhone)
        {
            ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_PHONE, false);
        }
    }
    public void CheckVoicePlayAgain()
    {
        // Uses the same emptiness checks as OnRegister, but shows no error markers and makes no
        // API call; it only re-enables voice and asks for the matching prompt.
        string name = mInputName.text;
        string phone = mInputPhone.text;
        bool isPass = true;
        if (name == "")
        {
            isPass = false;
            packageMHBLController.SetPlayAudio(true);
            packageMHBLController.PlayInputNamePhoneFull();
        }
        if (phone == "")
        {
            isPass = false;
            packageMHBLController.SetPlayAudio(true);
            packageMHBLController.PlayInputNamePhoneFull();
        }
        if (isPass)
        {
            packageMHBLController.PlayRegisterNow();
        }
    }
    public void OnClose()
    {
        gameObject.SetActive(false);
        // Raises the guide flags again for the next opening; a popup also has the controller
        // restore its form's guides to 0.75 scale.
        ResetvariablesBool(true);
        if (isPopup)
        {
            packageMHBLController.ResetPopupMathScale(true);
        }
    }
    public void OnRegister()
    {
        string name = mInputName.text;
        string phone = mInputPhone.text;
        var isPass = true;

        // Hides the register guide for this attempt; it can return only after
        // ResetvariablesBool(true), e.g. from the error dialog or OnClose.
        isShowGuidingRegister = false;
        ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.REGISTER, false);
        // Only empty strings fail, so whitespace passes. Both checks always run, so both error
        // markers can show at once.
        if (name == "")
        {
            errorName.SetActive(true);
            isPass = false;
            packageMHBLController.SetPlayAudio(true);
            packageMHBLController.PlayInputNamePhoneFull();
        }
        if (phone == "")
        {
            errorPhone.SetActive(true);
            isPass = false;
            packageMHBLController.SetPlayAudio(true);
            packageMHBLController.PlayInputNamePhoneFull();
        }
        if (isPass)
        {
            RequestAPIRegisterVAS();
        }
        else
        {
            // Counts failed attempts; the API is called only when both fields have text.
            mNumOfTry++;
        }
    }
    protected virtual void RequestAPIRegisterVAS()
    {
        string name = mInputName.text;
        string phone = mInputPhone.text;
        // Passes "package" as a fixed argument with a null third argument; CallBackBuyPackage
        // receives the success flag and response text.
        StartCoroutine(APIRequest.instance.ApiRegisterVAS(name, phone, null, "package", CallBackBuyPackage));
    }

    protected void CallBackBuyPackage(bool callback, string res)
    {
        if (callback)
        {
            // A popup hides itself before the controller records the registration and shows the
            // success panel.
            if (isPopup)
            {
                gameObject.SetActive(false);
            }
            packageMHBLController.OpenPopupSuccessRegister();
        }
        else
        {
            // Failure leaves the fields as typed, and the lambda passed to the dialog raises the
            // guide flags again so the register guide can return.
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
            PopupManager.DialogType.OkDialog, null, () =>
            {
                ResetvariablesBool(true);
            }, null);
        }
    }

    public int GetKeyboardHeight()
    {
        return 0;
    }
    bool mIsFocusedCheck = false;
    int mNumOfTry = 0;

    public void ShowGuiding(MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL type, bool isShow)
    {
        // Once the one-time registration flag is YES, every call hides all three guides, whatever
        // type or isShow was passed.
        if (PlayerPrefs.GetString(SpecialPackage.KEY_REGISTER_PACKAGE_MHBL_ONE_TIMES, DataInfo.NO).Equals(DataInfo.YES))
        {
            guidingName.SetActive(false);
            guidingPhone.SetActive(false);
            guidingRegister.SetActive(false);
            return;
        }
        switch (type)
        {
            case MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_NAME:
                guidingName.SetActive(isShow);
                break;
            case MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.INPUT_PHONE:
                guidingPhone.SetActive(isShow);
                break;
            case MATH_JALNENIX.TYPE_GUIDING_MATH_MHBL.REGISTER:
                guidingRegister.SetActive(isShow);
                break;
            default:
                break;
        }
    }
    public void ActiveGuiding(bool _isActive)
    {
        // The popup form keeps its guide scale; the inline form's guides are set to 0.75 scale or
        // zero scale without changing their active state.
        if (isPopup)
        {
            return;
        }
        if (_isActive)
        {
            guidingName.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            guidingPhone.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            guidingRegister.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        }
        else
        {
            guidingName.transform.localScale = Vector3.zero;
            guidingPhone.transform.localScale = Vector3.zero;
            guidingRegister.transform.localScale = Vector3.zero;
        }
    }



}
