/// <summary>
/// Three-state flag; NONE is 2, so the default is TRUE.
/// </summary>
public enum REMOTE_PART_1_L1_OVER_7
{
    TRUE,
    FALSE,
    NONE,
}
