/*
 * Gives all four corners of a procedural image the same inspector-set radius, regardless of the
 * rect size.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Uniform")]
public class UniformModifier : ProceduralImageModifier
{
    #region Inspector

    [SerializeField] private float radius = 0;

    public float Radius
    {
        get
        {
            return this.radius;
        }
        set
        {
            // Marking the vertices dirty makes the graphic rebuild its mesh with the new corners.
            this.radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    #endregion

    #region Modifier implementation

    public override Vector4 CalculateRadius(Rect imageRect)
    {
        var r = radius;
        return new Vector4(r, r, r, r);
    }
    #endregion
}
