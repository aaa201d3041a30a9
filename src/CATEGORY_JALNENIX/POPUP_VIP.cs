namespace CATEGORY_JALNENIX
{
    /// <summary>
    /// POPUP_1 is 0 and the default; a same-named type exists in MATH_JALNENIX.
    /// </summary>
    public enum POPUP_VIP
    {
        POPUP_1,
        POPUP_2,
        NONE
    }
}
