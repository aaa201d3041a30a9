/*
 * Scrolls a thumbnail strip leftward each frame and asks the popup manager to advance once it
 * passes x = -400.
 */
using UnityEngine;

public class StoryThumbnailRequireVip : MonoBehaviour
{
    [SerializeField] private StoryPopupRequireVipManager   storyPopupRequireVip;
    
    [SerializeField] private float         speedMove;
    [SerializeField] private RectTransform rectContent;

    private void Start()
    {
        // This replaces any RectTransform assigned in the inspector with the one on this object.
        rectContent = GetComponent<RectTransform>();
    }

    void Update()
    {
        // The move is per frame, not per second; at speed 1 and 60 fps the strip moves 60 units
        // each second.
        rectContent.anchoredPosition += new Vector2(-speedMove, 0);

        if (rectContent.anchoredPosition.x < -400)
        {
            // This fires on every frame while x stays below -400, until something moves the strip
            // back.
            storyPopupRequireVip.MoveIndexWithLimit();
        }
    }

    public void ResetData()
    {
        speedMove = 1;
    }
}
