/// <summary>
/// NORMAL is 0, so an unassigned slot is NORMAL.
/// </summary>
public enum TYPE_SLOT
{
    NORMAL,
    MUD,
}
