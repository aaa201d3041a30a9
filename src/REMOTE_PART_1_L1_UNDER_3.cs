/// <summary>
/// TRUE is 0 and the default; NONE is 2, the highest value.
/// </summary>
public enum REMOTE_PART_1_L1_UNDER_3
{
    TRUE,
    FALSE,
    NONE,
}
