/*
 * Event identifiers numbered 0 to 52 in declaration order. LIMIT_LESSON_NOT_ENOUGH_PRODUCT is 0,
 * so a default EventID is that event, and NONE is last at 52. A file that imports both this
 * namespace and IxtaNix must qualify EventID, or the name is ambiguous.
 */
namespace MATH_JALNENIX
{
    public enum EventID
    {
        LIMIT_LESSON_NOT_ENOUGH_PRODUCT,
        LIMIT_LESSON_COMPLETE_PREVIOUS,
        LIMIT_PART_COMPLETE_PREVIOUS,
        LIMIT_LESSON_PER_WEEK,
        LIMIT_LESSON_PER_WEEK_VIP,
        LIMIT_PART_FREE_PER_DAY,
        LIMIT_PART_FREE_PER_DAY_NOT_REGISTER,
        CONGRATULATION_COMPLETE_LEVEL,
        LIMIT_LEVEL_COMING_SOON,
        REQUIRE_COMPLETE_LEVEL,
        EFFECT_COMPLETE_LEVEL,
        BLOCK_RAYCAST,
        NETWORK_ERROR,
        /// <summary>
        /// The double D is part of this name and of SHOW_ICON_LOADDING_MATH, while
        /// SHOW_LOADING_SNOW uses a single D.
        /// </summary>
        SHOW_LOADDING_MATH,
        SHOW_ICON_LOADDING_MATH,
        SHOW_LOADING_SNOW,
        SHOW_INTRO_SNOW,
        OPEN_PANEL_LESSON,
        OPEN_PANEL_GAME,
        OPEN_PANEL_LEVEL,
        OPEN_PANEL_REPORT,
        SHOW_SCROLL_LEVEL_CURRENT,
        SHOW_MATH_MHBL,
        SHOW_MATH_MHBL_POPUP_1,
        SHOW_MATH_MHBL_POPUP_2,
        SHOW_CATEGORY_GIFT,
        DISABLE_SCROLL_TO_BOTTOM,
        VIP_MATH,
        LEVEL_PAGE_1,
        RESET_VARIABLES_BOOL,
        LIMIT_B2B,
        MATH_TUTORIAL,
        SHOW_BUTTON,
        SHOW_BUTTON_DEFAULT,
        SHOW_BUTTON_VAS,
        SHOW_MHBL_SUGGEST_ENGLISH,
        SHOW_BUTTON_STICKER,
        SHOW_GIFT,
        SHOW_ALERT,
        /// <summary>
        /// IxtaNix.EventID also has a SHOW_PARENT_GATE member, where its value is 2; here it is 39.
        /// </summary>
        SHOW_PARENT_GATE,
        SHOW_SPECIAL_PACKAGE,
        SHOW_SUGGEST_SPECIAL_PACKAGE,
        SHOW_BONUS,
        SHOW_VIP_ACCESS_POPUP_1,
        SHOW_VIP_ACCESS_POPUP_2,
        SHOW_MAIN_GATE,
        SHOW_JALNENIX_PRO,
        SHOW_BENEFIT,
        SHOW_NEW_DAY_FREE_USER,
        REQUIRE_3_STAR,
        SHOW_ICON_UPDATE_APP,
        SHOW_POPUP_UPDATE_APP,
        NONE
    }
}
