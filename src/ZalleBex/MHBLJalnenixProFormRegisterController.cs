/*
 * Drives a name and phone registration form. The form slides up while a field is being edited,
 * highlights the first empty field, and sends a purchase request once both fields are filled.
 * Update runs each frame to refresh a countdown to local midnight. While a field has focus, it
 * also raises the body and sets shared ignore flags on MHBLBabilProController. Submission goes
 * through OnRegister, which is reached from a button, from OnScrollAuto, or from the touch
 * keyboard's Done key via CheckKeyBoardDone. A successful reply invokes the RegisterCallBack
 * callback, stores the entered values in PlayerPrefs and marks registration done.
 */
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalleBex
{
    public class MHBLJalnenixProFormRegisterController : MonoBehaviour
    {
        [SerializeField] private RectTransform _transBody;
        [SerializeField] private InputField _ipfName;

        [SerializeField] private InputField _ipfPhone;
        [SerializeField] private InputField _ipfAddress;

        [SerializeField] private GameObject _errorName;
        [SerializeField] private GameObject _errorPhone;
        [SerializeField] private GameObject _errorAdress;

        [SerializeField] private GameObject _focusName;
        [SerializeField] private GameObject _focusPhone;
        [SerializeField] private GameObject _focusAdress;

        [SerializeField] private GameObject _panelAddress;
        [SerializeField] private GameObject _guiding;
        [SerializeField] private RectTransform _rectBgFormRegister;

        [SerializeField] private TextMeshProUGUI _txtHour, _txtMinute, _txtSeconds;
        [SerializeField] private float _focusBodyPosition;

        [SerializeField] private MHBLJalnenixProVideoPlayer proVideoPlayer;
        
        /// <summary>
        /// Set by RegisterCallBack and invoked with true only after a successful purchase reply.
        /// </summary>
        private Action<bool> callBackRegister;

        private void Start()
        {
            InitUI();
        }

        private void InitUI()
        {
            _rectBgFormRegister.sizeDelta = new Vector2(750, 1000);
            // Prefills the phone from the loaded user info; the name is left for the user to type.
            _ipfPhone.text = APIRequest.instance.userInfo.info.phone;
            // Both listeners act only on devices with a touch keyboard; elsewhere, ending an edit
            // does nothing here.
            _ipfName.onEndEdit.AddListener(
                delegate(string val)
                {
                    if (TouchScreenKeyboard.isSupported)
                    {
                        // Done either submits or points to the missing field; cancel or lost focus
                        // lowers the body, refreshes the guide and later clears the ignore flag.
                        if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                        {
                            this.CheckKeyBoardDone();
                        }
                        else if (_ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done ||
                                 _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                                 _ipfName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus)
                        {
                            SetBodyRegister(false);
                            CheckShowGuiding();
                            ResetVisible();
                        }
                    }
                });

            _ipfPhone.onEndEdit.AddListener(delegate(string val)
            {
                if (TouchScreenKeyboard.isSupported)
                {
                    if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                    {
                        this.CheckKeyBoardDone();
                    }
                    else if (_ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done ||
                             _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                             _ipfPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus)
                    {
                        SetBodyRegister(false);
                        CheckShowGuiding();
                        ResetVisible();
                    }
                }
            });
        }

        private void ResetVisible()
        {
            // Keeps the visibility-ignore flag set for one more second after editing ends.
            TaskUtil.Delay(this, () => { MHBLBabilProController.instance._isIgnoreVisible = false; }, 1f);
        }

        public void RegisterCallBack(Action<bool> _callBackRegister)
        {
            this.callBackRegister = _callBackRegister;
        }

        /// <summary>
        /// Time left until the next local midnight by the device clock; e.g. at 21:15:30 it shows
        /// 02:44:30. Each text is optional and skipped when unassigned.
        /// </summary>
        private void InitTime()
        {
            var nowHCM = DateTime.Now;
            var timeStartHCM = new DateTime(nowHCM.Year, nowHCM.Month, nowHCM.Day, 0, 0, 0);
            // Exactly at midnight the gap is a full day, and since days are not shown the display
            // reads 00:00:00.
            var gapTime = timeStartHCM.AddDays(1) - nowHCM;

            if (_txtHour)
            {
                _txtHour.text = gapTime.Hours.ToString("00");
            }

            if (_txtMinute)
            {
                _txtMinute.text = gapTime.Minutes.ToString("00");
            }

            if (_txtSeconds)
            {
                _txtSeconds.text = gapTime.Seconds.ToString("00");
            }
        }

        /// <summary>
        /// Runs every frame, so while either field has focus the slide-up tween and flags are
        /// reapplied each frame; nothing here lowers the body when focus leaves.
        /// </summary>
        private void InitFocus()
        {
            if (_ipfName.isFocused || _ipfPhone.isFocused)
            {
                SetBodyRegister(true);
                MHBLBabilProController.instance._isIgnoreVisible = true;
                MHBLBabilProController.instance._isIgnoreVisibleVideo = true;

                if (_ipfName.isFocused)
                {
                    _focusName.SetActive(true);
                    _focusPhone.SetActive(false);
                }

                if (_ipfPhone.isFocused)
                {
                    _focusName.SetActive(false);
                    _focusPhone.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Hides both field errors after three seconds; the address error is not touched here.
        /// </summary>
        private void DisableErrorText()
        {
            TaskUtil.Delay(this, () =>
            {
                _errorName.SetActive(false);
                _errorPhone.SetActive(false);
            }, 3);
        }
        
        public void OnTrackingRegister()
        {
            MHBLJalnenixPro.Tracking_RenreTec_MHBL_Click_CTA_Session1();
        }

        /// <summary>
        /// Checks name first, then phone; only the first empty field gets its error, highlight and
        /// keyboard, and the guide is hidden.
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
            else
            {
                // Both fields are non-empty here; the phone's format is not checked.
                MHBLBabilProController.instance._isIgnoreVisible = false;
                
                var userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                var tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
                var profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
                var name = _ipfName.text;
                var sdt = _ipfPhone.text;
                var source = "1";
                var vipDay = DataManager.Instance.jalnenixKeyProfile.vipDay.ToString();
                // Source "1" marks this form and age is passed as null; the reply arrives in
                // CallBackBuyPackage.
                StartCoroutine(APIRequest.instance.ApiBuyPackageRenreTec(userId.ToString(),
                    tokenUser,
                    profileId,
                    name,
                    sdt,
                    null,
                    source,
                    vipDay,
                    CallBackBuyPackage));
            }
        }
        
        /// <summary>
        /// Success needs both a completed request and a resultCode of 1; every other outcome shows
        /// the same OK dialog and leaves the form as it is.
        /// </summary>
        private void CallBackBuyPackage(bool callback)
        {
            if (callback)
            {
                if (APIRequest.instance.buyPackage.resultCode == 1)
                {
                    MHBLBabilProController.instance._isIgnoreVisibleVideo = true;
                    MHBLBabilProController.instance._isClickCTAFooter = false;
                    MHBLJalnenixPro.Tracking_RenreTec_Form1();
                    // The callback runs before the values are written, so anything it reads from
                    // PlayerPrefs at once still sees the old values.
                    this.callBackRegister?.Invoke(true);
                    PlayerPrefs.SetString(DataInfo.NAME_MHBL, _ipfName.text);
                    PlayerPrefs.SetString(DataInfo.PHONE_MHBL, _ipfPhone.text);
                    // The address is stored as well, though submission does not require it.
                    PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, _ipfAddress.text);
                    ResetForm();
                    PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
                    APIRequest.instance.ScheduleNotifySuccessZalleBex();
                }
                else
                {
                    PopupManager.PopUpDialog("Thông báo",
                        "Có lỗi xảy ra vui lòng thử lại sau!",
                        "Đóng",
                        "",
                        "",
                        PopupManager.DialogType.OkDialog,
                        null, () => { }, null);
                }
            }
            else
            {
                PopupManager.PopUpDialog("Thông báo",
                    "Có lỗi xảy ra vui lòng thử lại sau!",
                    "Đóng",
                    "",
                    "",
                    PopupManager.DialogType.OkDialog,
                    null, () => { }, null);
            }
        }

        /// <summary>
        /// Only clears the highlights; the field texts stay.
        /// </summary>
        private void ResetForm()
        {
            _focusName.SetActive(false);
            _focusPhone.SetActive(false);
        }

        public void OnScrollAuto()
        {
            SetBodyRegister(true);
            OnRegister();
        }

        /// <summary>
        /// Waits a quarter second before focusing. Name wins when several flags are set, and the
        /// phone field switches to a number pad.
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
            }, 0.25f);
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
                // Tweens the body's anchored Y with DOTween to the configured offset, or back to
                // 0, over a quarter second.
                _transBody.DOAnchorPosY(_focusBodyPosition, 0.25f);
            }
            else
            {
                _transBody.DOAnchorPosY(0, 0.25f);
            }
        }

        public void PauseVideoPro()
        {
            proVideoPlayer.PauseVideo();
        }

        /// <summary>
        /// Pauses the video and sets the ignore flag before deciding, then either tracks and
        /// submits or highlights and refocuses the first empty field.
        /// </summary>
        public void CheckKeyBoardDone()
        {
            this.PauseVideoPro();
            MHBLBabilProController.instance._isIgnoreVisibleVideo = true;
            if (isDataFormSuccess())
            {
                MHBLJalnenixPro.Tracking_RenreTec_MHBL_Click_CTA_Session1();
                OnRegister();
            }
            else
            {
                CheckShowFocus();
                CheckShowInputKeyBoard();
            }
        }

        public void CheckShowGuiding()
        {
            // The guide needs all three fields filled, address included, while submission needs
            // only name and phone.
            if (!string.IsNullOrEmpty(_ipfName.text) && !string.IsNullOrEmpty(_ipfPhone.text) &&
                !string.IsNullOrEmpty(_ipfAddress.text))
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
        /// Highlights name if it is empty, otherwise phone if it is empty, otherwise nothing; the
        /// address highlight is always switched off.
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
                }
            }
        }

        /// <summary>
        /// Opens the keyboard on the same field CheckShowFocus highlights, and does nothing when
        /// both are filled.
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
        }

        /// <summary>
        /// Applies the same rule as OnRegister: name and phone must be non-empty, and the address
        /// is ignored.
        /// </summary>
        public bool isDataFormSuccess()
        {
            if (string.IsNullOrEmpty(_ipfName.text) || string.IsNullOrEmpty(_ipfPhone.text))
            {
                return false;
            }

            return true;
        }
    }
}
