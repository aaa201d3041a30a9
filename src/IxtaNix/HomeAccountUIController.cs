/*
 * Hosts the account home screen and turns events posted by the other account controllers into
 * popups. Each listener registered in Start shows the waiting cycle, waits DEFINE.TIME_LOADING,
 * hides the cycle and instantiates a prefab. Most popups go under _transParent; the delete-account
 * and teacher-connect popups go under _transParentNotSafeArea. Start also applies review mode,
 * which hides the review panel, the buy panel and the VIP-days text, and requests user info by the
 * saved user id. When the request returns, the callback fills in the name, id and VIP days and
 * chooses between the register buttons and the VIP badge.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class HomeAccountUIController : MonoBehaviour
    {
        [SerializeField] Image _avatar;
        [SerializeField] TextMeshProUGUI _txtName;
        [SerializeField] TextMeshProUGUI _txtDayvip;
        [SerializeField] TextMeshProUGUI _txtId;
        [SerializeField] GameObject _panelBtnBuy;
        [SerializeField] GameObject _panelLoading;

        [SerializeField] GameObject _panelReview;

        [SerializeField] RectTransform _rectPanelTop;
        [SerializeField] RectTransform _rectRoot;

        [SerializeField] GameObject _panelSettingAccountPrefab;
        [SerializeField] GameObject _panelLanguagePrefab;
        [SerializeField] GameObject _panelActiveCode;
        [SerializeField] GameObject _popupConnectTeacher;
        [SerializeField] GameObject _popupConnectTeacherFlashSale;

        [SerializeField] GameObject _logoutPrefab;
        [SerializeField] GameObject deActiveAccountPrefab;
        [SerializeField] GameObject _guidingRegister;

        [SerializeField] Transform _transParent;
        [SerializeField] Transform _transParentNotSafeArea;
        void Awake()
        {
            // The width is derived from the display height with integer math, in windowed mode;
            // for example a 1920-pixel-high display gives 1920*9/16 = 1080 by 1920.
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
        }

        void Start()
        {
            ShowReviewUI();
            ShowInfo();
            RegisterCallBack();
        }

        #region Register Call back
        void RegisterCallBack()
        {
            // Hidden here as well as in the ShowInfo callback, so the VIP-days text is gone in
            // review mode even before the request returns.
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                _txtDayvip.gameObject.SetActive(false);
            }

            this.RegisterListener(EventID.HOME_ACCOUNT_SHOW_ACTIVE_CODE, (param) =>
            {
                ShowPanelActiveCode();
            });

            this.RegisterListener(EventID.HOME_ACCOUNT_SHOW_SETTING_ACCOUNT, (param) =>
            {
                // The parameter is cast straight to bool, so posters of this event and of
                // SHOW_LOADING_ALL must pass a bool. ShowPanelSettingAccount does not use the
                // value.
                ShowPanelSettingAccount((bool)param);
            });

            this.RegisterListener(EventID.HOME_ACCOUNT_SHOW_LANGUAGE, (param) =>
            {
                ShowPanelLanguage();
            });

            this.RegisterListener(EventID.SHOW_LOADING_ALL, (param) =>
            {
                ShowLoadingAll((bool)param);
            });

            this.RegisterListener(EventID.HOME_ACCOUNT_LOGOUT, (param) =>
            {
                ShowLogoutPopup();
            });

            this.RegisterListener(EventID.HOME_DEACTIVE_ACCOUNT, (param) =>
            {
                ShowDeleteAccountPopup();
            });
            this.RegisterListener(EventID.HOME_ACCOUNT_SHOW_BUY_CONNECT_TEACHER, (param) =>
            {
                ShowPopupBuyConnectTeacher();
            });
        }
        #endregion
        private void ShowReviewUI()
        {
            bool _isReview = DataManager.Instance.ixtaNixConfig.isReview;
            ShowPanelReview(!_isReview);
            ShowUIPanelBuy(!_isReview);
        }
        void ShowInfo()
        {
            // A missing saved user id is sent as "-1". The callback does not read its bool
            // argument, so the labels are filled from whatever DataManager and userInfo hold when
            // it runs.
            StartCoroutine(APIRequest.instance.ApiUserInfo(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString(), (bool calback) =>
            {
                if (!DataManager.Instance.ixtaNixConfig.isReview)
                {
                    _txtDayvip.text = DataManager.Instance.jalnenixKeyProfile.vipDayClass + " " + Lean.Localization.LeanLocalization.GetTranslationText("user/VIPdays");
                }
                else
                {
                    _txtDayvip.gameObject.SetActive(false);
                }
                _txtId.text = "ID:" + DataManager.Instance.jalnenixKeyProfile.userId;
                string _name = APIRequest.instance.userInfo?.info?.full_name;
                // Falls back to the localized parents' name when userInfo, info or full_name is
                // missing or empty.
                if (string.IsNullOrEmpty(_name))
                {
                    _name = Lean.Localization.LeanLocalization.GetTranslationText("settings/parentsName");
                }
                _txtName.text = _name;
                ShowBuyButtonByVIPClass();
            }));
        }
        private void ShowLoadingAll(bool _isShow)
        {
            if (_panelLoading)
                _panelLoading.SetActive(_isShow);
        }

        private void ShowUIPanelBuy(bool _isShow)
        {
            if (_isShow)
            {
                _panelBtnBuy.SetActive(true);
            }
            else
            {
                _panelBtnBuy.SetActive(false);
                // Without the buy panel, the top panel is fixed at 750 by 250. The root is rebuilt
                // afterwards in both branches so the new sizes apply this frame.
                _rectPanelTop.sizeDelta = new Vector2(750, 250);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectRoot);
        }

        [SerializeField] GameObject registerBtn;
        [SerializeField] GameObject activeFreeBtn;
        [SerializeField] GameObject activeVIP;
        private void ShowBuyButtonByVIPClass()
        {
            // Any VIP days, or isOffMoney being true, shows the VIP badge and hides register, the
            // free activation and the guide. For example, vipDayClass 0 with isOffMoney false
            // shows register instead.
            if (DataManager.Instance.jalnenixKeyProfile.vipDayClass > 0 || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                registerBtn.SetActive(false);
                activeFreeBtn.SetActive(false);
                activeVIP.SetActive(true);
                _guidingRegister.SetActive(false);
            }
            else
            {
                registerBtn.SetActive(true);
                activeFreeBtn.SetActive(true);
                activeVIP.SetActive(false);
                _guidingRegister.SetActive(true);
            }
        }

        private void ShowPanelSettingAccount(bool _isShow)
        {
            if (_panelSettingAccountPrefab)
            {
                WaitingCycle.WaitingForResponse(null);

                TaskUtil.Delay(this, () =>
                {
                    WaitingCycle.HideCycle();
                    Instantiate(_panelSettingAccountPrefab, _transParent);
                }, DEFINE.TIME_LOADING);
            }
        }

        private void ShowPanelReview(bool _isShow)
        {
            if (_panelReview)
            {
                _panelReview.SetActive(_isShow);
            }
        }

        private void ShowPanelLanguage()
        {
            if (_panelLanguagePrefab)
            {
                WaitingCycle.WaitingForResponse(null);

                TaskUtil.Delay(this, () =>
                {
                    WaitingCycle.HideCycle();
                    Instantiate(_panelLanguagePrefab, _transParent);
                }, DEFINE.TIME_LOADING);
            }
        }

        private void ShowPanelActiveCode()
        {
            if (_panelActiveCode)
            {
                // For MATH, the cycle is only hidden and the panel appears after the delay with no
                // spinner; other types show the spinner during the delay.
                if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
                {
                    WaitingCycle.HideCycle();

                    TaskUtil.Delay(this, () =>
                    {
                        Instantiate(_panelActiveCode, _transParent);
                    }, DEFINE.TIME_LOADING);
                }
                else
                {
                    WaitingCycle.WaitingForResponse(null);

                    TaskUtil.Delay(this, () =>
                    {
                        WaitingCycle.HideCycle();
                        Instantiate(_panelActiveCode, _transParent);
                    }, DEFINE.TIME_LOADING);
                }
            }
        }

        private void ShowLogoutPopup()
        {
            if (_logoutPrefab)
            {
                WaitingCycle.WaitingForResponse(null);

                TaskUtil.Delay(this, () =>
                {
                    WaitingCycle.HideCycle();
                    Instantiate(_logoutPrefab, _transParent);
                }, DEFINE.TIME_LOADING);
            }
        }
        private void ShowDeleteAccountPopup()
        {
            if (deActiveAccountPrefab)
            {
                WaitingCycle.WaitingForResponse(null);

                TaskUtil.Delay(this, () =>
                {
                    WaitingCycle.HideCycle();
                    Instantiate(deActiveAccountPrefab, _transParentNotSafeArea);
                }, DEFINE.TIME_LOADING);
            }
        }
        private void ShowPopupBuyConnectTeacher()
        {
            // The flash-sale popup takes priority while Flashsale.isON() is true; otherwise the
            // regular popup is shown only if it is assigned.
            if (Flashsale.isON())
            {
                WaitingCycle.WaitingForResponse(null);

                TaskUtil.Delay(this, () =>
                {
                    WaitingCycle.HideCycle();
                    Instantiate(_popupConnectTeacherFlashSale, _transParentNotSafeArea);
                }, DEFINE.TIME_LOADING);
            }
            else if (_popupConnectTeacher)
            {
                WaitingCycle.WaitingForResponse(null);

                TaskUtil.Delay(this, () =>
                {
                    WaitingCycle.HideCycle();
                    Instantiate(_popupConnectTeacher, _transParentNotSafeArea);
                }, DEFINE.TIME_LOADING);
            }
        }
    }

}
