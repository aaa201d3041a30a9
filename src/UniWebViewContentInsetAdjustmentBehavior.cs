/// <summary>
/// Automatic is 0 and the default value.
/// </summary>
public enum UniWebViewContentInsetAdjustmentBehavior
{
    /// <summary> Automatically take into account the safe areas.</summary>
    Automatic,
    /// <summary> The web view content is automatically adapted if it's scrollable only. </summary>
    ScrollableAxes,
    /// <summary>Never adjust the safe area insets.</summary>
    Never,
    /// <summary>Always adjust the safe area insets.</summary>
    Always,
}
