/// <summary>
/// NONE is 0 here, so an unassigned game state is NONE.
/// </summary>
public enum STATE_GAME
{
    NONE,
    QUIT,
    COMPLETED,
    PLAYING
}
