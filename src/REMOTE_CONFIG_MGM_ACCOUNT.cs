/// <summary>
/// TRUE is 0 and the default; a global-namespace twin of the ENGLISH_JALNENIX type with the same
/// name, so the two are not interchangeable without a cast.
/// </summary>
public enum REMOTE_CONFIG_MGM_ACCOUNT
{
    TRUE,
    FALSE,
}
