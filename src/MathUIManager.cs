/*
 * Drives the main math screen's UI from events raised elsewhere in the app. Start subscribes one
 * handler per event ID, and each handler toggles buttons and panels or puts a prefab on
 * MathManager's popup canvas. Almost every popup method first checks the shared flag
 * DataManager.Instance.jalnenixMathConfig.isShowPopupMath, returns if it is set, and sets it once
 * its prefab is created, so at most one such popup opens until other code clears the flag. The
 * Lesson, Level, Report and Part panels are switched through statePanel. Each frame, Update uses
 * statePanel, together with a scroll baseline stored through MathManager's content-move callback,
 * to decide which scroll-shortcut buttons to show.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MATH_JALNENIX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MathUIManager : MonoBehaviour {
    /// <summary>
    /// Shown by SHOW_LOADING_SNOW with true; false destroys this object instead of hiding it, so it
    /// cannot be shown again.
    /// </summary>
    public GameObject LoaddingSnow;
    public GameObject LoaddingMath;
    public GameObject iconLoadingMath;
    public GameObject loadding2;
    /// <summary>
    /// The two intro snow halves and the points they tween to; ShowIntroSnow moves each half onto
    /// its target and then destroys it.
    /// </summary>
    [SerializeField] private GameObject snowIntroLeft;
    [SerializeField] private GameObject snowIntroTargetLeft;
    [SerializeField] private GameObject snowIntroRight;
    [SerializeField] private GameObject snowIntroTargetRight;

    /// <summary>
    /// One prefab shared by the lock, limit, congratulation and network popups; each caller picks
    /// the content by calling a MathPopup method on the new instance.
    /// </summary>
    [SerializeField] private GameObject PanelPopUpLock;
    [SerializeField] private GameObject PanelCategoryNumPlay;
    [SerializeField] private GameObject PopupRequireRegisterVipMath;
    [SerializeField] private GameObject PanelParentGate;
    
    [SerializeField] private GameObject PanelBenefit;
    [SerializeField] private GameObject blockRaycast;
    [SerializeField] private GameObject objBlock;
    /// <summary>
    /// Asset whose mathTutorial field holds the tutorial prefab that ShowMathTutorial creates.
    /// </summary>
    [SerializeField] private MathTutorialScriptsable PanelMathTutorial;
    public GameObject PanelLesson;
    public GameObject PanelLevel;
    public GameObject PanelReport;
    public GameObject PanelPart;
    public GameObject PanelAlert;
    /// <summary>
    /// Jumps to the current level; shown by Update only after the lesson list has scrolled a full
    /// screen height away from the baseline.
    /// </summary>
    [SerializeField] private GameObject scrollToLevelCurrent;
    /// <summary>
    /// scrollToBottom and scrollToTop are never both on: ShowBtnScrollWithState turns on one and
    /// off the other, and Update turns both off once scrolling is disabled.
    /// </summary>
    [SerializeField] private GameObject scrollToBottom;
    [SerializeField] private GameObject scrollToTop;
    /// <summary>
    /// Scrolling content of the lesson list; Update compares its anchoredPosition.y with vStart.y.
    /// </summary>
    [SerializeField] private RectTransform content;
    [SerializeField] private GameObject btnMHBLMath;
    [SerializeField] private GameObject btnMHBLMathPart;
    [SerializeField] private GameObject btnMHBLSuggestEnglish;
    [SerializeField] private GameObject btnMHBLSuggestEnglishPart;
    [SerializeField] private GameObject btnVipMath;
    [SerializeField] private GameObject btnActiveCode;
    [SerializeField] private GameObject btnVAS;
    [SerializeField] private GameObject btnSticker;
    [SerializeField] private GameObject PanelVipAccess;
    [SerializeField] private GameObject PanelRequire3Star;
    [SerializeField] private GameObject IconUpdateApp;
    [SerializeField] private GameObject PanelUpdateApp;
    [SerializeField] private GameObject effectCompleteLevel;
    /// <summary>
    /// Shows jalnenixKeyProfile.vipDayMath with group separators.
    /// </summary>
    [SerializeField] private Text textDayVip;
    /// <summary>
    /// Rewritten every frame by Update with the time left until local midnight, as hh:mm:ss.
    /// </summary>
    [SerializeField] private Text txtTimeVAS;
    [SerializeField] private TextMeshProUGUI txtLevel;
    /// <summary>
    /// Hidden by scaling to zero rather than deactivating, so the buttons stay active while
    /// invisible.
    /// </summary>
    [SerializeField] private List<GameObject> listBtns;
    /// <summary>
    /// Gift buttons; ShowBonus needs every entry to be non-null and to carry an
    /// MHBLButtonController.
    /// </summary>
    [SerializeField] private List<GameObject> listBtnGift;
    /// <summary>
    /// Switched with SetActive by ShowButtonDefault; null entries are skipped.
    /// </summary>
    [SerializeField] private List<GameObject> listBtnsDefault;
    [Header("VAS Event")]
    [SerializeField] private GameObject PanelSpecialPackage;
    [SerializeField] private GameObject PanelSuggestSpecialPackage;
    [Header("Jalnenix Pro")]
    [SerializeField] private GameObject PanelJalnenixPro;
    
    [SerializeField] private GameObject newDayUserFreeMathPrefab;
    private GameObject effect;
    /// <summary>
    /// Scroll baseline set by DoActionContent; while it is Vector2.zero, Update does no
    /// scroll-button work.
    /// </summary>
    public Vector2 vStart;
    public Vector2 vCurrent;
    /// <summary>
    /// Starts true in Start; the DISABLE_SCROLL_TO_BOTTOM event sets it to false and nothing here
    /// sets it back, after which Update hides both scroll buttons every frame.
    /// </summary>
    private bool isScrollToBottom;
    /// <summary>
    /// Which main panel is open; Update runs its scroll logic only while it is LESSON.
    /// </summary>
    public STATE_PANEL statePanel = STATE_PANEL.NONE;
    /// <summary>
    /// Start subscribes to every event and only then invokes the init callback, so a handler is
    /// already registered for any event that callback raises.
    /// </summary>
    private void Start() {
        // Set before the listeners are registered so a DISABLE_SCROLL_TO_BOTTOM raised during
        // registration is not overwritten.
        isScrollToBottom = true;
        // Each handler that casts param needs the event raised with a value of that exact boxed
        // type: a null param makes the unboxing throw NullReferenceException, and a wrong type
        // throws InvalidCastException.
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_LESSON_COMPLETE_PREVIOUS, delegate (object param)
            {
                ShowPanelLockLesson();
            });
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_LESSON_NOT_ENOUGH_PRODUCT, delegate (object param)
            {
                ShowPanelLockLessonLimitProduct();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_PART_COMPLETE_PREVIOUS, delegate (object param)
            {
                ShowPanelLockGame();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_LESSON_PER_WEEK, delegate (object param)
            {
                ShowPanelLockLimitLessonPerWeek();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_LESSON_PER_WEEK_VIP, delegate (object param)
            {
                ShowPanelLockLimitLessonPerWeekVip();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_PART_FREE_PER_DAY, delegate (object param)
            {
                ShowPanelLockPartUserFree();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_PART_FREE_PER_DAY_NOT_REGISTER, delegate (object param)
            {
                ShowPanelLockPartUserFreeNotRegister();
            }
        );
        // param must be a boxed int holding the finished level number.
        this.RegisterListener(MATH_JALNENIX.EventID.CONGRATULATION_COMPLETE_LEVEL, delegate (object param)
            {
                ShowPanelCongratulationLevel((int)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.NETWORK_ERROR, delegate (object param)
            {
                ShowPanelNetworkDisconnect();
            }
        );
        // The loading, effect, button and panel toggles below all expect a boxed bool.
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_LOADDING_MATH, delegate (object param)
            {
                ShowLoaddingMath((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_ICON_LOADDING_MATH, delegate (object param)
            {
                ShowIconLoaddingMath((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_LOADING_SNOW, delegate (object param)
            {
                ShowLoaddingSnow((bool)param);
            });
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_LEVEL_COMING_SOON, delegate (object param)
            {
                ShowPanelLockLevel();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.REQUIRE_COMPLETE_LEVEL, delegate (object param)
            {
                ShowPanelRequireCompleteLevel();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.EFFECT_COMPLETE_LEVEL, delegate (object param)
            {
                ShowEffectCompleteLevel((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.BLOCK_RAYCAST, delegate (object param)
            {
                ShowBlockRayCast();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_INTRO_SNOW, delegate (object param)
            {
                ShowIntroSnow();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.OPEN_PANEL_LESSON, delegate (object param)
            {
                OpenPanelLesson();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.OPEN_PANEL_GAME, delegate (object param)
            {
                OpenPanelGame();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.OPEN_PANEL_LEVEL, delegate (object param)
            {
                OpenPanelLevel();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.OPEN_PANEL_REPORT, delegate (object param)
            {
                OpenPanelReport();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_SCROLL_LEVEL_CURRENT, delegate (object param)
            {
                ShowScrollToLevelCurrent((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_MATH_MHBL, delegate (object param)
            {
                ShowPanelMathMHBL();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_1, delegate (object param)
            {
                ShowPanelMathMHBLPopup1();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_2, delegate (object param)
            {
                ShowPanelMathMHBLPopup2();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_CATEGORY_GIFT, delegate (object param)
            {
                ShowPanelCategoryNumPlay();
            }
        );
        // This event stops the scroll buttons for good through isScrollToBottom.
        this.RegisterListener(MATH_JALNENIX.EventID.DISABLE_SCROLL_TO_BOTTOM, delegate (object param)
            {
                DisableScrollToTop();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.VIP_MATH, delegate (object param)
            {
                ShowVipMath((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.LIMIT_B2B, delegate (object param)
            {
                ShowLimitB2B();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.MATH_TUTORIAL, delegate (object param)
            {
                ShowMathTutorial();
            }
        );
        
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_BUTTON, delegate (object param)
            {
                ShowButton((bool)param);
            }
        );
        
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_BUTTON_DEFAULT, delegate (object param)
            {
                ShowButtonDefault((bool)param);
            }
        );
        
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_BUTTON_STICKER, delegate (object param)
            {
                ShowButtonSticker((bool)param);
            }
        );
        
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_BUTTON_VAS, delegate (object param)
            {
                ShowButtonVAS((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_GIFT, delegate (object param)
            {
                ShowGift((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_ALERT, delegate (object param)
            {
                ShowPanelAlert((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_PARENT_GATE, delegate (object param)
            {
                ShowParentGate((bool)param);
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_SPECIAL_PACKAGE, delegate (object param)
            {
                ShowSpecialPackage();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_SUGGEST_SPECIAL_PACKAGE, delegate (object param)
            {
                ShowSuggestSpecialPackage();
            });
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_BONUS, delegate (object param)
            {
                ShowBonus();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_VIP_ACCESS_POPUP_1, delegate (object param)
            {
                ShowVipAccessPopup1();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_VIP_ACCESS_POPUP_2, delegate (object param)
            {
                ShowVipAccessPopup2();
            });
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_JALNENIX_PRO, delegate (object param)
            {
                ShowPanelJalnenixPro();
            }
        );
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_BENEFIT, delegate (object param)
            {
                ShowPanelBenefit();
            }
        );

        // These last subscriptions follow the same guarded-popup pattern as the others.
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_NEW_DAY_FREE_USER, delegate (object param)
            {
                ShowNewDayUserFreeMathPopup();
            }
        );
        
        this.RegisterListener(MATH_JALNENIX.EventID.REQUIRE_3_STAR, delegate (object param)
        {
            ShowPanelRequire3Star();
        }
        );
        
        this.RegisterListener(MATH_JALNENIX.EventID.SHOW_ICON_UPDATE_APP, delegate (object param)
        {
            ShowIconUpdateApp((bool)param);
        }
        );

        // Invokes whatever Action<bool> MathManager currently holds; the null-conditional call
        // does nothing if none was registered.
        MathManager.actionObServerRegister?.Invoke(true);
        // From now on MathManager.actionMoveContent routes content positions to DoActionContent,
        // which sets vStart.
        RegisterCallBackContent(DoActionContent);
        txtLevel.text = "Level " + DataManager.Instance.getLevel();
        // Also turns on the sticker button, because ShowButtonDefault(true) calls
        // ShowButtonSticker(true).
        ShowButtonDefault(true);
        // objBlock stays up for three seconds after Start and is then deactivated by ShowBlock.
        Invoke(nameof(ShowBlock), 3f);
    }

    /// <summary>
    /// Releases the references to several prefabs and scene objects; the event subscriptions from
    /// Start are not removed here.
    /// </summary>
    private void OnDestroy()
    {
        LoaddingSnow = null;
        LoaddingMath = null;
        PanelPopUpLock = null;
        PanelCategoryNumPlay = null;
        PanelSpecialPackage = null;
        PanelSuggestSpecialPackage = null;
        PanelMathTutorial = null;
        PopupRequireRegisterVipMath = null;
    }

    /// <summary>
    /// Uses scale instead of SetActive, so hidden buttons keep running their scripts; null entries
    /// are skipped.
    /// </summary>
    public void ShowButton(bool _isShow)
    {
        for (var i = 0; i < listBtns.Count; i++) {
            if (listBtns[i] != null) {
                if (_isShow) {
                    listBtns[i].transform.localScale = Vector3.one;
                }
                else {
                    listBtns[i].transform.localScale = Vector3.zero;
                }
            }
        }

        // Hiding also hides the update-app icon, but showing does not bring it back;
        // SHOW_ICON_UPDATE_APP controls that separately.
        if (!_isShow) {
            ShowIconUpdateApp(false);
        }
    }

    /// <summary>
    /// Showing the defaults also shows the sticker button, while hiding them leaves the sticker
    /// button as it was.
    /// </summary>
    public void ShowButtonDefault(bool _isShow)
    {
        for (var i = 0; i < listBtnsDefault.Count; i++) {
            if (listBtnsDefault[i] != null) {
                listBtnsDefault[i].SetActive(_isShow);
            }
        }

        if (_isShow) {
            ShowButtonSticker(true);
        }
    }

    public void ShowButtonSticker(bool _isShow)
    {
        if (btnSticker) {
            btnSticker.SetActive(_isShow);
        }
    }

    /// <summary>
    /// Checks run in order and several return early, so a later check only runs if the earlier ones
    /// fell through. The first two exits skip the rest of the method, including the per-day part
    /// button logic.
    /// </summary>
    public void ShowGift(bool _isShow)
    {
        // When English is off for VIP math, all four MHBL buttons are hidden and the gift list is
        // left untouched.
        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath()) {
            btnMHBLMath.SetActive(false);
            btnMHBLMathPart.SetActive(false);
            btnMHBLSuggestEnglish.SetActive(false);
            btnMHBLSuggestEnglishPart.SetActive(false);
            return;
        }

        // B2B-code users never see gift buttons, whatever _isShow is.
        if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B) {
            for (var i = 0; i < listBtnGift.Count; i++) {
                if (listBtnGift[i] != null) listBtnGift[i].SetActive(false);
            }

            return;
        }
        
        for (var i = 0; i < listBtnGift.Count; i++) {
            if (listBtnGift[i] != null) listBtnGift[i].SetActive(_isShow);
        }
        
        // The free-user check hides the part button first, but the date check below can turn it on
        // again.
        if (RemindLessonsForFreeUser.CanUpdateFreeUserMathNew() && btnMHBLMathPart) {
            btnMHBLMathPart.SetActive(false);
        }
        
        if (DataManager.Instance.isRemoteMathMHBLActive() && DataManager.Instance.isShowMHBLMath()) {
            // The date string uses day, month and four-digit year with no separators. It must
            // match the string that other code stored under KEY_COMPLETED_MATH_PART for the part
            // button to show, so the button appears only on the day that value was saved. A
            // missing key reads as an empty string, which never matches.
            var today = DateTime.Today.ToString("ddMMyyyy");
            var savedBundle = PlayerPrefs.GetString(DataInfo.KEY_COMPLETED_MATH_PART, "");
            if (today.Equals(savedBundle)) {
                if (btnMHBLMathPart) btnMHBLMathPart.SetActive(true);
            }
            else {
                if (btnMHBLMathPart) btnMHBLMathPart.SetActive(false);
            }
        }

        // New free math users keep the state set above; the flash-sale and registration checks
        // below do not apply to them.
        if (RemindLessonsForFreeUser.IsFreeUserMathNew()) {
            return;
        }
        
        if(FlashSale.isFlashSale() && FlashSale.isOffPopup()) {
            btnMHBLMath.SetActive(false);
            btnMHBLMathPart.SetActive(false);
            return;
        }
        
        // Hides all four MHBL buttons for a non-VIP user with no install state who is on the new
        // class version and has already registered.
        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL()) {
            btnMHBLMath.SetActive(false);
            btnMHBLMathPart.SetActive(false);
            btnMHBLSuggestEnglish.SetActive(false);
            btnMHBLSuggestEnglishPart.SetActive(false);
            return;
        }
    }

    public void ShowIconUpdateApp(bool _isShow)
    {
        if (IconUpdateApp) {
            IconUpdateApp.SetActive(_isShow);
        }
    }

    /// <summary>
    /// Shows a waiting spinner and, half a second later, hides it and only then checks the popup
    /// flag. A popup opened during that delay therefore blocks this one.
    /// </summary>
    public void ShowPopupUpdateApp()
    {
        WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup.transform);
        TaskUtil.Delay(this, delegate()
            {
                WaitingCycle.HideCycle();
                if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
                    return;
                }

                Instantiate(PanelUpdateApp, MathManager.instance.canvasPopup.transform);
                DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
            }, 0.5f
        );
    }

    /// <summary>
    /// Guarded popup: it returns if any math popup is already open, and otherwise creates the
    /// prefab on the popup canvas and sets the flag.
    /// </summary>
    public void ShowPanelRequire3Star()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        Instantiate(PanelRequire3Star, MathManager.instance.canvasPopup.transform);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    public void ShowButtonVAS(bool _isShow)
    {
        if (btnVAS != null) {
            btnVAS.SetActive(_isShow);
        }
    }

    public void ShowMHBLSuggestEnglish(bool _isShow)
    {
        if (btnMHBLSuggestEnglish != null) {
            btnMHBLSuggestEnglish.SetActive(_isShow);
        }
    }

    /// <summary>
    /// Both registration methods assign rather than add, so each replaces any callback stored
    /// earlier in the static MathManager field.
    /// </summary>
    public void RegisterActionInit(Action<bool> actionInit)
    {
        MathManager.actionObServerRegister = actionInit;
    }

    public void RegisterCallBackContent(Action<Vector2> callBack)
    {
        MathManager.actionMoveContent = callBack;
    }

    /// <summary>
    /// The lock-popup methods below share one pattern: check the flag, create PanelPopUpLock on the
    /// popup canvas, call the MathPopup method for that case, and set the flag. The flag is set
    /// only after the popup is built, so an exception in GetComponent or the setup call leaves it
    /// clear.
    /// </summary>
    private void ShowPanelLockLesson()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockLesson();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockLessonLimitProduct()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockLessonNotEnoughProduct();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockGame()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockGame();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockLimitLessonPerWeek()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockLimitLessonPerWeek();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockLimitLessonPerWeekVip()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockLimitLessonPerWeekVip();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockPartUserFree()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockLimitPartFreeUser();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockPartUserFreeNotRegister()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockLimitPartFreeUserNotRegister();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    /// <summary>
    /// levelComplete is the int carried by the CONGRATULATION_COMPLETE_LEVEL event.
    /// </summary>
    private void ShowPanelCongratulationLevel(int levelComplete)
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowCongratulationLevel(levelComplete);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelNetworkDisconnect()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowNetworkError();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelMathMHBL()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowMoveMHBL();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    /// <summary>
    /// Both VIP-registration popups use the same prefab and differ only in the POPUP_VIP value
    /// passed to SetPopup.
    /// </summary>
    private void ShowPanelMathMHBLPopup1()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PopupRequireRegisterVipMath, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopupRequireVip>().SetPopup(POPUP_VIP.POPUP_1);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelMathMHBLPopup2()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PopupRequireRegisterVipMath, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopupRequireVip>().SetPopup(POPUP_VIP.POPUP_2);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowLimitB2B()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLimitB2B();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    /// <summary>
    /// The created tutorial is stored in MathManager.instance.mObjIntro so other code can reach it;
    /// InitStep is called only when the instance has a MathTutorialController.
    /// </summary>
    private void ShowMathTutorial()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var lock1 = Instantiate(PanelMathTutorial.mathTutorial, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathTutorialController>()?.InitStep();
        MathManager.instance.mObjIntro = lock1;
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }


    private void ShowPanelCategoryNumPlay()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var catNumPlay = Instantiate(PanelCategoryNumPlay, MathManager.instance.canvasPopup.transform);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }
    
    /// <summary>
    /// Skips creation when no prefab is assigned. Unlike most of the guarded popups, this one does
    /// not set isShowPopupMath after it is created.
    /// </summary>
    private void ShowSpecialPackage()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        if (PanelSpecialPackage) {
            var catNumPlay = Instantiate(PanelSpecialPackage, MathManager.instance.canvasPopup.transform);
        }
    }

    /// <summary>
    /// The flag is set only when the prefab exists and an instance is created.
    /// </summary>
    private void ShowSuggestSpecialPackage()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

       
        if (PanelSuggestSpecialPackage) {
            var popupSuggest = Instantiate(PanelSuggestSpecialPackage, MathManager.instance.canvasPopup.transform);
            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
        }
    }

    public void ShowPanelJalnenixPro()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }
        var panelBenefit = Instantiate(PanelJalnenixPro, MathManager.instance.canvasPopup.transform);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }
    
    public void ShowPanelBenefit()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }
        var panelBenefit = Instantiate(PanelBenefit, MathManager.instance.canvasPopup.transform);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    /// <summary>
    /// The two VIP-access popups share one prefab and differ only in the flash-sale channel passed
    /// to InitData.
    /// </summary>
    public void ShowVipAccessPopup1 ()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var popupVipAccess = Instantiate(PanelVipAccess, MathManager.instance.canvasPopup.transform);
        popupVipAccess.GetComponent<FlashSaleVipAccess>().InitData(FLASH_SALE_CHANNEL.VIPAccess_MathLession1_4);
        
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }
    
    public void ShowVipAccessPopup2 ()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var popupVipAccess = Instantiate(PanelVipAccess, MathManager.instance.canvasPopup.transform);
        popupVipAccess.GetComponent<FlashSaleVipAccess>().InitData(FLASH_SALE_CHANNEL.VIPAccess_MathLession2_4);
        
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }
    
    public void ShowNewDayUserFreeMathPopup()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
            return;
        }

        var popupNewDayUserFreeMath = Instantiate(newDayUserFreeMathPrefab, MathManager.instance.canvasPopup.transform);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    /// <summary>
    /// Calls ShowBonus on each gift button; a null entry or one without MHBLButtonController
    /// throws.
    /// </summary>
    public void ShowBonus()
    {
        for (var i = 0; i < listBtnGift.Count; i++) {
            listBtnGift[i].GetComponent<MHBLButtonController>().ShowBonus();
        }
    }

    private void ShowLoaddingMath(bool _isShow)
    {
        if (LoaddingMath == null) {
            return;
        }

        if (_isShow) {
            LoaddingMath.SetActive(true);
        }
        else {
            LoaddingMath.SetActive(false);
        }
    }

    private void ShowIconLoaddingMath(bool _isShow)
    {
        if (iconLoadingMath == null) {
            return;
        }

        if (_isShow) {
            iconLoadingMath.SetActive(true);
        }
        else {
            iconLoadingMath.SetActive(false);
        }
    }

    /// <summary>
    /// false destroys the object instead of deactivating it. Destruction completes at the end of
    /// the frame, and after that Unity's == null check on the field is true, so later calls return
    /// at once.
    /// </summary>
    private void ShowLoaddingSnow(bool _isShow)
    {
        if (LoaddingSnow == null) {
            return;
        }

        if (_isShow) {
            LoaddingSnow.SetActive(true);
        }
        else {
            Destroy(LoaddingSnow);
        }
    }

    /// <summary>
    /// The parameterless overload works out visibility itself. It returns without touching
    /// PanelAlert when the feature or its line alert is off. It hides the alert while the Part,
    /// Level or Report panel is open, when the user chose to ignore it, or when countLoadHome is
    /// below 2; for example, a first load with a count of 1 keeps it hidden.
    /// </summary>
    private void ShowPanelAlert()
    {
        var isIgnoreLineAlert = PlayerPrefs.GetString(DataInfo.KEY_IGNORE_LINE_ALERT_MATH);
        if (!ZalleBex.MHBLJalnenixPro.isON() || !ZalleBex.MHBLJalnenixPro.isShowLineAlert()) {
            return;
        }

        if (PanelPart.activeSelf || PanelLevel.activeSelf || PanelReport.activeSelf || isIgnoreLineAlert.Equals(DataInfo.YES) || DataManager.Instance.jalnenixMathConfig.countLoadHome < 2 ) {
            PanelAlert.SetActive(false);
        } else {
            PanelAlert.SetActive(true);
        }
    }
    
    /// <summary>
    /// With English off for VIP math, the VIP button and day count are shown and the MHBL buttons
    /// hidden, whatever _isVipMath is.
    /// </summary>
    private void ShowVipMath(bool _isVipMath)
    {
        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath()) {
            btnMHBLMath.SetActive(false);
            btnMHBLMathPart.SetActive(false);
            btnMHBLSuggestEnglish.SetActive(false);
            btnMHBLSuggestEnglishPart.SetActive(false);
            btnVipMath.SetActive(true);
            textDayVip.text = DataManager.Instance.jalnenixKeyProfile.vipDayMath.ToString("#,##0");
            return;
        }

        // A VIP-math user sees the day count instead of the activation-code button; the
        // English-suggestion buttons appear only if the user is not also a general VIP.
        if (_isVipMath) {
            btnActiveCode.SetActive(false);
            btnVipMath.SetActive(true);
            textDayVip.text = DataManager.Instance.jalnenixKeyProfile.vipDayMath.ToString("#,##0");
            if (!Define.isUserVip()) {
                btnMHBLSuggestEnglish.SetActive(true);
                btnMHBLSuggestEnglishPart.SetActive(true);
            } else {
                btnMHBLSuggestEnglish.SetActive(false);
                btnMHBLSuggestEnglishPart.SetActive(false);
            }
        } else {
            if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B) {
                btnActiveCode.SetActive(true);
                btnVipMath.SetActive(false);
                btnMHBLSuggestEnglish.SetActive(false);
                btnMHBLSuggestEnglishPart.SetActive(false);
            }
            else {
                btnActiveCode.SetActive(true);
                btnVipMath.SetActive(false);
                btnMHBLSuggestEnglish.SetActive(false);
                btnMHBLSuggestEnglishPart.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This popup and the next ignore isShowPopupMath and do not set it, so they can open over
    /// another math popup.
    /// </summary>
    private void ShowPanelLockLevel()
    {
        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowLockLevel();
    }

    private void ShowPanelRequireCompleteLevel()
    {
        var lock1 = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        lock1.GetComponent<MathPopup>().ShowRequireCompleteLevel();
    }

    private void ShowEffectCompleteLevel(bool isShow)
    {
        if (isShow) {
            if (effectCompleteLevel) {
                effectCompleteLevel.SetActive(true);
            }
        }
        else {
            if (effectCompleteLevel) {
                effectCompleteLevel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each call creates its own blocker on the popup canvas and destroys it after 4.5 seconds;
    /// calls that overlap stack blockers.
    /// </summary>
    private void ShowBlockRayCast()
    {
        if (blockRaycast == null) {
            return;
        }

        Destroy(Instantiate(blockRaycast, MathManager.instance.canvasPopup.transform), 4.5f);
    }

    /// <summary>
    /// Only the two halves are null-checked, so both target objects must still exist. After the
    /// halves are destroyed by their completion callbacks, later calls return early.
    /// </summary>
    private void ShowIntroSnow()
    {
        if (snowIntroLeft == null || snowIntroRight == null) {
            return;
        }

        // Each half tweens for one second to its target's world position; the left one's
        // completion also works out whether the line alert shows.
        snowIntroLeft.transform.DOMove(snowIntroTargetLeft.transform.position, 1.0f).OnComplete(MoveLeftCompete);
        snowIntroRight.transform.DOMove(snowIntroTargetRight.transform.position, 1.0f).OnComplete(MoveRightCompete);
    }

    private void DisableScrollToTop()
    {
        isScrollToBottom = false;
    }

    /// <summary>
    /// Called three seconds after Start through Invoke; objBlock must be assigned.
    /// </summary>
    private void ShowBlock()
    {
        objBlock.SetActive(false);
    }

    private void MoveLeftCompete()
    {
        ShowPanelAlert();
        Destroy(snowIntroLeft);
    }

    private void MoveRightCompete()
    {
        Destroy(snowIntroRight);
    }

    /// <summary>
    /// Only the lesson panel sets statePanel to LESSON, which is what lets Update manage the scroll
    /// buttons. It leaves the alert and the scroll-to-current button as they were.
    /// </summary>
    private void OpenPanelLesson()
    {
        if (PanelLesson == null) {
            return;
        }

        statePanel = STATE_PANEL.LESSON;
        PanelLesson.SetActive(true);
        PanelLevel.SetActive(false);
        PanelReport.SetActive(false);
        PanelPart.SetActive(false);
    }

    /// <summary>
    /// Entering the Part panel hides the alert and the scroll-to-current button, since both belong
    /// to the lesson list.
    /// </summary>
    private void OpenPanelGame()
    {
        if (PanelPart == null) {
            return;
        }

        statePanel = STATE_PANEL.PART;
        PanelLesson.SetActive(false);
        PanelLevel.SetActive(false);
        PanelReport.SetActive(false);
        PanelPart.SetActive(true);
        PanelAlert.SetActive(false);
        ShowScrollToLevelCurrent(false);
    }

    /// <summary>
    /// The level panel is shown at once and the other panels are hidden half a second later, so
    /// during the change it appears over the panel that was open.
    /// </summary>
    private void OpenPanelLevel()
    {
        if (PanelLevel == null) {
            return;
        }

        PanelLevel.SetActive(true);
        statePanel = STATE_PANEL.LEVEL;
        ShowScrollToLevelCurrent(false);
        TaskUtil.Delay(this, delegate()
            {
                PanelLesson.SetActive(false);
                PanelReport.SetActive(false);
                PanelPart.SetActive(false);
                PanelAlert.SetActive(false);
            }, 0.5f
        );
    }

    /// <summary>
    /// Same switch as OpenPanelGame, but with the report panel on.
    /// </summary>
    private void OpenPanelReport()
    {
        if (PanelReport == null) {
            return;
        }

        statePanel = STATE_PANEL.REPORT;
        PanelLesson.SetActive(false);
        PanelLevel.SetActive(false);
        PanelReport.SetActive(true);
        PanelPart.SetActive(false);
        PanelAlert.SetActive(false);
        ShowScrollToLevelCurrent(false);
    }

    private void ShowPanelAlert(bool _isShow) {
        if (PanelAlert) {
            PanelAlert.SetActive(_isShow);
        }
    }
    
    /// <summary>
    /// Only true does anything; there is no hide path. The gate gets a callback chosen by
    /// jalnenixState.parentGateMathSceneMove. The two popup cases and the VAS case need
    /// MathManager.instance.objPopup to carry the matching component, and the report case needs
    /// lessonReport; without it the gate opens with no callback registered.
    /// </summary>
    private void ShowParentGate(bool _isShow) {
        if (_isShow) {
            if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath) {
                return;
            }
            
            var objParentGate = Instantiate(PanelParentGate, MathManager.instance.canvasPopup.transform);
            switch (DataManager.Instance.jalnenixState.parentGateMathSceneMove) {
                case PARENT_GATE_MATH_SCENE_MOVE.MATH_MHBL:
                    objParentGate.GetComponent<ParentGateMath>()
                        .RegisterCallBackMHBLMath(MathManager.instance.CallBackOnMoveMHBLMath);
                    break;
                case PARENT_GATE_MATH_SCENE_MOVE.HOME_ACCOUNT:
                    objParentGate.GetComponent<ParentGateMath>()
                        .RegisterCallBackMHBLEnglish(MathManager.instance.CallBackOnMoveMHBLEnglish);
                    break;
                case PARENT_GATE_MATH_SCENE_MOVE.FLASH_SALE:
                    objParentGate.GetComponent<ParentGateMath>()
                        .RegisterCallBackMHBLFlashsale(MathManager.instance.CallBackOnMoveMHBLFlashsale);
                    break;
                case  PARENT_GATE_MATH_SCENE_MOVE.POPUP_REQUIRE_REGISTER:
                    if(MathManager.instance.objPopup?.GetComponent<MathPopupRequireVip>() != null)
                        objParentGate.GetComponent<ParentGateMath>()
                            .RegisterCallBackPopupOnClickRegister(MathManager.instance.objPopup.GetComponent<MathPopupRequireVip>().CallBackOnClickRegister);
                    break;
                case PARENT_GATE_MATH_SCENE_MOVE.POPUP_REQUIRE_THUMBNAIL:
                    if (MathManager.instance.objPopup?.GetComponent<MathPopupRequireVip>() != null)
                        objParentGate.GetComponent<ParentGateMath>()
                            .RegisterCallBackPopupOnClickThumbnail(MathManager.instance.objPopup.GetComponent<MathPopupRequireVip>().CallBackOnClickThumbnail);
                    break;
                case PARENT_GATE_MATH_SCENE_MOVE.MATH_REPORT:
                    if (MathManager.instance.lessonReport != null) {
                        objParentGate.GetComponent<ParentGateMath>()
                            .RegisterCallbackSeeMoreMathReport(MathManager.instance.lessonReport.GetComponent<MathLessonReport>().CallBackOnRegister);
                    }
                    break;
                case PARENT_GATE_MATH_SCENE_MOVE.ON_CLICK_VAS:
                    if (MathManager.instance.objPopup?.GetComponent<SpecialPackageController>() != null)
                        objParentGate.GetComponent<ParentGateMath>()
                            .RegisterCallBackOnClickVAS(MathManager.instance.objPopup.GetComponent<SpecialPackageController>().OnCallBackMHBL);
                    break;
            }

            // The flag is set for every gate that opens, including one with no callback.
            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
        }
    }

    /// <summary>
    /// scrollToLevelCurrent must be assigned; there is no null check here.
    /// </summary>
    private void ShowScrollToLevelCurrent(bool _isShow) {
        scrollToLevelCurrent.SetActive(_isShow);
    }

    /// <summary>
    /// true shows scrollToBottom and hides scrollToTop; false does the reverse.
    /// </summary>
    private void ShowBtnScrollWithState(bool _isToTop) {
        if (_isToTop) {
            scrollToBottom.SetActive(true);
            scrollToTop.SetActive(false);
        } else {
            scrollToBottom.SetActive(false);
            scrollToTop.SetActive(true);
        }
    }
    
    /// <summary>
    /// Stores the content position MathManager passes in as the scroll baseline, then works out the
    /// line alert with the same rules as the parameterless ShowPanelAlert. The baseline is stored
    /// before the early return, so it is set even when the alert feature is off.
    /// </summary>
    private void DoActionContent(Vector2 _vector) {
        vStart = _vector;
        var isIgnoreLineAlert = PlayerPrefs.GetString(DataInfo.KEY_IGNORE_LINE_ALERT_MATH);
        if (!ZalleBex.MHBLJalnenixPro.isON() || !ZalleBex.MHBLJalnenixPro.isShowLineAlert()) {
            return;
        }

        if (PanelPart.activeSelf || PanelLevel.activeSelf || PanelReport.activeSelf || isIgnoreLineAlert.Equals(DataInfo.YES) || DataManager.Instance.jalnenixMathConfig.countLoadHome < 2 )
        {
            ShowPanelAlert(false);
        } else
        {
            ShowPanelAlert(true);
        }
    }

    /// <summary>
    /// Runs every frame. It first refreshes the special-package countdown, then drives the scroll
    /// buttons from how far the lesson content has moved from vStart.
    /// </summary>
    private void Update() {
        if (DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageMath && Define.isVietNamVersion()) {
            var currentDate = DateTime.Now;
            // Midnight today plus one day gives the next midnight. For example, at 21:15:30 the
            // remaining TimeSpan is 2:44:30, shown as 02:44:30. Hours never reach 24 here, so the
            // Hours field alone is enough.
            var nextMidnight = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0).AddDays(1);
            TimeSpan remainingTime = nextMidnight - currentDate;
            txtTimeVAS.text = remainingTime.Hours.ToString("00") + ":" + remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
        }
        
        if (!isScrollToBottom) {
            scrollToBottom.SetActive(false);
            scrollToTop.SetActive(false);
            return;
        }
        
        // No scroll work before a baseline exists, once the current level is complete, or outside
        // the lesson panel.
        if (vStart == Vector2.zero || DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath || statePanel != STATE_PANEL.LESSON) {
            return;
        }
        
        // Positive means the content has moved up from the baseline, negative means down.
        var doUpdateContent = content.anchoredPosition.y - vStart.y;
        // Within one screen height either way only the scroll-to-current button is hidden, and the
        // up and down buttons keep their last state. For example, with Screen.height 1920, a
        // difference of 2000 shows the top button and one of -2100 shows the bottom button.
        if (doUpdateContent > -Screen.height) {
            if (doUpdateContent > Screen.height) {
                ShowScrollToLevelCurrent(true);
                ShowBtnScrollWithState(false);
            }
            else {
                ShowScrollToLevelCurrent(false);
            }
        }
        else {
            ShowScrollToLevelCurrent(true);
            ShowBtnScrollWithState(true);
        }
    }
}
