/*
 * Shared option enums and contracts for UI extensions: search strategy, gradient direction and
 * scope, navigation and line resolution modes, a box-selectable item, and page-based scroll
 * snapping.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq
    }

    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }

    public enum GradientMode
    {
        Global,
        Local
    }

    public enum NavigationMode
    {
        Auto,
        Manual
    }

    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine
    }

    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }
        UnityEngine.Transform transform { get; }
    }

    /// <summary>
    /// Internal, so it is visible only inside its assembly; pages are addressed by integer index.
    /// </summary>
    internal interface IScrollSnap
    {
        void ChangePage(int page);
        void SetLerp(bool value);
        int CurrentPage();
        void StartScreenChange();
    }
}
