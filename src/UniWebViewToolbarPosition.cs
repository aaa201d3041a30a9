/// <summary>
/// Top is 0 and the default.
/// </summary>
public enum UniWebViewToolbarPosition
{
    /// <summary> The toolbar is placed on the top of the screen. </summary>
    Top,
    /// <summary> The toolbar is placed on the bottom of the screen. </summary>
    Bottom,
}
