/*
 * Runs the free-user math registration form. It has name, phone and address fields, a countdown to
 * local midnight and a highlight frame on the focused field. Update refreshes the countdown and
 * the focus state every frame. The keyboard Done key and OnRegister both validate the fields in
 * name, phone, address order and reopen the keyboard on the first empty one. A complete form is
 * sent through APIRequest.ApiBuyPackageMath together with the verification step captured at start,
 * and CallBackBuyPackage turns the result into analytics events and the success popup or an error
 * dialog.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using MATH_JALNENIX;

public class RegisterFreeUserMathNewPopup : RegisterPopupMath
{
    /// <summary>
    /// Hours, minutes and seconds left until the next local midnight, filled by InitTime.
    /// </summary>
    [SerializeField] private TMP_Text _txtHour;
    [SerializeField] private TMP_Text _txtMinute;
    [SerializeField] private TMP_Text _txtSeconds;

    /// <summary>
    /// Highlight frames; at most one is shown by InitFocus.
    /// </summary>
    [SerializeField] private GameObject _focusName;
    [SerializeField] private GameObject _focusPhone;
    [SerializeField] private GameObject _focusAdress;

    [SerializeField] private GameObject _panelAddress;
    [SerializeField] private GameObject _guiding;

    [SerializeField] private RectTransform _transBody;
    /// <summary>
    /// Y position the body is tweened to while a field is focused; 0 is its resting position.
    /// </summary>
    [SerializeField] private float _focusBodyPosition;

    //time
    private System.DateTime currently;
    private System.DateTime dtDefault;
    private System.DateTime dtEnd;
    private System.TimeSpan tsp;

    /// <summary>
    /// InitData and GetVerifyResult run right away. The delayed block runs 0.5 seconds later,
    /// clears the name and shows the name guide.
    /// </summary>
    void Start()
    {
        TaskUtil.Delay(this, () =>
        {
            mInputName.text = string.Empty;
            ShowGuiding(TYPE_GUIDING_MATH_MHBL.INPUT_NAME, true);
            ResetvariablesBool(true);
        }, 0.5f);
        InitData();
        GetVerifyResult();
    }

    /// <summary>
    /// The phone field is prefilled from the account. A non-empty phone clears isShowGuidingPhone,
    /// but the delayed block at the end sets that flag back to true after 0.5 seconds.
    /// </summary>
    void InitData()
    {
        string phone = getPhone(APIRequest.instance.userInfo.info.phone);
        if (!string.IsNullOrEmpty(phone)) isShowGuidingPhone = false;
        mInputPhone.text = phone;
        mInputName.text = string.Empty;

        mInputName.keyboardType = TouchScreenKeyboardType.Default;
        // These listeners act only when a touch keyboard is supported. Done leads to
        // CheckKeyBoardDone. Cancel, lost focus or an unfocused field slides the body back through
        // registerVipManager rather than this class's SetBodyRegister.
        mInputName.onEndEdit.AddListener((string val) =>
        {
            if (TouchScreenKeyboard.isSupported)
            {
                if (mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                {
                    CheckKeyBoardDone();
                }
                else if (mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                    || mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
                    || !mInputName.isFocused
                    )
                {
                    registerVipManager.SetBodyRegister(false);
                }
            }
        });
        mInputPhone.keyboardType = TouchScreenKeyboardType.NumberPad;
        mInputPhone.onEndEdit.AddListener((string val) =>
        {
            if (TouchScreenKeyboard.isSupported)
            {
                if (mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                {
                    CheckKeyBoardDone();
                }
                else if (mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                    || mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
                    || !mInputPhone.isFocused
                    )
                {
                    registerVipManager.SetBodyRegister(false);
                }
            }
        });
        mInputAddress.keyboardType = TouchScreenKeyboardType.Default;
        mInputAddress.onEndEdit.AddListener((string val) =>
        {
            if (TouchScreenKeyboard.isSupported)
            {
                if (mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                {
                    CheckKeyBoardDone();
                }
                else if (mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                    || mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
                    || !mInputAddress.isFocused
                    )
                {
                    registerVipManager.SetBodyRegister(false);
                }
            }
        });
        TaskUtil.Delay(this, () =>
        {
            isShowGudingName = true;
            isShowGuidingPhone = true;
            isShowGuidingRegister = true;
        }, 0.5f);
    }

    private string verifyResult = "";
    /// <summary>
    /// Consumes the static step once. A positive value is copied (for example 6 becomes "6") and
    /// the static is reset to 0 either way. CallBackBuyPackage uses "6" to choose the pass-gate
    /// event.
    /// </summary>
    private void GetVerifyResult()
    {
        if (RemindLessonsForFreeUser.verifyStep > 0)
        {
            verifyResult = RemindLessonsForFreeUser.verifyStep.ToString();
        }
        RemindLessonsForFreeUser.verifyStep = 0;
    }

    /// <summary>
    /// Example: at 21:15:30 the span to midnight is 2:44:30, shown as 02, 44 and 30.
    /// </summary>
    public override void InitTime()
    {
        currently = System.DateTime.Now;
        dtDefault = new System.DateTime(currently.Year, currently.Month, currently.Day, 0, 0, 0);
        dtEnd = dtDefault.AddDays(1);
        tsp = dtEnd.Subtract(currently);
        if (_txtHour) _txtHour.text = tsp.Hours.ToString("00");
        if (_txtMinute) _txtMinute.text = tsp.Minutes.ToString("00");
        if (_txtSeconds) _txtSeconds.text = tsp.Seconds.ToString("00");
    }
    /// <summary>
    /// When any field is focused, the body slides up and only that field's frame is shown. If
    /// several report focus, the later check wins. With none focused nothing changes here.
    /// </summary>
    public override void InitFocus()
    {
        if (mInputName.isFocused || mInputPhone.isFocused || mInputAddress.isFocused)
        {
            SetBodyRegister(true);
            if (mInputName.isFocused)
            {
                _focusName.SetActive(true); _focusPhone.SetActive(false); _focusAdress.SetActive(false);
            }
            if (mInputPhone.isFocused)
            {
                _focusName.SetActive(false); _focusPhone.SetActive(true); _focusAdress.SetActive(false);
            }
            if (mInputAddress.isFocused)
            {
                _focusName.SetActive(false); _focusPhone.SetActive(false); _focusAdress.SetActive(true);
            }
        }

    }
    private void Update()
    {
        InitTime();
        InitFocus();
    }

    public void SetBodyRegister(bool isFocus)
    {
        if (isFocus)
        {
            _transBody.DOAnchorPosY(_focusBodyPosition, 0.25f);
        }
        else
        {
            _transBody.DOAnchorPosY(0f, 0.25f);
        }

    }

    /// <summary>
    /// After 0.25 seconds, selects and activates the first flagged field, checked in name, phone,
    /// address order, so at most one field opens.
    /// </summary>
    private void OpenInputKeyBoardDevice(bool _isOpenName, bool _isOpenPhone, bool _isOpenAdress)
{
    TaskUtil.Delay(this, () =>
    {
        if(_isOpenName)
        {
            mInputName.Select();
            mInputName.ActivateInputField();
        }
        else if(_isOpenPhone)
        {
            mInputPhone.Select();
            mInputPhone.ActivateInputField();
        }
        else if(_isOpenAdress)
        {
            mInputAddress.Select();
            mInputAddress.ActivateInputField();
        }
    }, 0.25f);
}
    /// <summary>
    /// Once the stored registration flag equals YES, both highlight frames are hidden and the
    /// requested type is ignored. REGISTER changes nothing here.
    /// </summary>
    public override void ShowGuiding(TYPE_GUIDING_MATH_MHBL type, bool isShow)
    {
        if (PlayerPrefs.GetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.NO).Equals(DataInfo.YES))
        {
            _focusName?.SetActive(false);
            _focusPhone?.SetActive(false);
            return;
        }
        switch (type)
        {
            case TYPE_GUIDING_MATH_MHBL.INPUT_NAME:
                _focusName?.SetActive(isShow);
                break;
            case TYPE_GUIDING_MATH_MHBL.INPUT_PHONE:
                _focusPhone?.SetActive(isShow);
                break;
            case TYPE_GUIDING_MATH_MHBL.REGISTER:
                break;
            default:
                break;
        }
    }
   
    /// <summary>
    /// Only the first empty field, in name, phone, address order, gets its error shown, alone, with
    /// its keyboard reopened and a 3-second hide scheduled. A complete form is sent with the stored
    /// user id (-1 if absent), the stored token (empty if absent) and verifyResult.
    /// </summary>
    public override void OnRegister()
    {
        string name = mInputName.text;
        string phone = mInputPhone.text;
        string adress = mInputAddress.text;
        bool check = true;
        isShowGuidingRegister = false;
        ShowGuiding(TYPE_GUIDING_MATH_MHBL.REGISTER, false);
        if (string.IsNullOrEmpty(name))
        {
            check = false;
            errorName.SetActive(true);
            errorPhone.SetActive(false);
            errorAddress.SetActive(false);
            OpenInputKeyBoardDevice(true, false, false);
            DisableErrorText();
        }
        else if (string.IsNullOrEmpty(phone))
        {
            check = false;
            errorName.SetActive(false);
            errorPhone.SetActive(true);
            errorAddress.SetActive(false);
            OpenInputKeyBoardDevice(false, true, false);
            DisableErrorText();
        }
        else if (string.IsNullOrEmpty(adress))
        {
            check = false;
            errorName.SetActive(false);
            errorPhone.SetActive(false);
            errorAddress.SetActive(true);
            OpenInputKeyBoardDevice(false, false, true);
            DisableErrorText();
        }
        else if (check)
        {
            int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            StartCoroutine(APIRequest.instance.ApiBuyPackageMath(name, phone, adress, "1", "1", idUser.ToString(), token, "", "", "", "", verifyResult,
                (callback) =>
                {
                    CallBackBuyPackage(callback);
                }));
        }

    }

    /// <summary>
    /// Each call schedules its own 3-second timer, which hides all three error objects.
    /// </summary>
    void DisableErrorText()
    {
        TaskUtil.Delay(this, () =>
        {
            errorName.SetActive(false);
            errorPhone.SetActive(false);
            errorAddress.SetActive(false);
        }, 3f);
    }
    /// <summary>
    /// Success needs both a true callback and resultCode 1. It logs the result event and then
    /// either the pass-gate or the not-pass-gate event, schedules the success notification and
    /// opens the success popup. Any other outcome shows an OK dialog whose close calls
    /// ResetvariablesBool(true). The source is reset to none last, after the events above have read
    /// it.
    /// </summary>
    protected override void CallBackBuyPackage(bool callback)
    {
        if (callback == true)
        {
            if (APIRequest.instance.buyPackage.resultCode == 1) // Registe success
            {
                UsingFirebaseAnalytic.instance.FreeUserMathPopupRegisterResult(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
                if ("6".Equals(verifyResult))
                {
                    UsingFirebaseAnalytic.instance.FreeUserMathPopupRegisterResultPassGate(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
                }
                else
                {
                    UsingFirebaseAnalytic.instance.FreeUserMathPopupRegisterResultNotPassGate(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
                }
                APIRequest.instance.ScheduleNotifySuccessMHBLMath();
                registerVipManager.OpenPopupSuccessRegister();
            }
            else
            {
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, delegate
                {
                    ResetvariablesBool(true);
                }, null);
            }
        }
        else
        {
            // Vui long thu lai
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, delegate
            {
                ResetvariablesBool(true);
            }, null);
        }
        DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.none;
    }
    /// <summary>
    /// Only checks for null or empty, so text made only of spaces counts as filled.
    /// </summary>
    public bool IsDataFormSuccess()
    {
        return !string.IsNullOrEmpty(mInputName.text) && !string.IsNullOrEmpty(mInputPhone.text) && !string.IsNullOrEmpty(mInputAddress.text);
    }
    /// <summary>
    /// Submits a complete form; otherwise moves the keyboard to the first empty field.
    /// </summary>
    public void CheckKeyBoardDone()
    {
        if (IsDataFormSuccess())
        {
            OnRegister();
        }
        else
        {
            CheckShowInputKeyBoard();
        }
    }
  
    private void CheckShowInputKeyBoard()
    {
        if (string.IsNullOrEmpty(mInputName.text))
        {
            OpenInputKeyBoardDevice(true, false, false);
        }
        else if (string.IsNullOrEmpty(mInputPhone.text))
        {
            OpenInputKeyBoardDevice(false, true, false);
        }
        else if (string.IsNullOrEmpty(mInputAddress.text))
        {
            OpenInputKeyBoardDevice(false, false, true);
        }
    }
}
