/// <summary>
/// CORRECT is 0; START_MOVE is 2 and NONE is 3.
/// </summary>
public enum STATE_RESULT
{
    CORRECT,
    WRONG,
    START_MOVE,
    NONE
}
