/// <summary>
/// Only L1_NEW_GENDER sets its values explicitly. In every other enum each member's underlying int
/// is its position counted from zero, so inserting or reordering members changes any value that has
/// been cast to int or stored as a number. Several of the lists end with a NONE, None or other
/// member.
/// </summary>
public enum AB_TESTING_OPTIMIZE_IAP
{
    UI_DEFAULT,
    UI_OPTION_1,
    UI_OPTION_2,
    UI_OPTION_3,
    NONE
}

public enum JALNENIX_EDU_FOR
{
    ENGLISH,
    MATH
}

public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next
}

public enum CHANEL_TO_VAS_FROM_SCENE
{
    ENGLISH,
    CATEGORY,
    MATH,
    NONE
}

/// <summary>
/// The member other sits in the middle of this list at value 28, so FirebaseNotify through
/// PopupReportNew take the values 29 to 32.
/// </summary>
public enum CHANNEL_INFO_PARENT
{
    PopupReport,
    ReportL1,
    ReportL2,
    PopupKhuyenMai,
    PopupLimit,
    PopUpUnlock,
    PopUpFull,
    PopUpSticker,
    PopUpLockSticker,
    LiveClass,
    LiveClassFull,
    Category_Popup_Home,
    Category_Popup_Story,
    Category_GiftBox,
    Setting_CTA,
    Notify,
    Math_Lession1,
    Math_Lession2,
    Math_PopupKhuyenMai,
    Math_Report,
    BannerFooter,
    KeepUser,
    Register,
    MHBL_Footer,
    PopupSuccessRegis,
    ReportL1_New,
    PopupSpinGift,
    PopupVideo,
    other,
    FirebaseNotify,
    PopupUnlock_Test,
    PopupReportIspeak,
    PopupReportNew
}

public enum CHANNEL_TO_MHBL_FROM_SCENE
{
    MATH,
    LIVECLASS,
    CATEGORY,
    STICKER,
    SUPPERMARKET,
    L1_NEW,
    NONE
}

/// <summary>
/// Declared internal, so it is visible only inside its own assembly, unlike the public enums around
/// it.
/// </summary>
internal enum DownloadTaskStatus
{
    e_Download_Init,
    e_Download_Doing,
    e_Download_Error,
    e_Download_Done
}

public enum EServerDefine
{
    E_SERVER_LAP,
    E_SERVER_PRO
}

public enum ElogConfig
{
    LOG_ON,
    LOG_OFF
}

public enum EventID
{
    None,
    OnTurnCorrect,
    OnTurnWrong,
    OnTurnTimeOut,
    OnPause,
    OnUnPause,
    GENDER_UPDATE,
    ON_DATA_LEVEL_MATH_READY
}

public enum EventISpeakID
{
    None,
    OnFinishSuccess,
    OnFinishFailed,
    OnTimeOut,
    OnSpeakVoiceStart,
    OnSpeakRepeat,
    OnExcellent,
    OnGoodjob,
    OnFinishScore
}

/// <summary>
/// None is the last member, so its int value is 37, one past the 37 channel members before it.
/// </summary>
public enum FLASH_SALE_CHANNEL
{
    GiftBoxHome4,
    FullReport4,
    LimitReport4,
    Unlock4,
    GiftBoxMath4,
    ReportMath4,
    MathLession1_4,
    MathLession2_4,
    LiveClass4,
    GiftBoxCategories4,
    GiftBoxSong4,
    GiftBoxStory4,
    GiftBoxGame4,
    GiftBoxSuperMarket4,
    PopupCategories4,
    PopUpStory4,
    LockSticker4,
    Setting_CTA4,
    BannerFooter4,
    Keepuser4,
    Register4,
    MHBL_Footer4,
    Notification4,
    NewPart4,
    ReportL1_4,
    ReportL1_New,
    ReportL2_4,
    Report_CTA4,
    VIPAccess_Unlock4,
    VIPAccess_MathLession1_4,
    VIPAccess_MathLession2_4,
    VIPAccess_LimitReport4,
    VIPAccess_LiveClass4,
    VIPAccess_LockSticker4,
    VIPAccess_Story4,
    VIPAccess_Footer4,
    PopupSuccessRegis4,
    None
}

public enum FLASH_SALE_FORM_VERIFY
{
    Form2_showup4,
    Form2_close4,
    Form2_clickPH4,
    Form2_clickTE4,
    Form3_showup4,
    Form3_close4,
    Form3_PH_verify4,
    count_finish_formVerify4,
    None
}

public enum FLASH_SALE_REPORT_CHANNEL
{
    Report_CTA_Unlock4,
    Report_CTA_iSpeak4,
    Report_CTA_JalnenixCall4,
    Report_CTA_Advice4,
    Report_CTA_Promo4,
    Report_CTA_BGV4,
    Report_CTA_LiveClass4,
    None
}

/// <summary>
/// MALE is fixed at 1 and FEMALE at 0 whatever the declaration order. Casting any other int gives
/// an unnamed value rather than an error.
/// </summary>
public enum L1_NEW_GENDER
{
    MALE = 1,
    FEMALE = 0
}

public enum LEVEL_PAGE
{
    PAGE_1,
    PAGE_2
}

public enum Open_Category
{
    NONE,
    STICKER,
    VIDEO,
    GAME,
    MARKET,
    STORY
}

public enum PARENT_GATE_MATH_SCENE_MOVE
{
    MATH_MHBL,
    HOME_ACCOUNT,
    POPUP_REQUIRE_REGISTER,
    POPUP_REQUIRE_THUMBNAIL,
    MATH_REPORT,
    ON_CLICK_VAS,
    FLASH_SALE,
    BENEFIT,
    NONE
}

public enum REGISTER_CATEGORY_DETAILS
{
    SupperMarket,
    Story,
    Song,
    Game,
    Popup,
    Home,
    None
}

/// <summary>
/// Shares many names with CHANNEL_INFO_PARENT but adds ReportL1_New at 2, plus PopupFreeUserTimeOut
/// and MHBL_iSpeak, and lacks PopupSuccessRegis and FirebaseNotify. Casting an int from one enum to
/// the other therefore does not map a name to the same name.
/// </summary>
public enum REGISTER_RESULT_SOURCE
{
    PopupReport,
    ReportL1,
    ReportL1_New,
    ReportL2,
    PopupKhuyenMai,
    PopupLimit,
    PopUpUnlock,
    PopUpFull,
    PopUpSticker,
    PopUpLockSticker,
    LiveClass,
    LiveClassFull,
    Category_Popup_Home,
    Category_Popup_Story,
    Category_GiftBox,
    PopupFreeUserTimeOut,
    Setting_CTA,
    Notify,
    Math_Lession1,
    Math_Lession2,
    Math_PopupKhuyenMai,
    Math_Report,
    MHBL_Footer,
    MHBL_iSpeak,
    BannerFooter,
    KeepUser,
    Register,
    PopupSpinGift,
    PopupVideo,
    PopupUnlock_Test,
    PopupReportIspeak,
    PopupReportNew,
    other
}

public enum REGISTER_RESULT_SOURCE_REPORT
{
    Report_CTA_Unlock,
    Report_CTA_iSpeak,
    Report_CTA_JalnenixCall,
    Report_CTA_Advice,
    Report_CTA_Promo,
    Report_CTA_BGV,
    None
}
