/*
 * Runs the math map scene: once the screen is landscape it loads the profile, then the level list,
 * then the current level's lessons, and builds lesson and level buttons from that data. Choosing a
 * lesson goes through the free, VIP and weekly limits in DoActionLesson to GoLearn, whose part
 * request ends in InitPart building the part carousel. Choosing a part goes through DoActionPart
 * and GoPart to the game list and the game scene. Progress is read from
 * APIRequest.instance.profileUser by level id string, while session state lives in
 * DataManager.Instance and PlayerPrefs. Popups and panels open through posted MATH_JALNENIX
 * events.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using IxtaNix;
using MATH_JALNENIX;
using ZalleBex;
using UnityEngine.Networking;
using System.Collections;
using Firebase.Analytics;
using UnityEngine.Android;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Cysharp.Threading.Tasks;

/// <summary>
/// Scene component that drives the lesson, part and level buttons of the map and the flow between
/// them. Awake stores the first instance in the static instance field, and OnDestroy sets that
/// field back to null.
/// </summary>
public class MathManager : MonoBehaviour
{
    [Header("UI for loading")]
    public bool isTestQuayManHinh;
    /// <summary>
    /// Parent for popups created here, such as the microphone prompt, the free-user gate and the
    /// sticker panel. Several flows also pass it to WaitingCycle as the spinner anchor.
    /// </summary>
    public Transform canvasPopup;
    /// <summary>
    /// Parent of the lesson report panel that DoActionPartReport instantiates.
    /// </summary>
    [SerializeField] GameObject Canvas;

    #region PanelScene
    [Header("Panel Scene")]
    [SerializeField] GameObject animStar;
    [SerializeField] GameObject guiding;
    #endregion

    #region Action
    public static System.Action<bool> actionOnMoveMHBLMath;
    public static System.Action<bool> actionOnMoveMHBLEnglish;
    public static System.Action<bool> actionOnMoveMHBLFlashsale;
    public static System.Action<bool> actionSeeMoreMathReport;
    public static System.Action<bool> actionPopupOnClickRegister;
    public static System.Action<bool> actionPopupOnClickThumbnail;
    public static System.Action<bool> actionOnClickVAS;
    public static System.Action<Vector2> actionMoveContent;
    /// <summary>
    /// The parameter lists of actionOnClickLesson, actionOnClickLevel and actionOnClickPart match
    /// DoActionLesson, DoActionLevel and DoActionPart in order, so those methods can be assigned to
    /// them.
    /// </summary>
    public static System.Action<int, string, string, int, bool, bool, int, bool, bool, int, bool> actionOnClickLesson;
    public static System.Action<int, int, bool, bool> actionOnClickLevel;
    public static System.Action<int, string, string, bool, bool, bool, int> actionOnClickPart;
    public static System.Action<bool> actionOnClickPartReport;
    public static System.Action<bool> actionObServerRegister;
    #endregion
    #region Lesson
    [Header("Lesson")]
    public List<MathLesson> mathLessons;
    /// <summary>
    /// Slots copied from MathLevelMap in GenerateMap. InitLesson creates at most one lesson per
    /// slot.
    /// </summary>
    public List<RectTransform> mathLessonRectTransform;
    public RectTransform mathLessonContent;
    public GameObject lessonPrefab;
    public GameObject lessonReportPrefab;
    public GameObject lessonReport;
    #endregion
    #region Part
    [Header("Part")]
    public List<MathPart> mathParts = new List<MathPart>();
    public RectTransform mathPartRectTransform;
    public GameObject partPrefab;
    public GameObject partReportPrefab;
    /// <summary>
    /// Holds the single report page that InitPart adds after the parts. Code here only ever reads
    /// index 0.
    /// </summary>
    public List<MathPartReport> mathPartReports = new List<MathPartReport>();
    public GameObject PopupMuteIOS;
    public GameObject popupQuyenTruyCapMicro;
    #endregion

    #region color
    public Sprite spLevelSelected, spLevelUnSelected;
    public Color32 colorSelected, colorUnSelected;

    #endregion
    #region Level
    [Header("Level")]
    public List<MathLevel> mathLevels;
    #endregion
    [SerializeField] private Text txtTitleLesson;

    public Sprite spPointSelected, spPointUnSelected;

    public MathListScrollView gameListScrollView;
    public ScrollHorizontalSnap horizontalSnap;

    /// <summary>
    /// Whole days from the stored Monday date to today, written by CheckStatusLessonPerWeek.
    /// </summary>
    private int totalDayMonday;
    /// <summary>
    /// Side result of isLimitLessonPerWeek: the checked lesson's idInList minus the idInList stored
    /// at week start. DoActionLesson and CanOpenLessonCurrentFromHomeScene read it right after
    /// calling that method.
    /// </summary>
    private int distanceLevelUnlock;
    /// <summary>
    /// Index into mathLessons of the lesson the map scrolls to. DoActionClickScrollToLevel passes
    /// it to SnapToPoint.
    /// </summary>
    public int currentLessonActive = 0;
    /// <summary>
    /// Page index in the part carousel, where the report page sits at mathParts.Count. It is passed
    /// to horizontalSnap.SetValue.
    /// </summary>
    public int currentPartActive = 0;
    /// <summary>
    /// Seconds before the Invoke of AutoNextPart that InitPart schedules.
    /// </summary>
    [SerializeField] private int timeAutoNextPart = 3;
    /// <summary>
    /// Seconds AutoNextPartReport waits before unlocking the report page. It then waits one more
    /// second before opening it.
    /// </summary>
    [SerializeField] private int timeAutoNextPartReport = 2;

    /// <summary>
    /// Computed once in ConfigMath from isOpenPart. CallbackListPart shows the snow intro only when
    /// it is true.
    /// </summary>
    private bool isOpenPartLesson = false;
    /// <summary>
    /// When true, CheckPopupAlive leaves objPopup in place. CheckShowPopupFirstOpenMath and
    /// CheckShowSpecialPackageWhenBack set it before posting their popups.
    /// </summary>
    public bool isIgnoreDestroyPopup = false;
    public GameObject objPopup;
    /// <summary>
    /// idInList of the lesson last sent to GoLearn, or -1 before any lesson is chosen. GoPart uses
    /// it to track the first part of lesson 1.
    /// </summary>
    public int lessonIdInList = -1;
    public GameObject mObjIntro;

    /// <summary>
    /// The lesson InitLesson marks as the one to play next. It stays null when no lesson qualifies,
    /// and several checks return early in that case.
    /// </summary>
    public MathLesson mathLessonCurrent;
    public MathPart mathPartCurrent;
    /// <summary>
    /// Part unlocked next by the second pass in InitPart. AutoNextPart falls back to the first part
    /// when this is null.
    /// </summary>
    public MathPart mathPartNext;
    /// <summary>
    /// Handle of the AutoNextPartReport coroutine, so that OnClickBackToLesson can stop it before
    /// the report list is cleared.
    /// </summary>
    Coroutine autoNextPartCorotine;
    public MuteSwitchDetector detector;
    public OpenAppSettingController openAppSettingController;

    [SerializeField] private GameObject objMap;

    public static MathManager instance;

    /// <summary>
    /// Keeps only the first instance; a later component does not replace it.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

    }
    /// <summary>
    /// Drops the level list and prefab references and clears the static instance, whichever object
    /// registered it.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < mathLevels.Count; i++)
        {
            mathLevels[i] = null;
        }

        mathLevels.Clear();
        partPrefab = null;
        mObjIntro = null;
        instance = null;
    }
    /// <summary>
    /// Start only wires the map slots and registers ConfigMath. The rest of the load chain begins
    /// when MathUIManager invokes that callback with true.
    /// </summary>
    void Start()
    {
        GenerateMap();
    }

    /// <summary>
    /// Win32 imports used by ConfigMath to act on the active window in the Windows player and the
    /// editor.
    /// </summary>
    [DllImport("user32.dll")] private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);
    [DllImport("user32.dll")] private static extern System.IntPtr GetActiveWindow();

    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    public static extern System.IntPtr FindWindow(string className, string windowName);
    
    #region Init
    /// <summary>
    /// Does nothing when isInit is false. ScreenRotate starts the asynchronous chain that ends in
    /// the profile, level and lesson requests. The remaining lines run at once and reset
    /// per-session routing state in DataManager.Instance.
    /// </summary>
    private void ConfigMath(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        ScreenRotate();

        SoundManager.instance.ChangeMusicEn();
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // An nCmdShow of 3 maximizes the active window.
            ShowWindow(GetActiveWindow(), 3);
        }
        // Keeps the screen awake, syncs to every second vertical blank and sets a 100 fps target.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 2;
        Application.targetFrameRate = 100;

        // The math loading screen is used for any of these: a stored lesson id, a QUIT state, a
        // typePopupRequireVipMath of NONE, or a PART, REPORT or LEVEL move. Only the remaining
        // cases, such as POPUP_1 with no lesson and no move, show the snow loader.
        if (DataManager.Instance.getIdLesson() != 0 || DataManager.Instance.jalnenixState.stateGame == STATE_GAME.QUIT || DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath == POPUP_VIP.NONE
            || DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.PART || DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.REPORT || DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.LEVEL)
        {
            PostEventShowLoadingMath(true);
            PostEventShowLoaddingSnow(false);
        }
        else
        {
            PostEventShowLoaddingSnow(true);
        }

        // Must be read here, before OpenPartAuto resets typeMoveMHBL and typePopupRequireVipMath
        // to NONE, because isOpenPart depends on both values.
        isOpenPartLesson = isOpenPart();

        // Marks math as the active context and clears return routing left by earlier scenes.
        // countLoadHome counts each init.
        DataManager.Instance.jalnenixState.stateGameThread = STATE_DOWNLOAD_THREAD.MATH;
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.NONE;
        DataManager.Instance.jalnenixState.typeAtiveCode = TYPE_ACTIVE_CODE.ENGLISH;
        DataManager.Instance.jalnenixMathConfig.isClickBackPart = false;
        DataManager.Instance.jalnenixMathConfig.countLoadHome++;
        PlayerPrefs.SetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.NO);

        DataManager.Instance.GetNumGameFreeUser();
        DataManager.Instance.GetValueRemoteMathActiveMHBL();

        // These counts run before screenRotation sends the profile request, so they use whatever
        // profile data APIRequest.instance already holds. CheckShowTutorial and
        // CanOpenLessonCurrentFromDailyPopup read countPartPlayed.
        CheckTotalPartPlayed();
        CheckTotalLessonPlayed();
        StartCoroutine(APIRequest.instance.ApiGetStickerTopicMath(CallbackListStickerTopic));
    }
    /// <summary>
    /// Copies the slot list from the MathLevelMap on objMap. It then registers ConfigMath with the
    /// first MathUIManager found in the scene.
    /// </summary>
    void GenerateMap()
    {
        GameObject objMaps = objMap;
        MathLevelMap mapConfig = objMaps.GetComponent<MathLevelMap>();
        mathLessonRectTransform = mapConfig.mathLessonRectTransform;
        FindObjectOfType<MathUIManager>().RegisterActionInit(ConfigMath);
    }

    private void CheckStatusLessonPerWeek()
    {
        //check xem dc qua tuan moi hay chua
        if (PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH) != "")
        {
            // The stored value is the Monday that ends the current week. Once today reaches or
            // passes it, the Monday key and the week-start lesson are removed, so
            // isLimitLessonPerWeek starts counting again. A new Monday is stored on the next call.
            DateTime nowday = DateTime.Now.Date;
            DateTime temp = Convert.ToDateTime(PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH));
            TimeSpan span = nowday - temp;
            totalDayMonday = span.Days;
            if (totalDayMonday >= 0)
            {
                PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, "");
                PlayerPrefs.DeleteKey(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH);
                return;
            }
            if (PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH, "") == "")
            {
                int daysToAdd = 7;
                if (DateTime.Today.DayOfWeek != DayOfWeek.Monday)
                {
                    daysToAdd = ((int)DateTime.Today.DayOfWeek * -1 + 1 + 7) % 7;
                }
                DateTime oneSaturday = DateTime.Today.AddDays(daysToAdd);
                // Written with DateTime.ToString and read back with Convert.ToDateTime, so both
                // use the current culture's date format.
                PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, oneSaturday.ToString());
            }
        }
        else
        {
            if (PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH, "") == "")
            {
                // daysToAdd gives the next Monday strictly after today. Wednesday (3) gives (-3 +
                // 1 + 7) % 7 = 5, Sunday (0) gives 8 % 7 = 1, and Monday keeps 7.
                int daysToAdd = 7;
                if (DateTime.Today.DayOfWeek != DayOfWeek.Monday)
                {
                    daysToAdd = ((int)DateTime.Today.DayOfWeek * -1 + 1 + 7) % 7;
                }
                DateTime oneSaturday = DateTime.Today.AddDays(daysToAdd);
                PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, oneSaturday.ToString());
            }
        }
    }

    /// <summary>
    /// B2B code users and a disabled remote flag get nothing, and new free math users always get
    /// popup 2. Other users without VIP math get it only after pressing back from the part panel.
    /// They are skipped when NonVipInstall.isNone, the user is not VIP,
    /// profileUser.is_new_class_version_over_2025 is set and NonVipInstall.IsRegisteredMHBL is
    /// true.
    /// </summary>
    void CheckShowMathMHBL()
    {
        if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
            return;

        if (!DataManager.Instance.isRemoteMathMHBLActive())
            return;

        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            PostEventOpenMathMHBLPopup2();
            return;
        }

        if (!Define.isUserVipMath())
        {
            if (DataManager.Instance.jalnenixMathConfig.isClickBackPart)
            {
                if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
                {
                    return;
                }
                PostEventOpenMathMHBLPopup2();
            }
        }
    }

    /// <summary>
    /// New free math users have the gift hidden on their registration day and shown otherwise, and
    /// plain free users see it. VIP users without math see it only when the remote flag and
    /// isShowMHBLMath are both on. VIP math users match no branch, so no event is posted and the
    /// button keeps its state.
    /// </summary>
    void CheckShowGiftMHBL()
    {
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            if (APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
            {
                Debug.LogError("off mhbl math 1");
                PostEventShowGift(false);
                return;
            }
            else
            {
                PostEventShowGift(true);
                return;
            }
        }
        else
        {
            if (Define.isUserFree())
            {
                PostEventShowGift(true);
                return;
            }
            else if (Define.isUserVip() && !Define.isUserVipMath())
            {
                if (DataManager.Instance.isRemoteMathMHBLActive())
                {

                    if (DataManager.Instance.isShowMHBLMath())
                    {
                        PostEventShowGift(true);
                        return;
                    }
                    else
                    {
                        Debug.LogError("off mhbl math 2222");
                        PostEventShowGift(false);
                        return;
                    }
                }
                else
                {
                    Debug.LogError("off mhbl math 3333");
                    PostEventShowGift(false);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A positive vipDayMath shows the VIP math state. Zero or less posts the non-VIP state and
    /// also hides the English suggestion.
    /// </summary>
    void CheckVipMath()
    {
        if (DataManager.Instance.jalnenixKeyProfile.vipDayMath > 0)
        {
            PostEventVipMath(true);
        }
        else
        {
            PostEventVipMath(false);
            PostEventShowMHBLEnglish(false);
        }
    }

    /// <summary>
    /// Does nothing unless the special math package is enabled in the API config. When it is, the
    /// VAS button shows only for users who are both VIP and VIP math.
    /// </summary>
    public void CheckShowSpecialPackage()
    {
        if (!DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageMath)
        {
            return;
        }

        if (Define.isUserVip() && Define.isUserVipMath())
        {
            PostEventShowButtonVAS(true);
        }
        else
        {
            PostEventShowButtonVAS(false);
        }
    }

    /// <summary>
    /// Refreshes the home buttons. It runs after the profile loads and again each time the user
    /// returns from the part panel.
    /// </summary>
    public void CheckShowButton()
    {
        CheckVipMath();
        CheckShowGiftMHBL();

        if (DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageMath)
        {
            CheckShowSpecialPackage();
            CheckShowSpecialPackageWhenBack();
            CheckShowSuggestSpecialPackage();
        }

        CheckShowIconUpdateApp();
    }
    public void CheckShowIconUpdateApp()
    {
        if (string.IsNullOrEmpty(DataManager.Instance.jalnenixKeyString.verisonSuggestApp))
        {
            return;
        }
        // CompareTo compares the version strings as text, not by numeric parts. A positive result
        // means the suggested version sorts after Application.version; for example "2.1.0" against
        // "2.0.5" is positive and shows the icon.
        int hienTaiXuatHienTiengAnh = DataManager.Instance.jalnenixKeyString.verisonSuggestApp.CompareTo(Application.version);

        if (hienTaiXuatHienTiengAnh > 0)
        {
            PostEventShowIconUpdatetApp(true);
        }
        else
        {
            PostEventShowIconUpdatetApp(false);
        }
    }
    public void CheckShowLineAlert()
    {
        if (!MHBLJalnenixPro.isShowLineAlert())
        {
            return;
        }

        var alertMath = PlayerPrefs.GetString(DataInfo.KEY_IGNORE_LINE_ALERT_MATH);
        var alertEng = PlayerPrefs.GetString(DataInfo.KEY_IGNORE_LINE_ALERT_ENGLISH);

        if (Define.getNameScene().Equals(Define.SCENE_HOME) && alertEng.Equals(DataInfo.YES))
        {
            return;
        }

        if (Define.getNameScene().StartsWith("Math_") && alertMath.Equals(DataInfo.YES))
        {
            return;
        }
    }
    /// <summary>
    /// Any parentGateMathSceneMove value other than NONE also makes AutoNextPart cancel its pending
    /// call.
    /// </summary>
    public void OnClickParentGate()
    {
        DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.ON_CLICK_VAS;
        PostEventShowParentGate(true);
    }
    /// <summary>
    /// Shows a spinner on canvasPopup for half a second. It then records in PlayerPrefs that the
    /// package was shown and posts the event; tracking is optional.
    /// </summary>
    public void ShowSpecialPackage(bool isTracking)
    {
        WaitingCycle.WaitingForResponse(canvasPopup.transform);
        TaskUtil.Delay(this, () =>
        {
            WaitingCycle.HideCycle();
            if (isTracking)
            {
                UsingFirebaseAnalytic.instance.TrackingShowEventHome();
            }
            PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_SPECIAL_PACKAGE, DataInfo.YES);

            PostEventShowSpecialPackage();
        }, 0.5f);
    }
    /// <summary>
    /// Reopens the special package when returning with a remembered page, that is,
    /// currentPageSpecialPackage other than -1. This needs a VIP user, the 2024 summer package flag
    /// and Define.isVietNamVersion, with review mode off. isIgnoreDestroyPopup then keeps objPopup
    /// alive.
    /// </summary>
    public void CheckShowSpecialPackageWhenBack()
    {
        if (SpecialPackage.currentPageSpecialPackage == -1 || !Define.isUserVip()
            || !DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 || !Define.isVietNamVersion() || DataManager.Instance.jalnenixKeyBool.isReview)
        {
            return;
        }
        isIgnoreDestroyPopup = true;
        PostEventShowSpecialPackage();
    }
    public void CheckShowSuggestSpecialPackage()
    {
        if (SpecialPackage.isAllowShowPopupSuggestSpecialPackage())
        {
            Debug.Log("has show suggest special");
            UsingFirebaseAnalytic.instance.TrackingSuggestShowEventHome();
            PostEventShowSuggestSpecialPackage();
        }
    }
    /// <summary>
    /// True when the lesson is at least getMaxLessonPerWeek positions past the week's starting
    /// lesson: start 3, limit 2 and lesson 5 give 2 &gt;= 2, so the lesson is locked. Without a
    /// stored start, the default 100 makes the distance negative for ordinary idInList values. Full
    /// VIP math returns false without updating distanceLevelUnlock.
    /// </summary>
    bool isLimitLessonPerWeek(int _idLessonCurrent)
    {
        if (DataManager.Instance.jalnenixMathConfig.isVipMathFull())
        {
            return false;
        }

        int idLesson = PlayerPrefs.GetInt(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH, 100);
        distanceLevelUnlock = _idLessonCurrent - idLesson;
        if (_idLessonCurrent - idLesson >= DataManager.Instance.getMaxLessonPerWeek())
            return true;
        return false;
    }

    /// <summary>
    /// True when the user returns to an unfinished lesson, meaning a lesson id is set and neither
    /// its final part nor the lesson is complete. It is also true when no VIP popup is required, or
    /// when the scene was entered for a PART, REPORT or LEVEL move.
    /// </summary>
    bool isOpenPart()
    {
        if ((DataManager.Instance.getIdLesson() != 0 && !DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath && !DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath)
            || DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath == POPUP_VIP.NONE
            || DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.PART
            || DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.REPORT
            || DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.LEVEL)
        {
            return true;
        }
        return false;
    }
    void ScreenRotate()
    {
        StartCoroutine(screenRotation());
    }
    IEnumerator screenRotation()
    {
        // In portrait, the first scaler gets a 750 x 1334 reference matched on width before the
        // switch to landscape.
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            FullScreen.instance.scalers[0].referenceResolution = new Vector2(750, 1334);
            FullScreen.instance.scalers[0].matchWidthOrHeight = 0;
        }
        FullScreen.instance.ShowLandScapeLeft(true);

        if (!isTestQuayManHinh)
        {
            yield return new WaitUntil(() => Screen.orientation == ScreenOrientation.LandscapeLeft);
        }
        
        yield return new WaitForSeconds(0.5f);
       // The profile request is the next link in the load chain; CallbackApiProfileUser goes on to
       // the level and lesson requests.
       StartCoroutine(APIRequest.instance.ApiProfileUser(CallbackApiProfileUser));
    }

    /// <summary>
    /// Returns true at the first lesson of the level below 80 points. For a level other than the
    /// current one it also stores that level and lesson key; for the current level both fields keep
    /// their previous values. Keys go through int.Parse, so a non-numeric key throws.
    /// </summary>
    private bool hasUnder3Star(KeyValuePair<string, LevelInfo> child)
    {
        foreach (var lesson in child.Value.lessonPoints)
        {
            if ((int)lesson.Value < 80)
            {
                if (int.Parse(child.Key) != DataManager.Instance.getIdLevel())
                {
                    _levelHasLessonUnder3Star = Define.getLevelByLevelIdMath(int.Parse(child.Key));
                    DataManager.Instance.jalnenixMathConfig.indexLessonHasUnder3Star = int.Parse(lesson.Key);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans levels in dictionary order and stops at the first with a low lesson. The reset after
    /// each clean level leaves -1 when none is found, and any exception, such as missing profile
    /// data or a bad key, also gives -1.
    /// </summary>
    public void GetLevelHasLessonUnder3Star()
    {
        try
        {
            foreach (var child in APIRequest.instance.profileUser.data.levelInfosMath)
            {
                if (hasUnder3Star(child)) return;
                _levelHasLessonUnder3Star = -1;
            }
        }
        catch (Exception)
        {
            _levelHasLessonUnder3Star = -1;
        }
    }

    #endregion
    #region Lesson
    /// <summary>
    /// A value of -1 means no level with a low-scored lesson was found. Any other value makes
    /// DoActionLesson block lesson 1 of levels 6 and 7 with the three-star event.
    /// </summary>
    public int _levelHasLessonUnder3Star = -1;
    /// <summary>
    /// Builds one MathLesson per map slot from the first unit of dataUnitMath, taking lock, first,
    /// complete and star state from the current level's profile entry. A second pass unlocks the
    /// lesson after a finished one. The method may then record the week's starting lesson. Last, it
    /// runs follow-up checks in a fixed order, since later checks read mathLessonCurrent and flags
    /// set by earlier ones.
    /// </summary>
    void InitLesson()
    {
        if (APIRequest.instance.dataUnitMath == null || APIRequest.instance.dataUnitMath.data == null || APIRequest.instance.dataUnitMath.data.Count == 0)
        {
            return;
        }
        int count = APIRequest.instance.dataUnitMath.data[0].lessons.Count;

        // Lessons beyond the number of slots are not shown; 12 lessons with 10 slots builds 10.
        count = count > mathLessonRectTransform.Count ? mathLessonRectTransform.Count : count;

        for (int i = 0; i < count; i++)
        {
            GameObject lessonCp = Instantiate(lessonPrefab, mathLessonRectTransform[i]);

            lessonPrefab.transform.localRotation = Quaternion.identity;
            MathLesson _lesson = lessonCp.GetComponent<MathLesson>();
            mathLessons.Add(_lesson);
            // DoActionLesson is the click handler for every lesson built here.
            _lesson.RegisterAction(DoActionLesson);
            _lesson.transform.localScale = Vector3.one;
            int idUnit = APIRequest.instance.dataUnitMath.data[0].info.id;
            int idLesson = APIRequest.instance.dataUnitMath.data[0].lessons[i].id;
            string lessonCode = APIRequest.instance.dataUnitMath.data[0].lessons[i].lessonCode;
            int star = 0;

            if (APIRequest.instance.dataUnitMath.data[0].lessons[i].sticker != null)
            {
                int idSticker = APIRequest.instance.dataUnitMath.data[0].lessons[i].sticker.id;
                _lesson.SetSticker(idSticker);
            }

            _lesson.ShowName(APIRequest.instance.dataUnitMath.data[0].lessons[i].name);
            _lesson.ShowAvatar(APIRequest.instance.dataUnitMath.data[0].lessons[i].imgLearned);
            // idInList is 1-based (i + 1), while mathLessons and currentLessonActive use the
            // 0-based i.
            _lesson.SetLessonId(idLesson, i + 1);
            _lesson.SetUnitId(idUnit);
            _lesson.SetFinal(false);
            _lesson.SetLessonCode(lessonCode);
            // The final flag compares with the full lesson count. When slots cut the list, no
            // shown lesson is marked final.
            if (i == APIRequest.instance.dataUnitMath.data[0].lessons.Count - 1)
            {
                _lesson.SetFinal(true);
            }
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                {
                    // Progress is kept per level under the level id as a string. A lesson counts
                    // as finished (green) when its id string is in lessonFinished, and its stars
                    // come from its rounded lessonPoints value.
                    if (APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                    {
                        bool isGreen = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Exists(x => x.Equals(idLesson.ToString()));
                        DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].isFinishedLevel;
                        if (isGreen)
                        {
                            star = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].lessonPoints[idLesson.ToString()]);
                        }
                        // The first lesson gets SetLessonFirst instead of a lock. When it is
                        // unfinished it becomes mathLessonCurrent and receives the star and guide
                        // effects.
                        if (i == 0)
                        {
                            _lesson.SetLessonFirst(isGreen);
                            if (!isGreen)
                            {
                                mathLessonCurrent = _lesson.GetComponent<MathLesson>();
                                DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                                _lesson.ShowAnimStar(animStar);
                                _lesson.ShowGuding(guiding);
                            }
                        }
                        else
                        {
                            _lesson.ShowLock(!isGreen);
                            _lesson.SetCurrentActive(isGreen);
                            _lesson.SetComplete(isGreen);
                            _lesson.ShowStar(Define.getStarByPoint(star));
                        }
                        _lesson.ShowStar(Define.getStarByPoint(star));
                    }
                    else
                    {
                        // With no entry for the current level, lesson 1 opens only when this is
                        // the next level to play, meaning completed levels + 1 equals the current
                        // level (2 completed, level 3). Otherwise every lesson is locked with zero
                        // stars.
                        if (i == 0)
                        {
                            if (APIRequest.instance.GetCountLevelCompleteMath() + 1 == DataManager.Instance.getLevel())
                            {
                                _lesson.SetLessonFirst(false);
                                mathLessonCurrent = _lesson.GetComponent<MathLesson>();
                                DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                                _lesson.ShowAnimStar(animStar);
                                _lesson.ShowGuding(guiding);
                            }
                            else
                            {
                                _lesson.ShowLock(true);
                                _lesson.ShowStar(0);
                            }
                        }
                        else
                        {
                            _lesson.ShowLock(true);
                            _lesson.ShowStar(0);
                        }
                    }
                }
                else
                {
                    // Same rule as above when the profile has no level map at all.
                    if (i == 0)
                    {
                        if (APIRequest.instance.GetCountLevelCompleteMath() + 1 == DataManager.Instance.getLevel())
                        {
                            _lesson.SetLessonFirst(false);
                            mathLessonCurrent = _lesson.GetComponent<MathLesson>();
                            DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                            _lesson.ShowAnimStar(animStar);
                            _lesson.ShowGuding(guiding);
                        }
                        else
                        {
                            _lesson.ShowLock(true);
                            _lesson.ShowStar(0);
                        }
                    }
                    else
                    {
                        _lesson.ShowLock(true);
                        _lesson.ShowStar(0);
                    }
                }
            }
            else
            {
                // Same rule again when profile data is missing entirely.
                if (i == 0)
                {
                    if (APIRequest.instance.GetCountLevelCompleteMath() + 1 == DataManager.Instance.getLevel())
                    {
                        _lesson.SetLessonFirst(false);
                        _lesson.ShowAnimStar(animStar);
                        _lesson.ShowGuding(guiding);
                        mathLessonCurrent = _lesson.GetComponent<MathLesson>();
                        DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                    }
                    else
                    {
                        _lesson.ShowLock(true);
                        _lesson.ShowStar(0);
                    }
                }
                else
                {
                    _lesson.ShowLock(true);
                    _lesson.ShowStar(0);
                }
            }
        }
        if (APIRequest.instance.profileUser.data != null)
        {
            // Walks neighbouring pairs, and wherever a finished lesson is followed by an
            // unfinished one, the next lesson is unlocked and made current. Finished lessons at
            // indexes 0–2 with index 3 unfinished give currentLessonActive 3. The loop does not
            // stop, so with several such gaps the last one wins.
            for (int i = 0; i < count - 1; i++)
            {
                int idLesson = APIRequest.instance.dataUnitMath.data[0].lessons[i].id;
                int idLessonNext = APIRequest.instance.dataUnitMath.data[0].lessons[i + 1].id;
                if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                    {
                        bool isGreen = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Exists(x => x.Equals(idLesson.ToString()));
                        bool isGreenNext = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Exists(x => x.Equals(idLessonNext.ToString()));
                        if (isGreen && !isGreenNext)
                        {
                            mathLessons[i + 1].ShowLock(false);
                            mathLessons[i + 1].SetCurrentActive(true);
                            mathLessons[i + 1].ShowAnimStar(animStar);
                            mathLessons[i + 1].ShowGuding(guiding);
                            mathLessonCurrent = mathLessons[i + 1].GetComponent<MathLesson>();
                            DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                            currentLessonActive = i + 1;
                        }
                    }
                }
            }
        }

        // Runs right after the final part of an unfinished lesson is completed. It records that
        // lesson as the week's starting point unless a start is already stored or this is lesson 1
        // of level 1, and isLimitLessonPerWeek counts from it.
        if (!DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath
            && DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath
            && DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED
            && DataManager.Instance.getIdLesson() != 0)
        {
            MathLesson _lesson = mathLessons.Find(x => x.idLesson.Equals(DataManager.Instance.getIdLesson()));

            if (_lesson != null && !PlayerPrefs.HasKey(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH))
            {
                if (!(DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1
                        && DataManager.Instance.jalnenixMathConfig.isLesson1))
                {
                    
                    PlayerPrefs.SetInt(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH, _lesson.idInList);
                   

                }
            }
        }



        // Order matters here. CheckLimitPartsForMathFreeUser and CheckMathLessonCurrent need
        // mathLessonCurrent, and CheckStatusLessonPerWeek may clear the week start before
        // CheckMathLessonCurrent reads it. CheckOpenPanelPart may then reopen a lesson using the
        // flags set above.
        gameListScrollView.setUp();
        CheckLimitPartsForMathFreeUser();
        CheckStatusLessonPerWeek();
        CheckMathLessonCurrent();
        CheckOpenPanelPart();
        CheckCongratulationLevel();
        CheckShowTutorial();
        CheckShowPopupFirstOpenMath();
    }
    /// <summary>
    /// Sets isIgnoreLimitLesson when the current lesson is the last content lesson or past the
    /// weekly limit, and refreshes distanceLevelUnlock as a side effect. GoLearn clears the flag
    /// again.
    /// </summary>
    void CheckMathLessonCurrent()
    {
        if (mathLessonCurrent == null)
        {
            return;
        }
        if (mathLessonCurrent.idInList == DataManager.Instance.getMaxLessonContentMath())
        {
            DataManager.Instance.jalnenixMathConfig.isIgnoreLimitLesson = true;
        }
        if (isLimitLessonPerWeek(mathLessonCurrent.idInList))
        {
            DataManager.Instance.jalnenixMathConfig.isIgnoreLimitLesson = true;
        }
    }
    /// <summary>
    /// Applies only to a user with no part played on level 1 or below, and needs mathLessons[0] to
    /// exist. The step flag ends up read from PlayerPrefs. While that stored step is not YES, the
    /// first tutorial step is posted after 1.5 seconds.
    /// </summary>
    void CheckShowTutorial()
    {
        if (DataManager.Instance.jalnenixMathConfig.countPartPlayed < 1 && DataManager.Instance.getLevel() <= 1)
        {
            if (mathLessons[0].isComplete || DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
            {
                DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false;
                DataManager.Instance.jalnenixMathConfig.isCompleteStepTutorial = true;
            }
            if (!mathLessons[0].isComplete)
            {
                // The alert shows while lesson 1 is unfinished and the part tutorial key still
                // holds NO.
                DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = PlayerPrefs.GetString(DataInfo.COMPLETE_PART_TUTORIAL_MATH, DataInfo.NO).Equals(DataInfo.NO) ? true : false;
            }
            else
            {
                DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false;
            }
            DataManager.Instance.jalnenixMathConfig.isCompleteStepTutorial = PlayerPrefs.GetString(DataInfo.COMPLETE_STEP_TUTORIAL_MATH, DataInfo.NO).Equals(DataInfo.YES) ? true : false;

            if (!DataManager.Instance.jalnenixMathConfig.isCompleteStepTutorial)
            {
                TaskUtil.Delay(this, () =>
                {
                    PostEventMathTutorial(TYPE_TUTORIAL_STEP.STEP_1);
                }, 1.5f);
            }
        }
    }

    /// <summary>
    /// Applies only when arriving from MIMI_HOME, and consumes that value. After the welcome voice
    /// is queued, the daily popups fire at most once per calendar day by comparing today as
    /// "ddMMyyyy" with the stored key. Both branches share the key, so the first to fire on a day
    /// blocks the other.
    /// </summary>
    void CheckShowPopupFirstOpenMath()
    {
        if (DataManager.Instance.jalnenixMathConfig.streamToMath == STREAM_TO_MATH_SCENE.MIMI_HOME)
        {
            DataManager.Instance.jalnenixMathConfig.streamToMath = STREAM_TO_MATH_SCENE.NONE;

            StartCoroutine(PlayWelcome());

            if (mathLessons[0].isComplete)
            {
                if (!Define.isUserVipMath())
                {
                    if (!DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B && DataManager.Instance.isRemoteMathMHBLActive() && DataManager.Instance.isShowMHBLMath())
                    {
                        string today = System.DateTime.Today.ToString("ddMMyyyy");
                        string isFirstTimeOpenMath = PlayerPrefs.GetString(DataInfo.KEY_FISRT_TIME_OPEN_MATH, "");
                        if (!today.Equals(isFirstTimeOpenMath))
                        {
                            PlayerPrefs.SetString(DataInfo.KEY_FISRT_TIME_OPEN_MATH, today);
                            isIgnoreDestroyPopup = true;
                            DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathNewDay;
                            PostEventOpenMathMHBLPopup2();
                        }
                    }
                }

                if (RemindLessonsForFreeUser.IsFreeUserMathNew())
                {
                    if (!APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
                    {
                        string today = System.DateTime.Today.ToString("ddMMyyyy");
                        string isFirstTimeOpenMath = PlayerPrefs.GetString(DataInfo.KEY_FISRT_TIME_OPEN_MATH, "");
                        if (!today.Equals(isFirstTimeOpenMath))
                        {
                            PlayerPrefs.SetString(DataInfo.KEY_FISRT_TIME_OPEN_MATH, today);
                            isIgnoreDestroyPopup = true;
                            DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathNewDayFree;
                            PostEventNewDayForFreeUserMath();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Users without VIP math go straight to OpenPartAuto. VIP math users also get a
    /// half-second-delayed scroll to the current lesson, or to the last lesson of a completed
    /// level. The final-part flag is cleared only after OpenPartAuto has read it.
    /// </summary>
    void CheckOpenPanelPart()
    {
        if (!Define.isUserVipMath())
        {
            OpenPartAuto();
        }
        else
        {
            TaskUtil.Delay(this, () =>
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                {
                    DoActionClickScrollToLevel();
                }
                else
                {
                    currentLessonActive = APIRequest.instance.dataUnitMath.data[0].lessons.Count - 1;
                    DoActionClickScrollToLevel();
                }

            }, 0.5f);
            OpenPartAuto();

            DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath = false;
        }
    }
    /// <summary>
    /// Decides whether to reopen a lesson's part panel on arrival. All three Can... helpers run
    /// before the OR, so the one matching streamToMath resets it to NONE. It may fill the lesson
    /// fields in DataManager even when another flag is already true.
    /// </summary>
    public void OpenPartAuto()
    {
        bool stateComplete = DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED;
        bool stateQuit = DataManager.Instance.jalnenixState.stateGame == STATE_GAME.QUIT;
        bool stateVip1 = DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath == POPUP_VIP.POPUP_1;
        bool sateMoveMHBLPart = DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.PART;
        bool sateMoveMHBLReport = DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.REPORT;
        bool isOpenLessonAutoWhenLock = DataManager.Instance.jalnenixMathConfig.isOpenLessonAutoWhenLock;
        bool canOpenStudyingLesson = CanOpenLessonCurrentFromHomeScene();
        bool canOpenManualLesson = CanOpenLessonCurrentFromDailyPopup();
        bool canOpenStickerLesson = CanOpenLessonCurrentFromStickerScene();
        bool flagOpenPart = stateComplete || stateQuit || stateVip1 || sateMoveMHBLPart || isOpenLessonAutoWhenLock || sateMoveMHBLReport || canOpenStudyingLesson || canOpenManualLesson || canOpenStickerLesson;

        // Reopening replays DoActionLesson with the stored lesson and isOpenPartAuto set to true.
        // The lesson limits are checked again and idLessonInList keeps its stored value.
        if (DataManager.Instance.getIdLesson() > 0 && flagOpenPart)
        {
            PostEventShowAlert(false);
            ShowGUidingPart1Lesson1Level1(false);
            // The page count given to the carousel includes the report page after the parts.
            horizontalSnap.SetValue(currentPartActive, mathParts.Count + 1);
            horizontalSnap.enabled = true;
            PostEventShowLoaddingSnow(false);
            DoActionLesson(DataManager.Instance.getIdLesson(), DataManager.Instance.getTitleLesson(), DataManager.Instance.GetLessonCodeMath(),
                           DataManager.Instance.getIdUnit(), true, DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath,
                           DataManager.Instance.jalnenixMathConfig.idLessonInList, false, DataManager.Instance.jalnenixMathConfig.isLessonFinal,
                           DataManager.Instance.jalnenixMathConfig.numStarLesson, true);

            if (mathLessonCurrent != null)
            {
                DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 = mathLessonCurrent.idInList == 1 && DataManager.Instance.getLevel() == 1;
                DataManager.Instance.jalnenixMathConfig.isLesson1 = mathLessonCurrent.idInList == 1;
            }


            DataManager.Instance.jalnenixMathConfig.isOpenLessonAutoWhenLock = false;
            // The report page opens by itself only right after the final part of an unfinished
            // lesson was completed for the first time. It does not when the user came back from
            // the report.
            if (DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath
                && !DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath && !DataManager.Instance.jalnenixMathConfig.isPartCurrentCompleteMath
                && !DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious && !DataManager.Instance.jalnenixMathConfig.isClickBackPartReport && DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED)
            {
                autoNextPartCorotine = StartCoroutine(AutoNextPartReport());
            }

            // Scrolls the map to currentLessonActive half a second later unless the level is
            // complete.
            TaskUtil.Delay(this, () =>
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                {
                    DoActionClickScrollToLevel();
                }

            }, 0.5f);

            if (canOpenStudyingLesson)
            {
                StartCoroutine(PlayWelcome());
            }
        }
        else
        {

            // Returning from a LEVEL move reopens the level panel with isBackFromMHBL set to true,
            // which suppresses the popups in OnClickToLevelNow. The LEVEL value that method sets
            // again is cleared at the end of this method.
            if (DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.LEVEL)
            {
                DataManager.Instance.jalnenixMathConfig.isIgnoreShowMHBLFromLevel = true;
                OnClickToLevelNow(true);
                PostEventShowLoaddingSnow(false);
                PostEventShowLoadingMath(false);
            }

            // After one second, scrolls to the current lesson. For a completed level it scrolls to
            // the lesson found by the under-three-star search, matched by idLesson, or else to the
            // last lesson. It then posts the snow intro, the pro popup check and the line alert
            // check.
            TaskUtil.Delay(this, () =>
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                {
                    DoActionClickScrollToLevel();
                }
                else
                {
                    if (DataManager.Instance.jalnenixMathConfig.isFindLessonUnder3Star)
                    {
                        for (int i = 0; i < mathLessons.Count; i++)
                        {
                            if (mathLessons[i].idLesson == DataManager.Instance.jalnenixMathConfig.indexLessonHasUnder3Star)
                            {
                                currentLessonActive = i;
                                break;
                            }
                        }
                        DataManager.Instance.jalnenixMathConfig.isFindLessonUnder3Star = false;
                    }
                    else
                    {
                        currentLessonActive = APIRequest.instance.dataUnitMath.data[0].lessons.Count - 1;
                    }

                    DoActionClickScrollToLevel();
                }

                PostEventShowIntroSnow();
                CheckEventJalnenixPro();
                CheckShowLineAlert();

            }, 1f);
        }
        // Both routing values are cleared on every call, after DoActionLesson has already read
        // typePopupRequireVipMath.
        DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.NONE;
        DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath = POPUP_VIP.NONE;
    }
    /// <summary>
    /// On levels 6 and 7, a current lesson 1 goes through its own click handler so the three-star
    /// check in DoActionLesson runs. Otherwise the lesson id and isOpenLessonAutoWhenLock are set
    /// so that the flag test in OpenPartAuto passes for this lesson.
    /// </summary>
    public void OpenLessonCurrentWhenLock()
    {
        if (mathLessonCurrent == null)
        {
            return;
        }

        if (DataManager.Instance.getLevel() == 6 || DataManager.Instance.getLevel() == 7)
        {
            if (mathLessonCurrent.idInList == 1)
            {
                mathLessonCurrent.OnClickLesson();
                return;
            }
        }

        DataManager.Instance.jalnenixMathConfig.idLessonMath = mathLessonCurrent.idLesson;
        DataManager.Instance.jalnenixMathConfig.isOpenLessonAutoWhenLock = true;
        OpenPartAuto();
    }
    #endregion
    #region Part
    /// <summary>
    /// Builds the part carousel for the lesson in dataPartMath: one MathPart per part, then one
    /// report page. Lock and completion come from partPoints of the current level. A second pass
    /// finds the next playable part and may schedule AutoNextPart.
    /// </summary>
    void InitPart()
    {
        if (APIRequest.instance.dataPartMath.info != null)
        {
            // A sticker value makes the PlayerPrefs key KEY_GET_STICKER_LESSION + lesson info id,
            // which DoActionPartReport and ShowPanelAddSticker read. A non-numeric sticker leaves
            // idSticker at its previous value.
            if (string.IsNullOrEmpty(APIRequest.instance.dataPartMath.info.sticker))
            {
                DataManager.Instance.jalnenixMathConfig.keyGetSticker = "";
                DataManager.Instance.jalnenixMathConfig.idSticker = -1;
            }
            else
            {
                DataManager.Instance.jalnenixMathConfig.keyGetSticker = DataInfo.KEY_GET_STICKER_LESSION + APIRequest.instance.dataPartMath.info.id;

                int idSticker;
                if (Int32.TryParse(APIRequest.instance.dataPartMath.info.sticker, out idSticker))
                {
                    DataManager.Instance.jalnenixMathConfig.idSticker = idSticker;
                }
            }
        }
        for (int i = 0; i < APIRequest.instance.dataPartMath.parts.Count; i++)
        {
            GameObject partCp = Instantiate(partPrefab, mathPartRectTransform);
            partCp.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            partCp.transform.localScale = Vector3.one;
            partCp.transform.localRotation = Quaternion.identity;
            int id = APIRequest.instance.dataPartMath.parts[i].id;
            int star = 0;
            MathPart _part = partCp.GetComponent<MathPart>();
            mathParts.Add(_part);
            _part.RegisterAction(DoActionPart);

            _part.SetFinal(i == (APIRequest.instance.dataPartMath.parts.Count - 1) ? true : false);
            _part.SetId(id);
            _part.SetIdInlist(i);
            _part.setPartCode(APIRequest.instance.dataPartMath.parts[i].partCode);

            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                {
                    bool anyLevel = APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals(DataManager.Instance.getIdLevel().ToString()));
                    bool flagPartComplete = false;
                    if (anyLevel)
                    {
                        // A part counts as complete when its id string is a key in partPoints; its
                        // rounded points become the star count.
                        flagPartComplete = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].partPoints.ContainsKey(id.ToString());
                        if (flagPartComplete)
                        {
                            star = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].partPoints[id.ToString()]);
                            _part.SetComplete(flagPartComplete);
                        }
                    }
                    // The first part gets ShowPartFirst, plus the guide while unfinished. Later
                    // parts stay locked unless complete.
                    if (i == 0)
                    {
                        _part.ShowPartFirst();
                        if (!flagPartComplete)
                        {
                            _part.AddGuiding(guiding);
                        }
                    }
                    else
                    {
                        _part.ShowLock(!flagPartComplete);
                        _part.SetComplete(flagPartComplete);
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        _part.ShowPartFirst();
                        _part.AddGuiding(guiding);
                    }
                    else
                    {
                        _part.ShowLock(true);
                    }
                }
            }
            else
            {
                if (i == 0)
                {
                    _part.ShowPartFirst();
                    star = 0;
                    _part.AddGuiding(guiding);
                }
                else
                {
                    _part.ShowLock(true);
                }
            }
            _part.ShowStar(Define.getStarByPoint(star));
            _part.ShowName(APIRequest.instance.dataPartMath.parts[i].name);
            _part.ShowBackground(APIRequest.instance.dataPartMath.parts[i].imgPart);
        }

        // The report page is added after the last part, so its carousel index equals
        // mathParts.Count.
        mathPartRectTransform.anchoredPosition = Vector3.zero;
        GameObject lessonReport = Instantiate(partReportPrefab, mathPartRectTransform);
        lessonReport.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        lessonReport.transform.localScale = Vector3.one;
        lessonReport.transform.localRotation = Quaternion.identity;
        mathPartReports.Add(lessonReport.GetComponent<MathPartReport>());
        lessonReport.GetComponent<MathPartReport>().RegisterAction(DoActionPartReport);

        // The report unlocks when the lesson is complete or the user is returning to the report.
        // isOpenPartReportPrevious also opens it at once.
        if (DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath || DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious || DataManager.Instance.jalnenixMathConfig.isClickBackPartReport)
        {
            mathPartReports[0].ShowLock(false);
            if (DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious)
            {
                mathPartReports[0].OnClickPartReport();
            }
        }
        currentPartActive = 0;
        if (APIRequest.instance.profileUser.data != null)
        {
            // Finds the unfinished part that follows a finished one: parts 0 and 1 done and part 2
            // not gives currentPartActive 2 and mathPartNext set to part 2.
            for (int i = 0; i < mathParts.Count - 1; i++)
            {
                int id = APIRequest.instance.dataPartMath.parts[i].id;
                if (!mathParts[i].isFinal)
                {
                    int idNext = APIRequest.instance.dataPartMath.parts[i + 1].id;
                    if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                        {
                            bool isGreen = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].partPoints.ContainsKey(id.ToString());
                            bool isGreenNeXt = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].partPoints.ContainsKey(idNext.ToString());
                            if (isGreen && !isGreenNeXt)
                            {
                                currentPartActive = i + 1;
                                mathParts[i + 1].ShowLock(false);
                                mathParts[i + 1].SetComplete(false);
                                mathParts[i + 1].SetCurrentActive(true);
                                mathParts[i + 1].AddGuiding(guiding);
                                mathPartNext = mathParts[i + 1];

                                // After a completed part, AutoNextPart fires after
                                // timeAutoNextPart seconds (3 by default) unless back was pressed.
                                // stateGame is set to NONE so the same completion is not handled
                                // twice.
                                if (!DataManager.Instance.jalnenixMathConfig.isClickBackPart && DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED)
                                {
                                    Invoke("AutoNextPart", (float)timeAutoNextPart);
                                    DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
                                }
                            }
                            // Finishing the final part moves the carousel target to the report
                            // page index.
                            if (DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath && DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED)
                            {
                                currentPartActive = mathParts.Count;
                            }
                        }
                    }
                }
            }
        }
        // Fallback schedule for an unfinished lesson not entered through back.
        // isCheckAutoNextPartOneTimes limits it to one call while that flag stays set, and
        // AutoNextPart then opens mathPartNext or the first part.
        if (!DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath && !DataManager.Instance.jalnenixMathConfig.isClickBackPart)
        {
            if (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED || DataManager.Instance.jalnenixState.stateGame == STATE_GAME.NONE)
            {
                if (!DataManager.Instance.jalnenixMathConfig.isCheckAutoNextPartOneTimes)
                {
                    DataManager.Instance.jalnenixMathConfig.isCheckAutoNextPartOneTimes = true;
                    Invoke("AutoNextPart", (float)timeAutoNextPart);
                    DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
                }
            }
        }
        // While the step tutorial is unfinished, the tutorial is moved past step 1 and any pending
        // AutoNextPart call is cancelled.
        if (mObjIntro != null && PlayerPrefs.GetString(DataInfo.COMPLETE_STEP_TUTORIAL_MATH, DataInfo.NO).Equals(DataInfo.NO))
        {
            mObjIntro.GetComponent<MathTutorialController>()?.DoneStep1();
            CancelInvoke("AutoNextPart");
        }
    }
    /// <summary>
    /// Shows the lesson's star count on the report page. It does nothing before InitPart has added
    /// the page.
    /// </summary>
    public void ShowPointMathReport()
    {
        if (mathPartReports.Count == 0)
        {
            return;
        }
        mathPartReports[0].EnableStar(DataManager.Instance.jalnenixMathConfig.numStarLesson);
    }
    public void GotoPart1Lesson1Lv1()
    {
        if (DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1)
        {
            AutoNextPart();
        }
    }
    /// <summary>
    /// Opens the next part as if it were clicked. It cancels itself when a part was already
    /// clicked, back was pressed, a math popup is open or a parent gate is in progress, and does
    /// nothing for a completed lesson. Invoke and CancelInvoke find it by the string
    /// "AutoNextPart", so renaming it breaks them silently.
    /// </summary>
    void AutoNextPart()
    {
        if (DataManager.Instance.jalnenixMathConfig.isClickPartMath || DataManager.Instance.jalnenixMathConfig.isClickBackPart || DataManager.Instance.jalnenixMathConfig.isShowPopupMath
            || DataManager.Instance.jalnenixState.parentGateMathSceneMove != PARENT_GATE_MATH_SCENE_MOVE.NONE)
        {
            CancelInvoke("AutoNextPart");
            return;
        }

        if (DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath)
        {
            return;
        }
        if (mathPartNext == null)
        {
            mathPartNext = mathParts[0];
        }
        mathPartNext.CheckStartPartNew();
        DoActionPart(mathPartNext.idPart, mathPartNext.namePart, mathPartNext.partCode, mathPartNext.isFinal, mathPartNext.isCurrentActive, mathPartNext.isComplete, mathPartNext.idPartInList);
    }
    /// <summary>
    /// Unlocks and then opens the report page after timeAutoNextPartReport + 1 seconds. The Unity
    /// null checks skip a destroyed page, and OnClickBackToLesson stops this coroutine before it
    /// clears the list.
    /// </summary>
    IEnumerator AutoNextPartReport()
    {
        yield return new WaitForSeconds((float)timeAutoNextPartReport);
        if (mathPartReports[0])
        {
            mathPartReports[0].ShowLock(false);
        }
        yield return new WaitForSeconds(1f);
        if (mathPartReports[0])
        {
            mathPartReports[0].OnClickPartReportAuto();
        }
    }
    #endregion
    #region Level
    /// <summary>
    /// Maps level button i to dataLevelMath.data[i], so data needs at least as many entries as
    /// mathLevels. Indexes at or above maxLevelUploadedMath are locked, and unlocked indexes above
    /// the completed count are faded. With 5 uploaded and 2 completed, 0–4 are open, 3 and 4 are
    /// faded, and 5 onward are locked.
    /// </summary>
    void InitLevel()
    {
        if (APIRequest.instance == null || APIRequest.instance.dataLevelMath == null || APIRequest.instance.dataLevelMath.data == null || APIRequest.instance.dataLevelMath.data.Count == 0)
        {
            return;
        }

        for (int i = 0; i < mathLevels.Count; i++)
        {
            if (mathLevels[i] != null)
            {
                mathLevels[i].SetId(APIRequest.instance.dataLevelMath.data[i].id);
                mathLevels[i].RegisterAction(DoActionLevel);
                mathLevels[i].SetLock((i > DataManager.Instance.jalnenixMathConfig.maxLevelUploadedMath - 1));
                mathLevels[i].SetBgFade(i > APIRequest.instance.GetCountLevelCompleteMath() && !(i > DataManager.Instance.jalnenixMathConfig.maxLevelUploadedMath - 1));
                mathLevels[i].ShowSelected();
            }
        }
    }
    /// <summary>
    /// Stores the number of completed parts of the current level in countPartPlayed. It stays 0
    /// without profile data.
    /// </summary>
    void CheckTotalPartPlayed()
    {
        int numPartMath = 0;
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfosMath != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                {
                    numPartMath = APIRequest.instance.profileUser.data.levelInfosMath[DataManager.Instance.getIdLevel().ToString()].partPoints.Count;
                }
                else
                {
                    numPartMath = 0;
                }
            }
        }
        DataManager.Instance.jalnenixMathConfig.countPartPlayed = numPartMath;
    }
    /// <summary>
    /// Counts finished lessons under the fixed level key "31", not the current level, into
    /// countLessonPlayed.
    /// </summary>
    void CheckTotalLessonPlayed()
    {
        int numLessonMath = 0;
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfosMath != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals("31")))
                {
                    numLessonMath = APIRequest.instance.profileUser.data.levelInfosMath["31"].lessonFinished.Count;
                }
                else
                {
                    numLessonMath = 0;
                }
            }
        }
        DataManager.Instance.jalnenixMathConfig.countLessonPlayed = numLessonMath;
    }
    /// <summary>
    /// For a completed level, waits one second and calls PostEventCongratulationLevel only if no
    /// part of the next level has been played.
    /// </summary>
    void CheckCongratulationLevel()
    {
        if (DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
        {
            TaskUtil.Delay(this, () =>
            {
                int idLevelNext = Define.getLevelIdByLevelMath(DataManager.Instance.getLevel() + 1);
                bool anyLevel = APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals(idLevelNext.ToString()));
                int numPart = 0;
                if (anyLevel)
                {
                    numPart = APIRequest.instance.profileUser.data.levelInfosMath[idLevelNext.ToString()].partPoints.Count;
                }
                else
                {
                    numPart = 0;
                }
                if (numPart == 0)
                {
                    PostEventCongratulationLevel();
                }
            }, 1f);
        }
    }
    #endregion
    #region DoAction

    /// <summary>
    /// Handles a lesson click or an automatic reopen (isOpenPartAuto). It sets the content-limit
    /// flags, then applies the three-star rule, the last-content-lesson limit, the weekly limit by
    /// user type and the lock on unreached lessons. Each may post an event and return; only when
    /// all pass does GoLearn load the parts.
    /// </summary>
    void DoActionLesson(int id, string title, string lessonCode, int idUnit, bool isCurrentActive,
                        bool isLessonCurrentComplete, int idInList, bool isTracking, bool isLessonFinal, int star, bool isOpenPartAuto)
    {
        // With a content limit of 8, lesson 8 sets isLessonContentLimit and lesson 7 sets
        // isLessonContentCanLearn.
        DataManager.Instance.jalnenixMathConfig.isLessonContentLimit = idInList == DataManager.Instance.getMaxLessonContentMath() ? true : false;
        DataManager.Instance.jalnenixMathConfig.isLessonContentCanLearn = idInList == DataManager.Instance.getMaxLessonContentMath() - 1 ? true : false;
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        DataManager.Instance.jalnenixMathConfig.isLessonFinal = isLessonFinal;
        if (!isOpenPartAuto)
        {
            // Any idInList below 1 is stored as 0, and positive values are kept. An automatic
            // reopen leaves the stored value untouched.
            DataManager.Instance.jalnenixMathConfig.idLessonInList = idInList - 1 < 0 ? 0 : idInList;
        }
        SoundManager.instance.OnPlayRoadMap();

        if (idInList == 1)
        {
            // check bài 3 sao LV 3
            if (DataManager.Instance.getLevel() == 6 && APIRequest.instance.GetCountLevelCompleteMath() == 5)
            {
                // On level 6 with 5 levels complete, or level 7 with 6, lesson 1 opens only when
                // no other level has a lesson under 80 points.
                GetLevelHasLessonUnder3Star();
                if (_levelHasLessonUnder3Star != -1)
                {
                    PostEventRequire3Star();
                    return;
                }
            }

            // check bài 3 sao LV 4
            if (DataManager.Instance.getLevel() == 7 && APIRequest.instance.GetCountLevelCompleteMath() == 6)
            {
                GetLevelHasLessonUnder3Star();
                if (_levelHasLessonUnder3Star != -1)
                {
                    PostEventRequire3Star();
                    return;
                }
            }
        }

        // idInList 0 leaves the level-1 and lesson-1 flags untouched.
        if (idInList != 0)
        {
            DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 = idInList == 1 && DataManager.Instance.getLevel() == 1;
            DataManager.Instance.jalnenixMathConfig.isLesson1 = idInList == 1;
        }
        // Completed lessons and idInList 0 skip every limit below and open directly.
        if(idInList != 0 && !isLessonCurrentComplete)
        {
            // Handles the current lesson at the content limit. VIP math users get the gift
            // category while KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT holds NO, and the
            // not-enough-product notice after that. Other users get the B2B notice or the
            // not-enough-product notice.
            if (isCurrentActive && idInList == DataManager.Instance.getMaxLessonContentMath())
            {
                DataManager.Instance.jalnenixMathConfig.isLessonContentLimit = true;
                if (Define.isUserVipMath())
                {
                    if (PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT, DataInfo.NO).Equals(DataInfo.NO))
                    {
                        DataManager.Instance.jalnenixState.typeGiftCategoryMath = TYPE_GIFT_CATEGORY_MATH.LESSON_CONTENT_LIMIT;
                        PostEventOpenGiftCategory();
                    }
                    else
                    {
                        PostEventLimitLessonNotEnoughProduct();
                    }
                    return;
                }
                else
                {
                    if(DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
                    {
                        PostEventLimitB2B();
                        return;
                    }
                    
                    PostEventLimitLessonNotEnoughProduct();
                    return;
                }
            }
            else if (isLimitLessonPerWeek(idInList))
            {
                // The lesson before this one in the list. It must be complete for the weekly popup
                // to apply.
                MathLesson _lesson = mathLessons.Find(x => x.idInList.Equals(idInList - 1));
                // checkLevel holds for any positive idInList on level 2 and above, but only for
                // lesson 3 onward on level 1.
                bool checkLevel = (idInList > 0 && DataManager.Instance.getLevel() > 1) || (idInList > 2 && DataManager.Instance.getLevel() == 1);
                if (distanceLevelUnlock >= DataManager.Instance.getMaxLessonPerWeek() && _lesson.isComplete && checkLevel)
                {
                    if (RemindLessonsForFreeUser.IsFreeUserMathNew())
                    {
                        if (APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
                        {
                            PostEventLockLessonPerWeek();
                            return;
                        }
                        else
                        {
                            DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathUnlockLessonFree;
                            PostEventOpenMathMHBLPopup1();
                            return;
                        }
                    }
                    else if (Define.isUserFree())
                    {
                        // The B2B notice replaces popup 2 under the same NonVipInstall and
                        // class-version test used in CheckShowMathMHBL.
                        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
                        {
                            PostEventLimitB2B();
                        }
                        else
                        {
                            PostEventOpenMathMHBLPopup2();
                        }


                        return;
                    }
                    else if (Define.isUserVip() && !Define.isUserVipMath())
                    {
                        if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
                        {
                            PostEventLimitB2B();
                            return;
                        }

                        if (DataManager.Instance.isRemoteMathMHBLActive())
                        {
                            if (DataManager.Instance.isShowMHBLMath())
                            {
                                // An automatic reopen with POPUP_1 posts nothing yet still
                                // returns, so the lesson does not open.
                                if (DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath == POPUP_VIP.POPUP_1 && isOpenPartAuto)
                                {

                                }
                                else
                                {
                                    DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathUnlockLesson;
                                    PostEventOpenMathMHBLPopup1();

                                }

                                return;
                            }
                            else
                            {
                                PostEventLockLessonPerWeek();
                                return;
                            }
                        }
                        else
                        {
                            PostEventLockLessonPerWeek();
                            return;
                        }

                    }
                    else if (Define.isUserVipMath())
                    {
                        // Full VIP math opens the lesson as usual. Otherwise the VIP weekly limit
                        // notice is posted.
                        if (DataManager.Instance.jalnenixMathConfig.isVipMathFull())
                        {
                            DataManager.Instance.jalnenixMathConfig.numStarLesson = star;
                            GoLearn(title, id, lessonCode, idUnit, isLessonCurrentComplete);

                            if (isTracking)
                            {
                                UsingFirebaseAnalytic.instance.TrackingOnClickLessonMath();
                                if (!Define.isUserVipMath()) UsingFirebaseAnalytic.instance.TrackingOnClickLessonMathNotVip();
                            }
                            lessonIdInList = idInList;
                            return;
                        }
                        else
                        {
                            PostEventLockLessonPerWeekVip();
                            return;
                        }

                    }
                }
            }
            // For a locked lesson: if the next level to play is below the current one, the user is
            // told to finish that level first. Otherwise they get the notice that an earlier
            // lesson is unfinished.
            if (!isCurrentActive)
            {
                if (APIRequest.instance.GetIdNextLvMath().level < DataManager.Instance.getLevel())
                {
                    PostEventRequireCompleteLevel();
                    return;
                }
                else
                {
                    PostEventLockLesson();
                    return;
                }
            }
        }

        // ShowPointMathReport later reads this star count for the report page.
        DataManager.Instance.jalnenixMathConfig.numStarLesson = star;
        GoLearn(title, id, lessonCode, idUnit, isLessonCurrentComplete);
        if (isTracking)
        {
            UsingFirebaseAnalytic.instance.TrackingOnClickLessonMath();
            if (!Define.isUserVipMath()) UsingFirebaseAnalytic.instance.TrackingOnClickLessonMathNotVip();
        }
        lessonIdInList = idInList;
    }
    /// <summary>
    /// Stores the chosen lesson in the math config, falling back to the stored title when none is
    /// given, and clears isClickBackPart and isIgnoreLimitLesson. After half a second it hides the
    /// home buttons and requests the lesson's parts, which ends in CallbackListPart.
    /// </summary>
    void GoLearn(string _title, int _id, string _lessonCode, int _idUnit, bool _isLessonCurrentComplete)
    {
        WaitingCycle.WaitingForResponse(null);
        txtTitleLesson.text = string.IsNullOrEmpty(_title) ? DataManager.Instance.jalnenixMathConfig.titleLessonMath : _title;
        DataManager.Instance.jalnenixMathConfig.idLessonMath = _id;
        DataManager.Instance.jalnenixMathConfig.idUnitMath = _idUnit;
        DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = _isLessonCurrentComplete;
        DataManager.Instance.jalnenixMathConfig.titleLessonMath = txtTitleLesson.text;
        DataManager.Instance.jalnenixMathConfig.isClickBackPart = false;
        DataManager.Instance.jalnenixMathConfig.isIgnoreLimitLesson = false;
        DataManager.Instance.jalnenixMathConfig.lessonCodeMath = _lessonCode;
        TaskUtil.Delay(this, () =>
        {
            PostEventShowButton(false);
            CallApiListPart(_id, CallbackListPart);
        }, 0.5f);
    }
    /// <summary>
    /// A locked report posts the previous-part notice. Otherwise isOpenPartReportPrevious is set,
    /// which makes InitPart open the report at once. After half a second the report panel is
    /// created on Canvas, and the sticker unlock shows while the lesson's sticker key still holds
    /// NO.
    /// </summary>
    void DoActionPartReport(bool isLock)
    {
        if (!lessonReportPrefab)
        {
            return;
        }
        if (isLock)
        {
            PostEventLockGame();
        }
        else
        {
            WaitingCycle.WaitingForResponse(null);
            DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious = true;
            TaskUtil.Delay(this, () =>
            {
                lessonReport = Instantiate(lessonReportPrefab, Canvas.transform);
                lessonReport.transform.localRotation = Quaternion.identity;
                lessonReport.transform.localScale = Vector3.one;
                if (string.IsNullOrEmpty(DataManager.Instance.jalnenixMathConfig.keyGetSticker))
                {
                    DataManager.Instance.jalnenixMathConfig.isShowUnlockSticker = false;
                }
                else
                {
                    string unLockSticker = PlayerPrefs.GetString(DataManager.Instance.jalnenixMathConfig.keyGetSticker, DataInfo.NO);
                    DataManager.Instance.jalnenixMathConfig.isShowUnlockSticker = unLockSticker.Equals(DataInfo.NO) ? true : false;

                }
                WaitingCycle.HideCycle();
                if (DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious)
                {
                    PostEventShowLoadingMath(false);
                }
            }, 0.5f);
        }
    }
    /// <summary>
    /// Checks a part click. VIP math users cannot open an unfinished part that is not current. New
    /// free users, free users and VIP users without math hit daily limits or lock notices, which
    /// lesson 1 of level 1 skips. A part that passes reaches GoPart, possibly through the
    /// microphone prompt.
    /// </summary>
    void DoActionPart(int id, string title, string partCode, bool isFinal, bool isCurrentActive, bool isPartCurrentComplete, int idInlist)
    {
        // Set before any early return, so even a blocked click updates it.
        DataManager.Instance.jalnenixMathConfig.isPart1Lesson1Level1 = DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 && idInlist == 0;

        if (Define.isUserVipMath() && !isPartCurrentComplete && !isCurrentActive)
        {
            PostEventLockGame();
            return;
        }

        if (RemindLessonsForFreeUser.IsFreeUserMathNew() && !isPartCurrentComplete)
        {
            if (isCurrentActive)
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 && DataManager.Instance.isOutOfDateFreeUser())
                {
                    if (APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
                    {
                        PostEventLockGamePerDayNotRegister();
                        return;
                    }
                    else
                    {
                        DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathUnlockPartFree;
                        PostEventOpenMathMHBLPopup1();
                        return;
                    }
                }
            }
        }

        // A free user clicking a locked part gets the previous-part notice. Completed parts are
        // not affected by this block.
        if (Define.isUserFree() && !isPartCurrentComplete)
        {
            if (isCurrentActive)
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 && DataManager.Instance.isOutOfDateFreeUser())
                {
                    if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
                    {
                        PostEventLimitB2B();
                        return;
                    }

                    if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
                    {
                        PostEventLimitB2B();
                    }
                    else
                    {
                        PostEventOpenMathMHBLPopup1();
                    }
                    return;

                }
            }
            else
            {
                PostEventLockGame();
                return;
            }
        }
        if (Define.isUserVip() && !Define.isUserVipMath() && !isPartCurrentComplete)
        {
            if (isCurrentActive)
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 && DataManager.Instance.isOutOfDateFreeUser())
                {
                    if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
                    {
                        PostEventLimitB2B();
                        return;
                    }

                    if (DataManager.Instance.isRemoteMathMHBLActive())
                    {
                        if (DataManager.Instance.isShowMHBLMath())
                        {
                            DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathUnlockPart;
                            PostEventOpenMathMHBLPopup1();
                            return;
                        }
                        else
                        {
                            PostEventLockGamePerDayNotRegister();
                            return;
                        }
                    }
                    else
                    {
                        PostEventLockGamePerDayNotRegister();
                        return;
                    }
                }
            }
            else
            {
                PostEventLockGame();
                return;
            }
        }

        // When microphone access was denied and CheckQuyen equals 2, a settings prompt is shown.
        // The part then opens only from its first button. With any other CheckQuyen value the
        // part opens at once.
        if (KKSpeech.SpeechRecognizer.GetAuthorizationStatus() == KKSpeech.AuthorizationStatus.Denied)
        {
            if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
            {
                SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);
                var _popup = Instantiate(popupQuyenTruyCapMicro, canvasPopup.transform);
                // Prefab listeners are removed from both buttons before the new ones are added, so
                // each press runs only the handlers set here.
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();

                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                    GoPart(id, title, partCode, isFinal, isCurrentActive, isPartCurrentComplete, idInlist);
                    Destroy(_popup);
                });

                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);
                });
            }
            else
            {
                GoPart(id, title, partCode, isFinal, isCurrentActive, isPartCurrentComplete, idInlist);
            }
        }
        else
        {
            GoPart(id, title, partCode, isFinal, isCurrentActive, isPartCurrentComplete, idInlist);
        }


    }
    /// <summary>
    /// Calls GoPart with the part values held in the private fields below.
    /// </summary>
    internal void PermissionCallbacks_PermissionDeniedAndDontAskAgain(string permissionName)
    {
        Debug.Log(permissionName + " PermissionDeniedAndDontAskAgain");
        GoPart(_id, _title, _partCode, _isFinal, _isCurrentActive, _isPartCurrentComplete, _idInlist);
    }

    internal void PermissionCallbacks_PermissionGranted(string permissionName)
    {
        Debug.Log(permissionName + " PermissionCallbacks_PermissionGranted");
        GoPart(_id, _title, _partCode, _isFinal, _isCurrentActive, _isPartCurrentComplete, _idInlist);
    }

    /// <summary>
    /// A plain denial only logs and opens no part.
    /// </summary>
    internal void PermissionCallbacks_PermissionDenied(string permissionName)
    {
        Debug.Log(permissionName + " PermissionCallbacks_PermissionDenied");
    }
    private int _id;
    private string _title;
    private string _partCode;
    private bool _isFinal;
    private bool _isCurrentActive;
    private bool _isPartCurrentComplete;
    private int _idInlist;
    /// <summary>
    /// Commits the part choice: isClickPartMath makes a pending AutoNextPart cancel itself, and
    /// stateGame becomes PLAYING. After half a second the game list request runs, ending in
    /// CallbackListGame.
    /// </summary>
    void GoPart(int id, string title, string partCode, bool isFinal, bool isCurrentActive, bool isPartCurrentComplete, int idInlist)
    {
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = true;
        SoundManager.instance.OnPlayRoadMap();
        DataManager.Instance.jalnenixMathConfig.idPartMath = id;
        DataManager.Instance.jalnenixMathConfig.partCodeMath = partCode;
        DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath = isFinal;
        DataManager.Instance.jalnenixMathConfig.isPartCurrentCompleteMath = isPartCurrentComplete;
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;
        UsingFirebaseAnalytic.instance.TrackingOnClickGameMath();
        WaitingCycle.WaitingForResponse(null);
        // lessonIdInList 1 with idInlist 0 is the first part of the first lesson.
        if (lessonIdInList == 1 && idInlist == 0 && !Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.TrackingOnClickPart1Lesson1MathNotVip();
        }

        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.SendTrackingEvent("study_Math");
        }

        TaskUtil.Delay(this, () =>
        {
            CallApiListGame(id, CallbackListGame).Forget();
        }, 0.5f);
    }
    /// <summary>
    /// Refuses unavailable scenes and inactive levels above maxLevelUploadedMath with the
    /// coming-soon notice. Otherwise it resets math data and stores the level, in PlayerPrefs only
    /// when active. It then clears every dispatcher listener and, after one second, loads the scene
    /// named by getMathLevelCurrent.
    /// </summary>
    void DoActionLevel(int id, int level, bool isActive, bool isSceneAvailable)
    {
        if (isSceneAvailable == false)
        {
            PostEventLockLevel();
            return;
        }

        if (!isActive && level > DataManager.Instance.jalnenixMathConfig.maxLevelUploadedMath)
        {
            PostEventLockLevel();
            return;
        }

        DataManager.Instance.ResetDataMath();
        SoundManager.instance.OnPlayRoadMap();
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
        DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath = POPUP_VIP.NONE;
        DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.NONE;
        DataManager.Instance.jalnenixMathConfig.idLessonMath = 0;
        DataManager.Instance.jalnenixMathConfig.lessonCodeMath = null;
        DataManager.Instance.jalnenixMathConfig.idLevelMath = id;
        DataManager.Instance.jalnenixMathConfig.levelMath = level;
        if (isActive)
        {
            PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, id);
            PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, level);
        }
        WaitingCycle.WaitingForResponse(canvasPopup);
        if (MATH_JALNENIX.EventDispatcher.Instance != null)
        {
            MATH_JALNENIX.EventDispatcher.Instance.ClearAllListener();
        }
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 1f);
    }

    /// <summary>
    /// Uses currentLessonActive, so callers set that first.
    /// </summary>
    public void DoActionClickScrollToLevel()
    {
        gameListScrollView.SnapToPoint(currentLessonActive);
    }
    #endregion
    #region Event
    /// <summary>
    /// On network error it posts the error and stays. Otherwise it clears dispatcher listeners and
    /// shows loading, then returns to portrait after 0.5 s. After 1 s it resets routing and math
    /// data and loads SCENE_HOME.
    /// </summary>
    public void OnClickBackToEnglish()
    {
        DataManager.Instance.jalnenixMathConfig.isIgnoreOnScreenMathWhenVipMath = true;
        PostEventDisableScrollToTop();
        PostEventShowAlert(false);
        if (Define.isNetworkError())
        {
            PostEventNetworkError();
            return;
        }

        if (MATH_JALNENIX.EventDispatcher.Instance != null)
        {
            MATH_JALNENIX.EventDispatcher.Instance.ClearAllListener();
        }
        PostEventShowLoadingMath(true);
        TaskUtil.Delay(this, () =>
        {
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ICON_LOADDING_MATH, false);
            FullScreen.instance.ShowPortraid();
        }, 0.5f);
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.NONE;
            DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath = POPUP_VIP.NONE;
            DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
            ResetData();
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }, 1f);
    }
    /// <summary>
    /// Clears the lesson and part choices, tutorial and back flags and the part and lesson
    /// dictionaries before the scene is left.
    /// </summary>
    void ResetData()
    {
        DataManager.Instance.jalnenixMathConfig.idPartMath = 0;
        DataManager.Instance.jalnenixMathConfig.idLessonMath = 0;
        DataManager.Instance.jalnenixMathConfig.lessonCodeMath = null;
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;
        DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath = false;
        DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath = false;
        DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false;
        DataManager.Instance.jalnenixMathConfig.isClickBackPart = false;
        DataManager.Instance.jalnenixMathConfig.isCheckWarining = false;
        DataManager.Instance.jalnenixDictionary.dicTotalPart.Clear();
        DataManager.Instance.jalnenixDictionary.dicTotalLesson.Clear();
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;

    }
    /// <summary>
    /// Opens the lesson panel and starts the level request, whose callback starts the lesson
    /// request.
    /// </summary>
    public void OpenPanelLesson()
    {
        PostEventOpenPanelLesson();
        CallApiListLevel("7");
    }
    public void DisableEffectMathLessonCurrent(bool isActive)
    {
        guiding.SetActive(isActive);
        animStar.SetActive(isActive);
    }
    public void OnClickToLevel()
    {
        WaitingCycle.WaitingForResponse(canvasPopup);

        DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.levelMath;

        DisableEffectMathLessonCurrent(false);
        TaskUtil.Delay(this, () =>
        {
            PostEventShowButton(false);
            OnClickToLevelNow();

            WaitingCycle.HideCycle();
        }, 0.5f);

    }
    /// <summary>
    /// Opens the level panel. New free math users get no popup unless returning from the MHBL
    /// scene. Other users without VIP math and without B2B codes get typeMoveMHBL LEVEL, which
    /// OpenPartAuto uses on return. They may get popup 2 unless a flash sale turns popups off or
    /// the NonVipInstall test matches.
    /// </summary>
    void OnClickToLevelNow(bool isBackFromMHBL = false)
    {
        PostEventOpenPanelLevel();
        PostEventShowLoadingMath(false);
        PostEventShowLoaddingSnow(false);
        PostEventShowButton(false);

        DataManager.Instance.jalnenixMathConfig.isIgnoreShowMHBLFromLevel = false;

        if (RemindLessonsForFreeUser.IsFreeUserMathNew() && !isBackFromMHBL)
        {
            return;
        }

        if (!Define.isUserVipMath() && !DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
        {
            DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.LEVEL;

            if (!DataManager.Instance.jalnenixMathConfig.isIgnoreShowMHBLFromLevel)
            {
                if (DataManager.Instance.isRemoteMathMHBLActive() && !isBackFromMHBL)
                {
                    if (FlashSale.isFlashSale())
                    {
                        if (FlashSale.isOffPopup())
                        {
                            return;
                        }
                    }

                    if (!Define.isUserVip())
                    {
                        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
                        {
                            return;
                        }
                        PostEventOpenMathMHBLPopup2();
                    }

                    if (DataManager.Instance.isShowMHBLMath())
                    {
                        PostEventOpenMathMHBLPopup2();
                    }
                }
            }
        }
    }
    /// <summary>
    /// From the part panel it stops any pending auto part or report. The first time the tutorial
    /// alert is up, it shows tutorial step 3 instead of leaving. After half a second it restores
    /// the lesson map, destroys the part pages and then picks a celebration or a popup.
    /// </summary>
    public void OnClickBackToLesson(bool isFromPanelPart)
    {
        if (isFromPanelPart)
        {
            DataManager.Instance.jalnenixMathConfig.isClickBackPart = true;
            DataManager.Instance.jalnenixMathConfig.isClickBackPartReport = false;
            CancelInvoke("AutoNextPart");
            if (autoNextPartCorotine != null)
            {
                StopCoroutine(autoNextPartCorotine);
            }
            autoNextPartCorotine = null;

            if (DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial && !DataManager.Instance.jalnenixMathConfig.isCheckWarining)
            {
                DataManager.Instance.jalnenixMathConfig.isCheckWarining = true;
                ShowGUidingPart1Lesson1Level1(false);
                PostEventMathTutorial(TYPE_TUTORIAL_STEP.STEP_3);
                return;
            }
        }
        WaitingCycle.WaitingForResponse(canvasPopup);

        TaskUtil.Delay(this, () =>
        {
            PostEventShowButton(true);
            PostEventOpenPanelLesson();
            gameListScrollView.setUp();
            // The scroll waits another 0.35 s after setUp. For a completed level it targets the
            // lesson just left, idLessonInList - 1 but at least 0.
            TaskUtil.Delay(this, () =>
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                {
                    DoActionClickScrollToLevel();
                }
                else
                {
                    if (DataManager.Instance.jalnenixMathConfig.idLessonInList - 1 < 0)
                    {
                        currentLessonActive = 0;
                    }
                    else
                    {
                        currentLessonActive = (DataManager.Instance.jalnenixMathConfig.idLessonInList - 1);
                    }
                    DoActionClickScrollToLevel();
                }
            }, 0.35f);


            // Parts are destroyed and both lists cleared so that InitPart can rebuild them for the
            // next lesson.
            for (int i = 0; i < mathParts.Count; i++)
            {
                mathParts[i].GetComponent<MathPart>().ResetGuiding();
                Destroy(mathParts[i].gameObject);
            }
            for (int i = 0; i < mathPartReports.Count; i++)
            {
                Destroy(mathPartReports[0].gameObject);
            }
            DataManager.Instance.jalnenixMathConfig.isLessonContentCanLearn = false;
            DataManager.Instance.jalnenixMathConfig.isLessonContentLimit = false;
            DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = false;
            DataManager.Instance.jalnenixMathConfig.idPartMath = 0;
            DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious = false;
            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
            DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.NONE;
            currentPartActive = 0;
            mathParts.Clear();
            mathPartReports.Clear();
            CheckShowButton();
            CheckEventJalnenixPro();
            PostEventShowButtonDefault(true);
            CheckShowLineAlert();
            DataManager.Instance.jalnenixMathConfig.isCheckWarining = false;
            if (mathLessonCurrent)
            {
                mathLessonCurrent.ShowGuding(guiding);
                mathLessonCurrent.ShowAnimStar(animStar);
            }
            // From the part panel, a completed level whose next level has no played part shows the
            // completion effect once per level. Otherwise users without VIP math may get the MHBL
            // popup through CheckShowMathMHBL, with sourceToMathMHBL set first where shown.
            if (isFromPanelPart)
            {
                if (DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                {
                    int idLevelNext = Define.getLevelIdByLevelMath(DataManager.Instance.getLevel() + 1);
                    bool anyLevel = APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key.Equals(idLevelNext.ToString()));
                    int numPart = 0;
                    if (anyLevel)
                    {
                        numPart = APIRequest.instance.profileUser.data.levelInfosMath[idLevelNext.ToString()].partPoints.Count;
                    }
                    else
                    {
                        numPart = 0;
                    }
                    APIRequest.instance.GetIdNextLvMath();
                    string _valFirstComplete = DataInfo.COMPLETE_FIRST_LEVEL_MATH + DataManager.Instance.jalnenixMathConfig.levelMath;
                    if (PlayerPrefs.GetString(_valFirstComplete, DataInfo.NO).Equals(DataInfo.NO) && numPart == 0)
                    {
                        WaitingCycle.HideCycle();
                        StartCoroutine(DelayShowEffect(_valFirstComplete));
                    }
                    else
                    {
                        WaitingCycle.HideCycle();
                    }
                }
                else
                {
                    if (RemindLessonsForFreeUser.IsFreeUserMathNew() && !DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                    {
                        if (!APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
                        {
                            DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathFullFree;
                            CheckShowMathMHBL();
                        }

                        WaitingCycle.HideCycle();
                    }
                    else
                    {
                        if (!Define.isUserVipMath() && !DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                        {
                            if (FlashSale.isFlashSale())
                            {
                                if (FlashSale.isOffPopup())
                                {
                                    WaitingCycle.HideCycle();
                                    return;
                                }
                            }

                            if (!Define.isUserVip())
                            {
                                CheckShowMathMHBL();
                                WaitingCycle.HideCycle();
                            }
                            else if (DataManager.Instance.isShowMHBLMath())
                            {
                                DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.mathFull;
                                CheckShowMathMHBL();
                                WaitingCycle.HideCycle();
                            }
                            else
                            {
                                WaitingCycle.HideCycle();
                            }
                        }
                        else
                        {
                            WaitingCycle.HideCycle();
                        }
                    }

                }
            }
            else
            {
                WaitingCycle.HideCycle();
            }

        }, 0.5f);
    }
    public void OnClickToReport()
    {
        PostEventOpenPanelReport();
    }
    /// <summary>
    /// Builds the parts and sets the carousel to currentPartActive over the parts plus the report
    /// page; 4 parts give 5 pages with the report at index 4.
    /// </summary>
    public void OnClickToPart()
    {
        PostEventOpenPanelGame();
        InitPart();
        horizontalSnap.SetValue(currentPartActive, mathParts.Count + 1);
        horizontalSnap.enabled = true;
        WaitingCycle.HideCycle();
    }
    /// <summary>
    /// Tags the MHBL move with the math promo popup as source for tracking and parent info.
    /// </summary>
    public void SetSourceMHBL()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Math_PopupKhuyenMai);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = (int)ID_INFO_PARENT.DAILY;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Math_PopupKhuyenMai;
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
    }
    /// <summary>
    /// VIP users without math go through the parent gate when it is on, or move directly otherwise.
    /// New free math users see the free gate, and plain free users move directly. VIP math users
    /// match no branch.
    /// </summary>
    public void OnMoveToMHBL()
    {
        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.MATH_MHBL;
            if (DataManager.Instance.isOnParentGateMath())
            {
                PostEventShowParentGate(true);
            }
            else
            {
                CallBackOnMoveMHBLMath(true);
            }
        }
        else
        {
            if (RemindLessonsForFreeUser.IsFreeUserMathNew())
            {
                ShowFreeUserGateToMHBL();
            }
            else
            {
                if (Define.isUserFree())
                {
                    WaitingCycle.WaitingForResponse(null);
                    NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Math_PopupKhuyenMai;
                    CallBackOnMoveMHBLMath(true);
                }
            }
        }
    }
    /// <summary>
    /// After a confirmed move it hides alerts and shows loading. After one second it resets math
    /// data when no return move is pending, then goes to the MHBL scene, a flash sale flow or
    /// MHBLClass.MoveMHBL. The choice depends on the remote free-trial flag, VIP state and flash
    /// sale.
    /// </summary>
    public void CallBackOnMoveMHBLMath(bool isDone)
    {
        if (isDone)
        {
            UsingFirebaseAnalytic.instance.TrackingOnClickGiftMHBL();
            DataManager.Instance.jalnenixMathConfig.isClickBackPart = false;
            DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false;
            WaitingCycle.HideCycle();
            PostEventShowLoadingMath(true);
            PostEventDisableScrollToTop();
            PostEventShowAlert(false);
            if (DataManager.Instance.jalnenixMathConfig.isCompleteGateMath)
            {
                if (FlashSale.isFlashSale())
                {
                    PostEventShowLoadingMath(true);
                }
            }
            TaskUtil.Delay(this, () =>
             {
                 if (DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.NONE)
                 {
                     DataManager.Instance.ResetDataMath();
                 }

                 if (DataManager.Instance.isRemoteMathFreetrialMHBL())
                 {
                     FullScreen.instance.ShowPortraid();
                     MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ICON_LOADDING_MATH, false);
                     Define.loadScene(Define.SCENE_MATH_MHBL);
                 }
                 else
                 {
                     if (Define.isUserVip())
                     {
                         FullScreen.instance.ShowPortraid();
                         MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ICON_LOADDING_MATH, false);
                         Define.loadScene(Define.SCENE_MATH_MHBL);
                     }
                     else
                     {
                         WaitingCycle.HideCycle();
                         if (FlashSale.isFlashSale())
                         {
                             FlashSale.channel = FLASH_SALE_CHANNEL.GiftBoxMath4;
                             DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.FLASH_SALE;
                             DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                             // A completed gate skips the parent gate once: the flag is cleared
                             // and the flash sale move starts after half a second.
                             if (DataManager.Instance.jalnenixMathConfig.isCompleteGateMath)
                             {
                                 DataManager.Instance.jalnenixMathConfig.isCompleteGateMath = false;
                                 WaitingCycle.WaitingForResponse(canvasPopup);
                                 TaskUtil.Delay(this, () =>
                                 {
                                     FlashSale.MoveMHBL();
                                 }, 0.5f);
                             }
                             else
                             {
                                 if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
                                 {
                                     PostEventShowParentGate(true);
                                 }
                                 else
                                 {
                                     WaitingCycle.WaitingForResponse(canvasPopup);
                                     TaskUtil.Delay(this, () =>
                                     {
                                         FlashSale.MoveMHBL();
                                     }, 0.5f);
                                 }
                             }
                         }
                         else
                         {
                             FullScreen.instance.ShowPortraid();
                             MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ICON_LOADDING_MATH, false);
                             MHBLClass.MoveMHBL();
                         }
                     }
                 }
             }, 1f);

        }
    }
    /// <summary>
    /// Both paths show the parent gate, but a flash sale first routes the result to the flash sale
    /// channel.
    /// </summary>
    public void OnMoveToMHBLEnglish()
    {
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.GiftBoxMath4;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.FLASH_SALE;
            PostEventShowParentGate(true);
        }
        else
        {
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.HOME_ACCOUNT;
            PostEventShowParentGate(true);
        }
    }
    /// <summary>
    /// After a confirmed move it shows loading, and one second later resets math data unless a move
    /// type is pending, then leaves through MHBLClass.MoveMHBL.
    /// </summary>
    public void CallBackOnMoveMHBLEnglish(bool isDone)
    {
        if (isDone)
        {
            UsingFirebaseAnalytic.instance.TrackingOnClickGiftMHBL();
            DataManager.Instance.jalnenixMathConfig.isClickBackPart = false;
            DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false;
            PostEventShowLoadingMath(true);
            PostEventDisableScrollToTop();
            PostEventShowAlert(false);
            TaskUtil.Delay(this, () =>
            {
                if (DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == TYPE_MOVE_MHBL.NONE)
                {
                    DataManager.Instance.ResetDataMath();
                }
                FullScreen.instance.ShowPortraid();
                MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ICON_LOADDING_MATH, false);
                MHBLClass.MoveMHBL();
            }, 1f);
        }
    }
    /// <summary>
    /// After a confirmed move it shows loading and starts the flash sale move half a second later.
    /// </summary>
    public void CallBackOnMoveMHBLFlashsale(bool isDone)
    {
        if (isDone)
        {
            DataManager.Instance.jalnenixMathConfig.isClickBackPart = false;
            DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false;
            PostEventShowLoadingMath(true);
            PostEventDisableScrollToTop();
            PostEventShowAlert(false);

            WaitingCycle.WaitingForResponse(canvasPopup);
            TaskUtil.Delay(this, () =>
            {
                FlashSale.MoveMHBL();
            }, 0.5f);
           
        }
    }
    /// <summary>
    /// Maps "LESSON" or "PART" to the move type and to a source that depends on whether the user is
    /// a new free math user. Other strings change neither, but the tracking calls still run with
    /// the current source.
    /// </summary>
    public void SetTypeMoveMHBL(string type)
    {
        switch (type)
        {
            case "LESSON":
                if (RemindLessonsForFreeUser.IsFreeUserMathNew())
                {
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.LESSON;
                    DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.giftboxMathHomeFree;
                }
                else
                {
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.LESSON;
                    DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.giftboxMathHome;
                }
                break;
            case "PART":
                if (RemindLessonsForFreeUser.IsFreeUserMathNew())
                {
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.PART;
                    DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.giftboxMathLessonFree;
                }
                else
                {
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.PART;
                    DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.giftboxMathLesson;
                }
                break;
        }
        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.MathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }

        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            UsingFirebaseAnalytic.instance.FreeUserMathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }
    }
    /// <summary>
    /// Routes to the account scene for math code activation: math data is reset, portrait is
    /// restored after 0.5 s, and the scene loads after 1 s.
    /// </summary>
    public void OnMoveActiveCode()
    {
        DEFINE._currentMenu = BottomMenu.ACCOUNT;
        DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
        DataManager.Instance.jalnenixMathConfig.isClickBackPart = false;
        DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false;
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 0;
        DataManager.Instance.jalnenixState.typeAtiveCode = TYPE_ACTIVE_CODE.MATH;
        DataManager.Instance.ResetDataMath();
        PostEventShowLoadingMath(true);
        PostEventDisableScrollToTop();
        TaskUtil.Delay(this, () =>
        {
            FullScreen.instance.ShowPortraid();
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ICON_LOADDING_MATH, false);
        }, 0.5f);
        TaskUtil.Delay(this, () =>
        {
            DEFINE.LoadScene(DEFINE.SCENE_HOME_ACCOUNT);
        }, 1f);
    }
    #endregion

    #region API
    /// <summary>
    /// Awaits the game list for the part and hands the result to the callback. It returns
    /// UniTaskVoid, so callers use Forget.
    /// </summary>
    public async UniTaskVoid CallApiListGame(int idPart, System.Action<bool> callback)
    {
        bool reult = await APIRequest.instance.DoRequestDataListGame(idPart);
        callback.Invoke(reult);
    }

    /// <summary>
    /// Success with a game list loads the game scene. A failed request or a missing list shows an
    /// error dialog whose button reloads the scene from getMathLevelCurrent.
    /// </summary>
    public void CallbackListGame(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataListGame.games != null)
            {
                LoadGame();
                CheckPopupAlive();
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
            }
            else
            {
                PopupManager.PopUpDialog(
                            "Thông báo",
                            "Có lỗi xảy ra vui lòng thử lại sau!",
                            "Đóng", "", "",
                            PopupManager.DialogType.OkDialog,
                            null, () =>
                            {
                                Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                            }, null
                            );
            }
        }
        else
        {
            PopupManager.PopUpDialog(
                           "Thông báo",
                           "Có lỗi xảy ra vui lòng thử lại sau!",
                           "Đóng", "", "",
                           PopupManager.DialogType.OkDialog,
                           null, () =>
                           {
                               Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                           }, null
                           );
        }
    }
    void LoadGame()
    {
        DEFINE.LoadScene(DEFINE.SCENE_GAME);
    }

    /// <summary>
    /// Sends the lesson id with the first user's gender, the "Sub_UnSub" preference (default "0"),
    /// the platform name and the device and user ids. userInfo.users must hold at least one user.
    /// </summary>
    public void CallApiListPart(int idLesson, System.Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.GetDataPartMath(idLesson, APIRequest.instance.userInfo.users[0].gender.ToString(), PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(), DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyProfile.userId, callback));
    }
    /// <summary>
    /// While a report reopen is pending, loading stays visible here, because DoActionPartReport
    /// hides it once the report exists.
    /// </summary>
    public void CallbackListPart(bool callack)
    {
        if (!DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious)
        {
            PostEventShowLoadingMath(false);
        }
        if (callack)
        {
            if (isOpenPartLesson)
            {
                PostEventShowIntroSnow();
            }
            OnClickToPart();
            CheckPopupAlive();

        }
        else
        {
            PopupManager.PopUpDialog(
                "Thông báo",
                "Có lỗi xảy ra vui lòng thử lại sau!",
                "Đóng", "", "",
                PopupManager.DialogType.OkDialog,
                null, () =>
                {
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                }, null
                );
        }
    }

    /// <summary>
    /// Same request parameters as CallApiListPart, but for a level id and the unit and lesson list.
    /// </summary>
    public void CallApiListLesson(string idLevel, System.Action<bool, string> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListUnitAndLesson_MATH(idLevel, APIRequest.instance.userInfo.users[0].gender.ToString(), PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(), DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyProfile.userId, callback));
    }

    /// <summary>
    /// After InitLesson, the map length is set to the first unit's lesson count, or 0 when no unit
    /// data came back.
    /// </summary>
    public void CallBackListLesson(bool callack, string idLevel)
    {
        if (callack)
        {
            InitLesson();
            CheckPopupAlive();

            if (APIRequest.instance.dataUnitMath.data != null)
            {
                if (APIRequest.instance.dataUnitMath.data.Count > 0)
                {
                    objMap.GetComponent<MathLevelMap>().SetLengthLesson(APIRequest.instance.dataUnitMath.data[0].lessons.Count);
                    return;
                }
                else
                {
                    objMap.GetComponent<MathLevelMap>().SetLengthLesson(0);
                    return;
                }
            }
            else
            {
                objMap.GetComponent<MathLevelMap>().SetLengthLesson(0);
                return;
            }
        }
        else
        {
            PopupManager.PopUpDialog(
                  "Thông báo",
                  "Có lỗi xảy ra vui lòng thử lại sau!",
                  "Đóng", "", "",
                  PopupManager.DialogType.OkDialog,
                  null, () =>
                  {
                      Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                  }, null
                  );
        }
    }
    /// <summary>
    /// Only a successful profile load continues the chain; a failure leaves the scene as it is.
    /// </summary>
    public void CallbackApiProfileUser(bool callback)
    {
        if (callback)
        {
            CheckShowButton();
            PostEventShowBonus();
            OpenPanelLesson();
        }
    }
    public void CallApiListLevel(string levelCount)
    {
        // levelCount is passed through unchanged as a string.
        StartCoroutine(APIRequest.instance.ApiGetListLevel_MATH(levelCount, CallBackApiListLevel));
    }
    public void CallReShowSelected()
    {
        for (int i = 0; i < mathLevels.Count; i++)
        {
            mathLevels[i].ShowSelected();
        }
    }
    /// <summary>
    /// Starts the lesson request for the stored level id, then sets up the level buttons while that
    /// request runs.
    /// </summary>
    public void CallBackApiListLevel(bool _isDone)
    {
        if (_isDone)
        {
            CallApiListLesson(DataManager.Instance.getIdLevel().ToString(), CallBackListLesson);
            InitLevel();
            CheckPopupAlive();
        }
    }
    /// <summary>
    /// Destroys objPopup unless isIgnoreDestroyPopup is set. It is called after each successful
    /// load step.
    /// </summary>
    void CheckPopupAlive()
    {
        if (objPopup && !isIgnoreDestroyPopup)
        {
            Destroy(objPopup);
        }
    }
    /// <summary>
    /// Opens the system app-details settings page for this package through the Android Java bridge.
    /// Each Java object is disposed by its using block.
    /// </summary>
    private void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        using (AndroidJavaClass objClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = objClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string packageName = context.Call<string>("getPackageName");
                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                {
                    using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                    {
                        using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                        {
                            intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                            intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                            context.Call("startActivity", intentObject);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Posts the benefit event only when Benefit.BenefitClass.isON_Math is true.
    /// </summary>
    public void PostEventShowBenenit()
    {
        if (Benefit.BenefitClass.isON_Math())
        {
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_BENEFIT);
        }
    }
    /// <summary>
    /// popupFrom is set before posting, so the pro popup can tell a normal open from a line-alert
    /// open.
    /// </summary>
    void CheckEventJalnenixPro()
    {
        if (MHBLJalnenixPro.isShowPopup())
        {
            MHBLJalnenixPro.popupFrom = POPUP_FROM.NORMAL;
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_JALNENIX_PRO);
        }
    }
    public void CheckEventJalnenixProFromLineAlert()
    {
        MHBLJalnenixPro.popupFrom = POPUP_FROM.LINE_ALERT;
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_JALNENIX_PRO);
    }
    void PostEventShowButton(bool _iSShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_BUTTON, _iSShow);
    }
    void PostEventShowButtonDefault(bool _iSShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_BUTTON_DEFAULT, _iSShow);
    }
    void PostEventShowGift(bool _isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_GIFT, _isShow);
    }
    void PostEventShowButtonVAS(bool _isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_BUTTON_VAS, _isShow);
    }

    void PostEventShowMHBLEnglish(bool _isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_MHBL_SUGGEST_ENGLISH, _isShow);
    }
    void PostEventLockLessonPerWeek()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_LESSON_PER_WEEK);
    }
    void PostEventLockLessonPerWeekVip()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_LESSON_PER_WEEK_VIP);
    }
    void PostEventLockGamePerDay()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_PART_FREE_PER_DAY);
    }
    void PostEventLockGamePerDayNotRegister()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_PART_FREE_PER_DAY_NOT_REGISTER);
    }
    void PostEventLockLesson()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_LESSON_COMPLETE_PREVIOUS);
    }
    void PostEventLockGame()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_PART_COMPLETE_PREVIOUS);
    }
    void PostEventLockLevel()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_LEVEL_COMING_SOON);
    }
    void PostEventRequireCompleteLevel()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.REQUIRE_COMPLETE_LEVEL);
    }
    /// <summary>
    /// Celebrates a completed level once. The next level must have no learned lesson, no lesson may
    /// be selected, and the level's COMPLETE_FIRST_LEVEL_MATH key must not be YES.
    /// </summary>
    void PostEventCongratulationLevel()
    {
        IsFinishedLevel idLevel = APIRequest.instance.GetIdNextLvMath();
        if (!DataManager.Instance.isLevelHasLearnLessonMath(idLevel.idLv)
            && DataManager.Instance.getIdLesson() == 0)
        {
            string _valFirstComplete = DataInfo.COMPLETE_FIRST_LEVEL_MATH + DataManager.Instance.jalnenixMathConfig.levelMath;
            if (PlayerPrefs.GetString(_valFirstComplete, DataInfo.NO).Equals(DataInfo.YES))
            {
                return;
            }
            StartCoroutine(DelayShowEffect(_valFirstComplete));
        }
    }
    /// <summary>
    /// Halves the background volume for the 4-second effect, then posts the congratulation event
    /// with the level. It clears the week start, marks the level as celebrated and restores volume.
    /// If a scene named "Math_" + next level is in the build, such as "Math_3", that level becomes
    /// the stored current level.
    /// </summary>
    IEnumerator DelayShowEffect(string _valFirstComplete)
    {
        yield return new WaitForSeconds(0f);
        SetVolume(0.5f);
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.BLOCK_RAYCAST);
        PostEventShowEffectCompleteLevel(true);
        yield return new WaitForSeconds(4f);
        PostEventShowEffectCompleteLevel(false);
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.CONGRATULATION_COMPLETE_LEVEL, DataManager.Instance.jalnenixMathConfig.levelMath);
        PlayerPrefs.DeleteKey(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH);
        PlayerPrefs.SetString(_valFirstComplete, DataInfo.YES);
        SetVolume(1f);
        IsFinishedLevel idLevel = APIRequest.instance.GetIdNextLvMath();
        if (Application.CanStreamedLevelBeLoaded("Math_" + idLevel.level))
        {
            DataManager.Instance.jalnenixMathConfig.levelMath = idLevel.level;
            DataManager.Instance.jalnenixMathConfig.idLevelMath = idLevel.idLv;
            PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, idLevel.idLv);
            PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, idLevel.level);
        }
    }
    public void PostEventShowIconUpdatetApp(bool isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ICON_UPDATE_APP, isShow);
    }
    public void PostEventRequire3Star()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.REQUIRE_3_STAR);
    }
    public void PostEventShowEffectCompleteLevel(bool isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.EFFECT_COMPLETE_LEVEL, isShow);
    }
    /// <summary>
    /// Showing the loading screen also posts SHOW_ALERT false first.
    /// </summary>
    public void PostEventShowLoadingMath(bool isShow)
    {
        if (isShow)
        {
            PostEventShowAlert(false);
        }
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_LOADDING_MATH, isShow);
    }
    void PostEventShowLoaddingSnow(bool isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_LOADING_SNOW, isShow);
    }
    public void PostEventShowAlert(bool isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_ALERT, isShow);
    }

    void PostEventShowIntroSnow()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_INTRO_SNOW);
    }
    void PostEventNetworkError()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.NETWORK_ERROR);
    }
    void PostEventOpenPanelLesson()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.OPEN_PANEL_LESSON);
    }

    void PostEventOpenPanelGame()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.OPEN_PANEL_GAME);
    }
    void PostEventOpenPanelLevel()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.OPEN_PANEL_LEVEL);
    }
    void PostEventOpenPanelReport()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.OPEN_PANEL_REPORT);
    }

    void PostEventLimitLessonNotEnoughProduct()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_LESSON_NOT_ENOUGH_PRODUCT);
    }

    void PostEventOpenMathMHBL()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_MATH_MHBL);
    }
    /// <summary>
    /// New free math users outside their registration day get popup 1. For other users, a flash
    /// sale with popups off shows the VIP access popup instead.
    /// </summary>
    void PostEventOpenMathMHBLPopup1()
    {
        if (RemindLessonsForFreeUser.IsFreeUserMathNew() && !APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
        {
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_1);
        }
        else
        {
            if (FlashSale.isFlashSale())
            {
                if (FlashSale.isOffPopup())
                {
                    MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_VIP_ACCESS_POPUP_1, true);
                    return;
                }
            }
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_1);
        }
    }
    void PostEventOpenMathMHBLPopup2()
    {
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            if (APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
            {
                MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_2);
            }
            else
            {
                MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_2);
            }
        }
        else
        {
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_2);
        }
    }
    void PostEventLimitB2B()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LIMIT_B2B);
    }
    void PostEventOpenGiftCategory()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_CATEGORY_GIFT);
    }
    void PostEventDisableScrollToTop()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.DISABLE_SCROLL_TO_BOTTOM);
    }
    void PostEventVipMath(bool isVip)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.VIP_MATH, isVip);
    }
    /// <summary>
    /// typeStepTutorial is set before posting so listeners read the new step.
    /// </summary>
    public void PostEventMathTutorial(TYPE_TUTORIAL_STEP _typeTutorialStep)
    {
        DataManager.Instance.jalnenixMathConfig.typeStepTutorial = _typeTutorialStep;
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.MATH_TUTORIAL);
    }

    public void PostEventShowParentGate(bool _isShow)
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_PARENT_GATE, _isShow);
    }
    /// <summary>
    /// Needs at least one lesson in mathLessons.
    /// </summary>
    public void GoLesson1()
    {
        mathLessons[0].GetComponent<MathLesson>().OnClickLesson();
    }
    /// <summary>
    /// Acts only for lesson 1 of level 1 while the tutorial alert is on and parts exist.
    /// </summary>
    public void ShowGUidingPart1Lesson1Level1(bool isShow)
    {

        if (DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 && DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial)
        {
            if (mathParts.Count == 0)
            {
                return;
            }
            mathParts[0].GetComponent<MathPart>().ShowGuiding(isShow);
        }
    }
    /// <summary>
    /// Needs at least two lessons in mathLessons.
    /// </summary>
    public void GoLesson2()
    {
        mathLessons[1].GetComponent<MathLesson>().OnClickLesson();
    }
    void PostEventShowSpecialPackage()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_SPECIAL_PACKAGE);
    }
    void PostEventShowSuggestSpecialPackage()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_SUGGEST_SPECIAL_PACKAGE);
    }
    void PostEventShowBonus()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_BONUS);
    }
    void PostEventNewDayForFreeUserMath()
    {
        MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.SHOW_NEW_DAY_FREE_USER);
    }
    #endregion
    #region PlaySound
    [SerializeField] AudioSource source;
    [SerializeField] AudioSource voiceSource;
    [SerializeField] AudioClip welcomeToMath;
    /// <summary>
    /// Changes only the music source; voiceSource keeps its volume.
    /// </summary>
    public void SetVolume(float _volume)
    {
        source.volume = _volume;
    }
    void PlayAudioClip(AudioClip audioClip)
    {
        if (voiceSource != null && audioClip != null)
        {
            voiceSource.clip = audioClip;
            voiceSource.Play();
        }
    }
    /// <summary>
    /// Plays the welcome clip two seconds later unless a math popup is open by then.
    /// </summary>
    private IEnumerator PlayWelcome()
    {
        yield return new WaitForSeconds(2f);
        if (!DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            PlayAudioClip(welcomeToMath);
        }
    }
    public void StopAudioManual()
    {
        if (voiceSource)
        {
            voiceSource.Stop();
        }
    }
    /// <summary>
    /// Hàm này kiểm tra streamToMath để xem bài học hiện tại có đang bị khóa hay không, chỉ dùng cho HomeScene
    /// </summary>
    /// <returns></returns>
    bool CanOpenLessonCurrentFromHomeScene()
    {
        bool result = false;
        bool stepTutorialCompleted = PlayerPrefs.GetString(DataInfo.COMPLETE_STEP_TUTORIAL_MATH, DataInfo.NO).Equals(DataInfo.YES);
        // Applies only when arriving from PANEL_SUGGEST_LEARN_MATH, and consumes that value. For
        // an active, unfinished current lesson past index 0, it loads that lesson into the config.
        // At the content limit or the weekly limit it loads the completed previous lesson instead,
        // and returns false when that lesson is missing or unfinished.
        if (DataManager.Instance.jalnenixMathConfig.streamToMath == STREAM_TO_MATH_SCENE.PANEL_SUGGEST_LEARN_MATH)
        {
            DataManager.Instance.jalnenixMathConfig.streamToMath = STREAM_TO_MATH_SCENE.NONE;
            if (stepTutorialCompleted || mathLessons[0].isComplete || DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
            {
                if (mathLessonCurrent)
                {
                    int currentIdInList = mathLessonCurrent.idInList;
                    bool currentActive = mathLessonCurrent.GetCurrentActive();
                    bool isComplete = mathLessonCurrent.isComplete;
                    if (currentIdInList != 0 && currentActive && !isComplete)
                    {
                        // SingleOrDefault throws if two lessons share an idInList. It gives null
                        // for lesson 1, since no lesson has idInList 0.
                        var lessonPrevious = mathLessons.SingleOrDefault(x => x.idInList.Equals(currentIdInList - 1));
                        if (currentIdInList == DataManager.Instance.getMaxLessonContentMath())
                        {
                            if (lessonPrevious && lessonPrevious.isComplete)
                            {
                                DataManager.Instance.jalnenixMathConfig.idLessonMath = lessonPrevious.idLesson;
                                DataManager.Instance.jalnenixMathConfig.titleLessonMath = lessonPrevious.titleLesson;
                                DataManager.Instance.jalnenixMathConfig.idUnitMath = lessonPrevious.idUnit;
                                DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = lessonPrevious.isComplete;
                                DataManager.Instance.jalnenixMathConfig.idLessonInList = lessonPrevious.idInList;
                                DataManager.Instance.jalnenixMathConfig.isLessonFinal = lessonPrevious.isFinal;
                                DataManager.Instance.jalnenixMathConfig.numStarLesson = lessonPrevious.star;
                                DataManager.Instance.jalnenixMathConfig.lessonCodeMath = lessonPrevious.lessonCode;
                                result = true;
                            }
                        }
                        else if (isLimitLessonPerWeek(currentIdInList))
                        {
                            if (lessonPrevious && lessonPrevious.isComplete && distanceLevelUnlock >= DataManager.Instance.getMaxLessonPerWeek())
                            {
                                DataManager.Instance.jalnenixMathConfig.idLessonMath = lessonPrevious.idLesson;
                                DataManager.Instance.jalnenixMathConfig.titleLessonMath = lessonPrevious.titleLesson;
                                DataManager.Instance.jalnenixMathConfig.idUnitMath = lessonPrevious.idUnit;
                                DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = lessonPrevious.isComplete;
                                DataManager.Instance.jalnenixMathConfig.idLessonInList = lessonPrevious.idInList;
                                DataManager.Instance.jalnenixMathConfig.isLessonFinal = lessonPrevious.isFinal;
                                DataManager.Instance.jalnenixMathConfig.numStarLesson = lessonPrevious.star;
                                DataManager.Instance.jalnenixMathConfig.lessonCodeMath = lessonPrevious.lessonCode;
                                result = true;
                            }
                        }
                        else
                        {
                            DataManager.Instance.jalnenixMathConfig.idLessonMath = mathLessonCurrent.idLesson;
                            DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                            DataManager.Instance.jalnenixMathConfig.idUnitMath = mathLessonCurrent.idUnit;
                            DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = isComplete;
                            DataManager.Instance.jalnenixMathConfig.idLessonInList = currentIdInList;
                            DataManager.Instance.jalnenixMathConfig.isLessonFinal = mathLessonCurrent.isFinal;
                            DataManager.Instance.jalnenixMathConfig.numStarLesson = mathLessonCurrent.star;
                            DataManager.Instance.jalnenixMathConfig.lessonCodeMath = mathLessonCurrent.lessonCode;
                            result = true;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Hàm này kiểm tra streamToMath để xem bài học hiện tại có đang bị khóa hay không, chỉ dùng cho DailyLesonsPopup
    /// </summary>
    /// <returns></returns>
    bool CanOpenLessonCurrentFromDailyPopup()
    {
        bool result = false;
        bool stepTutorialCompleted = PlayerPrefs.GetString(DataInfo.COMPLETE_STEP_TUTORIAL_MATH, DataInfo.NO).Equals(DataInfo.YES);
        // Same as the home-scene check but without the content and weekly limits. Its tutorial
        // test is looser: step done, level above 1, or any part played.
        if (DataManager.Instance.jalnenixMathConfig.streamToMath == STREAM_TO_MATH_SCENE.DAILY_LESSONS_MATH)
        {
            DataManager.Instance.jalnenixMathConfig.streamToMath = STREAM_TO_MATH_SCENE.NONE;
            if (stepTutorialCompleted || DataManager.Instance.getLevel() > 1 || DataManager.Instance.jalnenixMathConfig.countPartPlayed > 0)
            {
                if (mathLessonCurrent)
                {
                    int currentIdInList = mathLessonCurrent.idInList;
                    bool currentActive = mathLessonCurrent.GetCurrentActive();
                    bool isComplete = mathLessonCurrent.isComplete;
                    if (currentIdInList != 0 && currentActive && !isComplete)
                    {
                        DataManager.Instance.jalnenixMathConfig.idLessonMath = mathLessonCurrent.idLesson;
                        DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                        DataManager.Instance.jalnenixMathConfig.idUnitMath = mathLessonCurrent.idUnit;
                        DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = isComplete;
                        DataManager.Instance.jalnenixMathConfig.idLessonInList = currentIdInList;
                        DataManager.Instance.jalnenixMathConfig.isLessonFinal = mathLessonCurrent.isFinal;
                        DataManager.Instance.jalnenixMathConfig.numStarLesson = mathLessonCurrent.star;
                        DataManager.Instance.jalnenixMathConfig.lessonCodeMath = mathLessonCurrent.lessonCode;
                        result = true;
                    }
                }
            }
        }
        return result;
    }
    [Header("Non Vip")]
    [SerializeField] GameObject freeUserGateMHBL;
    /// <summary>
    /// Cancels a pending AutoNextPart so that no part opens behind the gate.
    /// </summary>
    public void ShowFreeUserGateToMHBL()
    {
        CancelInvoke("AutoNextPart");
        Instantiate(freeUserGateMHBL, canvasPopup.transform);
    }

    /// <summary>
    /// New free math users and VIP users without math have their daily part allowance capped by
    /// SetNumberPartsCanStudy.
    /// </summary>
    public void CheckLimitPartsForMathFreeUser()
    {
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            SetNumberPartsCanStudy();
        }
        else
        {
            if (Define.isUserVip() && !Define.isUserVipMath())
            {
                SetNumberPartsCanStudy();
            }
        }
    }

    /// <summary>
    /// Below levelLimitForMathFree, a higher level or level 1 past
    /// numberLessonsWithinLimitForMathFree clamps maxPartOnDayFreeUserMath to 0..1, so 3 becomes 1.
    /// At or above the limit it becomes 0. Nothing changes without a current lesson or on level 1
    /// within the lesson allowance.
    /// </summary>
    void SetNumberPartsCanStudy()
    {
        if (mathLessonCurrent)
        {
            if (DataManager.Instance.jalnenixMathConfig.levelMath < DataManager.Instance.jalnenixMathConfig.levelLimitForMathFree)
            {
                if (DataManager.Instance.jalnenixMathConfig.levelMath == 1 && (mathLessonCurrent.idInList > DataManager.Instance.jalnenixMathConfig.numberLessonsWithinLimitForMathFree)
                   || DataManager.Instance.jalnenixMathConfig.levelMath > 1)
                {
                    DataManager.Instance.jalnenixMathConfig.maxPartOnDayFreeUserMath = Mathf.Clamp(DataManager.Instance.jalnenixMathConfig.maxPartOnDayFreeUserMath, 0, 1);
                }
            }
            else
            {
                DataManager.Instance.jalnenixMathConfig.maxPartOnDayFreeUserMath = 0;
            }
        }
    }
    #endregion

    #region sticker
    private void CallbackListStickerTopic(bool callback)
    {
    }

    /// <summary>
    /// Shows the spinner only for a real button press. It resets report and game state, then loads
    /// the sticker scene after half a second.
    /// </summary>
    public void OnClickButtonSticker(bool isClickButtonSticker)
    {
        if (isClickButtonSticker)
        {
            WaitingCycle.WaitingForResponse(canvasPopup);
        }
        DataManager.Instance.jalnenixMathConfig.isClickBackPartReport = false;
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_MATH_STICKER);
        }, 0.5f);
    }

    [SerializeField] GameObject PanelAddStickerPrefab;
    /// <summary>
    /// Shows the add-sticker panel while the unlock is pending and marks the sticker key YES, so
    /// the panel appears once per sticker.
    /// </summary>
    public void ShowPanelAddSticker()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowUnlockSticker)
        {
            Instantiate(PanelAddStickerPrefab, canvasPopup);
            if (!string.IsNullOrEmpty(DataManager.Instance.jalnenixMathConfig.keyGetSticker))
            {
                PlayerPrefs.SetString(DataManager.Instance.jalnenixMathConfig.keyGetSticker, DataInfo.YES);
            }
        }
    }
    #endregion

    /// <summary>
    /// Arriving from the sticker scene consumes the stream value. It reopens the current lesson
    /// when that lesson is active, unfinished and past index 0, with no tutorial or limit test.
    /// </summary>
    bool CanOpenLessonCurrentFromStickerScene()
    {
        bool result = false;
        if (DataManager.Instance.jalnenixMathConfig.streamToMath == STREAM_TO_MATH_SCENE.FROM_STICKER_MATH)
        {
            DataManager.Instance.jalnenixMathConfig.streamToMath = STREAM_TO_MATH_SCENE.NONE;
            if (mathLessonCurrent)
            {
                int currentIdInList = mathLessonCurrent.idInList;
                bool currentActive = mathLessonCurrent.GetCurrentActive();
                bool isComplete = mathLessonCurrent.isComplete;
                if (currentIdInList != 0 && currentActive && !isComplete)
                {
                    DataManager.Instance.jalnenixMathConfig.idLessonMath = mathLessonCurrent.idLesson;
                    DataManager.Instance.jalnenixMathConfig.titleLessonMath = mathLessonCurrent.titleLesson;
                    DataManager.Instance.jalnenixMathConfig.idUnitMath = mathLessonCurrent.idUnit;
                    DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = isComplete;
                    DataManager.Instance.jalnenixMathConfig.idLessonInList = currentIdInList;
                    DataManager.Instance.jalnenixMathConfig.isLessonFinal = mathLessonCurrent.isFinal;
                    DataManager.Instance.jalnenixMathConfig.numStarLesson = mathLessonCurrent.star;
                    DataManager.Instance.jalnenixMathConfig.lessonCodeMath = mathLessonCurrent.lessonCode;
                    result = true;
                }
            }
        }
        return result;
    }
}
