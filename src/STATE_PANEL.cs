/// <summary>
/// LESSON is 0 and the default; NONE is 5.
/// </summary>
public enum STATE_PANEL
{
    LESSON,
    PART,
    LEVEL,
    REPORT,
    MHBL,
    NONE,
}
