/*
 * Drives a registration form with name, phone and optional address fields. On start it shows or
 * hides the address panel by the FlashSale address flag, sizes the background to match, fills in
 * the phone from the user info and hooks each field's end of edit to the touch keyboard status.
 * Every frame, Update refreshes a countdown to local midnight and, while a field has focus, raises
 * the body and sets the shared _isIgnoreVisible flag. OnRegister checks fields in the order name,
 * phone, address and flags the first empty one; otherwise it sends the data through DataManager
 * and handles the reply in CallBackBuyPackage.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MHBLFlashSaleFormRegisterController : MonoBehaviour
{
    [SerializeField]
    private RectTransform _transBody;

    [SerializeField]
    private InputField _ipfName;

    [SerializeField]
    private InputField _ipfPhone;

    [SerializeField]
    private InputField _ipfAddress;

    [SerializeField]
    private GameObject _errorName;

    [SerializeField]
    private GameObject _errorPhone;

    [SerializeField]
    private GameObject _errorAdress;

    [SerializeField]
    private GameObject _focusName;

    [SerializeField]
    private GameObject _focusPhone;

    [SerializeField]
    private GameObject _focusAdress;

    [SerializeField]
    private GameObject _panelAddress;

    [SerializeField]
    private GameObject _guiding;

    [SerializeField]
    private RectTransform _rectBgFormRegister;

    [SerializeField]
    private TextMeshProUGUI _txtHour;

    [SerializeField]
    private TextMeshProUGUI _txtMinute;

    [SerializeField]
    private TextMeshProUGUI _txtSeconds;

    /// <summary>
    /// Anchored Y that the body tweens to while a field is focused; SetBodyRegister(false) moves it
    /// back to 0.
    /// </summary>
    [SerializeField]
    private float _focusBodyPosition;

    /// <summary>
    /// Set through RegisterCallBack and invoked, always with true, only after a response whose
    /// resultCode is 1.
    /// </summary>
    private Action<bool> callBackRegister;

    // Start is called before the first frame update
    private void Start()
    {
        InitUI();
    }

    /// <summary>
    /// Runs once from Start. Listeners added here are never removed, so a second call would attach
    /// a duplicate handler to each field.
    /// </summary>
    private void InitUI()
    {
        // With the address panel on, the background grows to 750x1000 to fit it; without the panel
        // it is 750x850.
        if (FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS)
        {
            _panelAddress.SetActive(true);
            _rectBgFormRegister.sizeDelta = new Vector2(750, 1000);
        }
        else
        {
            _panelAddress.SetActive(false);
            _rectBgFormRegister.sizeDelta = new Vector2(750, 850);
        }
        FlashSale.mhblTypeClick = FlashSale.MHBLFlashSale_TYPE_CLICK.FORM_1;
        // Fills in the phone from the user info. If that value is empty, OnRegister still stops at
        // the phone check.
        _ipfPhone.text = APIRequest.instance.userInfo.info.phone;
        // When the keyboard ends with Done, this submits or moves to the next empty field. When it
        // ends with Canceled or LostFocus, the body slides down, the guiding hint is re-evaluated
        // and _isIgnoreVisible is released after one second.
        _ipfName.onEndEdit.AddListener(delegate (string val)
        {
            // Without touch keyboard support, ending an edit does nothing, so submission comes
            // only through OnRegister, OnScrollAuto or CheckKeyBoardDone.
            if (TouchScreenKeyboard.isSupported)
            {
                if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                {
                    CheckKeyBoardDone();
                }
                else if ((_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done
                    || _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                    || _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus))
                {
                    SetBodyRegister(false);
                    CheckShowGuiding();
                    ResetVisible();
                }
            }
        });

        // Same keyboard status handling as the name field.
        _ipfPhone.onEndEdit.AddListener(delegate (string val)
        {
            if (TouchScreenKeyboard.isSupported)
            {
                if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                {
                    CheckKeyBoardDone();
                }
                else if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done
                    || _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                    || _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus)
                {
                    SetBodyRegister(false);
                    CheckShowGuiding();
                    ResetVisible();
                }
            }
        });

        // Same keyboard status handling as the name field, although this field is only used when
        // the address flag is on.
        _ipfAddress.onEndEdit.AddListener(delegate (string val)
        {
            if (TouchScreenKeyboard.isSupported)
            {
                if (_ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                {
                    CheckKeyBoardDone();
                }
                else if (_ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done
                    || _ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                    || _ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus)
                {
                    SetBodyRegister(false);
                    CheckShowGuiding();
                    ResetVisible();
                }
            }
        });
        FlashSale.mhblFlashSaleFooterSession = FlashSale.MHBLFlashSale_CTA_FOOTER.CTA_Form1;
    }

    /// <summary>
    /// Clears the flag after a one-second delay. InitFocus sets it back to true on any frame where
    /// a field is still focused.
    /// </summary>
    private void ResetVisible()
    {
        TaskUtil.Delay(this, () =>
        {
            MHBLFlashSaleController.instance._isIgnoreVisible = false;
        }, 1f);
    }

    public void RegisterCallBack(Action<bool> _callBackRegister)
    {
         this.callBackRegister = _callBackRegister;
    }

    /// <summary>
    /// Time left until the next local midnight. For example, at 21:15:30, today's 00:00 plus one
    /// day minus now gives 2:44:30, shown as 02, 44, 30.
    /// </summary>
    private void InitTime()
    {
        // Lấy thời gian hiện tại của hệ Thống
        DateTime dateTime = DateTime.Now;
        DateTime dt1 = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
        TimeSpan timeleft = dt1.AddDays(1) - dateTime;
        // Each text is checked before use, so the countdown works with any subset of the three
        // texts assigned.
        if (_txtHour)
        {
            _txtHour.text = timeleft.Hours.ToString("00");
        }
        if (_txtMinute)
        {
            _txtMinute.text = timeleft.Minutes.ToString("00");
        }
        if (_txtSeconds)
        {
            _txtSeconds.text = timeleft.Seconds.ToString("00");
        }
    }

    /// <summary>
    /// Called every frame but acts only while some field is focused. It starts the raise tween
    /// again and shows only the focused field's highlight. It never hides highlights when focus
    /// leaves; CheckShowFocus, OnRegister and ResetForm do that.
    /// </summary>
    private void InitFocus()
    {
        if(_ipfName.isFocused || _ipfPhone.isFocused || _ipfAddress.isFocused)
        {
            SetBodyRegister(true);
            MHBLFlashSaleController.instance._isIgnoreVisible = true;
            // These are independent checks. If more than one field reported focus, the last in
            // name, phone, address order would win.
            if (_ipfName.isFocused)
            {
                _focusName.SetActive(true);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(false);
            }
            if (_ipfPhone.isFocused)
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(true);
                _focusAdress.SetActive(false);
            }
            if (_ipfAddress.isFocused)
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides all three error markers three seconds after a failed check, whichever one was shown.
    /// </summary>
    private void DisableErrorText()
    {
        TaskUtil.Delay(this, () =>
        {
            _errorAdress.SetActive(false);
            _errorName.SetActive(false);
            _errorPhone.SetActive(false);
        }, 3f);
    }

    public void OnTrackingRegister()
    {
        FlashSale.Tracking_FlashSale_MHBL2_Click_CTA_Session1();
    }

    /// <summary>
    /// Text is checked with IsNullOrEmpty, so text made only of spaces passes. The first empty
    /// required field opens its keyboard, shows only its own error and highlight, hides the guiding
    /// hint and returns without sending anything.
    /// </summary>
    public void OnRegister()
    {
        string _name = _ipfName.text;
        string _phone = _ipfPhone.text;
        string _address = _ipfAddress.text;
        if (string.IsNullOrEmpty(_name))
        {
            OpenInputKeyBoardDevice(true, false, false);

            _errorName.SetActive(true);
            _errorPhone.SetActive(false);
            _errorAdress.SetActive(false);

            _focusName.SetActive(true);
            _focusPhone.SetActive(false);
            _focusAdress.SetActive(false);

            _guiding.SetActive(false);
            DisableErrorText();
            return;
        }
        else if (string.IsNullOrEmpty(_phone))
        {
            OpenInputKeyBoardDevice(false, true, false);

            _errorName.SetActive(false);
            _errorPhone.SetActive(true);
            _errorAdress.SetActive(false);

            _focusName.SetActive(false);
            _focusPhone.SetActive(true);
            _focusAdress.SetActive(false);

            _guiding.SetActive(false);
            DisableErrorText();
            return;
        }
        // The address is required and sent only when the flag is on.
        if (FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS)
        {
            if (string.IsNullOrEmpty(_address))
            {
                OpenInputKeyBoardDevice(false, false, true);

                _errorName.SetActive(false);
                _errorPhone.SetActive(false);
                _errorAdress.SetActive(true);

                _focusName.SetActive(false);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(true);

                _guiding.SetActive(false);
                DisableErrorText();
                return;
            }
            MHBLFlashSaleController.instance._isIgnoreVisible = false;
            // If nothing is stored, the user id defaults to -1, sent as "-1", and the token
            // defaults to an empty string.
            int id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            DataManager.Instance.SendRegisterApiBuyPackage(_name, _phone, _address, id.ToString(), token,(isSuccess) => {
                CallBackBuyPackage(isSuccess);
            });
        }
        else
        {
            // With the address panel off, the field is cleared and an empty address is sent.
            // Later, CallBackBuyPackage saves an empty address as well.
            _ipfAddress.text = string.Empty;
            MHBLFlashSaleController.instance._isIgnoreVisible = false;
            int id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            DataManager.Instance.SendRegisterApiBuyPackage(_name, _phone, "", id.ToString(), token, (isSuccess) => {
                CallBackBuyPackage(isSuccess);
            });
        }
    }


    /// <summary>
    /// callback reports whether the request itself succeeded. Registration counts only when
    /// buyPackage.resultCode is 1. A failed request or any other code shows the same OK dialog and
    /// leaves the form filled so the user can try again.
    /// </summary>
    private void CallBackBuyPackage(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                MHBLFlashSaleController.instance._isClickCTAFooter = false;
                FlashSale.Tracking_FlashSale_MHBL2_CTA_Form1();
                FlashSale.Tracking_FlashSale_MHBL_Ver2_Form1();
                callBackRegister?.Invoke(true);
                // Stores the submitted values in PlayerPrefs. This must happen before ResetForm,
                // although ResetForm only hides highlights and keeps the texts.
                PlayerPrefs.SetString(DataInfo.NAME_MHBL, _ipfName.text);
                PlayerPrefs.SetString(DataInfo.PHONE_MHBL, _ipfPhone.text);
                PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, _ipfAddress.text);
                ResetForm();
                // Marks the form as successfully registered in PlayerPrefs.
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
                APIRequest.instance.ScheduleNotifySuccessMHBLFlashSale();
            }
            else
            {
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, delegate
                {
                }, null);
            }
        }
        else
        {
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, delegate
            {
            }, null);
        }
    }

    private void ResetForm()
    {
        _focusAdress.SetActive(false);
        _focusName.SetActive(false);
        _focusPhone.SetActive(false);
    }

    /// <summary>
    /// Raises the body first, then runs the same checks and submission as the register button.
    /// </summary>
    public void OnScrollAuto()
    {
        SetBodyRegister(true);
        OnRegister();
    }

    /// <summary>
    /// Only the first true flag is honoured. Selection waits 0.25 s through TaskUtil.Delay. The
    /// phone field gets a number pad and the others the default keyboard.
    /// </summary>
    private void OpenInputKeyBoardDevice(bool _isOpenName, bool _isOpenPhone, bool _isOpenAdress)
    {
        TaskUtil.Delay(this, () =>
        {
            if (_isOpenName)
            {
                _ipfName.Select();
                _ipfName.ActivateInputField();
                _ipfName.keyboardType = TouchScreenKeyboardType.Default;
            }
            else if (_isOpenPhone)
            {
                _ipfPhone.Select();
                _ipfPhone.ActivateInputField();
                _ipfPhone.keyboardType = TouchScreenKeyboardType.NumberPad;
            }
            else if (_isOpenAdress)
            {
                _ipfAddress.Select();
                _ipfAddress.ActivateInputField();
                _ipfAddress.keyboardType = TouchScreenKeyboardType.Default;
            }
        }, 0.25f);
    }

    // Update is called once per frame
    private void Update()
    {
        // The countdown runs first, then the focus check.
        InitTime();
        InitFocus();
    }

    /// <summary>
    /// Each call starts a new 0.25 s DOTween move of the body's anchored Y, either to
    /// _focusBodyPosition or to 0.
    /// </summary>
    public void SetBodyRegister(bool isFocus)
    {
        if (isFocus)
        {
            _transBody.DOAnchorPosY(_focusBodyPosition, .25f);
        }
        else
        {
            _transBody.DOAnchorPosY(0, .25f);
        }
    }

    /// <summary>
    /// With every required field filled, this records the CTA tracking event and submits. Otherwise
    /// it highlights the first empty field and opens its keyboard.
    /// </summary>
    public void CheckKeyBoardDone()
    {
        if (isDataFormSuccess())
        {
            FlashSale.Tracking_FlashSale_MHBL2_Click_CTA_Session1();
            OnRegister();
        }
        else
        {
            CheckShowFocus();
            CheckShowInputKeyBoard();
        }
    }

    /// <summary>
    /// Shows the guiding hint only when every required field is non-empty, counting the address
    /// only when its flag is on. Then it refreshes the highlights.
    /// </summary>
    public void CheckShowGuiding()
    {
        if(FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS)
        {
            if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text) && !string.IsNullOrEmpty(_ipfAddress.text) )
            {
                _guiding.SetActive(true);
            }
            else
            {
                _guiding.SetActive(false);
            }
        }
        else 
        {
            if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text))
            {
                _guiding.SetActive(true);
            }
            else
            {
                _guiding.SetActive(false);
            }
        }
        CheckShowFocus();
    }

    /// <summary>
    /// Highlights the first empty required field in order. For example, with the name filled and
    /// the phone empty, only the phone highlight shows. When all are filled, none shows.
    /// </summary>
    private void CheckShowFocus()
    {
        if (string.IsNullOrEmpty(_ipfName.text))
        {
            _focusName.SetActive(true);
            _focusPhone.SetActive(false);
            _focusAdress.SetActive(false);
        }
        else
        {
            _focusName.SetActive(false);
            _focusPhone.SetActive(false);
            _focusAdress.SetActive(false);

            if (string.IsNullOrEmpty(_ipfPhone.text))
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(true);
                _focusAdress.SetActive(false);
            }
            else
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(false);

                if (FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS)
                {
                    if (string.IsNullOrEmpty(_ipfAddress.text))
                    {
                        _focusName.SetActive(false);
                        _focusPhone.SetActive(false);
                        _focusAdress.SetActive(true);
                    }
                    else
                    {
                        _focusName.SetActive(false);
                        _focusPhone.SetActive(false);
                        _focusAdress.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the keyboard on the first empty field in the same order. When name and phone are
    /// filled and the address flag is off, it clears the address text instead.
    /// </summary>
    private void CheckShowInputKeyBoard()
    {
        if (string.IsNullOrEmpty(_ipfName.text))
        {
            OpenInputKeyBoardDevice(true, false, false);
        }
        else if (string.IsNullOrEmpty(_ipfPhone.text))
        {
            OpenInputKeyBoardDevice(false, true, false);
        }
        else if (FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS)
        {
            if (string.IsNullOrEmpty(_ipfAddress.text))
            {
                OpenInputKeyBoardDevice(false, false, true);
            }
        }
        else
        {
            _ipfAddress.text = string.Empty;
        }
    }

    /// <summary>
    /// Shared test for a complete form, used by CheckKeyBoardDone. The address counts only when its
    /// flag is on.
    /// </summary>
    public bool isDataFormSuccess()
    {
        if(FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS)
        { 
            return !string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text) && !string.IsNullOrEmpty(_ipfAddress.text);
        }
        return !string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text);
    }
}
