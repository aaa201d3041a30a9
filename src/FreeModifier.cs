/*
 * Gives a procedural image four independent corner radii set in the inspector, and returns them
 * unchanged whatever the rect size.
 */
using UnityEngine;

[UnityEngine.UI.ProceduralImage.ModifierID("Free")]
public class FreeModifier : UnityEngine.UI.ProceduralImage.ProceduralImageModifier
{
    #region Inspector

    [SerializeField] private Vector4 radius = Vector4.zero;

    public Vector4 Radius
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

    #endregion
    public override Vector4 CalculateRadius(Rect imageRect)
    {
        return this.radius;
    }

    /// <summary>
    /// Runs on inspector edits and clamps each negative component to 0; values assigned through
    /// Radius skip this clamp.
    /// </summary>
    protected void OnValidate()
    {
        this.radius.x = Mathf.Max(0, this.radius.x);
        this.radius.y = Mathf.Max(0, this.radius.y);
        this.radius.z = Mathf.Max(0, this.radius.z);
        this.radius.w = Mathf.Max(0, this.radius.w);
    }
}
