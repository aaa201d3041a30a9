/*
 * YES is 0, so an unassigned value reads YES; there is no NONE member.
 */
namespace MATH_JALNENIX
{
    public enum ENABLE_POPUP_COMPLETE_MATH
    {
        YES,
        NO
    }
}
