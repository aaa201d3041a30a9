/*
 * Plays a timed lesson over a streamed video and shows mini-games and ranking panels at set points
 * in the video. It prepares the video from a primary URL with a fallback and seeks to a start time
 * supplied by the server. Three repeating timers then check connectivity, fetch reactions every 10
 * s, and once a second show a game or its ranking when the video clock reaches its time. Update
 * watches for a frozen video clock, and a stall that persists leads to up to two reloads into a
 * fresh player, which resume at a time extrapolated from the wall clock. When the video ends, the
 * collected scores are averaged into a cup panel, and then the app either quits or loads another
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using IxtaNix;
using Benefit;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Video;
using Debug = UnityEngine.Debug;
using Game_1_Demo;
using MiniGameFrameWork;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Define;
using Coffee.UIEffects;

public class LiveClassControler : MonoBehaviour
{
    [SerializeField] private GameObject _loading;
    [SerializeField] private GameObject _loadingCircle;
    public GameObject EffectHoa;
    public GameObject ItemLike;
    public GameObject ParentItemLike;

    public  GameObject ParentUI;
    public GameObject TopScore;
    public Image[] ListImgTopScore;

    public GameObject VideoLiveClassParent;
    public GameObject PanelXepHangPrefab;
    public GameObject Video;
    public GameObject listGameObject;

    /// <summary>
    /// Parallel lists filled in StartGameLiveClass, where index i in each refers to the same game.
    /// The two step indexes walk through them in order.
    /// </summary>
    public List<int> listAppearanceTime = new List<int>();
    public List<int> listRankingTime = new List<int>();
    public List<GameObject> listGame = new List<GameObject>();

    public GameObject popupErrorInternet;
    public GameObject mPopupFakeServerError;
    /// <summary>
    /// Gates the game/ranking scheduler, the stall check and the clock text. It is false until the
    /// first prepare succeeds, during a reload, and after the video ends.
    /// </summary>
    private bool isVideoReady;
    private bool isShowErrorConnectServerWhenStart;

    private CancellationTokenSource _cancellationTokenSource;

    private GameObject VideoLiveClass;
    private VideoPlayer vp;

    public AudioClip GoodJob;
    public AudioClip Perfect;
    public AudioClip Excelient;
    public Tween[] tweenCountDown = new Tween[2];
    private float timeLeft = 10f;

    public GameObject btnPause;
    public GameObject TitlePause;
    public Text TextTitleLiveClass;

    public Text TextTime;
    public GameObject AvataUser;
    public Text textNumberOfFlower;
    private int numberOfFlower;
    public GameObject Progress;
    private double maxTimeVideo;
    public GameObject ImgLive;
    public GameObject PanelFinalLiveClass;
    public GameObject panelVAS;
    /// <summary>
    /// Running total of the scores submitted from ranking panels. AddPanelFinalLiveClass divides it
    /// by numberGameLiveClass, which counts those submissions.
    /// </summary>
    private float scoreLiveClass;
    private float numberGameLiveClass;

    public GameObject mLoadingIcon;
    public GameObject mLoadingTxt;
    public GameObject mShadowBGVid;
    public GameObject Canvas2;

    private bool showVASPanel;

    private double mTimeToCheckVideo = 2.5; // every 2.5s we check "is video not playing?"
    private int mNumOfTryReloadWhilePlaying;
    private GameObject oldLiveClassObj;
    /// <summary>
    /// True while DetectVideoStuck is replacing the player, which suspends the stall check in
    /// Update. OnVideoPrepared clears it.
    /// </summary>
    private bool mIsTryingReloadVid;

    /// <summary>
    /// Next game to show and next ranking to show. They are advanced by ShowGameOrRanking and
    /// recomputed in OnApplicationPause.
    /// </summary>
    private int mStepGameIndex;
    private int mStepRankIndex;
    /// <summary>
    /// Last sampled vp.time and the seconds accumulated since the last sample. Update compares each
    /// new sample with the last one to spot a frozen clock.
    /// </summary>
    private double mPreviousVidTime;
    private double mCheckVidTimer;

    /// <summary>
    /// Set when a frozen clock is first seen and cleared by the delayed recheck, so only one
    /// recheck is pending at a time.
    /// </summary>
    private bool mIsVideoStuck;

    /// <summary>
    /// True while the countdown bar is draining. Update lowers it each frame until it reaches zero.
    /// </summary>
    private bool mProcessIsShowing;

    private void Start()
    {
        mLoadingIcon.SetActive(false);
        _cancellationTokenSource = new CancellationTokenSource();
        // An async method runs synchronously up to its first await, and StartGameLiveClass creates
        // vp before it awaits. So vp is already set when the error handler below is attached.
        StartGameLiveClass().Forget();

        // Connectivity is checked after 1 s and then every 2 s, reactions every 10 s from 10 s,
        // and the game/ranking scheduler every second from 1 s.
        InvokeRepeating(nameof(ShowErrorInternet), 1f, 2f);
        InvokeRepeating(nameof(GetReactInfo), 10f, 10f);
        InvokeRepeating(nameof(ShowGameOrRanking), 1f, 1f);

        if (vp)
        {
            vp.errorReceived += VideoEventCB;
        }

        Progress.SetActive(false);

        mLoadingTxt.GetComponent<TMPro.TextMeshProUGUI>().text = "Đang kết nối lại. Vui lòng chờ...";
    }

    private void ShowGameOrRanking()
    {
        if (isVideoReady)
        {
            // A game is due once the whole-second video time reaches its appearance time. With
            // appearance 30 and ranking 45, the game is shown at vp.time 30.4. If playback is
            // already at 50, the else branch skips the game instead.
            if (mStepGameIndex < listAppearanceTime.Count && listAppearanceTime[mStepGameIndex] <= (int)vp.time)
            {
                // This compares against the ranking time at mStepRankIndex, so it depends on the
                // rank step pointing at the same game as the game step.
                if (vp.time < listRankingTime[mStepRankIndex])
                {
                    // Clearing the score and game ID means the ranking panel for this step sees
                    // only what this game records.
                    DataManager.Instance.ixtaNixConfig.scroreLiveClass = 0;
                    DataManager.Instance.ixtaNixConfig.GameIdLiveClass = 0;
                    listGame[mStepGameIndex].SetActive(true);

                    // The countdown length depends on the game's component: 10 s for
                    // BindingDatasGame1 or EduMiniGame, 13 s for a GameSpeechController on the
                    // first child. If several match, the last ActiveProcess call sets the bar.
                    if (listGame[mStepGameIndex].gameObject.GetComponent<BindingDatasGame1>() != null)
                    {
                        mProcessIsShowing = true;
                        ActiveProcess(true, 10f);
                    }
                    if (listGame[mStepGameIndex].gameObject.transform.GetChild(0).GetComponent<GameSpeechController>() != null)
                    {
                        mProcessIsShowing = true;
                        ActiveProcess(true, 13f);
                    }

                    var gameISpeak = listGame[mStepGameIndex].gameObject.GetComponent<GameISpeakManager>();
                    if (gameISpeak != null)
                    {
                        gameISpeak.isShowGuide = false;
                    }

                    var eduGame = listGame[mStepGameIndex].gameObject.GetComponent<EduMiniGame>();
                    if (eduGame != null)
                    {
                        mProcessIsShowing = true;
                        ActiveProcess(true, 10f);
                        eduGame.mLimitTime = 10f;
                        eduGame.mStartShowCountdownTime = 999f;
                        // A nonzero game ID makes AddPanelRanking submit the score.
                        // isShowEffectStar makes it show the star step.
                        DataManager.Instance.ixtaNixConfig.GameIdLiveClass = eduGame.GetGameID();
                        DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
                        eduGame.StartIntro();
                    }

                    // Advancing only after activation means each game is shown once, on the first
                    // tick at or after its time.
                    mStepGameIndex++;
                }
                else
                {
                    // Playback jumped past this game's ranking time, so every game up to the
                    // current step is hidden and the step moves on. With 3 games at step 2, it
                    // moves to 3, past the last game, and the ranking step moves with it.
                    int gameCount = listGame.Count;
                    for (int i = 0; i <= mStepGameIndex; i++)
                    {
                        if (mStepGameIndex < gameCount)
                        {
                            listGame[i].SetActive(false);
                        }
                    }

                    mStepGameIndex++;
                    // The clamp keeps the index at most the game count, so it can move past the
                    // last game.
                    mStepGameIndex = Mathf.Clamp(mStepGameIndex, 0, gameCount);
                    mStepRankIndex++;
                    return;
                }
            }

            // Rankings are checked in the same tick after the game check. Each ranking time starts
            // one AddPanelRanking coroutine and advances the rank step, so it fires only once.
            if (mStepRankIndex < listRankingTime.Count && listRankingTime[mStepRankIndex] <= (int)vp.time)
            {
                if (DataManager.Instance.ixtaNixConfig.GameIdLiveClass.ToString() != "")
                {
                    StartCoroutine(AddPanelRanking());
                    mStepRankIndex++;
                }
            }
        }
    }

    private void IsShowVASPanel()
    {
        if (showVASPanel == true)
        {
            // Fires on the tick whose whole-second video time equals the commercial start time.
            // The flag is cleared first so that only one panel is created.
            if (APIRequest.instance.dataGameLiveClass.data.info.startTimeCommercial == (int)vp.time)
            {
                showVASPanel = false;
                InitVASPanel();
            }
        }
    }

    private void InitVASPanel()
    {
        GameObject panel = Instantiate(panelVAS, ParentUI.transform);
        panel.GetComponent<PanelRegisterVAS>().Init(true);
    }

    public void VideoEventCB(VideoPlayer source, string message)
    {
        Debug.Log("LiveClass log: Video get error: " + message);
    }

    private void ShowErrorInternet()
    {
        // This runs every 2 s. An open popup also suspends the stall check in Update and makes
        // OnVideoStucked return without reloading.
        if (!CheckInternetConnection.CheckConnectionNow())
        {
            popupErrorInternet.SetActive(true);
            vp.Stop();
        }
    }

    public void OnClickErrorInternetPopup(int typePopup)
    {
        // Analytics are logged only for popup type 1 raised by the start-up server error. Every
        // call then quits the application.
        if (typePopup == 1)
        {
            if (isShowErrorConnectServerWhenStart == true)
            {
                UsingFirebaseAnalytic.instance.ClickConfirm_FromPopupErrorsLiveClass();
            }
        }
        Application.Quit();
    }

    private double mCurrentVideoTime;
    private void Update()
    {
        if (isVideoReady)
        {
            // The stall check pauses while the internet popup is up or a reload is in progress.
            // Otherwise a stopped or replaced player would be read as another stall.
            if (!popupErrorInternet.activeSelf && !mIsTryingReloadVid)
            {
                mCheckVidTimer += Time.deltaTime;

                if (mCheckVidTimer >= mTimeToCheckVideo)
                {
                    mCheckVidTimer = 0;

                    // An exact match means the clock did not move in 2.5 s. For example, samples
                    // of 12.0 and then 12.0 again count as stuck. mPreviousVidTime is not updated
                    // in this branch, so the recheck compares against the same value.
                    if (vp.time == mPreviousVidTime)
                    {
                        if (!mIsVideoStuck)
                        {
                            // The wall time and video time at detection let a later reload resume
                            // at the position where playback should be by then.
                            mTimeVideoStuck = DateTime.Now;
                            mCurrentVideoTime = vp.time;
                            mIsVideoStuck = true;
                            
                            mLoadingIcon.SetActive(true);
                            mLoadingTxt.SetActive(true);
                            
                            // The stall must still hold 6 s later before a reload is tried.
                            // Movement in between only hides the indicators.
                            Invoke(nameof(CheckVideoStuckAndShowPopup), 6f);
                        }
                    }
                    else
                    {
                        // The clock moved, so this becomes the new reference and any stall
                        // indicator is hidden.
                        mPreviousVidTime = vp.time;
                        
                        mLoadingIcon.SetActive(false);
                        mLoadingTxt.SetActive(false);
                    }
                }
            }
        }

        if (isVideoReady)
        {
            TextTime.text = GetTimeMoveStr(vp.time);
        }

        // The bar drains by frame time, clamped to 0–20. A 10 s bar reaches 0 after about 10 s of
        // frames, which hides it and ends the countdown. Both child sliders are kept equal.
        if(mProcessIsShowing)
        {
            float value = Progress.transform.GetChild(0).GetComponent<Slider>().value;
            value -= Time.deltaTime;
            value = Mathf.Clamp(value, 0f, 20f);
            if (value == 0)
            {
                ActiveProcess(false, 0f);
                mProcessIsShowing = false;
                return;
            }
            Progress.transform.GetChild(0).GetComponent<Slider>().value = value;
            Progress.transform.GetChild(1).GetComponent<Slider>().value = value;
        }
    }

    private void CheckVideoStuckAndShowPopup()
    {
        // Cleared first so that a later freeze can schedule a new recheck.
        mIsVideoStuck = false;
        // The clock is still at the pre-stall sample and no internet popup is up, so this is
        // treated as a real stall.
        if (vp.time == mPreviousVidTime && !popupErrorInternet.activeSelf)
        {
            OnVideoStucked();
            vp.Stop();
        }
        else
        {
            mLoadingIcon.SetActive(false);
            mLoadingTxt.SetActive(false);
        }
    }

    /// <summary>
    /// Sets both child sliders to a full bar of totalTime seconds. Update and OnApplicationPause
    /// then count them down. A call with false and 0 hides the bar.
    /// </summary>
    private void ActiveProcess(bool isActive, float totalTime)
    {
        Progress.SetActive(isActive);
        Progress.transform.GetChild(0).GetComponent<Slider>().maxValue = totalTime;
        Progress.transform.GetChild(0).GetComponent<Slider>().value = totalTime;
        Progress.transform.GetChild(1).GetComponent<Slider>().maxValue = totalTime;
        Progress.transform.GetChild(1).GetComponent<Slider>().value = totalTime;
    }

    private DateTime timePause;
    private DateTime timeCurrent;
    private DateTime mTimeVideoStuck;
    private double videoTime;
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // On pause, the wall clock and the video position are recorded. On resume, the video
            // is moved forward by the time spent away so it stays on the shared timeline.
            timePause = DateTime.Now;
            videoTime = vp.time;
        }
        else
        {
            timeCurrent = DateTime.Now;
            var timeAppPause = timeCurrent - timePause;
            float timePauseTotal = (float)timeAppPause.TotalSeconds;
            // For example, pausing at 100 s for 25 s seeks the video to 125 s.
            vp.time = videoTime + timePauseTotal;

            // The countdown also loses the paused seconds: 8 s left with a 5 s pause leaves 3 s.
            if (mProcessIsShowing == true)
            {
                float value = Progress.transform.GetChild(0).GetComponent<Slider>().value;
                value -= timePauseTotal;
                value = Mathf.Clamp(value, 0f, 20f);
                Progress.transform.GetChild(0).GetComponent<Slider>().value = value;
                Progress.transform.GetChild(1).GetComponent<Slider>().value = value;
            }

            // Walks backward to the last appearance time already passed and points the game step
            // just after it. With times 30, 90, 150 and a resume at 125, i is 1 and the step
            // becomes 2. If none has passed, the step is unchanged. The clamp here is Count − 1.
            int gameCount = listAppearanceTime.Count - 1;
            for (int i = gameCount; i >= 0; i--)
            {
                if (videoTime + timePauseTotal > listAppearanceTime[i])
                {
                    mStepGameIndex = i + 1;
                    mStepGameIndex = Mathf.Clamp(mStepGameIndex, 0, gameCount);
                    break;
                }
            }

            // The rank step is rebuilt the same way from the ranking times, clamped to Count − 1.
            int rankingCount = listRankingTime.Count - 1;
            for (int i = rankingCount; i >= 0; i--)
            {
                if (videoTime + timePauseTotal > listRankingTime[i])
                {
                    mStepRankIndex = i + 1;
                    mStepRankIndex = Mathf.Clamp(mStepRankIndex, 0, rankingCount);
                    break;
                }
            }

            // Games whose ranking step has been passed are hidden.
            for (int i = 0; i < mStepRankIndex; i++)
            {
                listGame[i].SetActive(false);
            }
        }
    }

    private float m_LastPressTime;
    private float m_PressDelay = 0.5f;

    public void OnClickButtonTangHoa()
    {
        // A 0.5 s debounce on unscaled time. A press at 3.0 s is taken, one at 3.3 s is ignored,
        // and one at 3.6 s is taken. Unscaled time keeps the debounce working when timeScale
        // changes.
        if (m_LastPressTime + m_PressDelay > Time.unscaledTime)
        {
            return;
        }
        m_LastPressTime = Time.unscaledTime;

        StartCoroutine(DelayTimeTangHoa());
    }

    private IEnumerator DelayTimeTangHoa()
    {
        // The reaction request and the effect start in the same frame.
        StartCoroutine(APIRequest.instance.ApiPushReact(DataManager.Instance.jalnenixKeyProfile.token, DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS, DataManager.Instance.jalnenixKeyProfile.profileid, DataManager.Instance.ixtaNixConfig.mIdTopicLiveClass));
        Instantiate(EffectHoa, gameObject.transform);
        yield return new WaitForSeconds(0.5f);
    }

    public void OnClickItemVote()
    {
        Instantiate(ItemLike, ParentItemLike.transform);
    }

    private IEnumerator AddPanelRanking()
    {
        var PanelXepHang = Instantiate(PanelXepHangPrefab, ParentUI.transform);
        // Set when an EduMiniGame was started for this step. Only then is the star step shown and
        // a score possibly submitted.
        if (DataManager.Instance.jalnenixKeyBool.isShowEffectStar)
        {
            PanelXepHang.GetComponent<PanelXepHangLiveClass>().step1.SetActive(true);
            // A game ID of 0 means no game recorded a result since the reset in ShowGameOrRanking,
            // so nothing is submitted or counted. EndUpPoint ignores the reply.
            if (DataManager.Instance.ixtaNixConfig.GameIdLiveClass != 0)
            {
                scoreLiveClass += DataManager.Instance.ixtaNixConfig.scroreLiveClass;
                numberGameLiveClass++;
                StartCoroutine(APIRequest.instance.ApiUpPointLiveClass(DataManager.Instance.jalnenixKeyProfile.profileid,
                    DataManager.Instance.jalnenixKeyProfile.userId,
                    DataManager.Instance.jalnenixKeyProfile.token,
                    DataManager.Instance.ixtaNixConfig.mIdTopicLiveClass,
                    DataManager.Instance.ixtaNixConfig.GameIdLiveClass.ToString(),
                    DataManager.Instance.ixtaNixConfig.scroreLiveClass.ToString(),
                    DataManager.Instance.ixtaNixConfig.timeLiveClass.ToString(), EndUpPoint));

                // Analytics for the score are sent only in non-native builds.
                if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
                {
                    UsingFirebaseAnalytic.instance.UpPointLiveClass(DataManager.Instance.ixtaNixConfig.scroreLiveClass.ToString());                    
                }
            }
            // Score bands: below 30 gives the first sprite and one star, 30 up to 70 gives two
            // stars, and 70 or more gives three. A score of 55 plays Perfect and reveals two stars
            // 0.8 s apart.
            if (DataManager.Instance.ixtaNixConfig.scroreLiveClass < 30f)
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[0];
                SoundManager.instance.fxSource.clip = GoodJob;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.5f);
            }
            else if (30f <= DataManager.Instance.ixtaNixConfig.scroreLiveClass && DataManager.Instance.ixtaNixConfig.scroreLiveClass < 70f)
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[1];
                SoundManager.instance.fxSource.clip = Perfect;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[1].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[2];
                SoundManager.instance.fxSource.clip = Excelient;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[1].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[2].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        // The ranking request runs alongside this coroutine. After the 3 s wait, step1 also waits
        // for the request to finish before step2 reads rankingLiveClass.
        mRankingReady = false;
        var rankingRequest = StartCoroutine(APIRequest.instance.ApiGetRankingGameLiveClass(DataManager.Instance.ixtaNixConfig.mIdTopicLiveClass,      
            DataManager.Instance.ixtaNixConfig.GameIdLiveClass.ToString(), 
            DataManager.Instance.jalnenixKeyProfile.profileid, CallbackApiGetRankingLiveClass));
        yield return new WaitForSeconds(3f);
        yield return rankingRequest;
        PanelXepHang.GetComponent<PanelXepHangLiveClass>().step1.SetActive(false);

        // Every game object is hidden before the ranking list appears.
        foreach (Transform item in listGameObject.transform)
        {
            item.gameObject.SetActive(false);
        }
        
        yield return new WaitForSeconds(0.5f);
        PanelXepHang.GetComponent<PanelXepHangLiveClass>().step2.SetActive(true);

        // Names and avatars are filled only if the ranking callback reported success. The panel
        // must have at least as many avatar and name slots as there are entries in the ranking
        // data.
        for (int i = 0; mRankingReady && i < APIRequest.instance.rankingLiveClass.data.Count; i++)
        {
            if (APIRequest.instance.rankingLiveClass.data[i].image != null)
            {
                Define.LoadImage(APIRequest.instance.rankingLiveClass.data[i].image, PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata[i]);
            }
            PanelXepHang.GetComponent<PanelXepHangLiveClass>().listTextName[i].text = APIRequest.instance.rankingLiveClass.data[i].name;
        }
        yield return new WaitForSeconds(2f);

        // Copies the panel's avatars into the top-score bar. ListImgTopScore must be at least as
        // long as ListImgAvata.
        for (int i = 0; i < PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata.Length; i++)
        {
            ListImgTopScore[i].GetComponent<Image>().sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata[i].GetComponent<Image>().sprite;
        }
        TopScore.SetActive(true);
        // Cleared so that a later ranking with no game played skips the star step.
        DataManager.Instance.jalnenixKeyBool.isShowEffectStar = false;
    }

    void EndUpPoint(bool result, string res2)
    {
    }

    private bool mRankingReady;

    private void CallbackApiGetRankingLiveClass(bool callback)
    {
        // Records success for AddPanelRanking. On success, each ranking image is also downloaded
        // to persistentDataPath with the image string appended.
        mRankingReady = callback;
        if (callback == true)
        {
            for (int i = 0; i < APIRequest.instance.rankingLiveClass.data.Count; i++)
            {
                Define.DownloadImage(APIRequest.instance.rankingLiveClass.data[i].image, Application.persistentDataPath + APIRequest.instance.rankingLiveClass.data[i].image, null);
            }
        }
    }

    private void OnDestroy()
    {
        // Cancels the token that bounds the start-up prepare wait, then stops every
        // InvokeRepeating timer on this component.
        UseCancellationTokenSource();

        CancelInvoke();
    }

    private void OnApplicationQuit()
    {
        UseCancellationTokenSource();
    }

    private void UseCancellationTokenSource()
    {
        // OnApplicationQuit and OnDestroy can both run. After the first call has cancelled the
        // source, the second call does nothing.
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }

    private async UniTaskVoid StartGameLiveClass()
    {
        btnPause.SetActive(false);
        // Cleared so that GetReactInfo sends the local flower count until the first reaction
        // response arrives.
        APIRequest.instance.reactInfo = null;
        numberOfFlower = APIRequest.instance.dataGameLiveClass.data.info.numReact;
        textNumberOfFlower.text = numberOfFlower.ToString();

        // Non-native builds take the avatar from the user info. Native builds use the link stored
        // in the config.
        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            LoadImage(APIRequest.instance.userInfo.users[0].avatar, AvataUser);
        }
        else
        {
            LoadImage(DataManager.Instance.ixtaNixConfig.mLinkAvatar, AvataUser);
        }

        if (!DataManager.Instance.ixtaNixConfig.mIsReplay)
        {
            ImgLive.SetActive(true);
        }

        mLoadingIcon.SetActive(true);
        mShadowBGVid.SetActive(true);

        // The video prefab is addressed by child index: 0 holds the VideoPlayer and its RawImage,
        // 1 is the title button, and 2 is the cover image.
        VideoLiveClass = Instantiate(Video, VideoLiveClassParent.transform);
        LoadImage(APIRequest.instance.dataGameLiveClass.data.info.imagePath, VideoLiveClass.transform.GetChild(2).gameObject);
        vp = VideoLiveClass.transform.GetChild(0).GetComponent<VideoPlayer>();
        vp.loopPointReached += EndVideo;
        VideoLiveClass.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(OnClickShowBackTitle);

        // Waits for the prepare, trying up to two URLs. AttachExternalCancellation ends the wait
        // when the token is cancelled on destroy or quit.
        var result = await PrepareTimeCountdown().AttachExternalCancellation(_cancellationTokenSource.Token);
        if (result)
        {
            maxTimeVideo = vp.length;
            // Playback starts at the server's playing time in seconds, so a late joiner lands at
            // the current point of the lesson.
            vp.time = double.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime);
            vp.Play();
            mLoadingIcon.SetActive(false);
            mShadowBGVid.SetActive(false);
            VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
            isVideoReady = true;
        }
        else
        {
            // Marks the failure as a start-up error so that confirming the popup logs analytics.
            isShowErrorConnectServerWhenStart = true;
            mPopupFakeServerError.SetActive(true);
        }

        VideoLiveClass.transform.GetChild(0).GetComponent<RawImage>().enabled = true;

        // Builds one entry per child of listGameObject from games[i] at the same index. The server
        // must therefore return at least as many games as there are children.
        for (int i = 0; i < listGameObject.transform.childCount; i++)
        {
            listAppearanceTime.Add(APIRequest.instance.dataGameLiveClass.data.games[i].appearanceTime);
            listGame.Add(listGameObject.transform.GetChild(i).gameObject);
            listRankingTime.Add(APIRequest.instance.dataGameLiveClass.data.games[i].rankingTime);

            // Games whose appearance or ranking time is already behind the start time are dropped
            // by removing the front entry. This assumes games are ordered by time. With start 100
            // and games at 30, 90 and 150, the lists end up holding only the game at 150.
            if ((APIRequest.instance.dataGameLiveClass.data.games[i].appearanceTime < int.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime)) ||
                (APIRequest.instance.dataGameLiveClass.data.games[i].rankingTime < int.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime)))
            {
                listAppearanceTime.RemoveAt(0);
                listRankingTime.RemoveAt(0);
                listGame.RemoveAt(0);
            }
        }
        OnClickShowBackTitle();
    }

    private void FakeVideoStuck()
    {
        // Pausing freezes vp.time, which the check in Update then reads as a stall.
        vp.Pause();
    }

    private void OnVideoStucked()
    {
        // Counts attempts since the last successful prepare. Calls 1 and 2 start a reload, a third
        // call shows the server error popup and stops the video, and a call at 4 returns.
        if (mNumOfTryReloadWhilePlaying == 4 || popupErrorInternet.activeSelf)
        {
            return;
        }
        
        UsingFirebaseAnalytic.instance.LiveClassVideoStuck();
        
        mNumOfTryReloadWhilePlaying++;
        if (mNumOfTryReloadWhilePlaying <= 2)
        {
            StartCoroutine(DetectVideoStuck());
        }
        else
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoDie();
            
            mPopupFakeServerError.SetActive(true);
            mLoadingIcon.SetActive(false);
            mLoadingTxt.SetActive(false);
            vp.Stop();
        }
    }

    private IEnumerator DetectVideoStuck()
    {
        mIsTryingReloadVid = true;

        // The old player is kept until the new one is prepared, and OnVideoPrepared destroys it
        // then.
        oldLiveClassObj = VideoLiveClass;
        isVideoReady = false;
        mCheckVidTimer = 0;
        mPreviousVidTime = 0;
        VideoLiveClass = Instantiate(Video, VideoLiveClassParent.transform);
        VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
        vp = VideoLiveClass.transform.GetChild(0).GetComponent<VideoPlayer>();
        
        // The first retry uses the primary URL and the second uses the secondary one.
        if (mNumOfTryReloadWhilePlaying == 1)
        {
            vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath;
        }
        else
        {
            vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath2;
        }

        // Starts from the position where the stall was detected. OnVideoPrepared then adds the
        // time that has passed since.
        vp.time = mCurrentVideoTime;
        vp.loopPointReached += EndVideo;
        VideoLiveClass.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(OnClickShowBackTitle);
        maxTimeVideo = vp.length;
        
        if (!DataManager.Instance.ixtaNixConfig.mIsReplay)
        {
            ImgLive.SetActive(true);
        }

        vp.prepareCompleted += OnVideoPrepared;
        vp.Play();
        VideoLiveClass.transform.GetChild(0).GetComponent<RawImage>().enabled = true;

        // Allows 15 s for the new player. If it is still not ready, this counts as another stall
        // and leads to the next retry or the error popup. Analytics record 0 for failure and 1 for
        // success.
        float elapsedTime = 15;
        yield return new WaitForSeconds(elapsedTime);

        // Prepare fail
        if (!isVideoReady)
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoStuckThenRetry(mNumOfTryReloadWhilePlaying, 0);
            
            vp.Stop();
            OnVideoStucked();
        }
        else
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoStuckThenRetry(mNumOfTryReloadWhilePlaying, 1);
        }
    }

    private void OnVideoPrepared(VideoPlayer source)
    {
        // The replacement is ready, so the old player object is destroyed and cached and unused
        // assets are released.
        Destroy(oldLiveClassObj);
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
        isVideoReady = true;
        mIsTryingReloadVid = false;
        // Resetting the retry count gives a later stall two fresh reload attempts.
        mNumOfTryReloadWhilePlaying = 0;
        
        TimeSpan span = DateTime.Now - mTimeVideoStuck;
        double totalSeconds = span.TotalSeconds;
        // Resume time is the frozen time plus the wall seconds since detection. Stuck at 200 s and
        // prepared 20 s later gives a seek to 220 s.
        double newTimeVid = mCurrentVideoTime + totalSeconds;
        vp.time = (float)newTimeVid;
        
        mLoadingIcon.SetActive(false);
        mLoadingTxt.SetActive(false);
    }

    private void EndVideo(VideoPlayer vp)
    {
        // Stops the scheduler and the stall check before the final panel is shown.
        isVideoReady = false;
        StartCoroutine(AddPanelFinalLiveClass());
    }

    private async UniTask<bool> PrepareTimeCountdown()
    {
        vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath;
        vp.Prepare();

        int timer;
        const int elapsedTime1st = 15;
        // Checks isPrepared, then waits 1 s, for timer values from 15 down to 0, which is up to 16
        // checks and about 16 s per URL. The delay uses a token that cannot be cancelled, so only
        // the outer cancellation stops the wait.
        for (timer = elapsedTime1st; timer >= 0; timer--)
        {
            if (vp.isPrepared)
            {
                break;
            }
            await UniTask.Delay(TimeSpan.FromSeconds(1), false, PlayerLoopTiming.Update, new CancellationToken());
        }

        // The primary URL did not prepare in time, so the player is stopped and the secondary URL
        // is prepared with the same limit.
        if (!vp.isPrepared)
        {
            vp.Stop();
            vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath2;
            vp.Prepare();
            const int elapsedTime2nd = 15;
            for (timer = elapsedTime2nd; timer >= 0; timer--)
            {
                if (vp.isPrepared)
                {
                    break;
                }
                await UniTask.Delay(TimeSpan.FromSeconds(1), false, PlayerLoopTiming.Update, new CancellationToken());
            }
        }

        return vp.isPrepared ? true : false;
    }

    private IEnumerator AddPanelFinalLiveClass()
    {
        BenefitClass.typeBackground = BenefitClass.BENEFIT_TYPE_BACKGROUND.ENGLISH_1;
        BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.LiveClass;
        BenefitClass.isShowBenefitOnHomeEnglish = true;
        // With no scored game, the divisor becomes the child count, and the average is 0 because
        // no score was added. Scores of 80 and 40 over two games average 60, which gives the
        // middle cup.
        if(numberGameLiveClass == 0)
            numberGameLiveClass = listGameObject.transform.childCount;
        float scoreLiveClassTotal = scoreLiveClass / numberGameLiveClass;
        yield return new WaitForSeconds(1f);
        GameObject PanelFinalLiveClass = Instantiate(this.PanelFinalLiveClass, ParentUI.transform);
        if (scoreLiveClassTotal < 30f)
        {
            PanelFinalLiveClass.GetComponent<PanelFinalLiveClass>().listCupFinal[0].SetActive(true);
        }
        else if (30f <= scoreLiveClassTotal && scoreLiveClassTotal < 70f)
        {
            PanelFinalLiveClass.GetComponent<PanelFinalLiveClass>().listCupFinal[1].SetActive(true);
        }
        else
        {
            PanelFinalLiveClass.GetComponent<PanelFinalLiveClass>().listCupFinal[2].SetActive(true);
        }

        // The cup stays up for 8 s. Then a native build quits, and any other build resets the
        // lesson data and loads the topic or home scene, depending on where the lesson was chosen.
        yield return new WaitForSeconds(8f);

        if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            Application.Quit();
        }
        else
        {
            DataManager.Instance.ResetDataPart();
            AsyncOperation async = SceneManager.LoadSceneAsync(DataManager.Instance.ixtaNixConfig.sourceDataFrom == SOURCE_DATA_FROM.CHOOSE_LESSON_FROM_ALL_LESSON ? DEFINE.SCENE_TOPIC : DEFINE.SCENE_HOME);
            async.completed += UnloadSceneGameCompleted;
        }
    }


    private void UnloadSceneGameCompleted(AsyncOperation operation)
    {
    }

    private void OnClickShowBackTitle()
    {
        StartCoroutine(DelayTime());
    }

    private IEnumerator DelayTime()
    {
        // Shows the lesson name for 3 s. Overlapping calls each hide the title 3 s after their own
        // start.
        TitlePause.SetActive(true);
        TextTitleLiveClass.text = APIRequest.instance.dataGameLiveClass.data.info.name;
        yield return new WaitForSeconds(3f);
        TitlePause.SetActive(false);
    }

    private void GetReactInfo()
    {
        // After a first response, the request sends the number the server returned. Before that,
        // it sends the local count only while the count still equals the initial value from the
        // server.
        if (APIRequest.instance.reactInfo != null)
        {
            StartCoroutine(APIRequest.instance.ApiGetReactInfo(DataManager.Instance.jalnenixKeyInt.idPart.ToString(),
                DataManager.Instance.jalnenixKeyProfile.profileid,
                APIRequest.instance.reactInfo.data.number.ToString(), CallbackReactInfo));
        }
        else
        {
            if (numberOfFlower == APIRequest.instance.dataGameLiveClass.data.info.numReact)
            {
                StartCoroutine(APIRequest.instance.ApiGetReactInfo(DataManager.Instance.jalnenixKeyInt.idPart.ToString(),
               DataManager.Instance.jalnenixKeyProfile.profileid,
               numberOfFlower.ToString(), CallbackReactInfo));
            }
        }
    }

    private void CallbackReactInfo(bool callback)
    {
        if (callback)
        {
            StartCoroutine(DelayTimeReactInfo());
        }
    }

    private IEnumerator DelayTimeReactInfo()
    {
        // Each name in the response spawns one like item 0.4 s apart, and the flower counter is
        // raised after each one.
        if (APIRequest.instance.reactInfo.data.list.Count > 0)
        {
            for (int i = 0; i < APIRequest.instance.reactInfo.data.list.Count; i++)
            {
                GameObject ItemLike = Instantiate(this.ItemLike, ParentItemLike.transform);
                ItemLike.transform.GetChild(1).GetComponent<Text>().text = APIRequest.instance.reactInfo.data.list[i];
                yield return new WaitForSeconds(0.4f);
                numberOfFlower++;
                textNumberOfFlower.text = numberOfFlower.ToString();
            }
        }
    }

    private string GetTimeMoveStr(double time)
    {
        // Formats seconds as mm:ss with two-digit padding. 754.6 gives 12:34, and minutes are not
        // capped, so 3725 gives 62:05.
        int m = (int)(time / 60);
        int s = (int)(time % 60);
        string minute;
        string second;
        if (m < 10)
        {
            minute = "0" + m.ToString();
        }
        else
        {
            minute = m.ToString();
        }

        if (s < 10)
        {
            second = "0" + s.ToString();
        }
        else
        {
            second = s.ToString();
        }

        return minute + ":" + second;
    }

    public void OnClickBackLiveClass()
    {
        // The dialog's callback switches to portrait and shows the loading screen. After
        // DEFINE.TIME_LOADING it goes home, resetting lesson data first, when the lesson came from
        // a course, and otherwise reloads the live class scene.
        PopupManager.PopUpDialog("Hoàn thành bài học", "Con hãy hoàn thành bài học Live Class và có cơ hội nhận món quà tuyệt vời nhé!", "", "Rời đi", "Đã hiểu", PopupManager.DialogType.YesNoDialog, Canvas2.transform, () =>
        {
            FullScreen.instance.ShowPortraid();
            _loading.SetActive(true);
            _loadingCircle.transform.localScale = new Vector2(0.75f, 0.75f);

            TaskUtil.Delay(this, () =>
            {
                if(DataManager.Instance.ixtaNixConfig.sourceFrom == SOURCE_FROM.COURSE)
                {
                    DataManager.Instance.ResetDataPart();
                    mStepGameIndex = 0;
                    DEFINE.LoadScene(DEFINE.SCENE_HOME);
                }
                else
                {
                    mStepGameIndex = 0;
                    DEFINE.LoadScene(DEFINE.SCENE_LIVE_CLASS);
                }
            }, DEFINE.TIME_LOADING);
        });
    }
}
