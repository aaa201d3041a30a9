/*
 * Drives a HorizontalScrollSnap carousel that moves forward on a timer and wraps back to page 0
 * four seconds after reaching the last page. A horizontal user drag or a double tap stops the
 * auto-advance for good. Every page change refreshes the next and previous buttons and the
 * pagination dots. Slide tracking goes through MHBLClass and is skipped while a flash sale is
 * running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace MHBLNormalNew
{
    public class MHBLSlideController : MonoBehaviour, IEndDragHandler
    {
        [Header("Horizontal")] [SerializeField]
        private HorizontalScrollSnap horizontalScroll;

        [SerializeField] private GameObject btnNext;
        [SerializeField] private GameObject btnPreview;
        public float timeSwipe;
        /// <summary>
        /// Copied into MHBLClass.mhbl2Swipe before each slide tracking call.
        /// </summary>
        public MHBLClass.MHBL2_SWIPE typeMHBLSwipe = MHBLClass.MHBL2_SWIPE.None;

        [Header("Pagination")] [SerializeField]
        private List<Image> pointPaginations;

        [SerializeField] private Sprite pagSelect;
        [SerializeField] private Sprite pagUnSelect;

        private Action<int> onClickStepCallback;

        /// <summary>
        /// Cleared by a user drag or a double tap, and nothing here sets it back. Once false, both
        /// OnNextPageAutomatic and the pending wrap to page 0 do nothing.
        /// </summary>
        private bool isAutoNextPage = true;
        /// <summary>
        /// Set only by a horizontal drag. It stops SwipeTime from scheduling any more steps.
        /// </summary>
        private bool isBlockNextPage;
        private float lastClick;
        /// <summary>
        /// Largest gap in seconds between two taps for OnClickStepScroll to treat them as a double
        /// tap.
        /// </summary>
        private float interval = 0.4f;

        void Start()
        {
            Init();
            // OnNextPageAutomatic never reschedules itself, so every step after this first one
            // depends on SwipeTime being called.
            Invoke(nameof(OnNextPageAutomatic), timeSwipe);
        }

        private void TrackingSlide()
        {
            if (FlashSale.isFlashSale())
            {
                return;
            }
            MHBLClass.mhbl2Swipe = typeMHBLSwipe;
            MHBLClass.Tracking_Normal_MHBL2_Slide_Swipe();
        }

        public void CheckSwipeByUser()
        {
            isBlockNextPage = true;
            isAutoNextPage = false;
            CancelInvoke(nameof(OnNextPageAutomatic));
            TrackingSlide();
        }

        public void SwipeTime()
        {
            // Cancelling first keeps at most one step pending. On the last page nothing is
            // scheduled, because the wrap to page 0 is handled inside OnNextPageAutomatic.
            CancelInvoke(nameof(OnNextPageAutomatic));

            if (isBlockNextPage)
            {
                return;
            }

            if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
            {
                return;
            }

            Invoke(nameof(OnNextPageAutomatic), timeSwipe);
        }

        private float getSeconds(DateTime _start, DateTime _end)
        {
            return (float)(_end - _start).TotalSeconds;
        }

        void Init()
        {
            btnPreview?.SetActive(false);
            btnNext?.SetActive(true);

            InitPagination();
        }

        public void RegisterCallBack(Action<int> _callback)
        {
            onClickStepCallback = _callback;
        }

        public void OnClickStepScroll()
        {
            // The first tap records its time, and a second tap within 0.4 s fires. Example: taps
            // at 1.0 s and 1.3 s give 1.4 > 1.3. lastClick is not updated when it fires, so a
            // third tap before 1.4 s fires again.
            if (lastClick + interval > Time.time)
            {
                onClickStepCallback?.Invoke(horizontalScroll.CurrentPage);
                OnPauseNextPageAutomatic();
                TrackingSlide();
            }
            else
            {
                lastClick = Time.time;
            }
        }

        public void OnNextPageAutomatic()
        {
            if (!isAutoNextPage)
            {
                return;
            }

            // CurrentPage is advanced by one and that new value is passed to ChangePage.
            horizontalScroll.CurrentPage += 1;
            horizontalScroll.ChangePage(horizontalScroll.CurrentPage);
            InitButton();
            InitPagination();

            // On reaching the last page, pending steps are cancelled. Four seconds later the
            // carousel jumps to page 0, unless auto-advance was stopped in the meantime.
            if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
            {
                CancelInvoke(nameof(OnNextPageAutomatic));
                TaskUtil.Delay(this, () =>
                {
                    if (isAutoNextPage)
                    {
                        horizontalScroll.CurrentPage = 0;
                        horizontalScroll.GoToScreen(0);        
                        InitButton();
                        InitPagination();
                    }
                },4f);
            }
        }

        public void OnPauseNextPageAutomatic()
        {
            isAutoNextPage = false;
        }

        public void OnNextPage()
        {
            // The manual arrows do not change the auto-advance state.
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

        public void InitButton()
        {
            // With a single page, page 0 matches this first branch, so the next button stays
            // visible.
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

        public void InitPagination()
        {
            // Dot i lights up for page i. SetNativeSize resizes each dot to its sprite, so
            // selected and unselected dots may differ in size.
            if (pointPaginations.Count == 0)
            {
                return;
            }

            for (var i = 0; i < pointPaginations.Count; i++)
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

        public void OnEndDrag(PointerEventData eventData)
        {
            Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;
            GetDragDirection(dragVectorDirection);
        }

        DraggedDirection GetDragDirection(Vector3 dragVector)
        {
            var positiveX = Mathf.Abs(dragVector.x);
            var positiveY = Mathf.Abs(dragVector.y);
            DraggedDirection draggedDir;
            // A tie counts as vertical. A 45° drag such as (3,3), or a zero-length drag, does not
            // stop auto-advance.
            if (positiveX > positiveY)
            {
                draggedDir = dragVector.x > 0 ? DraggedDirection.Right : DraggedDirection.Left;
            }
            else
            {
                draggedDir = dragVector.y > 0 ? DraggedDirection.Up : DraggedDirection.Down;
            }

            if (draggedDir == DraggedDirection.Left || draggedDir == DraggedDirection.Right)
            {
                CheckSwipeByUser();
            }

            return draggedDir;
        }

        private enum DraggedDirection
        {
            Up,
            Down,
            Right,
            Left
        }
    }
}
