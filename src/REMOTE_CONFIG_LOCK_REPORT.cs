/// <summary>
/// Global two-valued flag; inside ENGLISH_JALNENIX the same-named namespace type hides it.
/// </summary>
public enum REMOTE_CONFIG_LOCK_REPORT
{
    TRUE,
    FALSE,
}
