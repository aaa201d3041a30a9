/*
 * Tags numbered 0 to 23. Values 5 to 22 line up with the SOURCE_MHBL member whose name lacks the
 * _FS suffix, but 3 and 4 name different entries, and NONE is 23 here versus 24 there, so map
 * between the two by name.
 */
namespace IxtaNix
{
    public enum SOURCE_MHBL_FLASHSALE
    {
        Home_Giftbox_FS,
        Categories_Sticker_BuyVIP_FS,
        Categories_Story_BuyVIP_FS,
        Categories_Game_BuyVip_FS,
        Categories_Supermarket_BuyVip_FS,
        Home_Banner_Slide_Min_FS,
        Home_Banner_Slide_Max_FS,
        Home_Popup_Unlock_FS,
        Home_Popup_Limit_FS,
        Home_Popup_Full_FS,
        Report_CTA_FS,
        Report_KeepUser_FS,
        Setting_Register_CTA_FS,
        Setting_Connect_Teacher_FS,
        Level_Unlock_FS,
        ListPart_Popup_Limit_FS,
        ListPart_Giftbox_FS,
        ListPart_Popup_UnlockStudiedPart_FS,
        Shop_banner_FS,
        Shop_1year_FS,
        Shop_6month_FS,
        Shop_3month_FS,
        Home_Complete_Previous_FS,
        NONE
    }
}
