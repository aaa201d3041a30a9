/*
 * Drives the math package registration form: name, phone and address fields, per-field hints, a
 * countdown to local midnight and the purchase request. Every frame, Update redraws the countdown
 * and re-checks focus. That check shows or hides hints, asks RegisterVipMathManager to slide the
 * page while a field has focus, and plays the register prompt once both required fields are
 * filled. OnRegister validates the fields and calls APIRequest, and CallBackBuyPackage handles the
 * reply. The three isShowGuiding flags decide which hints may come back; start, close and failure
 * reset them.
 */
using MATH_JALNENIX;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RegisterPopupMath : MonoBehaviour
{
    public InputField mInputName;
    public InputField mInputPhone;
    public InputField mInputAddress;
    public GameObject errorName;
    public GameObject errorPhone;
    public GameObject errorAddress;
    public TextMeshProUGUI textTime;
    public RectTransform mMainObj;
    public bool isShowGudingName;
    public bool isShowGuidingPhone;
    public bool isShowGuidingRegister;

    [Header("Guiding")]
    [SerializeField]
    private GameObject guidingName;
    [SerializeField]
    private GameObject guidingPhone;
    [SerializeField]
    private GameObject guidingRegister;
    [SerializeField]
    public RegisterVipMathManager registerVipManager;

    private DateTime currently;
    private DateTime dtDefault;
    private DateTime dtEnd;
    private TimeSpan tsp;
    private bool mIsfocused;
    private float inputDetal;
    public bool isPlayAudio = true;

    private void Start()
    {
        TaskUtil.Delay(this, () =>
        {
            mInputName.text = string.Empty;
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_NAME, true);
            ResetvariablesBool(true);
        }, 0.5f);
        InitData();
    }

    public void ResetvariablesBool(bool isStart)
    {
        isShowGudingName = isStart;
        isShowGuidingPhone = isStart;
        isShowGuidingRegister = isStart;
    }

    private void InitData()
    {
        // The profile phone is given a leading 0. A non-empty result means the phone hint is not
        // needed.
        string phone = getPhone(APIRequest.instance.userInfo.info.phone);
        if (!string.IsNullOrEmpty(phone))
        {
            isShowGuidingPhone = false;
        }
        mInputPhone.text = phone;
        mInputName.text = string.Empty;

        mInputAddress.keyboardType = TouchScreenKeyboardType.Default;
        AddCloseBodyOnEndEdit(mInputAddress);
        mInputName.keyboardType = TouchScreenKeyboardType.Default;
        AddCloseBodyOnEndEdit(mInputName);
        mInputPhone.keyboardType = TouchScreenKeyboardType.NumberPad;
        AddCloseBodyOnEndEdit(mInputPhone);

        TaskUtil.Delay(this, () =>
        {
            ResetvariablesBool(true);
        }, 0.5f);
    }

    /// <summary>
    /// On platforms with a touch-screen keyboard, finishing, cancelling or leaving the field slides
    /// the page back to 0. Elsewhere the listener returns at once and the page stays where it is.
    /// </summary>
    private void AddCloseBodyOnEndEdit(InputField input)
    {
        input.onEndEdit.AddListener((string val) =>
        {
            if (!TouchScreenKeyboard.isSupported) return;
            TouchScreenKeyboard.Status status = input.touchScreenKeyboard.status;
            if (status == TouchScreenKeyboard.Status.Done
                || status == TouchScreenKeyboard.Status.Canceled
                || status == TouchScreenKeyboard.Status.LostFocus
                || !input.isFocused)
            {
                registerVipManager.SetBodyRegister(false);
            }
        });
    }

    /// <summary>
    /// Adds one 0 when it is missing: "912345678" becomes "0912345678", and an empty string becomes
    /// "0".
    /// </summary>
    protected string getPhone(string phone)
    {
        if (!phone.StartsWith("0"))
        {
            return "0" + phone;
        }
        return phone;
    }

    private void Update()
    {
        InitTime();
        InitFocus();
    }

    /// <summary>
    /// Counts down to the next local midnight. At 21:15:30 the span is 2:44:30 and the text reads
    /// 00:02:44:30. The leading 00 is fixed text, and exactly midnight gives a whole day whose
    /// Hours is 0, so it reads 00:00:00:00.
    /// </summary>
    public virtual void InitTime()
    {
        currently = DateTime.Now;
        dtDefault = new DateTime(currently.Year, currently.Month, currently.Day, 0, 0, 0);
        dtEnd = dtDefault.AddDays(1);
        tsp = dtEnd - currently;
        textTime.text = "00:" + tsp.Hours.ToString("00") + ":" + tsp.Minutes.ToString("00") + ":" + tsp.Seconds.ToString("00");
    }

    /// <summary>
    /// The whole state is rebuilt every frame. A focused field hides its own hint, and an empty,
    /// unfocused field shows its hint again only if its flag allows it.
    /// </summary>
    public virtual void InitFocus()
    {
        mIsfocused = false;
        inputDetal = 0;

        // Focusing name or phone re-arms the one-shot register prompt and lets the register hint
        // be checked below.
        if (mInputName.isFocused)
        {
            mIsfocused = true;
            isPlayAudio = true;
            inputDetal = 630;
            isShowGuidingRegister = true;
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_NAME, false);
        }
        else if (isShowGudingName && string.IsNullOrEmpty(mInputName.text))
        {
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_NAME, true);
        }

        if (mInputPhone.isFocused)
        {
            mIsfocused = true;
            isPlayAudio = true;
            isShowGuidingRegister = true;
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_PHONE, false);
        }
        else if (isShowGuidingPhone && string.IsNullOrEmpty(mInputPhone.text))
        {
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_PHONE, true);
        }

        if (mInputAddress.isFocused)
        {
            mIsfocused = true;
            inputDetal = 750;
        }

        if (mIsfocused)
        {
            registerVipManager.SetBodyRegister(true);
        }

        if (isShowGuidingRegister)
        {
            // The prompt plays only once. isPlayAudio is cleared here and set again only when name
            // or phone regains focus, so a filled, idle form does not replay it every frame.
            if (!string.IsNullOrEmpty(mInputName.text) && !string.IsNullOrEmpty(mInputPhone.text)
                && !mInputName.isFocused && !mInputPhone.isFocused)
            {
                if (isPlayAudio)
                {
                    isPlayAudio = false;
                    ShowGuiding(TYPE_GUIDING_MATH_MHBL.REGISTER, true);
                    registerVipManager.PlayRegisterNow();
                }
            }
            else
            {
                ShowGuiding(TYPE_GUIDING_MATH_MHBL.REGISTER, false);
            }
        }
        else
        {
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.REGISTER, false);
        }

        // A cleared flag overrides everything above and keeps that hint hidden.
        if (!isShowGudingName)
        {
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_NAME, false);
        }
        if (!isShowGuidingPhone)
        {
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_PHONE, false);
        }
    }

    /// <summary>
    /// Unlike OnRegister, this only picks a voice prompt and shows no errors. An empty field plays
    /// the fill-in prompt; otherwise the register prompt plays.
    /// </summary>
    public void CheckVoicePlayAgain()
    {
        string name = mInputName.text;
        string phone = mInputPhone.text;
        bool isFilled = true;
        if (name == "")
        {
            isFilled = false;
            registerVipManager.SetPlayAudio(true);
            registerVipManager.PlayInputNamePhoneFull();
        }
        if (phone == "")
        {
            isFilled = false;
            registerVipManager.SetPlayAudio(true);
            registerVipManager.PlayInputNamePhoneFull();
        }
        if (isFilled)
        {
            registerVipManager.PlayRegisterNow();
        }
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        ResetvariablesBool(true);
    }

    public virtual void OnRegister()
    {
        string name = mInputName.text;
        string phone = mInputPhone.text;
        bool isValid = true;
        // The register hint stays off after a press until InitFocus sees name or phone focused
        // again.
        isShowGuidingRegister = false;
        ShowGuiding(TYPE_GUIDING_MATH_MHBL.REGISTER, false);

        if (string.IsNullOrEmpty(name))
        {
            errorName.SetActive(true);
            isValid = false;
            // Each empty field shows its error, refocuses its input after a quarter second and
            // opens the audio gate for the fill-in prompt.
            OpenInputKeyBoardDevice(true, false);
            registerVipManager.SetPlayAudio(true);
            registerVipManager.PlayInputNamePhoneFull();
        }
        if (string.IsNullOrEmpty(phone))
        {
            errorPhone.SetActive(true);
            isValid = false;
            OpenInputKeyBoardDevice(false, true);
            registerVipManager.SetPlayAudio(true);
            registerVipManager.PlayInputNamePhoneFull();
        }

        if (isValid)
        {
            // The user id defaults to -1 and the token to an empty string when nothing is stored.
            // The request runs as a coroutine on this component, with CallBackBuyPackage passed as
            // its callback.
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            string note = "";
            StartCoroutine(APIRequest.instance.ApiBuyPackageMath(name, phone, "", "1", "1", userId.ToString(), token, "", "", "", "", note, CallBackBuyPackage));
        }
    }

    protected virtual void CallBackBuyPackage(bool callback)
    {
        // Success needs both a true callback and a result code of 1. Anything else shows an OK
        // dialog whose handler resets the hint flags.
        if (callback && APIRequest.instance.buyPackage.resultCode == 1)
        {
            if (Define.isUserVip() && !Define.isUserVipMath())
            {
                UsingFirebaseAnalytic.instance.MathPopupRegisterResult(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
            }
            APIRequest.instance.ScheduleNotifySuccessMHBLMath();
            // Opening the success panel stores the success flag, and from then on ShowGuiding
            // keeps every hint hidden.
            registerVipManager.OpenPopupSuccessRegister();
        }
        else
        {
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
                PopupManager.DialogType.OkDialog, null, () =>
                {
                    ResetvariablesBool(true);
                }, null);
        }
        // The entry source is cleared on success and on failure alike.
        DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.none;
    }

    public virtual void ShowGuiding(TYPE_GUIDING_MATH_MHBL type, bool isShow)
    {
        // Once registration has succeeded, all three hints are hidden whatever type and isShow ask
        // for.
        if (PlayerPrefs.GetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.NO).Equals(DataInfo.YES))
        {
            guidingName?.SetActive(false);
            guidingPhone?.SetActive(false);
            guidingRegister?.SetActive(false);
            return;
        }
        switch (type)
        {
            case TYPE_GUIDING_MATH_MHBL.INPUT_NAME:
                guidingName?.SetActive(isShow);
                break;
            case TYPE_GUIDING_MATH_MHBL.INPUT_PHONE:
                guidingPhone?.SetActive(isShow);
                break;
            case TYPE_GUIDING_MATH_MHBL.REGISTER:
                guidingRegister?.SetActive(isShow);
                break;
        }
    }

    public void ActiveGuiding(bool _isActive)
    {
        // This hides hints by scale, not by active state, so it combines with ShowGuiding: a hint
        // appears only when it is active and scaled to 0.75.
        Vector3 scale = _isActive ? new Vector3(0.75f, 0.75f, 0.75f) : Vector3.zero;
        if (guidingName)
        {
            guidingName.transform.localScale = scale;
        }
        if (guidingPhone)
        {
            guidingPhone.transform.localScale = scale;
        }
        if (guidingRegister)
        {
            guidingRegister.transform.localScale = scale;
        }
    }

    private void OpenInputKeyBoardDevice(bool _isOpenName, bool _isOpenPhone)
    {
        // Runs after a quarter second. Name wins when both are requested, so phone is focused only
        // when name is not.
        TaskUtil.Delay(this, () =>
        {
            if (_isOpenName)
            {
                mInputName.Select();
                mInputName.ActivateInputField();
            }
            else if (_isOpenPhone)
            {
                mInputPhone.Select();
                mInputPhone.ActivateInputField();
            }
        }, 0.25f);
    }
}
