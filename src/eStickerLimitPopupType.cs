/// <summary>
/// E_Daily is 0 and therefore the default value.
/// </summary>
public enum eStickerLimitPopupType
{
    E_Daily,
    E_Weekly,
}
