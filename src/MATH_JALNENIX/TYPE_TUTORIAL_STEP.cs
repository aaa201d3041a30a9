/*
 * STEP_1 is 0, so each value is its step number minus one, for example STEP_3 is 2; NONE is 3.
 */
namespace MATH_JALNENIX
{
    public enum TYPE_TUTORIAL_STEP
    {
        STEP_1,
        STEP_2,
        STEP_3,
        NONE
    }
}
