/*
 * Lesson states; LEARN_NOW is 0, so an unset value is LEARN_NOW.
 */
namespace IxtaNix
{
    public enum LessonType
    {
        LEARN_NOW,
        CAN_LEARN,
        LOCK,
        LEARNED,
        NONE
    }
}
