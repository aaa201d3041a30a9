/// <summary>
/// SELECT_LEVEL is 0, so an unassigned value is SELECT_LEVEL.
/// </summary>
public enum STATE_RACING_RUN
{
    SELECT_LEVEL,
    GAMEPLAY,
    RESULT,
}
