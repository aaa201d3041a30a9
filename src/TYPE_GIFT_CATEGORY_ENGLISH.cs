/// <summary>
/// DAILY is 0 and the default; NONE is 2.
/// </summary>
public enum TYPE_GIFT_CATEGORY_ENGLISH
{
    DAILY,
    LEARN,
    NONE,
}
