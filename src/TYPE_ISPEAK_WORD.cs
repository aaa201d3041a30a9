/// <summary>
/// IS_GET_WORD_PRONUN is 0 and the default; NONE is 2.
/// </summary>
public enum TYPE_ISPEAK_WORD
{
    IS_GET_WORD_PRONUN,
    NOT_GET_WORD_PRONUN,
    NONE,
}
