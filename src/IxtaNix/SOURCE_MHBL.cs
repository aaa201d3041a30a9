/*
 * Source tags numbered 0 to 24, and Home_Giftbox is 0 and the default. HOME_SHOW_TUTORIAL is 23
 * here but 11 in IxtaNix.EventID, so converting between the two must go by name.
 */
namespace IxtaNix
{
    public enum SOURCE_MHBL
    {
        Home_Giftbox,
        Categories_Sticker_BuyVIP,
        Categories_Story_BuyVIP,
        Categories_BuyVip,
        Categories_Sticker_Popup_Full,
        Home_Banner_Slide_Min,
        Home_Banner_Slide_Max,
        Home_Popup_Unlock,
        Home_Popup_Limit,
        Home_Popup_Full,
        Report_CTA,
        Report_KeepUser,
        Setting_Register_CTA,
        Setting_Connect_Teacher,
        Level_Unlock,
        ListPart_Popup_Limit,
        ListPart_Giftbox,
        ListPart_Popup_UnlockStudiedPart,
        Shop_banner,
        Shop_1year,
        Shop_6month,
        Shop_3month,
        Home_Complete_Previous,
        HOME_SHOW_TUTORIAL,
        NONE
    }
}
