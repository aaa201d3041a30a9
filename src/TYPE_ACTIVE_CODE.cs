/// <summary>
/// ENGLISH is 0; there is no NONE member among the three.
/// </summary>
public enum TYPE_ACTIVE_CODE
{
    ENGLISH,
    MATH,
    STORY,
}
