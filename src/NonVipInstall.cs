/*
 * Holds shared, static state for the non-VIP user flows: enums that name user types, form steps,
 * popups and onboarding slides, plus mutable static fields that record which of them is current.
 * The fields are plain statics, so every caller reads and writes the same values. The helper
 * methods combine these fields with VIP status and saved or fetched registration data to decide
 * whether a user counts as registered, whether popups are suppressed, and whether popup analytics
 * should be sent.
 */
using UnityEngine;

public class NonVipInstall
{
    public enum TYPE_GATE
    {
        MAIN_INSTALL,
        MAIN_TE_MHBL,
        MHBL_NORMAL,
        NONE
    }

    public enum TYPE_MAIN_GATE_INSTALL
    {
        CalculationGate,
        AgeGate,
        Normal
    }

    public enum TYPE_USER
    {
        PH,
        TE,
        NEW,
        NONE
    }

    public enum TYPE_FORM
    {
        Form2_showup,
        Form2_clickPH,
        Form2_clickTE,
        Form2_close,

        Form3_showup,
        Form3_finish,
        Form3_PH_verify,
        Form3_PH_nonverify,
        Form3_close,
        None,
    }

    public enum TYPE_POPUP_NORMAL
    {
        PopupKhuyenMai,
        PopupLimit,
        PopUpFull,
        ClickGiftboxHome,
        PopupUnlock,
        PopUpSticker,
        PopUpLockSticker,
        LiveClass,
        LiveclassFull,
        Category_Popup_Home,
        Category_Popup_Story,
        Category_GiftBox,
        Setting_CTA,
        BannerFooter,
        ReportL1,
        ReportL2,
        PopupReport,
        Math_Lession1,
        Math_Lession2,
        Math_PopupKhuyenMai,
        MathReport,
        MHBL_Footer,
        KeepUser,
        Register,
        ReportL1_New,
        PopupSpinGift,
        PopupVideo,
        None
    }

    public enum IS_POPUP_UNLOCK_NEW_ON
    {
        ON,
        OFF
    }

    /// <summary>
    /// Switches shared across the program, each starting on.
    /// </summary>
    public static bool IS_ON_POPUPUNLOCK = true;
    public static bool IS_ON_POPUPREPORTNEW = true;
    public static bool IS_ON_POPUPREPORTISPEAKL1 = true;
    public static float TIME_SHOW_REPORT_NEW = 45;

    public enum TYPE_POPUP_NORMAL_VIEW
    {
        PopupLimit_View,
        PopUpFull_View,
        PopupUnlock_View,
        PopUpSticker_View,
        PopUpLockSticker_View,
        LiveClass_View,
        LiveclassFull_View,
        Category_Popup_Home_View,
        Category_Popup_Story_View,
        Math_Lession1_View,
        Math_Lession2_View,
        KeepUser_View,
        Register_View,
        PopupSuccessRegis_View,
        PopupUnlock_Test,
        PopupReportIspeak,
        PopupReportNew,
        None
    }

    public enum TYPE_POPUP_NORMAL_X
    {
        PopupLimit_X,
        PopUpFull_X,
        PopupUnlock_X,
        PopUpSticker_X,
        PopUpLockSticker_X,
        LiveClass_X,
        LiveclassFull_X,
        Category_Popup_Home_X,
        Category_Popup_Story_X,
        Math_Lession1_X,
        Math_Lession2_X,
        KeepUser_X,
        Register_X,
        PopupSuccessRegis_X,
        None
    }

    public enum TYPE_SLIDE_ONBOARDING
    {
        slide1,
        slide2,
        slide3,
        slide4,
        slide5,
    }


    /// <summary>
    /// With the default of 0, isOffPopup can never return true, because the day count must be below
    /// this value.
    /// </summary>
    public static int dayOffPopup = 0;
    public static string nameEventFormNormal = string.Empty;
    /// <summary>
    /// NONE, combined with a non-VIP user, is the state in which isNone lets the popup tracking
    /// fire.
    /// </summary>
    public static TYPE_USER typeUser = TYPE_USER.NONE;
    public static TYPE_FORM typeFormNormal = TYPE_FORM.None;
    public static TYPE_POPUP_NORMAL typePopupNormal = TYPE_POPUP_NORMAL.None;
    public static TYPE_SLIDE_ONBOARDING typeSlideOnboarding = TYPE_SLIDE_ONBOARDING.slide1;
    public static TYPE_POPUP_NORMAL_VIEW typePopupNormalView = TYPE_POPUP_NORMAL_VIEW.None;
    public static TYPE_POPUP_NORMAL_X typePopupNormalX = TYPE_POPUP_NORMAL_X.None;
    public static IS_POPUP_UNLOCK_NEW_ON isPoupUnLockNewOn = IS_POPUP_UNLOCK_NEW_ON.OFF;


    public static bool IsRegisteredMHBL()
    {
        // A VIP user is never treated as registered here, even if a date is saved.
        if (Define.isUserVip())
        {
            return false;
        }

        // Registered means only that a non-empty value is saved under the verify-date key.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(DataInfo.KEY_SAVE_DATE_NORMAL_MHBL_VERIFY, null)))
        {
            return false;
        }

        return true;
    }

    public static bool isOffPopup()
    {
        // True only when the registration day count is strictly between 0 and dayOffPopup: with
        // dayOffPopup 7, a count of 3 gives true, while 0 or 7 gives false.
        if (APIRequest.instance.profileUser.days_register_mhbl_cyroto > 0 && APIRequest.instance.profileUser.days_register_mhbl_cyroto < dayOffPopup)
        {
            return true;
        }
        return false;
    }

    public static bool isNone()
    {
        return typeUser == TYPE_USER.NONE && !Define.isUserVip();
    }

    public static void Tracking_Popup_Normal_View()
    {
        // Events are sent only in the isNone state.
        if (isNone())
        {
            UsingFirebaseAnalytic.instance.TrackingNonVip_Normal_Popup_View();
        }
    }

    public static void Tracking_Popup_Normal_Close()
    {
        if (isNone())
        {
            UsingFirebaseAnalytic.instance.TrackingNonVip_Normal_Popup_Close();
        }
    }
}
