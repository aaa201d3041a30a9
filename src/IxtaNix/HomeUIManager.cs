/*
 * Drives the home screen through events: Start registers one listener per EventID, and all show
 * and hide requests arrive through those handlers. The screen stays under the full loading panel
 * until the profile result arrives. Success reveals home, runs the Tet event check and holiday
 * popup, then decides on the L1 intro, while failure replaces the loader with the network-error
 * popup. Popups are instantiated from prefab fields, and flash-sale prefabs are used while
 * Flashsale.isON() holds. Review mode, off-money mode and VIP class status, read from DataManager,
 * hide or select panels.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Tet2024EventManager;

namespace IxtaNix
{
    public class HomeUIManager : MonoBehaviour
    {
        #region Define Componens

        #region Panel
        /// <summary>
        /// The tab handlers switch these panels against each other: showing home hides category,
        /// shop and part, and showing shop hides top, home, category and part.
        /// </summary>
        [SerializeField] private GameObject _panelHome;
        [SerializeField] private GameObject _panelTop;
        [SerializeField] private GameObject _panelShop;
        [SerializeField] private GameObject _panelCategory;
        [SerializeField] private GameObject _panelPart;
        [SerializeField] private GameObject _bottomMenu;
        /// <summary>
        /// Covers the screen from RegisterCallBack until a loading event or the profile-failure
        /// branch hides it, and it is null-checked before use because OnDestroy clears it.
        /// </summary>
        [SerializeField] private GameObject _panelLoading;
        [SerializeField] private GameObject _blockInput;
        [SerializeField] private GameObject _border;

        #endregion Panel

        #region UI

        #region Panel Report
        /// <summary>
        /// Report prefabs: each show request instantiates a new copy on _canvasPopup instead of
        /// toggling an object in the scene.
        /// </summary>
        [SerializeField] private GameObject _panelReport;
        [SerializeField] private GameObject _panelReportFinal;
        #endregion Panel Report

        #region Content

        [SerializeField] private Transform _transContent;
        /// <summary>
        /// Replaced by whichever controller arrives on HOME_BANNER_REGISTER, and pause requests are
        /// ignored while it is null.
        /// </summary>
        [SerializeField] private BannerSwipeController _bannerSwipe; // banner dạng trượt

        /// <summary>
        /// Banner prefabs are instantiated into _transContent and moved to the first child slot, so
        /// the newest banner sits at the top of the layout.
        /// </summary>
        [SerializeField] private GameObject _bannerSmall;
        [SerializeField] private GameObject _bannerBig;
        #endregion Content

        #region Canvas
        /// <summary>
        /// Most popups are parented to _canvasPopup; only the full popup uses _canvasNotSafePopup.
        /// </summary>
        [SerializeField] private Transform _canvasPopup;
        [SerializeField] private Transform _canvasNotSafePopup;
        #endregion Canvas

        #region Panel Info

        [SerializeField] private TMP_Text _txtTitle;
        [SerializeField] private TMP_Text _txtLevel;

        /// <summary>
        /// Bottom paddings are raised on PC in RegisterCallBack, and ShowListUI rewrites the home
        /// panel's top padding.
        /// </summary>
        [SerializeField] private VerticalLayoutGroup _verticalPanelHome;
        [SerializeField] private VerticalLayoutGroup _verticalPanelPart;

        [SerializeField] private GameObject _bottomFakePC;

        /// <summary>
        /// Rows activated by ShowListUI: the VIP list for VIP class or review mode, the free list
        /// otherwise, with null entries skipped.
        /// </summary>
        [SerializeField] private List<GameObject> _UIListsFree;
        [SerializeField] private List<GameObject> _UIListVip;

        #endregion
        #region Gift
        [Header("Gift")]
        [SerializeField] private GameObject _giftHome;
        /// <summary>
        /// Gift and math-button visibility is set only by ShowGift.
        /// </summary>
        [SerializeField] private GameObject _giftPart;
        [SerializeField] private GameObject _spinBox;
        [SerializeField] private GameObject _btnMath;
        /// <summary>
        /// Moved up 100 units on PC once at startup.
        /// </summary>
        [SerializeField] private RectTransform _rectBtnMath;
        #endregion
        #endregion UI

        #region Home Part
        [Header("Home Part")]
        [SerializeField] private Image _imgLessonPart;
        [SerializeField] private TextMeshProUGUI _txtNamePart;
        [SerializeField] private TextMeshProUGUI _txtDescriptions;

        #endregion

        #endregion Define Componens

        #region Popup

        #region Popup Normal

        [Header("Popup Normal")]
        [SerializeField] private GameObject _popupFull;
        [SerializeField] private GameObject _popupCompletePrvious;
        [SerializeField] private GameObject _popupOpenVip;
        [SerializeField] private GameObject _popupKeepUserReport;
        [SerializeField] private GameObject _popupNetworkError;
        [SerializeField] private GameObject _popupBGV;
        [SerializeField] private GameObject _popupLearnAgain;
        /// <summary>
        /// Like the other popup prefabs, each request adds a fresh instance, and nothing here
        /// tracks or reuses an existing one.
        /// </summary>
        [SerializeField] private GameObject _popupDailyMathOrEnglish;

        #endregion Popup Normal

        #region Popup FlashSale
        [Header("Popup FlashSale")]
        [SerializeField] private GameObject _popupFullFlashSale;
        [SerializeField] private GameObject _popupUnlockFlashSale;
        [SerializeField] private GameObject _popupKeepUserReportFlashSale;
        [SerializeField] private GameObject _popupLearnAgainFlashSale;
        #endregion Popup FlashSale

        #endregion

        #region Audio

        [Header("Audio")]
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private AudioClip _clipIntroFirst;

        #endregion Audio

        #region Holiday
        [Header("Event Holiday 2025")]
        [SerializeField] private GameObject _btnHoliday;
        /// <summary>
        /// Shared by the new-day and completed-part holiday popups, which differ only in the
        /// IsNewDay flag set on the instance.
        /// </summary>
        [SerializeField] private GameObject _holidayEventPopup;
        #endregion

        /// <summary>
        /// Intro prefab shown by ShowIntroL1New, and warning prefab shown on L1NEW_WARNINGBACK.
        /// </summary>
        [SerializeField] private GameObject _introL1New;
        [SerializeField] private GameObject _warningBackPartL1New;

        public void Start()
        {
            RegisterCallBack();
        }

        /// <summary>
        /// Empties both UI lists and nulls the cached references, so handlers that null-check these
        /// fields (loading panel, bottom menu, banner) become no-ops afterwards.
        /// </summary>
        private void OnDestroy()
        {
            _UIListsFree.Clear();
            _UIListVip.Clear();

            _bottomMenu = null;
            _panelLoading = null;
            _panelReport = null;
            _panelReportFinal = null;
            _popupCompletePrvious = null;
            _popupNetworkError = null;
            _bannerSmall = null;
            _bannerBig = null;
            _bannerSwipe = null;

            _popupFull = null;
            _popupCompletePrvious = null;
            _popupOpenVip = null;
            _popupKeepUserReport = null;
            _popupBGV = null;
            _holidayEventPopup = null;
            _popupLearnAgain = null;

            _popupFullFlashSale = null;
            _popupUnlockFlashSale = null;
            _popupKeepUserReportFlashSale = null;
            _popupLearnAgainFlashSale = null;

            _popupDailyMathOrEnglish = null;
        }

        #region Add Event
        private void RegisterCallBack()
        {
            // The loading panel goes up before any listener exists, so the screen stays covered
            // until SHOW_LOADING_ALL with false or the profile-failure branch hides it; the
            // success branch does not hide it.
            ShowLoadingAll(true);

            // The handlers unbox param directly, so each event must carry the payload type cast
            // here (bool, LessonInfo or BannerSwipeController); a null or wrongly typed payload
            // throws inside the listener.
            this.RegisterListener(EventID.HOME_LOADING_PROFILE_SUCCESS, (param) => this.CheckLoadingProfileSuccess((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_INFO_LEVEL, (param) => this.ShowInfoLevel());

            this.RegisterListener(EventID.HOME_SHOW_HOME, (param) => this.OnHomeShowHome((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_SHOP, (param) => this.OnHomeShowShop((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_CATEGORY, (param) => this.OnHomeShowCategory((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_ACCOUNT, (param) => this.OnHomeShowAccount((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_REPORT, (param) => this.OnHomeShowReport((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_REPORT_FINAL, (param) => this.OnHomeShowReportFinal((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_BGV, (param) => this.ShowBGV());

            this.RegisterListener(EventID.HOME_SHOW_GIFT, (param) => this.ShowGift());

            this.RegisterListener(EventID.HOME_SHOW_SPIN_BOX, (param) => this.ShowSpinBox());

            this.RegisterListener(EventID.HOME_SHOW_COMPLETED_PART_HOLIDAY, (param) => this.ShowCompletedPartHolidayPopup());

            this.RegisterListener(EventID.L1NEW_WARNINGBACK, (param) => this.ShowWarningBackPartPopup());


            this.RegisterListener(EventID.HOME_SHOW_BLOCK_INPUT, (param) => this.ShowBlockInput((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_BANNER_SMALL, (param) => this.ShowBannerSmall());

            this.RegisterListener(EventID.HOME_SHOW_BANNER_BIG, (param) => this.ShowBannerBig());

            // The banner handlers call the same routine, so top rows can be activated more than
            // once; activating an already active row changes nothing.
            this.RegisterListener(EventID.HOME_SHOW_TOP_UI, (param) => this.ShowListUI().Forget());


            this.RegisterListener(EventID.HOME_SHOW_PART, (param) => this.OnHomeShowPart((bool)param));

            this.RegisterListener(EventID.HOME_SHOW_INFO_PART, (param) => this.ShowInfoPart((LessonInfo)param));


            this.RegisterListener(EventID.HOME_SHOW_POPUP_FULL, (param) => this.ShowPopupFull());

            this.RegisterListener(EventID.SHOW_LOADING_CIRCLE, (param) => this.ShowLoadingCircle((bool)param));

            this.RegisterListener(EventID.SHOW_LOADING_ALL, (param) => this.ShowLoadingAll((bool)param));

            this.RegisterListener(EventID.SHOW_BOTTOM_MENU, (param) => this.OnShowBottomMenu((bool)param));

            this.RegisterListener(EventID.SHOW_COMPLETE_PREVIOUS, (param) => this.ShowPopupCompletePrevious());

            this.RegisterListener(EventID.SHOW_OPEN_VIP, (param) => this.ShowPopupOpenVip());

            this.RegisterListener(EventID.SHOW_LEARN_AGAIN, (param) => this.ShowPopupLearnAgain());

            this.RegisterListener(EventID.SHOW_NETWORK_DISCONNECT, (param) => this.ShowNetworkError());

            this.RegisterListener(EventID.HOME_BANNER_REGISTER, (param) => this.RegisterBanner((BannerSwipeController)param));

            this.RegisterListener(EventID.HOME_BANNER_TOP_PAUSE, (param) => this.OnPauseBanner((bool)param));

            this.RegisterListener(EventID.HOME_PLAYINTRO, (param) => this.PlayIntro());

            this.RegisterListener(EventID.REPORT_SHOW_KEEP_USER, (param) => this.ShowKeepUserLessonReport());

            this.RegisterListener(EventID.HOME_SHOW_DAILY_MATH_OR_ENGLISH, (param) => this.ShowPopupDailyMathOrEnglish());




            // PC layout: shows the fake bottom bar, adds bottom padding of 250 to home and 120 to
            // part, and shifts the math button up 100 units, once per Start.
            if (Define.isPC())
            {
                _bottomFakePC.SetActive(true);

                _verticalPanelHome.padding.bottom = 250;
                _verticalPanelPart.padding.bottom = 120;

                _rectBtnMath.anchoredPosition = new Vector2(_rectBtnMath.anchoredPosition.x, _rectBtnMath.anchoredPosition.y + 100);
            }
        }
        #endregion

        #region Show / Hide Panel
        private void ShowSpinBox()
        {
            // Off-money mode suppresses the spin box entirely; otherwise every event adds another
            // instance.
            if (DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                return;
            }
            Instantiate(_spinBox, _canvasPopup.transform);
        }

        private void ShowGift() // Show/Hide Bomb Gift
        {
            // Review or off-money mode hides every gift element and the math button whatever the
            // class is.
            if (DataManager.Instance.ixtaNixConfig.isReview || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                _giftHome.SetActive(false);
                _giftPart.SetActive(false);
                _btnMath.SetActive(false);
                return;
            }

            // VIP class shows the math button instead of gifts, and non-VIP shows the home gift
            // and shows the part gift only when DEFINE.isCompleteL1ByMKT() is true.
            if (Define.isVipClass())
            {
                _giftHome.SetActive(false);
                _giftPart.SetActive(false);
                _btnMath.SetActive(true);
            }
            else
            {
                _giftHome.SetActive(true);
                _btnMath.SetActive(false);

                if (DEFINE.isCompleteL1ByMKT())
                {
                    _giftPart.SetActive(true);
                }
                else
                {
                    _giftPart.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Always plays the first-intro clip on the shared source, replacing whatever clip it held.
        /// </summary>
        private void PlayIntro()
        {
            _audioSource.clip = _clipIntroFirst;
            _audioSource.Play();
        }

        private void ShowBGV()
        {
            this.PostEvent(EventID.HOME_CANCEL_ALL_CORORINE); // hủy BGV coroutine
            Instantiate(_popupBGV, _canvasPopup.transform);
        }

        private void ShowInfoLevel()
        {
            var _levelId = DataManager.Instance.getIdLevel();
            // Prefers the selected unit name and falls back to the current unit when the selection
            // is null or empty.
            var _nameUnit = string.IsNullOrEmpty(DataManager.Instance.ixtaNixConfig.currentUnitNameSelected) ? DataManager.Instance.ixtaNixConfig.currentUnitName : DataManager.Instance.ixtaNixConfig.currentUnitNameSelected;
            // A currentLevelSelected of 0 uses the config week, otherwise weekSelected; for
            // example, level 0, week 3 and unit "Animals" give "WEEK 3 - Animals".
            var _week = DataManager.Instance.ixtaNixConfig.currentLevelSelected == 0 ? DataManager.Instance.ixtaNixConfig.week : DataManager.Instance.ixtaNixConfig.weekSelected;

            // Shows the number from Define.getLevelByLevelId, not the raw level id.
            _txtLevel.text = $"Level {Define.getLevelByLevelId(_levelId)}";
            _txtTitle.text = $"WEEK {_week} - {_nameUnit}";

            // Review mode hides the top panel even though its texts were just filled.
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                _panelTop.SetActive(false);
            }
        }

        private void CheckLoadingProfileSuccess(bool _isDone)
        {
            if (_isDone)
            {
                // Order matters: the Tet event data is fetched and enabled before ShowUIHoliday
                // reads MIsEventAvalable, and the intro check runs last.
                _panelHome.SetActive(true);

                Tet2024EventManager.FetchTet2024EventData();
                Tet2024EventManager.CheckAndEnableEvent();
                ShowUIHoliday();

                CheckConditionToShowIntro();
            }
            else
            {
                // Failure hides the loader directly and shows the network error, and the home
                // panel stays inactive.
                _panelLoading.SetActive(false);
                ShowNetworkError();
            }
        }

        private void ShowLoadingAll(bool _isShow)
        {
            if (_panelLoading)
                _panelLoading.SetActive(_isShow);
        }

        /// <summary>
        /// True shows the waiting circle on _canvasPopup, and false hides it.
        /// </summary>
        private void ShowLoadingCircle(bool _isShow)
        {
            if (_isShow == true)
            {
                WaitingCycle.WaitingForResponse(_canvasPopup);
            }
            else
            {
                WaitingCycle.HideCycle();
            }
        }

        /// <summary>
        /// Only stores the reference, so the latest registered banner receives later pause and
        /// resume requests.
        /// </summary>
        private void RegisterBanner(BannerSwipeController _banner)
        {
            _bannerSwipe = _banner;
        }

        private void OnPauseBanner(bool _isPause)
        {
            // Pause and resume requests are dropped until a banner has registered.
            if (_bannerSwipe == null)
                return;

            if (_isPause == true)
            {
                _bannerSwipe.OnPauseBanner();
            }
            else
            {
                _bannerSwipe.OnResumeBanner();
            }
        }

        /// <summary>
        /// Null-checked so the event does nothing after OnDestroy clears the field.
        /// </summary>
        private void OnShowBottomMenu(bool _isShow)
        {
            if (_bottomMenu)
                _bottomMenu.SetActive(_isShow);
        }

        #region Panel Part
        private void ShowInfoPart(LessonInfo _lessonInfo)
        {
            // Uses the sprite carried by the LessonInfo; without one it loads the image of
            // DataManager's current home lesson rather than of the LessonInfo, so both must
            // describe the same lesson.
            if (_lessonInfo._imgLesson != null)
            {
                _imgLessonPart.sprite = _lessonInfo._imgLesson;
            }
            else
            {
                DEFINE.LoadImage(DataManager.Instance._homeLessonCurrent._urlImg, _imgLessonPart, DataManager.Instance._homeLessonCurrent._path);
            }
            _txtNamePart.text = _lessonInfo._nameEn;
            _txtDescriptions.text = _lessonInfo._descriptions;
        }

        private void OnHomeShowPart(bool _isShow)
        {
            if (_panelPart)
            {
                if (_isShow)
                {
                    // On PC the fake bottom bar is hidden whenever the part panel opens, and
                    // OnHomeShowHome shows it again.
                    if (Define.isPC())
                    {
                        _bottomFakePC.SetActive(false);
                    }

                    // Normally the switch waits DEFINE.TIME_LOADING behind the waiting circle;
                    // isIgnoreLoadingCircle skips the wait once and is reset at once, so the next
                    // open waits again.
                    if (!DataManager.Instance.ixtaNixConfig.isIgnoreLoadingCircle)
                    {
                        WaitingCycle.WaitingForResponse(_canvasPopup);
                        TaskUtil.Delay(this, () =>
                        {
                            _panelTop.SetActive(false);
                            _panelPart.SetActive(true);
                            WaitingCycle.HideCycle();
                            OnShowBottomMenu(false);
                        }, DEFINE.TIME_LOADING);
                    }
                    else
                    {
                        DataManager.Instance.ixtaNixConfig.isIgnoreLoadingCircle = false;
                        _panelTop.SetActive(false);
                        _panelPart.SetActive(true);
                        OnShowBottomMenu(false);
                    }

                }
                else
                {
                    // Hiding the part panel leaves the top panel and bottom menu as they are, and
                    // OnHomeShowHome restores the top panel.
                    _panelPart.SetActive(false);                    
                }
            }
        }
        #endregion

        #region Panel Home - Shop - Account - Category
        private void OnHomeShowHome(bool _isShow)
        {
            if (_panelHome)
            {
                _panelHome.SetActive(_isShow);
                if (_isShow)
                {
                    if (DataManager.Instance.ixtaNixConfig.isReview)
                    {
                        //Adjust up home with Report
                        _panelHome.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                    }

                    // Showing home hides category, shop and part, then sets the top panel by
                    // review mode.
                    _panelCategory.SetActive(false);
                    _panelShop.SetActive(false);
                    _panelPart.SetActive(false);

                    if (DataManager.Instance.ixtaNixConfig.isReview)
                    {
                        _panelTop.SetActive(false);
                    }
                    else
                    {
                        _panelTop.SetActive(true);
                    }

                    if (Define.isPC())
                    {
                        _bottomFakePC.SetActive(true);
                    }
                }
                else
                {
                    // Hiding home still applies the review rule to the top panel: off in review
                    // mode, on otherwise.
                    if (DataManager.Instance.ixtaNixConfig.isReview)
                    {
                        _panelTop.SetActive(false);
                    }
                    else
                    {
                        _panelTop.SetActive(true);
                    }
                }


            }
        }
        /// <summary>
        /// Opening the shop hides top, home, category and part; closing it restores only the top
        /// panel, and home needs its own HOME_SHOW_HOME event.
        /// </summary>
        private void OnHomeShowShop(bool _isShow)
        {
            if (_panelShop)
            {
                _panelShop.SetActive(_isShow);
                if (_isShow)
                {
                    _panelTop.SetActive(false);
                    _panelHome.SetActive(false);
                    _panelCategory.SetActive(false);
                    _panelPart.SetActive(false);
                }
                else
                {
                    if (DataManager.Instance.ixtaNixConfig.isReview)
                    {
                        _panelTop.SetActive(false);
                    }
                    else
                    {
                        _panelTop.SetActive(true);
                    }
                }
            }
        }

        private void OnHomeShowCategory(bool _isShow)
        {
            // Category lives in its own scene, so only true does anything and false is ignored.
            if (_isShow)
            {
                DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
            }
        }

        private void OnHomeShowAccount(bool _isShow)
        {
            // The account scene loads after the loading delay with the waiting circle shown, and
            // false is ignored.
            if (_isShow)
            {
                WaitingCycle.WaitingForResponse(_canvasPopup);

                TaskUtil.Delay(this, () =>
                {
                    DEFINE.LoadScene(DEFINE.SCENE_HOME_ACCOUNT);
                }, DEFINE.TIME_LOADING);
            }
        }
        #endregion

        #region Report
        private void OnHomeShowReport(bool _isShow)
        {
            // Each true request creates a new report instance, and false does nothing, so hiding
            // is left to the instance.
            if (_panelReport)
            {
                if (_isShow)
                {
                    Instantiate(_panelReport, _canvasPopup);
                }
            }
        }

        private void OnHomeShowReportFinal(bool _isShow)
        {
            if (_panelReportFinal)
            {
                if (_isShow)
                {
                    Instantiate(_panelReportFinal, _canvasPopup);
                }
            }
        }
        #endregion

        private void ShowPopupLearnAgain()
        {
            // The flash-sale prefab replaces the normal one while Flashsale.isON() holds;
            // ShowPopupOpenVip, ShowPopupFull and ShowKeepUserLessonReport follow the same
            // pattern.
            if (Flashsale.isON())
            {
                Instantiate(_popupLearnAgainFlashSale, _canvasPopup);
            }
            else
            {
                Instantiate(_popupLearnAgain, _canvasPopup);
            }
        }

        /// <summary>
        /// Always uses the normal prefab, with no flash-sale variant.
        /// </summary>
        private void ShowPopupCompletePrevious()
        {
            Instantiate(_popupCompletePrvious, _canvasPopup);
        }

        private void ShowPopupOpenVip()
        {
            if (Flashsale.isON())
            {
                Instantiate(_popupUnlockFlashSale, _canvasPopup);
            }
            else
            {
                Instantiate(_popupOpenVip, _canvasPopup);
            }
        }

        /// <summary>
        /// Public, and parented to the not-safe canvas, unlike the other popups.
        /// </summary>
        public void ShowPopupFull()
        {
            if (Flashsale.isON())
            {
                Instantiate(_popupFullFlashSale, _canvasNotSafePopup);
            }
            else
            {
                Instantiate(_popupFull, _canvasNotSafePopup);
            }
        }

        /// <summary>
        /// Called by the HOME event and by the profile-failure branch, and each call adds another
        /// instance.
        /// </summary>
        private void ShowNetworkError()
        {
            Instantiate(_popupNetworkError, _canvasPopup);
        }

        /// <summary>
        /// Toggles the input blocker's active state, and does nothing if the field is null.
        /// </summary>
        private void ShowBlockInput(bool _isShow)
        {
            if (_blockInput)
            {
                _blockInput.SetActive(_isShow);
            }
        }

        private void ShowBannerSmall()
        {
            // Each call adds another banner copy at the top of the content, then schedules the
            // top-row update.
            var _banner = Instantiate(_bannerSmall, _transContent);
            _banner.transform.SetAsFirstSibling();

            ShowListUI().Forget();
        }

        private void ShowBannerBig()
        {
            var _banner = Instantiate(_bannerBig, _transContent);
            _banner.transform.SetAsFirstSibling();

            ShowListUI().Forget();
        }
        private async UniTaskVoid ShowListUI()
        {
            // UniTask.Delay takes milliseconds, so rows and padding change about 150 ms after the
            // call.
            await UniTask.Delay(150);

            // VIP class or review mode activates the VIP rows with 25 top padding; otherwise the
            // free rows get 50.
            if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview)
            {
                if (_UIListVip.Count > 0)
                {
                    for (int i = 0; i < _UIListVip.Count; i++)
                    {
                        if (_UIListVip[i] != null)
                        {
                            _UIListVip[i].SetActive(true);
                        }
                    }
                }

                _verticalPanelHome.padding.top = 25;
            }
            else
            {
                if (_UIListsFree.Count > 0)
                {
                    for (int i = 0; i < _UIListsFree.Count; i++)
                    {
                        if (_UIListsFree[i] != null)
                        {
                            _UIListsFree[i].SetActive(true);
                        }
                    }
                }

                _verticalPanelHome.padding.top = 50;
            }

            // Off-money mode then hides the border and overrides the padding to 20, so for example
            // a VIP class in off-money mode ends at 20, not 25.
            if (DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                _border.SetActive(false);
                _verticalPanelHome.padding.top = 20;
            }
        }

        private void ShowKeepUserLessonReport()
        {
            if (Flashsale.isON())
            {
                Instantiate(_popupKeepUserReportFlashSale, _canvasPopup.transform);
            }
            else
            {
                Instantiate(_popupKeepUserReport, _canvasPopup.transform);
            }
        }

        /// <summary>
        /// Always uses the same prefab, and each event adds another instance.
        /// </summary>
        private void ShowPopupDailyMathOrEnglish()
        {
            Instantiate(_popupDailyMathOrEnglish, _canvasPopup.transform);
        }

        #endregion Event

        #region Holiday
        private void ShowUIHoliday()
        {
            // The holiday button mirrors MIsEventAvalable, and a popup is tried only when the
            // event is available.
            _btnHoliday.SetActive(Tet2024EventManager.MIsEventAvalable);
            if (Tet2024EventManager.MIsEventAvalable)
                ShowHolidayPopup();
        }

        private void ShowHolidayPopup()
        {
            // Gates: no popup in review mode, when IsShowLiXiTetEvent() is false, while another
            // popup is alive, or while the BGV popup is open.
            if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
                return;

            if (DataManager.Instance.ixtaNixConfig.isPopupAlive)
                return;

            if (DataManager.Instance.ixtaNixConfig.isOpenPopupBGV)
                return;

            this.PostEvent(EventID.HOME_CANCEL_ALL_CORORINE); // hủy BGV coroutine
            
            //Check bắt đầu ngày mới mở khóa
            string strCurrentDate = System.DateTime.Today.ToString("ddMMyyyy");
            // Shows at most once per calendar day: the day-month-year string saved under
            // KEY_OPEN_NEW_DAY must differ from today, the daily value from the static
            // Tet2024EventManager helpers must be under 2, openings must remain and not everything
            // may be unlocked. The key is written only when the popup is created.
            if (!PlayerPrefs.GetString(KEY_OPEN_NEW_DAY, "").Equals(strCurrentDate) && GetValuePerDay() < 2 && GetAvailableOpen() > 0 && !IsUnlockedAll())
            {
                TetEventPopupMenu theEvent = Instantiate(_holidayEventPopup, _canvasPopup.transform).GetComponent<TetEventPopupMenu>();
                // Marks the new-day variant, and ShowCompletedPartHolidayPopup sets false.
                theEvent.IsNewDay = true;

                PlayerPrefs.SetString(KEY_OPEN_NEW_DAY, strCurrentDate);
            }
        }

        /// <summary>
        /// Same gates as ShowHolidayPopup but with its own daily key, KEY_COMPLETED_A_PART, and it
        /// requires a daily value of 2 or more, so for any one day value only one of the two popups
        /// qualifies.
        /// </summary>
        private void ShowCompletedPartHolidayPopup()
        {
            if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
                return;

            if (DataManager.Instance.ixtaNixConfig.isPopupAlive)
                return;

            if (DataManager.Instance.ixtaNixConfig.isOpenPopupBGV)
                return;

            string strCurrentDate = System.DateTime.Today.ToString("ddMMyyyy");
            // Already shown today, so it stops before checking counts.
            if (PlayerPrefs.GetString(KEY_COMPLETED_A_PART, "").Equals(strCurrentDate))
                return;

            if (GetValuePerDay() >= 2 && GetAvailableOpen() > 0 && !IsUnlockedAll())
            {
                TetEventPopupMenu theEvent = Instantiate(_holidayEventPopup, _canvasPopup.transform).GetComponent<TetEventPopupMenu>();
                theEvent.IsNewDay = false;

                PlayerPrefs.SetString(KEY_COMPLETED_A_PART, strCurrentDate);
            }
        }

        #endregion Holiday

        private void CheckConditionToShowIntro()
        {
            // The intro appears only for profiles flagged is_new_class_version_over_2025 that have
            // not updated class gender and whose data field is null.
            if (APIRequest.instance.profileUser.is_new_class_version_over_2025)
            {
                if (!APIRequest.instance.profileUser.is_updated_class_gender && APIRequest.instance.profileUser.data == null)
                {
                    ShowIntroL1New();
                }

            }
        }
        private void ShowIntroL1New()
        {
            Instantiate(_introL1New, _canvasPopup.transform);

            // Posts L1NEW_INTRO with true right after instantiation, then clears isPlayVoiceIntro
            // in the shared config.
            this.PostEvent(EventID.L1NEW_INTRO, true);

            DataManager.Instance.ixtaNixConfig.isPlayVoiceIntro = false;
        }

        private void ShowWarningBackPartPopup()
        {
            // Triggered by L1NEW_WARNINGBACK, and each event adds another warning instance.
            Instantiate(_warningBackPartL1New, _canvasPopup.transform);
        }

    }
}
