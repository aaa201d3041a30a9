/*
 * Runs one game part inside the scene. Start looks up the current part's resource record and
 * starts a DataGameMapper download, then sends analytics. When _StartInstantiateGames is set to
 * true, CreateListPartGame builds one GameObject per step into listGame and routes each game's end
 * and score callbacks to NextStep, SetGamePointObject and SetFinalGameScore. serialStep indexes
 * both listGame and the part's listStepsId; NextStep advances it and shows only that step, and
 * going past the end loads the part rating scene. Scores collect in APIRequest.instance.upPoint,
 * which PrepareUpPointObj must build before any game reports. Pause, quit, the L1New swap and skip
 * flow, and server log events all work on the same state.
 */
using System;
using System.IO;
using System.Collections;
using IxtaNix;
using System.Linq;
using System.Text;
using Spine.Unity;
using GoogleMobileAds;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using MiniGameFrameWork;
using StoryGame;
using RacingGame;
using TracingGame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.RemoteConfig;
using Newtonsoft.Json;
using  UnityEngine.Video;

/// <summary>
/// Serves as a base class: NextStep casts this to CategoryDetailController when the category scene
/// is active, and many members are virtual so subclasses can replace the loading, pause and quit
/// behaviour.
/// </summary>
public class StatusManagerWhilePlayingGame : MonoBehaviour
{
    /// <summary>
    /// Quit panel used in place of panelQuitPrefab when IsL1New is true; both are created under
    /// canvas_2 by CheckAndCreatePanelQuit.
    /// </summary>
    [SerializeField]
    private GameObject l1NewQuitPrefab;
    public LoadingPanelController loadingPanelController;

    /// <summary>
    /// Handed to story games and to each mini game's speak handler as they are created, so all
    /// steps share this one recognizer.
    /// </summary>
    public CustomSpeechRecognizer customSpeechRecognizer;

    /// <summary>
    /// Material that ChangeShaderTypeOnSpineAnim assigns to the particle systems it matches by
    /// name.
    /// </summary>
    public Material newMat2;

    /// <summary>
    /// Parent of every step game, and the root that ChangeShaderTypeOnSpineAnim searches, inactive
    /// children included.
    /// </summary>
    public Transform gameRoot;

    /// <summary>
    /// Parent transform for the quit panel instances.
    /// </summary>
    public Transform canvas_2;

    /// <summary>
    /// Its Image and Button components are used directly by PauseBtnStatus and by Start, so the
    /// assigned object must carry both.
    /// </summary>
    public GameObject buttonPause;

    public GameObject btnBack;

    /// <summary>
    /// Shown only when AppConfig's mAllowNextGame is set, and hidden otherwise, in Start.
    /// </summary>
    public GameObject mCheatNextBtn;

    public GameObject buttonPanelSkip;

    public GameObject panelQuitPrefab;

    /// <summary>
    /// Its contents are discarded and released once all step games have been created.
    /// </summary>
    public RenderTexture videoTexture;

    /// <summary>
    /// Prefabs for steps that have no bundle path, indexed directly by game type id, so the list
    /// needs an entry at every id used except 6, which loads from Resources.
    /// </summary>
    public List<GameObject> GameType;

    public List<GameObject> listCharacter;

    /// <summary>
    /// Shown when a live-class part finishes loading; while it is active, Escape goes to its
    /// LiveClassControler instead of the quit panel.
    /// </summary>
    public GameObject PanelLiveClass;

    /// <summary>
    /// Hidden together with mDefaultCanvas when an extra game with type id 100 loads, and shown
    /// again by OnPartEnded.
    /// </summary>
    public GameObject mDefaultCamera;

    public GameObject mDefaultCanvas;

    /// <summary>
    /// Parent used for racing extra games; tracing extra games go under the parent passed to
    /// LoadExtraGame.
    /// </summary>
    public GameObject mExtraPlaceholder;

    /// <summary>
    /// Holds -1 until Start reads the part id from DataManager.
    /// </summary>
    private int mCurrentPartId = -1;

    public int MCurrentPartID
    {
        get { return mCurrentPartId; }
        set { mCurrentPartId = value; }
    }

    /// <summary>
    /// Step games in step order, one per step that produced a game; a step whose game cannot be
    /// created adds no entry. serialStep picks the active one.
    /// </summary>
    protected List<GameObject> listGame = new List<GameObject>();

    /// <summary>
    /// Seconds since the scene started, added each frame in Update from scaled Time.deltaTime, so
    /// frames with timeScale 0 add nothing.
    /// </summary>
    private float mDownloadTime;

    [SerializeField]
    protected GameObject SkipVideoButton;

    [SerializeField]
    protected GameObject loading;

    /// <summary>
    /// Index of the current step in both listGame and listStepsId; starts at 0 and only NextStep
    /// increments it.
    /// </summary>
    protected int serialStep;

    /// <summary>
    /// False when Start found the part's resources already done, true on the first-download path;
    /// it decides which analytics events fire.
    /// </summary>
    protected bool mIsNewDownloadPart = true;

    /// <summary>
    /// Bundles kept loaded while their games run; UnloadAllBundle unloads them with all their
    /// objects.
    /// </summary>
    protected List<AssetBundle> listAssetBundle = new List<AssetBundle>();

    /// <summary>
    /// Reset to false by the property setter right after it is set, so the getter reads false after
    /// a build has started.
    /// </summary>
    protected bool _startInstantiateGames = false;

    /// <summary>
    /// The part's entry in LessonAndPartIdentity.partIdentity, found once in Start and read by
    /// every step lookup.
    /// </summary>
    private PartResourcesStatus mCurrentPartResources;

    /// <summary>
    /// Swap actions for this part keyed by step strings such as "S01"; stays null unless
    /// GetCurrentPartActions finds a config.
    /// </summary>
    private Dictionary<string, List<SwapActionInfo>> swapActionInPart;

    public bool _isLiveClass = false;

    protected DateTime timeStart;

    protected DateTime timeEnd;

    /// <summary>
    /// Read once in Start; while true, OnDownloadFirstSuccess and CreateListPartGame send no
    /// first-download timing events.
    /// </summary>
    protected bool hasPartInfoDataLocal;

    /// <summary>
    /// Member names are compared as strings: DoSwapAction tests actionType against "SWAP", and
    /// GetCurrentActionName returns "SKIP" for empty input.
    /// </summary>
    private enum ACTION_TYPE_NEXT
    {
        SKIP,
        SWAP
    }

    private enum GAME_FLOW
    {
        BE_VIDEO = 1,
        LON_VIDEO,
        BE_GAME,
        LON_GAME
    }

    private enum PERMISSION_IN_GAME
    {
        MIC,
        CAMERA,
        AUDIO
    }

    /// <summary>
    /// Setting true starts CreateListPartGame and puts the field straight back to false, so each
    /// true assignment starts a new build; setting false does nothing else.
    /// </summary>
    public bool _StartInstantiateGames
    {
        get { return _startInstantiateGames; }
        set
        {
            _startInstantiateGames = value;
            if (_startInstantiateGames == true)
            {
                _startInstantiateGames = false;
                StartCoroutine(CreateListPartGame());
            }
        }
    }

    /// <summary>
    /// Hand-off slot: a loader coroutine stores the game it created here, and CreateListPartGame
    /// reads it after the yield and clears it.
    /// </summary>
    protected GameObject mGamePlaceholder;

    /// <summary>
    /// Set by OnDownloadError and reported as ErrorCheck by the timeout and last-failure events;
    /// only Start clears it, on the first-download path.
    /// </summary>
    protected bool mIsDownloadSesionHasError = false;

    /// <summary>
    /// OPAQUE and VIDEO draw the pause button fully white; ALMOST_TRANSPARENT draws it at 0.3
    /// alpha.
    /// </summary>
    public enum PAUSE_BTN_TRANSPARENCY
    {
        ALMOST_TRANSPARENT,
        OPAQUE,
        VIDEO
    }

    protected PAUSE_BTN_TRANSPARENCY pauseBtnTransparencyStatus;

    /// <summary>
    /// Handle to the running ChangeStatePauseBtn, stopped when a step starts so an older timer
    /// cannot fade the button again.
    /// </summary>
    protected Coroutine autoChangeStatePauseBtn;

