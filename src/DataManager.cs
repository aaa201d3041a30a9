/*
 * Acts as one persistent hub for session state that screens reach through DataManager.Instance: a
 * set of config and key containers plus a few IxtaNix data objects, which the Reset methods clear
 * in subsets when a lesson, part, math session, category list or login ends.
 * GetRemoteConfigJalnenix copies Firebase Remote Config values into jalnenixRemoteConfig or into
 * static flags on other classes, and the is* getters then answer from those copies, so it must run
 * before they are read; on PC most getters skip the copy and return a fixed answer, usually true.
 * Subject-aware getters pick English or math ids according to jalnenixState.JalnenixEdu, and
 * UpPointWhenSkip sends those ids with a part's point. Other methods turn package activation
 * dates, server time and PlayerPrefs day stamps into popup and offer decisions, and forward
 * purchase, tracking and log calls to APIRequest and the analytics wrapper.
 */
using Cysharp.Threading.Tasks;
using Firebase.RemoteConfig;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using static APIRequest;
using static DataInfo;
using MATH_JALNENIX;

/// <summary>
/// A MonoBehaviour so that it can sit on a scene object, survive scene loads through Awake, and run
/// APIRequest coroutines with StartCoroutine.
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Values of jalnenixKeyInt.mTypeLesson (the lesson's type from the server) for the review and
    /// test lessons that unlock no sticker.
    /// </summary>
    public enum TYPE_LESSON
    {
        HP_8W_LESSON_L3 = 2,
        HP_8W_LESSON_L4 = 3,
        HP_8W_LESSON_L6 = 5
    }

    /// <summary>
    /// Sections of the math lesson report, in their order under its content parent.
    /// </summary>
    public enum CONTENT_PART_REPORT_MATH
    {
        PartInfo,
        Vocabulary,
        TeacherComment
    }

    /// <summary>
    /// jalnenixKeyInt.idInfoParent values: 1 opens the offer (see PanelAccountDetail).
    /// </summary>
    public static class INFO_PARENT_COMMON
    {
        public const int MATH_UPDATE_FREE = 1;
    }

    /// <summary>
    /// Set by the first DataManager to run Awake; every static access in other code goes through
    /// this reference.
    /// </summary>
    public static DataManager Instance;
    /// <summary>
    /// Shared state containers read by the getters below and cleared by the Reset methods; apart
    /// from these and the four IxtaNix objects, the class keeps no state of its own.
    /// </summary>
    public IxtaNixConfig ixtaNixConfig;
    public JalnenixState jalnenixState;
    public JalnenixRemoteConfig jalnenixRemoteConfig;
    public JalnenixConfigAPI jalnenixConfigAPI;
    public JalnenixL1Config jalnenixConfigL1;
    public JalnenixMathConfig jalnenixMathConfig;
    public JalnenixCategoryConfig jalnenixCategoryConfig;
    public JalnenixKeyString jalnenixKeyString;
    public JalnenixKeyProfile jalnenixKeyProfile;
    public JalnenixKeyBool jalnenixKeyBool;
    public JalnenixKeyInt jalnenixKeyInt;
    public JalnenixDictionary jalnenixDictionary;
    public JalnenixDateTime jalnenixDate;
    public JalnenixPlayerFrebs jalnenixPlayerFrebs;
    public JalnenixConfigLAB JalnenixConfigLAB;

    /// <summary>
    /// Thông tin bài học hiện tại
    /// </summary>
    public IxtaNix.LessonInfo _homeLessonCurrent;

    /// <summary>
    /// DataHome ở màn hình F4, gồm các thông tin bài học hiện tại.
    /// </summary>
    public IxtaNix.HomePartData _homePartData;

    /// <summary>
    /// Dữ liệu thông tin tài khoản.
    /// </summary>
    public IxtaNix.UserInfomation _userInfomation;

    /// <summary>
    /// Dữ liệu lớp học Live!
    /// </summary>
    public IxtaNix.LiveClassInfo _liveClassInfo;
    /// <summary>
    /// Only the first instance becomes Instance and is kept across scene loads; a later instance
    /// leaves Instance unchanged and is not marked DontDestroyOnLoad.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// Tính toán sao trung bình cả bài.
    /// </summary>
    /// <returns></returns>
    public float CalAvgPoint()
    {
        // Averages the point of every step in APIRequest's upPoint; for example, steps worth 60
        // and 90 give 150 / 2 = 75. With no steps the float division is 0 / 0 and yields NaN.
        float sum = 0;
        foreach (var data in APIRequest.instance.upPoint.steps.Values)
        {
            sum += data.point;
        }
        return sum / APIRequest.instance.upPoint.steps.Values.Count;
    }

    /// <summary>
    /// Turns a point value into a star count stored in numberStar rather than returned: 30 or less
    /// gives 1, above 30 and below 80 gives 2, anything else gives 3. So 30 gives 1, 30.5 gives 2
    /// and 80 gives 3; a NaN point fails both comparisons and lands in the 3-star branch.
    /// </summary>
    public void ShowPartRatingScene(float point)
    {
        if (point <= 30)
        {
            jalnenixKeyInt.numberStar = 1;
        }
        else if (point > 30 && point < 80)
        {
            jalnenixKeyInt.numberStar = 2;
        }
        else
        {
            jalnenixKeyInt.numberStar = 3;
        }
    }


    /// <summary>
    /// Reset lại data lesson khi completL2.
    /// </summary>
    public void ResetData()
    {
        // Clears lesson-level navigation, both score dictionaries and the category tab. Unlike
        // ResetDataPart it keeps idStep, and the story page goes back to 1, not 0.
        jalnenixKeyInt.idPart = 0;
        jalnenixKeyInt.idLesson = 0;
        jalnenixKeyInt.idLiveClass = 0;
        jalnenixKeyInt.idLessonPreviousClicked = 0;
        jalnenixDictionary.dicTotalPart.Clear();
        jalnenixDictionary.dicTotalLesson.Clear();
        jalnenixKeyInt.numberStar = 0;
        jalnenixKeyInt.idUnit = 0;
        jalnenixKeyInt.currentPageStory = 1;
        jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.NONE;
    }
    
    /// <summary>
    /// Reset data part
    /// </summary>
    public void ResetDataPart()
    {
        // Clears state for the current part, including idStep and the completion flag, but keeps
        // idLesson and idUnit so the learner stays inside the same lesson.
        ixtaNixConfig.isLessonHasJalnenixCall = false;
        jalnenixKeyInt.idPart = 0;
        jalnenixKeyInt.idStep = 0;
        jalnenixKeyBool.isLessonComplete = false;
        jalnenixDictionary.dicTotalPart.Clear();
        jalnenixDictionary.dicTotalLesson.Clear();
        jalnenixKeyInt.numberStar = 0;
        ixtaNixConfig.mIdTopicLiveClass = null;
        // The live-class topic id is nulled here, and the rest of the live-class data is cleared
        // by ixtaNixConfig itself.
        ixtaNixConfig.ResetDataLiveClass();
    }

    public void ResetDataMath()
    {
        // Clears math lesson and part progress and the shared game state, but keeps levelMath,
        // idLevelMath and the free-user daily quota, so the chosen level and remaining plays
        // survive.
        jalnenixMathConfig.idLessonMath = 0;
        jalnenixMathConfig.idPartMath = 0;
        jalnenixMathConfig.idUnitMath = 0;
        jalnenixMathConfig.titleLessonMath = null;
        jalnenixMathConfig.lessonCodeMath = null;
        jalnenixMathConfig.countLessonPlayed = 0;
        jalnenixMathConfig.countPartPlayed = 0;
        jalnenixMathConfig.isPartCurrentCompleteMath = false;
        jalnenixMathConfig.isPartFinalyOfLessonMath = false;
        jalnenixMathConfig.isClickBackPart = false;
        jalnenixMathConfig.isLessonContentLimit = false;
        jalnenixMathConfig.isLessonContentCanLearn = false;
        jalnenixMathConfig.isOpenPartReportPrevious = false;
        jalnenixMathConfig.isOpenLessonAutoWhenLock = false;
        jalnenixMathConfig.isShowAlertTutorial = false;
        jalnenixMathConfig.isClickBackPartReport = false;
        jalnenixMathConfig.isLessonCurrentCompleteMath = false;
        jalnenixMathConfig.isLevelCurrentCompleteMath = false;
        jalnenixMathConfig.isIgnoreShowMHBLFromLevel = false;
        jalnenixState.stateGame = STATE_GAME.NONE;
        jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.NONE;
        jalnenixMathConfig.typePopupRequireVipMath = POPUP_VIP.NONE;
    }

    /// <summary>
    /// Selected ids go to -1 rather than 0, the same value ResetDataHome writes for
    /// idStorySelected.
    /// </summary>
    public void ResetDataCategory()
    {
        jalnenixCategoryConfig.isCategoryAlive = false;
        jalnenixCategoryConfig.idGameSelected = -1;
        jalnenixCategoryConfig.idStorySelected = -1;
        jalnenixCategoryConfig.idVideoSelected = -1;
        jalnenixCategoryConfig.isCheckNewDayOnly = false;
        jalnenixCategoryConfig.countBackCategory = 0;
        jalnenixCategoryConfig.countLoadHome = 0;
    }

    /// <summary>
    /// Lighter than ResetData: it clears only the star count, the selected story, the skip panel
    /// type and the swap part code.
    /// </summary>
    public void ResetDataHome()
    {
        jalnenixKeyInt.numberStar = 0;
        jalnenixCategoryConfig.idStorySelected = -1;
        jalnenixKeyInt.usingSkipPanelType = 0;
        jalnenixKeyString.usingSwapPartL1Code = string.Empty;
    }

    /// <summary>
    /// Reset data when press logout and press Back from Intro Screen.
    /// </summary>
    public void ResetDataLogOut()
    {
        // level 1 and idLevel 124 are the same defaults that Start uses when PlayerPrefs has no
        // "LevelId".
        jalnenixKeyInt.level = 1;
        jalnenixKeyInt.idLevel = 124;
        jalnenixKeyInt.idUnit = 0;
        jalnenixKeyInt.idSticker = 0;
        jalnenixKeyInt.countLoadHome = 0;
        jalnenixKeyInt.countLessonCompleteEnglish = 0;
        jalnenixKeyInt.countPartCompleteEnglish = 0;
        jalnenixKeyInt.countRegisterMHBL = 0;
        jalnenixKeyBool.checkParentGate = false;
        jalnenixKeyBool.checkParentGateClose = false;
        jalnenixKeyBool.checkParentGateDone = false;
        jalnenixKeyBool.checkEnablePanelPopUpUserFree = false;
        jalnenixKeyBool.checkVipDay = false;
        jalnenixKeyBool.isNotShowPopupFull = false;
        jalnenixKeyBool.isNotShowPopupUserFree = false;
        jalnenixKeyBool.isLearnFromCategory = false;
        jalnenixKeyBool.isLessonComplete = false;
        jalnenixKeyBool.isPartFinal = false;
        jalnenixKeyBool.isFromSceneGame = false;
        jalnenixKeyBool.isLession1Car1Complete = false;
        jalnenixKeyBool.isPopupUserFreeLive = false;
        jalnenixKeyBool.isBackPart = false;
        jalnenixKeyBool.isShowUnlockPart = false;
        jalnenixKeyBool.isClickButtonSticker = false;
        jalnenixKeyBool.isShowEffectStar = false;
        jalnenixKeyBool.isReview = false;
        jalnenixKeyBool.isStartPartNew = false;
        jalnenixKeyBool.isStartParUnlockNew = false;
        jalnenixKeyBool.isClickPart = false;
        jalnenixKeyBool.isClickPartReport = false;
        jalnenixKeyBool.isLevelComplete = false;
        jalnenixKeyBool.isClickReportFirst = false;
        jalnenixKeyBool.isShowLimitL2L3 = false;
        jalnenixKeyBool.isIgnoreParentGate = false;
        // The IxtaNix objects may not have been created yet, so each Reset runs only when the
        // object exists.
        _homePartData?.Reset();
        _liveClassInfo?.Reset();
        _homeLessonCurrent?.Reset();
        ixtaNixConfig.DeleteDataLevel();
        // Sticker progress kept on the device is cleared through LocalStickerProfile, so the next
        // account starts without it.
        ResetDataStickersLocal();
        ixtaNixConfig.sourceFrom = IxtaNix.SOURCE_FROM.NONE;
        ixtaNixConfig.sourceLesson = IxtaNix.SOURCE_LESSON_FROM.NONE;
        ixtaNixConfig.sourceMHBL = IxtaNix.SOURCE_MHBL.NONE;
        ixtaNixConfig.sourceDataFrom = IxtaNix.SOURCE_DATA_FROM.NONE;
        ixtaNixConfig.sourceCompletePrevious = IxtaNix.SOURCE_COMPLETE_PREVIOUS.NONE;
        // _currentMenu is a static field on IxtaNix.DEFINE, so it has to be cleared here
        // explicitly; it is not part of any container this class resets.
        IxtaNix.DEFINE._currentMenu = IxtaNix.BottomMenu.NONE;
        jalnenixState.stateGame = STATE_GAME.NONE;
    }

    /// <summary>
    /// Clears only four popup and tutorial suppression flags; the other popup flags keep their
    /// values.
    /// </summary>
    public void ResetShowPopup()
    {
        jalnenixKeyBool.isNotShowPopupUserFree = false;
        jalnenixKeyBool.isNotShowPopupFull = false;
        jalnenixKeyBool.isIgnoreShowStickerFull = false;
        jalnenixKeyBool.isIgnoreTutorial = false;
    }

    public void ResetDataStickersLocal()
    {
        LocalStickerProfile.Instance.ResetDataLocalStickerData();
    }

    /// <summary>
    /// The lesson type is set by the app but stored in jalnenixRemoteConfig, and isLessionCar and
    /// isLessionActivities read it back from there.
    /// </summary>
    public void setTypeLession(ENGLISH_JALNENIX.TYPE_LESSION type)
    {
        jalnenixRemoteConfig.typeLession = type;
    }

    public bool isLessionCar()
    {
        return (jalnenixRemoteConfig.typeLession == ENGLISH_JALNENIX.TYPE_LESSION.CAR);
    }

    public bool isLessionActivities()
    {
        return (jalnenixRemoteConfig.typeLession == ENGLISH_JALNENIX.TYPE_LESSION.ACTIVITIES);
    }


    /// <summary>
    /// LOAD giá trị REMOTE CONFIG
    /// </summary>
    public void GetRemoteConfigJalnenix()
    {
        // Each GetValue* reads FirebaseRemoteConfig.DefaultInstance when called, so the copies
        // reflect only what Firebase holds at that moment; calling this again refreshes them. The
        // methods are independent, so their order does not matter.
        GetValueRemoteLockReport();
        GetValueRemoteMGM();
        GetValueOsWebcamRequire();
        GetValueUsingAVPro();
        GetValueRemotePopupSticker();
        GetValueRemoteLandingPage();
        GetValueRemoteEnableTypeUserForm2();
        GetValueRemoteMathFreetrialMHBL();
        GetValueRemoteMathActiveMHBL();
        GetValueRemoteOnboarding();
        GetValueRemotePopupUnlockNew();
        GetValueRemoteMHBL();
        GetValueRemoteRuleAgeForm3();

        // These remaining readers write static flags on MHBLClass, FlashSale, Spin.SpinGift and
        // NonVipInstall rather than fields of jalnenixRemoteConfig; GetValueRemotePopupUnlockNew,
        // listed above, does the same.
        GetValueRemoteMHBLVer2();
        GetValueRemoteMHBLVer3();
        GetValueRemoteMHBL3FlashSale();
        GetValueRemotePopupVideoNormal();
        GetValueRemotePopupGiftBoxNormal();
        GetValueRemoteMHBLFlashSaleVer2();
        GetValueTimeSkipVideo();
    }

    /// <summary>
    /// Load ra tính năng lock_report_L1.
    /// </summary>
    private void GetValueRemoteLockReport()
    {
        // On PC the Firebase value is not read and the feature counts as on; isRemoteLockReport
        // repeats the PC check, so PC returns true even if this method never ran.
        if(Define.isPC())
        {
            jalnenixRemoteConfig.remoteLockReport = ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT.TRUE;
            return;
        }
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("lock_report_l1").BooleanValue == true)
        {
            jalnenixRemoteConfig.remoteLockReport = ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remoteLockReport = ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT.FALSE;
        }
    }

    /// <summary>
    /// Config hàm Getter của remote lock_report_L1
    /// </summary>
    /// <returns></returns>
    public bool isRemoteLockReport()
    {
        // The PC check comes first, so on PC the answer does not depend on the stored enum.
        if (Define.isPC())
            return true;

        return jalnenixRemoteConfig.remoteLockReport == ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT.TRUE;
    }

    /// <summary>
    /// Load ra tính năng MGM của L1.
    /// </summary>
    private void GetValueRemoteMGM()
    {
        if (Define.isPC())
        {
            jalnenixRemoteConfig.remoteMGM = ENGLISH_JALNENIX.REMOTE_CONFIG_MGM_ACCOUNT.TRUE;
            return;
        }
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("mgm_account").BooleanValue == true)
        {
            jalnenixRemoteConfig.remoteMGM = ENGLISH_JALNENIX.REMOTE_CONFIG_MGM_ACCOUNT.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remoteMGM = ENGLISH_JALNENIX.REMOTE_CONFIG_MGM_ACCOUNT.FALSE;
        }
    }

    /// <summary>
    /// Config hàm Getter của remote MGM_L1
    /// </summary>
    /// <returns></returns>
    public bool isRemoteMGM()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remoteMGM == ENGLISH_JALNENIX.REMOTE_CONFIG_MGM_ACCOUNT.TRUE;
    }

    /// <summary>
    /// Only Android and iOS read os_webcam_require; on other platforms osWebcamRequire keeps
    /// whatever value it already had.
    /// </summary>
    private void GetValueOsWebcamRequire()
    {
        if (Define.isAndroid() || Define.isiOS())
        {
            jalnenixRemoteConfig.osWebcamRequire = FirebaseRemoteConfig.DefaultInstance.GetValue("os_webcam_require").StringValue;
        }
    }

    private void GetValueTimeSkipVideo()
    {
        if (Define.isPC())
        {
            // PC uses a fixed 10 instead of the remote value.
            jalnenixKeyInt.timeEnableSkipVideo = 10;
            return;
        }
        // int.TryParse sets its out value to 0 when parsing fails, so a missing or non-numeric
        // remote value makes timeEnableSkipVideo 0.
        int.TryParse(FirebaseRemoteConfig.DefaultInstance.GetValue("time_skip_video").StringValue, out jalnenixKeyInt.timeEnableSkipVideo);
    }

    /// <summary>
    /// stateUserFree is written outside this class; none of the remote readers here set it.
    /// </summary>
    public bool isUserFreeTrialComplete()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.stateUserFree == STATE_USER_FREE.COMPLETE_TRIAL;
    }

    /// <summary>
    /// Dạng BOOLEAN ENGLISH_JALNENIX.RC_CONFIG_IS_VIDEOCALL_AV_PRO_L1
    /// REMOTE TO USING VIDEO PLAYER UNITY OR AVPRO
    /// </summary>
    /// <returns></returns>
    private void GetValueUsingAVPro()
    {
        // On PC the Unity video player is always chosen; elsewhere a true IsUsingAVProVideoCall
        // selects AVPro.
        if (Define.isPC())
        {
            jalnenixRemoteConfig.typeVideoCall = TYPE_VIDEO_CALL.VIDEO_PLAYER_UNITY;
            return;
        }
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("IsUsingAVProVideoCall").BooleanValue == true)
        {
            jalnenixRemoteConfig.typeVideoCall = TYPE_VIDEO_CALL.MEDIA_PLAYER_AVPRO;
        }
        else
        {
            jalnenixRemoteConfig.typeVideoCall = TYPE_VIDEO_CALL.VIDEO_PLAYER_UNITY;
        }
    }

    /// <summary>
    /// Load ra tính năng online popup sticker full.
    /// </summary>
    private void GetValueRemotePopupSticker()
    {
        // No PC branch here: PC still reads Firebase, but isRemotePopupSticker returns true on PC
        // whatever is stored.
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("popupsticker_remote").BooleanValue == true)
        {
            jalnenixRemoteConfig.remotePopupSticker = ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_STICKER.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remotePopupSticker = ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_STICKER.FALSE;
        }

    }
    /// <summary>
    /// Load ra tính năng online popup sticker full.
    /// </summary>
    public bool isRemotePopupSticker()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remotePopupSticker == ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_STICKER.TRUE;
    }

    /// <summary>
    /// Load ra tính năng online LDP.
    /// </summary>
    private void GetValueRemoteLandingPage()
    {
        // Like the sticker flag, this reads Firebase on every platform and leaves the PC override
        // to isRemoteLDP.
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("MHBL_LDP").BooleanValue == true)
        {
            jalnenixRemoteConfig.remoteLDP = ENGLISH_JALNENIX.REMOTE_CONFIG_LDP.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remoteLDP = ENGLISH_JALNENIX.REMOTE_CONFIG_LDP.FALSE;
        }

    }

    /// <summary>
    /// Getter giá trị remoteLDP;
    /// </summary>
    /// <returns></returns>
    public bool isRemoteLDP()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remoteLDP == ENGLISH_JALNENIX.REMOTE_CONFIG_LDP.TRUE;
    }

    /// <summary>
    /// Load ra tính năng onlce remote nhập liệu form 2
    /// </summary>
    private void GetValueRemoteEnableTypeUserForm2()
    {
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("IsEnableTypeUserForm2").BooleanValue == true)
        {
            jalnenixRemoteConfig.remoteTypeUserForm2 = ENGLISH_JALNENIX.REMOTE_ENABLE_TYPE_USER_FORM_2.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remoteTypeUserForm2 = ENGLISH_JALNENIX.REMOTE_ENABLE_TYPE_USER_FORM_2.FALSE;
        }
    }
    /// <summary>
    /// Getter kiểm tra IsEnableTypeUserForm2;
    /// </summary>
    /// <returns></returns>
    public bool isRemoteTypeUserForm2()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remoteTypeUserForm2 == ENGLISH_JALNENIX.REMOTE_ENABLE_TYPE_USER_FORM_2.TRUE;
    }

    /// <summary>
    /// Bổ sung freetrial math
    /// </summary>
    private void GetValueRemoteMathFreetrialMHBL()
    {
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("MathFreeTrialMHBL").BooleanValue == true)
        {
            jalnenixRemoteConfig.remoteMathFreetrialMHBL = REMOTE_CONFIG_MATH_FREETRIAL_MHBL.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remoteMathFreetrialMHBL = REMOTE_CONFIG_MATH_FREETRIAL_MHBL.FALSE;
        }
    }

    /// <summary>
    /// The one getter here whose PC answer is false: on PC the math free-trial feature counts as
    /// off.
    /// </summary>
    public bool isRemoteMathFreetrialMHBL()
    {
        if (Define.isPC())
            return false;
        return jalnenixRemoteConfig.remoteMathFreetrialMHBL == REMOTE_CONFIG_MATH_FREETRIAL_MHBL.TRUE;
    }

    /// <summary>
    /// Getter config Math Active MHBL
    /// </summary>
    public void GetValueRemoteMathActiveMHBL()
    {
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("MathMHBLActive").BooleanValue == true)
        {
            jalnenixRemoteConfig.remoteMathActiveMHBL = REMOTE_CONFIG_MATH_ACTIVE_MHBL.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remoteMathActiveMHBL = REMOTE_CONFIG_MATH_ACTIVE_MHBL.FALSE;
        }
    }

    public bool isRemoteMathMHBLActive()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remoteMathActiveMHBL == REMOTE_CONFIG_MATH_ACTIVE_MHBL.TRUE;
    }

    public void GetValueRemoteOnboarding()
    {
        // An empty onboarding_Key counts as on, and otherwise only the exact lowercase "on" does;
        // "ON" or "On" turns onboarding off.
        if (string.IsNullOrEmpty(FirebaseRemoteConfig.DefaultInstance.GetValue("onboarding_Key").StringValue))
        {
            jalnenixRemoteConfig.remoteOnboarding = REMOTE_ONBOARDING.TRUE;
        }
        else
        {
            if (FirebaseRemoteConfig.DefaultInstance.GetValue("onboarding_Key").StringValue.Equals("on"))
            {
                jalnenixRemoteConfig.remoteOnboarding = REMOTE_ONBOARDING.TRUE;
            }
            else
            {
                jalnenixRemoteConfig.remoteOnboarding = REMOTE_ONBOARDING.FALSE;
            }
        }
    }

    public bool isRemoteOnBoarding()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remoteOnboarding == REMOTE_ONBOARDING.TRUE;
    }

    public void GetValueRemoteMHBL()
    {
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("MHBL_Namhocmoi2023").BooleanValue == true)
        {
            jalnenixRemoteConfig.remoteMHBL = REMOTE_CONFIG_MHBL.TRUE;
        }
        else
        {
            jalnenixRemoteConfig.remoteMHBL = REMOTE_CONFIG_MHBL.FALSE;
        }
    }

    public bool isRemoteMHBL()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remoteMHBL == REMOTE_CONFIG_MHBL.TRUE;
    }

    public void GetValueRemoteRuleAgeForm3()
    {
        // Case-sensitive like the onboarding check: only "on" gives ON, and every other value
        // gives OFF.
        if (FirebaseRemoteConfig.DefaultInstance.GetValue("rule_verify_form3").StringValue.Equals("on"))
        {
            jalnenixRemoteConfig.remoteRuleAgeForm3 = REMOTE_RULE_AGE_FORM_3.ON;
        }
        else
        {
            jalnenixRemoteConfig.remoteRuleAgeForm3 = REMOTE_RULE_AGE_FORM_3.OFF;
        }
    }

    public void GetValueRemoteMHBLVer2()
    {
        // The flag is stored in a static on MHBLClass rather than in jalnenixRemoteConfig, so it
        // outlives this object's resets.
        MHBLClass.IS_ON_MHBL_VER2 = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_MHBL_VER2").StringValue.ToUpper().Equals("ON") ? true : false;
    }

    /// <summary>
    /// These flags compare after ToUpper, so "on", "On" and "ON" all give true, while any other
    /// text, including empty, gives false.
    /// </summary>
    public void GetValueRemoteMHBLFlashSaleVer2()
    {
        FlashSale.IS_ON_MHBL_FLASHSALE_VER2 = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_MHBL_FLASHSALE_VER2").StringValue.ToUpper().Equals("ON") ? true : false;
    }

    public void GetValueRemoteMHBL3FlashSale()
    {
        FlashSale.IS_ON_MHBL_FLASHSALE_VER3 = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_MHBL_VER3_FLASHSALE").StringValue.ToUpper().Equals("ON") ? true : false;
    }

    public void GetValueRemoteMHBLVer3()
    {
        MHBLClass.IS_ON_MHBL_NORMAL_VER3 = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_MHBL_NORMAL_VER3").StringValue.ToUpper().Equals("ON") ? true : false;
    }

    public void GetValueRemotePopupVideoNormal()
    {
        Spin.SpinGift.IS_ON_POPUP_VIDEO = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_POPUP_VIDEO").StringValue.ToUpper().Equals("ON") ? true : false;
    }

    public void GetValueRemotePopupGiftBoxNormal()
    {
        Spin.SpinGift.IS_ON_POPUP_GIFTBOX = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_POPUP_GIFTBOX").StringValue.ToUpper().Equals("ON") ? true : false;
    }

    public void GetValueRemotePopupUnlockNew()
    {
        NonVipInstall.IS_ON_POPUPUNLOCK = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_POPUPUNLOCK").StringValue.ToUpper().Equals("ON") ? true : false;
    }

    /// <summary>
    /// The stored value comes from GetValueRemoteRuleAgeForm3; PC always answers true.
    /// </summary>
    public bool isRemoteRuleForm3()
    {
        if (Define.isPC())
            return true;
        return jalnenixRemoteConfig.remoteRuleAgeForm3 == REMOTE_RULE_AGE_FORM_3.ON;
    }



    /// <summary>
    /// Returns the part code for the active subject, or "" when JalnenixEdu is neither English nor
    /// math; the id getters below follow the same pattern and return 0.
    /// </summary>
    public string getPartCode()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyString.part_Code;
        }
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.partCodeMath;
        }
        return "";
    }
    public int getIdPart()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.idPart;
        }
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idPartMath;
        }
        return 0;
    }

    public int getIdLesson()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.idLesson;
        }
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idLessonMath;
        }
        return 0;
    }

    public int getIdUnit()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.idUnit;
        }
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idUnitMath;
        }
        return 0;
    }

    /// <summary>
    /// For English a non-zero currentLevelSelected takes precedence; for example, selected 0 and
    /// current 5 give 5, while selected 3 gives 3.
    /// </summary>
    public int getIdLevel()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            if (ixtaNixConfig.currentLevelSelected != 0)
            {
                return ixtaNixConfig.currentLevelSelected;
            }
            return ixtaNixConfig.currentLevel;
        }
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idLevelMath;
        }
        return 0;
    }

    ///
    /// Math
    /// 
    public int getLevel()
    {
        // English reads jalnenixKeyInt.level and math reads levelMath; the math limit getters
        // below call this, so in English mode they use the English level.
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.level;
        }
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.levelMath;
        }
        return 0;
    }
    /// <summary>
    /// No PC override: the answer depends only on jalnenixMathConfig.isOnParentGateMath.
    /// </summary>
    public bool isOnParentGateMath()
    {
        if (jalnenixMathConfig.isOnParentGateMath == IS_ON_PARENTGATE_MATH.ON)
            return true;
        return false;
    }

    /// <summary>
    /// Each of levels 1 to 7 has its own configured limit; any other level, including 0 from an
    /// unknown subject, falls back to 40.
    /// </summary>
    public int getMaxLessonContentMath()
    {
        if (getLevel() == 1)
        {
            return jalnenixMathConfig.maxLessonContentProductMath;
        }
        else if (getLevel() == 2)
        {
            return jalnenixMathConfig.maxLessonContentProductMathLv2;
        }
        else if (getLevel() == 3)
        {
            return jalnenixMathConfig.maxLessonContentProductMathLv3;
        }
        else if (getLevel() == 4)
        {
            return jalnenixMathConfig.maxLessonContentProductMathLv4;
        }
        else if (getLevel() == 5)
        {
            return jalnenixMathConfig.maxLessonContentProductMathLv5;
        }
        else if (getLevel() == 6)
        {
            return jalnenixMathConfig.maxLessonContentProductMathLv6;
        }
        else if (getLevel() == 7)
        {
            return jalnenixMathConfig.maxLessonContentProductMathLv7;
        }
        else
        {
            return 40;
        }
    }

    /// <summary>
    /// VIP math users get a per-level limit for levels 1 to 7, and everyone else gets the single
    /// maxLessonPerWeekMath value whatever their level.
    /// </summary>
    public int getMaxLessonPerWeek()
    {
        if (Define.isUserVipMath())
        {
            if (getLevel() == 1)
            {
                return jalnenixMathConfig.maxLessonPerWeekMathVipLv1;
            }
            else if (getLevel() == 2)
            {
                return jalnenixMathConfig.maxLessonPerWeekMathVipLv2;
            }
            else if (getLevel() == 3)
            {
                return jalnenixMathConfig.maxLessonPerWeekMathVipLv3;
            }
            else if (getLevel() == 4)
            {
                return jalnenixMathConfig.maxLessonPerWeekMathVipLv4;
            }
            else if (getLevel() == 5)
            {
                return jalnenixMathConfig.maxLessonPerWeekMathVipLv5;
            }
            else if (getLevel() == 6)
            {
                return jalnenixMathConfig.maxLessonPerWeekMathVipLv6;
            }
            else if (getLevel() == 7)
            {
                return jalnenixMathConfig.maxLessonPerWeekMathVipLv7;
            }
        }
        else
        {
            return jalnenixMathConfig.maxLessonPerWeekMath;
        }
        // Reached only by VIP math users whose level is outside 1 to 7; for example, level 8 gives
        // 2.
        return 2;
    }

    public string getTitleLesson()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.titleLessonMath;
        }
        return null;
    }

    /// <summary>
    /// Returns null outside math mode, the same as getTitleLesson.
    /// </summary>
    public string GetLessonCodeMath()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.lessonCodeMath;
        }
        return null;
    }

    /// <summary>
    /// Builds the label from levelMath even in English mode; for example, levelMath 3 gives
    /// "Math_3".
    /// </summary>
    public string getMathLevelCurrent()
    {
        return "Math_" + jalnenixMathConfig.levelMath;
    }

    /// <summary>
    /// Spends one of the free user's daily math plays and saves the new count; for example, 3
    /// becomes 2 and 2 is written. At 0 it writes 0 and does not go negative. VIP math users are
    /// skipped.
    /// </summary>
    public void SaveNumLessonFreeUser()
    {
        if (Define.isUserVipMath())
            return;
        if (jalnenixMathConfig.maxPartOnDayFreeUserMath == 0)
        {
            PlayerPrefs.SetInt(KEY_LENGTH_PART_FREE_USER_MATH, 0);
            return;
        }
        jalnenixMathConfig.maxPartOnDayFreeUserMath--;
        PlayerPrefs.SetInt(KEY_LENGTH_PART_FREE_USER_MATH, jalnenixMathConfig.maxPartOnDayFreeUserMath);
    }

    /// <summary>
    /// Loads the saved remaining count, using Define.MAX_GAME_PER_DAY_USER_FREE when nothing has
    /// been saved yet; call it before SaveNumLessonFreeUser or isOutOfDateFreeUser so they work on
    /// the stored value.
    /// </summary>
    public void GetNumGameFreeUser()
    {
        jalnenixMathConfig.maxPartOnDayFreeUserMath = PlayerPrefs.GetInt(KEY_LENGTH_PART_FREE_USER_MATH, Define.MAX_GAME_PER_DAY_USER_FREE);
    }

    /// <summary>
    /// True only for a non-VIP math user whose remaining count is exactly 0.
    /// </summary>
    public bool isOutOfDateFreeUser()
    {
        if (Define.isUserVipMath())
            return false;
        if (jalnenixMathConfig.maxPartOnDayFreeUserMath == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// levelInfosMath is keyed by the level as a string, so level 2 is found under "2"; without
    /// profile data the answer is false.
    /// </summary>
    public bool isLevelHasLearnLessonMath(int _level)
    {
        if (APIRequest.instance.profileUser.data == null)
            return false;
        return APIRequest.instance.profileUser.data.levelInfosMath.Any(x => x.Key == _level.ToString());
    }

    /// <summary>
    /// Sends the tracking data only when it has a "trigger_event" entry with a non-empty value.
    /// FirstOrDefault gives a default pair when the key is absent, and that case is caught by
    /// comparing with default.
    /// </summary>
    public void TrackingForJalnenixServer(Dictionary<string, string> data)
    {
        var triggerEvent = data.FirstOrDefault(x => x.Key == "trigger_event");
        if (!triggerEvent.Equals(default(KeyValuePair<string, string>)) && !string.IsNullOrEmpty(triggerEvent.Value.ToString()))
        {
            StartCoroutine(APIRequest.instance.ApiSaveTrackingJalnenix(data, CallAPISaveTracking));
        }
    }
    private void CallAPISaveTracking(bool isCallBack)
    {

    }
    /// <summary>
    /// Restores the saved level id, defaulting to 124, derives the level number from it, and loads
    /// local part-download info.
    /// </summary>
    private void Start()
    {
        this.jalnenixKeyInt.idLevel = PlayerPrefs.GetInt("LevelId", 124);
        this.jalnenixKeyInt.level = Define.getLevelByLevelId(jalnenixKeyInt.idLevel);
        jalnenixPlayerFrebs.localDownloadPart.getInfoDowloadPart();
    }

    /// <summary>
    /// countLoadHome only grows here; ResetDataLogOut sets it back to 0.
    /// </summary>
    public void AddLoadHome(int _number)
    {
        jalnenixKeyInt.countLoadHome += _number;
    }

    /// <summary>
    /// True on odd counts, so the full popup is allowed on every other load: 1 and 3 allow it, 2
    /// and 4 do not. A negative odd count gives -1 in C# and so false.
    /// </summary>
    public bool isAllowShowPopupFull()
    {
        if (jalnenixKeyInt.countLoadHome % 2 == 1)
            return true;
        return false;
    }

    public void FetchNotifyMKT()
    {
        GetNotificationMKT().Forget();
    }

    /// <summary>
    /// Runs without being awaited. When the server fetch fails, notifications fall back to the
    /// config data, but only if CasePushNotificationCtrls exists.
    /// </summary>
    private async UniTaskVoid GetNotificationMKT()
    {
        bool result = await APIRequest.instance.TaskGetNotification();
        if (!result)
        {
            if (CasePushNotificationCtrls.instance != null)
                CasePushNotificationCtrls.instance.FetchDataFromConfig();
        }
    }

    /// <summary>
    /// Builds a PackageProduct for BABI_CLASS and for BABIMATHS when the server sends them,
    /// recording how many whole days have passed since the last paid activation. It depends on
    /// APIRequest.dataConfig already holding the server time.
    /// </summary>
    public void FetchDataPackageProduct(MainInfo mainInfo)
    {
        if (mainInfo.data != null)
        {
            if (mainInfo.data.BABI_CLASS != null)
            {
                PackageProduct packageProduct = new PackageProduct();
                packageProduct.product = mainInfo.data.BABI_CLASS.product;
                packageProduct.lastTimeActive = mainInfo.data.BABI_CLASS.lastTimeActivePackagePaid;
                packageProduct.lastTimeActiveConvert = Define.ConvertTimeStampToDateTime(packageProduct.lastTimeActive).ToString();
                // Days are measured against the server's current_time, not the device clock, so
                // changing the device date does not change them.
                string timeServer = APIRequest.instance.dataConfig.data.current_time.ToString();
                DateTime currentDateTime = Define.ConvertStringtoDateTime(timeServer);
                DateTime lastActiveDateTime = Define.ConvertTimeStampToDateTime(packageProduct.lastTimeActive);
                TimeSpan timeSpan = currentDateTime - lastActiveDateTime;
                // The cast drops the fraction; for example, 13.9 days is stored as 13, which
                // matters for the day thresholds below.
                packageProduct.daysTimeAfterActive = (int)timeSpan.TotalDays;
                // Contains relies on PackageProduct's equality, so whether a repeated fetch adds a
                // second entry depends on how that type compares.
                if (!jalnenixConfigAPI.packageProducts.Contains(packageProduct))
                {
                    jalnenixConfigAPI.packageProducts.Add(packageProduct);
                }
            }
            if (mainInfo.data.BABIMATHS != null)
            {
                PackageProduct packageProduct = new PackageProduct();
                packageProduct.product = mainInfo.data.BABIMATHS.product;
                packageProduct.lastTimeActive = mainInfo.data.BABIMATHS.lastTimeActivePackagePaid;
                packageProduct.lastTimeActiveConvert = Define.ConvertTimeStampToDateTime(packageProduct.lastTimeActive).ToString();
                string timeServer = APIRequest.instance.dataConfig.data.current_time.ToString();
                DateTime currentDateTime = Define.ConvertStringtoDateTime(timeServer);
                DateTime lastActiveDateTime = Define.ConvertTimeStampToDateTime(packageProduct.lastTimeActive);
                TimeSpan timeSpan = currentDateTime - lastActiveDateTime;
                packageProduct.daysTimeAfterActive = (int)timeSpan.TotalDays;
                if (!jalnenixConfigAPI.packageProducts.Contains(packageProduct))
                {
                    jalnenixConfigAPI.packageProducts.Add(packageProduct);
                }
            }
        }
    }

    /// <summary>
    /// Applies only to English-VIP users without math VIP. It is true when the BABI_CLASS package
    /// is at least dayAfterVipEnglish days old and the user has no math registration days. It is
    /// also true when the registration days exceed dayOffMHBLMath; for example, a limit of 3 with 5
    /// days gives true, and 3 days gives false.
    /// </summary>
    public bool isShowMHBLMath()
    {
        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            var packageProduct = jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABI_CLASS"));
            if (packageProduct != null)
            {
                Debug.LogError("off mhbl for vip: " + APIRequest.instance.profileUser.days_register_mhbl_math + " -: " + packageProduct.daysTimeAfterActive + " --key: " + jalnenixConfigAPI.dayAfterVipEnglish);
                // A zero registration day count means only the package age decides; a non-zero
                // count skips this branch and is checked against dayOffMHBLMath below.
                if (APIRequest.instance.profileUser.days_register_mhbl_math == 0)
                {
                    if (packageProduct.daysTimeAfterActive >= jalnenixConfigAPI.dayAfterVipEnglish)
                    {
                        return true;
                    }
                }
            }
            Debug.LogError("off mhbl: " + APIRequest.instance.profileUser.days_register_mhbl_math + " ---: " + jalnenixConfigAPI.dayOffMHBLMath);
            if (APIRequest.instance.profileUser.days_register_mhbl_math != 0)
            {
                if (APIRequest.instance.profileUser.days_register_mhbl_math > jalnenixConfigAPI.dayOffMHBLMath)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns -1 for no suggestion, 1 or 2 for a suggestion level. It reads the last-shown day
    /// stamp but never writes it. Nothing is suggested when the stamp is today or when the
    /// BABI_CLASS package is younger than dayAfterVipEnglish.
    /// </summary>
    public int isShowSuggestLearnMath()
    {
        if (!Define.isUserVip() || Define.isUserVipMath())
            return -1;
        // Stamps use ddMMyyyy with the device date, so comparing them detects whether the stored
        // stamp is from today.
        string todayStamp = DateTime.Today.ToString("ddMMyyyy");
        string showTodayStamp = PlayerPrefs.GetString(DataInfo.KEY_SHOW_SUGGEST_LEARN_MATH, "");
        try
        {
            if (!Define.isUserVipMath() && !showTodayStamp.Equals(todayStamp))
            {
                var packageProduct = jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABI_CLASS"));
                if (packageProduct != null)
                {
                    if (packageProduct.daysTimeAfterActive >= jalnenixConfigAPI.dayAfterVipEnglish)
                    {
                        CultureInfo provider = CultureInfo.InvariantCulture;
                        // When a stamp from an earlier day parses, the gap since then decides. A
                        // package 150 or more days old needs a gap of at least 4 days and returns
                        // 2; one 14 to 149 days old needs at least 7 days and returns 1. For
                        // example, 200 days old and last shown 5 days ago gives 2.
                        if (DateTime.TryParseExact(showTodayStamp, "ddMMyyyy", provider, DateTimeStyles.None, out DateTime startDateTime))
                        {
                            if (packageProduct.daysTimeAfterActive >= 150)
                            {
                                if (Math.Abs((startDateTime - DateTime.Today).Days) >= 4)
                                {
                                    return 2;
                                }
                            }
                            else
                            {
                                if (packageProduct.daysTimeAfterActive >= 14)
                                {
                                    if (Math.Abs((startDateTime - DateTime.Today).Days) >= 7)
                                    {
                                        return 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When there is no parseable stamp, such as a first run with "", only
                            // the package age decides; for example, 20 days old gives 1 and 160
                            // gives 2, provided dayAfterVipEnglish allows it.
                            if (packageProduct.daysTimeAfterActive >= 150)
                            {
                                return 2;
                            }
                            else if (packageProduct.daysTimeAfterActive >= 14)
                            {
                                return 1;
                            }
                        }


                    }
                }
            }
            return -1;
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>
    /// True at most once per device day, and only when the caller stores today in
    /// KEY_SHOW_DAILY_LESSONS. It applies to English-VIP users without math VIP whose BABI_CLASS
    /// package is old enough.
    /// </summary>
    public bool IsShowDailyLessonsPopup()
    {
        if (!APIRequest.instance.IsVIPUser() || APIRequest.instance.IsVIPMath())
            return false;
        string todayStamp = DateTime.Today.ToString("ddMMyyyy");
        string showTodayStamp = PlayerPrefs.GetString(DataInfo.KEY_SHOW_DAILY_LESSONS, "");
        if (!APIRequest.instance.IsVIPMath() && !showTodayStamp.Equals(todayStamp))
        {
            PackageProduct product = jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABI_CLASS"));
            if (product != null)
            {
                // Full English VIP users wait showPopupByUnlimitedVip days and limited VIP users
                // wait showPopupByLimitedVip days.
                var vipDay = APIRequest.instance.IsFullVIPEnglish() ? jalnenixConfigAPI.showPopupByUnlimitedVip : jalnenixConfigAPI.showPopupByLimitedVip;
                if (product.daysTimeAfterActive >= vipDay)
                {
                    return true;
                }
            }
        }
        return false;
    }

    #region ParentGate
    /// <summary>
    /// Both endpoints take the same arguments; the flash-sale variant is chosen whenever
    /// FlashSale.isFlashSale() is true when the call is made.
    /// </summary>
    public void SendRegisterApiBuyPackage(string name, string phoneNumber, string address, string userID, string token, Action<bool> callback)
    {
        if (FlashSale.isFlashSale())
            StartCoroutine(APIRequest.instance.ApiBuyPackageFlashSale(name, phoneNumber, address, "1", "1", userID.ToString(), token, "", "", "", "", callback));
        else
            StartCoroutine(APIRequest.instance.ApiBuyPackage(name, phoneNumber, address, "1", "1", userID.ToString(), token, "", "", "", "", callback));
    }
    /// <summary>
    /// Like SendRegisterApiBuyPackage, but it passes stepConvert as text and calls the V2
    /// endpoints.
    /// </summary>
    public void SendRegisterApiBuyPackageV2(string mName, string mPhoneNumbers, string mAddres, int stepConvert, string userID, string token, Action<bool> callback)
    {
        if (FlashSale.isFlashSale())
            StartCoroutine(APIRequest.instance.ApiBuyPackageFlashSaleV2(mName, mPhoneNumbers, mAddres, "1", stepConvert.ToString(), "", "1", userID.ToString(), token, "", "", "", "", callback));
        else
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2(mName, mPhoneNumbers, mAddres, "1", stepConvert.ToString(), "", "1", userID.ToString(), token, "", "", "", "", callback));
    }
    /// <summary>
    /// The three parent-gate tracking methods each send the flash-sale event while a flash sale is
    /// on, and otherwise the regular parent-gate event.
    /// </summary>
    public void Tracking_ParentGate_Close()
    {
        if (FlashSale.isFlashSale())
            UsingFirebaseAnalytic.instance.TrackingFlashSale_ParentGate_Close();
        else
            UsingFirebaseAnalytic.instance.TrackingParentGate_Close();
    }

    public void Tracking_ParentGate_Verify()
    {
        if (FlashSale.isFlashSale())
            UsingFirebaseAnalytic.instance.TrackingFlashSale_ParentGate_Verify();
        else
            UsingFirebaseAnalytic.instance.TrackingParentGate_Success();
    }

    public void Tracking_ParentGate_NoneVerify()
    {
        if (FlashSale.isFlashSale())
            UsingFirebaseAnalytic.instance.TrackingFlashSale_ParentGate_NoneVerify();
        else
            UsingFirebaseAnalytic.instance.TrackingParentGate_Failed();
    }

    /// <summary>
    /// The user id comes from PlayerPrefs, and PlayerPrefs.GetInt returns 0 when KEY_USER_ID is not
    /// stored. The callback gets the API result directly.
    /// </summary>
    public async UniTaskVoid NonVipSaveType(string typeUser, string typeGate, Action<bool> callBack)
    {
        bool result = await APIRequest.instance.ApiSaveTypeUser(PlayerPrefs.GetInt(KEY_USER_ID).ToString(), typeUser, typeGate);
        if (result)
        {
            callBack.Invoke(true);
        }
        else
        {
            callBack.Invoke(false);
        }
    }
    #endregion

    /// <summary>
    /// Records a skipped part as worth 1 point locally, then uploads that point with the level,
    /// unit and lesson ids of the current subject. The upload is not awaited, and missing profile
    /// or user ids are sent as "-1".
    /// </summary>
    public async UniTaskVoid UpPointWhenSkip(int idPart, string part_Code, string json)
    {
        string profile_id = PlayerPrefs.GetInt(KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(KEY_TOKEN);
        string user_id = PlayerPrefs.GetInt(KEY_USER_ID, -1).ToString();
        string level_id = getIdLevel().ToString();
        string unit_id = getIdUnit().ToString();
        string lesson_id = getIdLesson().ToString();
        string part_id = idPart.ToString();
        string package_code = part_Code;
        // The fixed value 1 becomes the string "1" for the upload and also the stored score.
        float pointPart = 1;
        string point = pointPart.ToString();
        // Adds the part code or overwrites its score, so skipping the same part twice keeps one
        // entry at 1.
        if (!jalnenixDictionary.dicTotalPart.ContainsKey(package_code))
        {
            jalnenixDictionary.dicTotalPart.Add(package_code, pointPart);
        }
        else
        {
            jalnenixDictionary.dicTotalPart[package_code] = pointPart;
        }
        APIRequest.instance.update_point(profile_id, user_id, token, level_id, unit_id, lesson_id, part_id, point, json, -1).Forget();
    }

    /// <summary>
    /// Null or empty data is dropped without a call; otherwise the upload runs without being
    /// awaited.
    /// </summary>
    public void SendLogToServer(Dictionary<string, string> data)
    {
        if (data != null && data.Count > 0)
            APIRequest.instance.SaveUserFlow(data).Forget();
    }

    /// <summary>
    /// Same guard as SendLogToServer, written as two checks, before posting to the notification
    /// tracking endpoint.
    /// </summary>
    public void SendNotifyLogToServer(Dictionary<string, string> data)
    {
        if (data == null)
            return;
        if (data.Count > 0)
            APIRequest.instance.PostNotifyTracking(data).Forget();
    }
}
