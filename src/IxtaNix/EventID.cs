/*
 * Event identifiers numbered 0 to 70 in declaration order. SHOW_NETWORK_DISCONNECT is 0, so
 * default(EventID) is that event, not NONE. The same-named enum in MATH_JALNENIX is a separate
 * type.
 */
namespace IxtaNix
{
    public enum EventID
    {
        SHOW_NETWORK_DISCONNECT,
        SHOW_LOADING_ALL,
        SHOW_PARENT_GATE,
        ONBOARDING_SHOW_MAIN,
        ONBOARDING_SHOW_LOGIN,
        ONBOARDING_SHOW_REGISTER,
        ONBOARDING_SHOW_REVIEW,
        ONBOARDING_NETWORK_ERROR,
        ONBOARDING_GUILDING_TRIAL_LEARN,
        ONBOARDING_GUILDING_GO_LEARN,
        HOME_CANCEL_ALL_CORORINE,
        HOME_SHOW_TUTORIAL,
        HOME_PLAYINTRO,
        HOME_SHOW_GIFT,
        HOME_SHOW_SPIN_BOX,
        HOME_SHOW_BGV,
        HOME_SHOW_INFO_LEVEL,
        HOME_SHOW_HOME,
        HOME_SHOW_CATEGORY,
        HOME_SHOW_SHOP,
        HOME_SHOW_ACCOUNT,
        HOME_SHOW_PART,
        HOME_SHOW_INFO_PART,
        HOME_SHOW_REPORT,
        HOME_SHOW_REPORT_FINAL,
        SHOW_LOADING_CIRCLE,
        HOME_LOADING_PROFILE_SUCCESS,
        HOME_BANNER_TOP_PAUSE,
        HOME_BANNER_REGISTER,
        HOME_CLICK_LESSON,
        HOME_CLICK_LIVECLASS,
        HOME_ONCLICK_PART,
        HOME_ONCLICK_BACK_PART,
        HOME_ONCLICK_LEARN_CONTINUE,
        HOME_SHOW_BLOCK_INPUT,
        HOME_SHOW_POPUP_FULL,
        HOME_SHOW_BANNER_SMALL,
        HOME_SHOW_BANNER_BIG,
        HOME_SHOW_TOP_UI,
        HOME_START_DOWNLOAD_BACKGROUND,
        HOME_SHOW_DAILY_MATH_OR_ENGLISH,
        SHOW_BOTTOM_MENU,
        MOVE_TO_MHBL,
        REPORT_SHOW_KEEP_USER,
        HOME_ACCOUNT_SHOW_BUY,
        HOME_ACCOUNT_SHOW_ACTIVE_CODE,
        HOME_ACCOUNT_SHOW_SETTING_ACCOUNT,
        HOME_ACCOUNT_SHOW_INFO,
        HOME_ACCOUNT_SHOW_MANAGER_DEVICE,
        HOME_ACCOUNT_SHOW_LANGUAGE,
        HOME_ACCOUNT_APPLY_LANGUAGE,
        HOME_ACCOUNT_LOGOUT,
        HOME_DEACTIVE_ACCOUNT,
        HOME_ACCOUNT_VERIFY_PHONE,
        HOME_ACCOUNT_SHOW_BUY_CONNECT_TEACHER,
        SHOW_COMPLETE_PREVIOUS,
        /// <summary>
        /// The mixed casing is part of the identifier, so name lookups such as a case-sensitive
        /// Enum.Parse must match it exactly.
        /// </summary>
        SHOW_POpUP_MUTE_IOS,
        SHOW_OPEN_VIP,
        SHOW_LEARN_AGAIN,
        TOPIC_CLICK_ITEM,
        TOPIC_SHOW_LESSON_NOT_COMPLETE,
        LEVEL_CLICK_ITEM,
        SHOP_CLICK_ITEM,
        HOME_SHOW_COMPLETED_PART_HOLIDAY,
        HOME_DIRECT_SCENE_HOLIDAY_FROM_POPUP,
        /// <summary>
        /// NONE is 65 and five more members follow it, so it is neither 0 nor the highest value.
        /// </summary>
        NONE,
        /// <summary>
        /// The L1NEW members take the values 66 to 70; inserting a member above any of them
        /// renumbers every later one.
        /// </summary>
        L1NEW_INTRO,
        L1NEW_WARNINGBACK,
        L1NEW_WARNINGBACK_CLICK,
        L1NEW_UNLOCKSTUDIEDPART,
        L1NEW_LIMITPART
    }
}
