/*
 * Central table of string constants. Most are names of locally saved entries, and a few, such as
 * DEFAULT, YES, NO and the age types, are values stored under those names. SpecialPackage reads
 * PlayerPrefs.GetString, compares the result with YES, and passes NO as the fallback when the
 * entry is missing. Keys ending in an underscore are prefixes to be joined with another value, as
 * the note on SHOW_KEEP_USER_REPORT says for the unit name.
 */
using UnityEngine;

/// <summary>
/// Every field is a public static string without readonly, so any code can reassign one at runtime,
/// and every later reader then sees the new text.
/// </summary>
public class DataInfo
{
    // Login metadata

    public static string KEY_USER_ID = "edupiakidNewUserID";
    public static string KEY_PROFILE_ID = "profileid";
    public static string KEY_PHONE_REGISTER = "phoneRegister";
    public static string KEY_TOKEN = "token";
    public static string TOKEN_FIREBASE = "token_Firebase";
    /// <summary>
    /// The stored text, setCurrentLanguage, differs from the field name. Lookups use the text, so
    /// the field can be renamed safely, but editing the string would stop any entry saved earlier
    /// from being found.
    /// </summary>
    public static string KEY_SET_LANGUAGE_DONE = "setCurrentLanguage";
    public static string KEY_ATTACH_PHONE = "ATTACH_PHONE";
    public static string KEY_ACTIVE_CODE = "ACTIVE_CODE";
    public static string KEY_VOUCHER_ID = "VOUCHER_ID";
    public static string DEFAULT = "DEFAULT";
    /// <summary>
    /// YES and NO are stored values, not key names. string.Equals is ordinal and case-sensitive, so
    /// a stored "yes" would not equal YES.
    /// </summary>
    public static string YES = "YES";
    public static string NO = "NO";

    //Show Report Lesion per day
    public static string SHOW_REPORT_CAR = "SHOW_REPORT_CAR_LESSION_";
    //Show limit lesion but continue
    public static string KEY_SHOW_LIMIT_LESSION = "SHOW_LIMIT_LESSION_";
    //Keep sticker 1 day
    public static string KEY_GET_STICKER_LESSION = "KEY_GET_STICKER_LESSION_";
    //Animation box new home
    public static string SHOW_ANIM_BOX_NEW_HOME = "SHOW_ANIM_BOX_NEW_HOME";
    /// <summary>
    /// Ends in an underscore like the report, limit and sticker keys above, so it is a prefix that
    /// must be completed with another value before use.
    /// </summary>
    public static string SHOW_LOCK_REPORT_LESSON = "SHOW_LOCK_REPORT_LESSON_";
    //Notication
    public static string DATA_INFO_NOTIFICATION = "DATA_INFO_NOTIFICATION";
    public static string DATA_INFO_NOTIFICATION_SENT = "DATA_INFO_NOTIFICATION_SENT";

    /// <summary>
    /// Here the underscore leads instead of trailing, so unlike the prefix keys this text fits
    /// after another value rather than before it.
    /// </summary>
    public static string SHOW_CATEGORY_NEXT_LESSON = "_SHOWCATEGORY_NEXT_LESSON";

    //key scene
    public static string SCENE_FIRST_SCENE = "FirstScene";




    public static string NAME_MHBL = "NAME_MHBL";
    public static string PHONE_MHBL = "PHONE_MHBL";
    public static string ADDRESS_MHBL = "ADDRESS_MHBL";
    public static string YEAR_OF_USER = "YEAR_OF_USER";
    public static string AGE_TYPE = "AGE_TYPE";

    public static string ID_LEVEL_MATH = "ID_LEVEL_MATH";
    /// <summary>
    /// The trailing underscore makes this a prefix to be joined with another value, while
    /// ID_LEVEL_MATH and LEVEL_MATH around it are complete keys.
    /// </summary>
    public static string COMPLETE_FIRST_LEVEL_MATH = "COMPLETE_FIRST_LEVEL_MATH_";
    public static string LEVEL_MATH = "LEVEL_MATH";

