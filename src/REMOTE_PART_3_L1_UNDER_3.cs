/// <summary>
/// NONE is 2, not 0, so it is never the default.
/// </summary>
public enum REMOTE_PART_3_L1_UNDER_3
{
    TRUE,
    FALSE,
    NONE
}
