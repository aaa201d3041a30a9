/*
 * Five values; CHOOSE_LESSON_FROM_ALL_LESSON is 0 and NONE is 4.
 */
namespace IxtaNix
{
    public enum SOURCE_DATA_FROM
    {
        CHOOSE_LESSON_FROM_ALL_LESSON,
        CHOOSE_WEEK_FROM_ALL_LESSON,
        CHOOSE_ANOTHER_LEVEL,
        CHOOSE_STICKER,
        NONE
    }
}
