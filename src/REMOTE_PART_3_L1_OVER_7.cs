/// <summary>
/// Three-state flag whose default is TRUE, since NONE is numbered 2.
/// </summary>
public enum REMOTE_PART_3_L1_OVER_7
{
    TRUE,
    FALSE,
    NONE,
}
