/// <summary>
/// TRUE is 0 and FALSE is 1; a same-named namespaced twin exists.
/// </summary>
public enum REMOTE_CONFIG_REGISTER_MHBL_FORM2
{
    TRUE,
    FALSE,
}
