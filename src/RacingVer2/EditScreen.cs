/*
 * Chooses the CanvasScaler match at Awake from the screen's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RacingVer2
{
    public class EditScreen : MonoBehaviour
    {
        [SerializeField] float screenRatio;

        private void Awake()
        {
            CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
            if (canvasScaler == null) return;
            // Matches width (0) when width/height is at most screenRatio, and height (1)
            // otherwise; for example, 1080x1920 gives 0.5625.
            if ((float)Screen.width/Screen.height <= screenRatio)
            {
                canvasScaler.matchWidthOrHeight = 0;
            }
            else
            {
                canvasScaler.matchWidthOrHeight = 1;
            }
        }



    }
}