    //type age
    public static string AGE_TYPE_LARGE_7 = "2";
    /// <summary>
    /// Age types are held as text, not numbers, and the stored strings do not match the digits in
    /// the field names. Compare against these fields rather than against literals.
    /// </summary>
    public static string AGE_TYPE_SMALL_3 = "3";

    public static string REGISTER_FORM_V1_SUCCESS = "REGISTER_FORM_V1_SUCCESS";
    public static string REGISTER_FORM_V3_SUCCESS = "REGISTER_FORM_V3_SUCCESS";
    public static string REGISTER_STORY_SUCCESS = "REGISTER_STORY_SUCCESS";
    public static string REGISTER_MATH_SUCCESS_1_THREAD = "REGISTER_MATH_SUCCESS_1_THREAD";

    public static string COMPLETE_PART_TUTORIAL_MATH = "COMPLETE_PART_TUTORIAL_MATH";
    public static string COMPLETE_STEP_TUTORIAL_MATH = "COMPLETE_STEP_TUTORIAL_MATH";


    public static string RESET_US_7 = "RESET_US_7";
    public static string RESET_US_7_1 = "RESET_US_7_1";






    //Result Price after charge service
    public static string OrderPackageSuccess = "Order_Package_Success";
    public static string OrderVASSuccess = "Order_VAS_Success";




    //key save local
    public static string KEY_SAVE_DATE_NORMAL_MHBL_VERIFY = "KEY_SAVE_DATE_NORMAL_MHBL_VERIFY";


    //key unlock math
    public static string KEY_MATH_UNLOCK_LESSON_START = "TIME_START_UNLOCK";
    /// <summary>
    /// The stored texts TIME_START_UNLOCK and TIME_END_UNLOCK drop the KEY_MATH part of the field
    /// names, so search saved data by these strings.
    /// </summary>
    public static string KEY_MATH_UNLOCK_LESSON_END = "TIME_END_UNLOCK";

    public static string KEY_MONDAY_MATH = "KEY_MONDAY_MATH";
    public static string KEY_ID_LEVEL_START_WEEK_MATH = "KEY_ID_LEVEL_START_WEEK_MATH";

    //Unlock part
    public static string KEY_TIME_UNLOCK_PART_MATH = "KEY_TIME_UNLOCK_PART_MATH";
    public static string KEY_HAS_SET_MAX_PART_MATH = "KEY_HAS_SET_MAX_PART_MATH";
    public static string KEY_LENGTH_PART_FREE_USER_MATH = "KEY_LENGTH_PART_FREE_USER_MATH";

    /// <summary>
    /// The stored text ends in _DATE, which the field name leaves out.
    /// </summary>
    public static string KEY_SHOW_SUGGEST_LEARN_MATH = "SHOW_SUGGEST_LEARN_MATH_DATE";

    public static string KEY_SHOW_LIMIT_L2_L3 = "KEY_SHOW_LIMIT_L2_L3";

    public static string KEY_COMPLETED_MATH_PART = "KEY_COMPLETED_MATH_PART";
    public static string KEY_FISRT_TIME_OPEN_MATH = "KEY_FISRT_TIME_OPEN_MATH";


    // JalneNix Pro
    public static string KEY_SHOW_ENGLISH_JALNENIX_PRO = "KEY_SHOW_ENGLISH_JALNENIX_PRO";
    public static string KEY_SHOW_MATH_JALNENIX_PRO = "KEY_SHOW_MATH_JALNENIX_PRO";



