/*
 * Registers both wheel transforms with the nearest WheelRotatingManager on this object or its
 * parents at startup.
 */
using UnityEngine;

public class AnimationBanhXe : MonoBehaviour
{
    public Transform banhXe1;
    public Transform banhXe2;

    void Start()
    {
        var wheel = GetComponentInParent<WheelRotatingManager>();
        wheel.AddWheel(banhXe1);
        wheel.AddWheel(banhXe2);
    }
}
