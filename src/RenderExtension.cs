/*
 * Tests how much of a RectTransform a camera shows on screen. It projects the rect's four world
 * corners to screen space and counts those inside the screen rectangle. All four means fully
 * visible; at least one means visible.
 */
using UnityEngine;
using System;

public static class RenderExtension
{
    static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenPoint;
        for (int i = 0; i < objectCorners.Length; i++)
        {
            tempScreenPoint = camera.WorldToScreenPoint(objectCorners[i]);
            if (screenBounds.Contains(tempScreenPoint))
            {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }

    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) == 4;
    }

    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        // A rect larger than the screen whose four corners all lie off-screen counts zero here,
        // even while it covers the view.
        return CountCornersVisibleFrom(rectTransform, camera) > 0;
    }
}
