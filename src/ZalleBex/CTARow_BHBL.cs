/*
 * Tracking values for a page's actions: which call-to-action was used, popup and back actions,
 * which carousel was swiped, and which menu tab was chosen. Each enum ends with None as its
 * highest ordinal.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spin;
using TMPro;

namespace ZalleBex
{
    public enum MHBL_JALNENIX_PRO_CTA_SESSION
    {
        CTA_Form1,
        CTA_Footer_Section2,
        CTA_Footer_Section3,
        CTA_Footer_Section4,
        CTA_Footer_Section5,
        Click_Popup_Keepuser,
        Close_Popup_Keepuser,
        ClickBack,
        None
    }

    public enum SWIPE
    {
        BannerSlide_Swipe,
        SectionSlide_Swipe,
        None
    }

    public enum TAB
    {
        Menu_Tab1,
        Menu_Tab2,
        Menu_Tab3,
        Menu_Tab4,
        None
    }
}
