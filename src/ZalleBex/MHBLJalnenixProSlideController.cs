/*
 * Pages a HorizontalScrollSnap automatically and through buttons, refreshing the previous/next
 * buttons and the pagination dots from CurrentPage after each move. Start schedules the first
 * advance after timeSwipe. From the last page it waits 4 s, returns to page 0 and then advances
 * every 4 s. As an IEndDragHandler it receives drag ends; a horizontal swipe stops automatic
 * paging for good, and so does a double click through OnClickStepScroll, which also reports the
 * page to a registered callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Profiling;
using UnityEngine.UI;
using Firebase.RemoteConfig;

namespace ZalleBex
{
    public class MHBLJalnenixProSlideController : MonoBehaviour, IEndDragHandler
    {
        public MHBLClass.MHBL2_SWIPE typeMHBLSwipe = MHBLClass.MHBL2_SWIPE.None;
        public float timeSwipe;
        [Header("Horizontal")]
        [SerializeField]
        private HorizontalScrollSnap horizontalScroll;
        [SerializeField]
        private GameObject btnNext;
        [SerializeField]
        private GameObject btnPreview;
        /// <summary>
        /// Read by OnNextPageAutomatic and its delayed reset; nothing in this class sets it back to
        /// true.
        /// </summary>
        private bool isAutoNextPage = true;
        [Header("Pagination")]
        [SerializeField]
        private List<Image> pointPaginations;
        [SerializeField]
        private Sprite pagSelect;
        [SerializeField]
        private Sprite pagUnSelect;
        /// <summary>
        /// Only stops SwipeTime from rescheduling; OnNextPageAutomatic itself checks
        /// isAutoNextPage.
        /// </summary>
        private bool isBlockNextPage;
        private float lastClick = 0;
        /// <summary>
        /// Window in seconds within which two clicks count as a double click.
        /// </summary>
        private float interval = 0.4f;
        private Action<int> onClickStepCallback;
        void Start()
        {
            Init();
            // Init runs first, so the dots and buttons match page 0 before the first advance is
            // due.
            Invoke(nameof(OnNextPageAutomatic), timeSwipe);
        }

        private void TrackingSlide()
        {
        }

        /// <summary>
        /// Cancels a pending one-shot advance, and also any repeating one started after the wrap to
        /// page 0.
        /// </summary>
        public void CheckSwipeByUser()
        {
            isBlockNextPage = true;
            isAutoNextPage = false;
            CancelInvoke(nameof(OnNextPageAutomatic));
            TrackingSlide();
        }
        
        /// <summary>
        /// Cancelling first keeps at most one one-shot advance pending.
        /// </summary>
        public void SwipeTime()
        {
            CancelInvoke(nameof(OnNextPageAutomatic));
            if (isBlockNextPage)
                return;
            Invoke(nameof(OnNextPageAutomatic), timeSwipe);
        }

        float getSeconds(DateTime _start, DateTime _end) 
        {
            TimeSpan diff = (_end - _start);
            return (float)diff.TotalSeconds;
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

        /// <summary>
        /// A second click within 0.4 s of the recorded one fires the callback. For example, clicks
        /// at 5.0 and 5.2 fire; clicks at 5.0 and 5.5 do not, and 5.5 becomes the new reference.
        /// </summary>
        public void OnClickStepScroll()
        {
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

        /// <summary>
        /// The last-page test uses ChildObjects.Length - 1, so with four pages the 4 s wait to page
        /// 0 starts when page 3 is reached.
        /// </summary>
        public void OnNextPageAutomatic()
        {
            if (!isAutoNextPage) return;
            horizontalScroll.CurrentPage += 1;
            horizontalScroll.ChangePage(horizontalScroll.CurrentPage);
            InitButton();
            InitPagination();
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
                        InvokeRepeating(nameof(OnNextPageAutomatic), 4, 4);
                    }
                }, 4);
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
        /// Page 0 is tested first, so a one-page scroll keeps next shown and previous hidden.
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
        /// Dot i is selected when i equals CurrentPage; SetNativeSize applies each sprite's own
        /// size.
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

        public void OnEndDrag(PointerEventData eventData)
        {
            var dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;
            GetDragDirection(dragVectorDirection);
        }

        /// <summary>
        /// Horizontal wins only when |x| is strictly greater than |y|. For example, (0.7, 0.71)
        /// reads as Up and leaves auto paging running.
        /// </summary>
        DraggedDirection GetDragDirection(Vector3 dragVector)
        {
            var positiveX = Mathf.Abs(dragVector.x);
            var positiveY = Mathf.Abs(dragVector.y);
            DraggedDirection draggedDir;
            if (positiveX > positiveY)
                draggedDir = (dragVector.x > 0) ? DraggedDirection.Right : DraggedDirection.Left;
            else
                draggedDir = (dragVector.y > 0) ? DraggedDirection.Up : DraggedDirection.Down;

            if (draggedDir == DraggedDirection.Left || draggedDir == DraggedDirection.Right)
                CheckSwipeByUser();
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