    //key Category menu
    public static string KEY_TIME_LOGIN_CATEGORY = "KEY_TIME_LOGIN_CATEGORY";
    public static string KEY_HAS_SET_COUNT_GAME_CATEGORY = "KEY_HAS_SET_COUNT_GAME_CATEGORY";
    /// <summary>
    /// The stored text lacks the KEY_ prefix that the next key, KEY_LENGTH_GAME_CATEGORY_MATH,
    /// keeps.
    /// </summary>
    public static string KEY_LENGTH_GAME_CATEGORY = "LENGTH_GAME_CATEGORY";
    public static string KEY_LENGTH_GAME_CATEGORY_MATH = "KEY_LENGTH_GAME_CATEGORY_MATH";
    public static string KEY_LENGTH_MAX_GAME_CATEGORY = "KEY_LENGTH_MAX_GAME_CATEGORY";
    public static string KEY_HAS_LEARNED_A_DAY = "KEY_HAS_LEARNED_A_DAY";
    /// <summary>
    /// Stored as LEARNED_NEW_LESSON, without KEY_.
    /// </summary>
    public static string KEY_LEARNED_NEW_LESSON = "LEARNED_NEW_LESSON";
    /// <summary>
    /// The field names say SHOW, but the stored texts say HAS_SHOW, for this key and for
    /// KEY_SHOW_GIFT_LEARN.
    /// </summary>
    public static string KEY_SHOW_GIFT_DAILY = "KEY_HAS_SHOW_GIFT_DAILY";
    public static string KEY_SHOW_GIFT_LEARN = "KEY_HAS_SHOW_GIFT_LEARN";
    public static string KEY_SHOW_NOTICE_GIFT = "KEY_SHOW_NOTICE_GIFT";

    public static string KEY_AUTO_GO_LESSON_2_MATH = "KEY_AUTO_GO_LESSON_2_MATH";
    
    //Keep user Report
    //The key need join with unitname
    public static string SHOW_KEEP_USER_REPORT = "SHOW_KEEP_USER_REPORT_";

    //Gift in math
    public static string KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT = "KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT";

    //math guiding
    public static string KEY_SHOW_GUIDING_MATH = "KEY_SHOW_GUIDING_MATH";

    //key theme
    public static string KEY_GET_THEME_DONE = "currentDownloadedTheme";

    //key notification flashsale
    public static string KEY_SAVE_PUSH_NOTIFICATION_FLASH_SALE = "KEY_SAVE_PUSH_NOTIFICATION_FLASH_SALE";

    //tet 2024
    public static string KEY_SAVE_PUSH_NOTIFICATION_TET_2024 = "KEY_SAVE_PUSH_NOTIFICATION_TET_2024";

    public static string KEY_SHOW_NEW_PART_FLASH_SALE = "KEY_SHOW_NEW_PART_FLASH_SALE";

    //ignore key android
    public static string KEY_IGNORE_LINE_ALERT_ENGLISH = "KEY_IGNORE_LINE_ALERT_ENGLISH";
    public static string KEY_IGNORE_LINE_ALERT_MATH = "KEY_IGNORE_LINE_ALERT_MATH";

    public static string KEY_TYPE_GATE = "KEY_TYPE_GATE";

    public static string KEY_PRESS_HAS_ACCOUNT = "KEY_PRESS_HAS_ACCOUNT";

    //Key P1L1
    public static string KEY_L1_TYPE = "KEY_L1_TYPE";
    public static string TYPE_L1_EASY = "L1_EASY";
    public static string TYPE_L1_HART = "L1_HART";
    public static string KEY_LOAD_FIRST_PART = "key_load_first_part";
    public static string KEY_QUIT_PART_P1L1 = "key_quit_part_p1l1";
    public static string KEY_QUIT_PART_P2L1 = "key_quit_part_p2l1";
    public static string KEY_QUIT_PART_P3L1 = "key_quit_part_p3l1";
    public static string KEY_SWAP_PART_P1L1 = "key_swap_part_p1l1";
    public static string KEY_SWAP_PART_P2L1 = "key_swap_part_p2l1";
    public static string KEY_SWAP_PART_P3L1 = "key_swap_part_p3l1";

    //ShowDailyLesson
    public static string KEY_SHOW_DAILY_LESSONS = "KEY_SHOW_DAILY_LESSONS";
    public static string KEY_EMAIL = "KEY_EMAIL";
    public static string KEY_PASSWORD_EMAIL = "KEY_PASSWORD_EMAIL";
    public static string KEY_VERSION_BUNDLE_MHBL = "KEY_VERSION_BUNDLE_MHBL";
    public static string KEY_GET_TIME_TODAY = "KEY_GET_TIME_TODAY";
}
