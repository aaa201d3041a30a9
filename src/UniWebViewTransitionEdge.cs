/// <summary>
/// None is 0, so an unset edge means no transition.
/// </summary>
public enum UniWebViewTransitionEdge
{
    /// <summary>No transition effect.</summary>
    None,
    /// <summary>The web view slides out from the top of the screen.</summary>
    Top,
    /// <summary>The web view slides out from the left of the screen.</summary>
    Left,
    /// <summary>The web view slides out from the bottom of the screen.</summary>
    Bottom,
    /// <summary>The web view slides out from the right of the screen.</summary>
    Right,
}
