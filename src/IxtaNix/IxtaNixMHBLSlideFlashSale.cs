/*
 * Controls a horizontally snapping carousel with previous/next buttons and pagination dots. Start
 * schedules one automatic advance after timeSwipe seconds, and SwipeTime schedules each further
 * one unless advancing is blocked or the last page is reached. On the last page, the carousel
 * waits four seconds and jumps back to page 0. A horizontal drag by the user stops automatic
 * advancing for good. A quick double click reports the current page to the registered callback and
 * also pauses it. Every page change refreshes the buttons and dots.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using System;

namespace IxtaNix
{
    public class IxtaNixMHBLSlideFlashSale : MonoBehaviour, IEndDragHandler
    {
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
        public MHBLClass.MHBL2_SWIPE typeMHBLSwipe = MHBLClass.MHBL2_SWIPE.None;

        private Action<int> onClickStepCallback;

        void Start()
        {
            Init();
            Invoke("OnNextPageAutomatic", timeSwipe);
        }

        void TrackingSlide()
        {
        }
        /// <summary>
        /// Cleared by a user swipe or a double click. Once it is false, both the scheduled advance
        /// and the pending return to page 0 do nothing, and nothing in this class sets it back.
        /// </summary>
        private bool isAutoNextPage=true;
        public void CheckSwipeByUser()
        {
            isBlockNextPage = true;
            isAutoNextPage = false;
            CancelInvoke("OnNextPageAutomatic");
            TrackingSlide();
        }
        /// <summary>
        /// Cancels any pending advance first so at most one stays queued. It schedules nothing
        /// after a user swipe, or when already on the last page (page 4 of five children).
        /// </summary>
        public void SwipeTime()
        {
            CancelInvoke("OnNextPageAutomatic");
            if (isBlockNextPage)
                return;
            // over scroll right
            if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
            {
                return;
            }
            Invoke("OnNextPageAutomatic", timeSwipe);
        }

        float getSeconds(DateTime _start, DateTime _end)
        {
            return (float)((_end - _start).TotalSeconds);
        }
        /// <summary>
        /// Puts the controls in their page-0 state: Previous hidden, Next shown.
        /// </summary>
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
        /// Two clicks closer together than this many seconds count as a double click.
        /// </summary>
        float interval = 0.4f;
        private float lastClick;
        /// <summary>
        /// A click counts as a double click if it comes within interval of the last recorded click.
        /// For example, a click at 10.0 is recorded, and a click at 10.3 fires (10.4 &gt; 10.3). A
        /// click at 10.5 instead only records 10.5. lastClick is not updated when one fires.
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
        public void OnNextPageAutomatic()
        {
            if (!isAutoNextPage)
            {
                return;
            }
            horizontalScroll.CurrentPage++;
            horizontalScroll.ChangePage(horizontalScroll.CurrentPage);
            InitButton();
            InitPagination();

            // For example, with four children, reaching page 3 cancels further advances and
            // schedules the return to page 0 four seconds later.
            if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length -1)
            {
                CancelInvoke("OnNextPageAutomatic");
                TaskUtil.Delay(this,()=> {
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
        /// <summary>
        /// Unlike a user swipe, this leaves isBlockNextPage false, so SwipeTime may still schedule
        /// an advance, but OnNextPageAutomatic returns at once.
        /// </summary>
        public void OnPauseNextPageAutomatic()
        {
            isAutoNextPage = false;
        }
        /// <summary>
        /// Unlike the automatic path, this neither cancels nor schedules an automatic advance.
        /// </summary>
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
        /// The first page shows only Next, the last page only Previous, and any other page both.
        /// With a single page the first-page check runs first, so Next stays visible.
        /// </summary>
        public void InitButton()
        {
            //  start
            if (horizontalScroll.CurrentPage == 0)
            {
                btnPreview?.SetActive(false);
                btnNext?.SetActive(true);
                return;
            }
            // end
            if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
            {
                btnNext?.SetActive(false);
                btnPreview?.SetActive(true);
                return;
            }
            // default
            btnNext?.SetActive(true);
            btnPreview?.SetActive(true);
        }

        /// <summary>
        /// Dots are matched to pages by index. SetNativeSize lets the selected and unselected
        /// sprites have different sizes.
        /// </summary>
        public void InitPagination()
        {
            if (pointPaginations.Count == 0) return;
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


        private enum DraggedDirection
        {
            Up,
            Down,
            Right,
            Left
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;
            GetDragDirection(dragVectorDirection);
        }

        bool isBlockNextPage = false;
        /// <summary>
        /// The larger axis decides the direction, and ties count as vertical. For example, a drag
        /// of (-120, 40) is Left and stops automatic advancing, while (30, -90) is Down and is
        /// ignored.
        /// </summary>
        private DraggedDirection GetDragDirection(Vector3 dragVector)
        {
            float positiveX = Mathf.Abs(dragVector.x);
            float positiveY = Mathf.Abs(dragVector.y);
            DraggedDirection draggedDir;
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
      
    }
}
