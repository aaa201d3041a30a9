/*
 * Fits the attached RectTransform's anchors to Screen.safeArea once, in Awake, by dividing the
 * safe rectangle's pixel corners by the screen size. It then sets DEFINE.isScreenRabbit to whether
 * these anchors differ from the anchors set in the inspector.
 */
using UnityEngine;

namespace MHBLNormalNew
{
    public class MHBLSafeArea : MonoBehaviour
    {
        RectTransform rectTransform;
 
        Rect safeArea;
        Vector2 minAnchor;
        Vector2 maxAnchor;
 
        Vector2 minAnchorStart;
        Vector2 maxAnchorStart;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
 
            safeArea = Screen.safeArea;
 
            minAnchorStart = rectTransform.anchorMin;
            maxAnchorStart = rectTransform.anchorMax;
     
            // Example: a 1080×2400 screen with a safe area from y 0 to 2300 gives anchorMin (0,0)
            // and anchorMax (1,0.958).
            minAnchor = safeArea.position;
            maxAnchor = minAnchor+safeArea.size;
     
            minAnchor.x /=Screen.width;
            minAnchor.y /=Screen.height;
            maxAnchor.x /=Screen.width;
            maxAnchor.y /=Screen.height;
 
            rectTransform.anchorMin = minAnchor;
            rectTransform.anchorMax = maxAnchor;
            
            // The comparison is against the starting anchors, so a RectTransform that does not
            // stretch from 0 to 1 reports true even on a screen without insets.
            if (minAnchorStart == minAnchor && maxAnchorStart == maxAnchor)
            {
                IxtaNix.DEFINE.isScreenRabbit = false;
            }
            else
            {
                IxtaNix.DEFINE.isScreenRabbit = true;
            }
        }
    }

}
