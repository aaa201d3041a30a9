/*
 * Lets a UI answer item be dragged onto the shared drop target. Pointer down clears
 * PlaceDropGameKeoTha._onDrop, stops every answer from blocking raycasts so the target under the
 * pointer receives the drop, and pulses PlaceVungChon. End of drag restores raycasts, stops the
 * pulse, and slides the item back to startPos unless the drop was accepted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class ItemDragDropGameKeoTha : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Vector3 startPos;
    [HideInInspector] public int idInRound;
    private RectTransform rectransform;
    private Canvas canvas;
    private CanvasGroup canvasGroup;
    private void Awake()
    {
        rectransform = GetComponent<RectTransform>();
        canvas = FindObjectOfType<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();
    }
    public void OnDrag(PointerEventData eventData)
    {

        // While a guide coroutine is recorded, dragging stops it and destroys the guide objects.
        if (GameKeoThaController.instance.cortinHuongDan != null) 
        { 
            StopCoroutine(GameKeoThaController.instance.cortinHuongDan); 
            Destroy(GameKeoThaController.instance.Guides);
        }

        if (GameKeoThaController.instance.CheckKeoItem) 
        { 
            canvasGroup.alpha = 0.6f;
            // The delta is in screen pixels, so it is divided by the canvas scale: with a scale of
            // 2, a 10-pixel move shifts the item 5 units.
            rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor; 
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 1f;
        foreach (Transform transform in GameKeoThaController.instance.transformAns)
        {
            transform.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        // Unity sends OnDrop before OnEndDrag, so a correct drop has already set _onDrop by this
        // point.
        if (PlaceDropGameKeoTha.instance._onDrop == false) transform.DOLocalMove(startPos, 0.2f);


        DOTween.Kill(GameKeoThaController.instance.PlaceVungChon.transform);
        GameKeoThaController.instance.PlaceVungChon.localScale = new Vector3(1f, 1f, 1f);
    }
    public void OnPointerDown(PointerEventData eventData)
    {

        PlaceDropGameKeoTha.instance._onDrop = false;
        foreach (Transform transform in GameKeoThaController.instance.transformAns)
        {
            transform.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        // The pulse loops until it is killed on pointer up, end of drag or drop.
        GameKeoThaController.instance.PlaceVungChon.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        foreach (Transform transform in GameKeoThaController.instance.transformAns)
        {
            transform.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        DOTween.Kill(GameKeoThaController.instance.PlaceVungChon.transform);
    }
}
