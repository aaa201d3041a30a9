/// <summary>
/// ONE_TIMES is 0 and the default; REPEAT is 1.
/// </summary>
public enum TYPE_REPEAT
{
    ONE_TIMES,
    REPEAT
}
