/*
 * Offers one public method that turns on rendering of the ball image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandAnimController: MonoBehaviour
{
    [SerializeField] Image ballImage;

    public void ShowBallImage()
    {
        ballImage.enabled = true;
    }
}
