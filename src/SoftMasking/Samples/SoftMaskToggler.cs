/*
 * Switches a mask object between SoftMask and the standard Mask. It shows its Image together with
 * the standard mask unless doNotTouchImage is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class SoftMaskToggler: MonoBehaviour
    {
        public GameObject mask;
        public bool doNotTouchImage;

        public void Toggle(bool enabled)
        {
            if (mask)
            {
                // The object must carry both mask components, and also an Image unless
                // doNotTouchImage is set.
                mask.GetComponent<SoftMask>().enabled = enabled;
                mask.GetComponent<Mask>().enabled = !enabled;
                if (!doNotTouchImage)
                {
                    mask.GetComponent<Image>().enabled = !enabled;
                }
            }
        }
    }
}
