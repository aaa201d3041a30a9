/*
 * Wraps a VideoPlayer with a play/pause button and a progress slider. InitVideo caches the
 * duration in whole seconds and leaves the player paused; Update then moves the slider to the
 * played fraction each frame. PlayVideo, PauseVideo and ControlVideo keep isPlaying, the player
 * and the button sprite in step. For the MHBL type, Update also pauses the video while it is not
 * fully on screen and resumes it once it returns, unless MHBLBabilProController says to ignore
 * visibility.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ChromeExtension.File;
using Firebase.Analytics;
using UnityEngine.Video;

namespace ZalleBex
{
    public class MHBLJalnenixProVideoPlayer : MonoBehaviour
    {
        public TYPE_VIDEO typeVideo = TYPE_VIDEO.NONE;
        
        [SerializeField]
        private Image btnPlayVideo;
        [SerializeField]
        private Sprite spVideoPause;
        [SerializeField]
        private Sprite spVideoPlay;
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private VideoPlayer videoPlayer;
        [SerializeField]
        private RectTransform myRectTransform;
        
        private bool isPlaying;
        /// <summary>
        /// Whole seconds; 0 stops Update from moving the slider.
        /// </summary>
        private ulong video_duration;
        private bool isPlayVideo;
        private bool isInteractble;
        private bool isPlayOnShot;
        private Coroutine coroutineOffButton;
        private Camera mainCam;

        void Start()
        {
            InitVideo();
        }

        void InitVideo()
        {
            if (!mainCam)
            {
                mainCam = Camera.main;
            }
            // Read once here, so a clip that reports no frames yet leaves this at 0.
            video_duration = Duration;
            isPlaying = false;
            videoPlayer.loopPointReached += OnMovieFinished;
            videoPlayer.Play();
            videoPlayer.Pause();
            slider.onValueChanged.AddListener(OnSliderChanged);
        }

        void OnSliderChanged(float value)
        {
            slider.value = Mathf.Clamp(slider.value, 0f, 1f);
        }

        void OnSliderPointerUP()
        {
            OnClickVideo();
        }
        /// <summary>
        /// isPlaying is forced false first, so ControlVideo flips it to true and calls Play again
        /// when the end is reached.
        /// </summary>
        void OnMovieFinished(VideoPlayer player)
        {
            isPlaying = false;
            ControlVideo();
        }

        /// <summary>
        /// Toggles on the current isPlaying. The MHBL type also clears _isIgnoreVisibleVideo, so
        /// CheckVisible runs again.
        /// </summary>
        public void ControlVideo()
        {
            isInteractble = true;
            
            isPlaying = !isPlaying;
            if (typeVideo == TYPE_VIDEO.MHBL)
            {
                MHBLBabilProController.instance._isIgnoreVisibleVideo = false;
            }
            if (!isPlaying)
            {
                videoPlayer.Pause();
                btnPlayVideo.sprite = spVideoPause;
            }
            else
            {
                videoPlayer.Play();
                btnPlayVideo.sprite = spVideoPlay;
            }
        }

        public void PauseVideo()
        {
            isInteractble = true;
            isPlaying = false;
            videoPlayer.Pause();
            btnPlayVideo.sprite = spVideoPause;
        }
        
        public void PlayVideo()
        {
            isInteractble = true;
            isPlaying = true;
            videoPlayer.Play();
            btnPlayVideo.sprite = spVideoPlay;
        }

        public void Seek()
        {
            slider.value = Mathf.Clamp(slider.value, 0f, 1f);
            videoPlayer.time = slider.value * video_duration;
        }

        public float NTime
        {
            get
            {
                // Played fraction for the slider; for example, 6 s into a 15 s clip gives 0.4.
                return (float)videoPlayer.time / video_duration;
            }
        }

        /// <summary>
        /// Truncated to whole seconds: 450 frames at 30 fps give 15, and 100 frames at 30 fps give
        /// 3.
        /// </summary>
        public ulong Duration { get => (ulong)(videoPlayer.frameCount / videoPlayer.frameRate); }

        void Update()
        {
            if (video_duration != 0)
            {

                slider.value = NTime;
            }
            if (typeVideo == TYPE_VIDEO.MHBL)
            {
                CheckVisible();
            }
        }

        void ShowControlButton(bool isShow)
        {
            slider.gameObject.SetActive(isShow);
            btnPlayVideo.gameObject.SetActive(isShow);
        }

        IEnumerator corotineOffControlButton()
        {
            yield return new WaitForSeconds(3f);
            ShowControlButton(false);
            coroutineOffButton = null;
        }
        
        /// <summary>
        /// A first click shows the controls and starts a 3 s hide timer. A click while that timer
        /// runs stops it and keeps the controls shown until a later click starts a new timer.
        /// </summary>
        public void OnClickVideo()
        {
            ShowControlButton(true);
            
            if (coroutineOffButton != null)
            {
                StopCoroutine(coroutineOffButton);
                coroutineOffButton = null;
                return;
            }
            
            coroutineOffButton = StartCoroutine(corotineOffControlButton());
        }

        /// <summary>
        /// While off screen it pauses every frame and sets isPlayOnShot. The first fully visible
        /// frame after that plays once and clears the flag, so a video the user paused while
        /// visible stays paused.
        /// </summary>
        void CheckVisible()
        {
            if (MHBLBabilProController.instance._isIgnoreVisibleVideo) return;
            if (RenderExtension.IsFullyVisibleFrom(myRectTransform, mainCam))
            {
                if (isPlayOnShot)
                {
                    isPlayOnShot = false;
                    PlayVideo();
                }
            }
            else
            {
                PauseVideo();
                isPlayOnShot = true;
            }
        }
    }
}
