/*
 * Runs a three-field sign-up form for name, phone and address, and submits it through
 * APIRequest.instance.ApiBuyPackageClass. Every frame, Update refreshes a countdown to local
 * midnight. While a field has focus, it slides the body up and marks that field. On touch
 * keyboards, finishing a field either submits the complete form or moves focus and the keyboard to
 * the first empty field; cancelling slides the body back. Validation walks name, then phone, then
 * address, and acts on the first empty one. It writes the _isIgnoreVisible and _isClickCTAFooter
 * flags of IxtaNixMHBLController and reports success through the callback set by RegisterCallBack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace IxtaNix
{
    public class IxtaNixFormRegister : MonoBehaviour
    {
        /// <summary>
        /// Moved vertically by SetBodyRegister: to _focusBodyPosition while a field is being
        /// edited, and back to 0 otherwise.
        /// </summary>
        [SerializeField] RectTransform _transBody;

        [SerializeField] InputField _ipfName;
        [SerializeField] InputField _ipfPhone;
        [SerializeField] InputField _ipfAddress;

        /// <summary>
        /// OnRegister shows these one at a time, and DisableErrorText hides all three 3 seconds
        /// later.
        /// </summary>
        [SerializeField] GameObject _errorName;
        [SerializeField] GameObject _errorPhone;
        [SerializeField] GameObject _errorAdress;

        /// <summary>
        /// Every setter in this class leaves at most one of these focus markers active at a time.
        /// </summary>
        [SerializeField] GameObject _focusName;
        [SerializeField] GameObject _focusPhone;
        [SerializeField] GameObject _focusAdress;


        [SerializeField] GameObject _panelAddress;

        /// <summary>
        /// CheckShowGuiding shows this only when all three fields have text, and OnRegister hides
        /// it whenever it finds an empty field.
        /// </summary>
        [SerializeField] GameObject _guiding;

        [SerializeField] RectTransform _rectBgFormRegister;

        /*TIME*/
        [SerializeField] TextMeshProUGUI _txtHour;
        [SerializeField] TextMeshProUGUI _txtMinute;
        [SerializeField] TextMeshProUGUI _txtSeconds;

        /// <summary>
        /// Set by RegisterCallBack and invoked with true only after a successful submission; this
        /// class never invokes it with false.
        /// </summary>
        Action<bool> callBackRegister;

        [SerializeField] float _focusBodyPosition;

        private void Start()
        {
            InitUI();
        }

        void InitUI()
        {
            _panelAddress.SetActive(true);

            _rectBgFormRegister.sizeDelta = new Vector2(750, 1000);

            // Prefills the phone from user info already held by APIRequest, so that data has to be
            // loaded before Start runs.
            _ipfPhone.text = APIRequest.instance.userInfo.info.phone;

         
            // These listeners act only where TouchScreenKeyboard.isSupported; elsewhere, ending an
            // edit changes nothing. Done submits or advances through CheckKeyBoardDone. Canceled
            // or LostFocus slides the body back, refreshes guiding and focus markers, and clears
            // the controller flag after 1 second.
            _ipfName.onEndEdit.AddListener((val) =>
            {
                if (TouchScreenKeyboard.isSupported)
                {
                    if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        CheckKeyBoardDone();
                    }
                    else if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                             _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                             _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled)
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();
                        ResetVisible();
                    }
                }
            });

            // Same handling as the name field, but reading the phone field's own keyboard status.
            _ipfPhone.onEndEdit.AddListener((val) =>
            {
                if (TouchScreenKeyboard.isSupported)
                {
                    if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        CheckKeyBoardDone();
                    }
                    else if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                             _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                             _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled)
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();
                        ResetVisible();
                    }
                }
            });

            // Same handling again, for the address field's keyboard.
            _ipfAddress.onEndEdit.AddListener((val) =>
            {
                if (TouchScreenKeyboard.isSupported)
                {
                    if (_ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        CheckKeyBoardDone();
                    }
                    else if (_ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                             _ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                             _ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled)
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();
                        ResetVisible();
                    }
                }
            });
        }


        /// <summary>
        /// Clears the controller's _isIgnoreVisible after a 1 second delay rather than at once; the
        /// controller's Update can also clear it earlier, when the body's Y drops below
        /// _positionIgnoreVisible.
        /// </summary>
        void ResetVisible()
        {
            TaskUtil.Delay(this, () =>
            {
                IxtaNixMHBLController.instance._isIgnoreVisible = false;
            }, 1f);

        }

        public void RegisterCallBack(Action<bool> _callBackRegister)
        {
            callBackRegister = _callBackRegister;
        }
        /// <summary>
        /// endOfDay is midnight at the start of today, so adding one day gives the coming midnight.
        /// At 21:15:30 the span is 2:44:30, and the labels read 02, 44 and 30. Each label is
        /// optional and skipped when unassigned.
        /// </summary>
        void InitTime()
        {
            DateTime currentTime = DateTime.Now;
            DateTime endOfDay = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 0, 0, 0);
            TimeSpan timeLeft = endOfDay.AddDays(1) - currentTime;

            if (_txtHour)
            {
                _txtHour.text = timeLeft.Hours.ToString("00");
            }
            if (_txtMinute)
            {
                _txtMinute.text = timeLeft.Minutes.ToString("00");
            }
            if (_txtSeconds)
            {
                _txtSeconds.text = timeLeft.Seconds.ToString("00");
            }
        }

        /// <summary>
        /// Runs every frame and does nothing while no field has focus, so it never lowers the body
        /// or hides markers itself. While a field has focus, it raises the body, sets the
        /// controller's _isIgnoreVisible, and shows only that field's marker.
        /// </summary>
        void InitFocus()
        {
            if (_ipfName.isFocused || _ipfPhone.isFocused || _ipfAddress.isFocused)
            {
                SetBodyRegister(true);
                IxtaNixMHBLController.instance._isIgnoreVisible = true;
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
        /// Each call schedules its own 3 second delay. After it, all three error markers are
        /// hidden, not only the one that was shown.
        /// </summary>
        void DisableErrorText()
        {
            TaskUtil.Delay(this, () =>
            {
                _errorAdress.SetActive(false);
                _errorName.SetActive(false);
                _errorPhone.SetActive(false);
            }, 3);
        }


        public void OnTrackingRegister()
        {
        }


        /// <summary>
        /// Checks name, phone, then address. For the first empty field it opens that field's
        /// keyboard after 0.25 s, shows only its error and focus markers, hides guiding and
        /// schedules the error hide. Only when all three have text does it send the request,
        /// routing the result to CallBackBuyPackage. Text is only tested for empty, so a field
        /// holding only spaces counts as filled.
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
            }
            else if (string.IsNullOrEmpty(_ipfPhone.text))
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
            }
            else if (string.IsNullOrEmpty(_ipfAddress.text))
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
            }
            else
            {
                IxtaNixMHBLController.instance._isIgnoreVisible = false;


                StartCoroutine(APIRequest.instance.ApiBuyPackageClass(_ipfName.text, _ipfPhone.text, _ipfAddress.text, isSuccess =>
                {
                    CallBackBuyPackage(isSuccess);
                }));
            }
        }

        /// <summary>
        /// Success needs both a completed request (true) and a buyPackage.resultCode of 1. Any
        /// other outcome, including a completed request with another code, shows the same OK dialog
        /// and leaves the form as it was.
        /// </summary>
        void CallBackBuyPackage(bool callback)
        {
            if (callback)
            {
                if (APIRequest.instance.buyPackage.resultCode == 1)
                {
                    UsingFirebaseAnalytic.instance.TrackingIxtaNix_MHBL_Ver1_Form1_register();
                    IxtaNixMHBLController.instance._isClickCTAFooter = false;

                    // The registered callback runs before the entered values are written to
                    // PlayerPrefs; in the controller it activates panelForm2.
                    callBackRegister?.Invoke(true);

                    PlayerPrefs.SetString(DataInfo.NAME_MHBL, _ipfName.text);
                    PlayerPrefs.SetString(DataInfo.PHONE_MHBL, _ipfPhone.text);
                    PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, _ipfAddress.text);

                    ResetForm();

                    // Stored last, after the focus markers are cleared: DataInfo.YES under the
                    // form's success key.
                    PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
                }
                else
                {
                    PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
                    PopupManager.DialogType.OkDialog, null, () => { });
                }
            }
            else
            {
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
                PopupManager.DialogType.OkDialog, null, () => { });
            }
        }

        /// <summary>
        /// Only hides the focus markers; the field texts stay as entered.
        /// </summary>
        void ResetForm()
        {
            _focusAdress.SetActive(false);
            _focusName.SetActive(false);
            _focusPhone.SetActive(false);
        }

        /// <summary>
        /// Raises the body, then runs OnRegister. The controller calls this only when
        /// isDataFormSuccess is false, so from there OnRegister always takes one of its empty-field
        /// branches.
        /// </summary>
        public void OnScrollAuto()
        {
            SetBodyRegister(true);
            OnRegister();
        }
        /// <summary>
        /// After 0.25 s, selects and activates the first field whose flag is true; later flags are
        /// ignored, and all false does nothing. The phone field gets a number pad, and the others
        /// the default keyboard.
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
        /// Polls every frame, so the countdown labels and focus state follow the clock and the
        /// fields without any events.
        /// </summary>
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
                _transBody.DOAnchorPosY(0, 0.25f);
            }
        }

        /// <summary>
        /// Submits when all fields have text; otherwise it points the focus marker and keyboard at
        /// the first empty field.
        /// </summary>
        public void CheckKeyBoardDone()
        {
            if (isDataFormSuccess())
            {
                OnRegister();
            }
            else
            {
                CheckShowFocus();
                CheckShowInputKeyBoard();
            }
        }

        /// <summary>
        /// Guiding appears only when all three fields have text. CheckShowFocus then either marks
        /// the first empty field or clears every marker.
        /// </summary>
        public void CheckShowGuiding()
        {
            if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text) && !string.IsNullOrEmpty(_ipfAddress.text))
            {
                _guiding.SetActive(true);
            }
            else
            {
                _guiding.SetActive(false);
            }

            CheckShowFocus();
        }

        /// <summary>
        /// Marks the first empty field, in name, phone, address order, and returns. If all have
        /// text, every marker ends inactive. The else branches clear markers that a later branch
        /// may set again.
        /// </summary>
        void CheckShowFocus()
        {
            if (string.IsNullOrEmpty(_ipfName.text))
            {
                _focusName.SetActive(true);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(false);
                return;
            }
            else
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(false);
            }

            if (string.IsNullOrEmpty(_ipfPhone.text))
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(true);
                _focusAdress.SetActive(false);
                return;
            }
            else
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(false);
            }

            if (string.IsNullOrEmpty(_ipfAddress.text))
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(true);
                return;
            }
            else
            {
                _focusName.SetActive(false);
                _focusPhone.SetActive(false);
                _focusAdress.SetActive(false);
            }


        }

        /// <summary>
        /// Same order as CheckShowFocus; when all fields have text, no keyboard is opened.
        /// </summary>
        void CheckShowInputKeyBoard()
        {
            if (string.IsNullOrEmpty(_ipfName.text))
            {
                OpenInputKeyBoardDevice(true, false, false);
                return;
            }
            if (string.IsNullOrEmpty(_ipfPhone.text))
            {
                OpenInputKeyBoardDevice(false, true, false);
                return;
            }
            if (string.IsNullOrEmpty(_ipfAddress.text))
            {
                OpenInputKeyBoardDevice(false, false, true);
                return;
            }
        }

        /// <summary>
        /// True only when name, phone and address all have text; the nesting is equivalent to a
        /// plain AND of the three checks.
        /// </summary>
        public bool isDataFormSuccess()
        {
            bool _isSuccess = true;
            if (string.IsNullOrEmpty(_ipfName.text))
            {
                _isSuccess = false;
            }
            else
            {
                if (string.IsNullOrEmpty(_ipfPhone.text))
                {
                    _isSuccess = false;
                }
                else
                {
                    if (string.IsNullOrEmpty(_ipfAddress.text))
                    {
                        _isSuccess = false;
                    }
                }
            }

            return _isSuccess;
        }
    }

}
