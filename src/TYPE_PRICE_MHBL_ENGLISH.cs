/// <summary>
/// PRICE_3 has the value 1, not 3; PRICE_1 is 0 and NONE is 2.
/// </summary>
public enum TYPE_PRICE_MHBL_ENGLISH
{
    PRICE_1,
    PRICE_3,
    NONE
}
