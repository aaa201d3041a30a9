/// <summary>
/// Steps of the free-user math form, as the birth-year gates store them in
/// RemindLessonsForFreeUser.verifyStep: a child in the age range goes on to the month, any other
/// to the name (the same 6 and 5 FreeUserMathGate writes).
/// </summary>
public static class FreeUserMathController
{
    public static class MATH_FREE_USER_STEP_INPUT
    {
        public const int NAME = 5;
        public const int MONTH = 6;
    }
}
