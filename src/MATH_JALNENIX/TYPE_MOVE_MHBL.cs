/*
 * LESSON is 0, so an unset move type reads LESSON; NONE is 6.
 */
namespace MATH_JALNENIX
{
    public enum TYPE_MOVE_MHBL
    {
        LESSON,
        PART,
        POPUP_1,
        POPUP_2,
        REPORT,
        LEVEL,
        NONE
    }
}
