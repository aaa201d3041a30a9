/*
 * Rounds only one chosen edge of a procedural image: both corners on that edge get the radius, and
 * the other two get zero.
 */
using UnityEngine;

[UnityEngine.UI.ProceduralImage.ModifierID("Only One Edge")]
public class OnlyOneEdgeModifier : UnityEngine.UI.ProceduralImage.ProceduralImageModifier
{
    #region Inspector

    public enum ProceduralImageEdge
    {
        Top,
        Bottom,
        Left,
        Right,
    }

    [SerializeField] private float radius = 0;
    [SerializeField] private ProceduralImageEdge side = ProceduralImageEdge.Top;

    public float Radius
    {
        get
        {
            return this.radius;
        }
        set
        {
            this.radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    public ProceduralImageEdge Side { get { return side; } set { side = value; } }

    #endregion

    #region Modifier implementation

    /// <summary>
    /// The corner order follows from the cases: x is shared by Top and Left, y by Top and Right, z
    /// by Right and Bottom, and w by Bottom and Left. For example, Right with radius 8 gives (0, 8,
    /// 8, 0).
    /// </summary>
    public override Vector4 CalculateRadius(Rect imageRect)
    {
        switch (side)
        {
            case ProceduralImageEdge.Top: return new Vector4(radius, radius, 0, 0);
            case ProceduralImageEdge.Right: return new Vector4(0, radius, radius, 0);
            case ProceduralImageEdge.Bottom: return new Vector4(0, 0, radius, radius);
            case ProceduralImageEdge.Left: return new Vector4(radius, 0, 0, radius);
            default: return new Vector4(0, 0, 0, 0);
        }
    }
    #endregion
}
