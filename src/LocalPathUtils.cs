/*
 * Builds local file paths under Application.persistentDataPath and holds the server endpoint URLs
 * the app calls, plus a helper that downloads and unpacks zip bundles. The path methods only
 * format strings. None of them creates folders or checks that a file exists; that is done by
 * IsExistPath and DownloadAndExtractToDataPath. The endpoint fields are public static strings
 * interpolated once from mainURL (one from domainTH) when the type is initialized, so each holds a
 * fixed copy rather than following the base. SetAPIForServerLab(true) swaps the bases and
 * reassigns most endpoint fields, so it has to run before any caller reads and keeps an endpoint.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

/// <summary>
/// Holds only static members, so every caller shares the same mutable URL fields.
/// </summary>
public class LocalPathUtils
{
    #region Path Local

    #region LogIn
    /// <summary>
    /// Puts the profile image straight in the data root, named by the id with a .png extension. A
    /// null id formats as an empty name, giving persistentDataPath + "/.png".
    /// </summary>
    public static string GetTempImagePathForProfile(string frofileId)
    {
        return string.Format("{0}/{1}.png", Application.persistentDataPath, frofileId);
    }
    #endregion login
    
    /// <summary>
    /// Lesson and exercise ids become a subfolder and a file name: ("L1", "E2") yields
    /// persistentDataPath + "/VideoGame/L1/E2.mp4", the same string GetVideoInGameTT("L1/E2.mp4")
    /// builds.
    /// </summary>
    public static string GetVideoInGame(string lessionId, string exerciseid)
    {
        return $"{Application.persistentDataPath}/VideoGame/{lessionId}/{exerciseid}.mp4";
    }

    /// <summary>
    /// Uses the same folder layout as GetVideoInGame, but under GameData and with no extension, so
    /// the result can name either a file or a folder; IsExistPath accepts both.
    /// </summary>
    public static string GetMiniGameData(string lessionId, string exerciseid)
    {
        return $"{Application.persistentDataPath}/GameData/{lessionId}/{exerciseid}";
    }

    /// <summary>
    /// Equals GetCategoryDetailFolder() + "/" + exerciseID, so both methods must be kept in step if
    /// the Category folder name changes.
    /// </summary>
    public static string GetCategoryDetailItemData(string exerciseID)
    {
        return Application.persistentDataPath + "/Category/" + exerciseID;
    }

    public static string GetCategoryDetailFolder()
    {
        return Application.persistentDataPath + "/Category";
    }

    /// <summary>
    /// The version is part of the folder name rather than a subfolder: version "3" and id "ex" give
    /// persistentDataPath + "/SupermarketGamesVersion3/ex", so each version has its own separate
    /// tree.
    /// </summary>
    public static string GetMarketGamesData(string version, string exerciseID)
    {
        return $"{Application.persistentDataPath}/SupermarketGamesVersion{version}/{exerciseID}";
    }

    /// <summary>
    /// Takes a path already relative to the VideoGame folder, including any subfolders and the
    /// extension, and adds nothing to it.
    /// </summary>
    public static string GetVideoInGameTT(string path)
    {
        return $"{Application.persistentDataPath}/VideoGame/{path}";
    }

    /// <summary>
    /// The folder sits directly under the data root with no fixed parent such as VideoGame. The
    /// .mp4 extension is added here, so exerciseid must not carry one.
    /// </summary>
    public static string GetVideoTrial(string folder, string exerciseid)
    {
        return $"{Application.persistentDataPath}/{folder}/{exerciseid}.mp4";
    }
    /// <summary>
    /// Builds three levels: folder, lesson id, then the file name with .mp3 appended. A null
    /// segment interpolates as empty and leaves a double slash, e.g. ("Speech", null, "a") gives
    /// persistentDataPath + "/Speech//a.mp3".
    /// </summary>
    public static string GetAudioGameSpeech(string folder, string idLession, string fileName)
    {
        return $"{Application.persistentDataPath}/{folder}/{idLession}/{fileName}.mp3";
    }

    public static string GetURLString(string filePath)
    {
        return $"{domain}{filePath}";
    }
    #endregion
    /// <summary>
    /// mặc định là sv live
    /// </summary>
    public static string domain = "https://static.learnapp.example";
    /// <summary>
    /// SetAPIForServerLab never reassigns this field, so it keeps this value in both modes.
    /// </summary>
    public static string domainSollabex = "https://static.partnerschool.example";
    /// <summary>
    /// Ends in "/" because each endpoint appends its route with no separator. Static initializers
    /// run in textual order, so this field has to stay above the API fields. If it were moved below
    /// them, it would still be null while they are built, and each would hold only its route, e.g.
    /// "exerciseinfo".
    /// </summary>
    public static string mainURL = "https://api.learnapp.example/api/";
    /// <summary>
    /// domainTH also ends in "/", since API_SOLLABEX_TH appends its route straight after it.
    /// </summary>
    public static string domainTH = "https://api.partnerschool.example/";

    #region List URL

    public static string API_JSON_GAME = $"{mainURL}exerciseinfo";
    public static string API_LIST_LEVEL = $"{mainURL}product";
    public static string API_LIST_LEVEL_CLASS = $"{mainURL}classProduct";
    public static string API_LIST_LEVEL_MATH = $"{mainURL}mathProduct";
    public static string API_LIST_UNIT = $"{mainURL}level";
    public static string API_LIST_UNIT_CLASS = $"{mainURL}getCourseClassInfo";
    public static string API_LIST_WEEKLY = $"{mainURL}getWeekUnitClass";
    public static string API_LIST_WEEKLY_BY_INDEX = $"{mainURL}getWeekUnitClassByWeekIndex";
    public static string API_LIST_UNIT_MATH = $"{mainURL}getCourseMathInfo";
    public static string API_LIST_PART = $"{mainURL}lesson";
    public static string API_LIST_PART_WEEKLY = $"{mainURL}lessonCyroTo";
    /// <summary>
    /// Uses the same route as API_LIST_PART; the two fields differ only in name.
    /// </summary>
    public static string API_LIST_PART_MATH = $"{mainURL}lesson";
    public static string API_LIST_GAME = $"{mainURL}part";

    public static string API_CREATE_NEW_USER = $"{mainURL}createNewUser";
    public static string API_UPDATE_USER_PHONE = $"{mainURL}updateUserPhone";

    public static string API_LOGIN_BY_USERNAME_PASSWORD = $"{mainURL}login";
    public static string API_LOGIN_OFFLINE_USER = $"{mainURL}loginOfflineUser";
    public static string API_LOGIN_BY_PHONE_NUMBERS = $"{mainURL}loginByPhone";
    public static string API_LOGIN_BY_ACTIVE_CODE = $"{mainURL}activeCode";
    public static string API_LOGIN_BY_ACTIVE_CODE_MATH = $"{mainURL}activeCodeMath";
    public static string API_DAY_ACTIVE_CODE_MATH = $"{mainURL}dayMathActive";

    public static string API_LIST_PACKAGE = $"{mainURL}package";
    public static string API_BUY_PACKAGE = $"{mainURL}orderPackage";
    public static string API_BUY_PACKAGE_CLASS = $"{mainURL}orderCyroTo";
    public static string API_BUY_PACKAGE_CLASS_FLASH_SALE = $"{mainURL}orderCyroToFlashSale";
    public static string API_BUY_PACKAGE_NON_VIP = $"{mainURL}orderPackageTypeUser";
    public static string API_BUY_PACKAGE_MATH = $"{mainURL}orderPackageMathInClass";
    public static string API_BUY_PACKAGE_STORY = $"{mainURL}orderPackageStory";

    public static string API_BUY_PACKAGE_v2 = $"{mainURL}orderPackageStep2";
    public static string API_BUY_PACKAGE_CLASS_v2 = $"{mainURL}orderCyroToStep2";
    public static string API_BUY_PACKAGE_CLASS_v2_FLASH_SALE = $"{mainURL}orderCyroToStep2FlashSale";
    public static string API_BUY_PACKAGE_v2_MATH = $"{mainURL}orderPackageStep2MathInClass"; // Thanh toán vào Game
    public static string API_BUY_PACKAGE_v2_SAVE_PARENT = $"{mainURL}orderPackageStep2Parent"; // Thanh toán ngoài Game

    public static string API_BUY_PACKAGE_FLASH_SALE = $"{mainURL}orderPackageFlashSale";
    public static string API_BUY_PACKAGE_FLASH_SALE_v2 = $"{mainURL}orderPackageStep2FlashSale";
    public static string API_BUY_PACKAGE_FLASH_SALE_PACKAGE = $"{mainURL}orderPackageFlashSalePackage";
    public static string API_BUY_PACKAGE_FLASH_SALE_PACKAGE_v2 = $"{mainURL}orderPackageStep2FlashSalePackage";

    public static string API_PROFILE_USER = $"{mainURL}profile/info";
    public static string API_SAVE_TYPE_USER = $"{mainURL}saveAccountType";
    public static string API_USER_INFO = $"{mainURL}user/info";
    public static string API_UP_POINT = $"{mainURL}uppoint";
    public static string API_UP_POINT_MATH = $"{mainURL}upMathPartPoint";
    public static string API_UP_POINT_CLASS = $"{mainURL}upClassPartPoint";
    public static string API_UP_MP3_TEST = $"{mainURL}upmp3test";
    public static string API_UP_MP3 = $"{mainURL}upmp3";
    public static string API_CHECK_PHONE = $"{mainURL}checkPhone";
    public static string API_CHECK_PHONE_V2 = $"{mainURL}checkPhoneV2";
    public static string API_MGM = $"{mainURL}saveUserIntroduce";
    public static string API_ACTIVE_CODE_UPDATE_INFO = $"{mainURL}activeCodeUpdateInfo";

    public static string API_VALIDATE_TOKEN = $"{mainURL}validateToken";
    public static string API_UPDATE_PROFILE_INFO = $"{mainURL}updateProfileInfo";

    public static string API_UPDATE_USER_INFO = $"{mainURL}updateUserInfo";

    public static string API_LESSON_REPORT = $"{mainURL}lessonreport";
    public static string API_LESSON_REPORT_MATH = $"{mainURL}lessonReportMath";

    public static string API_GET_CONFIG = $"{mainURL}getConfig";
    public static string API_GET_NOTIFICATION_MKT = $"{mainURL}notifyMKTCyroTo";
    public static string API_GET_MKT_POPUP = $"{mainURL}popupMKT";
    public static string API_GET_MKT_POPUP_LORRORIX_CLASS = $"{mainURL}popupMKTCyroTo";

    public static string API_ADD_NOTIFY_TOKEN = $"{mainURL}user/addfirebasetoken";
    public static string API_GET_ALL_NOTIFY = $"{mainURL}notify/getall";
    public static string API_TOTAL_NOTIFY_UNREAD = $"{mainURL}notify/totalunread";
    public static string API_MARK_READ_NOTIFY = $"{mainURL}notify/markRead";
    public static string API_SAVE_LOG_REPORT = $"{mainURL}saveLogReport";

    public static string API_GET_OTP = $"{mainURL}getOtp";
    public static string API_CHECK_OTP = $"{mainURL}checkOtp";

    public static string API_CHECK_USING_CODE_B2B = $"{mainURL}checkIsB2B";

    public static string API_SOLLABEX_TH = $"{domainTH}service/offlineChannel/createAccount";

    public static string API_DYNAMICLINK_UP_POINT = $"{mainURL}dynamicUpPoint";

    public static string API_GET_LIST_DEVICE = $"{mainURL}getListDevice";
    public static string API_DELETE_DEVICE = $"{mainURL}deleteUserDevice";

    public static string API_GET_STICKER_TOPIC_CLASS = $"{mainURL}getStickerTopicsClass";

    public static string API_UPDATE_USER_SETTING = $"{mainURL}updateUserSetting";
    public static string API_GET_USER_SETTING = $"{mainURL}getUserSetting";
    public static string API_INFO_LIVE_CLASS = $"{mainURL}getLiveClassDetailForCyroTo";

    public static string API_UP_POINT_LIVE_CLASS = $"{mainURL}liveClass/upPoint";
    public static string API_GET_LIST_RANKING = $"{mainURL}liveClass/gameRanking";
    public static string API_GET_REACT_INFO = $"{mainURL}liveClass/reactInfo";
    public static string API_PUSH_REACT = $"{mainURL}liveClass/pushReact";
    
    public static string API_CATEGORY_LIST = $"{mainURL}category/list";
    public static string API_CATEGORY_LIST_BY_TYPE = $"{mainURL}category/detail";
    public static string API_CATEGORY_LIST_GAME_UNIT = $"{mainURL}category/unit/detail";
    public static string API_CATEGORY_UP_POINT = $"{mainURL}category/uppoint";
    public static string API_TEACHER_COMMENT = $"{mainURL}endTerm/teacherComment";
    public static string API_LOGIN_BY_EMAIL_PASSWORD = $"{mainURL}loginByEmailPassword";

    public static string API_CHECK_EMAIL = $"{mainURL}checkEmail";
    public static string API_LOGIN_BY_EMAIL = $"{mainURL}loginByEmail";

    public static string API_AGE_CATEGORY = $"{mainURL}update/phoneAge";

    public static string API_GET_LIST_INFO_LIVE_CLASS_V2 = $"{mainURL}liveClass/list";

    public static string CATEGORY_V2 = $"{mainURL}categoryv2/list";
    public static string API_MARKET_GAMES = $"{mainURL}supermarketgame/list";

    public static string API_SAVE_TRACKING = $"{mainURL}saveTracking";

    public static string API_REGISTER_USER_INDO = $"{mainURL}registerUserIndo";
    public static string API_FORGOT_PASSWORD_INDO = $"{mainURL}forgottenPasswordUserIndo";

    /// <summary>
    /// These three endpoints are absolute and do not depend on mainURL, so SetAPIForServerLab
    /// leaves them unchanged.
    /// </summary>
    public static string API_VOICE_SERVICE = "https://demo.voicecheck.example/check";

    public static string API_VOICE_SERVICE_V2 = "https://ispeak.learnapp.example/check";

    public static string API_ELSA_SERVICE = "https://api.elsanow.io/api/v2/score_audio";

    public static string API_SAVE_INFO_ISPEAK = $"{mainURL}saveInfoIspeck";

    public static string API_LIST_DATA_MHBL = $"{mainURL}urlBundle";

    public static string API_REGISTER_VAS = $"{mainURL}saveOrderLiveClassOrPackage";

    public static string API_GET_THEME = $"{mainURL}assetTheme";

    public static string API_ORDER_PACKAGE_LEVEL_2_MHBL = $"{mainURL}orderPackageAppLevel2";

    public static string API_DEACTIVE_ACCOUNT = $"{mainURL}deactiveAccountInfo";

    public static string API_SAVE_STICKER_TET_2024 = $"{mainURL}saveStickerEventTet2024";

    public static string API_SAVE_STICKER_TET_2025_IXTANIX = $"{mainURL}saveStickerEventTetCyroTo2025";

    public static string API_UPDATE_GENDER_L1NEW = $"{mainURL}updateGenderClass";

    public static string API_GET_LESSON_OVERVIEW = $"{mainURL}getTextLesson";

    public static string API_GET_CONFIG_SWAP_L1NEW = $"{mainURL}getConfigCyroToFreeTrialNextStep";

    public static string API_SAVE_USER_FLOW = $"{mainURL}saveUserFlow";

    public static string API_GET_BUNDLE_MHBL = $"{mainURL}getBundleMHBL";
    public static string API_GET_BUNDLE_MHBL_CLASS = $"{mainURL}getBundleMHBLCyroto";
    public static string API_ORDER_RENRETEC = $"{mainURL}orderRenreTec";

    public static string API_GET_ALL_FLOW = $"{mainURL}partAllFlow";

    public static string API_UPDATE_FLOW_NONE_PHONE = $"{mainURL}updateFlowNonePhone";
    public static string API_BUY_PACKAGE_NONE_PHONE = $"{mainURL}orderPackageNonePhone";
    public static string API_BUY_PACKAGE_NONE_PHONE_V2 = $"{mainURL}orderPackageStep2NonePhone";
    public static string API_UPDATE_PHONE_NONE_PHONE = $"{mainURL}updatePhoneInNonePhoneFlow";

    public static string API_BENEFIT_BUY_PACKAGE = $"{mainURL}orderCommonCampage";
    public static string API_SAVE_NOTIFY_SCHEDULE = $"{mainURL}saveNotifySchedule";
    public static string API_DELETE_NOTIFY_SCHEDULE = $"{mainURL}deleteNotifySchedule";
    public static string API_NOTIFY_TRACKING = $"{mainURL}saveNotifyScheduleTracking";

    public static string API_UPDATE_FLOW_MATH_BUSINESS = $"{mainURL}updateFlowMathBusiness";
    public static string API_GET_STICKER_TOPIC_MATH = $"{mainURL}getStickerTopicsMath";

    public static string API_GET_TIME_CURRENT_SERVER = $"{mainURL}getTime";

    public static string API_GET_BANNER_IXTANIX = $"{mainURL}getBannerCyroTo";
    public static string API_GET_SHOP_IXTANIX = $"{mainURL}getShopCyroToV2";

    public static string API_GET_BANNER_IXTANIX_FLASHSALE = $"{mainURL}getBannerCyroToV3";
    public static string API_GET_SHOP_IXTANIX_FLASHSALE = $"{mainURL}getShopCyroToV3";


    public static string API_GET_CURRENT_WEEK = $"{mainURL}getCurrentLevelAndWeekOfUser";
    public static string API_GET_WEEK_BY_LEVEL_ID = $"{mainURL}getWeekOfUserByLevelId";
    #endregion

    #region Set API For ServerLAab
    /// <summary>
    /// Only the true branch does anything. Passing false leaves every field as it is and does not
    /// restore the live values after a lab switch. Calling it twice with true is harmless, since
    /// each assignment yields the same string. Endpoints it does not reassign keep URLs built on
    /// the live mainURL. These include API_UP_MP3, API_UP_MP3_TEST,
    /// API_BUY_PACKAGE_CLASS_FLASH_SALE, API_BUY_PACKAGE_CLASS_v2_FLASH_SALE,
    /// API_SAVE_STICKER_TET_2025_IXTANIX and the two V3 banner and shop fields.
    /// </summary>
    public static void SetAPIForServerLab(bool isServerLab = false)
    {
        if (isServerLab)
        {
            mainURL = "https://api.learnapp-lab.example/api/";
            // Set to the same static host as the initializer, so GetURLString gives identical
            // results in both modes.
            domain = "https://static.learnapp.example";
            // domainTH must also be set before API_SOLLABEX_TH is rebuilt, for the same reason as
            // mainURL.
            domainTH = "https://attt.partnerschool.example/";
            // The reassignments below mirror the initializers field by field. A new endpoint field
            // needs a line here too, or it keeps its live URL in lab mode.
            API_JSON_GAME = $"{mainURL}exerciseinfo";
            API_LIST_LEVEL = $"{mainURL}product";
            API_LIST_LEVEL_CLASS = $"{mainURL}classProduct";
            API_LIST_LEVEL_MATH = $"{mainURL}mathProduct";
            API_LIST_UNIT = $"{mainURL}level";
            API_LIST_UNIT_CLASS = $"{mainURL}getCourseClassInfo";
            API_LIST_WEEKLY = $"{mainURL}getWeekUnitClass";
            API_LIST_WEEKLY_BY_INDEX = $"{mainURL}getWeekUnitClassByWeekIndex";
            API_LIST_PART = $"{mainURL}lesson";
            API_LIST_PART_WEEKLY = $"{mainURL}lessonCyroTo";
            API_LIST_PART_MATH = $"{mainURL}lesson";
            API_LIST_UNIT_MATH = $"{mainURL}getCourseMathInfo";
            API_LIST_GAME = $"{mainURL}part";

            API_CREATE_NEW_USER = $"{mainURL}createNewUser";
            API_UPDATE_USER_PHONE = $"{mainURL}updateUserPhone";

            API_LOGIN_BY_USERNAME_PASSWORD = $"{mainURL}login";
            API_LOGIN_OFFLINE_USER = $"{mainURL}loginOfflineUser";
            API_LOGIN_BY_PHONE_NUMBERS = $"{mainURL}loginByPhone";
            API_LOGIN_BY_ACTIVE_CODE = $"{mainURL}activeCode";
            API_LOGIN_BY_ACTIVE_CODE_MATH = $"{mainURL}activeCodeMath";
            API_DAY_ACTIVE_CODE_MATH = $"{mainURL}dayMathActive";

            API_LIST_PACKAGE = $"{mainURL}package";
            API_BUY_PACKAGE = $"{mainURL}orderPackage";
            API_BUY_PACKAGE_CLASS = $"{mainURL}orderCyroTo";
            API_BUY_PACKAGE_NON_VIP = $"{mainURL}orderPackageTypeUser";
            API_BUY_PACKAGE_FLASH_SALE = $"{mainURL}orderPackageFlashSale";
            API_BUY_PACKAGE_FLASH_SALE_v2 = $"{mainURL}orderPackageStep2FlashSale";
            API_BUY_PACKAGE_FLASH_SALE_PACKAGE = $"{mainURL}orderPackageFlashSalePackage";
            API_BUY_PACKAGE_FLASH_SALE_PACKAGE_v2 = $"{mainURL}orderPackageStep2FlashSalePackage";
            // The route differs from the initializer: orderPackageMath here,
            // orderPackageMathInClass on the live base.
            API_BUY_PACKAGE_MATH = $"{mainURL}orderPackageMath";
            API_BUY_PACKAGE_STORY = $"{mainURL}orderPackageStory";
            API_BUY_PACKAGE_v2 = $"{mainURL}orderPackageStep2";
            API_BUY_PACKAGE_CLASS_v2 = $"{mainURL}orderCyroToStep2";
            API_BUY_PACKAGE_v2_SAVE_PARENT = $"{mainURL}orderPackageStep2Parent";
            // Also differs from the initializer: orderPackageStep2Math here,
            // orderPackageStep2MathInClass on the live base, so the two modes call different
            // routes for this field.
            API_BUY_PACKAGE_v2_MATH = $"{mainURL}orderPackageStep2Math";

            API_PROFILE_USER = $"{mainURL}profile/info";
            API_SAVE_TYPE_USER = $"{mainURL}saveAccountType";
            API_USER_INFO = $"{mainURL}user/info";
            API_UP_POINT = $"{mainURL}uppoint";
            API_UP_POINT_CLASS = $"{mainURL}upClassPartPoint";
            API_UP_POINT_MATH = $"{mainURL}upMathPartPoint";
            API_CHECK_PHONE = $"{mainURL}checkPhone";
            API_CHECK_PHONE_V2 = $"{mainURL}checkPhoneV2";
            API_MGM = $"{mainURL}saveUserIntroduce";
            API_ACTIVE_CODE_UPDATE_INFO = $"{mainURL}activeCodeUpdateInfo";

            API_VALIDATE_TOKEN = $"{mainURL}validateToken";
            API_UPDATE_PROFILE_INFO = $"{mainURL}updateProfileInfo";

            API_UPDATE_USER_INFO = $"{mainURL}updateUserInfo";

            API_LESSON_REPORT = $"{mainURL}lessonreport";
            API_LESSON_REPORT_MATH = $"{mainURL}lessonReportMath";

            API_GET_CONFIG = $"{mainURL}getConfig";
            // Here notifyMKT is used, while the initializer uses notifyMKTCyroTo.
            API_GET_NOTIFICATION_MKT = $"{mainURL}notifyMKT";
            API_GET_MKT_POPUP = $"{mainURL}popupMKT";
            API_GET_MKT_POPUP_LORRORIX_CLASS = $"{mainURL}popupMKTCyroTo";

            API_ADD_NOTIFY_TOKEN = $"{mainURL}user/addfirebasetoken";
            API_GET_ALL_NOTIFY = $"{mainURL}notify/getall";
            API_TOTAL_NOTIFY_UNREAD = $"{mainURL}notify/totalunread";
            API_MARK_READ_NOTIFY = $"{mainURL}notify/markRead";
            API_SAVE_LOG_REPORT = $"{mainURL}saveLogReport";

            API_GET_OTP = $"{mainURL}getOtp";
            API_CHECK_OTP = $"{mainURL}checkOtp";

            API_CHECK_USING_CODE_B2B = $"{mainURL}checkIsB2B";

            API_SOLLABEX_TH = $"{domainTH}service/offlineChannel/createAccount";

            API_DYNAMICLINK_UP_POINT = $"{mainURL}dynamicUpPoint";

            API_GET_LIST_DEVICE = $"{mainURL}getListDevice";
            API_DELETE_DEVICE = $"{mainURL}deleteUserDevice";

            API_GET_STICKER_TOPIC_CLASS = $"{mainURL}getStickerTopicsClass";

            API_UPDATE_USER_SETTING = $"{mainURL}updateUserSetting";
            API_GET_USER_SETTING = $"{mainURL}getUserSetting";
            API_INFO_LIVE_CLASS = $"{mainURL}getLiveClassDetailForCyroTo";

            API_UP_POINT_LIVE_CLASS = $"{mainURL}liveClass/upPoint";
            API_GET_LIST_RANKING = $"{mainURL}liveClass/gameRanking";
            API_GET_REACT_INFO = $"{mainURL}liveClass/reactInfo";
            API_PUSH_REACT = $"{mainURL}liveClass/pushReact";

            API_CATEGORY_LIST = $"{mainURL}category/list";
            API_CATEGORY_LIST_BY_TYPE = $"{mainURL}category/detail";
            API_CATEGORY_LIST_GAME_UNIT = $"{mainURL}category/unit/detail";
            API_CATEGORY_UP_POINT = $"{mainURL}category/uppoint";
            API_TEACHER_COMMENT = $"{mainURL}endTerm/teacherComment";

            API_LOGIN_BY_EMAIL_PASSWORD = $"{mainURL}loginByEmailPassword";
            API_CHECK_EMAIL = $"{mainURL}checkEmail";
            API_LOGIN_BY_EMAIL = $"{mainURL}loginByEmail";

            API_AGE_CATEGORY = $"{mainURL}update/phoneAge";

            API_GET_LIST_INFO_LIVE_CLASS_V2 = $"{mainURL}liveClass/list";

            CATEGORY_V2 = $"{mainURL}categoryv2/list";
            API_MARKET_GAMES = $"{mainURL}supermarketgame/list";

            API_SAVE_TRACKING = $"{mainURL}saveTracking";

            API_REGISTER_USER_INDO = $"{mainURL}registerUserIndo";
            API_FORGOT_PASSWORD_INDO = $"{mainURL}forgottenPasswordUserIndo";

            API_SAVE_INFO_ISPEAK = $"{mainURL}saveInfoIspeck";

            API_LIST_DATA_MHBL = $"{mainURL}urlBundle";

            API_REGISTER_VAS = $"{mainURL}saveOrderLiveClassOrPackage";

            API_GET_THEME = $"{mainURL}assetTheme";

            API_ORDER_PACKAGE_LEVEL_2_MHBL = $"{mainURL}orderPackageAppLevel2";

            API_DEACTIVE_ACCOUNT = $"{mainURL}deactiveAccountInfo";
            API_SAVE_STICKER_TET_2024 = $"{mainURL}saveStickerEventTet2024";

            API_UPDATE_GENDER_L1NEW = $"{mainURL}updateGenderClass";

            API_GET_LESSON_OVERVIEW = $"{mainURL}getTextLesson";

            API_GET_CONFIG_SWAP_L1NEW = $"{mainURL}getConfigCyroToFreeTrialNextStep";

            API_SAVE_USER_FLOW = $"{mainURL}saveUserFlow";

            API_GET_BUNDLE_MHBL = $"{mainURL}getBundleMHBL";
            API_GET_BUNDLE_MHBL_CLASS = $"{mainURL}getBundleMHBLCyroto";
            API_ORDER_RENRETEC = $"{mainURL}orderRenreTec";

            API_GET_ALL_FLOW = $"{mainURL}partAllFlow";

            API_UPDATE_FLOW_NONE_PHONE = $"{mainURL}updateFlowNonePhone";
            API_BUY_PACKAGE_NONE_PHONE = $"{mainURL}orderPackageNonePhone";
            API_BUY_PACKAGE_NONE_PHONE_V2 = $"{mainURL}orderPackageStep2NonePhone";
            API_UPDATE_PHONE_NONE_PHONE = $"{mainURL}updatePhoneInNonePhoneFlow";

            API_BENEFIT_BUY_PACKAGE = $"{mainURL}orderCommonCampage";
            API_SAVE_NOTIFY_SCHEDULE = $"{mainURL}saveNotifySchedule";
            API_DELETE_NOTIFY_SCHEDULE = $"{mainURL}deleteNotifySchedule";
            API_NOTIFY_TRACKING = $"{mainURL}saveNotifyScheduleTracking";

            API_UPDATE_FLOW_MATH_BUSINESS = $"{mainURL}updateFlowMathBusiness";
            API_GET_STICKER_TOPIC_MATH = $"{mainURL}getStickerTopicsMath";

            API_GET_TIME_CURRENT_SERVER = $"{mainURL}getTime";

            API_GET_BANNER_IXTANIX = $"{mainURL}getBannerCyroTo";
            API_GET_SHOP_IXTANIX = $"{mainURL}getShopCyroToV2";

            API_GET_CURRENT_WEEK = $"{mainURL}getCurrentLevelAndWeekOfUser";
            API_GET_WEEK_BY_LEVEL_ID = $"{mainURL}getWeekOfUserByLevelId";
        }
    }
    #endregion

    #region MHBL bundle paths
    /// <summary>Token kept for the Zalo info update once a level 2 MHBL order went through.</summary>
    public static string TOKEN_UPDATE_INFO_ZALO = "";
    /// <summary>Folders under persistentDataPath/AB where the MHBL bundles are extracted.</summary>
    public static string PATH_SAVE_ASSETS_MHBL = "mhbl";
    public static string PATH_SAVE_ASSETS_MHBL_UNIT = "mhbl_unit";

    /// <summary>
    /// ToString on this enum gives the member name, which CheckLevelParameter passes on unchanged.
    /// </summary>
    public enum levelIdentify
    {
        TOPIC_LEVEL
    }

    /// <summary>The value of the subject parameter for a level kind, e.g. "TOPIC_LEVEL".</summary>
    public static string CheckLevelParameter(levelIdentify level)
    {
        // For a value outside the defined members, such as (levelIdentify)5, ToString returns the
        // number as text ("5"), not a name.
        return level.ToString();
    }

    public static bool IsExistPath(string path)
    {
        // Returns true when the path names either a folder or a file, so callers need not know
        // which kind a path is. A null or empty path gives false from both checks.
        return System.IO.Directory.Exists(path) || System.IO.File.Exists(path);
    }

    /// <summary>
    /// Downloads a zip and extracts it into persistentDataPath/AB/folder; totalBytes is the size the
    /// server announced for the whole bundle set, logged with the progress.
    /// </summary>
    public static async Cysharp.Threading.Tasks.UniTask DownloadAndExtractToDataPath(string url, string folder, long totalBytes)
    {
        // The target folder is created before the download starts. CreateDirectory does nothing if
        // the folder already exists, and the folder stays even when the request then fails.
        var dir = $"{Application.persistentDataPath}/{DataConfig.STRING_AB}/{folder}";
        System.IO.Directory.CreateDirectory(dir);
        // The using block disposes the request on every exit, including the early return on error.
        using (var www = UnityEngine.Networking.UnityWebRequest.Get(url))
        {
            await www.SendWebRequest();
            // On a network or HTTP error, the method only logs the error text followed by the url
            // and returns normally. Callers therefore cannot tell from completion alone whether
            // the bundle was extracted; checking the expected content with IsExistPath can confirm
            // it.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + url);
                return;
            }
            // totalBytes is used only here. The log shows the size of this single download next to
            // the announced total, e.g. "bundle <url>: 1048576/5242880".
            Debug.Log($"bundle {url}: {www.downloadHandler.data.Length}/{totalBytes}");
            // The whole archive is held in memory as the response bytes before extraction, so peak
            // memory grows with the bundle size. A body that is not a valid zip makes the
            // ZipArchive constructor throw, and that exception reaches the awaiting caller.
            using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(www.downloadHandler.data)))
            {
                // The third argument allows overwriting, so files already in the folder with the
                // same names are replaced, while files not in the archive are left in place.
                System.IO.Compression.ZipFileExtensions.ExtractToDirectory(zip, dir, true);
            }
        }
    }
    #endregion
}
