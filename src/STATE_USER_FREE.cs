/// <summary>
/// COMPLETE_TRIAL is 0, so an unassigned value reads COMPLETE_TRIAL.
/// </summary>
public enum STATE_USER_FREE
{
    COMPLETE_TRIAL,
    ANOTHER,
    NONE
}
