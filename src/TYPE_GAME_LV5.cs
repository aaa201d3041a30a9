/// <summary>
/// Seven game kinds numbered 0 to 6; LV5_CHAY_DUA is the default.
/// </summary>
public enum TYPE_GAME_LV5
{
    LV5_CHAY_DUA,
    LV5_ME_CUNG,
    LV5_XE_DAM_CHU,
    LV5_MAY_GAP_THU,
    LV5_BONG_RO,
    LV5_I_SPEAK,
    LV5_DUA_NGUA
}
