/// <summary>
/// The target HomeManager.OnClickInfoParent hands to the parent gate, stored as idInfoParent:
/// 1 opens the offer, 2 opens the learning results.
/// </summary>
public static class POPUP_LESSON
{
    public const int INFO_MHBL = 1;
    public const int REPORT = 2;
}
