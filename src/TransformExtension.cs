/*
 * Adds DestroyAllChildren to Transform, destroying children from last to first. Object.Destroy
 * takes effect at the end of the frame.
 */
using UnityEngine;
public static class TransformExtension
{
    public static void DestroyAllChildren(this Transform trans)
    {
        if (trans.childCount == 0)
        {
            return;
        }

        for (var i = trans.childCount - 1; i > -1; i--)
        {
            Object.Destroy(trans.GetChild(i).gameObject);
        }
    }
}
