/*
 * Runs a promotional popup with two tabs: a slide tab whose HorizontalScrollSnap pages advance on
 * their own, and a video tab that drives MHBLJalnenixProVideoPlayer. Start calls Init, which
 * writes the per-scene PlayerPrefs key and then opens a tab chosen by MHBLJalnenixPro.popupFrom.
 * OnChooseTab switches the panels and starts or cancels the Invoke timers for auto paging and the
 * video blink. It also sets MHBLJalnenixPro.popupSource from the scene and origin before recording
 * a view. Every page change is followed by InitButton and InitPagination, since both read
 * horizontalScroll.CurrentPage.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Profiling;
using UnityEngine.UI;
using Firebase.RemoteConfig;

namespace ZalleBex
{
    /// <summary>
    /// Promotional popup with a slide tab and a video tab. Which tab opens first and which tracking
    /// source is recorded depend on MHBLJalnenixPro.popupFrom and on the current scene name.
    /// </summary>
    public class MHBLJalnenixProPopup : MonoBehaviour
    {
        /// <summary>
        /// Seconds from OnChooseTab(true) or SwipeTime to the next automatic page change.
        /// </summary>
        public float timeSwipe;
        [Header("Horizontal")]
        [SerializeField]
        private HorizontalScrollSnap horizontalScroll;
        [SerializeField]
        private GameObject btnNext;
        [SerializeField]
        private GameObject btnPreview;
        /// <summary>
        /// Checked by OnNextPageAutomatic and by its delayed wrap to page 0; once it is false,
        /// neither one moves the page again.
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
        /// Set by a horizontal swipe, and only stops SwipeTime from scheduling again; the page
        /// change itself is gated by isAutoNextPage.
        /// </summary>
        private bool isBlockNextPage;
        /// <summary>
        /// Time.time of the last click that did not complete a double click.
        /// </summary>
        private float lastClick = 0;
        private float interval = 0.4f;
        private Action<int> onClickStepCallback;
        [Header("UI")]
        [SerializeField] private Image imgTotalTab;
        [SerializeField] private Image imgVideoTab;
        [SerializeField] private GameObject panelTotal;
        [SerializeField] private GameObject panelVideo;
        [SerializeField] private GameObject objVideo;
        [SerializeField] private List<Sprite> listSelected;
        [SerializeField] private List<Sprite> listUnSelect;
        [SerializeField] private MHBLJalnenixProVideoPlayer videoPlayer;
        /// <summary>
        /// Starts true, so the first blink toggle hides objVideo.
        /// </summary>
        private bool _isOnVideo = true;
        void Start()
        {
            Init();
        }

        private void TrackingSlide()
        {
        }

        /// <summary>
        /// CancelInvoke by name also removes the 4 s InvokeRepeating started after the wrap to page
        /// 0, so a swipe stops both kinds of automatic advance.
        /// </summary>
        public void CheckSwipeByUser()
        {
            isBlockNextPage = true;
            isAutoNextPage = false;
            CancelInvoke(nameof(OnNextPageAutomatic));
        }
        
        /// <summary>
        /// Cancelling first means repeated calls never stack, and nothing is rescheduled once the
        /// user has swiped.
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
            // Page 0 has no previous page, so only the next button starts visible.
            btnPreview?.SetActive(false);
            btnNext?.SetActive(true);

            InitPagination();
            
            // The English key gets -1 in the home scene and the Math key in any scene whose name
            // starts with "Math"; other scenes write neither.
            if(Define.getNameScene().Equals(Define.SCENE_HOME))
                PlayerPrefs.SetInt(DataInfo.KEY_SHOW_ENGLISH_JALNENIX_PRO, -1);
            if(Define.getNameScene().StartsWith("Math"))
                PlayerPrefs.SetInt(DataInfo.KEY_SHOW_MATH_JALNENIX_PRO, -1);

            // NORMAL opens the slide tab and starts the blink after 3 s. LINE_ALERT opens the
            // video tab and calls PlayVideo again 0.5 s later. Any other value leaves the panels
            // as placed in the scene and starts no timer.
            if (MHBLJalnenixPro.popupFrom == POPUP_FROM.NORMAL)
            {
                transform.localScale = Vector3.one;
                OnChooseTab(true);
                Invoke(nameof(EffectVideo), 3f);
            }
            else if(MHBLJalnenixPro.popupFrom == POPUP_FROM.LINE_ALERT)
            {
                OnChooseTab(false);
                transform.localScale = Vector3.one;
                TaskUtil.Delay(this, () =>
                {
                    videoPlayer.PlayVideo();
                }, 0.5f);
            }
        }

        public void RegisterCallBack(Action<int> _callback)
        {
            onClickStepCallback = _callback;
        }

        /// <summary>
        /// Acts only on a double click. Example: a click at 10.0 stores 10.0; a click at 10.3
        /// satisfies 10.4 &gt; 10.3, passes the page to the callback and stops auto paging. A click
        /// at 10.5 fires nothing and stores 10.5. lastClick is not updated when the callback fires,
        /// so another click before 10.4 fires again.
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
        /// Example with three pages: 0 → 1 → 2. On reaching 2, pending advances are cancelled; 4 s
        /// later, if auto paging is still on, it jumps to 0 and advances every 4 s until it reaches
        /// 2 again and the cycle repeats.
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

        /// <summary>
        /// Only clears the flag; an already scheduled invoke still runs but returns at once.
        /// </summary>
        public void OnPauseNextPageAutomatic()
        {
            isAutoNextPage = false;
        }

        /// <summary>
        /// Manual paging leaves the automatic timer and flags untouched, unlike a swipe.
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
        /// The first-page test comes first, so with a single page (index 0 is also the last) the
        /// next button stays visible.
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
        /// Only the dot whose index equals CurrentPage is selected, and dots past the last page
        /// stay unselected. SetNativeSize resizes each dot to its sprite, so the two sprites may
        /// differ in size.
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
        /// The larger absolute component picks the axis, and a tie, including a zero vector, counts
        /// as vertical. Example: (0.6, -0.8) gives Down and auto paging continues; (-0.8, 0.6)
        /// gives Left and calls CheckSwipeByUser.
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

        /// <summary>
        /// Toggles objVideo every 0.5 s until OnChooseTab(false) cancels it.
        /// </summary>
        private void EffectVideo()
        {
            InvokeRepeating(nameof(ShowEffectVideo), 0.5f, 0.5f);
        }

        private void ShowEffectVideo()
        {
            _isOnVideo = !_isOnVideo;
            objVideo.SetActive(_isOnVideo);
        }

        /// <summary>
        /// Index 0 of listSelected and listUnSelect is the slide tab image and index 1 is the video
        /// tab image, so both lists need at least two entries.
        /// </summary>
        public void OnChooseTab(bool _isTotalTab)
        {
            if (_isTotalTab)
            {
                Invoke(nameof(OnNextPageAutomatic), timeSwipe);
                panelTotal.SetActive(true);
                // The video panel is hidden by scale zero rather than by deactivation, and
                // playback pauses while it is hidden.
                panelVideo.transform.localScale = Vector3.zero;
                imgTotalTab.sprite = listSelected[0];
                imgVideoTab.sprite = listUnSelect[1];
                videoPlayer.PauseVideo();

                // The tracking source must be set before Tracking_RenreTec_Popup_View reads it. In
                // this branch the Math scenes are matched by the prefix "Math_", while Init uses
                // "Math".
                if (Define.getNameScene().Equals(Define.SCENE_HOME))
                {
                    if (MHBLJalnenixPro.popupFrom == POPUP_FROM.NORMAL)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.PopUpHome_Eng;
                    else if (MHBLJalnenixPro.popupFrom == POPUP_FROM.LINE_ALERT)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.LineAlert_Slide_Eng;
                }
                if (Define.getNameScene().StartsWith("Math_"))
                {
                    if (MHBLJalnenixPro.popupFrom == POPUP_FROM.NORMAL)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.PopUpHome_Math;
                    else if (MHBLJalnenixPro.popupFrom == POPUP_FROM.LINE_ALERT)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.LineAlert_Slide_Math;
                }
                MHBLJalnenixPro.Tracking_RenreTec_Popup_View();
            }
            else
            {
                // Cancels the pending blink start, the running blink and auto paging. Then
                // objVideo is forced visible, because the blink may have left it hidden.
                CancelInvoke(nameof(EffectVideo));
                CancelInvoke(nameof(ShowEffectVideo));
                CancelInvoke(nameof(OnNextPageAutomatic));
                panelTotal.SetActive(false);
                panelVideo.transform.localScale = Vector3.one;
                objVideo.SetActive(true);
                imgTotalTab.sprite = listUnSelect[0];
                imgVideoTab.sprite = listSelected[1];
                videoPlayer.PlayVideo();
                
                if (Define.getNameScene().Equals(Define.SCENE_HOME))
                {
                    if (MHBLJalnenixPro.popupFrom == POPUP_FROM.NORMAL)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.PopUpVideo_Eng;
                    else if (MHBLJalnenixPro.popupFrom == POPUP_FROM.LINE_ALERT)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.LineAlert_Video_Eng;
                }
                if (Define.getNameScene().StartsWith("Math_"))
                {
                    if (MHBLJalnenixPro.popupFrom == POPUP_FROM.NORMAL)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.PopUpVideo_Math;
                    else if (MHBLJalnenixPro.popupFrom == POPUP_FROM.LINE_ALERT)
                        MHBLJalnenixPro.popupSource = POPUP_SOURCE.LineAlert_Video_Math;
                }
                MHBLJalnenixPro.Tracking_RenreTec_Popup_View();
            }
        }

        public void OnClickSlide()
        {
            MHBLJalnenixPro.Tracking_RenreTec_Popup_Click();
            OnMoveMHBL();
        }

        public void OnClickVideo()
        {
            MHBLJalnenixPro.Tracking_RenreTec_Popup_Click();
            OnMoveMHBL();
        }

        /// <summary>
        /// Home sets channel NONE; a scene starting with "Math_" sets MATH and clears
        /// isShowPopupMath; other scenes leave the channel unchanged. The popup is hidden at once
        /// by scale zero, and the scene loads 0.5 s after the waiting indicator starts.
        /// </summary>
        public void OnMoveMHBL()
        {
            if (Define.getNameScene().Equals(Define.SCENE_HOME))
            {
                DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            }
            if (Define.getNameScene().StartsWith("Math_"))
            {
                DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            }
            transform.localScale = Vector3.zero;
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () => { Define.loadScene(Define.SCENE_MHBL_JALNENIX_PRO); }, 0.5f);
        }
        
        /// <summary>
        /// isShowPopupMath is cleared in every scene. For a line-alert origin, YES is stored under
        /// the English key in the home scene or under the Math key in a "Math_" scene, and then the
        /// popup object is destroyed.
        /// </summary>
        public void OnClose()
        {
            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            if (MHBLJalnenixPro.popupFrom == POPUP_FROM.LINE_ALERT)
            {
                if(Define.getNameScene().Equals(Define.SCENE_HOME)) 
                    PlayerPrefs.SetString(DataInfo.KEY_IGNORE_LINE_ALERT_ENGLISH, DataInfo.YES);
                if(Define.getNameScene().StartsWith("Math_")) 
                    PlayerPrefs.SetString(DataInfo.KEY_IGNORE_LINE_ALERT_MATH, DataInfo.YES);
            }
            Destroy((gameObject));
        }
    }
}
