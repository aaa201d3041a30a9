/// <summary>
/// Unlike in TYPE_CATEGORY_GAME_ON, GAME is 1 and VIDEO is 2 here, so convert between the two by
/// name.
/// </summary>
public enum TYPE_TAB_CATEGORY
{
    STORY,
    GAME,
    VIDEO,
    SUPERMARKET,
    NONE,
}
