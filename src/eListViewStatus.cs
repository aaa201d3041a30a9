/// <summary>
/// SHOW is 0, so an unassigned status is SHOW.
/// </summary>
public enum eListViewStatus
{
    SHOW,
    HIDE,
    MOVING,
}
