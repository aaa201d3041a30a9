/*
 * Runs the English home screen. It builds the unit cars and lesson rows from the unit/lesson API
 * response, and later builds the part list for the chosen lesson. It marks lessons and parts
 * locked, unlocked or finished using the profile's level records and locally saved scores. It also
 * decides which popups appear, based on VIP status, flash sale, locale and many PlayerPrefs flags.
 * When ActionNotify is called it requests units; CallbackListUnitAndLesson then creates rows and
 * starts the timed UnlockLesson and GetUnlockLessonWithConfig coroutines, and a lesson click ends
 * in CallbackListPart and UnlockPart. State is shared through the static instance, the row lists
 * and DataManager.Instance flags, and Update polls loading counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Lean.Localization;
using ZalleBex;
using Newtonsoft.Json;
using ReferralSocial;
using Spin;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Awake stores this component in the static instance and OnDestroy sets it back to null, so other
/// scripts can reach the home screen through HomeManager.instance only while the scene is alive.
/// </summary>
public class HomeManager : MonoBehaviour
{
    public static Action<bool> onClickMHBLVAS;

    public static HomeManager instance;

    [Header("Panel UI")]
    public GameObject GuidingMath;
    public GameObject Loadding1;
    public GameObject Loadding2;
    public GameObject PanelUnit;
    public GameObject PanelPart;
    public GameObject PanelUpdatePopup;
    public GameObject PanelHome;
    public GameObject PanelParentLock;
    [SerializeField]
    GameObject PanelReportNew;
    public GameObject PanelPopUpPanelThongBao;
    public GameObject PanelPopUpPanelThongBaoFlashSale;
    public GameObject PanelNewPartFlashSale;
    public GameObject PanelVipAccessFlashSale;
    public GameObject PanelGiftCategory;
    public GameObject PopUpFull;
    public GameObject PopUpFullFlashSale;
    public GameObject panelToCategory;
    /// <summary>
    /// Nearly every popup, waiting cycle and panel instantiated in this class is parented to
    /// canvas2.transform, so canvas2 must be assigned before any popup method runs.
    /// </summary>
    public CanvasScaler canvas, canvas2;
    public GameObject btnMath;
    public GameObject popupQuyenTruyCapMicro;
    public GameObject PanelPopUpUserFree;
    public GameObject PanelPopUpUserFreeFlashSale;
    public GameObject PanelDirectVipMath;
    public GameObject Intro;
    public GameObject PanelRateAppPrefab;
    public GameObject PanelPopupWarrningKQHTPrefab;
    /// <summary>
    /// mPartReport is the report tile appended after the part rows; it is set to null for lesson
    /// types that have no report, and UnlockPart and AutoNextPartReport1 check it for that reason.
    /// mIntro is the live intro panel, destroyed and recreated when a notification code arrives,
    /// and CheckNewVersion holds back the update popup while it is active.
    /// </summary>
    GameObject mPartReport, mIntro;
    public GameObject PanelLessonReportPrefab;
    public GameObject PanelLessonReportPrefabForL1;
    public GameObject PanelLessonReportNewUI;
    public GameObject PanelAddStickerPrefab;
    public GameObject PanelCuoikyReportPrefab;
    public GameObject PanelSpecialPackage;
    public GameObject PanelSuggestSpecialPackage;
    public GameObject bantayHuongDan;
    public GameObject BtnLiveClass;

    public GameObject BtnCategory;

    public GameObject BGRepeat;

    public GameObject Bird;

    public Transform PointCheckBot;
    public Transform PointCheckLeft;
    public Transform PointCheckRight;
    public GameObject LoaddingMath;


    [Header("Collection")]
    public GameObject[] listCarUnitPrefab;
    public GameObject[] listCarUniActivityPrefab;
    public GameObject[] listCarUniTutorPrefab;
    /// <summary>
    /// One background colour per part position, picked by the part index i in CallbackListPart, so
    /// a lesson can use at most five part slots.
    /// </summary>
    Color[] bgColorPart = new Color[]{
        new Color32(0xFF, 0xDF, 0x40, 0xFF),
        new Color32(0xFF, 0xAF, 0x45, 0xFF),
        new Color32(0xFF, 0x83, 0x59, 0xFF),
        new Color32(0xFF, 0x71, 0x69, 0xFF),
        new Color32(0xFF, 0x51, 0x59, 0xFF),
    };
    /// <summary>
    /// Running 1-based number of normal lessons across every unit, reset to 0 before the units are
    /// rebuilt. It becomes Home_Lesson.indexLesson, and CheckParentGate uses indexLesson - 1 to
    /// find the lesson displayed just before a row in listLesson.
    /// </summary>
    int pIndexLesson;


    [Header("Prefabs")]
    public GameObject ListUnitParent;
    public GameObject ListLessonParent;
    public GameObject LessonPrefab;
    public GameObject LessonActivityPrefab;
    public GameObject PartPrefab;
    public GameObject PartReportPrefab;
    public GameObject panelNextLevel;
    public GameObject SuggestLearnMathPrefabs;

    /// <summary>
    /// Normal car lessons of every unit, in display order; UnlockLesson relies on this order when
    /// it unlocks the lesson that follows a finished one.
    /// </summary>
    public List<Home_Lesson> listLesson = new List<Home_Lesson>();
    /// <summary>
    /// Rows of activity cars and tutor cars. They are kept apart from listLesson so
    /// DelayOpenPartOfLession and CheckParentGate can tell the three lesson kinds apart.
    /// </summary>
    public List<Home_Lesson> listActivity = new List<Home_Lesson>();
    public List<Home_Lesson> listTutor = new List<Home_Lesson>();
    /// <summary>
    /// Part rows of the currently opened lesson. CallbackListPart clears and refills this list, and
    /// AutoNextPart1, GoToNextPart and the L1 skip/swap methods index into it by part position.
    /// </summary>
    public List<Home_Part> listPart = new List<Home_Part>();
    public List<GameObject> listCarLoadingFake = new List<GameObject>();
    /// <summary>
    /// Only normal units are added here; activity and tutor cars are not. That is why
    /// UnlockActivity finds the normal unit whose idUnit matches an activity or tutor row.
    /// </summary>
    public List<Home_Unit> listUnit = new List<Home_Unit>();
    [Header("Variable")]
    bool checkLoaddingPart;
    [Header("Variable")]
    bool checkLoaddingLesson;
    public int totalWordLearned;
    /// <summary>
    /// The totals are incremented when a row is created and the index counters when its image is
    /// assigned; Update compares each pair and resets both to 0 after starting the matching
    /// coroutine.
    /// </summary>
    public int indexLoadingPart, indexTotalLoaddingPart;
    public int indexLoaddingLesson, indexLoaddingLessonTotal;
    /// <summary>
    /// Set true by UnlockPart only for level id 24 before the trial unit is complete. While true,
    /// OnClickBackPart shows a warning popup instead of returning to the unit list.
    /// </summary>
    bool isShowWarrningKQHT;
    /// <summary>
    /// Static, so it survives scene reloads: InitData starts CheckNewVersion only while it is below
    /// 1, which means once per app session.
    /// </summary>
    static int isShowUpdatePopup;

    public Text TextLevel;
    public Text NameLesson, DesLesson;
    public ScrollRect scrollRectPart;
    Home_Unit unitCurrentUnlock;

    public Home_Part partCurrentUnlock;
    public Home_Lesson lessonCurrentUnlock;

    /// <summary>
    /// Normal lessons that UnlockLesson set to status 1. Entry 0 is the first one found, and
    /// GoToCurrentLessonUnlock, DelayOpenPartOfLession and AutoUnlockLessonConfig read it.
    /// </summary>
    List<Home_Lesson> lessonsCurrentUnlock = new List<Home_Lesson>();

    /// <summary>
    /// The popup being tracked right now. CheckShowDailyLessonsPopup and the level-2 package popup
    /// skip showing while it is non-null, CallbackListPart destroys it, and ResetPopupCurrent
    /// clears it.
    /// </summary>
    public GameObject objPopupCurrent;

    [Header("TrialLesson")]
    public GameObject panelPartTrial;

    [Header("TrialLesson")]
    public GameObject panelPartTrialChildList;
    public GameObject PartPrefabTrial;
    public GameObject TrialPartReportPrefab;
    public Text NameTrialLesson;
    public Text DesTrialLesson;
    public ScrollRect scrollRectTrialParts;
    public GameObject bantayHuongDanTrial;
    public GameObject popupWarrningOnBackL1;
    [SerializeField]
    private PanelUnitIconsController unitPanelController;
    public MuteSwitchDetector detector;
    public OpenAppSettingController openAppSettingController;
    public GameObject popupMuteIOS;

    #region FOR JALNENIX PRO
    [Header("Jalnenix PRO")]
    [SerializeField] private GameObject objJalnenixPopup;
    [SerializeField] private GameObject objLineAlert;
    #endregion

    #region FOR REFERRAL
    [Header("Referral")]
    [SerializeField] private GameObject objReferralSuggestPopup;
    #endregion

    #region FOR BENEFIT
    [Header("Benefit")]
    [SerializeField] private GameObject objBenefitPopupEnglish_1;
    [SerializeField] private GameObject objBenefitPopupEnglish_2;
    #endregion

    #region FOR SPIN

    [Header("Spin")]
    [SerializeField] private GameObject objSpinGift;
    [SerializeField] private GameObject objPopupVideo;
    #endregion

    #region FOR PACKAGE LEVEL2
    [SerializeField] private GameObject goBtnPackageLevel2;
    [SerializeField] private GameObject popupDirectPackageLevel2Prf;
    /// <summary>
    /// PlayerPrefs key set to YES after the automatic level-2 package popup is shown, so that popup
    /// appears at most once unless the key is cleared.
    /// </summary>
    private readonly string KEY_SHOW_POPUP_PACKAGE_LEVEL2 = "KEY_SHOW_POPUP_PACKAGE_LEVEL2";
    #endregion

    #region FOR SKIP L1
    public GameObject panelSkipPartL1;
    public GameObject panelSwapPartInL1;
    #endregion

    #region FOR MATH
    [SerializeField]
    GameObject L1NewCarPrefab;
    [SerializeField]
    GameObject L1NewLessonPrefab;
    [SerializeField]
    GameObject dailyLessonsPrefab;
    [SerializeField]
    GameObject studyCallOrMathPrefab;
    [SerializeField]
    GameObject studyMathOnlyPrefab;
    #endregion
    /// <summary>
    /// Copied once per home load from DailyLessonsForVipUser by CanAutoNextPartEnglish. It is
    /// consumed by UnlockPart, which clears it, and read by DelayOpenPartOfLession to jump to the
    /// first unlocked lesson.
    /// </summary>
    bool canAutoNextPart;
    /// <summary>
    /// Action type saved by ActionNotify for an L1 study reminder. When it is non-empty, ShowIntro
    /// opens the intro with this code instead of running its normal popup checks.
    /// </summary>
    string receiveNotify;

    /// <summary>
    /// Clears every row list and drops the panel references and the static instance. This way code
    /// that reaches HomeManager.instance after the scene unloads finds null rather than a destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        listActivity.Clear();
        listTutor.Clear();
        listLesson.Clear();
        listPart.Clear();
        listUnit.Clear();
        listCarLoadingFake.Clear();
        lessonsCurrentUnlock.Clear();
        // lessonsCurrentUnlock is set to null after Clear, so any coroutine still touching it
        // after destruction would fail; all coroutines are started on this component, and Unity
        // stops them when it is destroyed.
        lessonsCurrentUnlock = null;
        unitCurrentUnlock = null;
        BtnLiveClass = null;
        BtnCategory = null;
        BGRepeat = null;
        Bird = null;
        LoaddingMath = null;
        Intro = null;
        PanelGiftCategory = null;
        PanelPopUpUserFree = null;
        PanelPopUpPanelThongBao = null;
        PanelSuggestSpecialPackage = null;
        PanelSpecialPackage = null;
        SuggestLearnMathPrefabs = null;
        instance = null;
    }
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Tracking, the sticker profile and the reminder config run on every build. The rest of the
    /// home setup runs only when isBuildAndroidNative_IOS is false.
    /// </summary>
    void Start()
    {
        UsingFirebaseAnalytic.instance.TrackingUnvipOpenHome();
        LocalStickerProfile.Instance.LoadProfile();
        RemindLessonsForFreeUser.GetConfigFirebase();
        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            GC.Collect();
            // Native Win32 calls declared below; they act on the window that is active when the
            // home scene starts.
            ShowWindow(GetActiveWindow(), 3);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            QualitySettings.vSyncCount = 2;
            Application.targetFrameRate = 100;
            // InitData runs before UnlockUnitHocTrongTuan and before the buttons are shown,
            // because it resets DataManager state and the English mode that later calls read.
            InitData();
            UnlockUnitHocTrongTuan();
            ShowOrHideAllButton(true);
            UsingFirebaseAnalytic.instance.HomeScreenView();
            // Placeholder cars stay visible until CallbackListUnitAndLesson removes them after a
            // successful unit request.
            ShowCarLoadingFake(true);
            RegisterLoginController.isShowLoginPanelNow = false;
            unitPanelController?.CheckShowReportBtn();
            unitPanelController?.CheckShowSummerPackage2024();
            unitPanelController?.CheckShowIconUpdateApp();
        }
    }

    /// <summary>
    /// user32.dll imports, so these calls only resolve on Windows builds.
    /// </summary>
    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    static extern IntPtr GetActiveWindow();

    /// <summary>
    /// Shows the math guide only to English VIP users who are not math VIP, who have not yet
    /// dismissed it (the flag is still NO), and who have at least one scored part in the current
    /// level. OnClickButtonMath sets the flag to YES, so after the math icon is tapped the guide
    /// stays hidden.
    /// </summary>
    void CheckShowGuidingMath()
    {
        if (Define.isUserVip())
        {
            if (!Define.isUserVipMath())
            {
                string stateShowMath = PlayerPrefs.GetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.NO);
                // score counts entries in partPoints, not the sum of points: a level with two
                // scored parts gives 2, and any value of 1 or more qualifies.
                int score = 0;
                if (APIRequest.instance.profileUser.data != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfos.Any(
                    x => x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                    {
                        score = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].partPoints.Count;
                    }
                }
                if (GuidingMath != null)
                {
                    if (stateShowMath.Equals(DataInfo.NO) && score >= 1)
                    {
                        ShowGuidingMath(true);
                    }
                    else
                    {
                        ShowGuidingMath(false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// One-shot: runs only when the English benefit feature is on and its home flag is set. The
    /// flag is cleared inside the delayed callback, so a second call within the 0.5 s delay would
    /// still show the popup.
    /// </summary>
    void CheckShowBenefit()
    {
        if (!Benefit.BenefitClass.isON_English()) return;
        if (!Benefit.BenefitClass.isShowBenefitOnHomeEnglish) return;
        TaskUtil.Delay(this, () =>
        {
            ShowPopupBenefit();
            Benefit.BenefitClass.isShowBenefitOnHomeEnglish = false;
        }, 0.5f);
    }
    /// <summary>
    /// Shows the waiting cycle, then 0.5 s later instantiates the spin-gift panel and hides the
    /// cycle. The same delay-then-instantiate pattern is used by the video, update and benefit
    /// popups below.
    /// </summary>
    void CheckShowSpinGift()
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Instantiate(objSpinGift, canvas2.transform);
            WaitingCycle.HideCycle();
        }, 0.5f);
    }
    /// <summary>
    /// time is the delay in seconds before the popup appears; CheckShowPopupLimitL2L3 passes 2.
    /// </summary>
    public void CheckShowPopupVideo(float time)
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Instantiate(objPopupVideo, canvas2.transform);
            WaitingCycle.HideCycle();
        }, time);
    }

    public void CheckShowPanelReportNew()
    {
        Instantiate(PanelReportNew, canvas2.transform);
    }
    /// <summary>
    /// DataManager returns -1 when no suggestion should be shown. A value of 1 passes true to
    /// SetUserType, and any other value passes false.
    /// </summary>
    void CheckShowSuggestLearnMath()
    {
        if (!DataManager.Instance.jalnenixConfigAPI.isUsingSuggestMathFromEnglish) return;
        int value = DataManager.Instance.isShowSuggestLearnMath();
        if (value != -1)
        {
            GameObject go = Instantiate(SuggestLearnMathPrefabs, canvas2.transform);
            if (value == 1)
            {
                go.GetComponent<PanelSuggestLearnMath>()?.SetUserType(true);
            }
            else
            {
                go.GetComponent<PanelSuggestLearnMath>()?.SetUserType(false);
            }
        }
    }
    /// <summary>
    /// When another popup is already tracked in objPopupCurrent, the daily popup is not
    /// instantiated; today's date, as day-month-year digits, is stored under KEY_SHOW_DAILY_LESSONS
    /// instead. GetUnlockLessonWithConfig calls CheckShowSuggestSpecialPackage just before this, so
    /// a suggest popup shown there takes this branch.
    /// </summary>
    void CheckShowDailyLessonsPopup()
    {
        if (!DataManager.Instance.jalnenixConfigAPI.isUsingDailyLessonsPopup) return;
        if (objPopupCurrent != null)
        {
            string date = DateTime.Today.ToString("ddMMyyyy");
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_DAILY_LESSONS, date);
        }
        else
        {
            if (DataManager.Instance.IsShowDailyLessonsPopup())
            {
                Instantiate(dailyLessonsPrefab, canvas2.transform);
            }
        }
    }

    /// <summary>
    /// Opens the first lesson UnlockLesson unlocked. It clears isBackPart and sets isStartPartNew
    /// because AutoNextPart1 and GoToNextPart only auto-play the next part when both have these
    /// values. Does nothing while no lesson is unlocked.
    /// </summary>
    public void GoToCurrentLessonUnlock()
    {
        if (lessonsCurrentUnlock.Count > 0)
        {
            lessonsCurrentUnlock[0].OpenLessonFlow();
            DataManager.Instance.jalnenixKeyBool.isBackPart = false;
            DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
        }
    }

    /// <summary>
    /// Changes the guide only on the unit screen (idPart 0) and when not returning from the game
    /// scene, so a guide is never toggled over an open part flow.
    /// </summary>
    void ShowGuidingMath(bool _isShow)
    {
        if (DataManager.Instance.jalnenixKeyInt.idPart == 0)
        {
            if (!DataManager.Instance.jalnenixKeyBool.isFromSceneGame)
                GuidingMath.SetActive(_isShow);
        }
    }

    /// <summary>
    /// Resets the DataManager state to English mode for a fresh home load: math level defaults of
    /// 31 and 1, VIP day counts copied from userInfo when present, and profile ids read from
    /// PlayerPrefs with -1 or empty defaults.
    /// </summary>
    void InitData()
    {
        isShowWarrningKQHT = false;
        TextLevel.text = PlayerPrefs.GetString("TextLevel", "1");

        DataManager.Instance.jalnenixState.stateGameThread = STATE_DOWNLOAD_THREAD.ENGLISH;

        DataManager.Instance.jalnenixMathConfig.idLevelMath = PlayerPrefs.GetInt(DataInfo.ID_LEVEL_MATH, 31);
        DataManager.Instance.jalnenixMathConfig.levelMath = PlayerPrefs.GetInt(DataInfo.LEVEL_MATH, 1);

        DataManager.Instance.jalnenixState.typeAtiveCode = TYPE_ACTIVE_CODE.ENGLISH;

        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;

        if (APIRequest.instance.userInfo != null)
        {
            DataManager.Instance.jalnenixKeyProfile.vipDay = APIRequest.instance.userInfo.info.days_vip;
            DataManager.Instance.jalnenixKeyProfile.vipDayMath = APIRequest.instance.userInfo.info.days_vip_math;
            DataManager.Instance.jalnenixKeyProfile.vipDayStory = APIRequest.instance.userInfo.info.days_vip_story;
            DataManager.Instance.jalnenixKeyProfile.vipDayClass = APIRequest.instance.userInfo.info.days_vip_class;

            if (Define.isUserVip())
            {
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
            }
        }
        // Example: on the first Start of a session the counter is 0, so it becomes 1 and the
        // version check starts; later home loads find 1 and skip it.
        if (isShowUpdatePopup < 1)
        {
            isShowUpdatePopup++;
            StartCoroutine(CheckNewVersion());
        }

        if (Define.isUserVip())
        {
            DataManager.Instance.jalnenixKeyBool.checkVipDay = true;
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
        }

        // Counts this home load. ShowIntro's tutorial branch and DelayOpenPartOfLession later pass
        // -1 to take the count back when the load is really a tutorial or a return into a part.
        DataManager.Instance.AddLoadHome(1);
        FlashSale.AddLoadHomeFlashSale(1);
        DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive = false;
        DataManager.Instance.jalnenixKeyProfile.deviceId = SystemInfo.deviceUniqueIdentifier;
        DataManager.Instance.jalnenixKeyProfile.userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        DataManager.Instance.jalnenixKeyProfile.token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        DataManager.Instance.jalnenixKeyProfile.profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        // Must run before ResetDataHome and the unit request, because it moves the one-shot static
        // flag into canAutoNextPart that UnlockPart reads later.
        CanAutoNextPartEnglish();
        DataManager.Instance.ResetDataHome();
        Define.SetJalnenixEnglish();
        Resources.UnloadUnusedAssets();
        // Caching.ClearCache empties Unity's downloaded AssetBundle cache on every home load;
        // Resources.UnloadUnusedAssets is asynchronous and frees assets no longer referenced.
        Caching.ClearCache();
        SoundManager.instance.ChangeMusicEn();
        DataManager.Instance.jalnenixKeyInt.mTypeLesson = 0;
        // Must run before any LoadImage call so that Thai builds build image URLs from the Thai
        // domain.
        ChangeDomainThai();
        isShowWarrningKQHT = false;
        RegisterLoginController.isShowLoginPanelNow = false;

        VideoCallDownloadCtrl.Instance.Init();
    }

    /// <summary>
    /// On the back key, and only while the Game scene is not loaded: the unit screen quits the app,
    /// and either part screen goes back. The counter checks start the loading coroutines once each
    /// image counter matches its total. Because LoadImageLesson and LoadImagePart count
    /// synchronously while rows are created, the match usually holds on the next frame.
    /// </summary>
    void Update()
    {
        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!SceneManager.GetSceneByName("Game").isLoaded)
                {
                    if (PanelUnit.activeSelf)
                    {
                        Application.Quit();
                    }
                    else if (PanelPart.activeSelf)
                    {
                        OnClickBackPart();
                    }
                    else if (panelPartTrial.activeSelf)
                    {
                        OnClickBackPart();
                    }
                }
            }

            if (checkLoaddingPart == true)
            {
                // A lesson with zero parts leaves both part counters at 0, so the match is
                // immediate and LoaddingPart still runs.
                if (indexLoadingPart == indexTotalLoaddingPart)
                {
                    StartCoroutine(LoaddingPart());
                    // The flag is cleared in the same frame the coroutine starts, so each list
                    // build triggers its loading coroutine exactly once.
                    checkLoaddingPart = false;
                    indexLoadingPart = 0;
                    indexTotalLoaddingPart = 0;
                }
            }

            if (checkLoaddingLesson == true)
            {
                if (indexLoaddingLesson == indexLoaddingLessonTotal)
                {
                    StartCoroutine(LoaddingLesson());
                    checkLoaddingLesson = false;
                    indexLoaddingLesson = 0;
                    indexLoaddingLessonTotal = 0;
                }
            }

        }
    }


    /// <summary>
    /// Checks run in order. A direct math VIP popup suppresses everything. isIgnoreTutorial is a
    /// one-shot skip. The first-time tutorial needs Tutorial pref 0, an unscored first lesson,
    /// level below 2 and no finished English part. A pending notify code reopens the intro.
    /// Otherwise Tutorial is set to 2 and the full popups are checked, unless a part panel is open.
    /// </summary>
    public void ShowIntro(float ScoreLesson1)
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupDirectMathVip()) return;
        if (DataManager.Instance.jalnenixKeyBool.isIgnoreTutorial)
        {
            DataManager.Instance.jalnenixKeyBool.isIgnoreTutorial = false;
            return;
        }

        if (PlayerPrefs.GetInt("Tutorial", 0) == 0 && ScoreLesson1 == 0 && DataManager.Instance.getLevel() < 2 &&
            DataManager.Instance.jalnenixKeyInt.countPartCompleteEnglish == 0)
        {
            ShowOrHideAllButton(false);
            // The report, limit and sticker keys are built from the first lesson's id, because the
            // tutorial always starts in that lesson.
            DataManager.Instance.jalnenixKeyString.keyShowReportCar = DataInfo.SHOW_REPORT_CAR + listLesson[0].idLesson;
            DataManager.Instance.jalnenixKeyString.keyShowLimitLession = DataInfo.KEY_SHOW_LIMIT_LESSION + listLesson[0].idLesson;
            DataManager.Instance.jalnenixKeyString.keyGetSticker = DataInfo.KEY_GET_STICKER_LESSION + listLesson[0].idLesson;
            // The tutorial load is taken back out of the home-load counts so it does not count
            // toward popups that depend on load count.
            DataManager.Instance.AddLoadHome(-1);
            FlashSale.AddLoadHomeFlashSale(-1);
            DataManager.Instance.jalnenixConfigL1.isL1 = true;
            mIntro = Instantiate(Intro, canvas2.transform);
            mIntro.transform.localScale = Vector2.one;
            mIntro.transform.localRotation = Quaternion.identity;
            // Tutorial 1 marks that the intro was shown, so the next home load skips this branch;
            // ShowIntro later writes 2.
            PlayerPrefs.SetInt("Tutorial", 1);
            return;
        }

        if (!string.IsNullOrEmpty(receiveNotify))
        {
            if (mIntro != null)
            {
                Destroy(mIntro);
            }
            DataManager.Instance.jalnenixConfigL1.isL1 = true;
            mIntro = Instantiate(Intro, canvas2.transform);
            mIntro.transform.localScale = Vector2.one;
            mIntro.transform.localRotation = Quaternion.identity;
            mIntro.GetComponent<PanelIntro>().MNotifyCode = receiveNotify;
            return;
        }

        PlayerPrefs.SetInt("Tutorial", 2);
        if (PanelPart.activeSelf || panelPartTrial.activeSelf) return;
        if (FlashSale.isFlashSale())
        {
            CheckShowPopupFullFlashSale();
        }
        else
        {
            CheckShowPopupFull();
        }

    }

    /// <summary>
    /// Opens the intro immediately with the fixed code RequireCompleteL1. ShowPopupFull uses this
    /// for new-class users registered for MHBL who have not finished the free trial lesson.
    /// </summary>
    public void ShowIntroNow()
    {
        mIntro = Instantiate(Intro, canvas2.transform);
        mIntro.transform.localScale = Vector2.one;
        mIntro.transform.localRotation = Quaternion.identity;
        mIntro.GetComponent<PanelIntro>().MNotifyCode = "RequireCompleteL1";
    }

    /// <summary>
    /// Order decides the outcome. The call-or-math reminder comes first, then the math-only
    /// reminder, then the direct-math VIP stop. The full popup appears only when the first lesson
    /// is not finished (status 3 means finished across this class), the user is not VIP, and
    /// Define.isVietNamVersion() is true; in every other case the home buttons are shown.
    /// </summary>
    void CheckShowPopupFull()
    {
        if (RemindLessonsForFreeUser.CanShowCallOrMathPopup())
        {
            Instantiate(studyCallOrMathPrefab, canvas2.transform);
            return;
        }

        if (RemindLessonsForFreeUser.CanShowOnlyMathPopup())
        {
            Instantiate(studyMathOnlyPrefab, canvas2.transform);
            return;
        }

        if (DataManager.Instance.jalnenixMathConfig.isShowPopupDirectMathVip()) return;

        bool isCompleted = listLesson[0].GetLessonStatusValue() == 3;
        bool isVip = Define.isUserVip();
        if (!isCompleted && !isVip && Define.isVietNamVersion())
        {
            ShowPopupFull();
        }
        else
        {
            ShowOrHideAllButton(true);
        }
    }

    /// <summary>
    /// Returns without showing when the flash-sale popup is switched off, not allowed, or
    /// suppressed by isNotShowPopupFull, which DelayOpenPartOfLession sets when the home screen
    /// reopens a part. When it does show, the home buttons are hidden behind it.
    /// </summary>
    public void CheckShowPopupFullFlashSale()
    {
        if (FlashSale.isFlashSale() && FlashSale.isOffPopup())
        {
            Debug.LogError("hihi 111111");
            return;
        }
        Debug.LogError("check: " + FlashSale.isAllowPopupFullFlashSale().ToString() + "---FS: " + FlashSale.countLoadHome.ToString() + "---: " + DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull.ToString());
        if (!FlashSale.isAllowPopupFullFlashSale() || DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull)
        {
            Debug.LogError("hihi 222222");
            return;
        }
        Debug.LogError("hihi 3333333");
        Instantiate(PopUpFullFlashSale, canvas2.transform);
        ShowOrHideAllButton(false);
    }

    public void CheckShowPopupNewPartFlashSale()
    {
        Instantiate(PanelNewPartFlashSale, canvas2.transform);
        ShowOrHideAllButton(false);
    }

    public void CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL _channel)
    {
        GameObject go = Instantiate(PanelVipAccessFlashSale, canvas2.transform);
        go.GetComponent<FlashSaleVipAccess>().InitData(_channel);
    }

    /// <summary>
    /// isLimit chooses what the same notice prefab shows: true opens the limit message, false the
    /// network-disconnect message.
    /// </summary>
    public void CheckShowPopupPanelThongBao(bool isLimit)
    {
        GameObject go = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
        if (isLimit)
        {
            go.GetComponent<PanelPopUpThongBaoUnLock>().OpenLimitPopup();
        }
        else
        {
            go.GetComponent<PanelPopUpThongBaoUnLock>().ShowPopupDisconnectNetwork();
        }
    }

    /// <summary>
    /// Goes straight back from the lesson report for L1 lessons, non-VIP users, or users who have
    /// already shared a lesson. Otherwise the referral suggestion appears only while
    /// IS_SHOW_REFERRAL_SUGGEST is true; it is cleared here and set back to true by
    /// OnClickBackPart, so at most one suggestion appears per visit to a lesson.
    /// </summary>
    public void CheckShowReferralSuggest()
    {
        if (DataManager.Instance.jalnenixConfigL1.isL1 || !Define.isUserVip())
        {
            OnClickBackLessonReport();
        }
        else
        {
            if (PlayerPrefs.GetString(Referral.KEY_SAVE_SHARE_LESSON, DataInfo.NO).Equals(DataInfo.YES))
            {
                OnClickBackLessonReport();
            }
            else
            {
                if (Referral.IS_SHOW_REFERRAL_SUGGEST)
                {
                    Referral.sourceShare = SHARE_SOURCE.BCHT;
                    Referral.IS_SHOW_REFERRAL_SUGGEST = false;
                    Instantiate(objReferralSuggestPopup, canvas2.transform);
                }
                else
                {
                    OnClickBackLessonReport();
                }
            }
        }
    }

    public void ShowReferralSuggestNow()
    {
        Referral.sourceShare = SHARE_SOURCE.BCHT;
        Instantiate(objReferralSuggestPopup, canvas2.transform);
    }

    public void CheckShowPopupPanelThongBaoFlashSale()
    {
        Instantiate(PanelPopUpPanelThongBaoFlashSale, canvas2.transform);
    }

    /// <summary>
    /// Only non-VIP users get a popup; during a flash sale the flash-sale check decides, otherwise
    /// the standard full popup guards apply.
    /// </summary>
    public void CheckShowPopupFullOnPopupLimit()
    {
        if (!Define.isUserVip())
        {
            if (FlashSale.isFlashSale())
            {
                CheckShowPopupFullFlashSale();
            }
            else
            {
                ShowPopupFull();
            }
        }
    }

    /// <summary>
    /// The limit popup needs all of these: level 1, at least one unlocked lesson,
    /// Define.isVietNamVersion(), a non-VIP user, the unit screen, and an unlocked lesson coded
    /// L1U01B02 or L1U01B03. It must also not have been shown this session (isShowLimitL2L3) or on
    /// this install (KEY_SHOW_LIMIT_L2_L3). Both flags are written before the later early returns,
    /// so a user who hits one of those returns still counts as shown.
    /// </summary>
    public void CheckShowPopupLimitL2L3()
    {
        if (FlashSale.isFlashSale() && FlashSale.isOffPopup()) return;

        if (DataManager.Instance.getLevel() == 1)
        {
            if (lessonsCurrentUnlock.Count > 0)
            {
                if (Define.isVietNamVersion())
                {
                    if (Define.isUserVip() == false)
                    {
                        if (DataManager.Instance.jalnenixKeyInt.idPart == 0)
                        {
                            if (lessonsCurrentUnlock.Any(m => "L1U01B02".Equals(m.lesson_code)) || lessonsCurrentUnlock.Any(m => "L1U01B03".Equals(m.lesson_code)))
                            {
                                if (!DataManager.Instance.jalnenixKeyBool.isShowLimitL2L3)
                                {
                                    if (PlayerPrefs.GetString(DataInfo.KEY_SHOW_LIMIT_L2_L3, DataInfo.NO).Equals(DataInfo.NO))
                                    {
                                        if (FlashSale.isFlashSale())
                                        {
                                            StartCoroutine(DelayShowPopupUserFree());
                                            DataManager.Instance.jalnenixKeyBool.isShowLimitL2L3 = true;
                                            PlayerPrefs.SetString(DataInfo.KEY_SHOW_LIMIT_L2_L3, DataInfo.YES);
                                        }
                                        else
                                        {
                                            DataManager.Instance.jalnenixKeyBool.isShowLimitL2L3 = true;
                                            PlayerPrefs.SetString(DataInfo.KEY_SHOW_LIMIT_L2_L3, DataInfo.YES);
                                            if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath()) return;

                                            if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
                                            {
                                                return;
                                            }
                                            if (SpinGift.IS_ON_POPUP_VIDEO)
                                            {
                                                CheckShowPopupVideo(2);
                                            }
                                            else
                                            {
                                                StartCoroutine(DelayShowPopupUserFree());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

    }

    /// <summary>
    /// Chooses between the full popup and the intro. isNotShowPopupFull, DataManager's allow check
    /// and the vip-math switch come first. New-class non-VIP users with no install type get the
    /// intro when registered for MHBL and the free trial is unfinished, and the full popup when not
    /// registered; other users get it unless a lesson report is open.
    /// </summary>
    void ShowPopupFull()
    {
        if (DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull || !DataManager.Instance.isAllowShowPopupFull()) return;
        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath()) return;

        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025)
        {
            if (NonVipInstall.IsRegisteredMHBL())
            {
                if (Define.isCompleteFreeTrialLesson())
                {
                    return;
                }
                ShowIntroNow();
            }
            else
            {
                ShowPopupFullNow();
            }
            return;
        }

        // GameObject.Find matches the name Unity gives an instantiated copy of the report prefab,
        // and it only finds active objects, so a hidden report does not block the popup.
        if (GameObject.Find("PanelLessonReport(Clone)")) return;

        ShowPopupFullNow();
    }

    public void ShowPopupFullNow()
    {
        Instantiate(PopUpFull, canvas2.transform);
    }


    /// <summary>
    /// isCheckUsingCodeB2B is set before the request starts, so the B2B check runs at most once per
    /// session even if the unit list reloads.
    /// </summary>
    void CheckB2BAccount()
    {
        if (!DataManager.Instance.jalnenixMathConfig.isCheckUsingCodeB2B)
        {
            DataManager.Instance.jalnenixMathConfig.isCheckUsingCodeB2B = true;
            CheckUsingCodeB2BMath().Forget();
        }
    }
    #region FOR JALNENIX PRO
    /// <summary>
    /// Waits 1 s so the unit list is built first, then shows the pro popup only if MHBLJalnenixPro
    /// allows it, tagging the source as NORMAL.
    /// </summary>
    public void CheckShowPopupJalnenixPro()
    {
        TaskUtil.Delay(this, () =>
        {
            if (MHBLJalnenixPro.isShowPopup())
            {
                MHBLJalnenixPro.popupFrom = POPUP_FROM.NORMAL;
                Instantiate(objJalnenixPopup, canvas2.transform);
                objJalnenixPopup.transform.localScale = Vector3.one;
            }
        }, 1);
    }

    /// <summary>
    /// Same popup prefab as CheckShowPopupJalnenixPro, but tagged with the LINE_ALERT source and
    /// shown at once without the MHBLJalnenixPro.isShowPopup check.
    /// </summary>
    public void CheckShowPopupJalnenixProLineAlert()
    {
        MHBLJalnenixPro.popupFrom = POPUP_FROM.LINE_ALERT;
        GameObject goLineAlertPopup = Instantiate(objJalnenixPopup, canvas2.transform);
        goLineAlertPopup.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// The line alert needs all of these: no part panel open, at least the second home load of the
    /// count, the unit screen, the pro feature on, and the user not having chosen to ignore it. The
    /// instance is stored in objPopupCurrent, so the daily-lessons and level-2 package popups hold
    /// back while it is open.
    /// </summary>
    public void CheckShowLineAlert()
    {
        if (PanelPart.activeSelf) return;
        if (panelPartTrial.activeSelf) return;

        if (DataManager.Instance.jalnenixKeyInt.countLoadHome < 2 || DataManager.Instance.jalnenixKeyInt.idPart != 0) return;
        if (!MHBLJalnenixPro.isON()) return;

        // GetString without a default returns an empty string for a missing key, so a user who
        // never chose to ignore the alert passes this check.
        if (PlayerPrefs.GetString(DataInfo.KEY_IGNORE_LINE_ALERT_ENGLISH).Equals(DataInfo.YES)) return;

        if (MHBLJalnenixPro.isShowLineAlert())
        {
            WaitingCycle.WaitingForResponse(canvas2.transform);
            TaskUtil.Delay(this, () =>
            {
                WaitingCycle.HideCycle();
                objPopupCurrent = Instantiate(objLineAlert, canvas2.transform);
            }, 0.5f);
        }
    }
    #endregion

    #region FOR BENEFIT
    /// <summary>
    /// Picks the prefab from the configured background type. Any type other than ENGLISH_1 or
    /// ENGLISH_2 shows nothing, but the waiting cycle is still hidden.
    /// </summary>
    public void ShowPopupBenefit()
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            WaitingCycle.HideCycle();
            if (Benefit.BenefitClass.typeBackground == Benefit.BenefitClass.BENEFIT_TYPE_BACKGROUND.ENGLISH_1)
            {
                Instantiate(objBenefitPopupEnglish_1, canvas2.transform);
            }
            else if (Benefit.BenefitClass.typeBackground == Benefit.BenefitClass.BENEFIT_TYPE_BACKGROUND.ENGLISH_2)
            {
                Instantiate(objBenefitPopupEnglish_2, canvas2.transform);
            }
        }, 0.5f);
    }
    #endregion

    /// <summary>
    /// Skipped while a part panel is open. During a flash sale the flash-sale popup always appears
    /// and the channel is tagged FullReport4; otherwise only non-VIP users for whom
    /// Define.isVietNamVersion() is true get the standard popup. Either way the report log for the
    /// current lesson is sent afterwards.
    /// </summary>
    public void ShowPopUpFull()
    {
        if (PanelPart.activeSelf) return;
        if (panelPartTrial.activeSelf) return;

        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.FullReport4;
            Instantiate(PopUpFullFlashSale, canvas2.transform);
        }
        else
        {
            if (Define.isVietNamVersion() && !Define.isUserVip())
            {
                Instantiate(PopUpFull, canvas2.transform);
            }
        }

        StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyInt.idLesson.ToString()));
    }

    /// <summary>
    /// Limit message for builds where Define.isVietNamVersion() is false. Thai builds show a
    /// localized yes/no dialog whose accept button opens the store page. Indonesian builds show a
    /// fixed OK dialog, whose text depends on VIP status. Any other locale shows nothing.
    /// </summary>
    public void ShowPopupForUserFreeForeign()
    {
        if (Define.isThailanVersion())
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA);
            PopupManager.PopUpDialog(
                LeanLocalization.GetTranslationText("Thai_freeUser/title"),
                LeanLocalization.GetTranslationText("Thai_freeUser/content"),
                "",
                LeanLocalization.GetTranslationText("Thai_freeUser/accept"),
                LeanLocalization.GetTranslationText("Thai_freeUser/notNow"),
                PopupManager.DialogType.YesNoDialog
            , null, () =>
                {
                    Application.OpenURL("https://th.kidsapp.example/app");

                }, () =>
                {

                });
        }
        else if (Define.isIndoVersion())
        {
            if (Define.isUserVip())
            {
                PopupManager.PopUpDialog("", "Kamu bisa membukanya setelah menyelesaikan topik sebelumnya", "OK", "", ""
                    , PopupManager.DialogType.OkDialog
                    , null, () =>
                    {

                    }, () =>
                    {

                    });
            }
            else
            {
                PopupManager.PopUpDialog("Aktifkan paket",
                    "Saat ini kamu hanyak bisa mengikuti 2 pelajaran per hari. Silahkan aktifkan paket untuk membuka akses pelajaran lebih banyak.",
                    "OK", "", ""
                    , PopupManager.DialogType.OkDialog
                    , null, () =>
                    {

                    }, () =>
                    {

                    });
            }
        }
    }

    /// <summary>
    /// The guards run before the 0.5 s wait and the vip-math switch is checked again afterwards, so
    /// a state change during the wait still stops the popup. Flash sales use their own prefab and
    /// channel; otherwise the free-user popup opens with its free-trial button enabled.
    /// </summary>
    IEnumerator DelayShowPopupUserFree()
    {
        if (DataManager.Instance.jalnenixKeyBool.isNotShowPopupUserFree) yield break;
        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath()) yield break;

        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025)
        {
            if (NonVipInstall.IsRegisteredMHBL())
            {
                yield break;
            }
        }
        yield return new WaitForSeconds(0.5f);

        if (FlashSale.isFlashSale())
        {
            if (FlashSale.isOffPopup()) yield break;
            FlashSale.channel = FLASH_SALE_CHANNEL.LimitReport4;
            Instantiate(PanelPopUpUserFreeFlashSale, canvas2.transform);
        }
        else
        {
            if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath()) yield break;
            GameObject go = Instantiate(PanelPopUpUserFree, canvas2.transform);
            go.GetComponent<PanelPopUpUserFree>().isShowBtnHocThuMienPhi = true;
        }
    }

    void CheckShowPopupDirectMath()
    {
        Instantiate(PanelDirectVipMath, canvas2.transform);
    }

    public void CheckShowPoupUpdateApp()
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            WaitingCycle.HideCycle();
            Instantiate(PanelUpdatePopup, canvas2.transform);
        }, 0.5f);
    }

    /// <summary>
    /// Reads the date CheckLimitPartPerDay saved under TimeUnlockPart plus the level id. When that
    /// date is at least a day before today, the day's part counter and date are reset first.
    /// Example: stored yesterday gives timeSpan.Days 1, so IndexPartMax becomes 0. Every branch
    /// then makes the same choice: DelayShowPopupUserFree when Define.isVietNamVersion() is true,
    /// the foreign dialog otherwise.
    /// </summary>
    public void ShowPopUpUserFree()
    {
        string key = "TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString();
        if (PlayerPrefs.GetString(key, "") != "")
        {
            // Convert.ToDateTime parses with the current culture, which is also the culture
            // DateTime.ToString used when CheckLimitPartPerDay wrote the value.
            DateTime date = Convert.ToDateTime(PlayerPrefs.GetString(key, ""));
            TimeSpan timeSpan = DateTime.Now.Date - date;
            if (timeSpan.Days < 1)
            {
                if (PlayerPrefs.GetInt("IndexPartMax" + DataManager.Instance.getIdLevel().ToString(), 0) < 2)
                {
                    if (Define.isVietNamVersion())
                    {
                        StartCoroutine(DelayShowPopupUserFree());
                    }
                    else
                    {
                        ShowPopupForUserFreeForeign();
                    }
                }
                else
                {
                    if (Define.isVietNamVersion())
                    {
                        StartCoroutine(DelayShowPopupUserFree());
                    }
                    else
                    {
                        ShowPopupForUserFreeForeign();
                    }
                }
            }
            else
            {
                string key1 = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
                PlayerPrefs.SetString(key, "");
                PlayerPrefs.SetInt(key1, 0);

                if (Define.isVietNamVersion())
                {
                    StartCoroutine(DelayShowPopupUserFree());
                }
                else
                {
                    ShowPopupForUserFreeForeign();
                }
            }
        }
        else
        {
            if (Define.isVietNamVersion())
            {
                StartCoroutine(DelayShowPopupUserFree());
            }
            else
            {
                ShowPopupForUserFreeForeign();
            }
        }
    }

    public void CallApiListLevel(Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListLevel(callback));
    }

    public void CallbackListLevel(bool callack)
    {

    }

    public void CallApiListStickerTopic(Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetStickerTopic(callback));
    }

    public void CallbackListStickerTopic(bool callback)
    {

    }

    /// <summary>
    /// PanelUnit is activated before the request so the placeholder cars are visible while it is in
    /// flight.
    /// </summary>
    public void CallApiListUnitAndLesson(int idLevel, Action<bool, int> callback)
    {
        PanelUnit.SetActive(true);
        StartCoroutine(APIRequest.instance.ApiGetListUnitAndLesson(idLevel, callback));
    }

    /// <summary>
    /// On success, placeholders are removed, rows built, the focus unit chosen, and two timed
    /// coroutines started: UnlockLesson after 0.2 s and GetUnlockLessonWithConfig after 1 s. The
    /// delays make lesson statuses and lessonsCurrentUnlock ready before AutoUnlockLessonConfig and
    /// ShowIntro read them. On failure, all list panels are hidden and the network notice is shown.
    /// The profile completion counts are refreshed in both cases.
    /// </summary>
    public void CallbackListUnitAndLesson(bool callack, int idLevel)
    {
        if (callack)
        {
            PanelUnit.SetActive(true);
            ShowCarLoadingFake(false);
            if (APIRequest.instance.dataUnit.data != null)
            {
                // Reset so lesson numbering restarts at 1 for the first lesson of the first unit.
                pIndexLesson = 0;
                for (int u = 0; u < APIRequest.instance.dataUnit.data.Count; u++)
                {
                    CreateNewNormalUnit(APIRequest.instance.dataUnit.data[u]);
                }
                GetLastestLessonReportId();
                // indexMoveBackPart receives a unit id, not a child index;
                // OnClickLessonInLevelDetail compares it with Home_Unit.idUnit and then resets it
                // to -1.
                DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = GetIndexFocusUnit();
                StartCoroutine(UnlockLesson());
                StartCoroutine(GetUnlockLessonWithConfig());
                OpenPartOfLession();
                CheckB2BAccount();
            }
            // Set even when the unit data is null; with no rows both lesson counters stay 0, so
            // Update starts LoaddingLesson on the next frame.
            checkLoaddingLesson = true;
            VideoCallDownloadCtrl.Instance.TriggerPreDownloadData();
        }
        else
        {
            Loadding2.SetActive(false);
            CheckShowGuidingMath();
            PanelUnit.SetActive(false);
            PanelPart.SetActive(false);
            panelPartTrial.SetActive(false);
            CheckShowPopupPanelThongBao(false);
        }

        if (APIRequest.instance.profileUser.data != null)
        {
            // English completion counts come from the level record keyed 24; the values are entry
            // counts of finished lessons and scored parts.
            if (APIRequest.instance.profileUser.data.levelInfos != null &&
                APIRequest.instance.profileUser.data.levelInfos.ContainsKey(24.ToString()))
            {
                if (APIRequest.instance.profileUser.data.levelInfos.Any(
                    x => x.Key.Equals(24.ToString())))
                {
                    DataManager.Instance.jalnenixKeyInt.countLessonCompleteEnglish = APIRequest.instance.profileUser.data
                        .levelInfos[24.ToString()].lessonFinished.Count;
                    DataManager.Instance.jalnenixKeyInt.countPartCompleteEnglish = APIRequest.instance.profileUser.data.levelInfos[24.ToString()].partPoints.Count;
                }
                else
                {
                    DataManager.Instance.jalnenixKeyInt.countLessonCompleteEnglish = 0;
                    DataManager.Instance.jalnenixKeyInt.countPartCompleteEnglish = 0;
                }
            }

            // Math counts come from the math level record keyed 31 and fall back to 0 when that
            // record is missing.
            if (APIRequest.instance.profileUser.data.levelInfosMath != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosMath.Any(
                    x => x.Key.Equals("31")))
                {
                    DataManager.Instance.jalnenixMathConfig.countLessonPlayed =
                        APIRequest.instance.profileUser.data.levelInfosMath["31"]
                            .lessonFinished.Count;
                    DataManager.Instance.jalnenixMathConfig.countPartPlayed =
                        APIRequest.instance.profileUser.data.levelInfosMath["31"].partPoints.Count;
                }
                else
                {
                    DataManager.Instance.jalnenixMathConfig.countLessonPlayed = 0;
                    DataManager.Instance.jalnenixMathConfig.countPartPlayed = 0;

                }
            }
        }
    }

    /// <summary>
    /// A unit with no normal lessons creates nothing, not even its activity or tutor cars.
    /// Otherwise the activity car and then the tutor car are added right after the normal car, so
    /// each unit's cars sit next to each other under ListUnitParent.
    /// </summary>
    void CreateNewNormalUnit(Unit unit)
    {
        // The new-style L1 car is used only for the unit coded L1U01 and only when the profile is
        // on the new class version.
        bool isShowL1NewCar = APIRequest.instance.profileUser.is_new_class_version_over_2025 && "L1U01".Equals(unit.info.unitCode);
        if (unit.lessons.Count > 0)
        {
            CreateNewNormalCar(unit.lessons, isShowL1NewCar);

            if (unit.activities != null && unit.activities.Count > 0)
            {
                CreateNewActivityCar(unit.activities);
            }

            if (unit.tutors != null && unit.tutors.Count > 0)
            {
                CreateNewTutorCar(unit.tutors);
            }
        }
    }

    /// <summary>
    /// Chooses the car prefab by lesson count: fewer than 4 uses listCarUnitPrefab[0] with type 3,
    /// exactly 4 uses [1] with type 4, and more uses [2] with type 5; the L1 new car uses type -1
    /// and the fixed label FREE TRIAL. Example: 6 lessons give prefab [2] and typeCar 5. Unit data
    /// is read from the first lesson, so lessons must not be empty; CreateNewNormalUnit guarantees
    /// this.
    /// </summary>
    void CreateNewNormalCar(List<Lesson> lessons, bool isShowL1NewCar = false)
    {
        GameObject go;
        int typeCar = 3;
        if (isShowL1NewCar)
        {
            go = Instantiate(L1NewCarPrefab, ListUnitParent.transform);
            typeCar = -1;
        }
        else
        {
            if (lessons.Count < 4)
            {
                go = Instantiate(listCarUnitPrefab[0], ListUnitParent.transform);
                typeCar = 3;
            }
            else if (lessons.Count == 4)
            {
                go = Instantiate(listCarUnitPrefab[1], ListUnitParent.transform);
                typeCar = 4;
            }
            else
            {
                go = Instantiate(listCarUnitPrefab[2], ListUnitParent.transform);
                typeCar = 5;
            }
        }

        go.transform.localScale = new Vector3(1f, 1f, 1f);
        Home_Unit unit = go.GetComponent<Home_Unit>();

        if (isShowL1NewCar)
        {

            unit.InitData(-1, "FREE TRIAL", "", lessons[0].unit.id, lessons[0].unit.unitCode, lessons.Count);
        }
        else
        {
            unit.InitData(typeCar, lessons[0].unit.name.ToUpper(), lessons[0].unit.nameVi, lessons[0].unit.id, lessons[0].unit.unitCode, lessons.Count);
        }
        unit.mUnitType = Home_Unit.UNIT_TYPE.NORMAL;
        listUnit.Add(unit);
        Transform parent = unit.GetParent();
        for (int j = 0; j < lessons.Count; j++)
        {
            pIndexLesson++;
            GameObject go1;
            if (isShowL1NewCar)
            {
                go1 = Instantiate(L1NewLessonPrefab, Vector3.zero, Quaternion.identity, parent);
                go1.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                go1 = Instantiate(LessonPrefab, Vector3.zero, Quaternion.identity, parent);
                go1.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // The Home_Lesson component is taken from the third child of the instantiated lesson
            // prefab, so both lesson prefabs must keep that child order.
            Home_Lesson row = go1.transform.GetChild(2).GetComponent<Home_Lesson>();
            unit.AddHomeLessonChild(row);
            row.InitData(lessons[j]);
            // indexLesson is the lesson's 1-based position across all units, and CheckParentGate
            // indexes listLesson with it minus 1.
            row.indexLesson = pIndexLesson;


            // Only the very first normal lesson gets the hand guide. It is created hidden and kept
            // on the row so the row can show it later.
            if (pIndexLesson == 1)
            {
                GameObject banTay = Instantiate(bantayHuongDan, row.transform);
                banTay.transform.position = new Vector3(row.transform.position.x + 0.8f, row.transform.position.y - 1f, 0);
                row.banTayHuongDan = banTay;
                row.ActiveGuide(false);
            }
            listLesson.Add(row);
            // LoadImageLesson increments indexLoaddingLesson before the total is incremented on
            // the next line, so after each row both counters match.
            LoadImageLesson(lessons[j].imgLearned, row.gameObject);
            indexLoaddingLessonTotal++;
        }
    }

    /// <summary>
    /// Activity rows carry Home_Lesson on the prefab root, unlike normal rows, and the unit is not
    /// added to listUnit. UnlockActivity later looks up the normal unit with the same id to decide
    /// whether the activity opens.
    /// </summary>
    void CreateNewActivityCar(List<Lesson> activities)
    {
        GameObject go;
        Home_Unit unit;
        go = Instantiate(listCarUniActivityPrefab[0], ListUnitParent.transform);
        unit = go.GetComponent<Home_Unit>();
        unit.typeOfCar = 2;
        unit.mUnitType = Home_Unit.UNIT_TYPE.ACTIVITY;
        unit.idUnit = activities[0].unit.id;
        unit.unit_Code = activities[0].unit.unitCode;

        Transform parent = unit.GetParent();
        for (int j = 0; j < activities.Count; j++)
        {
            GameObject go1;
            go1 = Instantiate(LessonActivityPrefab, Vector3.zero, Quaternion.identity, parent);
            go1.transform.localScale = new Vector3(1f, 1f, 1f);
            Home_Lesson row = go1.GetComponent<Home_Lesson>();
            unit.AddHomeLessonChild(row);
            row.InitData(activities[j]);
            LoadImageLesson(activities[j].imgLearned, go1);
            indexLoaddingLessonTotal++;
            listActivity.Add(row);
        }
    }

    /// <summary>
    /// Tutor rows reuse the activity row prefab. Tutor units get typeOfCar -1, and
    /// AutoUnlockLessonConfig numbers them -1 as well.
    /// </summary>
    void CreateNewTutorCar(List<Lesson> tutors)
    {
        GameObject go;
        Home_Unit unit;
        go = Instantiate(listCarUniTutorPrefab[0], ListUnitParent.transform);
        unit = go.GetComponent<Home_Unit>();
        unit.typeOfCar = -1;
        unit.mUnitType = Home_Unit.UNIT_TYPE.TUTOR;
        unit.idUnit = tutors[0].unit.id;
        unit.unit_Code = tutors[0].unit.unitCode;

        Transform parent = unit.GetParent();
        for (int j = 0; j < tutors.Count; j++)
        {
            GameObject go1;
            go1 = Instantiate(LessonActivityPrefab, Vector3.zero, Quaternion.identity, parent);
            go1.transform.localScale = new Vector3(1f, 1f, 1f);
            Home_Lesson row = go1.GetComponent<Home_Lesson>();
            unit.AddHomeLessonChild(row);
            row.InitData(tutors[j]);
            LoadImageLesson(tutors[j].imgLearned, go1);
            indexLoaddingLessonTotal++;
            listTutor.Add(row);
        }
    }

    public void CallApiListPart(int idLesson, Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListPart(idLesson, callback));
    }

    /// <summary>
    /// On success, the unit screen hides and the part list is rebuilt in one of two layouts: the
    /// trial layout for L1U01B01 when isShowTrialLessonNewView is set, or the normal layout. In
    /// both, the first part is unlocked, and a report tile numbered parts + 1 is appended for some
    /// lesson types (4 parts show 5); without the tile the last part's connector is hidden. On
    /// failure the screen goes back and shows the network notice.
    /// </summary>
    public void CallbackListPart(bool callack)
    {
        if (callack)
        {
            DataManager.Instance.jalnenixKeyString.lesson_Code = APIRequest.instance.dataPart?.info?.lessonCode;
            ShowOrHideAllButton(false);
            PanelUnit.SetActive(false);
            ShowGuidingMath(false);
            checkLoaddingPart = true;
            // Only the list is cleared here; the old part GameObjects are destroyed by
            // OnClickBackPart before a new lesson is opened.
            listPart.Clear();
            if (objPopupCurrent != null)
            {
                Destroy(objPopupCurrent);
            }
            if (DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView && DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
            {
                panelPartTrial.SetActive(true);
                panelPartTrial.transform.localScale = Vector3.one;
                panelPartTrial.transform.localRotation = Quaternion.identity;
                bool isAgeTypeDefault = Define.IsAgeTypeDefault();
                if (APIRequest.instance.dataPart.parts != null)
                {
                    for (int i = 0; i < APIRequest.instance.dataPart.parts.Count; i++)
                    {
                        // The trial layout builds rows and the report tile only for lesson type 0.
                        if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0)
                        {
                            GameObject go = Instantiate(PartPrefabTrial, panelPartTrialChildList.transform);
                            Home_Part row = go.GetComponent<Home_Part>();
                            row.InitData(APIRequest.instance.dataPart.parts[i], i, bgColorPart[i]);
                            // Trial images come from PanelPartCtrl by age type and position rather
                            // than from the part's URL.
                            LoadImageTrialPart(isAgeTypeDefault, i, go);
                            indexTotalLoaddingPart++;
                            listPart.Add(row);

                            if (i == 0)
                            {
                                row.UnlockNormal();
                                DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;
                            }
                        }
                    }
                    if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0)
                    {
                        mPartReport = Instantiate(TrialPartReportPrefab, panelPartTrialChildList.transform);
                        mPartReport.GetComponent<PartReport>().textNumber.text = (APIRequest.instance.dataPart.parts.Count + 1).ToString();
                        // When the report was clicked before the lesson loaded, the report opens
                        // immediately.
                        if (DataManager.Instance.jalnenixKeyBool.isClickReportFirst)
                        {
                            mPartReport.GetComponent<PartReport>().OnclickPartReport();
                        }
                    }
                    else
                    {
                        mPartReport = null;
                        listPart[listPart.Count - 1].SetConnectIcon(false);
                    }
                    NameTrialLesson.text = APIRequest.instance.dataPart.info.name;
                    if (Define.isVietNamVersion()) DesTrialLesson.text = APIRequest.instance.dataPart.info.description;
                    // Horizontal normalized position 0 scrolls the part list back to its left
                    // start.
                    scrollRectTrialParts.horizontalNormalizedPosition = 0;
                    // UnlockPart waits 0.5 s, so the rows' InitData has set scorePart before the
                    // unlock pass reads it.
                    StartCoroutine(UnlockPart());
                    ShowLoading1(false);
                    if (mIntro)
                    {
                        mIntro.GetComponent<PanelIntro>().CallBackStep1();
                    }
                    // The swap-part check runs only in the trial layout, because the swappable
                    // parts exist only in L1U01B01.
                    CheckConditionSwapPartInL1Panel();
                }
            }
            else
            {
                PanelPart.SetActive(true);
                PanelPart.transform.localScale = Vector3.one;
                PanelPart.transform.localRotation = Quaternion.identity;
                if (APIRequest.instance.dataPart.parts != null)
                {
                    for (int i = 0; i < APIRequest.instance.dataPart.parts.Count; i++)
                    {
                        // Lesson types 0, 1, 2 and 5 load a part image only when it has a URL;
                        // every other type loads it unconditionally and plays a reminder sound on
                        // the first part.
                        if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0 ||
                            DataManager.Instance.jalnenixKeyInt.mTypeLesson == 2 ||
                            DataManager.Instance.jalnenixKeyInt.mTypeLesson == 1 ||
                            DataManager.Instance.jalnenixKeyInt.mTypeLesson == 5)
                        {
                            GameObject go = Instantiate(PartPrefab, ListLessonParent.transform);
                            Home_Part row = go.GetComponent<Home_Part>();
                            row.InitData(APIRequest.instance.dataPart.parts[i], i, bgColorPart[i]);

                            string urlImg = APIRequest.instance.dataPart.parts[i].imgPart;
                            if (!string.IsNullOrEmpty(urlImg))
                            {
                                LoadImagePart(urlImg, go);
                            }
                            indexTotalLoaddingPart++;
                            listPart.Add(row);

                            if (i == 0)
                            {
                                row.UnlockNormal();
                                DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;
                            }
                        }
                        else
                        {
                            GameObject go = Instantiate(PartPrefab, ListLessonParent.transform);
                            Home_Part row = go.GetComponent<Home_Part>();
                            row.InitData(APIRequest.instance.dataPart.parts[i], i, bgColorPart[i]);
                            LoadImagePart(APIRequest.instance.dataPart.parts[i].imgPart, go);
                            indexTotalLoaddingPart++;
                            listPart.Add(row);

                            if (i == 0)
                            {
                                row.UnlockNormal();
                                DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;
                                SoundManager.instance.PlayFxSound(SoundManager.instance.NHO_BM_QUAY_VIDEO);
                            }
                        }
                    }

                    // Only types 0 and 5 get a report tile.
                    if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0 ||
                        DataManager.Instance.jalnenixKeyInt.mTypeLesson == 5)
                    {
                        mPartReport = Instantiate(PartReportPrefab, ListLessonParent.transform);
                        mPartReport.GetComponent<PartReport>().textNumber.text = (APIRequest.instance.dataPart.parts.Count + 1).ToString();
                        if (DataManager.Instance.jalnenixKeyBool.isClickReportFirst)
                        {
                            mPartReport.GetComponent<PartReport>().OnclickPartReport();
                        }
                    }
                    else
                    {
                        mPartReport = null;
                        listPart[listPart.Count - 1].SetConnectIcon(false);
                    }

                    NameLesson.text = APIRequest.instance.dataPart.info.name;
                    if (Define.isVietNamVersion()) DesLesson.text = APIRequest.instance.dataPart.info.description;
                    scrollRectPart.horizontalNormalizedPosition = 0;
                    StartCoroutine(UnlockPart());
                    ShowLoading1(false);
                    if (mIntro)
                    {
                        mIntro.GetComponent<PanelIntro>().CallBackStep1();
                    }
                }
            }
        }
        else
        {
            OnClickBackPart();
            ShowLoading1(false);
            CheckShowPopupPanelThongBao(false);
        }
    }


    /// <summary>
    /// UniTaskVoid is fire-and-forget, so callers cannot await this; the callback runs after the
    /// list-game request finishes.
    /// </summary>
    public async UniTaskVoid CallApiListGame(int idPart, Action<bool> callback)
    {
        bool result = await APIRequest.instance.DoRequestDataListGame(idPart);
        callback(result);
    }

    /// <summary>
    /// When the games list is present, the Game scene loads, and the first L1 part code is
    /// remembered in KEY_LOAD_FIRST_PART for ShowSkipL1Panel. A successful response with a null
    /// games list changes nothing. A failed response hides the loading screen and shows the network
    /// notice.
    /// </summary>
    public void CallbackListGame(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataListGame.games != null)
            {
                if ("L1U01B01P01".Equals(DataManager.Instance.jalnenixKeyString.part_Code))
                {
                    PlayerPrefs.SetString(DataInfo.KEY_LOAD_FIRST_PART, "L1U01B01P01");
                }

                LoadGame();
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
            }
        }
        else
        {
            ShowLoading1(false);
            CheckShowPopupPanelThongBao(false);
        }
    }

    /// <summary>
    /// typeShow 1 (final test) and 2 (tutor) both use the end-of-course report, with the tutor flag
    /// set for type 2, and may record the next-level unlock. Any other lesson gets one report,
    /// skipped if one is already open: VIP users get the standard one, and non-VIP users get the L1
    /// version, the new UI for L2, or the standard one.
    /// </summary>
    void CallbackLessonReport(bool callback)
    {
        if (callback)
        {
            GameObject go;

            int typeShow = ShowTypeReport(DataManager.Instance.jalnenixKeyInt.idLesson);

            if (typeShow == 1 || typeShow == 2)
            {
                go = Instantiate(PanelCuoikyReportPrefab, canvas2.transform);
                if (typeShow == 2)
                {
                    go.GetComponent<PanelCuoiKyReport>().IsTutorReport = true;
                }
                int levelIdCurrent = DataManager.Instance.getLevel();
                int lession = DataManager.Instance.jalnenixKeyInt.idLesson;
                CheckConditionShowNextLevelPanel(levelIdCurrent, lession);
            }
            else
            {
                if (GameObject.Find("PanelLessonReport(Clone)")) return;


                if (Define.isUserVip())
                {
                    go = Instantiate(PanelLessonReportPrefab, canvas2.transform);
                }
                else
                {
                    if (DataManager.Instance.jalnenixConfigL1.isL1)
                    {
                        go = Instantiate(PanelLessonReportPrefabForL1, canvas2.transform);
                    }
                    else if (DataManager.Instance.jalnenixConfigL1.isL2)
                    {
                        go = Instantiate(PanelLessonReportNewUI, canvas2.transform);
                    }
                    else
                    {
                        go = Instantiate(PanelLessonReportPrefab, canvas2.transform);
                    }
                }

            }
        }
        else
        {
            ShowLoading1(false);
            CheckShowPopupPanelThongBao(false);
        }
    }

    void CallBackGetCategoryAutomatic(bool callback)
    {

    }

    public void OnClickButtonSetting()
    {
        OnClickInfoParent(0);
    }

    /// <summary>
    /// Shows the waiting cycle and switches audio at once, then loads the level scene 0.5 s later.
    /// </summary>
    public void OnClickButtonLevel()
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KE_HOACH_HOC_TAP);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_LEVEL);
        }, 0.5f);
    }

    /// <summary>
    /// While isShowWarrningKQHT is set, back shows a warning over the part panel instead of
    /// leaving; free users in the trial L1 view get their own warning. Otherwise a finished final
    /// test whose next level is unlocked reloads the home scene. Any other case tears down the
    /// parts after 0.5 s and runs the unit-screen popups after 0.8 s, once the unit panel is active
    /// again.
    /// </summary>
    public void OnClickBackPart()
    {
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;

        if (isShowWarrningKQHT)
        {
            DataManager.Instance.jalnenixKeyBool.isBackPart = true;
            if (DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView && DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
            {
                if (Define.isUserFree())
                {
                    Instantiate(popupWarrningOnBackL1, panelPartTrial.transform);
                    UsingFirebaseAnalytic.instance.SendTrackingEvent("onscreen_Warning");
                }
                else
                {
                    Instantiate(PanelPopupWarrningKQHTPrefab, panelPartTrial.transform);
                }
                SoundManager.instance.PlayFxSound(SoundManager.instance.REMIND_ON_BACK_L1);
            }
            else
            {
                Instantiate(PanelPopupWarrningKQHTPrefab, PanelPart.transform);
                SoundManager.instance.PlayFxSound(SoundManager.instance.CON_HOAN_THANH_3_BH);
            }
        }
        else
        {
            int typeShow = ShowTypeReport(DataManager.Instance.jalnenixKeyInt.idLesson);
            int levelIdCurrent = DataManager.Instance.getLevel();
            if (typeShow == 1 || typeShow == 2)
            {
                // CanShowNextLv for the level is written by CheckConditionShowNextLevelPanel when
                // the qualifying final lesson is reported.
                if (PlayerPrefs.GetInt("CanShowNextLv" + levelIdCurrent, -1) == 1)
                {
                    DataManager.Instance.ResetDataHome();
                    Define.loadScene(Define.SCENE_HOME);
                    return;
                }
            }

            WaitingCycle.WaitingForResponse(canvas2.transform);
            Debug.LogError("addd 222222");
            // Each return to the unit screen counts as a home load, which CheckShowLineAlert's
            // minimum of 2 loads depends on.
            DataManager.Instance.AddLoadHome(1);
            FlashSale.AddLoadHomeFlashSale(1);
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance.jalnenixKeyBool.isBackPart = true;
                SoundManager.instance.StopfxSource();
                // Destroy is deferred to the end of the frame, so destroying children while
                // iterating the transform does not disturb the loop.
                foreach (Transform transform in ListLessonParent.transform)
                {
                    Destroy(transform.gameObject);
                }

                foreach (Transform transform in panelPartTrialChildList.transform)
                {
                    Destroy(transform.gameObject);
                }
                // Re-enabled so the next lesson report may suggest referral again;
                // CheckShowReferralSuggest clears it after showing.
                Referral.IS_SHOW_REFERRAL_SUGGEST = true;
                PanelPart.SetActive(false);
                panelPartTrial.SetActive(false);
                PanelUnit.SetActive(true);
                DataManager.Instance.ResetDataPart();

                ShowOrHideAllButton(true);
                CheckShowGuidingMath();
                CheckShowBtnPackageLevel2();
                WaitingCycle.HideCycle();
            }, 0.5f);

            TaskUtil.Delay(this, () =>
            {
                CheckShowLineAlert();
                CheckShowPopupJalnenixPro();
                DataManager.Instance.ResetShowPopup();
                CheckShowSuggestLearnMath();
                if (FlashSale.isFlashSale())
                {
                    CheckShowPopupFullFlashSale();
                }
                else
                {
                    CheckShowPopupFull();
                }

            }, 0.8f);
        }
    }

    /// <summary>
    /// The waiting cycle is shown only for a direct button press, while the scene always loads
    /// after 0.5 s; the flag tells the sticker scene which entry was used.
    /// </summary>
    public void OnClickButtonSticker(bool isClickButtonSticker)
    {
        if (isClickButtonSticker)
        {
            WaitingCycle.WaitingForResponse(canvas2.transform);
        }
        DataManager.Instance.jalnenixKeyBool.isClickButtonSticker = isClickButtonSticker;
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_STICKER);
        }, 0.5f);
    }

    /// <summary>
    /// Switches DataManager to math mode and shows the math loading overlay on top before the scene
    /// changes 1 s later. The overlay also makes CheckNewVersion skip its update popup. Setting the
    /// guide flag to YES stops CheckShowGuidingMath from showing the math guide again.
    /// </summary>
    public void OnClickButtonMath()
    {
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = false;
        Define.SetJalnenixMath();
        LoaddingMath.transform.SetAsLastSibling();
        LoaddingMath.SetActive(true);
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.YES);
        UsingFirebaseAnalytic.instance.TrackingOnClickIconMath(Define.isUserVip());
        if (!Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.TrackingOnClickIconMathNotVip();

            if (Define.isUserVip())
            {
                UsingFirebaseAnalytic.instance.SendTrackingEvent("onClick_iconMath");
                UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_Math", "IconMath");
            }
            if (!DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B && DataManager.Instance.isRemoteMathMHBLActive() &&
                DataManager.Instance.isShowMHBLMath())
            {
                UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_KD_Math", "IconMath");
            }

        }
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_KD_Math_Free", "IconMath");
        }

        DataManager.Instance.jalnenixMathConfig.streamToMath = MATH_JALNENIX.STREAM_TO_MATH_SCENE.MIMI_HOME;
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 1);
    }

    async UniTaskVoid CheckUsingCodeB2BMath()
    {
        bool result = await APIRequest.instance.ApiCheckUsingCodeB2B(DataManager.Instance.jalnenixKeyProfile.userId.ToString());
        CallBackCheckB2B(result);
    }

    void CallBackCheckB2B(bool isCallBack)
    {
    }

    /// <summary>
    /// Every path opens the parent-lock panel with indexShowChild. Index 0 also records
    /// idInfoParent, and during a flash sale tags the Setting_CTA4 channel; other indexes leave
    /// idInfoParent as it was.
    /// </summary>
    public void OnClickInfoParent(int indexShowChild)
    {
        if (indexShowChild == 0)
        {
            DataManager.Instance.jalnenixKeyInt.idInfoParent = indexShowChild;
            if (FlashSale.isFlashSale() || NonVipInstall.isNone() || Define.isUserVip())
            {
                GameObject go = Instantiate(PanelParentLock, canvas2.transform);
                go.GetComponent<PanelBoMe>().indexChild = indexShowChild;
                if (FlashSale.isFlashSale())
                {
                    FlashSale.channel = FLASH_SALE_CHANNEL.Setting_CTA4;
                }
                return;
            }
        }
        GameObject go1 = Instantiate(PanelParentLock, canvas2.transform);
        go1.GetComponent<PanelBoMe>().indexChild = indexShowChild;

    }

    /// <summary>
    /// The report request uses the current idLesson, and CallbackLessonReport chooses the panel
    /// when the response arrives.
    /// </summary>
    public void OnClickLessonReport()
    {
        int profileID = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string idLesson = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        StartCoroutine(APIRequest.instance.ApiLessonReport(idLesson, CallbackLessonReport));
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    /// <summary>
    /// Clears the report and part selection state and returns to the unit screen (idPart 0). If a
    /// part was newly unlocked, L1 users who have not rated get the rating panel once
    /// (ShowPanelRate), and everyone else gets the sticker panel. Otherwise the report is destroyed
    /// and background music resumes.
    /// </summary>
    public void OnClickBackLessonReport()
    {
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = false;
        DataManager.Instance.jalnenixKeyInt.idPart = 0;
        if (DataManager.Instance.jalnenixKeyBool.isShowUnlockPart)
        {
            if (DataManager.Instance.jalnenixConfigL1.isL1 && PlayerPrefs.GetInt("ShowPanelRate", 0) == 0 && DataManager.Instance.jalnenixKeyBool.isShowRatingApp)
            {
                Instantiate(PanelRateAppPrefab, canvas2.transform);
                PlayerPrefs.SetInt("ShowPanelRate", 1);
                UsingFirebaseAnalytic.instance.RatingPopupOpen();
            }
            else
            {
                ShowPanelAddSticker();
            }
        }
        else
        {
            SoundManager.instance.PauseIsPlayMusicBackGround(false);
            DestroyLessonReportPanel();
        }
    }

    /// <summary>
    /// Scrolls the unit list to the unit whose id was stored in indexMoveBackPart. An id that is
    /// not found gives -1, which the clamp turns into the first child. Example: sibling index 3
    /// takes 0.1 + 0.3 = 0.4 s and moves the list to the negated anchored x of that child, so the
    /// child ends up at the list's origin.
    /// </summary>
    public void OnClickLessonInLevelDetail()
    {
        RectTransform unitListViewMngr = ListUnitParent.GetComponent<RectTransform>();
        int childIndexPlaying = -1;
        for (int i = 0; i < ListUnitParent.transform.childCount; i++)
        {
            if (DataManager.Instance.jalnenixKeyInt.indexMoveBackPart == ListUnitParent.transform.GetChild(i).GetComponent<Home_Unit>().idUnit)
            {
                childIndexPlaying = ListUnitParent.transform.GetChild(i).GetSiblingIndex();
                break;
            }
        }

        childIndexPlaying = Mathf.Clamp(childIndexPlaying, 0, unitListViewMngr.childCount - 1);
        if (childIndexPlaying >= 0)
        {
            float timeMove = (0.1f + (childIndexPlaying * 0.1f));

            float focusPositionX = -unitListViewMngr.GetChild(childIndexPlaying).GetComponent<RectTransform>().anchoredPosition.x;
            unitListViewMngr.DOAnchorPosX(focusPositionX, timeMove);
        }
        DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = -1;
    }

    /// <summary>
    /// WaitForSeconds(0) still yields until the next frame. Audio then stops, and 0.5 s later the
    /// destination is chosen: the pro scene when the feature is on, the flash-sale purchase flow
    /// after a further 0.5 s, the spin-gift popup after a gift-box click (isClickGiftHome, cleared
    /// here), or MHBLClass.MoveMHBL otherwise.
    /// </summary>
    public IEnumerator delayOnClickInfoParent(int indexShowChild)
    {
        yield return new WaitForSeconds(0);

        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        SoundManager.instance.StopMusic();
        SoundManager.instance.StopfxSource();
        WaitingCycle.WaitingForResponse(canvas2.transform);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = indexShowChild;
        if (indexShowChild == 0)
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }
        TaskUtil.Delay(this, () =>
        {
            if (MHBLJalnenixPro.isON())
            {
                Define.loadScene(Define.SCENE_MHBL_JALNENIX_PRO);
            }
            else
            {
                if (FlashSale.isFlashSale())
                {
                    WaitingCycle.WaitingForResponse(canvas2.transform);
                    TaskUtil.Delay(this, () =>
                    {
                        FlashSale.MoveMHBL();
                    }, 0.5f);
                }
                else
                {
                    if (DataManager.Instance.jalnenixKeyBool.isClickGiftHome)
                    {
                        DataManager.Instance.jalnenixKeyBool.isClickGiftHome = false;
                        if (SpinGift.IS_ON_POPUP_GIFTBOX)
                        {
                            CheckShowSpinGift();
                        }
                    }
                    else
                    {
                        MHBLClass.MoveMHBL();
                    }
                }
            }
        }, 0.5f);
    }

    /// <summary>
    /// During a flash sale the GiftBoxHome4 channel is tagged and the parent gate is shown when
    /// configured, otherwise the purchase flow opens. iOS English builds in review mode go to the
    /// parent gate. Any other case marks the gift-box click, tags the PopupKhuyenMai source and
    /// goes through delayOnClickInfoParent(1), which then shows the spin gift.
    /// </summary>
    public void OnClickButtonKhuyenMai(bool is2Button)
    {
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.GiftBoxHome4;
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                OnClickInfoParent(1);
            }
            else
            {
                FlashSale.MoveMHBL();
            }
        }
        else
        {
            if (Define.isiOS() && Define.isEnglishVersion() && DataManager.Instance.jalnenixKeyBool.isReview)
            {
                OnClickInfoParent(1);
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isClickGiftHome = true;
                NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopupKhuyenMai;
                UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupKhuyenMai);
                DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupKhuyenMai;
                StartCoroutine(delayOnClickInfoParent(1));
            }
        }
    }

    public void OnClickButtonMGM()
    {
        UsingFirebaseAnalytic.instance.TrackingMGMOpenFromHome();
        WaitingCycle.WaitingForResponse(canvas2.transform);
        DataManager.Instance.jalnenixState.stateMGMBanner = STATE_MGM_BANNER.HOME;
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_MGM);
        }, 0.5f);
    }


    public void OnClickButtonKhuyenMaiFromUserFree()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupLimit);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupLimit;
        StartCoroutine(delayOnClickInfoParent(1));
    }

    public void OnClickUnlockVIPUser()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.LiveClass);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.LiveClass;
        StartCoroutine(delayOnClickInfoParent(1));
    }

    public void OnClickListInfoLiveClass(int type)
    {
        DataManager.Instance.jalnenixKeyInt.idTypeLiveClass = type;
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_LIVE_CLASS);
        }, 0.5f);
    }

    public void OnClickBtnCategory()
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        ShowLoading1(false);
        UsingFirebaseAnalytic.instance.JalnenixCategoryListDefault();
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = false;
        CategoryTabRecentPlay.categoryType = -1;
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_CATEGORIES);
        }, 0.5f);
    }

    /// <summary>
    /// Uses the first user in userInfo.users, so userInfo must already be loaded.
    /// </summary>
    public void GetCategoryAutomatic()
    {
        StartCoroutine(APIRequest.instance.ApiGetListMainCategory_V2(DataManager.Instance.getIdLevel(),
          APIRequest.instance.userInfo.users[0].id.ToString(), CallBackGetCategoryAutomatic));
    }

    /// <summary>
    /// Showing activates each placeholder; null entries are skipped in both modes.
    /// </summary>
    void ShowCarLoadingFake(bool _isShow)
    {
        // Hiding destroys every placeholder and then clears the list.
        for (int i = 0; i < listCarLoadingFake.Count; i++)
        {
            if (listCarLoadingFake[i] != null)
            {
                if (_isShow == true)
                {
                    listCarLoadingFake[i].SetActive(true);
                }
                else
                {
                    Destroy(listCarLoadingFake[i]);
                }
            }
        }
        if (!_isShow)
        {
            listCarLoadingFake.Clear();
        }
    }

    /// <summary>
    /// idPart 0 means the home screen opened on the unit list, so the pro and line-alert popups are
    /// checked. A return from a live class clears the part and source flags and stays on the unit
    /// list. A return from the game scene, or a report clicked first, reopens the lesson after a
    /// delay.
    /// </summary>
    void OpenPartOfLession()
    {
        if (DataManager.Instance.jalnenixKeyInt.idPart == 0)
        {
            CheckShowPopupJalnenixPro();
            CheckShowLineAlert();
        }
        else
        {
            if (DataManager.Instance.jalnenixKeyBool.isFromLiveClass)
            {
                DataManager.Instance.jalnenixKeyInt.idPart = 0;
                DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;
                DataManager.Instance.jalnenixKeyBool.isFromLiveClass = false;
                return;
            }

            if (DataManager.Instance.jalnenixKeyBool.isFromSceneGame || DataManager.Instance.jalnenixKeyBool.isClickReportFirst)
            {
                ShowGuidingMath(false);
                StartCoroutine(DelayOpenPartOfLession());
            }
        }
    }

    /// <summary>
    /// Takes back this load's count and blocks the full popup, because the user is sent back into a
    /// lesson. The 1 s wait lets UnlockLesson (started 0.2 s after the callback) fill
    /// lessonsCurrentUnlock. Example: with canAutoNextPart set and an unlocked lesson 57 first,
    /// idLesson becomes 57. The id is then looked up in normal lessons, then activities, then
    /// tutors, and the first match opens.
    /// </summary>
    IEnumerator DelayOpenPartOfLession()
    {
        DataManager.Instance.AddLoadHome(-1);
        FlashSale.AddLoadHomeFlashSale(-1);
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull = true;
        yield return new WaitForSeconds(1);
        if (canAutoNextPart)
        {
            if (lessonsCurrentUnlock.Count > 0)
            {
                DataManager.Instance.jalnenixKeyInt.idLesson = lessonsCurrentUnlock[0].idLesson;
            }
        }
        var p = listLesson.FirstOrDefault(x => x.idLesson == DataManager.Instance.jalnenixKeyInt.idLesson);
        if (p != null)
        {
            p.OpenLessonFlow();
        }
        else
        {
            var p2 = listActivity.FirstOrDefault(x => x.idLesson == DataManager.Instance.jalnenixKeyInt.idLesson);
            if (p2 != null)
            {
                p2.OpenLessonFlow(false);
            }
            else
            {
                var p3 = listTutor.FirstOrDefault(x => x.idLesson == DataManager.Instance.jalnenixKeyInt.idLesson);
                if (p3 != null)
                {
                    p3.OpenLessonFlow(false);

                }
            }
        }
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;
    }

    /// <summary>
    /// After 0.5 s, if CheckLimitStudyPerWeek asked for the parent gate and marked it done, and the
    /// live free-user popup is not showing: non-VIP users with no install type either open the
    /// unlocked lesson (when registered) or go to parent info 10, and flash-sale users go to parent
    /// info 10. Otherwise the list scrolls to the focus unit and the benefit popup is checked.
    /// </summary>
    public IEnumerator LoaddingLesson()
    {
        yield return new WaitForSeconds(0.5f);
        if (!DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive && DataManager.Instance.jalnenixKeyBool.checkParentGate && DataManager.Instance.jalnenixKeyBool.checkParentGateDone)
        {
            if (NonVipInstall.isNone() && !Define.isUserVip())
            {
                if (NonVipInstall.IsRegisteredMHBL())
                {
                    if (lessonCurrentUnlock)
                    {
                        lessonCurrentUnlock.OnClickLesson();
                    }
                }
                else
                {
                    OnClickInfoParent(10);
                }

                yield break;
            }
            if (FlashSale.isFlashSale())
            {
                OnClickInfoParent(10);
                yield break;
            }
        }
        OnClickLessonInLevelDetail();
        CheckShowBenefit();
    }

    public IEnumerator LoaddingPart()
    {
        yield return new WaitForSeconds(1f);
        ShowLoading1(false);

    }

    /// <summary>
    /// Images come from PanelPartCtrl, and the part counter is incremented at once so Update's
    /// comparison stays in step.
    /// </summary>
    void LoadImageTrialPart(bool isDefault, int index, GameObject pItemNotify)
    {
        panelPartTrial.GetComponent<PanelPartCtrl>().SetImagePart(isDefault, index, pItemNotify);
        indexLoadingPart++;
    }

    /// <summary>
    /// Loads a bundled sprite named after the URL's file name. Example: a URL ending in abc.png
    /// loads image_part/abc. When that sprite is missing, study-1 or study-2 is used, because the
    /// integer Random.Range excludes its upper bound.
    /// </summary>
    void LoadImagePart(string urlImg, GameObject pItemNotify)
    {
        string imgName = GetStringName(urlImg);
        string localpath = "image_part/" + imgName;
        Sprite img = Resources.Load<Sprite>(localpath);
        if (img == null)
        {
            int random = RandomNum(1, 3);
            localpath = "image_part/study-" + random;
            img = Resources.Load<Sprite>(localpath);
        }
        pItemNotify.GetComponent<Home_Part>().imgPart.sprite = img;
        indexLoadingPart++;
    }

    /// <summary>
    /// Same file-name lookup in image_lesson. The fallback picks between the base placeholder
    /// (random 1) and the -2 variant (random 2).
    /// </summary>
    void LoadImageLesson(string urlImg, GameObject pItemNotify)
    {
        string imgName = GetStringName(urlImg);
        string localpath = "image_lesson/" + imgName;
        Sprite img = Resources.Load<Sprite>(localpath);
        if (img == null)
        {
            int random = RandomNum(1, 3);
            if (random == 1)
                localpath = "image_lesson/tiet-hoc-nghe-noi";
            else
                localpath = "image_lesson/tiet-hoc-nghe-noi-" + random;
            img = Resources.Load<Sprite>(localpath);
        }
        pItemNotify.GetComponent<Home_Lesson>().imgLesson.sprite = img;
        indexLoaddingLesson++;
    }

    /// <summary>
    /// Caches remote images under persistentDataPath with the same path as on the server. A
    /// relative URL is used as the file path and gets the current domain prepended for download. An
    /// absolute URL has its query and domain stripped to build the file path; for example, domain +
    /// /img/a.png?v=2 is cached at /img/a.png. A cached file is loaded straight into the target
    /// Image.
    /// </summary>
    public void LoadImage(string urlImg, GameObject pItemNotify)
    {
        string filename = Application.persistentDataPath + urlImg;
        if (!urlImg.Contains("https://"))
        {
            if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
            {
                urlImg = LocalPathUtils.domainSollabex + urlImg;
            }
            else
            {
                urlImg = LocalPathUtils.domain + urlImg;
            }
        }
        else
        {
            try
            {
                string[] parts = urlImg.Split('?');
                if (parts.Length != 0)
                {
                    // Native Android/iOS builds strip and prepend the Sollabex domain; other
                    // builds use the default domain, which ChangeDomainThai may have replaced.
                    string domainCurrent = LocalPathUtils.domain;
                    if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
                    {
                        domainCurrent = LocalPathUtils.domainSollabex;
                    }
                    string styleBannerPrimary = parts[0];
                    styleBannerPrimary = styleBannerPrimary.Replace(domainCurrent, "");
                    filename = Application.persistentDataPath + styleBannerPrimary;
                }
            }
            catch (Exception)
            {
            }

        }

        if (!File.Exists(filename))
        {
            downloadImage(urlImg, filename, pItemNotify);
        }
        else
        {
            if (pItemNotify != null)
            {
                byte[] imgByte = File.ReadAllBytes(filename);
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(imgByte);
                // Sprites made from cached files use a bottom-left pivot and 1 pixel per unit,
                // while freshly downloaded ones use a centred pivot.
                Sprite sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero, 1.0f);
                pItemNotify.GetComponent<Image>().sprite = sprite;
            }
        }
    }

    /// <summary>
    /// Uses the legacy WWW class and hands it to a coroutine that waits for it to complete.
    /// </summary>
    public void downloadImage(string url, string pathToSaveImage, GameObject pItemNotify)
    {
        WWW www = new WWW(url);
        StartCoroutine(_downloadImage(www, pathToSaveImage, pItemNotify));
    }

    /// <summary>
    /// The Image is hidden as soon as the request completes. It is shown again only after a
    /// successful save and reload from disk; on an error it is only logged and the Image stays
    /// hidden.
    /// </summary>
    private IEnumerator _downloadImage(WWW www, string savePath, GameObject pItemNotify)
    {
        yield return www;
        if (pItemNotify != null)
        {
            pItemNotify.GetComponent<Image>().enabled = false;
        }

        if (string.IsNullOrEmpty(www.error))
        {
            saveImage(savePath, www.bytes);
            if (pItemNotify != null)
            {
                byte[] imgByte = loadImage(savePath);
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(imgByte);

                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);
                pItemNotify.GetComponent<Image>().sprite = sprite;
                pItemNotify.GetComponent<Image>().enabled = true;
            }
        }
        else
        {
            Debug.Log("Error: " + www.error);
        }
    }

    //SAVE IMAGE DOWNLOAD TO LOCALPATH
    private void saveImage(string path, byte[] imageBytes)
    {
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        try
        {
            File.WriteAllBytes(path, imageBytes);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Save Data to: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }
    }

    //LOAD IMAGE WHEN PLAY OFFLINE
    private byte[] loadImage(string path)
    {
        byte[] dataByte = null;
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Debug.LogWarning("Directory does not exist");
            return null;
        }
        if (!File.Exists(path))
        {
            Debug.Log("File does not exist");
            return null;
        }

        try
        {
            dataByte = File.ReadAllBytes(path);
            Debug.Log("Loaded Data from: " + path.Replace("/", "\\"));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Load Data from: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }
        return dataByte;
    }

    /// <summary>
    /// Decides whether the parent gate guards a lesson. indexLesson 0 and the first normal lesson
    /// never need it. For later lessons, the lesson just before it (indexLesson - 1 in listLesson)
    /// must be finished; if it is not, the gate is set, except on Thai builds or when the gate is
    /// closed, ignored or the limit key says YES. A finished current lesson or a VIP user clears
    /// the gate again. The lesson type is then set from whichever list holds the row.
    /// </summary>
    public void CheckParentGate(Home_Lesson home_Lesson)
    {
        if (home_Lesson.indexLesson == 0)
        {
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
            DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
        }
        else
        {
            DataManager.Instance.jalnenixKeyString.keyShowReportCar = DataInfo.SHOW_REPORT_CAR + home_Lesson.idLesson;
            if (home_Lesson.Equals(listLesson[0]))
            {
                DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
            }
            else
            {
                // Example: a row with indexLesson 5 reads listLesson[4], the lesson displayed just
                // before it.
                var lesson = listLesson[home_Lesson.indexLesson - 1];
                DataManager.Instance.jalnenixKeyString.keyShowLimitLession = DataInfo.KEY_SHOW_LIMIT_LESSION + home_Lesson.idLesson;

                DataManager.Instance.jalnenixKeyString.keyGetSticker = DataInfo.KEY_GET_STICKER_LESSION + home_Lesson.idLesson;
                string keyShowLimit = PlayerPrefs.GetString(DataManager.Instance.jalnenixKeyString.keyShowLimitLession, "");
                if (lesson.GetLessonStatusValue() != 3)
                {
                    if (Define.isThailanVersion())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                    else
                    {
                        if (!DataManager.Instance.jalnenixKeyBool.checkParentGateClose)
                        {
                            if (string.IsNullOrEmpty(keyShowLimit) || keyShowLimit.Equals(DataInfo.NO))
                            {
                                if (!DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate)
                                {
                                    DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                                }
                                else
                                {
                                    DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                                }
                            }
                        }

                    }
                    // Cleared here and set to true by CheckLimitStudyPerWeek, and LoaddingLesson
                    // needs it true before acting on the gate.
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;

                    if (home_Lesson.GetLessonStatusValue() == 3)
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                    if (Define.isUserVip())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                }
            }
        }
        // A finished lesson never shows the unlock-part flow or the gate.
        if (home_Lesson.GetLessonStatusValue() == 3)
        {
            DataManager.Instance.jalnenixKeyBool.isShowUnlockPart = false;
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
        }
        CheckUnitFreeTrial(home_Lesson);

        if (listLesson.Contains(home_Lesson))
        {
            DataManager.Instance.setTypeLession(ENGLISH_JALNENIX.TYPE_LESSION.CAR);
        }
        if (listActivity.Contains(home_Lesson))
        {
            DataManager.Instance.setTypeLession(ENGLISH_JALNENIX.TYPE_LESSION.ACTIVITIES);
        }
        if (listTutor.Contains(home_Lesson))
        {
            DataManager.Instance.setTypeLession(ENGLISH_JALNENIX.TYPE_LESSION.TUTOR);
        }
    }

    /// <summary>
    /// Trial flags apply only on level 1: L1 and L2 match fixed lesson codes, L3 matches lesson id
    /// 91 only on the old class version, and the free-trial flags match unit L1U01. Any other level
    /// clears all of them.
    /// </summary>
    public void CheckUnitFreeTrial(Home_Lesson home_Lesson)
    {
        if (DataManager.Instance.getLevel() == 1)
        {
            DataManager.Instance.jalnenixConfigL1.isL1 = home_Lesson.lesson_code.Equals("L1U01B01");
            DataManager.Instance.jalnenixConfigL1.isL2 = home_Lesson.lesson_code.Equals("L1U01B02");
            if (APIRequest.instance.profileUser.is_new_class_version_over_2025)
            {
                DataManager.Instance.jalnenixConfigL1.isL3 = false;
            }
            else
            {
                DataManager.Instance.jalnenixConfigL1.isL3 = home_Lesson.idLesson == 91;
            }
            DataManager.Instance.jalnenixConfigL1.isFreeTrialUnit = home_Lesson.unitParent.unit_Code.Equals("L1U01");
            DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial = home_Lesson.unitParent.unit_Code.Equals("L1U01");
        }
        else
        {
            DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial = false;
            DataManager.Instance.jalnenixConfigL1.isL1 = false;
            DataManager.Instance.jalnenixConfigL1.isL2 = false;
            DataManager.Instance.jalnenixConfigL1.isL3 = false;
            DataManager.Instance.jalnenixConfigL1.isFreeTrialUnit = false;
        }
    }

    /// <summary>
    /// Deletes every file directly inside url and every subfolder except the one named after the
    /// lesson id. Example: idLession 120 keeps the subfolder 120. A missing folder or a failed
    /// delete throws and is silently caught.
    /// </summary>
    void deleteSubFolerWithout(string url, int idLession)
    {
        try
        {
            DirectoryInfo dir_Info = new DirectoryInfo(url);
            if (dir_Info != null)
            {
                FileInfo[] file_Info = dir_Info.GetFiles();
                if (file_Info != null && file_Info.Length > 0)
                {
                    foreach (FileInfo t in file_Info)
                    {
                        t.Delete();
                    }
                }

                DirectoryInfo[] Subdirectory = dir_Info.GetDirectories();
                if (Subdirectory != null && Subdirectory.Length > 0)
                {
                    foreach (DirectoryInfo t in Subdirectory)
                    {
                        if (!t.Name.Equals(idLession + ""))
                        {
                            t.Delete(true);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Clears downloaded audio, video and game data for every lesson except idLession, drops that
    /// lesson's entry from the local download record, and empties the in-memory game data pools and
    /// API cache.
    /// </summary>
    public void ClearAllDataGamesWithout(int idLession)
    {
        LessonAndPartIdentity.partIdentity.Clear();
        //xoa AudioClip
        string url1 = Application.persistentDataPath + "/AudioClip";
        deleteSubFolerWithout(url1, idLession);

        //xoa VideoGame
        string url2 = Application.persistentDataPath + "/VideoGame";
        deleteSubFolerWithout(url2, idLession);

        //xoa GameData
        string url3 = Application.persistentDataPath + "/GameData";
        deleteSubFolerWithout(url3, idLession);

        DataManager.Instance.jalnenixPlayerFrebs.localDownloadPart.removeLessonInfo(idLession + "");

        if (GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }
        DataGameMapper.RemoveAllInstances();
        APIRequest.instance.dicData.Clear();
    }

    /// <summary>
    /// Unlike ClearAllDataGamesWithout, this keeps no lesson folder and leaves the partIdentity
    /// list and the local download record untouched.
    /// </summary>
    public void ClearAllDataGame()
    {
        string url1 = string.Format("{0}/{1}", Application.persistentDataPath, "AudioClip");
        DeleteFoldersAndFiles(url1);
        string url2 = string.Format("{0}/{1}", Application.persistentDataPath, "VideoGame");
        DeleteFoldersAndFiles(url2);
        string url3 = string.Format("{0}/{1}", Application.persistentDataPath, "GameData");
        DeleteFoldersAndFiles(url3);

        if (GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }
        DataGameMapper.RemoveAllInstances();
        APIRequest.instance.dicData.Clear();
    }

    private void DeleteFoldersAndFiles(string localPath)
    {
        try
        {
            DirectoryInfo downloadedMessageInfo = new DirectoryInfo(localPath);

            foreach (FileInfo file in downloadedMessageInfo.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo subDirectory in downloadedMessageInfo.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Removes the first active object tagged LessonReport.
    /// </summary>
    public void DestroyLessonReportPanel()
    {
        Destroy(GameObject.FindGameObjectWithTag("LessonReport"));
    }

    /// <summary>
    /// Writing YES under keyGetSticker means AutoNextPart1's report step later sets
    /// isShowUnlockPart false for this lesson.
    /// </summary>
    public void ShowPanelAddSticker()
    {
        DestroyLessonReportPanel();

        Instantiate(PanelAddStickerPrefab, canvas2.transform);
        PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyGetSticker, DataInfo.YES);
    }

    public void AutoNextPartReport(float score)
    {
        StartCoroutine(AutoNextPartReport1(score));
    }

    /// <summary>
    /// The warning flag is cleared so back no longer warns once every part is done. After 0.5 s the
    /// report tile unlocks with the average score, and isShowUnlockPart becomes true only when the
    /// level is not complete and this lesson's sticker was never given. The tile pulses, and after
    /// 1.5 s the report opens automatically unless the user has tapped a part or the report
    /// meanwhile.
    /// </summary>
    IEnumerator AutoNextPartReport1(float score)
    {
        isShowWarrningKQHT = false;
        yield return new WaitForSeconds(0.5f);
        UnlockPartReport(score);
        if (DataManager.Instance.jalnenixKeyBool.isLevelComplete)
        {
            DataManager.Instance.jalnenixKeyBool.isShowUnlockPart = false;
        }
        else
        {
            string keyShowUnlockPart = PlayerPrefs.GetString(DataManager.Instance.jalnenixKeyString.keyGetSticker, DataInfo.NO);
            DataManager.Instance.jalnenixKeyBool.isShowUnlockPart = keyShowUnlockPart.Equals(DataInfo.NO);
        }

        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;

        if (DataManager.Instance.jalnenixConfigL1.isL1 && !Define.isUserVip())
        {
            UsingFirebaseAnalytic.instance.CompletedL1Unit();
        }
        mPartReport.transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(1.5f);
        if (!DataManager.Instance.jalnenixKeyBool.isClickPartReport && !DataManager.Instance.jalnenixKeyBool.isClickPart)
        {
            if (mPartReport != null)
            {
                mPartReport.GetComponent<PartReport>().OnclickPartReport();
            }
        }
    }

    public void AutoNextPart(int index)
    {
        StartCoroutine(AutoNextPart1(index));
    }

    /// <summary>
    /// All part buttons are disabled so a tap cannot start a second part during the sequence, and
    /// the previous part's pulse is stopped. After 0.5 s the part unlocks and isPartFinal is set
    /// when it is the last one. After 2 s it auto-plays only if the user did not go back or open
    /// the report and a new part start was requested. The buttons are re-enabled, null-checked
    /// because going back may have destroyed the rows.
    /// </summary>
    IEnumerator AutoNextPart1(int index)
    {
        for (int i = 0; i < listPart.Count; i++)
        {
            listPart[i].btnPart.enabled = false;
        }
        if (index >= 1)
        {
            DOTween.Kill(listPart[index - 1].transform.GetChild(1));
        }

        yield return new WaitForSeconds(0.5f);
        DataManager.Instance.jalnenixKeyBool.isPartFinal = index == listPart.Count - 1;
        listPart[index].UnlockNormal();
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        yield return new WaitForSeconds(2);
        if (!DataManager.Instance.jalnenixKeyBool.isBackPart && !DataManager.Instance.jalnenixKeyBool.isClickPartReport
            && DataManager.Instance.jalnenixKeyBool.isStartPartNew)
        {
            listPart[index].AutoNextPart();
        }
        for (int i = 0; i < listPart.Count; i++)
        {
            if (listPart[i] != null)
            {
                listPart[i].btnPart.enabled = true;
            }
        }
    }

    /// <summary>
    /// Immediate variant of AutoNextPart1 without the waits, animation stop or button locking;
    /// index must be a valid listPart position.
    /// </summary>
    public void GoToNextPart(int index)
    {
        DataManager.Instance.jalnenixKeyBool.isPartFinal = index == listPart.Count - 1;
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        if (!DataManager.Instance.jalnenixKeyBool.isBackPart && !DataManager.Instance.jalnenixKeyBool.isClickPartReport && DataManager.Instance.jalnenixKeyBool.isStartPartNew)
        {
            listPart[index].AutoNextPart();
        }
    }

    /// <summary>
    /// After 0.2 s, each normal lesson found in the level's lessonFinished list becomes status 3.
    /// Its score is the higher of the server point and the local score saved by
    /// SetLocalLessonsScore; server 0.6 and local 0.8 give 0.8. Next, each unfinished lesson that
    /// follows a finished one is unlocked, the trial-unit completion is checked, the first lesson
    /// is unlocked or locked by level, and the limit and sticker popups are checked.
    /// </summary>
    IEnumerator UnlockLesson()
    {
        yield return new WaitForSeconds(0.2f);
        if (APIRequest.instance.profileUser != null)
        {
            if (APIRequest.instance.profileUser.data != null)
            {
                string currentIDLevel = DataManager.Instance.getIdLevel().ToString();
                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(currentIDLevel))
                {
                    if (APIRequest.instance.profileUser.data.levelInfos[currentIDLevel].lessonFinished.Count > 0)
                    {
                        List<string> listLessonFinished = APIRequest.instance.profileUser.data.levelInfos[currentIDLevel].lessonFinished;
                        Dictionary<string, float> dicPoint = APIRequest.instance.profileUser.data.levelInfos[currentIDLevel].lessonPoints;
                        for (int i = 0; i < listLesson.Count; i++)
                        {
                            var row = listLesson[i];
                            string idLesson = row.idLesson + "";
                            string lesson_Code = row.lesson_code;
                            float scoreLesson = 0;
                            float scoreLocalLesson = 0;
                            if (listLessonFinished.Contains(idLesson))
                            {
                                row.SetLessonStatus(3);
                            }

                            if (dicPoint.ContainsKey(idLesson))
                            {
                                scoreLesson = dicPoint[idLesson];
                            }


                            if (DataManager.Instance.jalnenixDictionary.dicTotalLesson.ContainsKey(lesson_Code))
                            {
                                scoreLocalLesson = DataManager.Instance.jalnenixDictionary.dicTotalLesson[lesson_Code];
                                if (scoreLocalLesson > scoreLesson)
                                {
                                    scoreLesson = scoreLocalLesson;
                                }
                            }
                            row.ChangeUIByStatus();
                            row.scoreLesson = scoreLesson;
                            row.FillStar();
                        }
                    }
                }
            }
        }
        // Only level 1 records whether the first car's first lesson is finished.
        if (DataManager.Instance.getLevel() == 1)
        {
            DataManager.Instance.jalnenixKeyBool.isLession1Car1Complete =
                listLesson[0].GetLessonStatusValue() == 3;
        }
        ShowNextLevelPanel();
        bool dataInit = false;
        // Stops one short of the end so i + 1 is valid. Example: statuses 3,3,0,3,0 unlock
        // positions 2 and 4, and only position 2 gets focus.
        for (int i = 0; i < listLesson.Count - 1; i++)
        {
            if (listLesson[i].GetLessonStatusValue() == 3)
            {
                if (listLesson[i + 1].GetLessonStatusValue() != 3)
                {
                    lessonsCurrentUnlock.Add(listLesson[i + 1]);
                    listLesson[i + 1].SetLessonStatus(1);
                    listLesson[i + 1].ChangeUIByStatus();
                    if (!dataInit)
                    {
                        dataInit = true;
                        listLesson[i + 1].SetFocusUI();
                    }
                }
            }
        }
        // When every lesson of the first unit is finished on level 1, CompleteUnitTrial is saved
        // and numCountLearnedUnit holds that unit's lesson count; otherwise it stays -1 and the
        // free-user popup below is skipped.
        int numCountLearnedUnit = -1;
        if (DataManager.Instance.getLevel() == 1 && listUnit.Count > 0 && listUnit[0].homeLessonsChild != null && listUnit[0].homeLessonsChild.Count > 0)
        {
            var numCompleteLessonsUnit = listUnit[0].homeLessonsChild.Count(x => x.GetLessonStatusValue() == 3);
            if (listUnit[0].homeLessonsChild.Count == numCompleteLessonsUnit)
            {
                PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                numCountLearnedUnit = listUnit[0].homeLessonsChild.Count;
            }
        }
        for (int i = 0; i < listLesson.Count; i++)
        {
            if (listLesson[i].GetLessonStatusValue() == 3)
            {
                if (numCountLearnedUnit > 0)
                {
                    // Only finished lessons at or beyond the trial unit's last position trigger
                    // the free-user popup. checkEnablePanelPopUpUserFree limits it to one trigger
                    // per flag reset.
                    if (i >= numCountLearnedUnit - 1)
                    {
                        if (DataManager.Instance.getLevel() == 1 && !Define.isUserVip())
                        {
                            if (!DataManager.Instance.jalnenixKeyBool.checkEnablePanelPopUpUserFree)
                            {
                                DataManager.Instance.jalnenixRemoteConfig.stateUserFree = STATE_USER_FREE.COMPLETE_TRIAL;
                                DataManager.Instance.jalnenixKeyBool.checkEnablePanelPopUpUserFree = true;
                                if (!DataManager.Instance.jalnenixKeyBool.isNotShowPopupUserFree)
                                {
                                    TaskUtil.Delay(this, () =>
                                    {
                                        FlashSale.isFlashSale();
                                        ShowPopUpUserFree();
                                    }, 1f);
                                }
                            }
                        }
                    }
                }
                if (i < listLesson.Count - 1)
                {
                    Home_Lesson nextHomeLesson = listLesson[i + 1];
                    // mIsEnterLastLession asks to open the next unfinished lesson after a finished
                    // one. It is cleared and saved before opening, so only the first match acts on
                    // it.
                    if (nextHomeLesson.GetLessonStatusValue() != 3 && LocalStickerProfile.Instance.mIsEnterLastLession &&
                        !DataManager.Instance.jalnenixKeyBool.checkParentGate)
                    {
                        LocalStickerProfile.Instance.mIsEnterLastLession = false;
                        LocalStickerProfile.Instance.SaveProfile();
                        nextHomeLesson.OpenLessonFlow(false);
                    }
                }

            }
        }

        int currentLevel = Define.getLevelByLevelId(DataManager.Instance.getIdLevel());
        // The first lesson unlocks when the user's starting level is at or above this level, or
        // when the saved unlockLevel reaches it; otherwise it stays locked with status 0.
        var un = APIRequest.instance.userInfo.users[0].starting_level >= currentLevel;
        var firstLesson = listLesson[0];

        if (un || PlayerPrefs.GetInt("unlockLevel", 1) >= DataManager.Instance.getLevel())
        {
            if (firstLesson.GetLessonStatusValue() != 3)
            {
                firstLesson.SetLessonStatus(1);
                firstLesson.ChangeUIByStatus();
                firstLesson.SetFocusUI();
                lessonsCurrentUnlock.Add(firstLesson);
                if (LocalStickerProfile.Instance.mIsEnterLastLession && !DataManager.Instance.jalnenixKeyBool.checkParentGate)
                {
                    LocalStickerProfile.Instance.mIsEnterLastLession = false;
                    LocalStickerProfile.Instance.SaveProfile();
                    firstLesson.OpenLessonFlow(false);
                }
            }
        }
        else
        {
            firstLesson.SetLessonStatus(0);
            firstLesson.ChangeUIByStatus();
        }
        CheckShowPopupLimitL2L3();

        if (StickerManager.Instance.mIsUnlockStickerFromBabiCall)
        {
            StickerManager.Instance.mIsUnlockStickerFromBabiCall = false;
            if (!DataManager.Instance.jalnenixKeyBool.checkParentGate)
            {
                ShowPanelAddSticker();
                PanelUnit.SetActive(false);
                ShowOrHideAllButton(false);
            }
        }
    }

    /// <summary>
    /// An activity or tutor row opens once the last lesson of the normal unit with the same id has
    /// a status other than 0, that is, once it is reachable. Rows that already have a server score
    /// move on to status 2 with stars. Example: a unit whose last lesson is status 1 and an
    /// activity scored 0.9 gives status 2 and 0.9.
    /// </summary>
    public void UnlockActivity()
    {
        Dictionary<string, float> dicPoint = new Dictionary<string, float>();
        if (APIRequest.instance.profileUser != null)
        {
            if (APIRequest.instance.profileUser.data != null)
            {
                string currentIDLevel = DataManager.Instance.getIdLevel().ToString();
                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(currentIDLevel))
                {
                    if (APIRequest.instance.profileUser.data.levelInfos[currentIDLevel].lessonPoints.Count > 0)
                    {
                        dicPoint = APIRequest.instance.profileUser.data.levelInfos[currentIDLevel].lessonPoints;
                    }
                }
            }
        }

        if (listActivity.Count > 0)
        {
            for (int i = 0; i < listActivity.Count; i++)
            {
                Home_Unit unit = null;
                unit = listUnit.Where(a => a.idUnit == listActivity[i].idUnit).SingleOrDefault();
                if (unit != null)
                {
                    if (unit.homeLessonsChild != null && unit.homeLessonsChild.Count > 0)
                    {
                        var rowFinal = unit.homeLessonsChild.Last();
                        if (rowFinal.GetLessonStatusValue() != 0)
                        {
                            listActivity[i].SetLessonStatus(1);
                            listActivity[i].ChangeUIByStatus();
                            string idLesson = listActivity[i].idLesson + "";
                            if (dicPoint.ContainsKey(idLesson))
                            {
                                listActivity[i].scoreLesson = dicPoint[idLesson];
                                listActivity[i].SetLessonStatus(2);
                                listActivity[i].FillStar();
                            }
                        }
                    }
                }
            }
        }

        if (listTutor.Count > 0)
        {
            for (int i = 0; i < listTutor.Count; i++)
            {
                Home_Unit unit = null;
                unit = listUnit.Where(a => a.idUnit == listTutor[i].idUnit).SingleOrDefault();
                if (unit != null)
                {
                    if (unit.homeLessonsChild != null && unit.homeLessonsChild.Count > 0)
                    {
                        var rowFinal = unit.homeLessonsChild.Last();
                        if (rowFinal.GetLessonStatusValue() != 0)
                        {
                            listTutor[i].SetLessonStatus(1);
                            listTutor[i].ChangeUIByStatus();
                            string idLesson = listTutor[i].idLesson + "";
                            if (dicPoint.ContainsKey(idLesson))
                            {
                                listTutor[i].scoreLesson = dicPoint[idLesson];
                                listTutor[i].SetLessonStatus(2);
                                listTutor[i].FillStar();
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// After 0.5 s, scored parts are summed. The first unscored part pulses, is unlocked, gets the
    /// hand guide if it has no score, and auto-plays when the previous part was just finished or
    /// canAutoNextPart is set. When the part just played is the last one, the lesson score, weekly
    /// dates and report follow. Example: scores 1, 0.5, 0, 0 with indexPart 1 give part 2 and
    /// AutoNextPart(2).
    /// </summary>
    public IEnumerator UnlockPart()
    {
        yield return new WaitForSeconds(0.5f);
        float sumScorePart = 0;
        bool isFirstUnlock = false;
        if (listPart.Count > 0)
        {
            int listPartSize = listPart.Count;
            for (int i = 0; i < listPartSize; i++)
            {
                if (listPart[i].scorePart > 0)
                {
                    sumScorePart += listPart[i].scorePart;
                    // The report unlocks only when the last part is scored, using the average over
                    // all parts; scores 1, 1, 0.5, 0.5 give 3 / 4 = 0.75.
                    if (i == listPartSize - 1)
                    {
                        DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = false;
                        if (mPartReport != null)
                        {
                            UnlockPartReport(sumScorePart / listPartSize);
                        }
                    }

                    // indexPart is the part the user just finished, so the per-day count and
                    // lesson completion run only for that part.
                    if (DataManager.Instance.jalnenixKeyInt.indexPart == i)
                    {
                        CheckLimitPartPerDay();
                        if (i == listPartSize - 1)
                        {
                            SetLocalLessonsScore(sumScorePart, listPartSize);
                            CheckLimitStudyPerWeek();
                            DOTween.Kill(listPart[i].transform.GetChild(1));
                            string keyShowUnlockPart = PlayerPrefs.GetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.NO);
                            if (mPartReport != null)
                            {
                                if (keyShowUnlockPart.Equals(DataInfo.NO))
                                {
                                    PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.YES);
                                }
                                AutoNextPartReport(sumScorePart / listPartSize);
                            }
                            else
                            {
                                DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = false;
                                ShowLoading1(false);
                                // Lessons without a report tile return to the unit screen straight
                                // away, except type 2.
                                if (DataManager.Instance.jalnenixKeyInt.mTypeLesson != 2)
                                    OnClickBackLessonReport();
                            }
                            if (DataManager.Instance.isLessionCar() && mPartReport == null && keyShowUnlockPart.Equals(DataInfo.NO))
                            {
                                PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.YES);
                                ShowPanelAddSticker();
                            }
                        }
                    }
                }
                else
                {
                    if (isFirstUnlock == false)
                    {
                        listPart[i].transform.GetChild(1).DOScale(1.05f, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
                        listPart[i].UnlockAll();
                        DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;

                        if (i >= 0)
                        {
                            if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0)
                            {
                                // The back warning is enabled only for level id 24 before the
                                // trial unit is complete.
                                if (DataManager.Instance.getIdLevel() == 24)
                                {
                                    isShowWarrningKQHT = true;
                                }
                                else
                                {
                                    isShowWarrningKQHT = false;
                                }
                            }
                            else
                            {
                                isShowWarrningKQHT = false;
                            }
                        }
                        // Kept public so other scripts can reach the part the user should play
                        // next.
                        partCurrentUnlock = listPart[i];
                        if (partCurrentUnlock.scorePart == 0)
                        {
                            GameObject bantay;
                            if (DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView && DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
                            {
                                bantay = Instantiate(bantayHuongDanTrial, partCurrentUnlock.transform.GetChild(1));
                            }
                            else
                            {
                                bantay = Instantiate(bantayHuongDan, partCurrentUnlock.transform.GetChild(1));
                            }
                            bantay.transform.position = new Vector3(partCurrentUnlock.transform.position.x + 3, partCurrentUnlock.transform.position.y - 1.75f, 0);
                            partCurrentUnlock.CheckRemoveGuidingObject();
                            partCurrentUnlock.banTayHuongDan = bantay;
                        }
                        isFirstUnlock = true;

                        // The canAutoNextPart path clears the flag so it triggers only one
                        // automatic start per home load.
                        if (i > 0 && DataManager.Instance.jalnenixKeyInt.indexPart == i - 1)
                        {
                            AutoNextPart(i);
                        }
                        else if (canAutoNextPart)
                        {
                            canAutoNextPart = false;
                            AutoNextPart(i);
                        }
                    }
                }
            }

            // A report CTA clicked in L1 opens the report even when no part was just finished.
            if (DataManager.Instance.jalnenixConfigL1.isL1 && DataManager.Instance.jalnenixKeyBool.isClickCTAReport)
            {
                AutoNextPartReport(sumScorePart / listPartSize);
            }

        }
    }

    /// <summary>
    /// Stores the lesson average under its code so UnlockLesson can prefer it when it is higher
    /// than the server score; 3 parts summing 2.4 give 0.8. With listPartSize 0 nothing happens,
    /// which avoids dividing by zero.
    /// </summary>
    void SetLocalLessonsScore(float score = 0, int listPartSize = 0)
    {
        if (listPartSize > 0)
        {
            string lesson_Code = APIRequest.instance.dataPart.info.lessonCode;
            float scoreLesson = score / listPartSize;
            UsingFirebaseAnalytic.instance.CompletedLesson(lesson_Code, scoreLesson);
            if (!DataManager.Instance.jalnenixDictionary.dicTotalLesson.ContainsKey(lesson_Code))
            {
                DataManager.Instance.jalnenixDictionary.dicTotalLesson.Add(lesson_Code, scoreLesson);
            }
            else
            {
                DataManager.Instance.jalnenixDictionary.dicTotalLesson[lesson_Code] = scoreLesson;
            }
        }
    }

    /// <summary>
    /// Finds the current lesson in listLesson. Unit-completion analytics fire when the lesson is
    /// the last row of its car with status 2, and the unit name is read from a Text at a fixed
    /// place in the car hierarchy. It stops if the next lesson is already finished. Otherwise it
    /// saves a week window per level: the start date at the first lesson of an even-indexed unit,
    /// the end date at the last lesson of an odd-indexed unit, with level 1 counting only units
    /// past index 5.
    /// </summary>
    void CheckLimitStudyPerWeek()
    {
        if (Define.isUserVip())
        {
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
            for (var i = 0; i < listLesson.Count; i++)
            {
                if (listLesson[i].idLesson == DataManager.Instance.jalnenixKeyInt.idLesson)
                {
                    if (i < listLesson.Count - 1)
                    {
                        if (listLesson[i].transform.parent.GetSiblingIndex() ==
                            listLesson[i].transform.parent.parent.childCount - 1 && listLesson[i].GetLessonStatusValue() == 2)
                        {
                            string unitName = listLesson[i].transform.parent.parent.parent.GetChild(1).GetComponent<Text>().text;
                            UsingFirebaseAnalytic.instance.CompletedUnit(unitName, DataManager.Instance.jalnenixKeyString.lesson_Code);
                        }
                        if (listLesson[i + 1].GetLessonStatusValue() == 3)
                        {
                            break;
                        }

                        var unit = APIRequest.instance.dataUnit.data.Find(a => a.info.id == listLesson[i].idUnit);
                        int indexUnit = APIRequest.instance.dataUnit.data.FindIndex(a => a.info.id == listLesson[i].idUnit);
                        int indexLesson = unit.lessons.FindIndex(b => b.id == listLesson[i].idLesson);

                        string key2 = "TimeEndUnlock";
                        string keyEndUnlock = key2 + DataManager.Instance.getIdLevel();
                        string key = "TimeStartUnlock";
                        string keyStartUnlock = key + DataManager.Instance.getIdLevel();
                        // Example on level 2: finishing lesson 0 of unit 0 saves the start date,
                        // and finishing the last lesson of unit 1 saves the end date;
                        // UnlockUnitHocTrongTuan later compares the two.
                        if (DataManager.Instance.getLevel() > 1)
                        {
                            if ((indexUnit % 2 == 1) && (indexLesson == unit.lessons.Count - 1) &&
                                PlayerPrefs.GetString(keyEndUnlock, "") == "" &&
                                PlayerPrefs.GetString(keyStartUnlock, "") != "")
                            {
                                DateTime date = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyEndUnlock, date.ToString());
                            }
                            else if ((indexUnit % 2 == 0) && (indexLesson == 0) &&
                                     PlayerPrefs.GetString(keyStartUnlock, "") == "")
                            {
                                DateTime date = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyStartUnlock, date.ToString());
                            }
                        }
                        else
                        {
                            if ((indexUnit % 2 == 1) && (indexLesson == unit.lessons.Count - 1) && (indexUnit > 5) &&
                                PlayerPrefs.GetString(keyEndUnlock, "") == "" &&
                                PlayerPrefs.GetString(keyStartUnlock, "") != "")
                            {
                                DateTime date = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyEndUnlock, date.ToString());
                            }
                            else if ((indexUnit % 2 == 0) && (indexLesson == 0) && (indexUnit > 5) &&
                                     PlayerPrefs.GetString(keyStartUnlock, "") == "")
                            {
                                DateTime date = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyStartUnlock, date.ToString());
                            }
                        }

                        break;
                    }

                    // Reached only when the current lesson is the last normal lesson of the level.
                    UsingFirebaseAnalytic.instance.LevelUp(DataManager.Instance.getLevel().ToString(), (DataManager.Instance.getLevel() + 1).ToString());



                    break;
                }
            }
        }
        else
        {
            // Non-VIP users get the parent gate after finishing a lesson, except on Thai builds or
            // when ignored, and checkParentGateDone lets LoaddingLesson act on it.
            DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
            for (var i = 0; i < listLesson.Count; i++)
            {
                if (listLesson[i].idLesson == DataManager.Instance.jalnenixKeyInt.idLesson)
                {
                    if (listLesson[i].transform.parent.GetSiblingIndex() ==
                        listLesson[i].transform.parent.parent.childCount - 1 && listLesson[i].GetLessonStatusValue() == 2)
                    {
                        string unitName = listLesson[i].transform.parent.parent.parent.GetChild(1).GetComponent<Text>().text;
                        UsingFirebaseAnalytic.instance.CompletedUnit(unitName, DataManager.Instance.jalnenixKeyString.lesson_Code);
                    }
                    // The following lesson is only read when one exists; the last lesson goes
                    // on to the bookkeeping below.
                    if (i < listLesson.Count - 1 && listLesson[i + 1].GetLessonStatusValue() == 3)
                    {
                        break;
                    }

                    var unit = APIRequest.instance.dataUnit.data.Find(a => a.info.id == listLesson[i].idUnit);
                    int indexUnit = APIRequest.instance.dataUnit.data.FindIndex(a => a.info.id == listLesson[i].idUnit);
                    int indexLesson = unit.lessons.FindIndex(b => b.id == listLesson[i].idLesson);

                    if (Define.isThailanVersion())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                    else
                    {
                        if (!DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate)
                        {
                            DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                        }
                    }
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = true;
                    string key2 = "TimeEndUnlock";
                    string keyEndUnlock = key2 + DataManager.Instance.getIdLevel();
                    string key = "TimeStartUnlock";
                    string keyStartUnlock = key + DataManager.Instance.getIdLevel();

                    if (DataManager.Instance.getLevel() > 1)
                    {
                        if ((indexUnit % 2 == 1) && (indexLesson == unit.lessons.Count - 1) &&
                            PlayerPrefs.GetString(keyEndUnlock, "") == "" &&
                            PlayerPrefs.GetString(keyStartUnlock, "") != "")
                        {
                            DateTime date = DateTime.Now.Date;
                            PlayerPrefs.SetString(keyEndUnlock, date.ToString());
                        }
                        else if ((indexUnit % 2 == 0) && (indexLesson == 0) &&
                                 PlayerPrefs.GetString(keyStartUnlock, "") == "")
                        {
                            DateTime date = DateTime.Now.Date;
                            PlayerPrefs.SetString(keyStartUnlock, date.ToString());
                        }
                    }
                    else
                    {
                        if ((indexUnit % 2 == 1) && (indexLesson == unit.lessons.Count - 1) && (indexUnit > 5) &&
                            PlayerPrefs.GetString(keyEndUnlock, "") == "" &&
                            PlayerPrefs.GetString(keyStartUnlock, "") != "")
                        {
                            DateTime date = DateTime.Now.Date;
                            PlayerPrefs.SetString(keyEndUnlock, date.ToString());
                        }
                        else if ((indexUnit % 2 == 0) && (indexLesson == 0) && (indexUnit > 5) &&
                                 PlayerPrefs.GetString(keyStartUnlock, "") == "")
                        {
                            DateTime date = DateTime.Now.Date;
                            PlayerPrefs.SetString(keyStartUnlock, date.ToString());
                        }
                    }

                    break;
                }
            }
        }

    }

    /// <summary>
    /// Counts parts started fresh per level and saves today's date, which ShowPopUpUserFree
    /// compares against. Level id 24 is skipped until the trial unit is complete. Example:
    /// IndexPartMax 1 becomes 2.
    /// </summary>
    void CheckLimitPartPerDay()
    {
        if (DataManager.Instance.jalnenixKeyBool.isStartPartNew)
        {
            if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1 || DataManager.Instance.getIdLevel() != 24)
            {
                string key1 = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
                int max = PlayerPrefs.GetInt(key1, 0);
                max += 1;
                PlayerPrefs.SetInt(key1, max);

                string key = "TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString();
                DateTime date = DateTime.Now.Date;
                PlayerPrefs.SetString(key, date.ToString());
            }
        }
    }

    /// <summary>
    /// Needs mPartReport to be set, that is, a lesson type that has a report tile.
    /// </summary>
    public void UnlockPartReport(float score)
    {
        mPartReport.GetComponent<PartReport>().SetPointToUnlockReport(score);
    }

    /// <summary>
    /// Runs 1 s after the unit callback, after UnlockLesson's status pass, because activities
    /// depend on those statuses. Suggest-package must come before the daily popup, and the intro
    /// check comes last.
    /// </summary>
    IEnumerator GetUnlockLessonWithConfig()
    {
        yield return new WaitForSeconds(1f);
        if (Define.isUserVip())
        {
            AutoUnlockLessonConfig();
        }
        UnlockActivity();
        Loadding2.SetActive(false);
        CheckShowGuidingMath();
        CheckShowSuggestSpecialPackage();
        CheckShowDailyLessonsPopup();
        GetCurLevelId();
        ShowIntro(listLesson[0].scoreLesson);
    }

    /// <summary>
    /// Numbers units in list order and skips tutor cars, which get -1. Example: children normal,
    /// activity, tutor, normal become 0, 1, -1, 2. With nothing unlocked it also hides Loadding2
    /// and checks the math guide.
    /// </summary>
    void AutoUnlockLessonConfig()
    {
        int count = ListUnitParent.transform.childCount;
        if (count > 0)
        {
            int id = 0;
            for (int i = 0; i < count; i++)
            {

                Home_Unit unit = ListUnitParent.transform.GetChild(i).GetComponent<Home_Unit>();
                if (unit.mUnitType != Home_Unit.UNIT_TYPE.TUTOR)
                {
                    unit.idUnitInList = id;
                    id++;
                }
                else
                {
                    unit.idUnitInList = -1;

                }
            }
        }
        if (lessonsCurrentUnlock.Count <= 0)
        {
            Loadding2.SetActive(false);
            CheckShowGuidingMath();
            return;
        }
    }

    /// <summary>
    /// Opens the weekly report page for the first profile, choosing vi or en from the build locale.
    /// </summary>
    public void OpenLearningOutcomeStatements()
    {
        Referral.sourceWeekly = SOURCE_BCHT_WEEKLY.Click_Icon_BCHT_Weekly;
        Referral.Tracking_Referral_BCHT_Weekly();
        if (Define.isVietNamVersion())
        {
            Application.OpenURL("https://app.kidsapp.example/weeklyReport.html?profileid=" + APIRequest.instance.userInfo.users[0].id + "&lang=vi" + Define.EndPointJalnenixExist());
        }
        else
        {
            Application.OpenURL("https://app.kidsapp.example/weeklyReport.html?profileid=" +
            APIRequest.instance.userInfo.users[0].id + "&lang=en" + Define.EndPointJalnenixExist());
        }

    }

    public void OpenPolicy()
    {
        if (Define.isVietNamVersion())
        {
            Application.OpenURL("https://www.kidsapp.example/chinh-sach-bao-mat" + Define.EndPointJalnenixNew());
        }
        else
        {
            Application.OpenURL("https://www.kidsapp.example/privacy-policy" + Define.EndPointJalnenixNew());
        }
    }

    /// <summary>
    /// Uses the window saved by CheckLimitStudyPerWeek. When both dates exist, the gap in days is
    /// stored under TongSoNgayUnLock. A gap of 5 days or more, a negative gap, or a stored Monday
    /// that has arrived clears the window and the value becomes 100. Otherwise the coming Monday is
    /// stored once. Without both dates the value is 100.
    /// </summary>
    public void UnlockUnitHocTrongTuan()
    {
        string key = "TimeEndUnlock" + DataManager.Instance.getIdLevel().ToString();
        string key2 = "TimeStartUnlock" + DataManager.Instance.getIdLevel().ToString();
        if (PlayerPrefs.GetString(key, "") != "" && PlayerPrefs.GetString(key2) != "")
        {
            DateTime date1 = Convert.ToDateTime(PlayerPrefs.GetString(key2));
            TimeSpan timeSpan1 = Convert.ToDateTime(PlayerPrefs.GetString(key)) - date1;
            int timespanValue = timeSpan1.Days;
            string key1 = "TongSoNgayUnLock" + DataManager.Instance.getIdLevel().ToString();
            PlayerPrefs.SetInt(key1, timespanValue);

            int currentDay = -1;
            DateTime date3 = DateTime.Now.Date;
            if (PlayerPrefs.GetString("Monday") != "")
            {
                DateTime dateStart1 = Convert.ToDateTime(PlayerPrefs.GetString("Monday"));
                currentDay = (date3 - dateStart1).Days;
            }

            if (timespanValue >= 5 || timespanValue < 0 || currentDay >= 0)
            {
                PlayerPrefs.SetString(key, "");
                PlayerPrefs.SetString(key2, "");
                PlayerPrefs.SetInt(key1, 100);
                PlayerPrefs.SetString("Monday", "");
                PlayerPrefs.DeleteKey(DataInfo.SHOW_CATEGORY_NEXT_LESSON);
            }
            else
            {
                if (PlayerPrefs.GetString("Monday", "") == "")
                {
                    int day = 7;
                    byte day1 = Convert.ToByte(DateTime.Today.DayOfWeek);
                    // Example: on a Wednesday (3), (-3 + 1 + 7) % 7 = 5 gives the Monday 5 days
                    // ahead; on a Monday day stays 7, so the stored date is the next week's
                    // Monday.
                    if ((DayOfWeek)day1 != DayOfWeek.Monday)
                    {
                        day = (-(int)DateTime.Today.DayOfWeek + (int)DayOfWeek.Monday + 7) % 7;
                    }
                    DateTime monday = DateTime.Today.AddDays(day);

                    PlayerPrefs.SetString("Monday", monday.ToString());
                }
            }
        }
        else
        {
            string key1 = "TongSoNgayUnLock" + DataManager.Instance.getIdLevel().ToString();
            PlayerPrefs.SetInt(key1, 100);
        }
    }

    /// <summary>
    /// While the parent gate is ignored or a report CTA was clicked, the loading screen is forced
    /// visible whatever isShow says.
    /// </summary>
    public void ShowLoading1(bool isShow)
    {
        if (DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate || DataManager.Instance.jalnenixKeyBool.isClickCTAReport)
        {
            Loadding1.SetActive(true);
            return;
        }
        Loadding1.SetActive(isShow);
    }

    /// <summary>
    /// Leaves isLevelComplete unchanged when the current level has no record.
    /// </summary>
    public void CheckStatusLevelCurrent()
    {
        if (APIRequest.instance.profileUser.data != null)
        {
            foreach (var info in APIRequest.instance.profileUser.data.levelInfos)
            {
                if (info.Key.Equals(DataManager.Instance.getIdLevel().ToString()))
                {
                    DataManager.Instance.jalnenixKeyBool.isLevelComplete = info.Value.isFinishedLevel;
                }
            }
        }
    }

    void ChangeDomainThai()
    {
        if (Define.isThailanVersion())
        {
            LocalPathUtils.domain = "https://gstatic.kidsapp.example";
        }
    }

    /// <summary>
    /// A missing userInfo shows an error dialog that quits the app. On builds where
    /// Define.isVietNamVersion() is true, users with no phone and a positive days_code skip the
    /// tutorial and are asked for a phone number: up to 90 days only the enter button is offered,
    /// beyond that a skip button runs ShowIntro instead. The popup manager is moved under canvas2
    /// as its first child.
    /// </summary>
    public void CheckUserInfomationExist()
    {
        if (APIRequest.instance.userInfo == null)
        {
            PopupManager.PopUpDialog(
                LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("message/unknownError"),
                LeanLocalization.GetTranslationText("common/close")
                , "", ""
                , PopupManager.DialogType.OkDialog,
                null, () => { Application.Quit(); }, null);
        }
        else if (Define.isVietNamVersion())
        {
            if (string.IsNullOrEmpty(APIRequest.instance.userInfo.info.phone) && APIRequest.instance.userInfo.info.days_code > 0)
            {
                DataManager.Instance.jalnenixKeyBool.isIgnoreTutorial = true;

                if (APIRequest.instance.userInfo.info.days_code <= 90)
                {
                    PopupManager.PopUpDialog(
                        LeanLocalization.GetTranslationText("common/warning"),
                        LeanLocalization.GetTranslationText("message/needEnterPhone"),
                        LeanLocalization.GetTranslationText("common/enter")
                        , "", ""
                        , PopupManager.DialogType.OkDialog,
                        null, () =>
                        {
                            ShowLoadingController.nextScene = "PhoneValidate";
                            PhoneValidateController.isLoadedAdditiveType = false;
                            PhoneValidateController.getOTPDirectly = false;
                            PhoneValidateController.phoneNumbers = "";
                            Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
                        }, null);
                }
                else
                {
                    PopupManager.PopUpDialog(
                        LeanLocalization.GetTranslationText("common/warning"),
                        LeanLocalization.GetTranslationText("message/needEnterPhone"),
                        "",
                        LeanLocalization.GetTranslationText("common/skip"),
                        LeanLocalization.GetTranslationText("common/enter")
                        , PopupManager.DialogType.YesNoDialog,
                        null, () =>
                        {
                            ShowIntro(listLesson[0].scoreLesson);
                        }, () =>
                        {
                            ShowLoadingController.nextScene = "PhoneValidate";
                            PhoneValidateController.isLoadedAdditiveType = false;
                            PhoneValidateController.getOTPDirectly = false;
                            PhoneValidateController.phoneNumbers = "";
                            Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
                        });
                }
                PopupManager.Instance.transform.SetParent(canvas2.transform);
                PopupManager.Instance.transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// The shown flag is saved inside the delayed callback, together with the panel, after the 0.5
    /// s wait.
    /// </summary>
    public void ShowSpecialPackage(bool isTracking)
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            WaitingCycle.HideCycle();
            if (isTracking)
            {
                UsingFirebaseAnalytic.instance.SendTrackingEvent("Event_Onclick_icon");
            }
            PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_SPECIAL_PACKAGE, DataInfo.YES);
            Instantiate(PanelSpecialPackage, canvas2.transform);
        }, 0.5f);
    }

    /// <summary>
    /// Stores the popup in objPopupCurrent, so the daily-lessons check that runs next in
    /// GetUnlockLessonWithConfig records the day instead of stacking a second popup.
    /// </summary>
    public void CheckShowSuggestSpecialPackage()
    {
        if (SpecialPackage.isShowSuggestSummer2024PackagePopup())
        {
            UsingFirebaseAnalytic.instance.SendTrackingEvent("Event_Popup_count");
            PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_SUGGEST_SUMMER2024_PACKAGE, DataInfo.YES);
            objPopupCurrent = Instantiate(PanelSuggestSpecialPackage, canvas2.transform);
        }
    }

    public void ResetPopupCurrent()
    {
        objPopupCurrent = null;
    }

    public void ShowNetworkError()
    {
        Instantiate(PanelPopUpPanelThongBao, canvas2.transform).GetComponent<PanelPopUpThongBaoUnLock>().ShowPopupDisconnectNetwork();
    }

    /// <summary>
    /// After 4 s, compares the config version with Application.version using System.Version, so
    /// 1.10.0 counts as newer than 1.9.0. PC builds read CURRENT_VERSION_PC and mobile builds
    /// CURRENT_VERSION. The popup is skipped while the math overlay or the intro is visible.
    /// Missing config or a version string that cannot be parsed throws and is silently caught.
    /// </summary>
    public IEnumerator CheckNewVersion()
    {
        yield return new WaitForSeconds(4f);
        try
        {
            for (int i = 0; i < APIRequest.instance.dataConfig.data.configs.Count; i++)
            {
                if (Define.isPC())
                {
                    if (APIRequest.instance.dataConfig.data.configs[i].key == "CURRENT_VERSION_PC")
                    {
                        var newValue = new Version(APIRequest.instance.dataConfig.data.configs[i].value);
                        var oldValue = new Version(Application.version);
                        if (newValue.CompareTo(oldValue) > 0)
                        {
                            if (LoaddingMath.activeSelf)
                            {
                                yield break;
                            }
                            if (mIntro != null && mIntro.activeSelf)
                            {
                                yield break;
                            }
                            Instantiate(PanelUpdatePopup, canvas2.transform);
                        }
                    }
                }
                else if (Define.isAndroid() || Define.isiOS())
                {
                    if (APIRequest.instance.dataConfig.data.configs[i].key == "CURRENT_VERSION")
                    {
                        var newValue = new Version(APIRequest.instance.dataConfig.data.configs[i].value);
                        var oldValue = new Version(Application.version);
                        if (newValue.CompareTo(oldValue) > 0)
                        {
                            if (LoaddingMath.activeSelf)
                            {
                                yield break;
                            }
                            if (mIntro != null && mIntro.activeSelf)
                            {
                                yield break;
                            }
                            Instantiate(PanelUpdatePopup, canvas2.transform);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns the last path segment without .png, so a path ending in cat.png gives cat. A null or
    /// empty URL uses a fixed placeholder path instead.
    /// </summary>
    string GetStringName(string url)
    {
        if (url == null || url == "")
        {
            url = "/gamekid/lesson/2022/03/19/test.png";
        }
        string[] str = url.Split('/');
        return str[str.Length - 1].Replace(".png", "");
    }

    /// <summary>
    /// Integer Random.Range excludes max, so RandomNum(1, 3) returns 1 or 2.
    /// </summary>
    int RandomNum(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// A lesson listed as a final test returns 1 before the tutor check is reached, even if it is
    /// also a tutor lesson.
    /// </summary>
    int ShowTypeReport(int idlession)
    {
        if (CheckIsLessonCuoiky(idlession)) return 1;
        if (CheckIsTutorLesson(idlession)) return 2;
        return 0;
    }

    /// <summary>
    /// Only applies when Define.isVietNamVersion() is true. FINAL_TEST_ID_LIST holds ids separated
    /// by semicolons; a list of 101;205 matches lesson 205. Single throws when the key is missing
    /// or repeated, and that is treated as false.
    /// </summary>
    bool CheckIsLessonCuoiky(int idlession)
    {
        if (Define.isVietNamVersion() && APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            var configs = APIRequest.instance.dataConfig.data.configs;
            try
            {
                string valueFinalTest = configs.Single(c => c.key.Equals("FINAL_TEST_ID_LIST")).value;
                if (valueFinalTest != null)
                {
                    string[] subLesssonRoots = valueFinalTest.Split(';');
                    foreach (var t in subLesssonRoots)
                    {
                        if (t != null)
                        {
                            if (t.Equals(idlession.ToString()))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        return false;
    }
    bool CheckIsTutorLesson(int idlession)
    {
        if (APIRequest.instance.IsTutorAcc())
        {
            if (listTutor.Count > 0)
            {
                if (listTutor.Any(x => x.idLesson == idlession))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True only for the last tutor row, the one shown at the end of the tutor car.
    /// </summary>
    bool IsTutorFinalTest(int idlession)
    {
        if (CheckIsTutorLesson(idlession) && listTutor[listTutor.Count - 1].idLesson == idlession)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handles a pending Firebase notification and then loads the home data. With no notify type,
    /// L1 reminders save receiveNotify for ShowIntro, and purchase suggestions either log or open
    /// parent info. Type 2 opens parent info and returns before any loading, type 3 opens the link,
    /// and type 4 the weekly report. After that, the direct math popup is shown or the unit list is
    /// requested.
    /// </summary>
    public void ActionNotify()
    {
        // Level id 24 is the default when no level has been saved.
        int id = PlayerPrefs.GetInt("LevelId", 24);
        TextLevel.text = PlayerPrefs.GetString("TextLevel", "1");

        if (string.IsNullOrEmpty(UsingFirebaseAuth.instance.mTypeNotify))
        {
            string actionType = UsingFirebaseAuth.instance.mL1NewActionType;
            if (!string.IsNullOrEmpty(actionType))
            {
                if (UsingFirebaseAuth.instance.IsRemindStudyL1New(actionType))
                {
                    if (APIRequest.instance.IsFollowerSuggestLearnNotify())
                    {
                        PlayerPrefs.SetInt("Tutorial", 2);
                        receiveNotify = actionType;
                        L1NewCheckProfileLearnLog(actionType);
                    }
                }
                else if (UsingFirebaseAuth.instance.IsSuggestToBuy(actionType) && APIRequest.instance.IsFollowerSuggestToMHBL())
                {
                    if (APIRequest.instance.IsRegisteredMHBL())
                    {
                        L1NewRegisteredMHBL(actionType);
                    }
                    else
                    {
                        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.FirebaseNotify;
                        UsingFirebaseAuth.instance.ResetNotifyDataReceive();
                        StartCoroutine(delayOnClickInfoParent(1));
                        return;
                    }
                }
            }
        }
        else
        {
            if (UsingFirebaseAuth.instance.mTypeNotify == "2")
            {
                DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.FirebaseNotify;
                UsingFirebaseAuth.instance.ResetNotifyDataReceive();
                StartCoroutine(delayOnClickInfoParent(1));
                return;
            }
            else if (UsingFirebaseAuth.instance.mTypeNotify == "3")
            {
                Application.OpenURL(UsingFirebaseAuth.instance.mTypeLink);
            }
            else if (UsingFirebaseAuth.instance.mTypeNotify == "4")
            {
                if (APIRequest.instance.userInfo != null)
                {
                    OpenLearningOutcomeStatements();
                }
            }
        }

        UsingFirebaseAuth.instance.ResetNotifyDataReceive();

        if (DataManager.Instance.jalnenixMathConfig.isShowPopupDirectMathVip())
        {
            Loadding2.SetActive(false);
            CheckShowPopupDirectMath();
        }
        else
        {
            CallApiListUnitAndLesson(id, CallbackListUnitAndLesson);
        }
    }

    /// <summary>
    /// Runs once per session through the static IsFinishGetLevelInfo. When the current level is
    /// finished, the next level has no server record, and leapToLv does not already hold it, the
    /// saved level moves to the next one. Example: level 1 finished and no record for level 2 saves
    /// level 2's id, and leapToLv 2 stops a repeat. The package-level-2 rules run in both cases.
    /// </summary>
    void GetCurLevelId()
    {
        if (SpecialPackageLevel2.IsFinishGetLevelInfo)
        {
            CheckRuleShowBtnPackageLevel2().Forget();
            return;
        }
        int currentIdLevel = PlayerPrefs.GetInt("LevelId", 24);
        int idLevelFinally = Define.getLevelByLevelId(currentIdLevel);
        if (idLevelFinally > 0)
        {
            if (APIRequest.instance.profileUser != null)
            {
                if (APIRequest.instance.profileUser.data != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfos != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfos.Count > 0)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(currentIdLevel.ToString()))
                            {
                                if (APIRequest.instance.profileUser.data.levelInfos[currentIdLevel.ToString()].isFinishedLevel)
                                {
                                    int nextLevel = idLevelFinally + 1;
                                    int nextLevelIdForSave = Define.GetLevelIdByLevel(nextLevel);
                                    if (nextLevelIdForSave > 0)
                                    {
                                        if (!APIRequest.instance.profileUser.data.levelInfos.ContainsKey(nextLevelIdForSave.ToString()))
                                        {
                                            if (PlayerPrefs.GetInt("leapToLv", -1) != nextLevel)
                                            {
                                                PlayerPrefs.SetInt("LevelId", nextLevelIdForSave);
                                                PlayerPrefs.SetInt("level", nextLevel);
                                                DataManager.Instance.jalnenixKeyInt.level = nextLevel;
                                                DataManager.Instance.jalnenixKeyInt.idLevel = nextLevelIdForSave;
                                                PlayerPrefs.SetString("TextLevel", nextLevel.ToString());

                                                PlayerPrefs.SetInt("leapToLv", nextLevel);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        SpecialPackageLevel2.IsFinishGetLevelInfo = true;
        CheckRuleShowBtnPackageLevel2().Forget();
    }

    void LoadGame()
    {
        Define.loadScene(Define.SCENE_GAME);
    }

    /// <summary>
    /// When Define.isVietNamVersion() is false, the math, category and live-class buttons and the
    /// math guide are always hidden, whatever isShow says.
    /// </summary>
    public void ShowOrHideAllButton(bool isShow)
    {
        if (!Define.isVietNamVersion())
        {
            btnMath.SetActive(false);
            BtnCategory.SetActive(false);
            BtnLiveClass.SetActive(false);
            GuidingMath.SetActive(false);
        }
        else
        {
            btnMath.SetActive(isShow);
            BtnCategory.SetActive(isShow);
            BtnLiveClass.SetActive(isShow);
        }
    }

    public void ChangeValueShowWarningKQHT(bool inputVal)
    {
        isShowWarrningKQHT = inputVal;
    }

    /// <summary>
    /// Writes CanShowNextLv for the level once, the first time its qualifying final is reported.
    /// Tutor type 1 needs the last tutor lesson. Tutor type 2 needs the last tutor lesson for VIP
    /// users and a final-test id otherwise. Everyone else needs a final-test id.
    /// </summary>
    void CheckConditionShowNextLevelPanel(int currentLevel, int lessonID)
    {
        if (!PlayerPrefs.HasKey("CanShowNextLv" + currentLevel))
        {
            if (APIRequest.instance.profileUser.is_tutor == 1)
            {
                if (!IsTutorFinalTest(lessonID))
                {
                    return;
                }
            }
            else if (APIRequest.instance.profileUser.is_tutor == 2)
            {
                if (Define.isUserVip())
                {
                    if (!IsTutorFinalTest(lessonID))
                    {
                        return;
                    }
                }
                else
                {
                    if (!CheckIsLessonCuoiky(lessonID))
                    {
                        return;
                    }
                }
            }
            else
            {
                if (!CheckIsLessonCuoiky(lessonID))
                {
                    return;
                }
            }
            PlayerPrefs.SetInt("CanShowNextLv" + currentLevel, 1);
        }
    }

    public bool CanShowNextLevelPanel()
    {
        int currentLevel = DataManager.Instance.getLevel();
        if (PlayerPrefs.GetInt("CanShowNextLv" + currentLevel, -1) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// VIP users only. On level 1 it also flags the level-2 package popup for
    /// CheckRuleShowPopupPackageLevel2.
    /// </summary>
    public void ShowNextLevelPanel()
    {
        if (Define.isUserVip())
        {
            if (CanShowNextLevelPanel())
            {
                Instantiate(panelNextLevel, canvas2.transform);
                if (DataManager.Instance.getLevel() == 1)
                {
                    SpecialPackageLevel2.IsShowPopupPackageLevel2 = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns the id of the last finished car-type lesson in API order, or -1 when none is
    /// finished or the data is missing.
    /// </summary>
    public int GetLastestLessonReportId()
    {
        int lessonId = -1;
        string levelId = DataManager.Instance.getIdLevel().ToString();
        List<string> lessonsCompleted = new List<string>();
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(levelId))
            {
                if (APIRequest.instance.profileUser.data.levelInfos[levelId].lessonFinished.Count > 0)
                {
                    lessonsCompleted = APIRequest.instance.profileUser.data.levelInfos[levelId].lessonFinished;
                }
            }
        }
        if (lessonsCompleted.Count > 0)
        {
            if (APIRequest.instance.dataUnit.data != null)
            {
                for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
                {
                    if (APIRequest.instance.dataUnit.data[i].lessons.Count > 0)
                    {
                        for (int j = 0; j < APIRequest.instance.dataUnit.data[i].lessons.Count; j++)
                        {
                            if (APIRequest.instance.dataUnit.data[i].lessons[j].type == (int)ENGLISH_JALNENIX.TYPE_LESSION.CAR)
                            {
                                if (lessonsCompleted.Contains(APIRequest.instance.dataUnit.data[i].lessons[j].id.ToString()))
                                {
                                    lessonId = APIRequest.instance.dataUnit.data[i].lessons[j].id;
                                }
                            }
                        }
                    }
                }
            }
        }
        return lessonId;
    }

    /// <summary>
    /// Returns a unit id, not an index. An explicit unitIdSelected is used once and reset to -1.
    /// When every lesson is finished, the last learned unit saved in PlayerPrefs is used when
    /// present, falling back to the last unit. Otherwise the unit of the first unfinished lesson is
    /// used.
    /// </summary>
    int GetIndexFocusUnit()
    {
        if (DataManager.Instance.jalnenixKeyInt.unitIdSelected != -1)
        {
            int inputIdx = DataManager.Instance.jalnenixKeyInt.unitIdSelected;
            DataManager.Instance.jalnenixKeyInt.unitIdSelected = -1;
            return inputIdx;
        }

        if (IsCompleteAllNormalLessons())
        {
            string lastestUnitId = PlayerPrefs.GetString("lastUnitIdLearned", "");
            if (!string.IsNullOrEmpty(lastestUnitId))
            {
                int listUnitsSize = listUnit.Count;
                if (listUnitsSize > 0)
                {
                    for (int i = 0; i < listUnitsSize; i++)
                    {
                        if (lastestUnitId.Equals(listUnit[i].idUnit.ToString()))
                        {
                            return listUnit[i].idUnit;
                        }
                    }
                }
            }
        }
        else
        {
            return GetUnitIdNextFocus();
        }

        if (listUnit.Count > 0)
        {
            return listUnit[listUnit.Count - 1].idUnit;
        }

        return -1;
    }

    /// <summary>
    /// Walks lessons in API order and returns the unit of the first unfinished one. With nothing
    /// finished it returns the first unit's first lesson unit, and -1 when the data is empty.
    /// </summary>
    int GetUnitIdNextFocus()
    {
        string levelId = DataManager.Instance.getIdLevel().ToString();
        List<string> lessonsCompleted = new List<string>();
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(levelId))
            {
                if (APIRequest.instance.profileUser.data.levelInfos[levelId].lessonFinished.Count > 0)
                {
                    lessonsCompleted = APIRequest.instance.profileUser.data.levelInfos[levelId].lessonFinished;
                }
            }
        }
        if (APIRequest.instance.dataUnit.data != null)
        {
            if (APIRequest.instance.dataUnit.data.Count > 0)
            {
                if (lessonsCompleted.Count > 0)
                {
                    for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
                    {
                        if (APIRequest.instance.dataUnit.data[i].lessons.Count > 0)
                        {
                            for (int j = 0; j < APIRequest.instance.dataUnit.data[i].lessons.Count; j++)
                            {
                                if (!lessonsCompleted.Contains(APIRequest.instance.dataUnit.data[i].lessons[j].id.ToString()))
                                {
                                    return APIRequest.instance.dataUnit.data[i].lessons[j].unitId;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (APIRequest.instance.dataUnit.data[0].lessons.Count > 0)
                    {
                        return APIRequest.instance.dataUnit.data[0].lessons[0].unitId;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// False when nothing is finished. Otherwise every lesson of every unit in the API data must
    /// appear in lessonFinished.
    /// </summary>
    bool IsCompleteAllNormalLessons()
    {
        string levelId = DataManager.Instance.getIdLevel().ToString();
        List<string> lessonsCompleted = new List<string>();
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(levelId))
            {
                if (APIRequest.instance.profileUser.data.levelInfos[levelId].lessonFinished.Count > 0)
                {
                    lessonsCompleted = APIRequest.instance.profileUser.data.levelInfos[levelId].lessonFinished;
                }
            }
        }
        if (lessonsCompleted.Count > 0)
        {
            if (APIRequest.instance.dataUnit.data != null)
            {
                for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
                {
                    if (APIRequest.instance.dataUnit.data[i].lessons.Count > 0)
                    {
                        for (int j = 0; j < APIRequest.instance.dataUnit.data[i].lessons.Count; j++)
                        {
                            if (!lessonsCompleted.Contains(APIRequest.instance.dataUnit.data[i].lessons[j].id.ToString()))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The null-conditional comparison is false when the profile is missing, so that case goes to
    /// the else branch rather than hiding the button.
    /// </summary>
    public void CheckShowBtnPackageLevel2()
    {
        if (APIRequest.instance?.profileUser?.is_package_level2 == false)
        {
            ShowBtnPackageLevel2(false);
        }
        else
        {
            SpecialPackageLevel2.InitDataPackage2();
            if (DataManager.Instance.jalnenixKeyBool.isOnPackage2)
            {
                ShowBtnPackageLevel2(DataManager.Instance.jalnenixKeyBool.isOnGiftPackage2);
            }
            else
            {
                ShowBtnPackageLevel2(false);
            }
        }
    }

    /// <summary>
    /// Contains no await, so it runs synchronously. It acts only on the unit screen, that is, when
    /// no lesson id is selected.
    /// </summary>
    public async UniTaskVoid CheckRuleShowBtnPackageLevel2()
    {
        if (DataManager.Instance.jalnenixKeyInt.idLesson > 0) return;
        CheckShowBtnPackageLevel2();
        CheckRuleShowPopupPackageLevel2();
    }

    /// <summary>
    /// True only when the level-1 record exists and is finished while the level-2 record is either
    /// missing or unfinished; every other case is false.
    /// </summary>
    bool IsAppropriateProfile()
    {
        int idLevelRang0To2 = Define.GetLevelIdByLevel(1);
        int idLevelRang3To4 = Define.GetLevelIdByLevel(2);
        if (idLevelRang0To2 > 0 && idLevelRang3To4 > 0)
        {
            if (APIRequest.instance.profileUser != null)
            {
                if (APIRequest.instance.profileUser.data != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfos != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfos.Count > 0)
                        {
                            //Nếu xong lv 0-2
                            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevelRang0To2.ToString()))
                            {
                                if (APIRequest.instance.profileUser.data.levelInfos[idLevelRang0To2.ToString()].isFinishedLevel)
                                {
                                    if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevelRang3To4.ToString()))
                                    {
                                        if (APIRequest.instance.profileUser.data.levelInfos[idLevelRang3To4.ToString()].isFinishedLevel)
                                        {
                                            return false;
                                        }
                                        return true;
                                    }
                                    return true;
                                }
                                return false;
                            }
                            return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns early only when a level-1 record exists and is unfinished. Missing profile data
    /// passes through, and an exception is logged before going on. The popup then appears only when
    /// ShowNextLevelPanel flagged it and the user is on level 2.
    /// </summary>
    private void CheckRuleShowPopupPackageLevel2()
    {
        try
        {
            int idLevelCurrenFinish = Define.GetLevelIdByLevel(1);
            if (idLevelCurrenFinish > 0)
            {
                if (APIRequest.instance.profileUser != null)
                {
                    if (APIRequest.instance.profileUser.data != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfos != null)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfos.Count > 0)
                            {
                                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevelCurrenFinish.ToString()))
                                {
                                    if (!APIRequest.instance.profileUser.data.levelInfos[idLevelCurrenFinish.ToString()].isFinishedLevel)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }

        UsingFirebaseAnalytic.instance.Package2CountUserAccept();
        if (SpecialPackageLevel2.IsShowPopupPackageLevel2 && DataManager.Instance.getLevel() == 2)
        {
            SpecialPackageLevel2.ComeFromSource = "finishLevel_2_Package2";
            OnShowPopupDirectPackageLevel2(false);
        }
    }
    /// <summary>
    /// The button needs the first part finished, stays hidden once days_finish_package_level2 is
    /// positive and at or below dayPackageLevel2OffPopup, and is shown only on level 2. A null
    /// off-day value makes the comparison false.
    /// </summary>
    private void ShowBtnPackageLevel2(bool isActive)
    {
        if (isActive)
        {
            isActive = SpecialPackageLevel2.IsFinishFirstPart;
        }

        int dayFinalFollow = APIRequest.instance.profileUser.days_finish_package_level2;
        if (dayFinalFollow > 0)
        {
            if (dayFinalFollow <= DataManager.Instance?.jalnenixKeyInt?.dayPackageLevel2OffPopup)
            {
                isActive = false;
            }
        }

        if (DataManager.Instance.getLevel() != 2)
        {
            if (goBtnPackageLevel2)
            {
                goBtnPackageLevel2.SetActive(false);
            }
        }
        else
        {
            if (goBtnPackageLevel2)
            {
                goBtnPackageLevel2.SetActive(isActive);
            }
        }
    }

    //Bool false là từ popup quà
    private void OnShowPopupDirectPackageLevel2(bool isFromButtonClick = false)
    {
        // A button click always shows the popup. The automatic path needs no tracked popup and the
        // one-time key still NO, and tracks the instance in objPopupCurrent.
        if (DataManager.Instance.jalnenixKeyBool.isOnPackage2)
        {
            if (isFromButtonClick)
            {
                Instantiate(popupDirectPackageLevel2Prf, canvas2.transform);
                SpecialPackageLevel2.SaveKeyShowPopupPackageLevel2();
            }
            else
            {
                if (objPopupCurrent != null)
                    return;

                if (PlayerPrefs.GetString(KEY_SHOW_POPUP_PACKAGE_LEVEL2, DataInfo.NO).Equals(DataInfo.NO))
                {
                    objPopupCurrent = Instantiate(popupDirectPackageLevel2Prf, canvas2.transform);
                    SpecialPackageLevel2.SaveKeyShowPopupPackageLevel2();
                    PlayerPrefs.SetString(KEY_SHOW_POPUP_PACKAGE_LEVEL2, DataInfo.YES);
                }
            }
        }
    }
    public void OnBtnPackageLevel2Clicked()
    {
        SpecialPackageLevel2.ComeFromSource = "giftBox_Package2";
        OnShowPopupDirectPackageLevel2(true);
    }

    /// <summary>
    /// Saves the parent-gate result and loads the package scene asynchronously.
    /// </summary>
    public void CallbackResultEquation(bool isCompletd)
    {
        SpecialPackageLevel2.IsCompleteParentGate = isCompletd;
        SceneManager.LoadSceneAsync("PackageLevel2Mhbl");
    }

    /// <summary>
    /// isSkip is true only when the remembered first part is L1U01B01P01, which is also the first
    /// listed part and has no score yet.
    /// </summary>
    public void ShowSkipL1Panel()
    {
        bool isP1 = false;
        if ("L1U01B01P01".Equals(PlayerPrefs.GetString(DataInfo.KEY_LOAD_FIRST_PART, "")) && listPart.Count > 0 && "L1U01B01P01".Equals(listPart[0].partCode) && listPart[0].scorePart == 0)
        {
            isP1 = true;
        }
        var go = Instantiate(panelSkipPartL1, canvas2.transform);
        go.GetComponent<SkipPartInL1Panel>().isSkip = isP1;
    }

    /// <summary>
    /// Only for non-VIP users with the skip feature on inside lesson L1U01B01. Skipping uploads a
    /// fixed result payload for the first part, chosen by age type, and opens the second part, so
    /// at least two parts must exist. Without skip, the first unscored part opens.
    /// </summary>
    public void CheckL1Status(bool isSkip = false)
    {
        if (!Define.isUserVip() && DataManager.Instance.jalnenixConfigAPI.isUsingSkipPartL1 && listPart.Count > 0 && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
        {
            string json;
            UniTaskVoid result;
            if (isSkip)
            {
                DataManager.Instance.jalnenixKeyInt.usingSkipPanelType = 1;
                json = "{\"15409\":{\"point\":1.0,\"time\":3.0,\"typeGame\":\"GAME_RULE_CHOOSE_CORRECT_OBJ\",\"rateTimeOut\":\"0%\",\"result\":{\"0\":{\"content\":\"\",\"point\":1.0}}},\"8006173\":{\"point\":1.0,\"time\":0.0,\"typeGame\":null,\"rateTimeOut\":null,\"result\":{}}}";
                if (!Define.IsAgeTypeDefault())
                {
                    json = "{\"16201\":{\"point\":1.0,\"time\":1.0,\"typeGame\":\"GAME_RULE_CHOOSE_CORRECT_OBJ\",\"rateTimeOut\":\"0%\",\"result\":{\"0\":{\"content\":\"apple\",\"point\":1.0},\"1\":{\"content\":\"banana\",\"point\":1.0}}}}";
                }
                result = DataManager.Instance.UpPointWhenSkip(listPart[0].idPart, listPart[0].partCode, json);
                result.Forget();
                UsingFirebaseAnalytic.instance.SendTrackingEvent("SkipPartL1_Click");
                listPart[1]?.OnclickPart();
            }
            else
            {
                DataManager.Instance.jalnenixKeyInt.usingSkipPanelType = 2;
                var p = listPart.FirstOrDefault(x => x.scorePart == 0);
                if (p != null)
                {
                    UsingFirebaseAnalytic.instance.SendTrackingEvent("UnlockL1_Click");
                    p.OnclickPart();
                }

            }
        }

    }

    /// <summary>
    /// For the part the user returned from, shows the swap panel when it is unscored and is P01,
    /// P02 or P03 of L1. It also needs that part's swap feature on, a saved quit flag of 1, and no
    /// earlier swap for that part.
    /// </summary>
    public void CheckConditionSwapPartInL1Panel()
    {
        if (!Define.isUserVip() && listPart.Count > 0 && DataManager.Instance.jalnenixKeyInt.idPart != 0)
        {
            var part = listPart.FirstOrDefault(x => x.idPart == DataManager.Instance.jalnenixKeyInt.idPart);
            if (part != null)
            {
                if (part.scorePart == 0)
                {
                    string partCode = part.partCode;
                    if ("L1U01B01P01".Equals(partCode) && DataManager.Instance.jalnenixConfigAPI.isUsingSwapP1L1 && PlayerPrefs.GetInt(DataInfo.KEY_QUIT_PART_P1L1, -1) == 1 && !PlayerPrefs.HasKey(DataInfo.KEY_SWAP_PART_P1L1))
                    {
                        UsingFirebaseAnalytic.instance.TrackingSwapPart_View("SwapP1");
                        ShowSwapPartInL1Panel(partCode);
                    }
                    else if ("L1U01B01P02".Equals(partCode) && DataManager.Instance.jalnenixConfigAPI.isUsingSwapP2L1 && PlayerPrefs.GetInt(DataInfo.KEY_QUIT_PART_P2L1, -1) == 1 && !PlayerPrefs.HasKey(DataInfo.KEY_SWAP_PART_P2L1))
                    {
                        UsingFirebaseAnalytic.instance.TrackingSwapPart_View("SwapP2");
                        ShowSwapPartInL1Panel(partCode);
                    }
                    else if ("L1U01B01P03".Equals(partCode) && DataManager.Instance.jalnenixConfigAPI.isUsingSwapP3L1 && PlayerPrefs.GetInt(DataInfo.KEY_QUIT_PART_P3L1, -1) == 1 && !PlayerPrefs.HasKey(DataInfo.KEY_SWAP_PART_P3L1))
                    {
                        UsingFirebaseAnalytic.instance.TrackingSwapPart_View("SwapP3");
                        ShowSwapPartInL1Panel(partCode);
                    }
                }
            }
        }
    }

    public void ShowSwapPartInL1Panel(string part_Code)
    {
        var go = Instantiate(panelSwapPartInL1, canvas2.transform);
        go.GetComponent<SwapPartL1Panel>().PartCodeCurrent = part_Code;
    }

    /// <summary>
    /// Records the L1 difficulty by age type, marks the swap as used so the swap panel does not
    /// reappear for that part, remembers the code, and opens the part at position 0, 1 or 2 to
    /// match P01, P02 or P03.
    /// </summary>
    public void CheckPartCanSwap(string part_Code)
    {
        if (listPart.Count > 0 && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
        {
            if (Define.IsAgeTypeDefault())
            {
                PlayerPrefs.SetString(DataInfo.KEY_L1_TYPE, DataInfo.TYPE_L1_HART);
            }
            else
            {
                PlayerPrefs.SetString(DataInfo.KEY_L1_TYPE, DataInfo.TYPE_L1_EASY);
            }

            if ("L1U01B01P01".Equals(part_Code))
            {
                PlayerPrefs.SetInt(DataInfo.KEY_SWAP_PART_P1L1, 1);
                UsingFirebaseAnalytic.instance.TrackingSwapPart_Click("SwapP1");
                DataManager.Instance.jalnenixKeyString.usingSwapPartL1Code = part_Code;
                listPart[0]?.OnclickPart();
            }
            else if ("L1U01B01P02".Equals(part_Code))
            {
                PlayerPrefs.SetInt(DataInfo.KEY_SWAP_PART_P2L1, 1);
                UsingFirebaseAnalytic.instance.TrackingSwapPart_Click("SwapP2");
                DataManager.Instance.jalnenixKeyString.usingSwapPartL1Code = part_Code;
                listPart[1]?.OnclickPart();
            }
            else if ("L1U01B01P03".Equals(part_Code))
            {
                PlayerPrefs.SetInt(DataInfo.KEY_SWAP_PART_P3L1, 1);
                UsingFirebaseAnalytic.instance.TrackingSwapPart_Click("SwapP3");
                DataManager.Instance.jalnenixKeyString.usingSwapPartL1Code = part_Code;
                listPart[2]?.OnclickPart();
            }
        }
    }

    private void ShowUIEventTet2024()
    {
        Tet2024EventManager.CheckAndEnableEvent();
    }

    private void ShowNewDayTet2024Popup()
    {
    }

    /// <summary>
    /// True while the event runs and the day's value is at least 2.
    /// </summary>
    private bool CanShowCompletedPartTet2024Popup()
    {
        if (Tet2024EventManager.MIsEventAvalable && Tet2024EventManager.GetValuePerDay() >= 2)
        {
            return true;
        }
        return false;
    }

    private void ShowCompletedPartTet2024Popup()
    {
    }

    /// <summary>
    /// A popup entry goes to DEFAULT once everything is unlocked and to POPUP_HOME otherwise; the
    /// icon entry is tracked. The event scene loads in every case.
    /// </summary>
    public void OnGotoTet2024FromHome(bool isPopup)
    {
        if (isPopup)
        {
            if (Tet2024EventManager.IsUnlockedAll())
            {
                Tet2024EventManager.CurrentInput = Tet2024EventManager.CURRENT_PROCESS.DEFAULT;
            }
            else
            {
                Tet2024EventManager.CurrentInput = Tet2024EventManager.CURRENT_PROCESS.POPUP_HOME;
            }
        }
        else
        {
            Tet2024EventManager.CurrentInput = Tet2024EventManager.CURRENT_PROCESS.ICON_HOME;
            UsingFirebaseAnalytic.instance.Tet2024ClickIconHome();
        }
        Define.loadScene(Define.SCENE_TET_2024);
    }
    #region Handle Message Received

    /// <summary>
    /// Subscribed on enable and removed on disable, so a disabled home screen does not handle
    /// notifications.
    /// </summary>
    private void OnEnable()
    {
        UsingFirebaseAuth.instance.OnNotificationReceived += OnNotificationReceived;
    }

    private void OnDisable()
    {
        UsingFirebaseAuth.instance.OnNotificationReceived -= OnNotificationReceived;
    }

    private void OnNotificationReceived(string arg1)
    {
        StartCoroutine(PrepareToReceiveNotifyData(arg1));
    }

    /// <summary>
    /// Waits 0.1 s, then clears the pending notify data. Notifications are ignored while a part
    /// panel is open. An L1 reminder logs progress and recreates the intro with the code. A
    /// purchase suggestion logs for registered users and sends others to parent info.
    /// </summary>
    IEnumerator PrepareToReceiveNotifyData(string param)
    {
        yield return new WaitForSeconds(0.1f);
        UsingFirebaseAuth.instance.ResetNotifyDataReceive();

        if (PanelPart.activeSelf || panelPartTrial.activeSelf)
        {
            yield break;
        }
        else
        {
            if (!string.IsNullOrEmpty(param))
            {
                if (UsingFirebaseAuth.instance.IsRemindStudyL1New(param) && APIRequest.instance.IsFollowerSuggestLearnNotify())
                {
                    L1NewCheckProfileLearnLog(param);
                    if (mIntro != null)
                    {
                        Destroy(mIntro);
                    }
                    mIntro = Instantiate(Intro, canvas2.transform);
                    mIntro.transform.localScale = Vector2.one;
                    mIntro.transform.localRotation = Quaternion.identity;
                    mIntro.GetComponent<PanelIntro>().MNotifyCode = param;
                    yield break;
                }
                if (UsingFirebaseAuth.instance.IsSuggestToBuy(param) && APIRequest.instance.IsFollowerSuggestToMHBL())
                {
                    if (APIRequest.instance.IsRegisteredMHBL())
                    {
                        L1NewRegisteredMHBL(param);
                    }
                    else
                    {
                        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.FirebaseNotify;
                        StartCoroutine(delayOnClickInfoParent(1));
                        yield break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks the categories in order (gender, then P1, P2, P3) and only the first match runs. Each
    /// check logs a null click when the suggested step is already done; the P2 check, for example,
    /// needs more than one part with points.
    /// </summary>
    private void L1NewCheckProfileLearnLog(string inputCode = "")
    {
        if (UsingFirebaseAuth.instance.IsSuggestChoseGender(inputCode))
        {
            L1NewCheckGenderChosen(inputCode);
            return;
        }
        if (UsingFirebaseAuth.instance.IsSuggestLearnP1L1New(inputCode))
        {
            L1NewCheckLearnedP1(inputCode);
            return;
        }
        if (UsingFirebaseAuth.instance.IsSuggestLearnP2L1New(inputCode))
        {
            L1NewCheckLearnedP2(inputCode);
            return;
        }
        if (UsingFirebaseAuth.instance.IsSuggestLearnP3L1New(inputCode))
        {
            L1NewCheckLearnedP3(inputCode);
            return;
        }
    }

    private void L1NewRegisteredMHBL(string inputCode = "")
    {
        L1NewClickNotifyNull(inputCode);
    }

    private void L1NewCheckGenderChosen(string code = "")
    {
        if (APIRequest.instance.IsUpdatedGender())
        {
            L1NewClickNotifyNull(code);
        }
    }

    private void L1NewCheckLearnedP1(string code = "")
    {
        if (APIRequest.instance.IsInCurrentFirstLesson() && APIRequest.instance.PartNumbersHasPointInL1New() > 0)
        {
            L1NewClickNotifyNull(code);
        }
    }

    private void L1NewCheckLearnedP2(string code = "")
    {
        if (APIRequest.instance.IsInCurrentFirstLesson() && APIRequest.instance.PartNumbersHasPointInL1New() > 1)
        {
            L1NewClickNotifyNull(code);
        }
    }

    private void L1NewCheckLearnedP3(string code = "")
    {
        if (APIRequest.instance.IsInCurrentFirstLesson() && APIRequest.instance.PartNumbersHasPointInL1New() > 2)
        {
            L1NewClickNotifyNull(code);
        }
    }

    /// <summary>
    /// Logs the click under a fixed trigger name together with the notification code.
    /// </summary>
    private void L1NewClickNotifyNull(string notifyName = "")
    {
        Dictionary<string, string> row = new Dictionary<string, string>();
        row.Add("trigger_event", "Click_Normal_Noti_Null");
        row.Add("noti_name", notifyName);
        DataManager.Instance.SendNotifyLogToServer(row);
    }
    #endregion
    /// <summary>
    /// One-shot transfer: the static flag is copied only when true and is always reset, so it
    /// affects a single home load.
    /// </summary>
    public void CanAutoNextPartEnglish()
    {
        if (DailyLessonsForVipUser.canAutoNextPartEnglish)
        {
            canAutoNextPart = DailyLessonsForVipUser.canAutoNextPartEnglish;
        }
        DailyLessonsForVipUser.canAutoNextPartEnglish = false;
    }

    public void GoToFirstJalnenixCall()
    {
        // Opens directly the first type-4 lesson coded L1U01B02 that has no score yet; nothing
        // happens when there is none.
        if (listLesson.Exists(x => x.mTypeLesson == 4 && "L1U01B02".Equals(x.lesson_code) && x.scoreLesson <= 0))
        {
            Home_Lesson row = listLesson.FirstOrDefault(x => x.mTypeLesson == 4 && "L1U01B02".Equals(x.lesson_code) && x.scoreLesson <= 0);
            if (row != null)
            {
                row.OpenDirectLesson();
            }
        }
    }
}
