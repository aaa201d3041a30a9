using Spine.Unity.Examples;
using UnityEngine;

/// <summary>
/// Class MathThumbnailRequireVip Update Scroll Thumbnail in Popup Require Vip
/// </summary>
public class MathThumbnailRequireVip : MonoBehaviour
{
    [SerializeField]
    private MathPopupRequireVip mathPopupRequireVip;

    [SerializeField]
    private float speedMove;

    [SerializeField]
    private RectTransform rectContent;
    private void Start()
    {
        rectContent = GetComponent<RectTransform>();    
    }

    // Update is called once per frame
    void Update()
    {
        // Moves left by speedMove units every frame, so the speed depends on the frame rate.
        rectContent.anchoredPosition += new Vector2(-speedMove, 0);

        // Once this thumbnail has gone past x = -200, the popup moves the first child to the end
        // of the strip.
        if (rectContent.anchoredPosition.x < -200)
        {
            mathPopupRequireVip.MoveIndexWithLimit();
        }            
    }

    public void ResetData()
    {
        speedMove = 1;
    }
}
