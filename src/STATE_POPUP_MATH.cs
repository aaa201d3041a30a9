/// <summary>
/// Values run 0 to 12 with NONE last; the names overlap MATH_JALNENIX.EventID but the numbers
/// differ, so converting between them must go by name, not by value.
/// </summary>
public enum STATE_POPUP_MATH
{
    /// <summary>
    /// The default value 0 is this member, not NONE.
    /// </summary>
    LIMIT_LESSON_COMPLETE_PREVIOUS,
    LIMIT_PART_COMPLETE_PREVIOUS,
    LIMIT_LESSON_PER_WEEK,
    LIMIT_PART_FREE_PER_DAY,
    LIMIT_PART_FREE_PER_DAY_NOT_REGISTER,
    CONGRATULATION_COMPLETE_LEVEL,
    LIMIT_LEVEL_COMING_SOON,
    REQUIRE_COMPLETE_LEVEL,
    LIMIT_LESSON_NOT_ENOUGH_PRODUCT,
    NETWORK_ERROR,
    MOVE_MHBL,
    LIMIT_B2B,
    NONE
}
