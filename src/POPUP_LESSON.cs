/// <summary>
/// What the parent gate opens after HomeManager.OnClickInfoParent (PanelBoMe.indexChild): 1 the
/// offer, 13 the latest lesson report.
/// </summary>
public static class POPUP_LESSON
{
    public const int INFO_MHBL = 1;
    public const int REPORT = 13;
}
