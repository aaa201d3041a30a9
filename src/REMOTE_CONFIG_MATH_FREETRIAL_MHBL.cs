/// <summary>
/// TRUE is 0 and FALSE is 1; there is no separate unset value.
/// </summary>
public enum REMOTE_CONFIG_MATH_FREETRIAL_MHBL
{
    TRUE,
    FALSE,
}
