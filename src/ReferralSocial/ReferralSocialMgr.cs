/*
 * Enumerations naming the events logged around referral sharing: where a share started and, for
 * each source, the views, screenshots, share clicks and per-platform choices that follow. Every
 * enum here ends with None or NONE, and all source enums but SOURCE_BCHT_WEEKLY carry the same
 * block of platform click members followed by Other. Because these are separate enums, shared
 * names get different ordinals: Other is 9 in SOURCE_BCHT_LESSON, 11 in SOURCE_REFERRAL_ALL and 8
 * in the other three, so converting between them by integer mixes up events.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ReferralSocial
{
    public enum SHARE_SOURCE
    {
        BCHT,
        LIVECLASS,
        STICKER,
        VIDEO_CALL,
        NONE
    }

    public enum SOURCE_BCHT_WEEKLY
    {
        Click_Icon_BCHT_Weekly,
        Click_ParentSetting_BCHT_Weekly,
        None
    }

    /// <summary>
    /// Lesson steps are grouped as views first, then clicks on share and on the back popup, then
    /// the platform chosen.
    /// </summary>
    public enum SOURCE_BCHT_LESSON
    {
        View_BCHT_Lesson,
        View_Popup_Back_BCHT_Lesson,
        View_OptionShare_BCHT_Lesson,

        Click_Share_BCHT_Lesson,
        Click_Popup_Back_BCHT_Lesson,

        Click_Facebook,
        Click_Messenger,
        Click_Zalo,
        Click_Instagram,
        Other,
        None
    }

    public enum SOURCE_REFERRAL_ALL
    {
        View_Referral,
        View_OptionShare_All,
        Screenshot,

        Click_Share,
        Close_Share_Custom,
        View_CustomShare,
        Close_CustomShare,

        Click_Facebook,
        Click_Messenger,
        Click_Zalo,
        Click_Instagram,
        Other,
        None,

    }

    public enum SOURCE_REFERRAL_JALNENIX_CALL
    {
        View_JalnenixCall,
        View_OptionShare_JalnenixCall,
        Screenshot_JalnenixCall,
        Click_Share_Popup_Screenshot_JalnenixCall,

        Click_Facebook,
        Click_Messenger,
        Click_Zalo,
        Click_Instagram,
        Other,
        None,
    }


    public enum SOURCE_REFERRAL_LIVECLASS
    {
        View_LiveClass,
        View_OptionShare_LiveClass,
        Screenshot_LiveClass,
        Click_Share_Popup_Screenshot_LiveClass,

        Click_Facebook,
        Click_Messenger,
        Click_Zalo,
        Click_Instagram,
        Other,
        None

    }

    public enum SOURCE_REFERRAL_STICKER
    {
        View_Sticker_Details,
        View_OptionShare_Sticker_Details,
        Screenshot_Sticker,
        Click_Share_Popup_Screenshot_Sticker,

        Click_Facebook,
        Click_Messenger,
        Click_Zalo,
        Click_Instagram,
        Other,
        None

    }

}
