/*
 * Enumerations for skeleton animation: slot blending, how timelines mix in or out, path constraint
 * position, rotation and spacing modes, texture wrapping, and which parent transform parts a bone
 * inherits.
 */
namespace Spine
{
    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen
    }

    public enum MixBlend
    {
        Setup,
        First,
        Replace,
        Add
    }

    public enum MixDirection
    {
        In,
        Out
    }

    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }

    /// <summary>
    /// As flags, OnlyTranslation 7 is 1|2|4 and NoScaleOrReflection 6 is 2|4, so bit 4 appears only
    /// inside these combinations.
    /// </summary>
    [System.Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }
}
