/// <summary>
/// STORY is 0 and the default; NONE is 3.
/// </summary>
public enum TYPE_CATEGORY_GAME_ON
{
    STORY,
    VIDEO,
    GAME,
    NONE,
}
