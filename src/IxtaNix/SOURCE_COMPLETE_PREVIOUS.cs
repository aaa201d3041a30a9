/*
 * LESSON is 0, so an unassigned source reads as LESSON.
 */
namespace IxtaNix
{
    public enum SOURCE_COMPLETE_PREVIOUS
    {
        LESSON,
        PART,
        DISPLAY_TUTORIAL_FREETRIAL,
        NONE
    }
}
