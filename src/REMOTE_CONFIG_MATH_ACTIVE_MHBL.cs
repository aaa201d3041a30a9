/// <summary>
/// Two-valued flag; TRUE is 0 and therefore the default.
/// </summary>
public enum REMOTE_CONFIG_MATH_ACTIVE_MHBL
{
    TRUE,
    FALSE,
}
