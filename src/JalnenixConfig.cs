/*
 * Holds serializable Unity data classes for remote selections, lesson flags, session state and
 * feature settings, with Header attributes grouping fields in the Inspector. IxtaNixConfig also
 * carries operations. ReadData copies a login response into the DataManager singleton, and
 * DeleteDataLevel clears the selected-level values both in memory and in PlayerPrefs. The Clear
 * methods delete downloaded lesson media under Application.persistentDataPath at different scopes,
 * then empty in-memory caches. Several of these methods write through DataManager.Instance rather
 * than through the instance they are called on.
 */
using ENGLISH_JALNENIX;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxtaNix;


[Serializable]
public class JalnenixRemoteConfig
{
    [Header("Remote Config IAP")]
    public AB_TESTING_OPTIMIZE_IAP abTestingIAP;
    [Header("Remote Config Register MHBL Form2")]
    public REMOTE_CONFIG_REGISTER_MHBL_FORM2 remoteRegisterMHBLForm2;
    [Header("Remote Config Popup Limit")]
    public REMOTE_CONFIG_POPUPLIMIT remotePopupLimit;
    [Header("Remote Config Lock Report")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT remoteLockReport;
    [Header("Remote Config MGM Account")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_MGM_ACCOUNT remoteMGM;
    [Header("Remote Config Popup Full")]
    public REMOTE_CONFIG_POPUP_FULL remotePopupFull;
    [Header("Remote Config Popup Sticker")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_STICKER remotePopupSticker;
    [Header("Remote LDP")]
    public REMOTE_CONFIG_LDP remoteLDP;
    [Header("Is using Media of AVPro")]
    public TYPE_VIDEO_CALL typeVideoCall;    
    [Header("Remoyte onboarding")]
    public REMOTE_ONBOARDING remoteOnboarding;
    [Header("Remote MHBL")]
    public REMOTE_CONFIG_MHBL remoteMHBL;
    [Header("Type Lession")]
    public TYPE_LESSION typeLession = TYPE_LESSION.NONE;
    [Header("State User Free Popup")]
    public STATE_USER_FREE stateUserFree = STATE_USER_FREE.NONE;
    [Header("Remote type user Form2")]
    public REMOTE_ENABLE_TYPE_USER_FORM_2 remoteTypeUserForm2 = REMOTE_ENABLE_TYPE_USER_FORM_2.FALSE;
    [Header("Remote rule verify age form 3")]
    public REMOTE_RULE_AGE_FORM_3 remoteRuleAgeForm3;
    [Header("Remote math freetrial mhbl")]
    public REMOTE_CONFIG_MATH_FREETRIAL_MHBL remoteMathFreetrialMHBL = REMOTE_CONFIG_MATH_FREETRIAL_MHBL.FALSE;
    [Header("Remoyte math mhbl active")]
    public REMOTE_CONFIG_MATH_ACTIVE_MHBL remoteMathActiveMHBL = REMOTE_CONFIG_MATH_ACTIVE_MHBL.FALSE;

    /// <summary>
    /// Empty by default.
    /// </summary>
    public string osWebcamRequire = string.Empty;
}
[Serializable]
public class JalnenixL1Config
{
    [Header("For Free Trial")]
    public bool isLession123FreeTrial;
    public bool isL1;
    public bool isL2;
    public bool isL3;
    public bool isFreeTrialUnit;
    [Header("Skip Video L1")]
    public bool isInFirstPart;
    [Header("Config B2B")]
    public bool isUsingCodeB2B;
    [Header("List Part config Classify")]
    public List<int> listPartClassifyEnglish = new List<int>();
    public List<int> listPartClassifyMath = new List<int>();
    public List<string> skipMicroPermissionParts = new List<string>();
    public List<string> listLessonIDForL1New = new List<string>();
    public List<string> skipMicroPermissionPartsL1New = new List<string>();
}
[Serializable]
public class IxtaNixConfig
{
    [Header("Config CMS")]
    public bool isOffMoney;
    public bool isReview;
    public bool isHaveSign;
    public bool isDownloadBackgroundPartFirstInHome;
    public bool isLiveClassJoinImmediate;
    public bool isUsingMKTPopupAuto;    
    /// <summary>
    /// Unlike the other lists in these classes, these two have no initializer and stay null until
    /// assigned.
    /// </summary>
    public List<string> listPartLock;
    public List<string> listPartVideoCallIntroGirl;

    [Header("Variables")]
    public bool isCheckNewDayOnly;
    public bool isAutoNextPartReport;
    public bool isAutoOpenPartReport;
    public bool isIgnoreLoadingCircle;
    public bool isIgnoreTutorial;
    public bool isIgnorePopup;
    public bool isPlayVoiceIntro;
    public bool isOpenPopupBGV;
    public bool isPopupAlive;
    public bool isPressConnectBGV;
    public bool isLessonHasJalnenixCall;
    public bool fromKeepUserToMHBL;
    public bool isShowHolidaySticker;
    public bool isOpenLessonAvailable;
    public bool isIgnorePopupNewDayCategories;
    public int indexTypeSticker;
    public string partFinishL1MKT = string.Empty;
    [Header("Source")]
    public SOURCE_DATA_FROM sourceDataFrom = SOURCE_DATA_FROM.NONE;
    public SOURCE_FROM sourceFrom = SOURCE_FROM.NONE;
    public SOURCE_LESSON_FROM sourceLesson = SOURCE_LESSON_FROM.NONE;
    public SOURCE_MHBL sourceMHBL = SOURCE_MHBL.NONE;
    public SOURCE_MHBL_FLASHSALE sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
    public SOURCE_COMPLETE_PREVIOUS sourceCompletePrevious = SOURCE_COMPLETE_PREVIOUS.NONE;

    [Header("Curent Unit")]
    public int currentLevel;
    public int week;
    public int weekIndex;
    public string currentUnitName;
    public string currentUnitNameVi;

    [Header("Curent Unit Selcted from Level")]
    public int currentLevelSelected;
    public int weekSelected;
    public int weekIndexSelected;
    public string currentUnitNameSelected;
    public string currentUnitNameViSelected;
    public int weekIndexMax;
    public STATE_DOWNLOAD_BUNDLE_MHBL stateDownloadMHBL;

    [Header("LiveClass")]
    public float scroreLiveClass;
    public float timeLiveClass;
    public int GameIdLiveClass;
    public string mIdTopicLiveClass;
    public string mLinkAvatar;
    public bool mIsReplay;    
    public bool isShowUnlockSticker;

    [Header("Sticker")]
    public int mStickerId = -1;
    public string keyGetSticker = string.Empty;
    
    /// <summary>
    /// Resets the selection fields on DataManager.Instance.ixtaNixConfig, not on this object. It
    /// also deletes the matching PlayerPrefs keys, so the selection does not return on the next
    /// launch. The progress fields and the other source fields are left as they are.
    /// </summary>
    public void DeleteDataLevel()
    {
        DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
        DataManager.Instance.ixtaNixConfig.currentLevelSelected = 0;
        DataManager.Instance.ixtaNixConfig.weekIndexSelected = 0;
        DataManager.Instance.ixtaNixConfig.weekSelected = 0;
        DataManager.Instance.ixtaNixConfig.weekIndexMax = 0;
        DataManager.Instance.ixtaNixConfig.currentUnitNameSelected = string.Empty;
        DataManager.Instance.ixtaNixConfig.currentUnitNameViSelected = string.Empty;

        PlayerPrefs.DeleteKey(DEFINE.SELECTED_LEVEL_ID);
        PlayerPrefs.DeleteKey(DEFINE.SELECTED_NAME);
        PlayerPrefs.DeleteKey(DEFINE.SELECTED_NAME_VI);
        PlayerPrefs.DeleteKey(DEFINE.SELECTED_WEEK);
        PlayerPrefs.DeleteKey(DEFINE.SELECTED_WEEK_INDEX);
        PlayerPrefs.DeleteKey(DEFINE.SELECTED_WEEK_INDEX_MAX);
    }

    /// <summary>
    /// Calls FetchDataPackageProduct first, then runs the new-day check, then stores device id,
    /// token, VIP day counts and ids on the DataManager singleton.
    /// </summary>
    public void ReadData(UserInfo userInfo)
    {
        DataManager.Instance.FetchDataPackageProduct(userInfo.info);

        DEFINE.checkNewDay();

        DataManager.Instance.jalnenixKeyProfile.deviceId = SystemInfo.deviceUniqueIdentifier;
        // Reads the first access token and, below, the first user profile, so both collections
        // need at least one entry or indexing throws.
        DataManager.Instance.jalnenixKeyProfile.token = userInfo.access_token[0].token;

        DataManager.Instance.jalnenixKeyProfile.vipDayClass = userInfo.info.days_vip_class;
        DataManager.Instance.jalnenixKeyProfile.vipDayMath = userInfo.info.days_vip_math;

        DataManager.Instance.jalnenixKeyProfile.userId = userInfo.info.id.ToString();
        DataManager.Instance.jalnenixKeyProfile.profileid = userInfo.users[0].id.ToString();

        // Without class_current_info, the level and unit fields keep their previous values.
        if (userInfo.info.class_current_info != null)
        {
            DataManager.Instance.ixtaNixConfig.currentLevel = userInfo.info.class_current_info.currentLevel;
            DataManager.Instance.ixtaNixConfig.weekIndex = userInfo.info.class_current_info.weekIndex;
            DataManager.Instance.ixtaNixConfig.week = userInfo.info.class_current_info.week;
            DataManager.Instance.ixtaNixConfig.currentUnitName = userInfo.info.class_current_info.currentUnitName;
            DataManager.Instance.ixtaNixConfig.currentUnitNameVi = userInfo.info.class_current_info.currentUnitNameVi;
            DataManager.Instance.jalnenixKeyInt.idLevel = userInfo.info.class_current_info.currentLevel;
            // idLevel keeps the raw level id, while level holds the value Define maps it to.
            DataManager.Instance.jalnenixKeyInt.level = Define.getLevelByLevelId(userInfo.info.class_current_info.currentLevel);
        }
    }

    /// <summary>
    /// Leaves mIdTopicLiveClass and isShowUnlockSticker untouched.
    /// </summary>
    public void ResetDataLiveClass() 
    {
        scroreLiveClass = 0;
        timeLiveClass = 0;
        GameIdLiveClass = 0;
        mLinkAvatar = null;
        mIsReplay = false;

    }

    /// <summary>
    /// The widest clear. It removes the whole VideoGame, VideoCall, GameData, AudioClip and
    /// liveclass folders, then empties the part lists and in-memory caches.
    /// </summary>
    public void ClearAllDataGamesWithout()
    {
        LessonAndPartIdentity.partIdentity.Clear();
        TrialPartID.ClearL1ListParts();
        string rootPathVideoGame = Application.persistentDataPath + "/" + "VideoGame";
        DeleteAllSourceFolder(rootPathVideoGame);
        string rootPathVideoCall = Application.persistentDataPath + "/" + "VideoCall";
        DeleteAllSourceFolder(rootPathVideoCall);

        string rootPathGameData = Application.persistentDataPath + "/" + "GameData";
        DeleteAllSourceFolder(rootPathGameData);

        string rootPathAudioClip = Application.persistentDataPath + "/" + "AudioClip";
        DeleteAllSourceFolder(rootPathAudioClip);

        
        string rootPathLiveClass = Application.persistentDataPath + "/" + "liveclass";
        DeleteAllSourceFolder(rootPathLiveClass);

        // The resource pool may be null, so it is cleared only when present.
        if(GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }
        DataGameMapper.RemoveAllInstances();
        APIRequest.instance.dicData.Clear();
    }

    /// <summary>
    /// Removes only the given lesson's subfolders under VideoGame, GameData and AudioClip. For
    /// VideoCall and liveclass only the top-level files go, so their subfolders survive. Example:
    /// lesson 42 deletes persistentDataPath/GameData/42 and nothing else under GameData.
    /// </summary>
    public void ClearAllDataGamesByWeek(int _idLessonPrevious)
    {
        LessonAndPartIdentity.partIdentity.Clear();
        TrialPartID.ClearL1ListParts();
        string rootPathVideoGame = Application.persistentDataPath + "/" + "VideoGame" + "/" + _idLessonPrevious;
        DeleteAllSourceFolder(rootPathVideoGame);

        string rootPathVideoCall = Application.persistentDataPath + "/" + "VideoCall";
        DeleteAllSourceFile(rootPathVideoCall);

        string rootPathGameData = Application.persistentDataPath + "/" + "GameData" + "/" + _idLessonPrevious;
        DeleteAllSourceFolder(rootPathGameData);

        string rootPathAudioClip = Application.persistentDataPath + "/" + "AudioClip" + "/" + _idLessonPrevious;
        DeleteAllSourceFolder(rootPathAudioClip);

        string rootPathLiveClass = Application.persistentDataPath + "/" + "liveclass";
        DeleteAllSourceFile(rootPathLiveClass);

        if (GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }
        DataGameMapper.RemoveAllInstances();
        APIRequest.instance.dicData.Clear();
    }

    /// <summary>
    /// Deletes the DataWeekly/level/week folder and resets the part lists. Unlike the other clear
    /// methods, it leaves the game caches and APIRequest data alone.
    /// </summary>
    public void ClearWeeklyThumbnail(int _level, int _idWeek)
    {
        LessonAndPartIdentity.partIdentity.Clear();
        TrialPartID.ClearL1ListParts();
        string rootPathDataWeekly = Application.persistentDataPath + "/" + "DataWeekly" + "/" + _level + "/" + _idWeek; 
        DeleteAllSourceFolder(rootPathDataWeekly);
    }

    /// <summary>
    /// Deletes the level's DataWeekly folder and every lesson's media. As in the per-week clear,
    /// subfolders of VideoCall and liveclass are kept.
    /// </summary>
    public void ClearAllDataGamesByLevel(int _level)
    {
        LessonAndPartIdentity.partIdentity.Clear();
        TrialPartID.ClearL1ListParts();
        string rootPathDataWeekly = Application.persistentDataPath + "/" + "DataWeekly" + "/" + _level;
        DeleteAllSourceFolder(rootPathDataWeekly);
        string rootPathVideoGame = Application.persistentDataPath + "/" + "VideoGame";
        DeleteAllSourceFolder(rootPathVideoGame);

        string rootPathVideoCall = Application.persistentDataPath + "/" + "VideoCall";
        DeleteAllSourceFile(rootPathVideoCall);

        string rootPathGameData = Application.persistentDataPath + "/" + "GameData";
        DeleteAllSourceFolder(rootPathGameData);

        string rootPathAudioClip = Application.persistentDataPath + "/" + "AudioClip";
        DeleteAllSourceFolder(rootPathAudioClip);

        string rootPathLiveClass = Application.persistentDataPath + "/" + "liveclass";
        DeleteAllSourceFile(rootPathLiveClass);

        if (GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }
        DataGameMapper.RemoveAllInstances();
        APIRequest.instance.dicData.Clear();
    }

    /// <summary>
    /// Deletes the folder and everything inside it. A missing folder is skipped and any exception
    /// is swallowed, so the calling clear method always goes on to its next path.
    /// </summary>
    void DeleteAllSourceFolder(string _pathDeleFolder) 
    {
        try
        {
            if (System.IO.Directory.Exists(_pathDeleFolder))
            {
                System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(_pathDeleFolder);
                if (directoryInfo != null)
                {
                    directoryInfo.Delete(true);
                }
            }
        }
        catch (Exception)
        {
            
        }
    }

    /// <summary>
    /// Deletes only files directly in the folder, never subfolders. The try wraps the whole loop,
    /// so if one file fails to delete, the remaining files in that folder stay in place.
    /// </summary>
    void DeleteAllSourceFile(string _pathDeleFolder)
    {
        try
        {
            if (System.IO.Directory.Exists(_pathDeleFolder))
            {
                System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(_pathDeleFolder);
                if (directoryInfo != null)
                {
                    System.IO.FileInfo[] listFile = directoryInfo.GetFiles();
                    if(listFile != null && listFile.Length > 0)
                    {
                        foreach (System.IO.FileInfo file in listFile) file.Delete();
                    }
                }
            }
        }
        catch (Exception)
        {

        }
    }
}
[Serializable]
public class JalnenixState
{
    public JALNENIX_EDU_FOR JalnenixEdu;
    public TYPE_ACTIVE_CODE typeAtiveCode;
    public STATE_GAME stateGame;
    public TYPE_GIFT_CATEGORY_ENGLISH typeGiftCategoryEnglish = TYPE_GIFT_CATEGORY_ENGLISH.NONE;
    public TYPE_GIFT_CATEGORY_MATH typeGiftCategoryMath = TYPE_GIFT_CATEGORY_MATH.NONE;
    public TYPE_TAB_CATEGORY typeTabCategory = TYPE_TAB_CATEGORY.NONE;
    public TYPE_CATEGORY_GAME_ON typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.NONE;

    public STATE_DOWNLOAD_THREAD stateGameThread = STATE_DOWNLOAD_THREAD.NONE;
    public STATE_MGM_BANNER stateMGMBanner = STATE_MGM_BANNER.NONE;
    public CHANNEL_INFO_PARENT channelInfoParent = CHANNEL_INFO_PARENT.other;
    public CHANNEL_TO_MHBL_FROM_SCENE channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
    public REGISTER_RESULT_SOURCE_REPORT registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.None;
    public REGISTER_RESULT_SOURCE_REPORT_L2 registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.None;
    public PARENT_GATE_MATH_SCENE_MOVE parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.NONE;
    public CHANEL_TO_VAS_FROM_SCENE channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
}

[Serializable]
public class JalnenixConfigAPI
{
    public int dayAfterVipEnglish;
    public int numLessonCompleteEnglish;
    public bool isUsingMHBLBundleEnglish;
    public bool isUsingSuggestMathFromEnglish;
    public bool isUsingSpecialPackage;
    public bool isUsingSpecialPackageMath;
    public bool isUsingSpecialPackageCategory;
    public bool isOffHasPhoneB2B;
    public bool isUsingAdjustPopupMKT;
    public bool isUsingSkipPartL1;
    public bool isUsingSwapP1L1;
    public bool isUsingSwapP2L1;
    public bool isUsingSwapP3L1;
    public bool isUsingSummerPackage2024;
    public bool isUsingDailyLessonsPopup;

    public List<string> listErrorKeyVideo = new List<string>();
    public List<MGMGiftInfoURL> mgmURL = new List<MGMGiftInfoURL>();

    [Header("Config show MHBL Math")]
    public List<PackageProduct> packageProducts = new List<PackageProduct>();
    public int dayOffMHBLMath = 30;
    public string rangeVerifyAgeForm3 = string.Empty;
    public string rangeVerifyAgeForm3Normal = string.Empty;

    public int showPopupByUnlimitedVip = 15;
    public int showPopupByLimitedVip = 20;
    public string rangeVerifyAgeFreeUserMathNew = string.Empty;
}
