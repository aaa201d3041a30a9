/*
 * Runs one lesson part in the L1 game scene. Start finds the part's resource record, attaches
 * download callbacks to a DataGameMapper and hands that mapper to the loading panel.
 * CreateListPartGame then builds one inactive GameObject per step into listGame and shows the
 * first one. serialStep indexes the visible step: NextStep moves it forward, and moving past the
 * end opens the rating scene. Games report scores through SetGamePointObject and SetFinalGameScore
 * into APIRequest.instance.upPoint, keyed by step id. For lesson code "L1U01B01" the class also
 * sends step logs and handles skip or swap actions, and a swap can re-request the step list and
 * reload the scene.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using PathologicalGames;
using Object = UnityEngine.Object;
using Cysharp.Threading.Tasks;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;
using WebSocket.Converter;
using System.Linq;
using MiniGameFrameWork;

public class L1GameManager : StatusManagerWhilePlayingGame
{
	/// <summary>
	/// Stays -1 until Start reads the part id from DataManager. It is the key used to look up the
	/// part's resource record, to redownload a failed bundle and to fill every log payload.
	/// </summary>
	private int mCurrentPartID = -1;

	public L1LoadingGameController l1LoadingPanelController;

	/// <summary>
	/// The record in LessonAndPartIdentity.partIdentity for this part. The order of its listStepsId
	/// defines the order in which games are built into listGame, and that order is what serialStep
	/// indexes.
	/// </summary>
	private PartResourcesStatus currentPartResourcesStatus;

	/// <summary>
	/// Maps step keys such as "S01" to their swap actions. It stays null unless
	/// GetCurrentPartActions finds configuration for this part; while it is null,
	/// GetCurrentStepAction returns an empty SwapActionInfo.
	/// </summary>
	private Dictionary<string, List<SwapActionInfo>> swapActionInPart = null;

	private enum PERMISSION_IN_GAME
	{
		MIC,
		CAMERA,
		AUDIO
	}

	/// <summary>
	/// Numbering starts at 1, so the members are BE_VIDEO = 1, LON_VIDEO = 2, BE_GAME = 3 and
	/// LON_GAME = 4.
	/// </summary>
	private enum GAME_FLOW
	{
		BE_VIDEO = 1,
		LON_VIDEO,
		BE_GAME,
		LON_GAME
	}

	/// <summary>
	/// The ToString value of SWAP is compared with the action string in DoSwapAction. SKIP is the
	/// name logged when a swap click carries an empty action name.
	/// </summary>
	private enum ACTION_TYPE_NEXT
	{
		SKIP,
		SWAP
	}

	/// <summary>
	/// Plain accessor for mCurrentPartID. Setting it does not re-run the lookup of
	/// currentPartResourcesStatus.
	/// </summary>
	public int MCurrentPartID
	{
		get
		{
			return mCurrentPartID;
		}
		set
		{
			mCurrentPartID = value;
		}
	}

	[SerializeField]
	private MuteSwitchDetector detector = null;

	/// <summary>
	/// InitPanel is called once in Start.
	/// </summary>
	[SerializeField]
	private PointToStarPanel starsPanel = null;

	protected override IEnumerator ChangeStatePauseBtn(bool isVideoState = false)
	{
		// This runs only from ALMOST_TRANSPARENT: the button stays opaque for 3 seconds, then fades
		// to almost transparent.
		if (!isVideoState && PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT)
		{
			PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.OPAQUE;
			// The handle of this coroutine is kept in autoChangeStatePauseBtn, so NextStep and
			// CreateListPartGame can stop it during this wait. If stopped here, the button is left
			// opaque.
			yield return new WaitForSeconds(3f);
			PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT;
		}
	}

	private void Start()
	{
		// The part id must be read before the Find below. serialStep is reset to 0 so that step
		// index 0, the first game, is current.
		mCurrentPartID = DataManager.Instance.getIdPart();
		serialStep = 0;

		currentPartResourcesStatus = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == mCurrentPartID);
		// When the button is almost transparent, a tap only makes it opaque for 3 seconds. A tap
		// while it is OPAQUE or VIDEO toggles the quit panel, which passes true (pause) or false
		// (resume) to OnApplicationPause.
		buttonPause.GetComponent<Button>().onClick.AddListener(() =>
		{
			if (PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT)
			{
				autoChangeStatePauseBtn = StartCoroutine(ChangeStatePauseBtn());
			}
			else if (PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.OPAQUE || PauseBtnStatus == PAUSE_BTN_TRANSPARENCY.VIDEO)
			{
				CheckAndCreatePanelQuit(delegate (bool res)
				{
					OnApplicationPause(res);
				});
			}
		});

		// Fired without awaiting, so Start carries on while the flow list is fetched.
		APIRequest.instance.GetAllFlow(mCurrentPartID).Forget();
		GetCurrentPartActions();

		// Only the part with this exact code has its record replaced by the result of
		// CheckFirstPartL1New, before the mapper lookup below reads code, gender and flow from it.
		if ("L1U01B01P01".Equals(currentPartResourcesStatus.currentPartCode))
		{
			currentPartResourcesStatus = LessonAndPartIdentity.CheckFirstPartL1New(currentPartResourcesStatus);
		}

		DataGameMapper tmp;
		// A mapper already registered for the same id, code, gender and flow is reused, and only
		// the callbacks are added, so its download is not restarted. Otherwise a new mapper is
		// registered with AddInstance and starts downloading. The callbacks are attached before
		// StartNewData so an early result still reaches them.
		if (DataGameMapper.IsInstanceExists(mCurrentPartID, currentPartResourcesStatus.currentPartCode, currentPartResourcesStatus.currentGender, currentPartResourcesStatus.currentFlow))
		{
			tmp = DataGameMapper.GetInstanceByPartId(mCurrentPartID, currentPartResourcesStatus.currentPartCode, currentPartResourcesStatus.currentGender, currentPartResourcesStatus.currentFlow);
			tmp.RegisterDownloadError(L1OnDownloadError);
			tmp.RegisterDownloadSuccess(L1OnDownloadSuccess);
		}
		else
		{
			tmp = new DataGameMapper();
			tmp.AddInstance(tmp);
			tmp.RegisterDownloadError(L1OnDownloadError);
			tmp.RegisterDownloadSuccess(L1OnDownloadSuccess);
			tmp.StartNewData(mCurrentPartID, false, false, -1, "", "").Forget();
		}
		// The loading panel takes the mapper and starts watching the resource download once
		// isStartGetResourcesGame is set.
		l1LoadingPanelController.SetCurrentDownloadGames(tmp);
		l1LoadingPanelController.isStartGetResourcesGame = true;
		// The pause button stays hidden while loading. CreateListPartGame shows it again after the
		// games are built.
		buttonPause.SetActive(false);
		// The cheat "next" button is visible only when AppConfig allows it.
		if (AppConfig.GetInstance().mAllowNextGame)
		{
			mCheatNextBtn.SetActive(true);
		}
		else
		{
			mCheatNextBtn.SetActive(false);
		}

		starsPanel.InitPanel();
		
		// Material updating runs here and again at the end of CreateListPartGame, once the game
		// objects exist.
		MaterialUpdater updater = new MaterialUpdater();

		StartCoroutine(updater.UpdateDeprecatedMaterials());
	}

	public override void ShowLoading(bool _isShow)
	{
		// Uses Unity's object bool check, so a missing or destroyed loading object is ignored.
		if (loading)
		{
			loading.SetActive(_isShow);
		}
	}

	public override void ShowSkipVideoButton()
	{
		// The skip-video button appears only in lesson "L1U01B01", and only when the button is
		// assigned.
		if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code) && SkipVideoButton != null)
		{
			SkipVideoButton.SetActive(true);
		}
	}

	public override void HideSkipVideoButton()
	{
		// Outside the L1 game scene, or while a quit panel tagged "PanelQuit" is open, the button
		// is left as it is.
		if (!Define.getNameScene().Equals(Define.SCENE_L1_GAME))
		{
			return;
		}

		GameObject panelQuit = GameObject.FindGameObjectWithTag("PanelQuit");
		if (panelQuit != null)
		{
			return;
		}

		if (SkipVideoButton != null)
		{
			SkipVideoButton.SetActive(false);
		}
	}


	/////////xử lí request bài L1 mới
	private bool CheckIsLastPart(int partId)
	{
		// Returns true only when partId matches the last entry of partIdentity. An empty list
		// gives false.
		List<PartResourcesStatus> lstPartLesson = LessonAndPartIdentity.partIdentity;
		if (lstPartLesson.Count > 0)
		{
			PartResourcesStatus lastPart = lstPartLesson[lstPartLesson.Count - 1];
			if (lastPart.partIdentity == partId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds the unit whose id equals the stored idUnit, then returns the id of the lesson after
	/// idLesson in that unit. Example: lesson ids [10, 11, 12] with current 11 give 12; current 12
	/// gives -1. A missing unit or a missing lesson also gives -1.
	/// </summary>
	private int GetNextLessionId()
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
					int index = j;
					if (index < unit.lessons.Count - 1)
					{
						int indexNextLession = index + 1;
						result = unit.lessons[indexNextLession].id;
						return result;
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Prefetches resources after the current part's download succeeds. If this is the last part,
	/// it fetches the part list of the next lesson and then that lesson's first part. Otherwise it
	/// queues the next part of this lesson; for example, parts [5, 6, 7] with current 6 queue [7].
	/// </summary>
	private void L1DownloadNgamAll()
	{
		if (CheckIsLastPart(mCurrentPartID))
		{
			//Down load tất cả resource (bài sau)
			int nextLessionId = GetNextLessionId();
			if (nextLessionId != -1)
			{
				StartCoroutine(L1DownloadNgamFromLessionId(nextLessionId));
			}
		}
		else
		{
			List<int> lstPartId = new List<int>();
			List<PartResourcesStatus> lstPartLesson = LessonAndPartIdentity.partIdentity;
			// If the current id is not in the list, indexCurrent stays 0, so the part at index 1
			// is queued.
			int indexCurrent = 0;
			for (int i = 0; i < lstPartLesson.Count; i++)
			{
				if (lstPartLesson[i].partIdentity == mCurrentPartID)
				{
					indexCurrent = i;
					break;
				}
			}
			int nextStep = indexCurrent + 1;
			if (nextStep < lstPartLesson.Count)
			{
				lstPartId.Add(lstPartLesson[nextStep].partIdentity);
			}
			// True for parts of the current lesson. CallbackDownloadNext passes false for a part
			// of the next lesson.
			bool downForCurrentLevel = true;
			StartCoroutine(L1DownloadNgam(DataManager.Instance.jalnenixKeyInt.idLesson, lstPartId, downForCurrentLevel));
		}
	}

	/// <summary>
	/// Starts the async download and ends after one frame. The download keeps running whether or
	/// not this coroutine is still alive.
	/// </summary>
	private IEnumerator L1DownloadNgam(int idLession, List<int> lstPartId, bool downForCurrentLevel)
	{
		DownloadNgamGameByPartId(idLession, lstPartId, downForCurrentLevel).Forget();
		yield return null;
	}

	private IEnumerator L1DownloadNgamFromLessionId(int lessionId)
	{
		L1CallApiListPartNextLession(lessionId, CallbackDownloadNext);
		yield return null;
	}

	/// <summary>
	/// The request coroutine calls back with the lesson id and a success flag. CallbackDownloadNext
	/// then reads partIdentityNgam.
	/// </summary>
	private void L1CallApiListPartNextLession(int idLesson, Action<int, bool> callback)
	{
		string deviceID = SystemInfo.deviceUniqueIdentifier;
		string idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();

		StartCoroutine(APIRequest.instance.ApiGetListPartNgam(idLesson, callback));
	}

	private void CallbackDownloadNext(int idLesson, bool callack)
	{
		// On success, only the first entry of partIdentityNgam is downloaded, with
		// downForCurrentLevel false.
		if (callack)
		{
			if (LessonAndPartIdentity.partIdentityNgam.Count > 0)
			{
				int part_Id = LessonAndPartIdentity.partIdentityNgam[0].partIdentity;
				List<int> lstIdPart = new List<int>();
				lstIdPart.Add(part_Id);
				bool downForCurrentLevel = false;

				StartCoroutine(L1DownloadNgam(idLesson, lstIdPart, downForCurrentLevel));
			}
		}
	}

	/// <summary>
	/// Registered on every mapper this class creates, but takes no action.
	/// </summary>
	private void L1OnDownloadError(string content, int code, string errorString)
	{
	}

	/// <summary>
	/// Each successful download on the mapper from Start triggers the next-part prefetch. Mappers
	/// made in DownloadNgamGameByPartId register no success callback, so the prefetch does not
	/// chain further.
	/// </summary>
	private void L1OnDownloadSuccess(string content, int code, string errorString)
	{
		L1DownloadNgamAll();
	}

	private void L1OnDownloadFirstSuccess(string content, int code, string errorString)
	{
		L1DownloadNgamAll();
	}

	private void Update()
	{
		// Escape opens or closes the quit panel, the same way the pause button does.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CheckAndCreatePanelQuit(delegate (bool res)
			{
				OnApplicationPause(res);
			});
		}
	}

	/// <summary>
	/// Loads the bundle from disk. If that fails, it deletes the file, marks the part as not done,
	/// starts a forced redownload, waits for it and retries once. On success the "MiniGame" prefab
	/// is instantiated inactive under parent into mGamePlaceholder for the caller to wire up, and
	/// the bundle is kept in listAssetBundle so it can be unloaded later.
	/// </summary>
	public override IEnumerator LoadMiniGame(string bundleDatapath, Transform parent, string bundleId)
	{
		// Frees unreferenced assets before another bundle adds to memory.
		Resources.UnloadUnusedAssets();
		AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
		yield return assetBundleRequest;
		AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
		if (myLoadedAssetBundle == null)
		{
			//Delete file and download again
			DeletedFile(bundleDatapath).Forget();
			if (LessonAndPartIdentity.partIdentity != null && LessonAndPartIdentity.partIdentity.Count > 0)
			{
				int currentPartId = mCurrentPartID;
				PartResourcesStatus partTemp = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == currentPartId);
				// Clearing the flag first is what makes the WaitUntil below wait for the fresh
				// download instead of passing at once.
				partTemp.statusDoneResources = false;
				DataGameMapper tmpQuit = new DataGameMapper();
				tmpQuit.StartNewData(currentPartId, true, false, -1, "", "").Forget();

				partTemp = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == currentPartId);

				// The coroutine stays here, polling every frame, until the redownload sets
				// statusDoneResources back to true.
				yield return new WaitUntil(() => partTemp.statusDoneResources);
				assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
				yield return assetBundleRequest;
				myLoadedAssetBundle = assetBundleRequest.assetBundle;

				//Retry loading after delete and download again.
			}
		}

		// If the retry also fails, mGamePlaceholder is not assigned; the caller cleared it after
		// the previous step, so it sees null.
		if (myLoadedAssetBundle != null)
		{
			AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("MiniGame");
			yield return gameLoadingRequest;
			GameObject g = gameLoadingRequest.asset as GameObject;

			if (g != null)
			{
				mGamePlaceholder = Instantiate(g, parent.transform);
				mGamePlaceholder.gameObject.name = "MiniGame";
				// Kept inactive; NextStep activates it when its index comes up.
				mGamePlaceholder.gameObject.SetActive(false);

				listAssetBundle.Add(myLoadedAssetBundle);
			}
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// Opens the file with FileShare.None, so the open fails if another handle holds the file. It
	/// closes the stream and then deletes the file. A failed open is rethrown as an IOException
	/// carrying the path, and a failed delete is wrapped with the path and message. Callers use
	/// Forget, so they never await the 10 ms delay at the end.
	/// </summary>
	protected async override UniTaskVoid DeletedFile(string bundleDatapath)
	{
		FileInfo theSourceFile = new FileInfo(bundleDatapath);
		FileStream sr = null;
		try
		{
			// OpenOrCreate means a missing file is created here and then deleted in the finally
			// block.
			sr = theSourceFile.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
		}
		catch (IOException)
		{
			throw new IOException("DeletedFile Exeption: " + bundleDatapath);
		}
		finally
		{
			if (sr != null)
			{
				Debug.LogError("LoadMiniGame CheckFile CLOSE File");
				sr.Close();
				try
				{
					if (File.Exists(bundleDatapath))
					{
						File.Delete(bundleDatapath);
					}
				}
				catch (Exception e)
				{
					throw new NullReferenceException("DeletedFile Exeption: " + bundleDatapath + ", " + e.Message);
				}
			}
			else
			{
				Debug.LogError("LoadMiniGame CheckFile File is Null");
			}
		}
		await UniTask.Delay(10);
	}

	/// <summary>
	/// Handles only the tracing and racing platforms, using the same delete, redownload and retry
	/// pattern as LoadMiniGame. A tracing game is placed under parent and ends its step through
	/// NextStep. A racing game is placed under mExtraPlaceholder and ends the whole part through
	/// L1OnExtraGameDone. Any other platform ends the coroutine with nothing instantiated.
	/// </summary>
	protected override IEnumerator LoadExtraGame(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
	{
		switch (platformID)
		{
			case eGamePlatform.G_PLATFORM_EXTRA_TRACING:
				{
					AssetBundleCreateRequest extraLoadingRequest = AssetBundle.LoadFromFileAsync(bundleData);
					yield return extraLoadingRequest;
					AssetBundle myLoadedAssetBundle = extraLoadingRequest.assetBundle;

					if (myLoadedAssetBundle == null)
					{
						//Delete file and download again
						DeletedFile(bundleData).Forget();
						int currentPartId = mCurrentPartID;
						PartResourcesStatus partTemp = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == currentPartId);
						partTemp.statusDoneResources = false;
						DataGameMapper tmpQuit = new DataGameMapper();
						tmpQuit.StartNewData(currentPartId, true, false, -1, "", "").Forget();

						partTemp = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == currentPartId);

						yield return new WaitUntil(() => partTemp.statusDoneResources);
						extraLoadingRequest = AssetBundle.LoadFromFileAsync(bundleData);
						yield return extraLoadingRequest;
						myLoadedAssetBundle = extraLoadingRequest.assetBundle;
					}
					if (myLoadedAssetBundle == null)
					{
						// Leaving the switch ends the coroutine, and mGamePlaceholder is left
						// unassigned.
						break;
					}
					AssetBundleRequest gameExtraLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("TracingGame");
					yield return gameExtraLoadingRequest;
					GameObject g2 = gameExtraLoadingRequest.asset as GameObject;
					if (g2 != null)
					{
						mGamePlaceholder = Instantiate(g2, parent.transform);
						// The bundle, id and callbacks are set on the tracing game before it is
						// kept, so scores and its end reach this manager.
						mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetBundleData(myLoadedAssetBundle);
						mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetGameID(gameID);
						mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterEndgame(NextStep);
						mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
						mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);
						listAssetBundle.Add(myLoadedAssetBundle);

						mGamePlaceholder.gameObject.name = "GameExtraTracing";
					}
					break;
				}
			case eGamePlatform.G_PLATFORM_EXTRA_RACING:
				{
					AssetBundleCreateRequest extraLoadingRequest = AssetBundle.LoadFromFileAsync(bundleData);
					yield return extraLoadingRequest;
					AssetBundle myLoadedAssetBundle = extraLoadingRequest.assetBundle;

					if (myLoadedAssetBundle == null)
					{
						//Delete file and download again
						DeletedFile(bundleData).Forget();
						int currentPartId = mCurrentPartID;
						PartResourcesStatus partTemp = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == currentPartId);
						partTemp.statusDoneResources = false;
						DataGameMapper tmpQuit = new DataGameMapper();
						tmpQuit.StartNewData(currentPartId, true, false, -1, "", "").Forget();

						partTemp = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == currentPartId);

						yield return new WaitUntil(() => partTemp.statusDoneResources);
						extraLoadingRequest = AssetBundle.LoadFromFileAsync(bundleData);
						yield return extraLoadingRequest;
						myLoadedAssetBundle = extraLoadingRequest.assetBundle;
					}
					if (myLoadedAssetBundle != null)
					{
						AssetBundleRequest gameExtraLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("GameExtra");
						yield return gameExtraLoadingRequest;
						GameObject g = gameExtraLoadingRequest.asset as GameObject;
						if (g != null)
						{
							// Unlike the tracing case, the racing game is parented to
							// mExtraPlaceholder and not to the given parent.
							mGamePlaceholder = Instantiate(g, mExtraPlaceholder.transform);
							RacingGame.GameManager gameManager = mGamePlaceholder.GetComponent<RacingGame.GameManager>();
							gameManager.SetBundleData(myLoadedAssetBundle);
							gameManager.GetComponent<RacingGame.GameManager>().SetGameID(gameID);
							gameManager.GetComponent<RacingGame.GameManager>().RegisterEndgame(L1OnExtraGameDone);
							gameManager.GetComponent<RacingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
							gameManager.GetComponent<RacingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);
							listAssetBundle.Add(myLoadedAssetBundle);

							mGamePlaceholder.gameObject.name = "GameExtra";
						}
					}
					break;
				}
		}
	}

	private bool L1IsExtraGame(eGamePlatform flatform)
	{
		// Only the racing and tracing platforms count as extra games.
		if (flatform == eGamePlatform.G_PLATFORM_EXTRA_RACING || flatform == eGamePlatform.G_PLATFORM_EXTRA_TRACING)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Loads synchronously and handles only STORY_LVL3. It returns an inactive StoryGameCtrl
	/// instance wired to this manager's callbacks and speech recognizer, or null if the bundle or
	/// asset fails to load.
	/// </summary>
	protected override GameObject LoadStoryLvl3Game(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
	{
		if (platformID == eGamePlatform.G_PLATFORM_STORY_LVL3)
		{
			AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(bundleData);
			if (myLoadedAssetBundle == null)
			{
				return null;
			}
			GameObject g = myLoadedAssetBundle.LoadAsset<GameObject>("StoryGameCtrl");
			if (g != null)
			{
				GameObject obj = Instantiate(g, parent);
				obj.SetActive(false);
				StoryGame.StoryCtrl story = obj.GetComponent<StoryGame.StoryCtrl>();
				story.AssignBundle(myLoadedAssetBundle);
				story.SetGameID(gameID);
				story.RegisterEndgame(NextStep);
				story.RegisterUpPointHandler(SetGamePointObject);
				story.RegisterUpFinalPointHandler(SetFinalGameScore);
				story.customSpeechRecognizer = customSpeechRecognizer;
				listAssetBundle.Add(myLoadedAssetBundle);

				obj.name = "StoryGameCtrl";
				return obj;
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Builds listGame in listStepsId order. With a bundle path, the loader depends on the game
	/// type: extra games, type 101 story games, type 200 and above through GameLoader, or a mini
	/// game bundle. Without a path, a built-in prefab is used. Afterwards the first game is shown,
	/// the pause button mode is set and the loading panel is destroyed.
	/// </summary>
	public override IEnumerator CreateListPartGame()
	{
		// Runs before any game exists, so every step already has a score entry when a game
		// reports.
		PrepareUpPointObj();
		yield return new WaitForSeconds(0.2f);
		PartResourcesStatus currentPartAllStep = currentPartResourcesStatus;
		for (int i = 0; i < currentPartAllStep.listStepsId.Count; i++)
		{
			// The game type is the integer before the first '.' of platform_code; for example,
			// "101.2" gives 101.
			int gameType = int.Parse(APIRequest.instance.dicData[currentPartAllStep.listStepsId[i].ToString()].platform_code.Split('.')[0]);
			string bundleDatapath = GameDataPool.resources[currentPartAllStep.listStepsId[i].ToString()].mBundleDataPath;

			if (!string.IsNullOrEmpty(bundleDatapath))
			{
				if (L1IsExtraGame((eGamePlatform)gameType))
				{
					yield return StartCoroutine(LoadExtraGame((eGamePlatform)gameType, currentPartAllStep.listStepsId[i], bundleDatapath, gameRoot.transform));
					// A type 100 instance is not added to listGame, so it takes no step index. The
					// default camera and canvas are turned off here, and L1OnPartEnded turns them
					// back on.
					if (gameType == 100)
					{
						mDefaultCamera.SetActive(false);
						mDefaultCanvas.SetActive(false);
					}
					else if (mGamePlaceholder)
					{
						listGame.Add(mGamePlaceholder);
						mGamePlaceholder.SetActive(false);
						// Cleared so the next iteration cannot add the same instance twice.
						mGamePlaceholder = null;
					}
				}
				else if (gameType == 101)
				{
					GameObject prefabGame = LoadStoryLvl3Game((eGamePlatform)gameType, currentPartAllStep.listStepsId[i], bundleDatapath, gameRoot.transform);
					if (prefabGame != null)
					{
						listGame.Add(prefabGame);
					}
				}
				else if (gameType >= 200)
				{
					// Big games load synchronously through GameLoader and are set up and hidden
					// before being added.
					AssetBundle myLoadedAssetBundle = GameLoader.Instance.GetAssetBundle(bundleDatapath);
					IBigGame myLoadedGame = GameLoader.Instance.LoadGame(myLoadedAssetBundle, (eGamePlatform)gameType, gameRoot.transform);
					myLoadedGame.SetGameID(currentPartAllStep.listStepsId[i]);
					myLoadedGame.SetAssetBundle(myLoadedAssetBundle);
					myLoadedGame.RegisterEndgame(NextStep);
					myLoadedGame.RegisterUpPointHandler(SetGamePointObject);
					myLoadedGame.RegisterUpFinalPointHandler(SetFinalGameScore);
					myLoadedGame.SetupGame();
					myLoadedGame.gameObject.SetActive(false);
					listGame.Add(myLoadedGame.gameObject);
				}
				else
				{
					yield return StartCoroutine(LoadMiniGame(bundleDatapath, gameRoot.transform, currentPartAllStep.listStepsId[i].ToString()));
					if (mGamePlaceholder != null)
					{
						// A loaded prefab without EduMiniGame is left inactive under gameRoot but
						// is not added to listGame.
						EduMiniGame miniGame = mGamePlaceholder.GetComponent<EduMiniGame>();
						if (miniGame != null)
						{
							miniGame.SetGameId(currentPartAllStep.listStepsId[i]);
							miniGame.RegisterEndgame(NextStep);
							miniGame.RegisterUpPointHandler(SetGamePointObject);
							miniGame.RegisterUpFinalPointHandler(SetFinalGameScore);
							miniGame.mIspeakHandler?.SetSpeechPlugin(customSpeechRecognizer);
							listGame.Add(mGamePlaceholder);
						}
						mGamePlaceholder = null;
					}
				}
			}
			else
			{
				// With no bundle path, type 6 uses a Resources prefab and every other type indexes
				// the GameType array by its number. The switch then gives each component its step
				// id.
				GameObject gameToCreate = null;
				if (gameType == 6)
				{
					gameToCreate = Instantiate(Resources.Load<GameObject>("GameVietChuNew_Resource"), gameRoot.transform);
				}
				else
				{
					gameToCreate = Instantiate(GameType[gameType], gameRoot.transform);
				}

				switch (gameType)
				{
					case 1:
						gameToCreate.GetComponent<Game_1_Demo.BindingDatasGame1>().gameID = currentPartAllStep.listStepsId[i];
						break;
					case 2:
						gameToCreate.GetComponent<Game_2.BindingDatasGame2>().gameID = currentPartAllStep.listStepsId[i];
						break;
					case 4:
						gameToCreate.GetComponent<Game_4.BindingDatasGame4>().gameID = currentPartAllStep.listStepsId[i];
						break;
					case 3:
						gameToCreate.GetComponent<GameKeoThaController>().gameId = currentPartAllStep.listStepsId[i];
						break;
					case 8:
						// The guide shows at most three times per device. Example: a counter of 2
						// shows the guide and becomes 3; on the next visit 3 < 3 is false, so it
						// no longer shows.
						if (Define.isVietNamVersion() && PlayerPrefs.GetInt("isShowGuidingISpeak", 0) < 3f)
						{
							int numberShow1 = PlayerPrefs.GetInt("isShowGuidingISpeak", 0);
							PlayerPrefs.SetInt("isShowGuidingISpeak", numberShow1 + 1);

							gameToCreate.GetComponent<GameISpeakManager>().isShowGuide = true;
						}

						gameToCreate.GetComponentInChildren<GameSpeechController>(true).gameId = currentPartAllStep.listStepsId[i];
						gameToCreate.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = true;
						break;
					case 11:
						gameToCreate.GetComponentInChildren<GameSpeechController>(true).gameId = currentPartAllStep.listStepsId[i];
						gameToCreate.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = false;
						break;
					case 7:
						gameToCreate.GetComponent<VideoGame>().gameId = currentPartAllStep.listStepsId[i];
						gameToCreate.GetComponent<VideoGame>().typeVideo = 1;
						/// Chỉ cho phép bỏ qua video, flow lớn
						string flow = "videoCanSkip";
						if (!"default".Equals(flow))
						{
							if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
							{
								gameToCreate.GetComponent<VideoGame>().typeVideo = 0;
								gameToCreate.GetComponent<VideoGame>().txtTime.gameObject.SetActive(false);
							}
						}
						/// Chỉ cho phép bỏ qua video, flow lớn
						break;
					case 6:
						gameToCreate.GetComponent<NumberController>().gameId = currentPartAllStep.listStepsId[i];
						break;
					case 13:
						gameToCreate.GetComponent<Game2NewController>().gameId = currentPartAllStep.listStepsId[i];
						break;
					case 12:
						gameToCreate.GetComponent<BindingDatasGame12>().gameID = currentPartAllStep.listStepsId[i];
						break;
					case 14:
						gameToCreate.GetComponent<GameFlashCardManager>().gameID = currentPartAllStep.listStepsId[i];
						break;
					case 15:
						gameToCreate.GetComponent<GameThuyetTrinhManager>().gameID = currentPartAllStep.listStepsId[i];
						break;
					case 16:
						gameToCreate.GetComponent<VideoGame>().gameId = currentPartAllStep.listStepsId[i];
						// Type 16 reuses VideoGame with typeVideo 2.
						gameToCreate.GetComponent<VideoGame>().typeVideo = 2;
						break;
				}

				listGame.Add(gameToCreate);
			}
		}

		// The shared video render texture is cleared and released once all steps exist.
		videoTexture.DiscardContents();
		videoTexture.Release();

		l1LoadingPanelController.OnListGameLoadDone();

		// With no games, nothing is activated, but the panel teardown below still runs.
		if (listGame.Count > 0)
		{
			if (autoChangeStatePauseBtn != null)
			{
				// A pending pause-button fade from the loading phase is stopped before the first
				// step sets its own mode.
				StopCoroutine(autoChangeStatePauseBtn);
			}

			listGame[0]?.SetActive(true);
			StartStepsL1Action();

			// A first step tagged "Video" puts the pause button in VIDEO mode. Lesson "L1U01B01"
			// starts it almost transparent; every other lesson starts it opaque.
			if (listGame[0].CompareTag("Video"))
			{
				PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.VIDEO;
			}
			else if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
			{
				PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.ALMOST_TRANSPARENT;
			}
			else
			{
				PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.OPAQUE;
			}

			EduMiniGame eduGame = listGame[0].GetComponent<EduMiniGame>();
			if (eduGame)
			{
				eduGame.StartIntro();
			}
		}
		else
		{
			yield return null;
		}

		// The loading panel and its controller are destroyed, and the reference is cleared.
		l1LoadingPanelController.panelLoading.gameObject.SetActive(false);
		Destroy(l1LoadingPanelController.panelLoading.gameObject);
		Destroy(l1LoadingPanelController);
		PopupManager.HideAll();
		// Records the first step id and its start time. NextStep overwrites both as steps advance.
		DataManager.Instance.jalnenixKeyInt.idStep = currentPartAllStep.listStepsId[0];
		DataManager.Instance.jalnenixDate.timeStartStep = DateTime.Now;

		l1LoadingPanelController = null;
		buttonPause.gameObject.SetActive(true);
		MaterialUpdater updater = new MaterialUpdater();

		StartCoroutine(updater.UpdateDeprecatedMaterials());

		// Runs last so the shader swap reaches every renderer just created under gameRoot.
		ChangeShaderTypeOnSpineAnim();
	}

	/// <summary>
	/// Swaps the "Spine/Skeleton" shader for "Sprites/Default" on shared materials under gameRoot,
	/// which also changes every other renderer sharing those materials. Particle systems whose name
	/// contains "starexplosion" and that have children get newMat2, and their first burst is set to
	/// 5 particles. In each loop, an exception is logged and stops that loop.
	/// </summary>
	protected override void ChangeShaderTypeOnSpineAnim()
	{
		Shader spriteShader = Shader.Find("Sprites/Default");
		MeshRenderer[] meshRenderers = gameRoot.GetComponentsInChildren<MeshRenderer>(true);
		if (meshRenderers != null && meshRenderers.Length > 0)
		{
			try
			{
				foreach (MeshRenderer meshRenderer in meshRenderers)
				{
					if (meshRenderer.sharedMaterial != null && meshRenderer.sharedMaterial.shader != null && "Spine/Skeleton".Equals(meshRenderer.sharedMaterial.shader.name))
					{
						meshRenderer.sharedMaterial.shader = spriteShader;
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
			}
		}

		ParticleSystem[] particleSystems = gameRoot.GetComponentsInChildren<ParticleSystem>(true);
		if (particleSystems != null && particleSystems.Length > 0)
		{
			try
			{
				foreach (ParticleSystem particle in particleSystems)
				{
					if (particle.gameObject.name.ToLower().Contains("starexplosion") && particle.transform.childCount > 0)
					{
						particle.GetComponent<ParticleSystemRenderer>().sharedMaterial = newMat2;
						ParticleSystem.Burst burst = particle.emission.GetBurst(0);
						burst.count = 5f;
						particle.emission.SetBurst(0, burst);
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
	/// Replaces upPoint with a fresh object, dropping earlier scores. It holds one StepInfo per
	/// step id, with 100 points preset for type 7 video steps. A repeated step id keeps its first
	/// entry, but that entry's result dictionary is reset on each pass.
	/// </summary>
	private void PrepareUpPointObj()
	{
		APIRequest.instance.upPoint = new UpPoint();
		APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();

		PartResourcesStatus currentPartAllStep = currentPartResourcesStatus;
		for (int i = 0; i < currentPartAllStep.listStepsId.Count; i++)
		{
			StepInfo pointTemp = new StepInfo();

			int gameType = int.Parse(APIRequest.instance.dicData[currentPartAllStep.listStepsId[i].ToString()].platform_code.Split('.')[0]);
			if (gameType == 7)
			{
				pointTemp.point = 100;
			}

			if (!APIRequest.instance.upPoint.steps.ContainsKey(currentPartAllStep.listStepsId[i].ToString()))
			{
				APIRequest.instance.upPoint.steps.Add(currentPartAllStep.listStepsId[i].ToString(), pointTemp);
			}
			APIRequest.instance.upPoint.steps[currentPartAllStep.listStepsId[i].ToString()].result = new Dictionary<string, InfoPerRound>();
		}

	}

	/// <summary>
	/// Records one round under its turn key; a repeated turn overwrites the earlier round. gameId
	/// must already be a key made by PrepareUpPointObj or SkipStepGameL1New. time, typeGame and
	/// rateTimeOut always take the latest report.
	/// </summary>
	public override void SetGamePointObject(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut)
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

	public override void SetFinalGameScore(int gameId, int finalScore, int time, string typeGame, string rateTimeOut)
	{
		// The final score replaces any preset, including the 100 given to videos.
		APIRequest.instance.upPoint.steps[gameId.ToString()].point = finalScore;
		APIRequest.instance.upPoint.steps[gameId.ToString()].time = time;
		APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = typeGame;
		APIRequest.instance.upPoint.steps[gameId.ToString()].rateTimeOut = rateTimeOut;
	}

	private InfoPerRound CreateInfoPerRound(string contentString, int point)
	{
		InfoPerRound result = new InfoPerRound
		{
			content = contentString,
			point = point
		};

		return result;
	}

	/// <summary>
	/// Processes the part ids one at a time, awaiting each list request. Only when that request
	/// returns true does it register a new mapper and start its download, without awaiting the
	/// download.
	/// </summary>
	private async UniTaskVoid DownloadNgamGameByPartId(int idLession, List<int> lstId, bool downForCurrentLevel)
	{
		foreach (int item in lstId)
		{
			if (await APIRequest.instance.TaskGetListGameNgam(item))
			{
				DataGameMapper partData = new DataGameMapper();
				partData.AddInstance(partData);
				partData.RegisterDownloadError(L1OnDownloadError);
				partData.StartNewDataNgam(idLession, item, downForCurrentLevel, false).Forget();
			}
		}
	}

	public override void OnClickSkipVideoButton()
	{
		// Logged before NextStep, while serialStep still points at the skipped video, so the log
		// carries that step's id.
		L1NewSkipVideo();

		int idGame = GetCurrentStepId();

		NextStep(idGame);
	}

	/// <summary>
	/// Gives the current step 10 points, creating its entry if missing, and then advances.
	/// </summary>
	private void SkipStepGameL1New()
	{
		int idGame = GetCurrentStepId();

		if (APIRequest.instance.upPoint.steps.ContainsKey(idGame.ToString()))
		{
			APIRequest.instance.upPoint.steps[idGame.ToString()].point = 10;
		}
		else
		{
			StepInfo pointTemp = new StepInfo();
			pointTemp.point = 10;
			APIRequest.instance.upPoint.steps.Add(idGame.ToString(), pointTemp);
		}

		NextStep(idGame);
	}

	/// <summary>
	/// Logs the end of the current step and increments serialStep, then activates only the game at
	/// that index. If serialStep has reached listGame.Count, the first loop pass hides game 0 and
	/// ends the part, and the return skips the idStep update. Example: with 3 games, serialStep
	/// going from 2 to 3 ends the part. idGame is only recorded; it does not choose the next game.
	/// </summary>
	public override void NextStep(int idGame)
	{
		EndStepsL1Action();
		serialStep++;
		// Stops a running 3-second fade so it cannot overwrite the mode set below.
		if (autoChangeStatePauseBtn != null)
		{
			StopCoroutine(autoChangeStatePauseBtn);
		}
		for (int i = 0; i < listGame.Count; i++)
		{
			if (serialStep < listGame.Count)
			{
				if (i == serialStep)
				{
					listGame[i].SetActive(true);
					StartStepsL1Action();

					EduMiniGame eduGame = listGame[i].GetComponent<EduMiniGame>();
					if (eduGame)
					{
						eduGame.StartIntro();
					}

					if (listGame[i].CompareTag("Video"))
					{
						// Video steps hide the pause button; every other step shows it in the
						// lesson's mode.
						buttonPause.gameObject.SetActive(false);
						PauseBtnStatus = PAUSE_BTN_TRANSPARENCY.VIDEO;
					}
					else
					{
						buttonPause.gameObject.SetActive(true);
						if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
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
					listGame[i].SetActive(false);
				}
			}
			else
			{
				listGame[i].SetActive(false);
				L1OnPartEnded();
				return;
			}
		}

		DataManager.Instance.jalnenixKeyInt.idStep = idGame;
		DataManager.Instance.jalnenixDate.timeStartStep = DateTime.Now;
	}

	/// <summary>
	/// Restores the default camera and canvas, which may have been hidden for type 100, before
	/// leaving the scene.
	/// </summary>
	private void L1OnPartEnded()
	{
		mDefaultCamera.SetActive(true);
		mDefaultCanvas.SetActive(true);

		GoToL1RatingScene();
	}

	private void GoToL1RatingScene()
	{
		// The average point is computed and handed to the rating display before the scene load.
		// isFromSceneGame tells the next scene where the player came from.
		float pointRating = DataManager.Instance.CalAvgPoint();
		DataManager.Instance.ShowPartRatingScene(pointRating);
		DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
		Define.loadScene(Define.SCENE_L1_PART_RATING);
	}

	private void L1OnExtraGameDone(int gameid)
	{
		// Without a DataManager, the racing game's first child is hidden and effects stop, and the
		// part is not ended.
		if (DataManager.Instance == null)
		{
			mExtraPlaceholder.transform.GetChild(0).gameObject.SetActive(false);
			SoundManager.instance.StopfxSource();
			return;
		}
		L1OnPartEnded();
	}

	public override void OnClickQuitGame()
	{
		// The swap and keep-user session flags are reset before returning to the L1 new scene.
		DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
		L1New.isOnSwapSession = false;
		L1New.isOnKeepUserSession = false;
		Define.loadScene(Define.SCENE_L1_NEW);
	}

	public override void PlayCurrentVideo()
	{
		// Acts only when the current step is in range, tagged "Video" and active.
		if (listGame != null && listGame.Count > 0 && serialStep < listGame.Count && listGame[serialStep].CompareTag("Video") && listGame[serialStep].activeSelf)
		{
			VideoGame currentVideo = listGame[serialStep].GetComponent<VideoGame>();
			currentVideo?.PlayVideo();
		}
	}

	protected override void PauseCurrentVideo()
	{
		if (listGame != null && listGame.Count > 0 && serialStep < listGame.Count && listGame[serialStep].CompareTag("Video") && listGame[serialStep].activeSelf)
		{
			VideoGame currentVideo = listGame[serialStep].GetComponent<VideoGame>();
			currentVideo?.PauseVideo();
		}
	}

	/// <summary>
	/// Unity calls this on app pause and resume, and the quit panel calls it too. On pause it posts
	/// OnPause, stops the video, freezes time, pauses sound and tells the current EduMiniGame or
	/// StoryCtrl. On resume it posts OnUnPause, restarts video and sound and sets timeScale back to
	/// 1. Game-side resume is left to OnStepResume.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if (EventDispatcher.Instance)
			{
				this.PostEvent(EventID.OnPause);
			}
			PauseCurrentVideo();
			Time.timeScale = 0f;
			SoundManager.instance.PauseFxAndMusic();

			if (serialStep < listGame.Count)
			{
				var eduGame = listGame[serialStep].GetComponent<EduMiniGame>();
				if (eduGame)
				{
					eduGame.OnPauseGame();
				}

				var storyGame = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();
				if (storyGame)
				{
					storyGame.OnPauseGame();
				}
			}
		}
		else
		{
			if (EventDispatcher.Instance)
			{
				this.PostEvent(EventID.OnUnPause);
			}
			PlayCurrentVideo();
			SoundManager.instance.PlayFxAndMusic();
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// The resume counterpart of the per-game pause calls in OnApplicationPause; it does nothing
	/// once serialStep is past the last game.
	/// </summary>
	public override void OnStepResume()
	{
		if (serialStep < listGame.Count)
		{
			var eduGame = listGame[serialStep].GetComponent<EduMiniGame>();
			if (eduGame)
			{
				eduGame.OnResumeGame();
			}

			var storyGame = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();
			if (storyGame)
			{
				storyGame.OnResumeGame();
			}
		}
	}

	protected override void CheckAndCreatePanelQuit(Action<bool> action)
	{
		// Does nothing while the PartRating scene is loaded.
		Scene scene = SceneManager.GetSceneByName("PartRating");

		if (scene.isLoaded)
		{
			return;
		}

		GameObject panelQuit = GameObject.FindGameObjectWithTag("PanelQuit");
		// Acts as a toggle. With no panel, it pauses and creates one on canvas_2, unless an iSpeak
		// guide is showing. With a panel open, it resumes and destroys it. overrideSorting keeps
		// the panel's own sort order.
		if (panelQuit == null)
		{
			if (!CheckGuideGameISpeakAvailable())
			{
				action.Invoke(true);
				panelQuit = Instantiate(panelQuitPrefab, canvas_2);
				panelQuit.GetComponent<Canvas>().overrideSorting = true;
			}
		}
		else
		{
			action.Invoke(false);
			Destroy(panelQuit);
		}
	}

	private bool CheckGuideGameISpeakAvailable()
	{
		// True only when the current step has a GameISpeakManager whose guide is active in the
		// hierarchy; opening the quit panel is then blocked.
		if (listGame != null && serialStep < listGame.Count)
		{
			GameISpeakManager iSpeak = listGame[serialStep].GetComponent<GameISpeakManager>();
			if (iSpeak && iSpeak.guide && iSpeak.guide.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	private void OnApplicationQuit()
	{
		// Cancels mapper work through its shared cancellation source when the app quits.
		DataGameMapper.UseCancellationTokenSource();
	}

	private void OnDestroy()
	{
		// On leaving the scene it clears download status, unloads the bundles, cancels mapper work
		// and drops both lists.
		LessonAndPartIdentity.statusDownloadStep.Clear();
		UnloadAllBundle();
		DataGameMapper.UseCancellationTokenSource();
		listCharacter = null;
		listAssetBundle = null;
	}

	/// <summary>
	/// Shows the loading overlay and scales every game to zero before Unload(true), which also
	/// destroys objects loaded from those bundles. Unloaded slots are set to null, so a second call
	/// skips them.
	/// </summary>
	protected override void UnloadAllBundle()
	{
		ShowLoading(true);
		if (listAssetBundle.Count > 0)
		{
			foreach (GameObject obj in listGame) { obj.transform.localScale = Vector3.zero; }

			for (int z = 0; z < listAssetBundle.Count; z++)
			{
				if (listAssetBundle[z] != null)
				{
					listAssetBundle[z].Unload(true);
					listAssetBundle[z] = null;
				}
			}
		}
	}

	private void GetCurrentPartActions()
	{
		// Only in lesson "L1U01B01", and only for a part in the trial list. Its position in that
		// list, plus one, becomes the config key; for example, index 0 gives "P01".
		if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
		{
			if (mCurrentPartID > 0 && TrialPartID.trialPartIDs.Exists(x => x.partID == mCurrentPartID))
			{
				int totalPartInTrial = TrialPartID.trialPartIDs.Count;
				int indexCurrent = -1;
				indexCurrent = TrialPartID.trialPartIDs.FindIndex(a => a.partID == mCurrentPartID);

				if (indexCurrent >= 0 && indexCurrent < totalPartInTrial)
				{
					int indexPartTemp = indexCurrent + 1;
					string keyPartTemp = GetPartStringByIndex(indexPartTemp);
					if (APIRequest.instance.swapPartConfig.data.ContainsKey(keyPartTemp))
					{
						swapActionInPart = APIRequest.instance.swapPartConfig.data[keyPartTemp];
					}
				}
			}
		}
	}

	/// <summary>
	/// The step key is serialStep + 1, so step 0 reads "S01". It returns the first action whose
	/// currentFlow equals the server's current flow; otherwise a new empty SwapActionInfo.
	/// </summary>
	public SwapActionInfo GetCurrentStepAction()
	{
		if (swapActionInPart != null && swapActionInPart.Count > 0 && serialStep >= 0)
		{
			int indexStepTemp = serialStep + 1;
			string keyStepTemp = GetStepStringByIndex(indexStepTemp);
			if (swapActionInPart.ContainsKey(keyStepTemp))
			{
				string currentFlow = APIRequest.instance.GetCurrentFlow();
				if (swapActionInPart[keyStepTemp].Exists(x => currentFlow.Equals(x.currentFlow)))
				{
					return swapActionInPart[keyStepTemp].FirstOrDefault(y => currentFlow.Equals(y.currentFlow));
				}
			}
		}
		return new SwapActionInfo();
	}

	/// <summary>
	/// Pads numbers below 10 with a zero: 3 gives "P03" and 12 gives "P12". GetStepStringByIndex
	/// does the same with "S".
	/// </summary>
	private string GetPartStringByIndex(int indexPartTemp)
	{
		string partPrefix = "P";
		string indexPartTempString = indexPartTemp < 10 ? string.Format("0{0}", indexPartTemp) : indexPartTemp.ToString();
		return string.Format("{0}{1}", partPrefix.ToUpper(), indexPartTempString);
	}

	private string GetStepStringByIndex(int indexStepTemp)
	{
		string stepPrefix = "S";
		string indexStepTempString = indexStepTemp < 10 ? string.Format("0{0}", indexStepTemp) : indexStepTemp.ToString();
		return string.Format("{0}{1}", stepPrefix.ToUpper(), indexStepTempString);
	}

	/// <summary>
	/// Entry point for the swap UI. The async swap runs without being awaited.
	/// </summary>
	public void SetGameFlow(string actionType, string flow)
	{
		DoSwapAction(actionType, flow).Forget();
	}

	/// <summary>
	/// The local profile flow changes only when the server update returns true.
	/// </summary>
	private async UniTask<bool> SaveFlow(string saveFlow)
	{
		bool saveSuccess = await APIRequest.instance.UpdateGender(0, -1, saveFlow);
		if (saveSuccess)
		{
			APIRequest.instance.profileUser.gender_class_info.flow = saveFlow;
		}
		return saveSuccess;
	}

	/// <summary>
	/// Marks a swap session and records the action in PlayerPrefs. A "SWAP" action with a
	/// successful save clears every part's status and step list, then refetches the list and
	/// reloads the scene. A failed save, or any other action string (compared case-sensitively),
	/// skips the step with 10 points.
	/// </summary>
	private async UniTaskVoid DoSwapAction(string actionType, string flow)
	{
		L1New.isOnSwapSession = true;
		SavePlayerPref(actionType);
		if (actionType.Equals(ACTION_TYPE_NEXT.SWAP.ToString()))
		{
			bool saveSuccess = await SaveFlow(flow);
			if (saveSuccess)
			{
				foreach (PartResourcesStatus partResource in LessonAndPartIdentity.partIdentity)
				{
					// Resetting these flags and step lists makes the reloaded scene fetch part
					// data and resources again.
					partResource.statusDoneDataPart = false;
					partResource.statusDoneResources = false;
					partResource.listStepsId.Clear();
				}

				CallApiListGame().Forget();
			}
			else
			{
				SkipStepGameL1New();
			}
		}
		else
		{
			SkipStepGameL1New();
		}
	}

	private async UniTaskVoid CallApiListGame()
	{
		bool gettingListGameDone = await APIRequest.instance.DoRequestDataListGame(mCurrentPartID);
		// On failure nothing reloads, and the player stays on the current step.
		if (gettingListGameDone)
		{
			ReloadGame();
		}
	}

	private void ReloadGame()
	{
		// Clears the cache and restores timeScale, which pausing sets to 0, before reloading this
		// scene.
		SoundManager.instance.StopfxSource();
		Caching.ClearCache();
		Time.timeScale = 1f;
		Define.loadScene(Define.SCENE_L1_GAME);
	}

	public bool IsFirstTimeSwap()
	{
		// The preference holds part codes joined by commas. A substring match on the current code
		// means a swap was already recorded for this part.
		string keyPartFromPref = PlayerPrefs.GetString(L1New.KEY_SWAP_PART_L1NEW, "");
		string currentPartCode = DataManager.Instance.jalnenixKeyString.part_Code;
		if (keyPartFromPref.Contains(currentPartCode))
		{
			return false;
		}
		return true;
	}

	private void SavePlayerPref(string actionType)
	{
		if (IsFirstTimeSwap())
		{
			string keyPartFromPref = PlayerPrefs.GetString(L1New.KEY_SWAP_PART_L1NEW, "");
			string currentPartCode = DataManager.Instance.jalnenixKeyString.part_Code;
			// Appends the code, so a stored ",A" with code "B" becomes ",A,B"; the first write
			// starts with a comma.
			string saveKeyPart = string.Format("{0},{1}", keyPartFromPref, currentPartCode);
			PlayerPrefs.SetString(L1New.KEY_SWAP_PART_L1NEW, saveKeyPart);
		}

		// The action type is saved on every call, not only the first.
		PlayerPrefs.SetString(L1New.KEY_SWAP_TYPE_L1NEW, actionType);
	}

	public bool CheckIsNewPartPointFromProfile()
	{
		// Stays -1 when the profile, level or part entry is missing, so the method then returns
		// true. It returns false only for a positive stored point.
		float pointCurrent = -1;
		if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos != null && APIRequest.instance.profileUser.data.levelInfos.Count > 0)
		{
			string currentLevel = DataManager.Instance.getIdLevel().ToString();
			if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(currentLevel) && APIRequest.instance.profileUser.data.levelInfos[currentLevel].partPoints.ContainsKey(mCurrentPartID.ToString()))
			{
				pointCurrent = APIRequest.instance.profileUser.data.levelInfos[currentLevel].partPoints[mCurrentPartID.ToString()];
			}
		}
		if (pointCurrent > 0)
		{
			return false;
		}
		return true;
	}

	private int GetCurrentStepId()
	{
		PartResourcesStatus currentPartAllStep = currentPartResourcesStatus;
		int result = 0;
		// Gives 0 when serialStep is outside listStepsId, as it is after the last NextStep.
		if (currentPartAllStep.listStepsId.Count > 0 && serialStep >= 0 && serialStep <= (currentPartAllStep.listStepsId.Count - 1))
		{
			result = currentPartAllStep.listStepsId[serialStep];
		}
		return result;
	}

	private string GetCurrentFlow()
	{
		// Each link may be null, and the result can be null; the log dictionaries store it as is.
		return APIRequest.instance?.profileUser?.gender_class_info?.flow;
	}

	private string GetCurrentActionName(string inputVal)
	{
		// An empty or null action name is logged as "SKIP".
		return string.IsNullOrEmpty(inputVal) ? ACTION_TYPE_NEXT.SKIP.ToString() : inputVal;
	}

	//Log ajust L1 New

	public void L1NewPauseView()
	{
		// Each log method sends PartId, the current step id, Flow and a fixed trigger_event
		// through SendLogToServer.
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("trigger_event", "Pause_View_NewL1");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewPauseRestartClick()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("trigger_event", "Pause_Click_Restart_NewL1");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewPauseContinueClick()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("trigger_event", "Pause_Click_Continue_NewL1");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewSwapPartView()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("trigger_event", "SwapPart_View");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewSwapNonPriorityClick(string actionName = "")
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		// SwapType comes from GetCurrentActionName, so a missing action logs "SKIP".
		data.Add("SwapType", GetCurrentActionName(actionName));
		data.Add("trigger_event", "SwapPart_ClickThumb_NonPriority");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewSwapPriorityClick(string actionName = "")
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("SwapType", GetCurrentActionName(actionName));
		data.Add("trigger_event", "SwapPart_ClickThumb_Priority");
		DataManager.Instance.SendLogToServer(data);
	}

	///Log swap flow gây lỗi ở log key ở một trong các action trên nên tạm thời gom log.
	public void L1NewSwapClick(string actionName = "")
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("SwapType", GetCurrentActionName(actionName));
		data.Add("trigger_event", "SwapPart_ClickThumb");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewClickClose()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("trigger_event", "SwapPart_ClickX");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewSkipVideo()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		// The step id comes from serialStep at call time, so it must be sent before NextStep
		// advances.
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("trigger_event", "Skip_Video_L1");
		DataManager.Instance.SendLogToServer(data);
	}

	public void L1NewStartStep()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", GetCurrentStepId().ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("trigger_event", "Start_Step_NewL1");
		DataManager.Instance.SendLogToServer(data);
	}

	/// <summary>
	/// Takes the step id and point as arguments because EndStepsL1Action collects them before
	/// serialStep moves on. Both default to -1.
	/// </summary>
	public void L1NewEndStep(int currentStepID = -1, float pointOfStep = -1)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("PartId", mCurrentPartID.ToString());
		data.Add("StepId", currentStepID.ToString());
		data.Add("Flow", GetCurrentFlow());
		data.Add("Point", pointOfStep.ToString());
		data.Add("trigger_event", "End_Step_NewL1");
		DataManager.Instance.SendLogToServer(data);
	}

	private void StartStepsL1Action()
	{
		// Step logging runs only in lesson "L1U01B01".
		if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
		{
			L1NewStartStep();
		}
	}

	private void EndStepsL1Action()
	{
		if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
		{
			// Runs at the start of NextStep, before the increment, so it reads the finished step.
			// The point is -1 when upPoint has no entry for it.
			int idGame = GetCurrentStepId();
			float pointTemp = -1;

			if (APIRequest.instance.upPoint.steps.ContainsKey(idGame.ToString()))
			{
				pointTemp = APIRequest.instance.upPoint.steps[idGame.ToString()].point;
			}

			L1NewEndStep(idGame, pointTemp);
		}
	}
}
