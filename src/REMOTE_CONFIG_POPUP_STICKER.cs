/// <summary>
/// Global enum; its ENGLISH_JALNENIX twin uses the same values, 0 and 1.
/// </summary>
public enum REMOTE_CONFIG_POPUP_STICKER
{
    TRUE,
    FALSE,
}
