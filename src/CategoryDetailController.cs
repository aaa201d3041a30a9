/*
 * Runs one category exercise: it prepares the shared resource pool entry and score record, then
 * builds the game once the download has finished. The loader sets `_StartInstantiateGames`, which
 * starts `CreateListPartGame`. That coroutine picks one of three flows from the exercise's
 * platform code: extra-game bundles, mini-game or story bundles, or prefab-based games. It then
 * starts the first game and removes the loading panel. Leaving goes through the quit popup or the
 * end-game path. Both paths unload bundles, delete the downloaded category folder and load another
 * scene. A lazily created cancellation source is shared with the loader's download and cancelled
 * when this object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Threading;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using System;
using SpineTools.SlotShader;

public class CategoryDetailController : StatusManagerWhilePlayingGame
{
    /// <summary>
    /// Backing field for `_StartInstantiateGames`; the setter always leaves it false again.
    /// </summary>
    private bool _startGameStatus = false;
    private CancellationTokenSource _cancellationTokenSource;
    private GameObject _categoryCanvas;
    public GameObject KKSpeechRecognizerListener;

    /// <summary>
    /// Works as a one-shot trigger rather than stored state. Setting true starts
    /// `CreateListPartGame` and resets the flag at once, so the getter returns false after any
    /// assignment. Setting false does nothing.
    /// </summary>
    public bool _StartInstantiateGames
    {
        get
        {
            return _startGameStatus;
        }
        set
        {
            _startGameStatus = value;
            if (_startGameStatus)
            {
                _startGameStatus = false;
                StartCoroutine(CreateListPartGame());
            }
        }
    }

    /// <summary>
    /// Order matters here. The pool dictionary must exist before `SetupResources` writes into it,
    /// and `isStartGetResourcesGame` starts the loader's slow-network and stuck-at-99% timers.
    /// </summary>
    private void Start()
    {
        serialStep = 0;

        buttonPause.GetComponent<Button>().onClick.AddListener(() =>
        {
            CheckAndCreatePanelQuit(res =>
            {
                OnApplicationPause(res);
            });
        });
        loadingPanelController.isStartGetResourcesGame = true;

        CheckConditionForDataPool();

        // Reading the property creates the cancellation source if none exists yet, so the loader's
        // download and `UseCancellationTokenSource` find it already there.
        CancellationTokenSource cancellationToken = CancellationTokenSource;
        SetupResources(APIRequest.instance.CategoryExerciseID);
        buttonPause.gameObject.SetActive(false);

        // The skip-to-next-game button is shown only when the app config allows it.
        if (AppConfig.GetInstance().mAllowNextGame)
            mCheatNextBtn.SetActive(true);
        else
            mCheatNextBtn.SetActive(false);
    }

    private void Update()
    {
        // Escape opens the same quit/continue panel as the pause button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CheckAndCreatePanelQuit(res =>
            {
                OnApplicationPause(res);
            });
        }
    }

    /// <summary>
    /// Must run after `SetupResources`, because it reads `GameDataPool.resources[keyDict]` and
    /// throws if that entry is missing. Each flow ends by adding the built game to `listGame` and
    /// clearing `mGamePlaceholder`. The one exception is platform 100, which keeps its placeholder
    /// and swaps out the default camera instead.
    /// </summary>
    private IEnumerator CreateListPartGame()
    {
        PrepareUpPointObj();

        int exercisesId = APIRequest.instance.CategoryExerciseID;
        // The platform number is the text before the first dot of `platform_code`; for example,
        // "7.2" gives 7. A code without a leading integer makes `int.Parse` throw.
        int exerciseType = int.Parse(APIRequest.instance.dicData[exercisesId.ToString()].platform_code.Split('.')[0]);

        string keyDict = exercisesId.ToString();
        string bundleDataPath = GameDataPool.resources[keyDict].mBundleDataPath;

        // `mBundleDataPath` is set only when the exercise has a `pack_file_window` package.
        // Otherwise it stays empty and the prefab flow below is used.
        if (!string.IsNullOrEmpty(bundleDataPath))
        {
            if (IsExtraGame((eGamePlatform)exerciseType))
            {
                yield return StartCoroutine(LoadExtraGame((eGamePlatform)exerciseType, exercisesId, bundleDataPath, gameRoot.transform));
                GameObject gameplaceHolder = mGamePlaceholder;

                // Platform 100 keeps its loaded scene live and only turns off the default camera.
                // It is not added to `listGame`, and the first-child activation below is skipped
                // for it.
                if (exerciseType == 100)
                {
                    mDefaultCamera.SetActive(false);
                }
                else
                {
                    listGame.Add(gameplaceHolder);
                    gameplaceHolder.SetActive(false);
                    mGamePlaceholder = null;
                }
            }
            else
            {
                GameObject gamePlayHolder = null;
                if (exerciseType == (int)eGamePlatform.G_PLATFORM_STORY_LVL3)
                {
                    gamePlayHolder = LoadStoryLvl3Game((eGamePlatform)exerciseType, exercisesId, bundleDataPath, gameRoot.transform);
                    if (gamePlayHolder != null)
                    {
                        listGame.Add(gamePlayHolder);
                    }
                }
                else
                {
                     // After the bundle loads, the mini-game is given its id and callbacks: end of
                     // game advances with `NextStep`, and the score handlers feed the point
                     // record. A placeholder without `EduMiniGame` is dropped from
                     // `mGamePlaceholder` without being added to `listGame`.
                     yield return StartCoroutine(LoadMiniGame(bundleDataPath, gameRoot, keyDict));
                    if (mGamePlaceholder != null)
                    {
                        GameObject gameHolder = mGamePlaceholder;
                        if (gameHolder.TryGetComponent(out MiniGameFrameWork.EduMiniGame miniGame))
                        {
                            miniGame.SetGameId(exercisesId);
                            miniGame.RegisterEndgame(NextStep);
                            miniGame.RegisterUpPointHandler(SetGamePointObject);
                            miniGame.RegisterUpFinalPointHandler(SetFinalGameScore);
                            listGame.Add(gameHolder);
                        }
                        mGamePlaceholder = null;
                    }
                }
            }
        }
        else //Instantiate games with old flow.
        {
            // Prefab flow: the drawing game comes from `Resources`, and every other platform
            // indexes `GameType` by its platform number.
            GameObject gameObj = null;
            if (exerciseType == (int)eGamePlatform.G_PLATFORM_DRAW_CHAR)
                gameObj = Instantiate(Resources.Load<GameObject>("GameVietChuNew_Resource"), gameRoot.transform);
            else
                gameObj = Instantiate(GameType[exerciseType], gameRoot.transform);


            if (exerciseType == (int)eGamePlatform.G_PLATFORM_VIDEO_GAME)
            {
                VideoGame videoGame = gameObj.GetComponent<VideoGame>();
                videoGame.gameId = exercisesId;
                videoGame.typeVideo = 1;

                // The video is made skippable (`typeVideo` 0) only when the `videoCanSkip` tag is
                // not the default and the current part code matches the one checked.
                string videoCase = TagSDK.GetTag("videoCanSkip");
                if (!TagSDK.DEFAULT.Equals(videoCase) && DataManager.Instance.jalnenixKeyString.part_Code.Equals("L1U01B01P01"))
                {
                    videoGame.typeVideo = 0;
                }
            }
            else
            {
                Debug.Log("[Category] Old games're trying to load!");
            }
            listGame.Add(gameObj);
        }

        // Frees the shared video render texture before the game starts drawing.
        videoTexture.DiscardContents();
        videoTexture.Release();

        // Only the first child of `gameRoot` is activated; if it is a mini-game, its intro starts
        // here.
        if (exerciseType != 100)
        {
            Transform child = gameRoot.transform.GetChild(0);
            child.gameObject.SetActive(true);
            MiniGameFrameWork.EduMiniGame currentMiniGame = child.GetComponent<MiniGameFrameWork.EduMiniGame>();
            if (currentMiniGame)
            {
                currentMiniGame.StartIntro();
            }
        }

        // Destroys both the loading panel and the loader component, which also ends the loader's
        // `Update` timers.
        if ((bool)loadingPanelController && (bool)loadingPanelController.panelLoading)
        {
            loadingPanelController.panelLoading.gameObject.SetActive(false);
            Destroy(loadingPanelController.panelLoading.gameObject);
            Destroy(loadingPanelController);
        }
        buttonPause.gameObject.SetActive(true);

        // One play is deducted from the category game count only when the category type is GAME.
        if (DataManager.Instance.jalnenixState.typeCategoryGameOn == TYPE_CATEGORY_GAME_ON.GAME)
            CategoriesData.MinusNumGameCategory();

        ChangeShaderTypeOnSpineAnim();
    }

    #region Point Handler

    /// <summary>
    /// Replaces `APIRequest.instance.upPoint` with a fresh record holding a single step keyed by
    /// the exercise id. Platform 7 starts that step at 100 points; every other platform starts at
    /// the `StepInfo` default.
    /// </summary>
    private void PrepareUpPointObj()
    {
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();
        StepInfo stepInfo = new StepInfo();

        if (int.Parse(APIRequest.instance.dicData[APIRequest.instance.CategoryExerciseID.ToString()].platform_code.Split('.')[0]) == 7)
            stepInfo.point = 100;

        if (!APIRequest.instance.upPoint.steps.ContainsKey(APIRequest.instance.CategoryExerciseID.ToString()))
            APIRequest.instance.upPoint.steps.Add(APIRequest.instance.CategoryExerciseID.ToString(), stepInfo);
        
        // The per-round results always start empty, even when the step was already present.
        APIRequest.instance.upPoint.steps[APIRequest.instance.CategoryExerciseID.ToString()].result = new Dictionary<string, InfoPerRound>();
    }
    #endregion

    #region Handle End Game
    /// <summary>
    /// Releases the asset bundle cache, loaded bundles and unused assets, and deletes the
    /// downloaded folder. Only then does it load the rating scene. The fixed 100 always gives three
    /// stars.
    /// </summary>
    public void OnGameEnded()
    {
        UnityEngine.Caching.ClearCache();
        UnloadAllBundle();
        Resources.UnloadUnusedAssets();

        DeleteCategoryFolder();
        ShowPartRatingScene(100);
    }

    /// <summary>
    /// Maps a score to stars: 30 or below gives 1, 31 to 79 gives 2, and 80 and above gives 3. For
    /// example, 30 gives 1, 50 gives 2, 80 gives 3.
    /// </summary>
    private void ShowPartRatingScene(float point)
    {
        if (point <= 30)
            DataManager.Instance.jalnenixKeyInt.numberStar = 1;
        else
        {
            if (point > 30 && point < 80)
                DataManager.Instance.jalnenixKeyInt.numberStar = 2;
            else
                DataManager.Instance.jalnenixKeyInt.numberStar = 3;
        }

        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORY_RATING);
    }

    /// <summary>
    /// The target scene depends on the category type: STORY returns straight to story detail, and
    /// every other type goes through the delayed return to the category list.
    /// </summary>
    public void UnloadCategoryDetail()
    {
        DeleteCategoryFolder();

        if (DataManager.Instance.jalnenixState.typeCategoryGameOn == TYPE_CATEGORY_GAME_ON.STORY)
            IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORY_STORY_DETAIL);
        else
            StartCoroutine(DelayBackToCategoryMain());
    }

    //Because we implement HomeLoader(PopupLoader) before loadscene something even if we call onremove when back to Category window. It's so hard to unload all uneccesary resources. That's way we find a solution.
    private void DeleteCategoryFolder()
    {
        string localDataPath = LocalPathUtils.GetCategoryDetailFolder();
        if (Directory.Exists(localDataPath))
        {
            // Failures are ignored, so leaving the exercise never stops on a locked or missing
            // file.
            try
            {
                Directory.Delete(localDataPath, true);
            }
            catch (System.Exception)
            {

            }
        }
    }

    private IEnumerator DelayBackToCategoryMain()
    {
        // Switches to portrait first and waits 0.4 s of scaled time before loading the categories
        // scene.
        FullScreen.instance?.ShowPortraid();
        yield return new WaitForSeconds(0.4f);
        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORIES);
    }
    #endregion

    #region Data Pool Setup
    /// <summary>
    /// Creates the shared pool only once; entries from earlier exercises remain.
    /// </summary>
    private void CheckConditionForDataPool()
    {

        if (GameDataPool.resources == null)
        {
            GameDataPool.resources = new Dictionary<string, ResourceGame>();
        }
    }

    /// <summary>
    /// Always replaces the pool entry for this exercise with an empty `ResourceGame`, so nothing
    /// from a previous run is reused. Packaged exercises get their bundle path; video exercises
    /// without a package get their entry rebuilt by `GetDataGameVideo`.
    /// </summary>
    private void SetupResources(int exerciseID)
    {
        string keyDict = exerciseID.ToString();
        ResourceGame tempresource = new ResourceGame();
        tempresource.allSprite = new Dictionary<string, List<Sprite_Details>>();
        tempresource.allAudio = new Dictionary<string, List<Audio_Details>>();
        tempresource.allVideo = new Dictionary<string, List<Video_Details>>();

        if (GameDataPool.resources.ContainsKey(keyDict))
        {
            GameDataPool.resources[keyDict] = tempresource;
        }
        else
        {
            GameDataPool.resources.Add(keyDict, tempresource);
        }

        Data currentData = APIRequest.instance.dicData[keyDict];
        if (currentData != null)
        {
            if (!string.IsNullOrEmpty(currentData.pack_file_window))
            {
                string bundleDataPath = LocalPathUtils.GetCategoryDetailItemData(keyDict);
                GameDataPool.resources[keyDict].mBundleDataPath = bundleDataPath;
            }
            else
            {
                int exerciseType = int.Parse(currentData.platform_code.Split('.')[0]);
                if (exerciseType == (int)eGamePlatform.G_PLATFORM_VIDEO_GAME)
                    GetDataGameVideo(keyDict);
                else
                    Debug.Log("[Category] Do something with the old games.");
            }
        }
    }
    /// <summary>
    /// Replaces the entry `SetupResources` just created with another fresh one. When the exercise
    /// has a video, it adds one "video" record pointing at the downloaded file and already marked
    /// as downloaded.
    /// </summary>
    private void GetDataGameVideo(string exerciseid)
    {
        ResourceGame tempresource = new ResourceGame();
        tempresource.allSprite = new Dictionary<string, List<Sprite_Details>>();
        tempresource.allAudio = new Dictionary<string, List<Audio_Details>>();
        tempresource.allVideo = new Dictionary<string, List<Video_Details>>();

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = tempresource;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, tempresource);
        }

        if (!string.IsNullOrEmpty(APIRequest.instance.dicData[exerciseid].video))
        {
            string filePath = LocalPathUtils.GetCategoryDetailItemData(exerciseid);
            // Matches the loader, which appends ".mp4" to the save path when there is no package,
            // so both sides name the same file.
            if (!filePath.Contains(".mp4"))
            {
                filePath += ".mp4";
            }

            if (!keyLoadVideo.ContainsKey(exerciseid))
            {
                keyLoadVideo.Add(exerciseid, true);
            }

            List<Video_Details> allvideo = new List<Video_Details>
            {
                new Video_Details
                {
                    resourceName = "video",
                    url_Video = filePath,
                    isDownloadDone = true
                }
            };
            tempresource.allVideo.Add("video", allvideo);
        }
    }

    #endregion

    #region Cancellation Request
    /// <summary>
    /// Exercise ids whose video has been registered; an id is added once and never removed here.
    /// </summary>
    private Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();

    /// <summary>
    /// Created lazily on first read, so the controller and the loader share one instance.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource
    {
        get
        {
            if (_cancellationTokenSource == null)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }
            return _cancellationTokenSource;
        }
    }

    /// <summary>
    /// Cancels and disposes the source only if it has not been cancelled yet. A later call, for
    /// example `OnDestroy` after the loader cancelled, sees the request already made and skips both
    /// steps.
    /// </summary>
    public void UseCancellationTokenSource()
    {
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
    private void OnApplicationQuit()
    {
        UseCancellationTokenSource();
    }
    private void OnDestroy()
    {
        UseCancellationTokenSource();
    }
    #endregion

    #region Popup Quit Logic

    /// <summary>
    /// Restores sound, video playback and normal time scale before the current step resumes.
    /// </summary>
    public override void OnContinueAction()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxAndMusic();
        PlayCurrentVideo();
        Time.timeScale = 1;
        OnStepResume();
    }

    /// <summary>
    /// Unloads bundles right away; the scene change follows after a short delay in `DelayTime`.
    /// </summary>
    public override void OnQuitAction()
    {
        SoundManager.instance.StopfxSource();

        UnloadAllBundle();
        StartCoroutine(DelayTime());
    }

    public IEnumerator DelayTime()
    {
        // `WaitForSeconds` counts scaled time, so time scale is reset to 1 first; at 0 the 0.2 s
        // wait would never end.
        Time.timeScale = 1;
        AudioListener.volume = 1;

        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        yield return new WaitForSeconds(0.2f);
        UnloadCategoryDetail();
    }
    #endregion
}
