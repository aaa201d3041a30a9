/*
 * Controls one sticker in the collection panel that can be dragged and tapped.
 * Tet2024StickerListMenu calls PlayBeginAnim to show and pulse only stickers the event manager
 * reports as active, and calls SetPosition then SetInitPosition to place them. A pointer press
 * completes any running tween, plays the parent menu's sound and firework, and starts one of three
 * random animations. A drag moves the sticker by the pointer delta converted to canvas units.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Tet2024StickerCtrl : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// The default -1 makes the list menu skip this item when loading positions and looking up
    /// sprites.
    /// </summary>
    [SerializeField] int stickerId = -1;
    [SerializeField] RectTransform parentRectTransform;
    RectTransform rectransform;
    private Canvas canvas;
    Tet2024StickerListMenu stickersMenu;
    /// <summary>
    /// Vector2.zero means no saved position, and SetInitPosition then picks a random spot.
    /// </summary>
    Vector2 postionSticker = Vector2.zero;
    void Awake()
    {
        stickersMenu = GetComponentInParent<Tet2024StickerListMenu>();
        rectransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
    }

    #region Public
    public int GetStickerID()
    {
        return stickerId;
    }
    #endregion

    #region Private
    void OnDisable()
    {
        // Stops the endless pulse from PlayBeginAnim while the object is inactive.
        transform.DOKill();
    }
    #endregion
    #region Public
    public void PlayBeginAnim()
    {
        if (Tet2024EventManager.IsActiveSticker(stickerId))
        {
            gameObject.SetActive(true);
            transform.DOKill();
            rectransform.localScale = new Vector3(1, 1, 1);
            transform.DOScale(1.1f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public void SetPosition(Vector2 vector)
    {
        postionSticker = vector;
    }
    public void SetInitPosition()
    {
        // Fetched again, so this method does not rely on Awake having set the field.
        rectransform = GetComponent<RectTransform>();
        if (postionSticker == Vector2.zero)
        {
            Vector2 sizeGroupItem = rectransform.rect.size;
            Vector2 sizePanel = parentRectTransform.rect.size;
            // The range keeps the whole sticker inside the parent around its centre; for a panel
            // 800 wide and a sticker 100 wide, x falls in [-350, 350].
            float left_X = -sizePanel.x / 2 + sizeGroupItem.x / 2;
            float right_X = sizePanel.x / 2 - sizeGroupItem.x / 2;
            float bot_Y = -sizePanel.y / 2 + sizeGroupItem.y / 2;
            float top_Y = sizePanel.y / 2 - sizeGroupItem.y / 2;
            float x_convert = Random.Range(left_X, right_X);
            float y_convert = Random.Range(bot_Y, top_Y);
            rectransform.anchoredPosition = new Vector2(x_convert, y_convert);
        }
        else
        {
            rectransform.anchoredPosition = postionSticker;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Dividing by scaleFactor turns screen-pixel movement into canvas units, so the sticker
        // stays under the pointer at any canvas scale.
        rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        var currentPos = rectransform.anchoredPosition;
        rectransform.anchoredPosition = new Vector2(currentPos.x, currentPos.y);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Passing true completes running tweens instead of leaving them part-way, so a new shake
        // or punch does not stack on an unfinished offset.
        transform.DOKill(true);
        stickersMenu.PlayTing();
        PlayAnimOnClick();
        var worldPos = Camera.main.ScreenToWorldPoint(eventData.position);
        stickersMenu.PlayFireworkEffect(worldPos);
    }
    #endregion
    #region Private
    void PlayAnimOnClick()
    {
        // The integer overload excludes the maximum, so only 0, 1 and 2 occur.
        int indexPlay = Random.Range(0, 3);
        switch (indexPlay)
        {
            case 0:
                transform.DOShakePosition(2, new Vector3(20, 20, 1), 17, 44);
                break;
            case 1:
                transform.DOPunchPosition(new Vector3(0, 100, 1), 2, 5).SetEase(Ease.OutBounce);
                break;
            case 2:
                transform.DOPunchScale(new Vector3(0.2f, 0.2f, 1), 1, 1).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                break;
            default:
                break;
        }
    }
    #endregion
}
