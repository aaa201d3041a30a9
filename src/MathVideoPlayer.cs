/*
 * Drives an embedded video that has a play/pause button and a progress slider, and starts or
 * pauses it as its rect enters or leaves the camera's full view. Update does the per-frame work.
 * It fills in the cached duration once the player is prepared, moves the slider to the normalized
 * time, applies the visibility rule and sends analytics events at fixed play times. ControlVideo,
 * PlayVideo and PauseVideo share the isPlaying and isInteractble flags with Update. OnClickVideo
 * shows the controls and hides them again after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Video;

public class MathVideoPlayer : MonoBehaviour
{
    [SerializeField] private Image btnPlayVideo;
    [SerializeField] private Sprite spVideoPause;
    [SerializeField] private Sprite spVideoPlay;
    [SerializeField] private Slider slider;
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private RectTransform myRectTransform;

    // checkPauseVideo
    [SerializeField] private Camera camera;

    private bool isPlaying;
    /// <summary>
    /// Duration in whole seconds. A value of 0 means it is not known yet, and Update then skips the
    /// slider update that divides by it.
    /// </summary>
    private ulong video_duration;
    private bool isPlayVideo;
    private bool isInteractble;

    //anHien nut khi click vao
    private Coroutine coroutineOffButton;

    private void Start()
    {
        InitVideo();
    }
    private void InitVideo()
    {
        if (!camera)
        {
            // IsFullyVisibleFrom in Update tests the rect against this camera, so a scene without
            // an assigned camera falls back to the main one.
            camera = Camera.main;
        }

        ShowControlButton(false);
        // Cached here. If frameCount or frameRate are not known yet, this is 0, and Update
        // reads it again once the player is prepared.
        video_duration = Duration;
        btnPlayVideo.sprite = spVideoPause;
        isPlaying = false;

        videoPlayer.loopPointReached += OnMovieFinished;
        // Calling Play and then Pause at once starts the player preparing without letting it run.
        // isPlaying stays false, so Update's visibility rule decides when playback really starts.
        videoPlayer.Play();
        videoPlayer.Pause();

        slider.onValueChanged.AddListener(OnSliderChanged);
    }
    private void OnSliderChanged(float value)
    {
        slider.value = Mathf.Clamp(slider.value, 0f, 1f);
    }

    private void OnSliderPointerUP()
    {
        OnClickVideo();
    }


    /// <summary>
    /// Keeps each milestone event to one send. The truncated play time stays at 30 or 60 for many
    /// frames, and any other second sets this back to true.
    /// </summary>
    private bool isTracking = true;

   
    /// <summary>
    /// isPlaying is cleared first so that ControlVideo flips it to true and calls Play on the
    /// player again.
    /// </summary>
    private void OnMovieFinished(VideoPlayer player)
    {
        isPlaying = false;
        ControlVideo();
        if (Define.isBabilaEnglish())
        {
            UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Holiday2024(10);
            
        }
    }

    /// <summary>
    /// Toggles playback. A paused player shows spVideoPause and a playing one shows spVideoPlay.
    /// Setting isInteractble stops Update from auto-starting the video while it stays in view.
    /// </summary>
    public void ControlVideo()
    {
        isInteractble = true;
        isPlaying = !isPlaying;
        if (isPlaying == false)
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

    /// <summary>
    /// Example: a slider value of 0.25 on a 120-second video seeks to 30 seconds.
    /// </summary>
    public void Seek()
    {
        slider.value = Mathf.Clamp(slider.value, 0f, 1f);
        videoPlayer.time = slider.value * video_duration;
    }

    /// <summary>
    /// Example: at 30 seconds of a 120-second video this returns 0.25, which is the value the
    /// slider is set to.
    /// </summary>
    public float NTime
    {
        get { return (float)videoPlayer.time / (float)video_duration; }
    }
    /// <summary>
    /// Frame count divided by frame rate, truncated. For example, 3000 frames at 25 fps gives 120.
    /// </summary>
    public ulong Duration
    {
        get
        {
            return (ulong)((float)videoPlayer.frameCount / videoPlayer.frameRate);
        }
    }
    private void Update()
    {
        if (video_duration == 0 && videoPlayer.isPrepared)
        {
            video_duration = Duration;
        }

        if (video_duration != 0)
        {
            slider.value = NTime;
        }

        // An off-screen frame clears isInteractble. Since ControlVideo sets it again while
        // pausing, the next off-screen frame is what clears it, and the video auto-plays the next
        // time it is fully visible.
        if (myRectTransform.IsFullyVisibleFrom(camera))
        {
            if (isInteractble == false && isPlaying == false)
            {
                ControlVideo();
            }
        }
        else
        {
            isInteractble = false;
            if (isPlaying == true)
            {
                ControlVideo();
            }
        }

        if (Define.isBabilaEnglish())
        {
            // The cast truncates, so event 8 fires once during second 30 (30.0 to 30.99) and event
            // 9 once during second 60.
            if ((int)videoPlayer.time == 30)
            {
                if (isTracking)
                {
                    isTracking = false;
                    UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Holiday2024(8);
                }
            }
            else if ((int)videoPlayer.time == 60)
            {
                if (isTracking)
                {
                    isTracking = false;
                    UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Holiday2024(9);
                }
            }
            else
            {
                isTracking = true;
            }
        }
    }

    private void ShowControlButton(bool isShow)
    {
        slider.gameObject.SetActive(isShow);
        btnPlayVideo.gameObject.SetActive(isShow);
    }

    private IEnumerator corotineOffControlButton()
    {
        yield return new WaitForSeconds(3f);
        ShowControlButton(false);
        coroutineOffButton = null;
    }
    /// <summary>
    /// The first tap shows the controls and starts a 3-second hide timer. A tap while that timer
    /// runs cancels it and leaves the controls shown, and the tap after that starts a new timer.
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
}
