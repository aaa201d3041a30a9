/*
 * Plays a video file stored under the persistent data folder in a player that removes itself when
 * done. Awake hides the manager's back button and Start prepares and plays the file. When the
 * video ends, or the user presses back, the button is restored and this object is destroyed.
 * Update hides the control panel after 3 s and keeps the slider and time text in step with
 * playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoGameTT : MonoBehaviour
{
    [SerializeField] GameObject videoPlayerObject = default;
    VideoPlayer vp;
    public float time;
    StatusManagerWhilePlayingGame gameManager;
    public string url;

    private void Awake()
    {
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        vp = videoPlayerObject?.GetComponent<VideoPlayer>();
        if (gameManager)
        {
            gameManager.btnBack.SetActive(false);
        }
    }

    private IEnumerator Start()
    {
        vp.url = Application.persistentDataPath + "/VideoGame/" + this.url;
        vp.Prepare();
        // Waits with no timeout until the player reports it is prepared.
        yield return new WaitUntil(() => (bool)(vp?.isPrepared));
        video_duration = Duration;
        StartCoroutine(PlayVideoAndGame());
    }

    IEnumerator PlayVideoAndGame()
    {
        this.txtTime.text = this.GetTimeStr(this.Duration);
        this.vp.Play();
        videoPlayerObject.GetComponent<RawImage>().enabled = true;
        vp.loopPointReached += OnMovieFinished;
        yield return null;
    }

    void OnMovieFinished(VideoPlayer player)
    {
        // A looping video raises this on every pass, so only a non-looping end closes the player.
        if (player.isLooping)
        {
            return;
        }
        player.Stop();
        if (gameManager)
        {
            gameManager.btnBack.SetActive(true);
        }
        vp.targetTexture.DiscardContents();
        vp.targetTexture.Release();
        // The back button is shown before this object is destroyed, so the user can leave the
        // step.
        Destroy(this.gameObject);
    }

    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        // Makes the given texture active for a moment, clears its colour and depth to transparent,
        // then restores the texture that was active before.
        var rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    public void OnClickButtonBack()
    {
        this.gameManager.btnBack.SetActive(true);
        Destroy(this.gameObject);
    }

    public void Repeat()
    {
        this.vp?.Play();
    }

    #region prop info
    /// <summary>
    /// These casts need vp to be set: with a null vp, the null bool? or double? makes the cast
    /// throw.
    /// </summary>
    public bool IsPlaying => (bool)(vp?.isPlaying);
    public bool IsLooping => (bool)(vp?.isLooping);
    public bool IsPrepared => (bool)(vp?.isPrepared);
    public double VideoTime => (double)(vp?.time);
    public ulong Duration => (ulong)(vp?.frameCount / vp?.frameRate);
    /// <summary>
    /// Fraction of the video played; for example, 45 s of 90 gives 0.5.
    /// </summary>
    public float NTime => (float)VideoTime / (float)video_duration;
    #endregion

    #region mod
    public Slider slider;
    public Image imgPlay;
    public Image imgLoop;
    public Sprite sprPlay;
    public Sprite sprPause;
    public GameObject panelPlayer;
    public Text txtTime;
    public Text txtTimeMove;

    bool isLoop;
    float timeHide;
    ulong video_duration;

    void Update()
    {
        if (panelPlayer.activeInHierarchy)
        {
            // timeHide is reset only by clicks and ShowHidePlayer, so the panel closes 3 s after
            // the last interaction.
            timeHide += Time.deltaTime;
            if (timeHide >= 3f)
            {
                panelPlayer.SetActive(false);
            }
        }

        if (!IsPrepared)
        {
            return;
        }

        if (video_duration != 0)
        {
            this.slider.value = NTime;
        }
        this.txtTimeMove.text = this.GetTimeMoveStr(this.VideoTime);

        // Restores the pause icon whenever playback is running, whatever started it.
        if (this.IsPlaying)
        {
            if (this.imgPlay.sprite != this.sprPause)
            {
                this.imgPlay.sprite = this.sprPause;
            }
        }
    }

    #region time
    string GetTimeMoveStr(double time)
    {
        int minute = (int)(time / 60);
        int second = (int)(time % 60);
        string minuteStr = minute < 10 ? "0" + minute : "" + minute;
        string secondStr = second < 10 ? "0" + second : "" + second;

        return minuteStr + ":" + secondStr;
    }
    string GetTimeStr(double time)
    {
        int currM = (int)(time / 60);
        // Seconds come from the cached video_duration, so this formats the total length: 200 gives
        // 03:20.
        int currS = (int)video_duration - currM * 60;

        string mText = currM < 10 ? "0" + currM : currM + "";
        string sText = currS < 10 ? "0" + currS : currS + "";

        return mText + ":" + sText;
    }
    #endregion

    #region event click

    public void ClickPlayPause()
    {
        if (this.IsPlaying)
        {
            this.vp?.Pause();
            this.imgPlay.sprite = this.sprPlay;

        }
        else
        {
            this.vp?.Play();
            this.imgPlay.sprite = this.sprPause;
        }
        // Each click restarts the auto-hide countdown.
        timeHide = 0;
    }

    public void LoopVideo()
    {
        if (!IsPrepared)
        {
            return;
        }
        isLoop = !isLoop;
        if (isLoop)
        {
            imgLoop.color = new Color(1, 1, 1, 1);
        }
        else
        {
            imgLoop.color = new Color(1, 1, 1, .3f);
        }

        vp.isLooping = isLoop;
        timeHide = 0;
    }

    public void Seek()
    {
        if (!IsPrepared)
        {
            return;
        }
        slider.value = Mathf.Clamp(slider.value, 0, 1);
        // For example, a slider at 0.25 of a 200 s video seeks to 50 s; the clamp keeps the target
        // inside the video.
        vp.time = slider.value * video_duration;
        timeHide = 0;
    }

    public void ShowHidePlayer()
    {
        // Hiding leaves timeHide as it is; showing resets it, so a reopened panel stays up for the
        // full 3 s.
        if (this.panelPlayer.activeInHierarchy)
        {
            this.panelPlayer.SetActive(false);
        }
        else
        {
            this.panelPlayer.SetActive(true);
            this.timeHide = 0;
        }
    }
    #endregion

    #endregion
}
