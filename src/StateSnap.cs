/// <summary>
/// VERTICAL is 0 and the default; NONE is 2.
/// </summary>
public enum StateSnap
{
    VERTICAL,
    HORIZONTAL,
    NONE
}
