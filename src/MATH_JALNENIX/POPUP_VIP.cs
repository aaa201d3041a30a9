/*
 * Same members and values as CATEGORY_JALNENIX.POPUP_VIP, but a cast is needed to convert between
 * them.
 */
namespace MATH_JALNENIX
{
    public enum POPUP_VIP
    {
        POPUP_1,
        POPUP_2,
        NONE
    }
}
