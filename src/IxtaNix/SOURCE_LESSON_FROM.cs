/*
 * HOME is 0; NONE, at 3, is never the default value.
 */
namespace IxtaNix
{
    public enum SOURCE_LESSON_FROM
    {
        HOME,
        ALL_LESSON,
        STICKER,
        NONE
    }
}
