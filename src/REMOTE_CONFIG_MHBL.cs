/// <summary>
/// Global counterpart of ENGLISH_JALNENIX.REMOTE_CONFIG_MHBL; converting between them needs a cast.
/// </summary>
public enum REMOTE_CONFIG_MHBL
{
    TRUE,
    FALSE,
}
