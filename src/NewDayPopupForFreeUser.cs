/*
 * Runs a free-user popup whose carousel advances on timers, highlights its pagination dots and
 * hands off to a gate screen when tapped. Start schedules the first advance and sets the analytics
 * source in the shared math config, which both the view and click events report. A horizontal
 * swipe or a double tap stops auto-advance. After the last page, the carousel waits four seconds,
 * returns to page 0 and then advances every four seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class NewDayPopupForFreeUser : MonoBehaviour
{
    [SerializeField] private float timeSwipe;
    
    [Header("Horizontal")]
    [SerializeField] private HorizontalScrollSnap horizontalScroll;
    
    [Header("Pagination")]
    [SerializeField] private List<Image> pointPaginations;
    [SerializeField] private Sprite pagSelect;
    [SerializeField] private Sprite pagUnSelect;
    
    private enum DraggedDirection
    {
        Up,
        Down,
        Right,
        Left
    }
    
    /// <summary>
    /// Cleared by a horizontal swipe or a double tap. Nothing in this class sets it true again, and
    /// any pending advance returns early once it is false.
    /// </summary>
    private bool isAutoNextPage = true;
    
    private System.Action<int> onClickStepCallback;

    /// <summary>
    /// Set only by a user swipe; it stops SwipeTime from rescheduling.
    /// </summary>
    private bool isBlockNextPage;

    /// <summary>
    /// The time of the last lone tap; a second tap within interval seconds counts as a double tap.
    /// </summary>
    private float lastClick;
    private float interval = .4f;

    // Start is called before the first frame update
    private void Start()
    {
        Init();
        OnChooseTab();
        DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = MATH_JALNENIX.SOURCE_TO_MATH_MHBL.mathNewDayFree;
        UsingFirebaseAnalytic.instance.FreeUserMathPopupView(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
    }

    /// <summary>
    /// Stops both auto-advance paths: this cancels the pending Invoke, and the cleared flag makes
    /// the delayed restart after the last page return early.
    /// </summary>
    public void CheckSwipeByUser()
    {
        isBlockNextPage = true;
        isAutoNextPage = false;
        CancelInvoke(nameof(OnNextPageAutomatic));
    }
    
    /// <summary>
    /// Restarts the countdown to the next automatic page, unless the user has already swiped.
    /// </summary>
    public void SwipeTime()
    {
        CancelInvoke(nameof(OnNextPageAutomatic));
        if (isBlockNextPage)
            return;
        Invoke(nameof(OnNextPageAutomatic), timeSwipe);
    }

    private void Init()
    {
        InitPagination();
        Define.getNameScene();
    }

    public void RegisterCallBack(System.Action<int> _callback)
    {
        this.onClickStepCallback = _callback;
    }

    public void OnClickStepScroll()
    {
        // With taps at 1.0 and 1.3 seconds, 1.0 + 0.4 > 1.3, so the second tap fires the callback
        // with the current page and stops auto-advance. lastClick is not updated here, so a third
        // tap at 1.35 also fires.
        if (lastClick + interval > Time.time)
        {
            this.onClickStepCallback?.Invoke(horizontalScroll.CurrentPage); 
            OnPauseNextPageAutomatic();
        }
        else
        {
            lastClick = Time.time;
        }
    }

    public void OnNextPageAutomatic()
    {
        if(!isAutoNextPage)
            return;
        // The page index is set directly and the scroll snap is then told to move there; the dots
        // are refreshed from the new index.
        horizontalScroll.CurrentPage = horizontalScroll.CurrentPage + 1;
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage);
        InitPagination();
        // On the last page the timer loop is cancelled. Four seconds later, if auto-advance is
        // still on, the carousel jumps to page 0 and starts a repeating advance every four
        // seconds.
        if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
        {
            CancelInvoke(nameof(OnNextPageAutomatic));
            TaskUtil.Delay(this, () =>
            {
                if(!isAutoNextPage)
                    return;
                horizontalScroll.CurrentPage = 0;
                horizontalScroll.GoToScreen(0);
                InitPagination();
                InvokeRepeating(nameof(OnNextPageAutomatic), 4,4);
            }, 4);
        }
    }

    public void OnPauseNextPageAutomatic()
    {
        isAutoNextPage = false;
    }

    /// <summary>
    /// Gives the selected sprite to the dot whose index matches the current page, and SetNativeSize
    /// resizes each dot to its new sprite.
    /// </summary>
    public void InitPagination()
    {
        if (pointPaginations.Count == 0)
            return;
        for (int i = 0; i < pointPaginations.Count; i++)
        {
            if (i == horizontalScroll.CurrentPage)
                pointPaginations[i].sprite = pagSelect;
            else
                pointPaginations[i].sprite = pagUnSelect;
            pointPaginations[i].SetNativeSize();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only the direction matters, so the vector is normalised. The returned direction is
        // unused; the call matters because it stops auto-advance on horizontal drags.
        Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;
        GetDragDirection(dragVectorDirection);
    }

    private DraggedDirection GetDragDirection(Vector3 dragVector)
    {
        float positiveX = Mathf.Abs(dragVector.x);
        float positiveY = Mathf.Abs(dragVector.y);
        DraggedDirection draggedDir;
        // The larger axis wins and ties go to vertical, so a drag of (0.8, -0.6) counts as Right.
        if (positiveX > positiveY)
        {
            draggedDir = (dragVector.x > 0) ? DraggedDirection.Right : DraggedDirection.Left;
        }
        else
        {
             draggedDir = (dragVector.y > 0) ? DraggedDirection.Up : DraggedDirection.Down;
        }

        if (draggedDir == DraggedDirection.Left || draggedDir == DraggedDirection.Right)
        {
            CheckSwipeByUser();
        }
        
        return draggedDir;
    }

    private void OnChooseTab()
    {
        // The first automatic advance comes after timeSwipe seconds. Later ones come from
        // SwipeTime calls or the repeating loop started after the last page.
        Invoke(nameof(OnNextPageAutomatic), timeSwipe);
        Define.getNameScene();
    }

    public void OnClickSlide()
    {
        OnMoveMHBL();
    }

    private void OnMoveMHBL()
    {
        // A scene whose name starts with Math_ marks the gate as entered from the math channel.
        string nameScene = Define.getNameScene();
        if (nameScene.StartsWith("Math_"))
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
        }
        // Zero scale hides the popup while the delayed call runs on this component; the popup is
        // destroyed once the gate is shown.
        transform.localScale = Vector3.zero;
        UsingFirebaseAnalytic.instance.FreeUserMathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        WaitingCycle.WaitingForResponse(null);
        TaskUtil.Delay(this, () =>
        {
            MathManager.instance.ShowFreeUserGateToMHBL();
            WaitingCycle.HideCycle();
            Destroy(gameObject);
        },.5f);
    }

    public void OnClose()
    {
        Destroy(gameObject);
    }
}
