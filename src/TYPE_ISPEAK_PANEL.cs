/// <summary>
/// LAB_LYNGS is 3 and comes after NONE, so NONE is not the highest value.
/// </summary>
public enum TYPE_ISPEAK_PANEL
{
    IS_SHOW,
    IS_DISBALE,
    NONE,
    LAB_LYNGS,
}
