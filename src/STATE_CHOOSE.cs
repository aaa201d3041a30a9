/// <summary>
/// CORRECT is 0, so an unassigned choice reads CORRECT, not NONE.
/// </summary>
public enum STATE_CHOOSE
{
    CORRECT,
    WRONG,
    NONE,
}
