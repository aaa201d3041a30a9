/// <summary>
/// Global twin of the ENGLISH_JALNENIX enum; the values match but the types differ.
/// </summary>
public enum REMOTE_CONFIG_ANDROID_REJECT
{
    TRUE,
    FALSE,
    NONE,
}