    /// <summary>
    /// The setter also recolours buttonPause's Image, so every assignment updates the screen at
    /// once.
    /// </summary>
    public PAUSE_BTN_TRANSPARENCY PauseBtnStatus
    {
        get { return pauseBtnTransparencyStatus; }
        set
        {
            pauseBtnTransparencyStatus = value;
            if (pauseBtnTransparencyStatus == PAUSE_BTN_TRANSPARENCY.OPAQUE || pauseBtnTransparencyStatus == PAUSE_BTN_TRANSPARENCY.VIDEO)
            {
                buttonPause.GetComponent<Image>().color = Color.white;
            }
            else if (pauseBtnTransparencyStatus == PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT)
            {
                buttonPause.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);
            }
        }
    }

    /// <summary>
    /// While the button is almost transparent, the first tap makes it opaque for 3 seconds and then
    /// fades it back; a second tap in that window sees OPAQUE and opens the quit panel. The wait
    /// uses scaled time, so it stops while timeScale is 0. Does nothing when isVideoState is true.
    /// </summary>
    protected virtual IEnumerator ChangeStatePauseBtn(bool isVideoState = false)
    {
        if (!isVideoState && PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT)
        {   
            PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.OPAQUE;
            yield return new WaitForSeconds(3);
            PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT;
        }
    }

    void Start()
    {
        // The part id must be in LessonAndPartIdentity.partIdentity, because the entry found here
        // is dereferenced straight away for isLiveClass.
        mCurrentPartId = DataManager.Instance.getIdPart();
        mCurrentPartResources = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == mCurrentPartId);
        DataManager.Instance.ResetShowPopup();
        // Start of the timing window sent as the start time with the download timing events.
        timeStart = DateTime.UtcNow;
        _isLiveClass = mCurrentPartResources.isLiveClass;
        serialStep = 0;
        hasPartInfoDataLocal = DataManager.Instance.jalnenixPlayerFrebs.localDownloadPart.hasPartInfo(mCurrentPartId.ToString());
        // The pause button has two stages: almost transparent it only reveals itself, opaque or
        // video it toggles the quit panel.
        buttonPause.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT)
            {
                autoChangeStatePauseBtn = StartCoroutine(ChangeStatePauseBtn());
            }
            else if (PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.OPAQUE || PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.VIDEO)
            {
                // CheckAndCreatePanelQuit passes true when it opens the panel and false when it
                // closes it, so the same callback pauses and resumes.
                CheckAndCreatePanelQuit((res) => { OnApplicationPause(res); });
            }
        });
        APIRequest.instance.GetAllFlow(mCurrentPartId).Forget();
        // Loads swap actions before any step starts, so GetCurrentStepAction can use them from the
        // first step.
        GetCurrentPartActions();
        // Resources already present: the mapper's success goes to OnDownloadSuccess, which only
        // prefetches the next part, and the loading panel is not given this mapper.
        if (mCurrentPartResources.statusDoneResources)
        {
            DataGameMapper dataGameMapper = new DataGameMapper();
            dataGameMapper.AddInstance(dataGameMapper);
            dataGameMapper.RegisterDownloadError(OnDownloadError);
            dataGameMapper.RegisterDownloadSuccess(OnDownloadSuccess);
            dataGameMapper.StartNewData(mCurrentPartId, false).Forget();
            if (!_isLiveClass)
            {
                switch (DataManager.Instance.jalnenixState.stateGameThread)
                {
                    case STATE_DOWNLOAD_THREAD.ENGLISH:
                        Dictionary<string, string> partEvent = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() }
                        };
                        UsingFirebaseAnalytic.instance.TriggerPartStartDownloaded(partEvent);
                        break;
                    case STATE_DOWNLOAD_THREAD.MATH:
                        Dictionary<string, string> mathEvent = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() }
                        };
                        UsingFirebaseAnalytic.instance.TriggerMathStartDownloaded(mathEvent);
                        break;
                }
                mIsNewDownloadPart = false;
            }
            else
            {
                Dictionary<string, string> liveClassEvent = new Dictionary<string, string>
                {
                    { "PartId", mCurrentPartId.ToString() }
                };
                UsingFirebaseAnalytic.instance.TriggerLiveClassStartDownloaded(liveClassEvent);
                mIsNewDownloadPart = false;
            }
        }
        else
        {
            // First download: success goes to OnDownloadFirstSuccess, which records local download
            // info before prefetching, and the loading panel follows this mapper's progress.
            DataGameMapper dataGameMapper2 = new DataGameMapper();
            dataGameMapper2.AddInstance(dataGameMapper2);
            dataGameMapper2.RegisterDownloadError(OnDownloadError);
            dataGameMapper2.RegisterDownloadSuccess(OnDownloadFirstSuccess);
            dataGameMapper2.StartNewData(mCurrentPartId, false).Forget();
            loadingPanelController.SetCurrentDownloadGames(dataGameMapper2);
            loadingPanelController.isStartGetResourcesGame = true;
            if (!_isLiveClass)
            {
                switch (DataManager.Instance.jalnenixState.stateGameThread)
                {
                    case STATE_DOWNLOAD_THREAD.ENGLISH:
                        Dictionary<string, string> partEvent = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() }
                        };
                        UsingFirebaseAnalytic.instance.TriggerPartStartNewDownload(partEvent);
                        break;
                    case STATE_DOWNLOAD_THREAD.MATH:
                        Dictionary<string, string> mathEvent = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() }
                        };
                        UsingFirebaseAnalytic.instance.TriggerMathStartNewDownload(mathEvent);
                        break;
                }
                mIsNewDownloadPart = true;
            }
            else
            {
                mIsNewDownloadPart = true;
                Dictionary<string, string> liveClassEvent = new Dictionary<string, string>
                {
                    { "PartId", mCurrentPartId.ToString() }
                };
                UsingFirebaseAnalytic.instance.TriggerLiveClassStartNewDownload(liveClassEvent);
            }
            // Restarts the download clock for the first-download timing, and clears any earlier
            // error flag.
            mDownloadTime = 0f;
            mIsDownloadSesionHasError = false;
        }
        // Hidden until CreateListPartGame has built the step games and shows it again.
        buttonPause.SetActive(false);
        if (AppConfig.GetInstance().mAllowNextGame)
        {
            mCheatNextBtn.SetActive(true);
        }
        else
        {
            mCheatNextBtn.SetActive(false);
        }
        MaterialUpdater materialUpdater = default(MaterialUpdater);
        StartCoroutine(materialUpdater.UpdateDeprecatedMaterials());
    }

    public virtual void ShowLoading(bool _isShow)
    {
        // Unity's bool conversion skips the call when no loading object is assigned or it has been
        // destroyed.
        if ((bool)loading)
        {
            loading.SetActive(_isShow);
        }
    }

    /// <summary>
    /// Rounds the elapsed seconds, for example 12.6 becomes 13.
    /// </summary>
    public int getTimeDownload()
    {
        return Mathf.RoundToInt(mDownloadTime);
    }

    public virtual void ShowSkipVideoButton()
    {
        // Shown only in the first part of the L1 flow, and only when the button is assigned.
        if (DataManager.Instance.jalnenixConfigL1.isL1 && DataManager.Instance.jalnenixConfigL1.isInFirstPart && (bool)SkipVideoButton)
        {
            SkipVideoButton.SetActive(true);
        }
    }

    public virtual void HideSkipVideoButton()
    {
        // Acts only in the game scene, and leaves the button visible while an object tagged
        // PanelQuit exists.
        if (!Define.getNameScene().Equals(IxtaNix.DEFINE.SCENE_GAME))
        {
            return;
        }
        GameObject gameObject = GameObject.FindGameObjectWithTag("PanelQuit");
        if (!gameObject && (bool)SkipVideoButton)
        {
            SkipVideoButton.SetActive(false);
        }
    }

    private bool checkIsLastPart(int partId)
    {
        // Expects partId to be in the list; the found entry's isPartFinal is read without a null
        // check.
        PartResourcesStatus partResourcesStatus = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == partId);
        if (partResourcesStatus.isPartFinal)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the unit whose id matches idUnit, then returns the id of the lesson after idLesson;
    /// for lessons 5, 8 and 9 with current 8 the result is 9. Returns -1 when the unit or lesson is
    /// not found or the lesson is the last one.
    /// </summary>
    private int getNextLessionId()
    {
        int result = -1;
        Unit unit = null;
        for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
        {
            if (APIRequest.instance.dataUnit.data[i].info.id == DataManager.Instance.jalnenixKeyInt.idUnit)
            {
                unit = APIRequest.instance.dataUnit.data[i];
                break;
            }
        }
        if (unit != null)
        {
            for (int j = 0; j < unit.lessons.Count; j++)
            {
                if (unit.lessons[j].id == DataManager.Instance.jalnenixKeyInt.idLesson)
                {
                    if (j < unit.lessons.Count - 1)
                    {
                        int index = j + 1;
                        result = unit.lessons[index].id;
                        return result;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Prefetches what comes next: after the final part it asks the API for the next lesson's
    /// parts; otherwise it queues the part after the current one in partIdentity. With parts 10, 11
    /// and 12 and current 11, only 12 is queued.
    /// </summary>
    public void DownloadNgamAll()
    {
        if (checkIsLastPart(mCurrentPartId))
        {
            // When there is no next lesson nothing is downloaded, and the return keeps the
            // in-lesson prefetch from running.
            int nextLessionId = getNextLessionId();
            if (nextLessionId != -1)
            {
                StartCoroutine(DownloadNgamFromLessionId(nextLessionId));
            }
            return;
        }
        List<int> partIds = new List<int>();
        List<PartResourcesStatus> list = LessonAndPartIdentity.partIdentity;
        int currentIndex = 0;
        // If the current part is not in the list, currentIndex stays 0, and the part at index 1 gets
        // prefetched.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].partIdentity == mCurrentPartId)
            {
                currentIndex = i;
                break;
            }
        }
        // When the current part is last in the list without being marked final, partIds stays
        // empty and DownloadNgam starts with nothing to do.
        int nextIndex = currentIndex + 1;
        if (nextIndex < list.Count)
        {
            partIds.Add(list[nextIndex].partIdentity);
        }
        bool downForCurrentLevel = true;
        StartCoroutine(DownloadNgam(DataManager.Instance.jalnenixKeyInt.idLesson, partIds, downForCurrentLevel));
    }

    /// <summary>
    /// Starts the download task without awaiting it and yields once, so the coroutine ends while
    /// the downloads continue.
    /// </summary>
    public IEnumerator DownloadNgam(int idLession, List<int> lstIdPart, bool downForCurrentLevel)
    {
        downloadNgamGameByPartId(idLession, lstIdPart, downForCurrentLevel).Forget();
        yield return null;
    }

    public IEnumerator DownloadNgamFromLessionId(int lessionId)
    {
        CallApiListPartNextLession(lessionId, callbackDownloadNext);
        yield return null;
    }

    /// <summary>
    /// Runs the API request as a coroutine on this behaviour, so Unity stops it if this object is
    /// destroyed first.
    /// </summary>
    public void CallApiListPartNextLession(int idLesson, Action<int, bool> callback)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        StartCoroutine(APIRequest.instance.ApiGetListPartNgam(idLesson, callback));
    }

    /// <summary>
    /// On a successful request, prefetches only the first part in partIdentityNgam, with
    /// downForCurrentLevel false because it belongs to the next lesson.
    /// </summary>
    private void callbackDownloadNext(int idLesson, bool callack)
    {
        if (callack && LessonAndPartIdentity.partIdentityNgam.Count > 0)
        {
            int partIdentity = LessonAndPartIdentity.partIdentityNgam[0].partIdentity;
            List<int> partIds = new List<int>();
            partIds.Add(partIdentity);
            bool downForCurrentLevel = false;
            StartCoroutine(DownloadNgam(idLesson, partIds, downForCurrentLevel));
        }
    }

    /// <summary>
    /// Marks this session as having had an error, then reports the failure to analytics and to the
    /// server log.
    /// </summary>
    private void OnDownloadError(string content, int code, string errorString)
    {
        UsingFirebaseAnalytic.instance.DowloadFileError(content, code, errorString);
        mIsDownloadSesionHasError = true;
        StartCoroutine(APIRequest.instance.ApiSaveLogDownloadError(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, content, errorString));
    }

    private void OnDownloadSuccess(string content, int code, string errorString)
    {
        DownloadNgamAll();
    }

    private void OnDownloadFirstSuccess(string content, int code, string errorString)
    {
        // Records the part as downloaded and sends the download timing only for a new, non-live
        // part with no earlier local record; the prefetch below runs in every case.
        if (mIsNewDownloadPart && !_isLiveClass && !hasPartInfoDataLocal)
        {
            InfoDownloadPart infoDownloadPart = new InfoDownloadPart();
            infoDownloadPart.idLesson = DataManager.Instance.getIdLesson().ToString();
            infoDownloadPart.idPart = mCurrentPartId.ToString();
            infoDownloadPart.isDownloaded = true;
            DataManager.Instance.jalnenixPlayerFrebs.localDownloadPart.addPartInfo(infoDownloadPart);
            // The false call gives the bucketed form and the true call the exact "New_<seconds>"
            // form, for the two separate events below.
            string timeTracking = getTimeTracking(mDownloadTime, false);
            string timeTracking2 = getTimeTracking(mDownloadTime, true);
            timeEnd = System.DateTime.UtcNow;
            string partId = mCurrentPartId.ToString();
            Dictionary<string, string> partFirebase = new Dictionary<string, string>
            {
                { "PartId", partId },
                { "DownloadTime", timeTracking }
            };
            UsingFirebaseAnalytic.instance.TriggerTimeOnlyDownloadPartFirebase(partFirebase);
            Dictionary<string, string> partForJalnenix = new Dictionary<string, string>
            {
                { "PartId", partId },
                { "DownloadTime", timeTracking2 }
            };
            UsingFirebaseAnalytic.instance.TriggerTimeOnlyDownloadPartJalnenix(partForJalnenix, timeStart.ToString(), timeEnd.ToString());
        }
        DownloadNgamAll();
    }

    private void Update()
    {
        // Counts for the whole scene, not only while downloading.
        mDownloadTime += Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles the quit panel, but goes to the live-class panel's back handler when
            // that panel is active or isBuildAndroidNative_IOS is set.
            if (!PanelLiveClass.activeSelf && !DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
            {
                CheckAndCreatePanelQuit((res) => { OnApplicationPause(res); });
            }
            else
            {
                PanelLiveClass.GetComponent<LiveClassControler>().OnClickBackLiveClass();
            }
        }
    }

    /// <summary>
    /// Loads a bundle from disk and instantiates its "MiniGame" asset, inactive, under parent,
    /// leaving it in mGamePlaceholder. When the first load fails it deletes the file, has the
    /// part's resources downloaded again and tries once more. If both attempts fail only a bundle
    /// error is tracked and mGamePlaceholder is left unchanged.
    /// </summary>
    public virtual IEnumerator LoadMiniGame(string bundleDatapath, Transform parent, string bundleId)
    {
        // Frees assets no longer referenced, before another bundle is loaded.
        Resources.UnloadUnusedAssets();
        AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
        yield return assetBundleRequest;
        AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
        if (myLoadedAssetBundle == null)
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "PartId", mCurrentPartId.ToString() },
                    { "ProfileId", DataManager.Instance.jalnenixKeyProfile.profileid },
                    { "LoadMiniGame", "LoadMiniGame" }
                };
                UsingFirebaseAnalytic.instance.TriggerEvents("part_download_again", parameters);
            }
            catch (Exception)
            {
            }
            // The delete runs before this call returns, because the async method only yields at
            // its final delay; its exceptions are not seen by this coroutine.
            DeletedFile(bundleDatapath).Forget();
            if (LessonAndPartIdentity.partIdentity != null && LessonAndPartIdentity.partIdentity.Count > 0)
            {
                int id = mCurrentPartId;
                PartResourcesStatus partResources = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == id);
                // Clearing the flag before StartNewData makes the wait below last until this new
                // download reports done.
                partResources.statusDoneResources = false;
                DataGameMapper dataGameMapper = new DataGameMapper();
                dataGameMapper.StartNewData(id, true).Forget();
                // Searched again so the lambda captures the list's current entry for this id.
                partResources = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == id);
                // Blocks this coroutine, and so CreateListPartGame, until the new download sets
                // statusDoneResources.
                yield return new WaitUntil(() => partResources.statusDoneResources);
                assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
                yield return assetBundleRequest;
                myLoadedAssetBundle = assetBundleRequest.assetBundle;
            }
        }
        if (myLoadedAssetBundle != null)
        {
            // The bundle must contain a GameObject asset named exactly "MiniGame".
            AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("MiniGame");
            yield return gameLoadingRequest;
            GameObject gameObject = gameLoadingRequest.asset as GameObject;
            if (gameObject != null)
            {
                mGamePlaceholder = UnityEngine.Object.Instantiate(gameObject, parent.transform);
                mGamePlaceholder.name = "MiniGame";
                // Kept inactive so that only NextStep, or the first-step setup, shows it.
                mGamePlaceholder.gameObject.SetActive(value: false);
                // Kept loaded because the game uses its assets; UnloadAllBundle releases it.
                listAssetBundle.Add(myLoadedAssetBundle);
            }
        }
        else
        {
            UsingFirebaseAnalytic.instance.TrackingBundleError(bundleId);
            yield return null;
        }
    }

    /// <summary>
    /// Opens the file with FileShare.None to check that no other handle holds it, closes it and
    /// deletes it. When opening fails with an IOException, a new IOException naming the path is
    /// thrown after the finally block logs that the file is null. Ends with a 10 ms delay in scaled
    /// time.
    /// </summary>
    protected virtual async UniTaskVoid DeletedFile(string bundleDatapath)
    {
        FileInfo file = new FileInfo(bundleDatapath);
        FileStream fileOpened = null;
        try
        {
            fileOpened = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }
        catch (IOException)
        {
            throw new IOException("DeletedFile Exeption: " + bundleDatapath);
        }
        finally
        {
            if (fileOpened != null)
            {
                Debug.LogError("LoadMiniGame CheckFile CLOSE File");
                fileOpened.Close();
                try
                {
                    if (File.Exists(bundleDatapath))
                    {
                        File.Delete(bundleDatapath);
                        UsingFirebaseAnalytic.instance.TrackingDeleteBundle(bundleDatapath);
                    }
                }
                catch (Exception ex)
                {
                    // Delete failures are rethrown as NullReferenceException with the path and
                    // original message.
                    throw new NullReferenceException("DeletedFile Exeption: " + bundleDatapath + ", " + ex.Message);
                }
            }
            else
            {
                Debug.LogError("LoadMiniGame CheckFile File is Null");
            }
        }
        await UniTask.Delay(10, ignoreTimeScale: false, PlayerLoopTiming.Update);
    }

    /// <summary>
    /// Loads racing or tracing extra games with the same delete, download again and retry once
    /// pattern as LoadMiniGame; any other platform does nothing. Racing games go under
    /// mExtraPlaceholder and end the part when they finish, while tracing games go under parent and
    /// finish through NextStep like a normal step.
    /// </summary>
    protected virtual IEnumerator LoadExtraGame(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
    {
        switch (platformID)
        {
            case eGamePlatform.G_PLATFORM_EXTRA_RACING:
                {
                    AssetBundleCreateRequest assetBundleRacingRequest = AssetBundle.LoadFromFileAsync(bundleData);
                    yield return assetBundleRacingRequest;
                    AssetBundle myLoadedTracingAssetBundle3 = assetBundleRacingRequest.assetBundle;
                    if (myLoadedTracingAssetBundle3 == null)
                    {
                        try
                        {
                            Dictionary<string, string> parameters3 = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() },
                            { "ProfileId", DataManager.Instance.jalnenixKeyProfile.profileid },
                            { "LoadExtraGame", "LoadExtraGame" }
                        };
                            UsingFirebaseAnalytic.instance.TriggerEvents("part_download_again", parameters3);
                        }
                        catch (Exception)
                        {
                        }
                        DeletedFile(bundleData).Forget();
                        int mbundle3PartID = mCurrentPartId;
                        PartResourcesStatus partResources3 = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == mbundle3PartID);
                        partResources3.statusDoneResources = false;
                        DataGameMapper dataGameMapper3 = new DataGameMapper();
                        dataGameMapper3.StartNewData(mbundle3PartID, true).Forget();
                        partResources3 = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == mbundle3PartID);
                        yield return new WaitUntil(() => partResources3.statusDoneResources);
                        assetBundleRacingRequest = AssetBundle.LoadFromFileAsync(bundleData);
                        yield return assetBundleRacingRequest;
                        myLoadedTracingAssetBundle3 = assetBundleRacingRequest.assetBundle;
                    }
                    if (myLoadedTracingAssetBundle3 != null)
                    {
                        AssetBundleRequest gameExtraLoadingRequest = myLoadedTracingAssetBundle3.LoadAssetAsync<GameObject>("GameExtra");
                        yield return gameExtraLoadingRequest;
                        GameObject gameExtraGameObject = gameExtraLoadingRequest.asset as GameObject;
                        if (gameExtraGameObject != null)
                        {
                            mGamePlaceholder = UnityEngine.Object.Instantiate(gameExtraGameObject, mExtraPlaceholder.transform);
                            RacingGame.GameManager monobehaviourObj = (mGamePlaceholder.GetComponent<RacingGame.GameManager>());
                            monobehaviourObj.SetBundleData(myLoadedTracingAssetBundle3);
                            monobehaviourObj.GetComponent<RacingGame.GameManager>().SetGameID(gameID);
                            // A racing game's end ends the whole part through OnExtraGameDone, not
                            // just its step.
                            monobehaviourObj.GetComponent<RacingGame.GameManager>().RegisterEndgame(OnExtraGameDone);
                            monobehaviourObj.GetComponent<RacingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
                            monobehaviourObj.GetComponent<RacingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);
                            listAssetBundle.Add(myLoadedTracingAssetBundle3);
                            mGamePlaceholder.name = "GameExtra";
                        }
                        gameExtraGameObject = null;
                    }
                    else
                    {
                        UsingFirebaseAnalytic.instance.TrackingBundleError(gameID.ToString());
                    }
                    // Ends here whether or not the racing game loaded; only the tracing branch
                    // below falls through to break.
                    yield break;
                }
            case eGamePlatform.G_PLATFORM_EXTRA_TRACING:
                {
                    AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);
                    yield return assetBundleRequest;
                    AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
                    if (myLoadedAssetBundle == null)
                    {
                        try
                        {
                            Dictionary<string, string> parameters2 = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() },
                            { "ProfileId", DataManager.Instance.jalnenixKeyProfile.profileid },
                            { "Extra_Trace", "Extra_Trace" }
                        };
                            UsingFirebaseAnalytic.instance.TriggerEvents("part_download_again", parameters2);
                        }
                        catch (Exception)
                        {
                            // Here the failed analytics call is also tracked as a bundle error.
                            UsingFirebaseAnalytic.instance.TrackingBundleError(gameID.ToString());
                        }
                        DeletedFile(bundleData).Forget();
                        int mbundlePartID = mCurrentPartId;
                        PartResourcesStatus partResources2 = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == mbundlePartID);
                        partResources2.statusDoneResources = false;
                        DataGameMapper dataGameMapper2 = new DataGameMapper();
                        dataGameMapper2.StartNewData(mbundlePartID, true).Forget();
                        partResources2 = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == mbundlePartID);
                        yield return new WaitUntil(() => partResources2.statusDoneResources);
                        assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);
                        yield return assetBundleRequest;
                        myLoadedAssetBundle = assetBundleRequest.assetBundle;
                    }
                    // Stops when the retry fails too, so mGamePlaceholder stays as it was.
                    if (myLoadedAssetBundle == null)
                    {
                        UsingFirebaseAnalytic.instance.TrackingBundleError(gameID.ToString());
                        yield break;
                    }
                    // Tracing bundles must contain a GameObject asset named "TracingGame".
                    AssetBundleRequest gameExtraLoadingRequest2 = myLoadedAssetBundle.LoadAssetAsync<GameObject>("TracingGame");
                    yield return gameExtraLoadingRequest2;
                    GameObject gameExtraGameObject2 = gameExtraLoadingRequest2.asset as GameObject;
                    if (gameExtraGameObject2 != null)
                    {
                        mGamePlaceholder = UnityEngine.Object.Instantiate(gameExtraGameObject2, parent.transform);
                        mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetBundleData(myLoadedAssetBundle);
                        mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetGameID(gameID);
                        mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterEndgame(NextStep);
                        mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
                        mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);
                        listAssetBundle.Add(myLoadedAssetBundle);
                        mGamePlaceholder.name = "GameExtraTracing";
                    }
                    gameExtraGameObject2 = null;
                    break;
                }
            default:
                break;

        }
    }

    /// <summary>
    /// True only for the racing and tracing extra platforms.
    /// </summary>
    protected bool IsExtraGame(eGamePlatform flatform)
    {
        if (flatform == eGamePlatform.G_PLATFORM_EXTRA_RACING || flatform == eGamePlatform.G_PLATFORM_EXTRA_TRACING)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads the bundle synchronously and returns its "StoryGameCtrl" instance, inactive and wired
    /// to NextStep and the score handlers. Returns null for any other platform, when the bundle
    /// fails to load or when the asset is missing; the bundle is kept only when the game is
    /// created.
    /// </summary>
    protected virtual GameObject LoadStoryLvl3Game(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
    {
        if (platformID == eGamePlatform.G_PLATFORM_STORY_LVL3)
        {
            AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(bundleData);
            if (myLoadedAssetBundle == null)
            {
                UsingFirebaseAnalytic.instance.TrackingBundleError(gameID.ToString());
                return null;
            }
            GameObject gameLoadingRequest = myLoadedAssetBundle.LoadAsset<GameObject>("StoryGameCtrl");
            if (gameLoadingRequest != null)
            {
                GameObject storyObj = Instantiate(gameLoadingRequest, parent);
                storyObj.SetActive(false);
                StoryGame.StoryCtrl storyController = storyObj.GetComponent<StoryGame.StoryCtrl>();
                storyController.AssignBundle(myLoadedAssetBundle);
                storyController.SetGameID(gameID);
                storyController.RegisterEndgame(NextStep);
                storyController.RegisterUpPointHandler(SetGamePointObject);
                storyController.RegisterUpFinalPointHandler(SetFinalGameScore);
                storyController.customSpeechRecognizer = customSpeechRecognizer;
                listAssetBundle.Add(myLoadedAssetBundle);
                storyObj.name = "StoryGameCtrl";
                return storyObj;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Builds listGame from the part's steps and then starts the first one. The branches are tried
    /// in order: an extra game, type 101 as a story game, types from 200 through GameLoader, other
    /// bundled types as mini games, and built-in prefabs when the bundle path is empty. Loads run
    /// one after another because each loader coroutine is awaited.
    /// </summary>
    public virtual IEnumerator CreateListPartGame()
    {
        // Must run before any game is wired, so every step id already has an entry when score
        // callbacks arrive.
        PrepareUpPointObj();
        yield return new WaitForSeconds(0.2f);
        _isLiveClass = mCurrentPartResources.isLiveClass;
        PartResourcesStatus partResouces = mCurrentPartResources;
        int i;
        for (i = 0; i < partResouces.listStepsId.Count; i = i + 1)
        {
            int gameid = partResouces.listStepsId[i];
            // Every step id must be a key in GameDataPool.resources and
            // APIRequest.instance.dicData, or the lookups throw.
            string assetBundleName = GameDataPool.resources[gameid.ToString()].mBundleDataPath;
            // The type id is the integer before the first dot of platform_code; "7.2" would give
            // 7.
            int GameTypeId = int.Parse(APIRequest.instance.dicData[partResouces.listStepsId[i].ToString()].platform_code.Split('.', StringSplitOptions.None)[0]);
            if (!string.IsNullOrEmpty(assetBundleName))
            {
                if (IsExtraGame((eGamePlatform)GameTypeId))
                {
                    yield return StartCoroutine(LoadExtraGame((eGamePlatform)GameTypeId, partResouces.listStepsId[i], assetBundleName, gameRoot));
                    // An extra game with id 100 is not added to listGame and stays in
                    // mGamePlaceholder; it takes over from the default camera and canvas.
                    if (GameTypeId == 100)
                    {
                        mDefaultCamera.SetActive(false);
                        mDefaultCanvas.SetActive(false);
                    }
                    else if (mGamePlaceholder)
                    {
                        listGame.Add(mGamePlaceholder);
                        mGamePlaceholder.SetActive(false);
                        mGamePlaceholder = null;
                    }
                }
                else if (GameTypeId == 101)
                {
                    GameObject storyGame = LoadStoryLvl3Game((eGamePlatform)GameTypeId, partResouces.listStepsId[i], assetBundleName, gameRoot);
                    if (storyGame != null)
                    {
                        listGame.Add(storyGame);
                    }
                }
                else if (GameTypeId >= 200)
                {
                    // These types come from GameLoader's bundle rather than from loading the file
                    // here, and are set up and hidden before being listed.
                    AssetBundle bundle = GameLoader.Instance.GetAssetBundle(assetBundleName);
                    IBigGame game = GameLoader.Instance.LoadGame(bundle, (eGamePlatform)GameTypeId, gameRoot);
                    game.SetGameID(partResouces.listStepsId[i]);
                    game.SetAssetBundle(bundle);
                    game.RegisterEndgame(NextStep);
                    game.RegisterUpPointHandler(SetGamePointObject);
                    game.RegisterUpFinalPointHandler(SetFinalGameScore);
                    game.SetupGame();
                    game.gameObject.SetActive(false);
                    listGame.Add(game.gameObject);
                }
                else
                {
                    // Added only when the prefab carries EduMiniGame; other objects are
                    // instantiated but not listed.
                    yield return StartCoroutine(LoadMiniGame(assetBundleName, gameRoot, gameid.ToString()));
                    if (mGamePlaceholder != null)
                    {
                        EduMiniGame instanceEduMinggame = mGamePlaceholder.GetComponent<EduMiniGame>();
                        if (instanceEduMinggame != null)
                        {
                            instanceEduMinggame.SetGameId(partResouces.listStepsId[i]);
                            // In a live class the game's end is not sent to NextStep, so steps are
                            // not advanced by the game.
                            if (!_isLiveClass)
                            {
                                instanceEduMinggame.RegisterEndgame(NextStep);
                            }
                            instanceEduMinggame.RegisterUpPointHandler(SetGamePointObject);
                            instanceEduMinggame.RegisterUpFinalPointHandler(SetFinalGameScore);
                            instanceEduMinggame.mIspeakHandler?.SetSpeechPlugin(customSpeechRecognizer);
                            listGame.Add(mGamePlaceholder);
                        }
                        mGamePlaceholder = null;
                    }
                }
            }
            else
            {
                GameObject stepGame = null;
                // Type 6 loads its prefab from Resources; every other id indexes GameType, for
                // example 7 gives GameType[7].
                if (GameTypeId == 6)
                {
                    stepGame = Instantiate(Resources.Load<GameObject>("GameVietChuNew_Resource"), gameRoot);
                }
                else
                {
                    stepGame = Instantiate(GameType[GameTypeId], gameRoot);
                }
                // Passes the step id to the type's component so the game can look up its own data;
                // types 0 and 5 get no id.
                switch (GameTypeId)
                {
                    case 0:
                        break;
                    case 1:
                        stepGame.GetComponent<Game_1_Demo.BindingDatasGame1>().gameID = partResouces.listStepsId[i];
                        break;
                    case 2:
                        stepGame.GetComponent<Game_2.BindingDatasGame2>().gameID = partResouces.listStepsId[i];
                        break;
                    case 4:
                        stepGame.GetComponent<Game_4.BindingDatasGame4>().gameID = partResouces.listStepsId[i];
                        break;
                    case 3:
                        stepGame.GetComponent<GameKeoThaController>().gameId = partResouces.listStepsId[i];
                        break;
                    case 5:
                        break;
                    case 8:
                        // In the Vietnam version the guide is shown for the first three of these
                        // games across sessions: the PlayerPrefs counter goes 0, 1, 2 and then
                        // stops the guide at 3.
                        if (Define.isVietNamVersion() && PlayerPrefs.GetInt("isShowGuidingISpeak", 0) < 3)
                        {
                            int guidingISpeakCount = PlayerPrefs.GetInt("isShowGuidingISpeak", 0);
                            PlayerPrefs.SetInt("isShowGuidingISpeak", guidingISpeakCount + 1);
                            stepGame.GetComponent<GameISpeakManager>().isShowGuide = true;
                        }
                        stepGame.GetComponentInChildren<GameSpeechController>(true).gameId = partResouces.listStepsId[i];
                        stepGame.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = true;
                        break;
                    case 11:
                        stepGame.GetComponentInChildren<GameSpeechController>(true).gameId = partResouces.listStepsId[i];
                        stepGame.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = false;
                        break;
                    case 7:
                        stepGame.GetComponent<VideoGame>().gameId = partResouces.listStepsId[i];
                        stepGame.GetComponent<VideoGame>().typeVideo = 1;
                        // Video type stays 1 unless the remote config value is "default" or the
                        // part code is the listed one, which selects type 0.
                        if ("default".Equals(FirebaseRemoteConfig.DefaultInstance.GetValue("VIDEONAMETYPE").StringValue)
                                || "L1U01B01P01".Equals(DataManager.Instance.jalnenixKeyString.part_Code))
                        {
                            stepGame.GetComponent<VideoGame>().typeVideo = 0;
                        }
                        break;
                    case 6:
                        stepGame.GetComponent<NumberController>().gameId = partResouces.listStepsId[i];
                        break;
                    case 13:
                        stepGame.GetComponent<Game2NewController>().gameId = partResouces.listStepsId[i];
                        break;
                    case 12:
                        stepGame.GetComponent<BindingDatasGame12>().gameID = partResouces.listStepsId[i];
                        break;
                    case 14:
                        stepGame.GetComponent<GameFlashCardManager>().gameID = partResouces.listStepsId[i];
                        break;
                    case 15:
                        stepGame.GetComponent<GameThuyetTrinhManager>().gameID = partResouces.listStepsId[i];
                        break;
                    case 16:
                        stepGame.GetComponent<VideoGame>().gameId = partResouces.listStepsId[i];
                        stepGame.GetComponent<VideoGame>().typeVideo = 2;
                        break;
                    default:
                        break;
                }
                listGame.Add(stepGame);
            }
        }
        // Frees the video render texture's memory once loading is done.
        videoTexture.DiscardContents();
        videoTexture.Release();
        loadingPanelController.OnListGameLoadingDone();
        if (!_isLiveClass)
        {
            // When nothing loaded, the first-step setup is skipped and one frame is yielded.
            if (listGame.Count > 0)
            {
                if (autoChangeStatePauseBtn != null)
                {
                    StopCoroutine(autoChangeStatePauseBtn);
                }
                listGame[0]?.SetActive(value: true);
                // Sends the L1New start-step log for step 0; the step's game is already active at
                // this point.
                StartStepsL1Action();
                // The pause button style follows the first step: video style for tagged videos,
                // faded for the trial lesson view, and opaque otherwise.
                if (listGame[0].CompareTag("Video"))
                {
                    PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.VIDEO;
                }
                else if (DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
                {
                    PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT;
                }
                else
                {
                    PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.OPAQUE;
                }
                MiniGameFrameWork.EduMiniGame gamectrl = listGame[0].GetComponent<MiniGameFrameWork.EduMiniGame>();
                if ((bool)gamectrl)
                {
                    gamectrl.StartIntro();
                }
            }
            else
            {
                yield return null;
            }
            // The loading panel and its controller are destroyed here and the field is cleared
            // below, so later code must not use loadingPanelController.
            loadingPanelController.panelLoading.gameObject.SetActive(value: false);
            Destroy(loadingPanelController.panelLoading.gameObject);
            Destroy(loadingPanelController);
            PopupManager.HideAll();
            string partIdStr = mCurrentPartId.ToString();
            // Same condition as in OnDownloadFirstSuccess, so a new download sends both the
            // download-only timing and this load-complete timing.
            if (mIsNewDownloadPart && !hasPartInfoDataLocal)
            {
                timeEnd = System.DateTime.UtcNow;
                string TimeTracking = getTimeTracking(mDownloadTime, false);
                string TimeTrackingForJalnenix = getTimeTracking(mDownloadTime, true);
                switch (DataManager.Instance.jalnenixState.stateGameThread)
                {
                    case STATE_DOWNLOAD_THREAD.ENGLISH:
                        Dictionary<string, string> partFirebase = new Dictionary<string, string>
                        {
                            { "PartId", partIdStr },
                            { "DownloadTime", TimeTracking }
                        };
                        UsingFirebaseAnalytic.instance.TriggerTimeDownloadPartFirebase(partFirebase);
                        Dictionary<string, string> partForJalnenix = new Dictionary<string, string>
                        {
                            { "PartId", partIdStr },
                            { "DownloadTime", TimeTrackingForJalnenix }
                        };
                        UsingFirebaseAnalytic.instance.TriggerTimeDownloadPartJalnenix(partForJalnenix, timeStart.ToString(), timeEnd.ToString());
                        break;
                    case STATE_DOWNLOAD_THREAD.MATH:
                        string mathPartId = mCurrentPartId.ToString();
                        Dictionary<string, string> mathFirebase = new Dictionary<string, string>
                        {
                            { "PartId", mathPartId },
                            { "DownloadTime", TimeTracking }
                        };
                        UsingFirebaseAnalytic.instance.TriggerTimeDownloadMathFirebase(mathFirebase);
                        Dictionary<string, string> mathForJalnenix = new Dictionary<string, string>
                        {
                            { "PartId", mathPartId },
                            { "DownloadTime", TimeTrackingForJalnenix }
                        };
                        UsingFirebaseAnalytic.instance.TriggerTimeDownloadMathJalnenix(mathForJalnenix, timeStart.ToString(), timeEnd.ToString());
                        break;
                }
            }
            // Reads listStepsId[0], so the part needs at least one step here.
            DataManager.Instance.jalnenixKeyInt.idStep = partResouces.listStepsId[0];
            DataManager.Instance.jalnenixDate.timeStartStep = DateTime.Now;
            loadingPanelController = null;
        }
        else
        {
            // Live-class parts always send their timing, then show PanelLiveClass instead of
            // starting a step.
            string partIdStr2 = mCurrentPartId.ToString();
            string TimeTracking2 = getTimeTracking(mDownloadTime, false);
            string TimeTrackingForJalnenix2 = getTimeTracking(mDownloadTime, true);
            Dictionary<string, string> liveClassFirebase = new Dictionary<string, string>
            {
                { "PartId", partIdStr2 },
                { "DownloadTime", TimeTracking2 }
            };
            UsingFirebaseAnalytic.instance.TriggerTimeDownloadLiveClassFirebase(liveClassFirebase);
            Dictionary<string, string> liveClassForJalnenix = new Dictionary<string, string>
            {
                { "PartId", partIdStr2 },
                { "DownloadTime", TimeTrackingForJalnenix2 }
            };
            UsingFirebaseAnalytic.instance.TriggerTimeDownloadLiveClassJalnenix(liveClassForJalnenix, timeStart.ToString(), timeEnd.ToString());
            PanelLiveClass.SetActive(value: true);
            loadingPanelController.panelLoading.gameObject.SetActive(value: false);
            Destroy(loadingPanelController.panelLoading.gameObject);
            Destroy(loadingPanelController);
            loadingPanelController = null;
        }
        // Shown again for both modes now that loading is over.
        buttonPause.gameObject.SetActive(value: true);
        if (mIsNewDownloadPart)
        {
            if (!_isLiveClass)
            {
                switch (DataManager.Instance.jalnenixState.stateGameThread)
                {
                    case STATE_DOWNLOAD_THREAD.ENGLISH:
                        Dictionary<string, string> partEvent = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() }
                        };
                        UsingFirebaseAnalytic.instance.TriggerPartLoadDoneNewDownloaded(partEvent);
                        break;
                    case STATE_DOWNLOAD_THREAD.MATH:
                        Dictionary<string, string> mathEvent = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() }
                        };
                        UsingFirebaseAnalytic.instance.TriggerMathLoadDoneNewdownloaded(mathEvent);
                        break;
                }
            }
            else
            {
                Dictionary<string, string> liveClassEvent = new Dictionary<string, string>
                {
                    { "PartId", mCurrentPartId.ToString() }
                };
                UsingFirebaseAnalytic.instance.TriggerLiveClassLoadDoneNewdownloaded(liveClassEvent);
            }
        }
        // Run again once all step games exist, so their new materials and shaders are covered too.
        MaterialUpdater materialUpdater = default(MaterialUpdater);
        StartCoroutine(materialUpdater.UpdateDeprecatedMaterials());
        ChangeShaderTypeOnSpineAnim();
    }

    /// <summary>
    /// Every MeshRenderer under gameRoot whose shared material uses "Spine/Skeleton" gets
    /// "Sprites/Default"; because the shared material is edited, all renderers using that material
    /// change. Particle systems whose lower-cased name contains "starexplosion" and that have
    /// children get newMat2 and a first burst of 5. An exception in either loop is logged and ends
    /// that loop.
    /// </summary>
    protected virtual void ChangeShaderTypeOnSpineAnim()
    {
        Shader shaderDefault = Shader.Find("Sprites/Default");
        MeshRenderer[] rendererList = gameRoot.GetComponentsInChildren<MeshRenderer>(true);
        if (rendererList != null && rendererList.Length > 0)
        {
            try
            {
                foreach (MeshRenderer meshRenderer in rendererList)
                {
                    if (meshRenderer.sharedMaterial != null && meshRenderer.sharedMaterial.shader != null && "Spine/Skeleton".Equals(meshRenderer.sharedMaterial.shader.name))
                    {
                        meshRenderer.sharedMaterial.shader = shaderDefault;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
        Shader shaderParticleSystem = Shader.Find("Particles/Standard Unlit");
        ParticleSystem[] particleSystemRendererList = gameRoot.GetComponentsInChildren<ParticleSystem>(true);
        if (particleSystemRendererList != null && particleSystemRendererList.Length > 0)
        {
            try
            {
                foreach (ParticleSystem particleSystem in particleSystemRendererList)
                {
                    if (particleSystem.gameObject.name.ToLower().Contains("starexplosion") && particleSystem.transform.childCount > 0)
                    {
                        particleSystem.GetComponent<ParticleSystemRenderer>().sharedMaterial = newMat2;
                        // GetBurst(0) throws when the system has no burst, which falls into the
                        // catch and stops the remaining systems.
                        ParticleSystem.Burst burst = particleSystem.emission.GetBurst(0);
                        burst.count = 5f;
                        particleSystem.emission.SetBurst(0, burst);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
    }

    /// <summary>
    /// With isPostToServerJalnenix, returns "New_" plus whole seconds, for example 42.6 gives
    /// "New_43". Otherwise, times up to 100 s give exact seconds and larger times give a range
    /// label. Only the first check uses the parameter; the later range tests read the mDownloadTime
    /// field.
    /// </summary>
    public string getTimeTracking(float timeTracking, bool isPostToServerJalnenix)
    {
        string value = string.Empty;
        if (isPostToServerJalnenix)
        {
            value = "New_" + Mathf.RoundToInt(timeTracking).ToString();
            return value;
        }
        // With the flag false and 42.6 in both the argument and mDownloadTime, the result is
        // "New_43".
        if (timeTracking <= 100)
        {
            value = "New_" + Mathf.RoundToInt(mDownloadTime).ToString();
            return value;
        }
        if (timeTracking > 100 && mDownloadTime <= 300)
        {
            value = "New_100-300";
            return value;
        }
        if (timeTracking > 300 && mDownloadTime <= 1000)
        {
            value = "New_300-1000";
            return value;
        }
        // For example 5000 in both gives "New_1000-100000"; values past every range give "New_1m".
        if (timeTracking > 1000 && mDownloadTime <= 100000)
        {
            value = "New_1000-100000";
            return value;
        }
        else if (timeTracking > 100000 && mDownloadTime <= 1000000)
        {
            value = "New_100000-1000000";
            return value;
        }
        value = "New_1m";
        return value;
    }

    /// <summary>
    /// Creates a new UpPoint with one StepInfo per step id. Types 7, 14 and 15 start with 100
    /// points and type 16 with 1, while other types keep StepInfo's default. A repeated step id
    /// keeps its first entry, but every entry's result map is reset to empty.
    /// </summary>
    private void PrepareUpPointObj()
    {
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();
        PartResourcesStatus partResouces = mCurrentPartResources;
        for (int i = 0; i < partResouces.listStepsId.Count; i++)
        {
            StepInfo newStepinfo = new StepInfo();
            int GameTypeId = int.Parse(APIRequest.instance.dicData[partResouces.listStepsId[i].ToString()].platform_code.Split('.')[0]);
            switch (GameTypeId)
            {
                case 7:
                case 14:
                case 15:
                    newStepinfo.point = 100f;
                    break;
                case 16:
                    newStepinfo.point = 1f;
                    break;
                default:
                    break;
            }
            if (!APIRequest.instance.upPoint.steps.ContainsKey(partResouces.listStepsId[i].ToString()))
            {
                APIRequest.instance.upPoint.steps.Add(partResouces.listStepsId[i].ToString(), newStepinfo);
            }
            APIRequest.instance.upPoint.steps[partResouces.listStepsId[i].ToString()].result = new Dictionary<string, InfoPerRound>();
        }
    }

    /// <summary>
    /// Records one round's content and score for a step, keyed by the turn number as a string; a
    /// repeated turn overwrites the earlier round. The step id must already be in upPoint.steps.
    /// Live-class parts record nothing.
    /// </summary>
    public virtual void SetGamePointObject(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut)
    {
        if (!_isLiveClass)
        {
            if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(turn.ToString()))
            {
                APIRequest.instance.upPoint.steps[gameId.ToString()].result[turn.ToString()] = CreateInfoPerRound(turnContent, score);
            }
            else
            {
                APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(turn.ToString(), CreateInfoPerRound(turnContent, score));
            }
            APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(time);
            APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = typeGame;
            APIRequest.instance.upPoint.steps[gameId.ToString()].rateTimeOut = rateTimeOut;
        }
    }

    /// <summary>
    /// In a live class only the score is kept, in DataManager's config; otherwise this replaces the
    /// step's point, including PrepareUpPointObj's preset.
    /// </summary>
    public virtual void SetFinalGameScore(int gameId, int finalScore, int time, string typeGame, string rateTimeOut)
    {
        if (_isLiveClass)
        {
            DataManager.Instance.ixtaNixConfig.scroreLiveClass = finalScore;
            return;
        }
        APIRequest.instance.upPoint.steps[gameId.ToString()].point = finalScore;
        APIRequest.instance.upPoint.steps[gameId.ToString()].time = time;
        APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = typeGame;
        APIRequest.instance.upPoint.steps[gameId.ToString()].rateTimeOut = rateTimeOut;
    }

    private InfoPerRound CreateInfoPerRound(string contentString, int point)
    {
        return new InfoPerRound
        {
            content = contentString,
            point = point
        };
    }

    /// <summary>
    /// Handles the parts one at a time: after the list request for a part succeeds, its mapper
    /// download starts without being awaited, so downloads overlap. Only errors are handled.
    /// </summary>
    public async UniTaskVoid downloadNgamGameByPartId(int idLession, List<int> lstId, bool downForCurrentLevel)
    {
        foreach (int partId in lstId)
        {
            if (await APIRequest.instance.TaskGetListGameNgam(partId))
            {
                DataGameMapper dataGameMapper = new DataGameMapper();
                dataGameMapper.AddInstance(dataGameMapper);
                dataGameMapper.RegisterDownloadError(OnDownloadError);
                dataGameMapper.StartNewDataNgam(idLession, partId, downForCurrentLevel, false).Forget();
            }
        }
    }

    /// <summary>
    /// True when the current step's type is 14, 15 or 16; for those steps quitting moves to the
    /// next step instead of leaving.
    /// </summary>
    private bool IsUpPointExtraGames()
    {
        int stepint = GetCurrentStepId();
        if (APIRequest.instance.dicData.ContainsKey(stepint.ToString()))
        {
            int gameTypeId = int.Parse(APIRequest.instance.dicData[stepint.ToString()].platform_code.Split('.')[0]);
            if (gameTypeId == 14 || gameTypeId == 15 || gameTypeId == 16)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when serialStep is outside listStepsId, for example after the last step; callers
    /// use that 0 as a key.
    /// </summary>
    private int GetCurrentStepId()
    {
        PartResourcesStatus partResouces = mCurrentPartResources;
        int stepint = 0;
        if (partResouces.listStepsId.Count > 0 && serialStep >= 0 && serialStep <= partResouces.listStepsId.Count - 1)
        {
            stepint = partResouces.listStepsId[serialStep];
        }
        return stepint;
    }

    /// <summary>
    /// Logs the skip, then ends the current step as if its game had finished.
    /// </summary>
    public virtual void OnClickSkipVideoButton()
    {
        L1NewSkipVideo();
        int stepindex = GetCurrentStepId();
        NextStep(stepindex);
    }

    /// <summary>
    /// Advances to the next step: the step at serialStep is activated and all others hidden, and
    /// going past the last step ends the part. idGame is only stored as the step id afterwards; it
    /// does not choose the step.
    /// </summary>
    public virtual void NextStep(int idGame)
    {
        // Step ends are ignored while the quit panel is open.
        GameObject gameObject = GameObject.FindGameObjectWithTag("PanelQuit");
        if ((bool)gameObject)
        {
            return;
        }
        // In the category scene a finished game just hides gameRoot's first child and reports to
        // the CategoryDetailController.
        if (IxtaNix.DEFINE.getNameScene().Equals(IxtaNix.DEFINE.SCENE_CATEGORY_GAME))
        {
            gameRoot.GetChild(0).gameObject.SetActive(false);
            SoundManager.instance.StopfxSource();
            (this as CategoryDetailController).OnGameEnded();
            return;
        }
        if (SceneManager.GetActiveScene().name.Equals(IxtaNix.DEFINE.SCENE_GAME))
        {
            if (buttonPanelSkip != null)
            {
                buttonPanelSkip.SetActive(false);
            }
        }
        // Runs before serialStep moves, so the end log reports the step that is finishing.
        EndStepsL1Action();
        serialStep++;
        if (autoChangeStatePauseBtn != null)
        {
            StopCoroutine(autoChangeStatePauseBtn);
        }
        // With three games and serialStep moving to 1, game 1 is shown and games 0 and 2 are
        // hidden. With serialStep at 3, the first pass hides game 0, ends the part and stops.
        for (int i = 0; i < listGame.Count; i++)
        {
            if (serialStep < listGame.Count)
            {
                if (i == serialStep)
                {
                    listGame[i].SetActive(value: true);
                    StartStepsL1Action();
                    MiniGameFrameWork.EduMiniGame gamectrl = listGame[i].GetComponent<MiniGameFrameWork.EduMiniGame>();
                    if ((bool)gamectrl)
                    {
                        gamectrl.StartIntro();
                    }
                    if (listGame[i].CompareTag("Video"))
                    {
                        // Video steps hide the pause button altogether.
                        buttonPause.gameObject.SetActive(value: false);
                        PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.VIDEO;
                    }
                    else
                    {
                        buttonPause.gameObject.SetActive(value: true);
                        if (DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
                        {
                            PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT;
                        }
                        else
                        {
                            PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.OPAQUE;
                        }
                    }
                }
                else
                {
                    listGame[i].SetActive(value: false);
                }
                continue;
            }
            listGame[i].SetActive(value: false);
            OnPartEnded();
            break;
        }
        // Stored after the switch, with the id given by the caller.
        DataManager.Instance.jalnenixKeyInt.idStep = idGame;
        DataManager.Instance.jalnenixDate.timeStartStep = System.DateTime.Now;
    }

    /// <summary>
    /// Brings back the default camera and canvas before leaving, since an extra game may have
    /// hidden them.
    /// </summary>
    public void OnPartEnded()
    {
        mDefaultCamera.SetActive(true);
        mDefaultCanvas.SetActive(true);
        GoToPartRatingScene();
    }

    private void GoToPartRatingScene()
    {
        // The average comes from DataManager, which is passed to the rating scene before it loads.
        float pointAvg = DataManager.Instance.CalAvgPoint();
        DataManager.Instance.ShowPartRatingScene(pointAvg);
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
        Define.loadScene(Define.SCENE_PART_RATING);
    }

    public void OnExtraGameDone(int gameid)
    {
        OnPartEnded();
    }

    /// <summary>
    /// Leaves the L1New session flags, then either advances a type 14 to 16 step or loads a scene
    /// chosen by subject and source: the math level scene, home for courses, or otherwise the
    /// live-class scene.
    /// </summary>
    public virtual void OnClickQuitGame()
    {
        L1New.isOnSwapSession = false;
        L1New.isOnKeepUserSession = false;
        if (IsUpPointExtraGames())
        {
            int stepindex = GetCurrentStepId();
            NextStep(stepindex);
        }
        else if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            IxtaNix.DEFINE.LoadScene(DataManager.Instance.getMathLevelCurrent());
        }
        else if (DataManager.Instance.ixtaNixConfig.sourceFrom == IxtaNix.SOURCE_FROM.COURSE)
        {
            IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_HOME);
        }
        else
        {
            IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_LIVE_CLASS);
        }
    }

    public virtual void PlayCurrentVideo()
    {
        // Acts only when the current step exists, is tagged Video and is active.
        if (listGame != null && listGame.Count > 0 && serialStep < listGame.Count && listGame[serialStep].CompareTag("Video") && listGame[serialStep].activeSelf)
        {
            listGame[serialStep].GetComponent<VideoGame>()?.PlayVideo();
        }
    }

    protected virtual void PauseCurrentVideo()
    {
        if (listGame != null && listGame.Count > 0 && serialStep < listGame.Count && listGame[serialStep].CompareTag("Video") && listGame[serialStep].activeSelf)
        {
            listGame[serialStep].GetComponent<VideoGame>()?.PauseVideo();
        }
    }

    /// <summary>
    /// Unity also calls this when the app is paused, besides the quit panel toggle. Pausing freezes
    /// time, sound and video and tells the step's game or story controller. Resuming restores time,
    /// sound and video but does not call the step's resume hooks; OnContinueAction does that
    /// through OnStepResume.
    /// </summary>
    protected void OnApplicationPause(bool pause)
    {
        // Nếu pause game
        if (pause)
        {
            if ((bool)EventDispatcher.Instance)
            {
                this.PostEvent(EventID.OnPause);
            }
            PauseCurrentVideo();
            Time.timeScale = 0;
            SoundManager.instance.PauseFxAndMusic();
            // After the last step serialStep equals listGame.Count, so this check keeps the lookup
            // in range.
            if (serialStep < listGame.Count)
            {
                EduMiniGame stepGameStatus = listGame[serialStep].GetComponent<EduMiniGame>();
                if ((bool)stepGameStatus)
                {
                    stepGameStatus.OnPauseGame();
                }
                StoryGame.StoryCtrl storyGame = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();
                if ((bool)storyGame)
                {
                    storyGame.OnPauseGame();
                }
            }
        }
        else
        {
            if ((bool)EventDispatcher.Instance)
            {
                this.PostEvent(EventID.OnUnPause);
            }
            PlayCurrentVideo();
            SoundManager.instance.PlayFxAndMusic();
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Resumes whichever of the step's EduMiniGame or StoryCtrl is present.
    /// </summary>
    public virtual void OnStepResume()
    {
        if (serialStep < listGame.Count)
        {
            EduMiniGame stepGameStatus = listGame[serialStep].GetComponent<EduMiniGame>();
            if ((bool)stepGameStatus)
            {
                stepGameStatus.OnResumeGame();
            }
            StoryGame.StoryCtrl storyGame = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();
            if ((bool)storyGame)
            {
                storyGame.OnResumeGame();
            }
        }
    }

    /// <summary>
    /// Toggles the quit panel: when none exists it calls action(true) and creates one, and when one
    /// exists it calls action(false) and destroys it. Does nothing while the PartRating scene is
    /// loaded, and will not open while an ISpeak guide is on screen.
    /// </summary>
    protected virtual void CheckAndCreatePanelQuit(Action<bool> action)
    {
        if (!SceneManager.GetSceneByName("PartRating").isLoaded)
        {
            GameObject pannelQuit = GameObject.FindGameObjectWithTag("PanelQuit");
            if (pannelQuit == null)
            {
                if (!CheckGuideGameISpeakAvailable())
                {
                    action.Invoke(true);
                    if (IsL1New())
                    {
                        pannelQuit = Instantiate(l1NewQuitPrefab, canvas_2);
                        // The panel prefab's root must carry a Canvas, which is set to sort above
                        // the rest.
                        pannelQuit.GetComponent<Canvas>().overrideSorting = true;
                    }
                    else
                    {
                        pannelQuit = Instantiate(panelQuitPrefab, canvas_2);
                        pannelQuit.GetComponent<Canvas>().overrideSorting = true;
                    }
                }
            }
            else
            {
                action.Invoke(false);
                Destroy(pannelQuit);
            }
        }
    }

    /// <summary>
    /// True when the current step has a GameISpeakManager whose guide object is active in the
    /// hierarchy.
    /// </summary>
    private bool CheckGuideGameISpeakAvailable()
    {
        if (listGame != null && serialStep < listGame.Count)
        {
            GameISpeakManager gISM = listGame[serialStep].GetComponent<GameISpeakManager>();
            if (gISM && gISM.guide && gISM.guide.activeInHierarchy)
            {
                return true;
            }
        }
        return false;
    }

    private void OnApplicationQuit()
    {
        DataGameMapper.UseCancellationTokenSource();
    }

    /// <summary>
    /// Clears the shared download-step list, unloads this scene's bundles and cancels mapper work
    /// before the lists are dropped.
    /// </summary>
    void OnDestroy()
    {
        LessonAndPartIdentity.statusDownloadStep.Clear();
        UnloadAllBundle();
        DataGameMapper.UseCancellationTokenSource();
        listCharacter = null;
        listAssetBundle = null;
    }

    /// <summary>
    /// Shows the loading object and, when bundles are held, scales every step game to zero before
    /// unloading, which also destroys the assets loaded from them. Entries become null but stay in
    /// the list, so a second call skips them.
    /// </summary>
    protected virtual void UnloadAllBundle()
    {
        ShowLoading(true);
        if (listAssetBundle.Count > 0)
        {
            foreach (GameObject game in listGame)
            {
                game.transform.localScale = Vector3.zero;
            }
            for (int k = 0; k < listAssetBundle.Count; k++)
            {
                if (listAssetBundle[k] != null)
                {
                    listAssetBundle[k].Unload(unloadAllLoadedObjects: true);
                    listAssetBundle[k] = null;
                }
            }
        }
    }

    /// <summary>
    /// Unloads bundles, then for non-live parts sends the cancel event bucketed by elapsed time: 4
    /// s gives "-10", 25 gives "10-30", 60 gives "30-90" and 120 gives "90+". New downloads quit
    /// within 5 or 10 seconds also send their own event.
    /// </summary>
    public void OnUserQuitPart()
    {
        UnloadAllBundle();
        if (!_isLiveClass)
        {
            if (!_startInstantiateGames)
            {
                string timer = "";
                if (mDownloadTime < 10)
                {
                    timer = "-10";
                }
                else if (mDownloadTime < 30)
                {
                    timer = "10-30";
                }
                else if (mDownloadTime < 90)
                {
                    timer = "30-90";
                }
                else
                {
                    timer = "90+";
                }
                string mathPartId = mCurrentPartId.ToString();
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "PartId", mathPartId },
                    { "DownloadTime", timer }
                };
                UsingFirebaseAnalytic.instance.TriggerCancelDownloadPart(parameters);
                if (mDownloadTime <= 5)
                {
                    if (mIsNewDownloadPart && !_isLiveClass)
                    {
                        try
                        {
                            Dictionary<string, string> parameters2 = new Dictionary<string, string>
                            {
                                { "PartId", mCurrentPartId.ToString() }
                            };
                            UsingFirebaseAnalytic.instance.TriggerEvents("part_cancel_when_loading_5s", parameters2);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else if (mDownloadTime <= 10 && mIsNewDownloadPart && !_isLiveClass)
                {
                    try
                    {
                        Dictionary<string, string> parameters3 = new Dictionary<string, string>
                        {
                            { "PartId", mCurrentPartId.ToString() }
                        };
                        UsingFirebaseAnalytic.instance.TriggerEvents("part_cancel_when_loading_5-10s", parameters3);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// The time is truncated, so 45.9 seconds is sent as "45".
    /// </summary>
    public void OnDownloadReachTimeout(float downloadTime, bool isPlayerQuit)
    {
        if (_isLiveClass)
        {
            return;
        }
        int timer = (int)downloadTime;
        string userAction = "";
        if (isPlayerQuit)
        {
            userAction = "Quit";
        }
        else
        {
            userAction = "WaitMore";
        }
        string errorCheck = (mIsDownloadSesionHasError ? "ErrorDetected" : "NoError");
        string mathPartId = mCurrentPartId.ToString();
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "PartId", mathPartId },
            { "UserAction", userAction },
            { "DownloadTime", timer.ToString() },
            { "ErrorCheck", errorCheck }
        };
        UsingFirebaseAnalytic.instance.TriggerEvents("DownloadTimeout", parameters);
    }

    public void OnDownloadFailLastTry()
    {
        if (_isLiveClass)
        {
            return;
        }
        string errorCheck = (mIsDownloadSesionHasError ? "ErrorDetected" : "NoError");
        string mathPartId = mCurrentPartId.ToString();
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "PartId", mathPartId },
            { "ErrorCheck", errorCheck }
        };
        UsingFirebaseAnalytic.instance.TriggerEvents("LastDownloadFail", parameters);
    }

    public void OnDownloadFail_NoInternet(float downloadTime)
    {
        if (_isLiveClass)
        {
            return;
        }
        int timer = (int)downloadTime;
        string mathPartId = mCurrentPartId.ToString();
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "PartId", mathPartId },
            { "DownloadTime", timer.ToString() }
        };
        UsingFirebaseAnalytic.instance.TriggerEvents("DownloadFailNoInternet", parameters);
    }

    /// <summary>
    /// Restarts sound and video, restores time, then lets the step's game resume itself.
    /// </summary>
    public virtual void OnContinueAction()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxAndMusic();
        PlayCurrentVideo();
        Time.timeScale = 1f;
        OnStepResume();
    }

    /// <summary>
    /// Time is restored before reloading, because pausing set it to 0.
    /// </summary>
    public void OnRestartAction()
    {
        SoundManager.instance.StopfxSource();
        Caching.ClearCache();
        Time.timeScale = 1f;
        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_GAME);
    }

    /// <summary>
    /// DelayTime's first part runs inside StartCoroutine and sets time scale 1 at once, and
    /// OnClickQuitGame follows after 0.1 seconds. Meanwhile, unless the step is a type 14 to 16
    /// step that will just advance, the quit is recorded and reported here straight away.
    /// </summary>
    public virtual void OnQuitAction()
    {
        SoundManager.instance.StopfxSource();
        Caching.ClearCache();
        StartCoroutine(DelayTime());
        // Only the base OnClickQuitGame moves on to the next step of an extra game; L1GameManager's
        // always leaves the scene.
        if (!IsUpPointExtraGames() || this is L1GameManager)
        {
            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.QUIT;
            OnUserQuitPart();
            FullScreen.instance.ShowPortraid();
        }
    }

    /// <summary>
    /// Restores time scale and volume first so the 0.1 second wait can elapse, then runs the quit
    /// choice.
    /// </summary>
    private IEnumerator DelayTime()
    {
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        yield return new WaitForSeconds(0.1f);
        OnClickQuitGame();
    }

    /// <summary>
    /// All three must hold: a valid current home lesson, a profile on the new class version, and an
    /// L1 lesson id.
    /// </summary>
    private bool IsL1New()
    {
        if (DataManager.Instance._homeLessonCurrent != null && DataManager.Instance._homeLessonCurrent.IsInformationValid() 
            && APIRequest.instance.profileUser.is_new_class_version_over_2025
            && IxtaNix.DEFINE.isL1(DataManager.Instance._homeLessonCurrent._id))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For L1New parts, finds the part's position among the trial parts and loads the swap actions
    /// stored under its key; index 0 gives "P01" and index 11 gives "P12".
    /// </summary>
    private void GetCurrentPartActions()
    {
        if (IsL1New())
        {
            if (mCurrentPartId > 0)
            {
                if (TrialPartID.trialPartIDs.Exists(x => x.partID == mCurrentPartId))
                {
                    int totalPart = TrialPartID.trialPartIDs.Count;
                    int currentIndex = -1;
                    currentIndex = TrialPartID.trialPartIDs.FindIndex(a => (a.partID == mCurrentPartId));
                    if (currentIndex >= 0 && currentIndex < totalPart)
                    {
                        string partStr = GetPartStringByIndex(currentIndex + 1);
                        if (APIRequest.instance.swapPartConfig.data.ContainsKey(partStr))
                        {
                            swapActionInPart = APIRequest.instance.swapPartConfig.data[partStr];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up the current step's key, serialStep 0 giving "S01", and returns the first action
    /// whose currentFlow equals the API's current flow. Returns a new empty SwapActionInfo rather
    /// than null when nothing matches.
    /// </summary>
    public SwapActionInfo GetCurrentStepAction()
    {
        if (swapActionInPart != null && swapActionInPart.Count > 0)
        {
            if (serialStep >= 0)
            {
                string stepStr = GetStepStringByIndex(serialStep + 1);
                if (swapActionInPart.ContainsKey(stepStr))
                {
                    string currentFlow = APIRequest.instance.GetCurrentFlow();
                    if (swapActionInPart[stepStr].Exists(x => currentFlow.Equals(x.currentFlow)))
                    {
                        return swapActionInPart[stepStr].Where(y => currentFlow.Equals(y.currentFlow)).FirstOrDefault();
                    }
                }
            }
        }
        return new SwapActionInfo();
    }

    /// <summary>
    /// Pads numbers below 10 with a zero: 3 gives "P03" and 10 gives "P10".
    /// </summary>
    private string GetPartStringByIndex(int indexPartTemp)
    {
        string partPrefix = "P";
        string partIndex = indexPartTemp < 10 ? String.Format("0{0}", indexPartTemp) : indexPartTemp.ToString();
        return String.Format("{0}{1}", partPrefix.ToUpper(), partIndex);
    }

    private string GetStepStringByIndex(int indexStepTemp)
    {
        string stepPrefix = "S";
        string stepIndex = indexStepTemp < 10 ? String.Format("0{0}", indexStepTemp) : indexStepTemp.ToString();
        return String.Format("{0}{1}", stepPrefix.ToUpper(), stepIndex);
    }

    public void SetGameFlow(string actionType, string flow)
    {
        DoSwapAction(actionType, flow).Forget();
    }

    /// <summary>
    /// Caches the flow on the profile only after the server accepts it.
    /// </summary>
    private async UniTask<bool> SaveFlow(string saveFlow)
    {
        bool isSaveSuccess = await APIRequest.instance.UpdateGender(0, -1, saveFlow);
        if (isSaveSuccess)
        {
            APIRequest.instance.profileUser.gender_class_info.flow = saveFlow;
        }
        return isSaveSuccess;
    }

    /// <summary>
    /// Marks a swap session and saves the choice, then handles it. A "SWAP" action whose flow saves
    /// resets every part's data and resources and reloads the part with fresh steps. A failed save
    /// or any other action skips the current step instead.
    /// </summary>
    private async UniTaskVoid DoSwapAction(string actionType, string flow)
    {
        L1New.isOnSwapSession = true;
        SavePlayerPref(actionType);
        if (actionType.Equals(ACTION_TYPE_NEXT.SWAP.ToString()))
        {
            if (await SaveFlow(flow))
            {
                foreach (PartResourcesStatus partResourcesStatus in LessonAndPartIdentity.partIdentity)
                {
                    partResourcesStatus.statusDoneDataPart = false;
                    partResourcesStatus.statusDoneResources = false;
                    partResourcesStatus.listStepsId.Clear();
                }
                CallApiListGame().Forget();
            }
            else
            {
                DoSkipAction();
            }
        }
        else
        {
            DoSkipAction();
        }
    }

    /// <summary>
    /// Reloads the scene only when the part's game list request succeeds.
    /// </summary>
    private async UniTaskVoid CallApiListGame()
    {
        bool isGetDetailPartSuccess = await APIRequest.instance.DoRequestDataListGame(mCurrentPartId);
        if (isGetDetailPartSuccess)
        {
            ReloadGame();
        }
    }

    private void ReloadGame()
    {    
        SoundManager.instance.StopfxSource();
        Caching.ClearCache();
        Time.timeScale = 1f;
        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_GAME);
    }

    private void DoSkipAction()
    {        
        StartCoroutine(WaitTimeSkipStep());
    }

    /// <summary>
    /// The wait uses scaled time, so it does not finish while timeScale is 0.
    /// </summary>
    private IEnumerator WaitTimeSkipStep()
    {
        yield return new WaitForSeconds(0.1f);
        SkipStepGameL1New();
    }

    /// <summary>
    /// Gives the current step 10 points, creating its entry if needed, and then ends the step as if
    /// its game had finished.
    /// </summary>
    private void SkipStepGameL1New()
    {
        int stepint = GetCurrentStepId();
        if (APIRequest.instance.upPoint.steps.ContainsKey(stepint.ToString()))
        {
            APIRequest.instance.upPoint.steps[stepint.ToString()].point = 10;
        }
        else
        {
            StepInfo newStepInfo = new StepInfo();
            newStepInfo.point = 10;
            APIRequest.instance.upPoint.steps.Add(stepint.ToString(), newStepInfo);
        }
        NextStep(stepint);
    }

    /// <summary>
    /// Gives every step 10 points and ends the part at once.
    /// </summary>
    public void OnSkipPartL1NewAction()
    {
        SoundManager.instance.StopfxSource();
        Caching.ClearCache();
        Time.timeScale = 1f;
        foreach (StepInfo stepInfo in APIRequest.instance.upPoint.steps.Values)
        {
            stepInfo.point = 10;
        }
        OnPartEnded();
    }

    /// <summary>
    /// Swapped part ids are kept in one comma-joined PlayerPrefs string and checked with a
    /// substring test.
    /// </summary>
    public bool IsFirstTimeSwap()
    {
        string hasIdParts = PlayerPrefs.GetString(L1New.KEY_SWAP_PART_L1NEW, "");
        string partString = mCurrentPartId.ToString();
        if (hasIdParts.Contains(partString))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Appends ",id" to the stored list, so an empty list and part 12 give ",12" and then part 15
    /// gives ",12,15"; the action type is saved every time.
    /// </summary>
    private void SavePlayerPref(string actionType)
    {
        if (IsFirstTimeSwap())
        {
            string final = String.Format("{0},{1}", PlayerPrefs.GetString(L1New.KEY_SWAP_PART_L1NEW, ""), mCurrentPartId);
            PlayerPrefs.SetString(L1New.KEY_SWAP_PART_L1NEW, final);
        }
        PlayerPrefs.SetString(L1New.KEY_SWAP_TYPE_L1NEW, actionType);
    }

    /// <summary>
    /// True unless the profile has a point above 0 for this part in the current level; missing
    /// profile data also gives true.
    /// </summary>
    public bool CheckIsNewPartPointFromProfile()
    {
        float pointPartCurrent = -1;
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfosClass != null && APIRequest.instance.profileUser.data.levelInfosClass.Count > 0)
        {
            string currentLevelStr = DataManager.Instance.getIdLevel().ToString();
            if (APIRequest.instance.profileUser.data.levelInfosClass.ContainsKey(currentLevelStr))
            {
                if (APIRequest.instance.profileUser.data.levelInfosClass[currentLevelStr].partPoints.ContainsKey(mCurrentPartId.ToString()))
                {
                    pointPartCurrent = APIRequest.instance.profileUser.data.levelInfosClass[currentLevelStr].partPoints[mCurrentPartId.ToString()];
                }
            }
        }
        if (pointPartCurrent > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Null when the API, profile or class info is missing, and the log methods below then send a
    /// null Flow.
    /// </summary>
    private string GetCurrentFlow()
    {
        return APIRequest.instance?.profileUser?.gender_class_info?.flow;
    }

    private string GetCurrentActionName(string inputVal)
    {
        if (string.IsNullOrEmpty(inputVal))
        {
            return ACTION_TYPE_NEXT.SKIP.ToString();
        }
        return inputVal;
    }

    /// <summary>
    /// Each of these log methods sends the part id, the current step id, the flow and a
    /// trigger_event name to the server through DataManager.
    /// </summary>
    public void L1NewPauseView()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("trigger_event", "Cyroto_Pause_View_NewL1");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewPauseRestartClick()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("trigger_event", "Cyroto_Pause_Click_Restart_NewL1");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewPauseContinueClick()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("trigger_event", "Cyroto_Pause_Click_Continue_NewL1");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewSwapPartView()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("trigger_event", "Cyroto_SwapPart_View");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewSwapNonPriorityClick(string actionName = "")
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("SwapType", GetCurrentActionName(actionName));
        data.Add("trigger_event", "Cyroto_SwapPart_ClickThumb_NonPriority");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewSwapPriorityClick(string actionName = "")
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("SwapType", GetCurrentActionName(actionName));
        data.Add("trigger_event", "Cyroto_SwapPart_ClickThumb_Priority");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewSwapClick(string actionName = "")
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("SwapType", GetCurrentActionName(actionName));
        data.Add("trigger_event", "Cyroto_SwapPart_ClickThumb");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewClickClose()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("trigger_event", "Cyroto_SwapPart_ClickX");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewSkipVideo()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("trigger_event", "Cyroto_Skip_Video_L1");
        DataManager.Instance.SendLogToServer(data);
    }

    public void L1NewStartStep()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", GetCurrentStepId().ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("trigger_event", "Cyroto_Start_Step_NewL1");
        DataManager.Instance.SendLogToServer(data);
    }

    /// <summary>
    /// Takes the step id and point from the caller, because EndStepsL1Action calls it before
    /// serialStep moves on; -1 marks an unknown value.
    /// </summary>
    public void L1NewEndStep(int currentStepID = -1, float pointOfStep = -1)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("PartId", mCurrentPartId.ToString());
        data.Add("StepId", currentStepID.ToString());
        data.Add("Flow", GetCurrentFlow());
        data.Add("Point", pointOfStep.ToString());
        data.Add("trigger_event", "Cyroto_End_Step_NewL1");
        DataManager.Instance.SendLogToServer(data);
    }

    private void StartStepsL1Action()
    {
        if (IsL1New())
        {
            L1NewStartStep();
        }
    }

    /// <summary>
    /// Sends the finishing step's point, or -1 when the step has no entry in upPoint.
    /// </summary>
    private void EndStepsL1Action()
    {
        if (IsL1New())
        {
            int stepId = GetCurrentStepId();
            float stepPoint = -1f;
            if (APIRequest.instance.upPoint.steps.ContainsKey(stepId.ToString()))
            {
                stepPoint = APIRequest.instance.upPoint.steps[stepId.ToString()].point;
            }
            
            L1NewEndStep(stepId, stepPoint);
        }
    }
}
