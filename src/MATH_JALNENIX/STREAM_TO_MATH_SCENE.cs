/*
 * NONE is 0 here, so an unassigned value is NONE.
 */
namespace MATH_JALNENIX
{
    public enum STREAM_TO_MATH_SCENE
    {
        NONE,
        MIMI_HOME,
        PANEL_SUGGEST_LEARN_MATH,
        DAILY_LESSONS_MATH,
        FREE_USER_TO_MATH,
        FROM_STICKER_MATH
    }
}
