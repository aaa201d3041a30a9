/*
 * Drives a three-field registration form (name, phone, address) for a flash-sale purchase. Every
 * frame it refreshes a countdown to local midnight and, while a field has focus, slides the body
 * up with a DOTween tween and highlights that field's marker. Submitting checks the fields in the
 * order name, phone, address. On the first empty one it shows that field's error and focus
 * markers, reopens the keyboard on it after a short delay, and hides the errors again three
 * seconds later. With all three filled it starts the purchase request on APIRequest.instance. When
 * the result code is 1, it invokes the callback set by RegisterCallBack and stores the entered
 * values in PlayerPrefs.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace IxtaNix
{
    public class IxtaNixFormRegisterFlashSale : MonoBehaviour
    {
        /// <summary>
        /// Moved vertically by SetBodyRegister: to _focusBodyPosition while a field is being
        /// edited, and back to an anchored Y of 0 otherwise.
        /// </summary>
        [SerializeField] private RectTransform _transBody;
        [SerializeField] private InputField _ipfName;
        [SerializeField] private InputField _ipfPhone;
        [SerializeField] private InputField _ipfAddress;
        /// <summary>
        /// Error markers: OnRegister shows the one for the first empty field, and DisableErrorText
        /// hides all three again after three seconds.
        /// </summary>
        [SerializeField] private GameObject _errorName;
        [SerializeField] private GameObject _errorPhone;
        [SerializeField] private GameObject _errorAdress;
        /// <summary>
        /// Focus markers. Every write sets all three together with at most one active: InitFocus
        /// picks the focused field, CheckShowFocus and OnRegister pick the first empty field, and
        /// ResetForm clears them all.
        /// </summary>
        [SerializeField] private GameObject _focusName;
        [SerializeField] private GameObject _focusPhone;
        [SerializeField] private GameObject _focusAdress;
        [SerializeField] private GameObject _panelAddress;
        /// <summary>
        /// Shown by CheckShowGuiding only when all three fields have text; OnRegister hides it
        /// whenever it rejects an empty field.
        /// </summary>
        [SerializeField] private GameObject _guiding;

        [SerializeField] private RectTransform _rectBgFormRegister;

        /// <summary>
        /// Countdown labels; InitTime null-checks each one, so any of them may be left unassigned.
        /// </summary>
        [SerializeField] private TextMeshProUGUI _txtHour;
        [SerializeField] private TextMeshProUGUI _txtMinute;
        [SerializeField] private TextMeshProUGUI _txtSeconds;
        // state
        [SerializeField] private float _focusBodyPosition;
        void Start()
        {
            InitUI();
        }
        void InitUI()
        {
            _panelAddress.SetActive(true);
            _rectBgFormRegister.sizeDelta = new Vector2(750f, 1000f);
            // Pre-fills the phone field from the user info held by APIRequest.instance; this runs
            // in Start, so that instance must already have userInfo loaded.
            _ipfPhone.text = APIRequest.instance.userInfo.info.phone;
            // Acts only where a touch keyboard is supported. Finishing with Done hands off to
            // CheckKeyBoardDone, which submits or moves to the next empty field. Finishing by
            // cancel or lost focus lowers the body and refreshes the guide and focus markers. On
            // other platforms ending the edit does nothing here.
            _ipfName.onEndEdit.AddListener(delegate {
                // check platform
                if (TouchScreenKeyboard.isSupported == true)
                {
                    if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        CheckKeyBoardDone();
                        return;
                    }
                    // default
                    if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                        || _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
                        )
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();
                        ResetVisible();
                        return;
                    }
                }
                
            });
            // phone
            _ipfPhone.onEndEdit.AddListener(delegate {
                // check platform
                if (TouchScreenKeyboard.isSupported == true)
                {
                    // Same Done / cancel handling as the name field, read from the phone field's
                    // keyboard.
                    if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        CheckKeyBoardDone();
                        return;
                    }
                    // default
                    if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                        || _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
                        )
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();
                        ResetVisible();
                        return;
                    }
                }
                
            });
            // adress
            _ipfAddress.onEndEdit.AddListener(delegate {
                // check platform
                if (TouchScreenKeyboard.isSupported == true)
                {
                    // Same handling again, read from the address field's keyboard.
                    if (_ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        CheckKeyBoardDone();
                        return;
                    }
                    // default
                    if (_ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || _ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
                        || _ipfAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
                        )
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();
                        ResetVisible();
                        return;
                    }
                }

            });
        }
        void ResetVisible()
        {
            TaskUtil.Delay(this, () =>
            {
               
            },1f);
        }
        // CallBack
        private Action<bool> callBackRegister;
        public void RegisterCallBack(Action<bool> _callBackRegister)
        {
            callBackRegister = _callBackRegister;
        }
        void InitTime()
        {
            var now = DateTime.Now;
            var nowDay = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            // Time left until the next local midnight. For example, at 21:15:30 this is 2:44:30,
            // shown as 02, 44, 30. Only the Hours, Minutes and Seconds parts are shown, so at
            // exactly midnight the one-day span displays 00:00:00.
            var endHour = nowDay.AddDays(1) - now;
            if (_txtHour)
            {
                _txtHour.text = endHour.Hours.ToString("00");
            }
            if (_txtMinute)
            {
                _txtMinute.text = endHour.Minutes.ToString("00");
            }
            if (_txtSeconds)
            {
                _txtSeconds.text = endHour.Seconds.ToString("00");
            }
        }

        #region FORM
        /// <summary>
        /// Polled every frame from Update. While any field is focused it keeps the body raised and
        /// lights only that field's marker. When none is focused it changes nothing, so lowering
        /// the body is left to the end-edit handlers.
        /// </summary>
        void InitFocus()
        {
            if (_ipfName.isFocused || _ipfPhone.isFocused || _ipfAddress.isFocused)
            {
                SetBodyRegister(true);
              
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
        /// Hides all three error markers after a three-second TaskUtil.Delay tied to this
        /// component.
        /// </summary>
        void DisableErrorText()
        {
            TaskUtil.Delay(this,() =>
            {
                _errorAdress.SetActive(false);
                _errorName.SetActive(false);
                _errorPhone.SetActive(false);
            },3f);
        }
        public void OnTrackingRegister()
        {
       
        }
       
        /// <summary>
        /// Validates in a fixed order (name, phone, address) and stops at the first empty field;
        /// the request is sent only when all three have text. It is also reached from
        /// CheckKeyBoardDone, OnScrollAuto and the controller's OnClickBottom.
        /// </summary>
        public void OnRegister()
        {

            // check empty
            if (string.IsNullOrEmpty(_ipfName.text))
            {
                // Empty name: the keyboard is reopened on the name field, its error and focus
                // markers are shown, and the other markers and the guide are hidden. The phone and
                // address branches below mirror this for their own field.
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
            if (string.IsNullOrEmpty(_ipfAddress.text))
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
            // The request runs as a coroutine on this component, so deactivating or destroying
            // this object stops it before the result callback runs.
            StartCoroutine(APIRequest.instance.ApiBuyPackageClassFlashSale(_ipfName.text, _ipfPhone.text, _ipfAddress.text, (isSuccess) =>
            {
                CallBackBuyPackage(isSuccess);
            }));
        }
        /// <summary>
        /// The flag is the request's own success result, but a purchase counts only when
        /// APIRequest.instance.buyPackage.resultCode is also 1. Any other result, or a failed
        /// request, shows an OK dialog with a generic error message and leaves the fields and
        /// stored data as they were.
        /// </summary>
        void CallBackBuyPackage(bool callback)
        {
            if (callback)
            {
                // check
                if (APIRequest.instance.buyPackage.resultCode == 1)
                {
                    Flashsale.TrackingIxtaNix_MHBL_Ver1_Form1_register();
                    // The registered callback runs before the entered values and the success flag
                    // are written to PlayerPrefs, so a handler that read those keys here would
                    // still see the earlier values.
                    callBackRegister?.Invoke(true);
                    PlayerPrefs.SetString(DataInfo.NAME_MHBL, _ipfName.text);
                    PlayerPrefs.SetString(DataInfo.PHONE_MHBL, _ipfPhone.text);
                    PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, _ipfAddress.text);
                    ResetForm();
                    PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
                }
                else
                {
                    PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!"
                      , "Đóng"
                      , "", ""
                      , PopupManager.DialogType.OkDialog, null, delegate
                      {

                      }, null);
                    return;
                }
            }
            else
            {
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!"
                     , "Đóng"
                     , "", ""
                     , PopupManager.DialogType.OkDialog, null, delegate
                     {

                     }, null);
                return;
            }
        }

        /// <summary>
        /// Clears only the focus markers; the field texts stay, so isDataFormSuccess and the guide
        /// still see a complete form.
        /// </summary>
        void ResetForm()
        {
            _focusAdress.SetActive(false);
            _focusName.SetActive(false);
            _focusPhone.SetActive(false);
        }
      
        
        /// <summary>
        /// Raises the body first so the form is in view, then runs the same validation, which opens
        /// the keyboard on the first empty field.
        /// </summary>
        public void OnScrollAuto()
        {
            SetBodyRegister(true);
            OnRegister();
        }

        #endregion
        /// <summary>
        /// After 0.25 s, focuses at most one field: the flags are checked in the order name, phone,
        /// address, and the first true one is used. The phone field gets a number pad and the
        /// others the default keyboard.
        /// </summary>
        void OpenInputKeyBoardDevice(bool _isOpenName,bool _isOpenPhone,bool _isOpenAdress)
        {
            TaskUtil.Delay(this, () =>
            {
                if (_isOpenName)
                {
                    _ipfName.Select();
                    _ipfName.ActivateInputField();
                    _ipfName.keyboardType = TouchScreenKeyboardType.Default;
                    return;
                }
                if (_isOpenPhone)
                {
                    _ipfPhone.Select();
                    _ipfPhone.ActivateInputField();
                    _ipfPhone.keyboardType = TouchScreenKeyboardType.NumberPad;
                    return;
                }
                if (_isOpenAdress)
                {
                    _ipfAddress.Select();
                    _ipfAddress.ActivateInputField();
                    _ipfAddress.keyboardType = TouchScreenKeyboardType.Default;
                }
                
            }, 0.25f);
        }
      

        /// <summary>
        /// Runs every frame: the countdown and the focus polling are refreshed independently.
        /// </summary>
        private void Update()
        {
            InitTime();
            InitFocus();
        }

        #region FORM MANUAL
        /// <summary>
        /// Starts a 0.25 s tween of the body's anchored Y on every call, toward _focusBodyPosition
        /// or 0.
        /// </summary>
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
        /// Handles Done on the keyboard. For example, with name and phone filled but address empty,
        /// it lights the address marker and opens the keyboard there; with all three filled it
        /// submits.
        /// </summary>
        public void CheckKeyBoardDone()
        {
            if (isDataFormSuccess())
            {
                // register and send event
                OnRegister();
            }
            else { 
                // focus manual
                CheckShowFocus();
                // show keyboard device
                CheckShowInputKeyBoard();
            }
        }
        public void CheckShowGuiding()
        {
            // All three fields must have text before the guide is shown.
            if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text) && !string.IsNullOrEmpty(_ipfAddress.text))
            {
                _guiding.SetActive(true);
            }
            else
            {
                _guiding.SetActive(false);
            }
            // When the foam is in focus,the icon disappears,but data is complete
            CheckShowFocus();
        }
        /// <summary>
        /// Lights the marker of the first empty field in the order name, phone, address, or none if
        /// all are filled; each else branch clears all three before the next check.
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
        // data empty
        void CheckShowInputKeyBoard()
        {
            // Uses the same order as CheckShowFocus, so the keyboard opens on the field whose
            // marker was just lit.
            if (string.IsNullOrEmpty(_ipfName.text))
            {
                OpenInputKeyBoardDevice(true, false, false);
            }
            else if (string.IsNullOrEmpty(_ipfPhone.text))
            {
                OpenInputKeyBoardDevice(false, true, false);
            }
            else if (string.IsNullOrEmpty(_ipfAddress.text))
            {
                OpenInputKeyBoardDevice(false, false, true);
            }
        }
        /// <summary>
        /// True only when all three fields are non-empty; whitespace-only text counts as filled.
        /// The controller uses it to choose between submitting directly and scrolling to the form.
        /// </summary>
        public bool isDataFormSuccess()
        {
            return !string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text)
                && !string.IsNullOrEmpty(_ipfAddress.text);
        }

        #endregion
    }
}
