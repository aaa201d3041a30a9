/*
 * Lets the player drag an item across the UI. OnMouseDown saves the item's local position and
 * starts a wobble. Dragging moves the rect by the pointer delta and fades it. At drag end the item
 * stays only if the controller's shared boolStayTrigger is true; otherwise it returns to the saved
 * position. OnMouseUp restores the idle pulse.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemGameKeoThaNew : MonoBehaviour, IDragHandler, IEndDragHandler
{
    RectTransform rectransform;
    Canvas canvas;
    GameObject obj;


    Vector3 pos;
    private void Awake()
    {
        rectransform = GetComponent<RectTransform>();
        // The first Canvas found supplies the scaleFactor used to convert drag deltas.
        canvas = FindObjectOfType<Canvas>();
    }
    private void OnMouseDown()
    {
        obj = gameObject;
        pos = gameObject.transform.localPosition;

        // DOKill stops the controller's pulse before the wobble starts, so the two tweens don't
        // fight over the transform.
        this.transform.DOKill();
        this.transform.DOLocalRotate(new Vector3(0, 0, -10), 0);
        this.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.3f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);

    }
    private void OnMouseUp()
    {
        this.transform.DOKill();
        obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0);
        obj.transform.DOLocalRotate(new Vector3(0, 0, 0), 0f);
        this.obj.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);

    }
    public void OnDrag(PointerEventData eventData)
    {
        // Turning off raycast blocking lets the drop zone under the pointer receive OnDrop.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<Image>().DOFade(0.6f, 0);

        // Dividing by scaleFactor converts screen pixels to canvas units; at scale 2, a 10-pixel
        // move shifts the item 5 units.
        rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        if (GameKeoThaNewController.instante.boolStayTrigger)
        {
            Debug.Log("abccccccccccc");
        }
        else
        {
            // pos was saved in OnMouseDown, so the item snaps back to where it was pressed.
            transform.localPosition = pos;
        }
        GetComponent<Image>().DOFade(1f, 0);
    }
}
