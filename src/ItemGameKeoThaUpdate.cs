/*
 * A drag handler that moves the object with the pointer at reduced opacity and always returns it
 * to startPos on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemGameKeoThaUpdate : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public Vector3 startPos;
    RectTransform rectransform;
    Canvas canvas;
    CanvasGroup canvasGroup;
    private void Awake()
    {
        rectransform = GetComponent<RectTransform>();
        canvas = FindObjectOfType<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();
    }
    public void OnDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 0.6f;
        // The delta is divided by the canvas scaleFactor so the object tracks the pointer at any
        // canvas scale.
        rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 1f;
        // startPos is set from outside this class and defaults to zero.
        transform.localPosition = startPos;
    }

}
