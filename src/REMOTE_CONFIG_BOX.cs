/// <summary>
/// TRUE is 0, so an unassigned value reads TRUE, not NONE.
/// </summary>
public enum REMOTE_CONFIG_BOX
{
    TRUE,
    FALSE,
    NONE,
}
