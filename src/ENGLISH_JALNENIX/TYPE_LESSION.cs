/*
 * Lesson kinds; CAR is 0 and the default, and NONE is 3, the last value.
 */
namespace ENGLISH_JALNENIX
{
    public enum TYPE_LESSION
    {
        CAR,
        ACTIVITIES,
        TUTOR,
        NONE,
    }
}
