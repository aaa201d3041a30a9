/*
 * Plays a step's video from GameDataPool inside a lesson flow run by
 * StatusManagerWhilePlayingGame, and reports the outcome to it. Start waits up to 10 s for the
 * download and up to 5 s for preparation; failure moves on with NextStep(0), while success plays
 * the video and enables stall checks. Update samples playback every 2.5 s, and a playing video
 * whose time stops moving is reloaded once into a fresh player from playerPrefab, resumed at an
 * estimated position, and logged to the tracking server. Finishing records 100 points for the step
 * before NextStep(gameId), and typeVideo selects which controls appear and how they auto-hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoGame : MonoBehaviour
{
    public GameObject playerPrefab;
    public Transform videoRoot;
    /// <summary>
    /// Current player; a reload replaces it with a new instance from playerPrefab, so members read
    /// this field instead of keeping their own reference.
    /// </summary>
    private VideoPlayer vp;

    [HideInInspector]
    public int gameId;
    StatusManagerWhilePlayingGame gameManager;
    /// <summary>
    /// Countdown in seconds for auto-hiding the pause button in typeVideo 1; it is reset to 3 each
    /// time it runs out.
    /// </summary>
    float time;
    /// <summary>
    /// Whether the controls are shown: set when playback starts, and toggled by taps or
    /// ShowHidePlayer.
    /// </summary>
    bool check;
    GameObject btnPause;
    GameObject btnBack;

    int numLoadedError;
    /// <summary>
    /// Gates Update: false until playback starts, and false again while a replacement player is
    /// preparing.
    /// </summary>
    bool isVideoReady;
    /// <summary>
    /// Suspends stall sampling while a replacement player is being prepared.
    /// </summary>
    bool mIsTryingReloadVid;
    float mTimer;
    /// <summary>
    /// Seconds between progress samples in Update. An unchanged vp.time over one interval of a playing
    /// player counts as a stall; a paused one is not watched.
    /// </summary>
    double mTimeToCheckVideo = 2.5f;
    double mPreviousVidTime;
    /// <summary>
    /// State of one stall: its wall-clock time, the video time then, and the reload count; the
    /// count is only incremented, so playback is reloaded at most once.
    /// </summary>
    bool mIsVideoStuck;
    DateTime mTimeVideoStuck;
    double mCurrentVideoTime;
    int mNumOfTryReloadWhilePlaying;

    GameObject oldLiveClassObj;
    Coroutine reloadCoroutine;
    Coroutine checkPlaybackCoroutine;


    private void Awake()
    {
        // Needs a StatusManagerWhilePlayingGame on a parent, because its buttons are read right
        // away.
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        time = 3f;
        GameObject videoPlane = Instantiate(playerPrefab, videoRoot);
        vp = videoPlane.GetComponent<VideoPlayer>();
        btnPause = gameManager.buttonPause;
        btnBack = gameManager.btnBack;
    }

    Coroutine coroutineStart;
    private void Start()
    {
        coroutineStart = StartCoroutine(StartInitVideo());
    }

    private IEnumerator StartInitVideo()
    {
        // This local check shadows the field of the same name and tells whether the step has any
        // video entry to wait for.
        var check = GameDataPool.resources[gameId.ToString()].allVideo.Any(x => x.Key.Equals("video"));
        var stepState = LessonAndPartIdentity.statusDownloadStep.Find(x => x.exerciseId.Equals(gameId.ToString()));
        // Only the first sibling waits for the download, and it waits only when a download step is
        // tracked; the wait ends on success or after 10 seconds.
        if (check && transform.GetSiblingIndex() == 0)
        {
            var timeoutDownload = DateTime.Now;
            if (gameManager) gameManager.ShowLoading(true);
            if (stepState != null)
            {
                yield return new WaitUntil(() => stepState.stateDownload == STATE_DOWNLOAD_PART.DOWNLOAD_SUCCESS || (DateTime.Now - timeoutDownload).TotalSeconds > 10);
            }
        }

        if (gameManager) gameManager.ShowLoading(false);

        // Assumes a "video" entry with at least one item; the first item's URL is played.
        vp.url = GameDataPool.resources[gameId.ToString()].allVideo["video"][0].url_Video;

        var timeoutPrepare = DateTime.Now;
        vp.errorReceived += Vp_errorReceived;
        vp.Prepare();
        // Preparation gets 5 seconds; an error reported during it also ends the step through
        // Vp_errorReceived.
        yield return new WaitUntil(() => vp.isPrepared || (DateTime.Now - timeoutPrepare).TotalSeconds > 5);

        if (vp.isPrepared)
        {
            vp.transform.GetChild(0).GetComponent<Text>().text = vp.length.ToString();
            video_duration = Duration;
            StartCoroutine(PlayVideoAndGame());
            StartCoroutine(ShowSkipButton());
        }
        else
        {
            // Not ready in time: the step is left with NextStep(0) rather than the game's id, and
            // no points are recorded here.
            if (gameManager) gameManager.NextStep(0);
        }
    }

    private void Vp_errorReceived(VideoPlayer source, string message)
    {
        gameManager.NextStep(0);
    }

    IEnumerator ShowSkipButton()
    {
        // A delay of zero or less from the settings keeps the skip button hidden.
        if (DataManager.Instance.jalnenixKeyInt.timeEnableSkipVideo > 0)
        {
            yield return new WaitForSeconds(DataManager.Instance.jalnenixKeyInt.timeEnableSkipVideo);
            gameManager.ShowSkipVideoButton();
        }
    }
 
    /// <summary>
    /// Runs after preparation succeeds; in typeVideo 0 the panel starts visible and check records
    /// that, so Update hides it after 3 s. Setting isVideoReady turns on Update's checks.
    /// </summary>
    IEnumerator PlayVideoAndGame()
    {
        btnBack.transform.GetChild(0).gameObject.SetActive(false);
        if (typeVideo == 0)
        {
            panelPlayer.SetActive(true);
            imgPlay.gameObject.SetActive(false);
        }
        check = true;
        // Shows the total length; for example, a Duration of 125 gives 02:05.
        txtTime.text = GetTimeStr(Duration);
        vp.Play();
        isVideoReady = true;
        vp.GetComponent<RawImage>().enabled = true;
        vp.loopPointReached += OnMovieFinished;
        yield return null;
    }

    void Update()
    {
        if (isVideoReady)
        {
            ShowOrHideUIVideo();
            if (!mIsTryingReloadVid)
            {
                mTimer += Time.deltaTime;
                // Example: if vp.time still reads 10.0 after 2.5 s of playing, the stall path
                // starts; any change just stores the new time as the next reference.
                if (mTimer >= mTimeToCheckVideo)
                {
                    mTimer = 0;
                    if (vp.isPlaying && vp.time == mPreviousVidTime)
                    {
                        // Only the first stall is handled; after one reload attempt, later stalls
                        // are left alone.
                        if (!mIsVideoStuck && mNumOfTryReloadWhilePlaying == 0)
                        {
                            mTimeVideoStuck = DateTime.Now;
                            mCurrentVideoTime = vp.time;
                            mIsVideoStuck = true;
                            reloadCoroutine = StartCoroutine(CheckVideoStuckAndShowPopup());
                        }
                    }
                    else
                    {
                        mPreviousVidTime = vp.time;
                    }
                }
            }
        }
    }

    IEnumerator CheckVideoStuckAndShowPopup()
    {
        // Rechecks at the end of the frame that the time still equals the last sample before
        // acting; otherwise the flag is cleared so Update can detect a new stall.
        yield return new WaitForEndOfFrame();

        if (vp.time == mPreviousVidTime && mIsVideoStuck)
        {
            OnVideoStucked();
        }
        else
        {
            mIsVideoStuck = false;
            if (reloadCoroutine != null) StopCoroutine(reloadCoroutine);
        }
    }

    void OnVideoStucked()
    {
        // Guards against a second reload; the count rises before logging, so repeated calls do
        // nothing.
        if (mNumOfTryReloadWhilePlaying > 0)
            return;

        mNumOfTryReloadWhilePlaying++;
        PartVideoErrorPause(vp.time);
        StartCoroutine(DetectVideoStuck());
    }

    IEnumerator DetectVideoStuck()
    {
        // Swaps in a new player rather than re-preparing the old one, which stays on screen until
        // OnVideoPrepared destroys it. Clearing isVideoReady keeps Update from sampling or driving
        // UI from the unprepared player, and mPreviousVidTime is reset for the new timeline.
        mIsTryingReloadVid = true;
        oldLiveClassObj = vp.gameObject;
        isVideoReady = false;
        mPreviousVidTime = 0;
        GameObject videoPlane = Instantiate(playerPrefab, videoRoot);
        vp = videoPlane.GetComponent<VideoPlayer>();

        vp.url = GameDataPool.resources[gameId.ToString()].allVideo["video"][0].url_Video;
        vp.Prepare();
        vp.loopPointReached += OnMovieFinished;
        vp.prepareCompleted += OnVideoPrepared;

        yield return new WaitForSeconds(5f);
    }

    void OnVideoPrepared(VideoPlayer source)
    {
        // The old player is destroyed only now, so the screen is not empty while the new one
        // prepares; unused assets and the cache are then released.
        Destroy(oldLiveClassObj);
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        isVideoReady = true;
        vp.GetComponent<RawImage>().enabled = true;

        // The resume point adds the wall-clock time since the stall plus one second: stuck at 42.0
        // s and prepared 3.5 s later gives 46.5 s, so the video roughly keeps pace with real time.
        var timeDiffInSec = (DateTime.Now - mTimeVideoStuck).TotalSeconds;
        var currentVideoTime = mCurrentVideoTime + timeDiffInSec + 1f;
        vp.time = currentVideoTime;
        vp.Play();
        PartVideoContinous(currentVideoTime);
        mIsVideoStuck = false;
        mIsTryingReloadVid = false;
        // One second later, DetectVideoPlayback checks that the seek took effect.
        checkPlaybackCoroutine = StartCoroutine(DetectVideoPlayback(currentVideoTime));
    }

    IEnumerator DetectVideoPlayback(double continueTime = 0)
    {
        yield return new WaitForSeconds(1f);
        if (checkPlaybackCoroutine != null)
        {
            // If the video is playing but still behind the resume point, the seek did not take, so
            // the step ends with NextStep(0).
            if (continueTime > 0 && vp.isPlaying && vp.time < continueTime)
            {
                gameManager?.NextStep(0);
            }
        }
    }

    /// <summary>
    /// Called each frame from Update once playback is ready. Mode 1 only toggles the pause button
    /// on taps; modes 0 and 2 hide the control panel after 3 s and keep the slider and elapsed-time
    /// text in step with playback.
    /// </summary>
    private void ShowOrHideUIVideo()
    {
        switch (typeVideo)
        {
            case 1:
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (!check)
                        {
                            btnPause.SetActive(true);
                            check = true;
                        }
                        else
                        {
                            btnPause.SetActive(false);
                            check = false;
                        }
                    }
                    // While visible, the button counts down 3 s and then hides itself.
                    if (btnPause.activeSelf)
                    {
                        time -= Time.deltaTime;
                        if (time <= 0f)
                        {
                            btnPause.SetActive(false);
                            time = 3f;
                        }
                    }
                    break;
                }
            case 2:
                {
                    if (panelPlayer.activeInHierarchy)
                    {
                        // timeHide grows until a control click resets it, so the panel hides 3 s
                        // after the last interaction.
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

                    // Skipped while the duration is zero, to avoid dividing by zero in NTime; for
                    // example, 30 s into a 120 s video sets the slider to 0.25.
                    if (video_duration != 0)
                    {
                        this.slider.value = NTime;
                    }
                    this.txtTimeMove.text = this.GetTimeMoveStr(this.VideoTime);

                    // Switches the icon back to pause whenever playback is running without a click
                    // having set it.
                    if (this.vp.isPlaying && this.imgPlay.sprite != this.sprPause)
                    {
                        this.imgPlay.sprite = this.sprPause;
                    }
                    break;
                }
            case 0:
                {
                    // In mode 0, after 3 s of being shown, the panel, the pause button and the
                    // skip panel hide together and check is cleared.
                    if (check)
                    {
                        timeHide += Time.deltaTime;
                        if (timeHide >= 3f)
                        {
                            panelPlayer.SetActive(false);
                            btnPause.SetActive(false);

                            if (gameManager.buttonPanelSkip != null)
                            {
                                gameManager.buttonPanelSkip.SetActive(false);
                            }

                            timeHide = 0f;
                            check = false;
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
                    break;
                }
            default:
                break;
        }
    }

    #region setup function
    void OnMovieFinished(VideoPlayer player)
    {
        // loopPointReached fires on every pass of a looping video; only a non-looping end finishes
        // the step.
        if (vp.isLooping) return;
        vp.Stop();
        gameManager.HideSkipVideoButton();
        // Clears and frees the render texture so its last frame is not kept.
        vp.targetTexture.DiscardContents();
        vp.targetTexture.Release();
        PrepareUpPointObjectWhenFinishVideo();
        gameManager.NextStep(gameId);
    }

    private void PrepareUpPointObjectWhenFinishVideo()
    {
        // Finishing scores 100; an existing entry for this step is replaced, because Add would
        // throw on a duplicate key.
        StepInfo stepInfo = new StepInfo();
        stepInfo.point = 100;

        if (APIRequest.instance.upPoint.steps.ContainsKey(gameId.ToString()))
        {
            APIRequest.instance.upPoint.steps[gameId.ToString()] = stepInfo;
        }
        else
        {
            APIRequest.instance.upPoint.steps.Add(gameId.ToString(), stepInfo);
        }
    }

    public void NextStep()
    {
        gameManager.NextStep(gameId);
    }

    public void Repeat()
    {
        vp.Play();
    }

    public bool IsPlaying => vp.isPlaying;
    public bool IsPrepared => vp.isPrepared;
    public double VideoTime => vp.time;
    /// <summary>
    /// Whole seconds from frame count and frame rate, truncated: 3000 frames at 30 fps give 100.
    /// </summary>
    public ulong Duration => (ulong)(vp.frameCount / vp.frameRate);
    public float NTime => (float)VideoTime / (float)video_duration;
    #endregion


    #region mod
    public int typeVideo;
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
             
    #region time
    string GetTimeMoveStr(double time)
    {
        // Formats seconds as mm:ss, for example 75.9 gives 01:15; minutes are not wrapped into
        // hours.
        int minute = (int)(time / 60);
        int second = (int)(time % 60);
        string minuteStr = minute < 10 ? "0" + minute : "" + minute;
        string secondStr = second < 10 ? "0" + second : "" + second;

        return minuteStr + ":" + secondStr;
    }
    string GetTimeStr(double time)
    {
        int currM = (int)(time / 60);
        // Seconds come from the cached video_duration rather than from time, so this formats the
        // full length: 125 gives 2 minutes and 125 - 120 = 5 seconds.
        int currS = (int)video_duration - currM * 60;

        string mText = currM < 10 ? "0" + currM : currM +"";
        string sText = currS < 10 ? "0" + currS : currS + "";

        return mText + ":" + sText;
    }
    #endregion

    #region event click
    
    public void ClickPlayPause()
    {
        if (!IsPrepared)
        {
            return;
        }
        if (IsPlaying)
        {
            vp.Pause();
            imgPlay.sprite = sprPlay;
        }
        else
        {
            vp.Play();
            imgPlay.sprite = sprPause;
        }
        // Each control click restarts the 3 s auto-hide countdown.
        timeHide = 0;
    }

    public void PlayVideo()
    {
        if (this.vp.isPrepared)
        {
            this.vp.Play();
        }
    }

    public void PauseVideo()
    {
        if (this.vp.isPrepared)
        {
            this.vp.Pause();
        }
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
            // Full opacity marks looping as on; 0.3 alpha marks it as off.
            imgLoop.color = new Color(1,1,1,1);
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
        // Maps the 0..1 slider to seconds; for example, 0.5 of a 120 s video seeks to 60 s.
        vp.time = slider.value * video_duration;
        timeHide = 0;
    }

    public void ShowHidePlayer()
    {
        // Mode 1 handles taps in ShowOrHideUIVideo instead.
        if (typeVideo == 1) return;
        // check holds the current visibility; the pause button and the skip panel follow the panel
        // only in mode 0.
        if (!check)
        {
            panelPlayer.SetActive(true);
            if(typeVideo == 0)
            {
                btnPause.SetActive(true);
                if (gameManager.buttonPanelSkip != null)
                {
                    gameManager.buttonPanelSkip.SetActive(true);
                }
            }
               timeHide = 0;
            check = true;
        }
        else
        {
            panelPlayer.SetActive(false);
            if(typeVideo == 0)
            {
                btnPause.SetActive(false);
                if (gameManager.buttonPanelSkip != null)
                {
                    gameManager.buttonPanelSkip.SetActive(false);
                }
            }
                timeHide = 0;
            check = false;
        }
    }

    #endregion

    /// <summary>
    /// A paused player leaves vp.time unchanged, but the Update check watches only a playing player,
    /// so this pause is not taken for a stall.
    /// </summary>
    public void FakeVideoStuck()
    {
        vp.Pause();
    }

    #endregion

    public void PartVideoErrorPause(double timeStopped = 0)
    {
        // Sends a stall event with the user id (-1 when none is stored), the part, the step and
        // the video time where playback stopped.
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["userid"] = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        dict["partid"] = DataManager.Instance.getIdPart().ToString();
        dict["stepid"] = this.gameId.ToString();
        dict["time"] = timeStopped.ToString();
        dict.Add("trigger_event", "Part_video_error_pause");
        DataManager.Instance.TrackingForJalnenixServer(dict);
    }

    public void PartVideoContinous(double timeStopped = 0)
    {
        // Sends the same fields once playback resumes, with the resume time in place of the stop
        // time.
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["userid"] = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        dict["partid"] = DataManager.Instance.getIdPart().ToString();
        dict["stepid"] = this.gameId.ToString();
        dict["time"] = timeStopped.ToString();
        dict.Add("trigger_event", "Part_video_error_pause_processed");
        DataManager.Instance.TrackingForJalnenixServer(dict);
    }
}
