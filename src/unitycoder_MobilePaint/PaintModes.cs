/*
 * Drawing behaviours the paint tool can use, and the two eraser modes, Default or BackgroundColor.
 */
namespace unitycoder_MobilePaint
{
    public enum DrawMode
    {
        Default,
        CustomBrush,
        FloodFill,
        Pattern,
        ShapeLines,
        Eraser
    }

    public enum EraserMode
    {
        Default,
        BackgroundColor
    }
}
