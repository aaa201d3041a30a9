/*
 * Makes a pill or circle: every corner radius is half the shorter side, so a 200x80 rect gives 40
 * on all four corners.
 */
using UnityEngine;

[UnityEngine.UI.ProceduralImage.ModifierID("Round")]
public class RoundModifier : UnityEngine.UI.ProceduralImage.ProceduralImageModifier
{
    public override Vector4 CalculateRadius(Rect imageRect)
    {
        var radius = Mathf.Min(imageRect.width, imageRect.height) * 0.5f;
        return new Vector4(radius, radius, radius, radius);
    }
}
