/*
 * Wraps a HorizontalScrollSnap carousel that advances one page every timeSwipe seconds through
 * Invoke. It keeps the next and previous buttons and the pagination dots matched to the current
 * page. A horizontal drag stops auto-advance for good. On reaching the last page it waits four
 * seconds and, if auto-advance is still on, returns to page 0. Only Start and SwipeTime schedule
 * the next automatic step. A quick second tap reports the page through the registered callback and
 * pauses auto-advance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MHBLFlashSaleSlideController : MonoBehaviour,IEndDragHandler
{
    private enum DraggedDirection {
        Up,
        Down,
        Right,
        Left
    }
    private Action<int> onClickStepCallback;

    /// <summary>
    /// Copied into FlashSale.mhblSwipe when the user swipes or double-taps.
    /// </summary>
    public FlashSale.MHBLFlashSale_SWIPE typeMHBLSwipe = FlashSale.MHBLFlashSale_SWIPE.None;

    /// <summary>
    /// Seconds between automatic advances; used by Start and SwipeTime.
    /// </summary>
    public float timeSwipe;

    [Header("Horizontal")]
    [SerializeField]
    private HorizontalScrollSnap horizontalScroll;

    [SerializeField]
    private GameObject btnNext;

    [SerializeField]
    private GameObject btnPreview;

    [Header("Pagination")]
    [SerializeField]
    private List<Image> pointPaginations;

    [SerializeField]
    private Sprite pagSelect;

    [SerializeField]
    private Sprite pagUnSelect;

    // Start is called before the first frame update
    private void Start()
    {
        Init();
        Invoke("OnNextPageAutomatic",timeSwipe);
    }

    private void TrackingSlide()
    {
        FlashSale.mhblSwipe = typeMHBLSwipe;
    }

    /// <summary>
    /// Set by a user swipe and never cleared, so SwipeTime stops rescheduling from then on.
    /// </summary>
    private bool isBlockNextPage = false;

    /// <summary>
    /// Cleared by a user swipe or a double tap. OnNextPageAutomatic and the delayed return to page
    /// 0 both check it.
    /// </summary>
    private bool isAutoNextPage = true;

    public void CheckSwipeByUser()
    {
        isBlockNextPage = true;
        isAutoNextPage = false;
        CancelInvoke("OnNextPageAutomatic");
        TrackingSlide();
    }

    /// <summary>
    /// Cancels any pending advance, then schedules a new one unless the user has swiped or the last
    /// page is showing. For example, with timeSwipe 5 and three pages, on page 1 it moves to page 2
    /// after 5 s.
    /// </summary>
    public void SwipeTime()
    {
        CancelInvoke("OnNextPageAutomatic");
        if (isBlockNextPage)
        {
            return;
        }
        if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
        {
            return;
        }
        Invoke("OnNextPageAutomatic", timeSwipe);
    }

    private float getSeconds(DateTime _start, DateTime _end)
    {
        TimeSpan time = _end - _start;
        return (float)time.TotalSeconds;
    }

    private void Init()
    {
        btnPreview?.SetActive(false);
        btnNext?.SetActive(true);
        InitPagination();
    }

    public void RegisterCallBack(Action<int> _callback)
    {
        onClickStepCallback = _callback;
    }

    /// <summary>
    /// Time.time of the last tap that did not count as a double tap.
    /// </summary>
    private float lastClick = 0;

    /// <summary>
    /// Window in seconds within which a second tap counts as a double tap.
    /// </summary>
    private float interval = 0.4f;

    /// <summary>
    /// The double-tap branch does not update lastClick, so any further tap within 0.4 s of the
    /// recorded tap also fires the callback.
    /// </summary>
    public void OnClickStepScroll()
    {
        if (lastClick + interval > Time.time)
        {
            onClickStepCallback?.Invoke(horizontalScroll.CurrentPage);
            OnPauseNextPageAutomatic();
            TrackingSlide();
            return;
        }
        else
        {
            lastClick = Time.time;
        }
    }

    public void OnNextPageAutomatic()
    {
        if(!isAutoNextPage)
        {
            return;
        }
        horizontalScroll.CurrentPage += 1;
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage);
        InitButton();
        InitPagination();
        // On the last page, no further advance is scheduled. The four-second wait before wrapping
        // to page 0 gives the last slide time on screen.
        if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
        {
            CancelInvoke("OnNextPageAutomatic");
            TaskUtil.Delay(this, () =>
            {
                if (isAutoNextPage)
                {
                    horizontalScroll.CurrentPage = 0;
                    horizontalScroll.GoToScreen(0);
                    InitButton();
                    InitPagination();
                }
            }, 4f);
        }
    }

    public void OnPauseNextPageAutomatic()
    {
        isAutoNextPage = false;
    }

    public void OnNextPage()
    {
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage + 1);
        InitButton();
        InitPagination();
    }

    public void OnPreviewPage()
    {
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage - 1);
        InitButton();
        InitPagination();
    }

    /// <summary>
    /// Page 0 hides previous and last page hides next; middle pages show both. With a single page,
    /// the first branch applies, so next stays visible.
    /// </summary>
    public void InitButton()
    {
        if (horizontalScroll.CurrentPage == 0)
        {
            btnPreview?.SetActive(false);
            btnNext?.SetActive(true);
        }
        else if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
        {
            btnNext?.SetActive(false);
            btnPreview?.SetActive(true);
        }
        else
        {
            btnNext?.SetActive(true);
            btnPreview?.SetActive(true);
        }

    }

    /// <summary>
    /// Dots are matched to pages by index; dots beyond the page count stay unselected.
    /// SetNativeSize resizes each dot to its new sprite.
    /// </summary>
    public void InitPagination()
    {
        if (pointPaginations.Count == 0)
        {
            return;
        }
        for (int i = 0; i < pointPaginations.Count; i++)
        {
            if (i == horizontalScroll.CurrentPage)
            {
                pointPaginations[i].sprite = pagSelect;
            }
            else
            {
                pointPaginations[i].sprite = pagUnSelect;
            }
            pointPaginations[i].SetNativeSize();
        }
    }


    /// <summary>
    /// Direction from press point to release point, normalized. Only its dominant axis matters.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;
        GetDragDirection(dragVectorDirection);
    }

    private DraggedDirection GetDragDirection(Vector3 dragVector)
    {
        float positiveX = Mathf.Abs(dragVector.x);
        float positiveY = Mathf.Abs(dragVector.y);
        DraggedDirection draggedDir;
        // Ties, such as an exact diagonal, count as vertical, so they don't stop auto-advance.
        if (positiveX > positiveY)
        {
            draggedDir = (dragVector.x > 0) ? DraggedDirection.Right : DraggedDirection.Left;
        }
        else
        {
            draggedDir = (dragVector.y > 0) ? DraggedDirection.Up : DraggedDirection.Down;
        }

        if(draggedDir == DraggedDirection.Left || draggedDir == DraggedDirection.Right)
        {
            CheckSwipeByUser();
        }

        return draggedDir;
    }
}
