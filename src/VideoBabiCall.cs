/*
 * Plays a pre-recorded lesson video call. Start plays an intro clip, reads the lesson ids and asks
 * VideoCallDownloadCtrl for a local video file; when the path arrives, OnGetVideoPathDone builds
 * either a Unity VideoPlayer or an AVProController from a prefab, chosen by platform and remote
 * config. While the Unity player runs, Update samples its time and, if it has stopped moving,
 * swaps in a fresh player on the same file and seeks ahead by the wall-clock time lost. Finishing,
 * or skipping and then confirming in the popup, runs UpPointVideoCall, which updates unlock state
 * in PlayerPrefs, posts a full score and loads the home scene. upPointCoroutine is set on first
 * start and never cleared, so scoring runs at most once per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoBabiCall : MonoBehaviour
{
    /// <summary>
    /// Static and set by GetURLVideo, so the values are shared by all instances and outlive this
    /// one.
    /// </summary>
    public static int idLevel;
    public static int idUnit;
    public static int idLesson;

    /// <summary>
    /// Never assigned in this class, so the local-file error event always reports -1 for the part.
    /// </summary>
    private int idPart = -1;
    private int idStep = -1;
    private string urlVideo = "";
    /// <summary>
    /// Passed to every download request made by this instance.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    
    public GameObject playerPrefab;
    public GameObject avProPlayerPrefab;
    public Transform videoRoot;
    /// <summary>
    /// Used on iOS, on PC, and on Android when the remote config selects the Unity player; mp is
    /// used only on Android when it selects AVPro.
    /// </summary>
    private VideoPlayer vp;
    private AVProController mp;
    public GameObject cam;

    public GameObject groupBtnQuit, groupVideo;

    public GameObject btnSkip, btnEndCall;
    public VideoPlayer vpWait;
    /// <summary>
    /// Start picks one of these for the intro clip based on isLessonL1New.
    /// </summary>
    [SerializeField] private VideoClip normalIntro, introL1New;
    public static bool isLessonL1New = false, isShowCam;
    
    public PopupBabiCallController popUpController;
    public GameObject mCameraWindows;
    [SerializeField] GameObject loading;
    [SerializeField] GameObject loadingError;
    [SerializeField] RectTransform _rectBtnGroup;
    private string mVideoPath;
    
    public static Action<bool> callBackVideoLoaded;
    public static Action<bool> callBackVideoFinished;
    public static Action<bool, string, string, double, int> callBackVideoError;

    private bool isUsingVideoPlayer;
    private bool isUsingMediaPlayer;
    
    /// <summary>
    /// Records which popup button the user pressed, so OnClickExit knows whether to score or just
    /// leave.
    /// </summary>
    private bool isSkipVideo;

    /// <summary>
    /// When true, the skip button is never shown and finishing or exiting also updates
    /// RemindLessonsForFreeUser state.
    /// </summary>
    private bool isOffSkipButton;

    private void Start()
    {
        // On Android with any other config value, both flags are false and OnGetVideoPathDone
        // creates no player.
        isUsingVideoPlayer = Define.isAndroid() && DataManager.Instance.jalnenixRemoteConfig.typeVideoCall == TYPE_VIDEO_CALL.VIDEO_PLAYER_UNITY;
        isUsingMediaPlayer = Define.isAndroid() && DataManager.Instance.jalnenixRemoteConfig.typeVideoCall == TYPE_VIDEO_CALL.MEDIA_PLAYER_AVPRO;
        
        // Forces a portrait 9:16 window from the display height, using integer math: a
        // 1920-pixel-tall display gives 1920 * 9 / 16 = 1080 wide.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
        _rectBtnGroup.offsetMin = new Vector2(_rectBtnGroup.offsetMin.x, 100);
        if (isLessonL1New)
        {
            vpWait.clip =  introL1New;
        }
        else
        {
            vpWait.clip = normalIntro;
        }
        // The intro keeps playing while the download runs; PlayVideoCall or the AVPro loaded
        // callback stops and hides it.
        vpWait.Play();
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        isOffSkipButton = RemindLessonsForFreeUser.UsingOffSkipCallButton();
        _cancellationTokenSource = new CancellationTokenSource();

        // Must run before the URL is built, because it fills urlVideo and idLesson.
        GetURLVideo();
        string tempURL = LocalPathUtils.domain + urlVideo;
        // Read by PlayVideoCall to hold the intro for up to 5 seconds.
        mTimer = 0f;
        VideoCallDownloadCtrl.Instance.GetVideoFilePath(idLesson, tempURL, _cancellationTokenSource, OnGetVideoPathDone).Forget();

        ReferralSocial.Referral.sourceJalnenixCall = ReferralSocial.SOURCE_REFERRAL_JALNENIX_CALL.View_JalnenixCall;
        ReferralSocial.Referral.Tracking_Referral_JalnenixCall_View();
    }

    /// <summary>
    /// Gates the stall check in Update; true only while a prepared Unity player is playing.
    /// </summary>
    private bool isVideoReady;
    /// <summary>
    /// Blocks the stall check while a replacement player is being prepared.
    /// </summary>
    private bool mIsTryingReloadVid;
    private float mTimer;
    private double mPreviousVidTime;
    private bool mIsVideoStuck;
    /// <summary>
    /// Wall-clock time of the stall, used with mCurrentVideoTime to work out where to resume.
    /// </summary>
    private DateTime mTimeVideoStuck;
    private double mCurrentVideoTime;

    /// <summary>
    /// The stalled player's object, kept on screen until its replacement is prepared.
    /// </summary>
    private GameObject oldLiveClassObj;

    /// <summary>
    /// Seconds between playback position samples.
    /// </summary>
    private double mTimeToCheckVideo = 2.5;

    private void Update()
    {
        // Stall checks pause while the VIP share flow is running.
        if(ReferralSocial.Referral.IS_ON_SHARE_JALNENIXCALL && Define.isUserVip() && ReferralSocial.Referral.isStartingShare)
        {
            return;
        }
        if(!isVideoReady || mIsTryingReloadVid){return;}
        mTimer += Time.deltaTime;
        if (!(mTimer >= mTimeToCheckVideo))
        {
           return;
        }
        mTimer = 0f;
            
        // Exact comparison of positions taken 2.5 seconds apart: if the time reads 12.0 at both
        // samples, playback counts as stuck.
        var cVideoTime = vp.time;
        if (cVideoTime == mPreviousVidTime)
        {
            // Only the first detection starts the check; later samples are ignored until
            // mIsVideoStuck is cleared.
            if (!mIsVideoStuck)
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

    private Coroutine reloadCoroutine;
    /// <summary>
    /// Re-checks the position at the end of the frame before acting; if playback has moved, it
    /// clears mIsVideoStuck so Update can detect a later stall.
    /// </summary>
    private IEnumerator CheckVideoStuckAndShowPopup()
    {
        yield return new WaitForEndOfFrame();
        if (mIsVideoStuck && vp.time == mPreviousVidTime)
        {
            OnVideoStucked();
        }
        else
        {
            mIsVideoStuck = false;
            if (reloadCoroutine != null)
            {
                StopCoroutine(reloadCoroutine);
            }
        }
    }

    /// <summary>
    /// Reports the stall position to the tracking server, then starts the player swap.
    /// </summary>
    private void OnVideoStucked()
    {
        JalnenixCallErrorPause(vp.time);
        
        StartCoroutine(DetectVideoStuck());
    }

    private IEnumerator DetectVideoStuck()
    {
        // Stays true until OnVideoPrepared finishes, so Update takes no samples during the swap.
        mIsTryingReloadVid = true;

        oldLiveClassObj = vp.gameObject;
        isVideoReady = false;
        // Resets the sample so the new player's first reading is compared against 0.
        mPreviousVidTime = 0f;
        if (Define.isiOS() || Define.isPC() || isUsingVideoPlayer)
        {
            var videoObj = Instantiate(playerPrefab, videoRoot);
            // At this point vp is still the old player; moving it to first sibling draws it behind
            // the new one.
            vp.transform.SetAsFirstSibling();
            // Unhooked first so stopping the old player cannot trigger EndVideo and scoring.
            vp.loopPointReached -= EndVideo;
            vp.Stop();
            vp = videoObj.GetComponent<VideoPlayer>();
            vp.url = mVideoPath;
            vp.Prepare();
            vp.loopPointReached += EndVideo;
            vp.prepareCompleted += OnVideoPrepared;
        }
        
        yield return new WaitForSeconds(5);
    }

    /// <summary>
    /// Runs when the replacement is prepared; only now is the old player destroyed, so the screen
    /// never goes empty during the swap.
    /// </summary>
    private void OnVideoPrepared(VideoPlayer source)
    {
        Destroy(oldLiveClassObj);
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        isVideoReady = true;
        
        var currentTime = DateTime.Now;
        double allSeconds = (currentTime - mTimeVideoStuck).TotalSeconds;

        // Resumes where a live call would be: stalled at 40.0 s and prepared 3.2 s later gives
        // 40.0 + 3.2 + 1 = 44.2 s.
        var secondEsti = mCurrentVideoTime + allSeconds + 1;
        
        vp.time = secondEsti;
        vp.Play();

        // Sends the resume position to pair with the earlier pause event.
        JalnenixCallContinous(secondEsti);
        
        mIsVideoStuck = false;
        mIsTryingReloadVid = false;
    }

    /// <summary>
    /// Matches VideoPlayer.errorReceived. If the message contains any configured key, it deletes
    /// the local file and requests the download again; OnGetVideoPathDone then builds a new player.
    /// An empty key list ignores all errors.
    /// </summary>
    private void OnVideoErrorReceived(VideoPlayer source, string message)
    {
        if (DataManager.Instance.jalnenixConfigAPI.listErrorKeyVideo.Count == 0)
        {
            return;
        }
        for (int i = 0; i <  DataManager.Instance.jalnenixConfigAPI.listErrorKeyVideo.Count; i++)
        {
            if (message.Contains(DataManager.Instance.jalnenixConfigAPI.listErrorKeyVideo[i]))
            {
                
                if (File.Exists(vp.url))
                {
                    File.Delete(vp.url);
                }

                Debug.LogError("vp url: " + vp.url);
                VideoCallDownloadCtrl.Instance.GetVideoFilePath(idLesson,LocalPathUtils.domain + urlVideo, _cancellationTokenSource, OnGetVideoPathDone).Forget();
                UsingFirebaseAnalytic.instance.TrackingVideoCannotPlay(message);
                // Stops at the first matching key, so a single error triggers at most one
                // re-download.
                return;
            }

            
        }
    }

    /// <summary>
    /// Callback from VideoCallDownloadCtrl. On success it stores the path for later player swaps
    /// and builds the player for the current platform; on failure it shows the error popup.
    /// </summary>
    public void OnGetVideoPathDone(string path, bool result)
    {
        if (result)
        {
            mVideoPath = path;
            if(Define.isiOS() || Define.isPC() || isUsingVideoPlayer)
            {
                GameObject videoObj = Instantiate(playerPrefab, videoRoot);
                vp = videoObj.GetComponent<VideoPlayer>();
                // First sibling draws the video behind the other children of videoRoot.
                vp.transform.SetAsFirstSibling();
                vp.transform.SetAsFirstSibling();
                StartCoroutine(PlayVideoCall());
            }
            else if (isUsingMediaPlayer)
            {
                var videoObj = Instantiate(avProPlayerPrefab, videoRoot);
                this.mp = videoObj.GetComponent<AVProController>();
                // The AVPro controller loads and plays by itself; the registered callbacks replace
                // PlayVideoCall's role on this path.
                this.mp.SetUrlPathLocal(path, true);
                this.mp.RegisterCallBackVideoLoaded(CallBackVideoLoadAVPRo);
                this.mp.RegisterCallBackVideoFinished(CallBackVideoFinishAVPRo);
                this.mp.RegisterCallBackVideoError(CallBackVideoErrorAVPro);
            }
        }
        else
        {
            popUpController.ShowPopupError();
        }
    }

    /// <summary>
    /// Swaps the intro for the video only when loading succeeded; the loading overlay is hidden
    /// either way.
    /// </summary>
    private void CallBackVideoLoadAVPRo(bool isCallBack)
    {
        if(isCallBack)
        {
            vpWait.Stop();
            vpWait.gameObject.SetActive(false);
            groupBtnQuit.SetActive(true);
        }
        loading.SetActive(false);
    }

    private void CallBackVideoFinishAVPRo(bool isFinished)
    {
        // Same once-only guard as EndVideo, so a second finish event does not post the score
        // again.
        if(isFinished && upPointCoroutine == null)
        {
            upPointCoroutine = StartCoroutine(UpPointVideoCall());
        }

    }

    /// <summary>
    /// Builds a new AVPro player and seeks it to the time and frame reported with the error, so
    /// playback resumes where it failed.
    /// </summary>
    private void CallBackVideoErrorAVPro(bool isCallBack, string streamURL, string pathLocalURL, double timeSeek, int frameSeek)
    {
        if(isCallBack)
        {
            ShowLoading(true);
            var videoObj = Instantiate(avProPlayerPrefab, videoRoot);
            this.mp = videoObj.GetComponent<AVProController>();
            this.mp.transform.SetAsFirstSibling();
            while (string.IsNullOrEmpty(pathLocalURL))
            {
                return;
            }
            this.mp.SetUrlPathLocal(pathLocalURL, true);
            this.mp.Seek(timeSeek, frameSeek);
            this.mp.RegisterCallBackVideoLoaded(CallBackVideoLoadAVPRo);
            this.mp.RegisterCallBackVideoFinished(CallBackVideoFinishAVPRo);
            this.mp.RegisterCallBackVideoError(CallBackVideoErrorAVPro);
        }
    }

    /// <summary>
    /// Copies the lesson context from DataManager. idLevel comes from getIdLevel(), while
    /// UpPointVideoCall reads jalnenixKeyInt.idLevel.
    /// </summary>
    private void GetURLVideo()
    {
        urlVideo = DataManager.Instance.jalnenixKeyString.urlIxtaNixCall;
        idLevel = DataManager.Instance.getIdLevel();
        idLesson = DataManager.Instance.jalnenixKeyInt.idLesson;
        idStep = DataManager.Instance.jalnenixKeyInt.idStep;
        idUnit = DataManager.Instance.jalnenixKeyInt.idUnit;
    }

    IEnumerator PlayVideoCall()
    {
        // mTimer only advances in Update after isVideoReady is true, so on first play it is still
        // 0 and the intro runs the full 5 seconds.
        if (mTimer <= 5f)
        {
            float timeLeft = 5 - mTimer;
            timeLeft = Mathf.Clamp(timeLeft, 0, 5);
            yield return new WaitForSeconds(timeLeft);
        }
        vp.url = mVideoPath;
        vp.Prepare();
        vp.loopPointReached += EndVideo;

        // Runs alongside preparation and reports a load error if the file is still not prepared
        // after 10 seconds.
        StartCoroutine(SendTrackingErrorLoadFile());
        
        // The quit buttons and video appear only after preparation; until then the intro stays on
        // screen.
        yield return new WaitUntil(() => vp.isPrepared);
        vp.Play();
        isVideoReady = true;
        vpWait.Stop();
        vpWait.gameObject.SetActive(false);
        groupBtnQuit.SetActive(true);
    }

    private bool isShowWebcamByVersionOS()
    {
        try
        {
            // Strips an "ios" prefix before parsing: "iOS 15.1" becomes "15.1".
            Version osVersion = new Version(Define.getOSVersion().ToLower().Replace("ios", "").Trim());
            // Returns false when the required version is at or above the device's: with a
            // requirement of 14.0, OS 13.5 gives false and OS 15.1 gives true. A version string
            // that cannot be parsed gives true.
            if (new Version(DataManager.Instance.jalnenixRemoteConfig.osWebcamRequire).CompareTo(osVersion) >= 0)
            {
                return false;
            }
            return true;
        }
        catch (Exception)
        {
            return true;
        }
    }

    private Coroutine upPointCoroutine;
    /// <summary>
    /// Handler for loopPointReached on the Unity player; scores once when the video reaches its
    /// end.
    /// </summary>
    private void EndVideo(VideoPlayer vp)
    {
        if (upPointCoroutine == null)
        {
            upPointCoroutine = StartCoroutine(UpPointVideoCall());
            if (isOffSkipButton)
            {
                RemindLessonsForFreeUser.L1NewUpPointFake().Forget();
            }
                
        }
    }

    public void OnClickBtn2()
    {
        // On the Unity path, taps only show buttons while the video is playing; on the AVPro path
        // they always do.
        if (Define.isiOS() || Define.isPC() || isUsingVideoPlayer)
        {
            if (vp.isPlaying)
            {
                StartCoroutine(ShowActionButtons());
            } 
        }
        else if(isUsingMediaPlayer)
        {
            StartCoroutine(ShowActionButtons());
        }
        
    }

    public void OnClickTypeBtn(bool isSkip)
    {
        // Remembered so OnClickExit, called from the popup, knows which action was chosen.
        isSkipVideo = isSkip;
        popUpController.ShowPopupQuit(isSkip);
        if(isSkip)
        {
            UsingFirebaseAnalytic.instance.JalnenixCallSkipPopup();
        }
        else
        {
            UsingFirebaseAnalytic.instance.JalnenixCallExitPopup();
        }
    }

    /// <summary>
    /// Shows the buttons for 3 seconds. Each tap starts its own timer, so with repeated taps the
    /// earliest timer hides them.
    /// </summary>
    IEnumerator ShowActionButtons()
    { 
        if(!isOffSkipButton)
        {
            btnSkip.SetActive(true); 
        }
        
        btnEndCall.SetActive(true);
        yield return new WaitForSeconds(3f);
        if (btnSkip.activeSelf)
        {
            btnSkip.SetActive(false);
        }

        if (btnEndCall.activeSelf)
        {
            btnEndCall.SetActive(false);
        }
    }
    
    public void OnClickExit()
    {
        // Skip reports the playback position and scores the lesson as finished; plain exit reports
        // the position and goes home without scoring.
        if (isSkipVideo)
        {
            if (upPointCoroutine == null)
            {
                if (Define.isiOS() || Define.isPC() || isUsingVideoPlayer)
                {
                    UsingFirebaseAnalytic.instance.JalnenixCallSkip(vp.time);
                }
                else if (isUsingMediaPlayer)
                {
                    UsingFirebaseAnalytic.instance.JalnenixCallSkip(mp.getTimeIsPlaying());
                }
                upPointCoroutine = StartCoroutine(UpPointVideoCall());
            }
        }
        else
        {
            
            if (Define.isiOS() || Define.isPC() || isUsingVideoPlayer)
            {
                UsingFirebaseAnalytic.instance.JalnenixCallExit(vp.time);
            }
            else if (isUsingMediaPlayer)
            {
                UsingFirebaseAnalytic.instance.JalnenixCallExit(mp.getTimeIsPlaying());
            }

            if (isOffSkipButton)
            {
                RemindLessonsForFreeUser.SetBackFromFisrtBabiCallValue(true);
            }
            ToHomeScene();

        }
    }

    public void OnClickContimue()
    {
        popUpController.HidePanelPopup();
    }

    public void QuitApproved()
    {
        ToHomeScene();
    }

    /// <summary>
    /// Order matters: CalculateUnlockLessons runs before the score is posted, and CalAvgPoint must
    /// rebuild upPoint.steps before it is serialized into content.
    /// </summary>
    IEnumerator UpPointVideoCall()
    {
        CalculateUnlockLessons();
        string childId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        string levelId = DataManager.Instance.jalnenixKeyInt.idLevel.ToString();
        string unitId = DataManager.Instance.jalnenixKeyInt.idUnit.ToString();
        string lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        string partId = DataManager.Instance.jalnenixKeyInt.idPart.ToString();
        float score = CalAvgPoint();
        string steps = score.ToString();
        // The key joins the ids as strings: level "3", unit "12", lesson "45" give "31245".
        VideoCallData.SetPointData(levelId, lessonId, levelId+unitId+lessonId, 100f);
        string content = Newtonsoft.Json.JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
        // -1 sends no sticker; a real value is sent only when the lesson id is positive and not
        // yet completed.
        int unpinedSticker = -1;
        if (idLesson > 0 && !APIRequest.instance.IsCompleteLessonFromId(lessonId))
        {
            unpinedSticker = LocalStickerProfile.Instance.mUnpinedSticker;
            if (isOffSkipButton)
            {
                VideoCallData.SetUnpinedStickerStatus(true);
            }
        }
        // Not awaited: the home scene loads 1.5 seconds later whatever the request's result.
        StartCoroutine(APIRequest.instance.ApiUpPointClass(childId, token, levelId, unitId, lessonId, partId, steps, content, idUser, unpinedSticker, EndUpPoint));
        yield return new WaitForSeconds(1.5f);
        ToHomeScene();
    }

    /// <summary>
    /// Updates unlock state for the lesson just finished. Both branches act only when the lesson
    /// was not completed before. They mark the unit complete, unlock a sticker, and, if the next
    /// unit in allUnit still has unfinished lessons (its last lesson is not counted), may stamp
    /// today's date under TimeEndUnlock plus the level id. Dates use DateTime.Now.Date formatted
    /// with the current culture.
    /// </summary>
    private void CalculateUnlockLessons()
    {        
        int unitIdLastRemote = APIRequest.instance.allUnit.data.Count - 1; //last unit remote index
        int lessonLastRemoteIndex = APIRequest.instance.allUnit.data[unitIdLastRemote].lessons.Count - 1;
        int lastRemoteLessonId = APIRequest.instance.allUnit.data[unitIdLastRemote].lessons[lessonLastRemoteIndex].id;

        bool isCompleteLesson = false;
        isCompleteLesson = APIRequest.instance.IsCompleteLessonFromId(idLesson.ToString());

        if (APIRequest.instance.IsVIPUser())
        {
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;

            // VIP users skip all of this for the last lesson of the last remote unit.
            if (idLesson != lastRemoteLessonId && !isCompleteLesson)
            {
                Unit unitComplete = APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);
                string nameUnit = unitComplete.info.name.ToUpper();
                UsingFirebaseAnalytic.instance.CompletedUnit(nameUnit, unitComplete.info.unitCode);
                LocalStickerProfile.Instance.DoUnlockSticker();
                StickerManager.Instance.mIsUnlockStickerFromBabiCall = true;
                int unitIdComplete = APIRequest.instance.allUnit.data.FindIndex(b => b.info.id == idUnit);

                // Completing the first unit on level 1 marks the trial as done.
                if (unitIdComplete == 0 && DataManager.Instance.getLevel() == 1)
                {
                    PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                    UsingFirebaseAnalytic.instance.CompletedTrialUnit();
                }

                Unit unitNext = APIRequest.instance.allUnit.data[unitIdComplete + 1];

                int numOfLessonNextUnit = 0;
                // Counts completed lessons among all but the last lesson of the next unit.
                for(int i = 0; i < unitNext.lessons.Count - 1; i++)
                {
                    if (APIRequest.instance.IsCompleteLessonFromId(unitNext.lessons[i].id.ToString()))
                    {
                        numOfLessonNextUnit++;
                    }
                }

                if (numOfLessonNextUnit < unitNext.lessons.Count - 1)
                {
                    string keyTimeShow = "TimeStartUnlock" + idLevel.ToString();
                    string keyTimeHide = "TimeEndUnlock" + idLevel.ToString();

                    if (DataManager.Instance.getLevel() > 1)
                    {
                        if (unitIdComplete % 2 == 1)
                        {
                            // The end date is written only once, and only after a start date
                            // exists.
                            if(string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeHide,"")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeShow, "")))
                            {
                                var d = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyTimeHide, d.ToString());
                            }
                        }
                    }
                    else
                    {
                        // On level 1, only odd unit indices above 5 qualify: 7 does, 5 does not.
                        if (unitIdComplete % 2 == 1 && unitIdComplete > 5)
                        {
                            if(string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeHide, "")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeShow, "")))
                            {
                                var d = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyTimeHide, d.ToString());
                            }
                        }
                    }

                }
            }
        }
        else
        {
            string keyIndex = "IndexPartMax" + idLevel.ToString();
            string keyTimeShow = "TimeStartUnlock" + idLevel.ToString();
            string keyTimeHide = "TimeEndUnlock" + idLevel.ToString();
            string keyTimeShowPart = "TimeUnlockPart" + idLevel.ToString();
            if (!isCompleteLesson)
            {
                // Non-VIP users open one more part per new lesson, counted in IndexPartMax, once
                // the trial is done or on any level id other than 24.
                if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1 || DataManager.Instance.getIdLevel() != 24)
                {
                    int indexUnlock = PlayerPrefs.GetInt(keyIndex, 0) + 1;

                    PlayerPrefs.SetInt(keyIndex, indexUnlock);

                    var d = DateTime.Now.Date;
                    PlayerPrefs.SetString(keyTimeShowPart, d.ToString());
                }
            }


            if (!isCompleteLesson)
            {
                Unit unitComplete = APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);

                string nameUnit = unitComplete.info.name.ToUpper();
                UsingFirebaseAnalytic.instance.CompletedUnit(nameUnit, unitComplete.info.unitCode);
                LocalStickerProfile.Instance.DoUnlockSticker();
                StickerManager.Instance.mIsUnlockStickerFromBabiCall = true;
                int unitIdComplete = APIRequest.instance.allUnit.data.FindIndex(b => b.info.id == idUnit);

                if (unitIdComplete == 0 && DataManager.Instance.getLevel() == 1)
                {
                    PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                    var d = DateTime.Now.Date;
                    PlayerPrefs.SetString("TimeUnlockUnitTraial", d.ToString());

                    // Finishing the trial unit sets the part index straight to 2, overwriting the
                    // increment above.
                    PlayerPrefs.SetInt(keyIndex, 2);
                    PlayerPrefs.SetString(keyTimeShowPart, d.ToString());
                    UsingFirebaseAnalytic.instance.CompletedTrialUnit();
                }

                Unit unitNext = APIRequest.instance.allUnit.data[unitIdComplete + 1];

                int numOfLessonNextUnit = 0;
                for (int i = 0; i < unitNext.lessons.Count - 1; i++)
                {
                    if (APIRequest.instance.IsCompleteLessonFromId(unitNext.lessons[i].id.ToString()))
                    {
                        numOfLessonNextUnit++;
                    }
                }

                if (numOfLessonNextUnit < unitNext.lessons.Count - 1)
                {
                    // Decides whether the parent gate is shown next: off for the Thai version or
                    // when isIgnoreParentGate is set, otherwise on.
                    if (Define.isThailanVersion())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                    else
                    {
                        if (DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate)
                        {
                            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                        }
                        else
                        {
                            DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                        }
                    }
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = true;

                    if (DataManager.Instance.getLevel() > 1)
                    {
                        if (unitIdComplete % 2 == 1)
                        {
                            if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeHide, "")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeShow, "")))
                            {
                                var d = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyTimeHide, d.ToString());
                            }
                        }
                    }
                    else
                    {
                        if (unitIdComplete % 2 == 1 && unitIdComplete > 5)
                        {
                            if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeHide, "")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(keyTimeShow, "")))
                            {
                                var d = DateTime.Now.Date;
                                PlayerPrefs.SetString(keyTimeHide, d.ToString());
                            }
                        }
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Callback from ApiUpPointClass; shows the loading overlay only on success and does nothing on
    /// failure.
    /// </summary>
    private void EndUpPoint(bool result, string res2)
    {
        if(result)
        {
            loading.SetActive(true);
        }
    }

    /// <summary>
    /// Replaces the shared upPoint with a single step keyed by idStep at 100 points, and always
    /// returns 100.
    /// </summary>
    private float CalAvgPoint()
    {
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();
        StepInfo stepInfo = new StepInfo();
        stepInfo.point = 100;
        APIRequest.instance.upPoint.steps.Add(idStep.ToString(), stepInfo);
        return 100;
    }

    /// <summary>
    /// Hides any popup and shows loading before the scene switch.
    /// </summary>
    private void ToHomeScene()
    {
        popUpController.HidePanelPopup();
        loading.SetActive(true);
        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_HOME);    
    }

    IEnumerator SendTrackingErrorLoadFile()
    {
        yield return new WaitForSeconds(10);
        // Checked once, 10 seconds after PlayVideoCall starts preparing.
        if (vp != null && !vp.isPrepared)
        {
            JalnenixCallLocalFileLoadError();
        }
    }
    /// <summary>
    /// Paired with JalnenixCallContinous: same keys, different trigger_event, so a stall and its
    /// recovery can be matched by lesson and time.
    /// </summary>
    public void JalnenixCallErrorPause(double timeStopped = 0)
    {
        Dictionary<string, string> dictBase = new Dictionary<string, string>();
        dictBase["userid"] = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        dictBase["lessonid"] = idLesson + "";
        dictBase["time"] = timeStopped.ToString();
        dictBase.Add("trigger_event", "Video_call_error_pause");
        DataManager.Instance.TrackingForJalnenixServer(dictBase);
    }
    public void JalnenixCallContinous(double timeStopped = 0)
    {
        Dictionary<string, string> dictBase = new Dictionary<string, string>();
        dictBase["userid"] = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        dictBase["lessonid"] = idLesson + "";
        dictBase["time"] = timeStopped.ToString();
        dictBase.Add("trigger_event", "Video_call_error_pause_processed");
        DataManager.Instance.TrackingForJalnenixServer(dictBase);
    }

    /// <summary>
    /// Toggles the error overlay, not the plain loading overlay.
    /// </summary>
    public void ShowLoading(bool isShow)
    {
        loadingError.SetActive(isShow);
    }

    public void TestEror()
    {
        mp.TestError();
    }

    public void JalnenixCallLocalFileLoadError()
    {
        Dictionary<string, string> dictBase = new Dictionary<string, string>();
        dictBase["profileid"] = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        dictBase["lessonid"] = idLesson+"";
        dictBase["partid"] = idPart+"";
        dictBase.Add("trigger_event", "video_call_local_down_error");
        DataManager.Instance.TrackingForJalnenixServer(dictBase);
    }
}
