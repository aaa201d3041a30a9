/*
 * Drives a registration form of name, phone and an optional address: it checks the fields, moves
 * the focus markers and the on-screen keyboard to the first empty one, and submits through
 * APIRequest.ApiBuyPackageClass. Update runs every frame, refreshing a countdown to local midnight
 * and raising the form body while any field has focus. Keyboard Done events go to
 * CheckKeyBoardDone, while Canceled or LostFocus lower the body and refresh guiding and markers.
 * MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS decides throughout whether the address is shown and
 * required. A successful submit fires tracking, invokes the callback set by RegisterCallBack, and
 * stores the entered values in PlayerPrefs.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MHBLNormalNew
{
    public class MHBLFormRegisterController : MonoBehaviour
    {
        [SerializeField] private RectTransform _transBody; //body register
        [SerializeField] private InputField _ipfName; //name
        [SerializeField] private InputField _ipfPhone; //phone
        [SerializeField] private InputField _ipfAddress; //address
        /// <summary>
        /// Error labels for each field; OnRegister shows at most one, and DisableErrorText hides
        /// all three together after its 3f delay.
        /// </summary>
        [SerializeField] private GameObject _errorName;
        [SerializeField] private GameObject _errorPhone;
        [SerializeField] private GameObject _errorAdress;

        /// <summary>
        /// Highlight markers; every path that sets them leaves at most one of the three active, and
        /// ResetForm turns them all off.
        /// </summary>
        [SerializeField] private GameObject _focusName;
        [SerializeField] private GameObject _focusPhone;
        [SerializeField] private GameObject _focusAdress;

        /// <summary>
        /// Shown only when the address flag is on; when hidden, the address field is neither
        /// checked nor required.
        /// </summary>
        [SerializeField] private GameObject _panelAddress;

        /// <summary>
        /// Shown by CheckShowGuiding once every required field has text, and hidden again by
        /// OnRegister when a check fails.
        /// </summary>
        [Header("Guiding Motion")]
        [SerializeField] private GameObject _guiding;

        /// <summary>
        /// Its size is set by InitUI: 750 by 1000 with the address panel, 750 by 850 without it.
        /// </summary>
        [Header("Bg Form Register")]
        [SerializeField] private RectTransform _rectBgFormRegister;

        /// <summary>
        /// Filled each frame by InitTime with the two-digit hours, minutes and seconds left until
        /// local midnight; each of the three may be left unassigned, and is then skipped.
        /// </summary>
        [Header("Countdown Time Text")]
        [SerializeField] private TextMeshProUGUI _txtHour;
        [SerializeField] private TextMeshProUGUI _txtMinute;
        [SerializeField] private TextMeshProUGUI _txtSeconds;

        /// <summary>
        /// Anchored Y that the body tweens to while a field has focus; 0 is its rest position.
        /// </summary>
        [Header("Motion position Focus")]
        [SerializeField] private float _focusBodyPosition; //position focus

        /// <summary>
        /// Single slot: each RegisterCallBack call replaces the previous listener, and it is
        /// invoked, with true, only after a successful submit.
        /// </summary>
        System.Action<bool> callBackRegister;
        void Start()
        {
            InitUI();
        }

        /// <summary>
        /// Runs once from Start, so each input field gets exactly one onEndEdit handler for the
        /// lifetime of this component.
        /// </summary>
        void InitUI()
        {
            // The address flag decides both the panel's visibility and the background height.
            if (MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS)
            {
                _panelAddress.SetActive(true);
                _rectBgFormRegister.sizeDelta = new Vector2(750, 1000);
            }
            else
            {
                _panelAddress.SetActive(false);
                _rectBgFormRegister.sizeDelta = new Vector2(750, 850);
            }

            MHBLClass.mhbl2TypeClick = MHBLClass.MHBL2_TYPE_CLICK.FORM_1;
            // Phone is prefilled from APIRequest.instance.userInfo, so when that value is set, a
            // first submit fails only on the name or, if required, the address.
            _ipfPhone.text = APIRequest.instance.userInfo.info.phone;
            // Acts only when a touch keyboard is supported. Done hands off to CheckKeyBoardDone,
            // which submits or moves on to the next empty field; Canceled or LostFocus lowers the
            // body, refreshes guiding and markers, and clears the ignore flag after a delay. On
            // platforms without touch keyboard support the handler does nothing.
            _ipfName.onEndEdit.AddListener((val) =>
            {
                if (TouchScreenKeyboard.isSupported)
                {
                    if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        CheckKeyBoardDone();
                    }
                    else if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done
                        || _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                        || _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus)
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();

                        ResetVisible();
                    }
                }
            });

            // Same handling as the name field, but read from the phone field's keyboard.
            _ipfPhone.onEndEdit.AddListener((val) =>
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

            // Same handling as the name field, but read from the address field's keyboard.
            _ipfAddress.onEndEdit.AddListener((val) =>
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

            MHBLClass.mhbl2CTAFooterSession = MHBLClass.MHBL2_CTA_FOOTER_SESSION.CTA_Form1;
        }

        /// <summary>
        /// Clears MHBLNormalVerion2Controller.instance._isIgnoreVisible, which InitFocus sets while
        /// a field has focus. The clear is passed to TaskUtil.Delay with 1f rather than run at
        /// once.
        /// </summary>
        private void ResetVisible()
        {
            TaskUtil.Delay(this, () =>
            {
                MHBLNormalVerion2Controller.instance._isIgnoreVisible = false;
            }, 1f);
        }

        public void RegisterCallBack(System.Action<bool> _callBackRegister)
        {
            callBackRegister = _callBackRegister;
        }

        /// <summary>
        /// Time left is the next midnight minus now, read component by component. Example: at
        /// 22:15:30 the span is 1:44:30, shown as 01, 44, 30. Fractions of a second are dropped. At
        /// exactly midnight the span is one whole day, whose Hours component is 0, so 00:00:00 is
        /// shown.
        /// </summary>
        void InitTime()
        {
            System.DateTime _nowTime = System.DateTime.Now;
            // Lấy ngày hiện tại
            System.DateTime today = new System.DateTime(_nowTime.Year, _nowTime.Month, _nowTime.Day, 0, 0, 0);

            // Lấy ngày mai
            System.TimeSpan timeUntilMidnight = today.AddDays(1) - _nowTime;

            if (_txtHour)
                _txtHour.text = timeUntilMidnight.Hours.ToString("00");

            if (_txtMinute)
                _txtMinute.text = timeUntilMidnight.Minutes.ToString("00");

            if (_txtSeconds)
                _txtSeconds.text = timeUntilMidnight.Seconds.ToString("00");
        }

        /// <summary>
        /// Called every frame from Update. While any field is focused, it raises the body and sets
        /// the ignore flag on every frame. When nothing is focused it changes nothing, so lowering
        /// the body and clearing the flag are left to the keyboard handlers and ResetVisible. If
        /// several fields report focus, the last check wins: address over phone over name.
        /// </summary>
        void InitFocus()
        {
            if (_ipfName.isFocused || _ipfPhone.isFocused || _ipfAddress.isFocused)
            {
                SetBodyRegister(true);
                MHBLNormalVerion2Controller.instance._isIgnoreVisible = true;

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
        /// Each call schedules its own hide. After several failed submits in a row, the earliest
        /// timer hides whatever error is showing when it fires.
        /// </summary>
        void DisableErrorText()
        {
            TaskUtil.Delay(this, () =>
            {
                _errorAdress.SetActive(false);
                _errorName.SetActive(false);
                _errorPhone.SetActive(false);
            }, 3f);
        }

        //track
        public void OnTrackingRegister()
        {
            // Only fires the tracking event; it neither validates nor submits.
            MHBLClass.Tracking_Normal_MHBL2_Click_CTA_Session1();
        }

        /// <summary>
        /// Checks the fields in a fixed order (name, phone, then address only when the address flag
        /// is on) and stops at the first empty one. That field's keyboard opens after 0.25f, its
        /// error label and marker show, guiding hides, and errors clear after 3f. Text of only
        /// spaces counts as filled. When all checks pass, the ignore flag is cleared and the
        /// request runs as a coroutine on this component; the address text is sent even when it is
        /// not required.
        /// </summary>
        public void OnRegister()
        {
            if (string.IsNullOrEmpty(_ipfName.text))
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

            if (string.IsNullOrEmpty(_ipfPhone.text))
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

            // Address is required only when the address panel is shown.
            if (MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS && string.IsNullOrEmpty(_ipfAddress.text))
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

            Debug.LogError("register: " + _ipfName.text + " -: " + _ipfPhone.text + " -: " + _ipfPhone.text);
            MHBLNormalVerion2Controller.instance._isIgnoreVisible = false;
            // Only the success flag is passed on; CallBackBuyPackage reads the response itself
            // from APIRequest.instance.buyPackage.
            StartCoroutine(APIRequest.instance.ApiBuyPackageClass(_ipfName.text, _ipfPhone.text, _ipfAddress.text, (isSuccess) =>
            {
                CallBackBuyPackage(isSuccess);
            }));
        }

        /// <summary>
        /// Success needs both a true request flag and buyPackage.resultCode equal to 1. Every other
        /// case, including a completed request with another code, shows the same OK dialog and
        /// leaves the form as it is.
        /// </summary>
        private void CallBackBuyPackage(bool callback)
        {
            if (callback)
            {
                if (APIRequest.instance.buyPackage.resultCode == 1)
                {
                    MHBLNormalVerion2Controller.instance._isClickCTAFooter = false;
                    MHBLClass.Tracking_Normal_MHBL2_CTA_Form1();
                    MHBLClass.Tracking_MHBL_Ver2_Form1();

                    // Sends an extra log only when a notification code is held; see
                    // FinishForm1FromNotifyTracking.
                    FinishForm1FromNotifyTracking();

                    // callBackRegister runs before the values are written to PlayerPrefs and
                    // before REGISTER_FORM_V1_SUCCESS is set, so a listener reading those keys
                    // during the call sees their earlier values.
                    callBackRegister?.Invoke(true);
                    PlayerPrefs.SetString(DataInfo.NAME_MHBL, _ipfName.text);
                    PlayerPrefs.SetString(DataInfo.PHONE_MHBL, _ipfPhone.text);
                    PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, _ipfAddress.text);

                    // Only the focus markers are hidden; the entered text stays in the fields.
                    ResetForm();

                    PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);

                    APIRequest.instance.ScheduleNotifySuccessMHBLNormal();
                }
                else
                {
                    PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
                        PopupManager.DialogType.OkDialog, null, () =>
                        {
                        }, null);
                }
                
            }
            else
            {
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
                        PopupManager.DialogType.OkDialog, null, () =>
                        {
                        }, null);
            }
        }

        void ResetForm()
        {
            _focusAdress.SetActive(false);
            _focusName.SetActive(false);
            _focusPhone.SetActive(false);
        }

        /// <summary>
        /// Raises the body before validating, so when a check fails the form is already up by the
        /// time the keyboard opens 0.25f later.
        /// </summary>
        public void OnScrollAuto()
        {
            SetBodyRegister(true);
            OnRegister();
        }

        /// <summary>
        /// The flags are checked in the order name, phone, address, so at most one field is
        /// activated even if several flags are true; all false does nothing. The phone field gets a
        /// number pad and the others the default keyboard.
        /// </summary>
        void OpenInputKeyBoardDevice(bool _isOpenName, bool _isOpenPhone, bool _isOpenAdress)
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
        /// <summary>
        /// Both refreshes run every frame: the countdown text, and the focus-driven raise of the
        /// body.
        /// </summary>
        void Update()
        {
            InitTime();
            InitFocus();
        }

        /// <summary>
        /// Tweens the body's anchored Y over 0.25 seconds with DOTween, to _focusBodyPosition when
        /// true and to 0 when false.
        /// </summary>
        public void SetBodyRegister(bool isFocus)
        {
            if (isFocus)
            {
                _transBody.DOAnchorPosY(_focusBodyPosition, 0.25f);
            }
            else
            {
                _transBody.DOAnchorPosY(0, 0.25f);
            }
        }

        /// <summary>
        /// Completeness is judged by isDataFormSuccess, and OnRegister then checks again with the
        /// same address rule. If the form is incomplete, the first empty field gets its marker and,
        /// after 0.25f, its keyboard.
        /// </summary>
        public void CheckKeyBoardDone()
        {
            if (isDataFormSuccess())
            {
                MHBLClass.Tracking_Normal_MHBL2_Click_CTA_Session1();
                OnRegister();
            }
            else
            {
                CheckShowFocus();
                CheckShowInputKeyBoard();
            }
        }

        /// <summary>
        /// Guiding is shown exactly when isDataFormSuccess would return true. The markers are then
        /// refreshed so the next empty field is highlighted.
        /// </summary>
        public void CheckShowGuiding()
        {
            if (MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS)
            {
                if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text) && !string.IsNullOrEmpty(_ipfAddress.text))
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
        /// Marks only the first empty field in the order name, phone, address, with the address
        /// considered only when its flag is on. If no field is empty, all markers end off. Example:
        /// with the name filled and the phone empty, only the phone marker is active.
        /// </summary>
        void CheckShowFocus()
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

                    if (MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS)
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
        /// Uses the same first-empty order as CheckShowFocus but opens that field's keyboard
        /// instead. With every required field filled, no keyboard opens.
        /// </summary>
        void CheckShowInputKeyBoard()
        {
            if (string.IsNullOrEmpty(_ipfName.text))
            {
                OpenInputKeyBoardDevice(true, false, false);
            }
            else if (string.IsNullOrEmpty(_ipfPhone.text))
            {
                OpenInputKeyBoardDevice(false, true, false);
            }
            else
            {
                if (MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS)
                {
                    if (string.IsNullOrEmpty(_ipfAddress.text))
                    {
                        OpenInputKeyBoardDevice(false, false, true);
                    }
                }
                else
                {
                    // With the address flag off, the address is forced empty; OnRegister does not
                    // require it.
                    _ipfAddress.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// True when name and phone are non-empty, and the address too when the address flag is on.
        /// Only null or empty counts as missing, so a single space passes.
        /// </summary>
        public bool isDataFormSuccess()
        {
            if (MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS)
            {
                if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text) && !string.IsNullOrEmpty(_ipfAddress.text))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads UsingFirebaseAuth.ReceiveNotifyCode and sends the log only if it is non-empty;
        /// with no code set, nothing is sent here.
        /// </summary>
        private void FinishForm1FromNotifyTracking()
        {
            string noti = UsingFirebaseAuth.ReceiveNotifyCode;
            if (!string.IsNullOrEmpty(noti))
            {
                L1NewFinishForm1FromNotify(noti);
            }
        }

        /// <summary>
        /// Builds a two-key payload, with trigger_event fixed to Register_Form1_MHBL and noti_name
        /// set to the given code, and hands it to DataManager.Instance.SendNotifyLogToServer.
        /// </summary>
        private void L1NewFinishForm1FromNotify(string notifyName = "")
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("trigger_event", "Register_Form1_MHBL");
            dic.Add("noti_name", notifyName);
            DataManager.Instance.SendNotifyLogToServer(dic);
        }


    }
}
