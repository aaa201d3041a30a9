/*
 * Downloads the media each exercise of a lesson part needs and reports progress through counters
 * and callbacks. A Start method records the part, then FillResoucreGame adds each exercise's
 * expected file count to totalFileLoad and fires a platform-specific downloader without awaiting
 * it. Each downloader puts a fresh ResourceGame into GameDataPool.resources and bumps fileLoaded
 * per file received, while the Start method polls each frame until fileLoaded reaches
 * totalFileLoad and then notifies the success handlers. One CancellationTokenSource per instance
 * governs every wait and request, and a static instance list allows lookup and cancellation by
 * part id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public class DataGameMapper
{
    /// <summary>
    /// Callback shape shared by error and success notifications. Errors pass the failing URL, -1
    /// and the exception or request error text; success passes an empty message, -1 and an empty
    /// string.
    /// </summary>
    public delegate void DownloadErrorCB(string msg, int errorCode, string errorString);

    /// <summary>
    /// Part id from the last StartNewData or StartNewDataOnBackground call, -1 until one runs. The
    /// static lookups match instances on this value; StartNewDataNgam does not set it, so an
    /// instance started only that way keeps whatever value it had.
    /// </summary>
    private int mCurrentPartId = -1;
    /// <summary>
    /// Together with the part id, this code, genderChosen and currentFlow form the four-part key
    /// that ExistsInstance compares.
    /// </summary>
    private string mCurrentPartCode = "";
    /// <summary>
    /// Marks video and audio files this instance has obtained, keyed by exercise id, by exercise id
    /// + "V" + question id, or by exercise id + "A" + question position. LoadVideoPlayer,
    /// LoadVideoGameTT and LoadAudioSpeech return success at once for a key marked true, without
    /// looking at the disk.
    /// </summary>
    public Dictionary<string, bool> keyLoadedFiles = new Dictionary<string, bool>();
    /// <summary>
    /// Handlers are only appended; a handler registered twice is invoked twice, and nothing in this
    /// class removes one.
    /// </summary>
    private List<DownloadErrorCB> mListDownloadHandler = new List<DownloadErrorCB>();
    private List<DownloadErrorCB> mListDownloadSuccesHandler = new List<DownloadErrorCB>();
    /// <summary>
    /// -1 and an empty flow are the same defaults the start methods use when no gender or flow is
    /// given.
    /// </summary>
    private int genderChosen = -1;
    private string currentFlow = "";

    /// <summary>
    /// GetAudioClip, GetSprite and SaveFile call these handlers on every failed attempt, so one
    /// file retried four times can notify a handler four times.
    /// </summary>
    public void RegisterDownloadError(DownloadErrorCB cb)
    {
        mListDownloadHandler.Add(cb);
    }

    /// <summary>
    /// These handlers run when a start method finds its part complete, either already marked done
    /// or after the wait for all counted files ends.
    /// </summary>
    public void RegisterDownloadSuccess(DownloadErrorCB cb)
    {
        mListDownloadSuccesHandler.Add(cb);
    }

    /// <summary>
    /// Handlers run in registration order; an exception from one stops the rest and propagates into
    /// the download that reported the error.
    /// </summary>
    void DeliverDownloadError(string msg, int errorCode, string errorString)
    {
        foreach (var dw in mListDownloadHandler)
        {
            dw.Invoke(msg, errorCode, errorString);
        }
    }

    /// <summary>
    /// Same order and exception behaviour as DeliverDownloadError, applied to the success list.
    /// </summary>
    void DeliverDownloadSuccess(string msg, int errorCode, string errorString)
    {
        foreach (var dw in mListDownloadSuccesHandler)
        {
            dw.Invoke(msg, errorCode, errorString);
        }
    }

    /// <summary>
    /// Registry shared by all instances. Entries are added and removed only by callers of
    /// AddInstance and RemoveInstance; the start methods never register the instance themselves.
    /// </summary>
    public static List<DataGameMapper> _instances = new List<DataGameMapper>();

    /// <summary>
    /// Instance method that edits the static list: the argument, not this, is what gets added, and
    /// the same instance can be added more than once.
    /// </summary>
    public void AddInstance(DataGameMapper instanceNew)
    {
        _instances.Add(instanceNew);
    }

    public void RemoveInstance(DataGameMapper instanceTarget)
    {
        _instances.Remove(instanceTarget);
    }

    /// <summary>
    /// Every instance's live token is cancelled and disposed before the list is cleared, so their
    /// pending waits and requests end before the instances drop out of the registry.
    /// </summary>
    public static void RemoveAllInstances()
    {
        UseCancellationTokenSource();
        _instances.Clear();
    }
    public static List<DataGameMapper> GetAllInstances() => _instances;

    /// <summary>
    /// Matches on part id alone, ignoring code, gender, flow and token state, so an instance whose
    /// download was cancelled still counts.
    /// </summary>
    public static bool IsInstanceExists(int idPart)
    {
	    if (_instances.Any(y => y.mCurrentPartId == idPart)) return true;
	    return false;
    }
    
    /// <summary>
    /// Also requires a live token, so an instance cancelled through UseCancellationTokenSource no
    /// longer matches.
    /// </summary>
    public static bool IsInstanceExists(int idPart, string partCode, int gender, string flow)
    {
	    if (_instances.Any(y => ExistsInstance(y, idPart, partCode, gender, flow))) return true;
	    return false;
    }

    /// <summary>
    /// Enumerable.First throws InvalidOperationException when nothing matches, so check
    /// IsInstanceExists first. With several instances on the same part id the earliest added one
    /// wins.
    /// </summary>
    public static DataGameMapper GetInstanceByPartId(int idPart)
    {
	    return _instances.First(x => x.mCurrentPartId == idPart);
    }

    /// <summary>
    /// Four-part lookup; it throws the same way as the single-id overload when no instance has a
    /// live matching key.
    /// </summary>
    public static DataGameMapper GetInstanceByPartId(int idPart, string partCode, int gender, string flow)
    {
	    return _instances.First(x => ExistsInstance(x, idPart, partCode, gender, flow));
    }
    
    /// <summary>
    /// Four-part match plus a token that exists and has not been cancelled. Example: an instance
    /// started with (7, "A", 1, "f") matches a query of (7, "A", 1, "f") but not (7, "A", 0, "f");
    /// the string comparisons are ordinal and case-sensitive.
    /// </summary>
    private static bool ExistsInstance(DataGameMapper dataGame, int idPart, string partCode, int gender, string flow)
    {
	    if (dataGame.mCurrentPartId == idPart
	                                            && dataGame.mCurrentPartCode.Equals(partCode)
	                                            && dataGame.genderChosen == gender
	                                            && dataGame.currentFlow.Equals(flow)
	                                            && dataGame._cancellationTokenSource != null
	                                            && !dataGame._cancellationTokenSource.IsCancellationRequested)
		    return true;
	    return false;
    }

    /// <summary>
    /// Cancels only the first instance with this part id, since the lookup goes through
    /// GetInstanceByPartId. Cancel wakes the WaitUntil in that instance's start method, which then
    /// throws instead of delivering success; the source is disposed right after, so the instance
    /// needs a new start call to download again.
    /// </summary>
    public static void UseCancellationTokenSource(int id)
    {
        if (_instances.Any(y => y.mCurrentPartId == id))
        {
            var dataGame = GetInstanceByPartId(id);
            // Sources that are already cancelled are skipped, so a second call leaves them alone.
            if (dataGame._cancellationTokenSource != null &&
                !dataGame._cancellationTokenSource.IsCancellationRequested)
	        {
		        dataGame._cancellationTokenSource.Cancel();
		        dataGame._cancellationTokenSource.Dispose();
	        }
        }
    }

    /// <summary>
    /// Same cancellation as the per-id overload, applied to every registered instance; null entries
    /// and instances with no token or an already cancelled one are skipped.
    /// </summary>
    public static void UseCancellationTokenSource()
    {
	    foreach (var dataGame in _instances)
	    {
		    if (dataGame != null && dataGame._cancellationTokenSource != null && !dataGame._cancellationTokenSource.IsCancellationRequested)
		    {
			    dataGame._cancellationTokenSource.Cancel();
			    dataGame._cancellationTokenSource.Dispose();
		    }
	    }
    }

    /// <summary>
    /// Number of files the current run expects, summed by the Cal_TotalFiles methods before any
    /// download is awaited.
    /// </summary>
    private int totalFileLoad;
    /// <summary>
    /// Part of totalFileLoad that are exercise-level videos; IsSlowNetwork subtracts it.
    /// </summary>
    private int videoFilesNumber;
    /// <summary>
    /// Files that arrived, advanced only through ShowLogFilesDownloaded after a success, so a file
    /// that fails all its retries is never counted here.
    /// </summary>
    private int fileLoaded;
    /// <summary>
    /// Failed request attempts, counted once per attempt rather than once per file.
    /// </summary>
    private int errorTimesDownload;

    /// <summary>
    /// True once at least one file has been counted; a part whose exercises carry no media keeps
    /// this false.
    /// </summary>
    public bool CheckTotalFiles()
    {
        return totalFileLoad > 0;
    }

    /// <summary>
    /// True while fewer files have arrived than were counted. Failed files never arrive, so this
    /// stays true after any file exhausts its retries.
    /// </summary>
    public bool IsDownloading()
    {
        if (fileLoaded < totalFileLoad) return true;
        return false;
    }

    /// <summary>
    /// Compares arrivals against the non-video count. Example: 10 files with 1 video; with 8
    /// arrived 8 &lt; 9 gives true, with 9 arrived it gives false even if the missing file is not
    /// the video, because fileLoaded does not tell file kinds apart.
    /// </summary>
    public bool IsSlowNetwork()
    {
		if (fileLoaded < totalFileLoad - videoFilesNumber) return true;
		return false;
    }

    /// <summary>
    /// True when failed attempts exceed twice the expected files. Example: 3 expected files allow 6
    /// failures and the seventh makes this true; a lone file failing all four attempts already
    /// passes the limit of 2.
    /// </summary>
    public bool IsErrorDownloadingManyTimes()
    {
	    if (errorTimesDownload > totalFileLoad * 2) return true;
	    return false;
    }

    private bool isRunOnBackground;
    /// <summary>
    /// Owned by this instance and replaced by each start method before any download begins. Every
    /// wait, request and retry reads the field when it runs, so replacing it does not cancel
    /// requests already started with the previous token.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    /// <summary>
    /// Starts a download for a part listed in LessonAndPartIdentity.partIdentity. The part fields
    /// are set first so registry lookups can find this instance while it runs. With isDownloadAgain
    /// false the counters restart from zero; with true the new counts stack onto the earlier totals
    /// and arrivals.
    /// </summary>
    public async UniTaskVoid StartNewData(int id, bool isDownloadAgain, bool runOnBackground = false, int gender = -1, string flow = "", string partCode = "")
    {
        mCurrentPartId = id;
        isRunOnBackground = runOnBackground;
        genderChosen = gender;
        currentFlow = flow;
        mCurrentPartCode = partCode;
        if (!isDownloadAgain)
        {
            ResetCounterFiles();
        }
        // Only partIdentity is searched here, while PrepareListGame looks in partIdentity and
        // partIdentityNgam together.
        var result = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == id);
        // A part already marked done still runs PrepareResources, which replaces its pool entries
        // and restarts the downloaders, but success is reported at once while those downloads keep
        // running unawaited.
        if (result.statusDoneResources)
        {
            // The token must exist before PrepareResources, because the downloaders it fires read
            // it synchronously up to their first await.
            _cancellationTokenSource = new CancellationTokenSource();
            PrepareResources(id, isDownloadAgain);
            DeliverDownloadSuccess("", -1, "");
            return;
        }
        _cancellationTokenSource = new CancellationTokenSource();
        PrepareResources(id, isDownloadAgain);
        // Polled once per Update frame. Every count was added synchronously inside
        // PrepareResources, so totalFileLoad is final before the first check, and with zero
        // counted files the condition is already true. Cancelling the token makes the wait throw
        // and the method end without reporting success.
        await UniTask.WaitUntil(() => fileLoaded >= totalFileLoad, PlayerLoopTiming.Update, _cancellationTokenSource.Token);
        // Marking the status done sends later calls for this part into the immediate-success
        // branch above.
        if (fileLoaded >= totalFileLoad)
        {
            result.statusDoneResources = true;
            DeliverDownloadSuccess("", -1, "");
        }
    }

    /// <summary>
    /// Same flow as StartNewData, except the part status is looked up by the full id, code, gender
    /// and flow key; an unknown key returns before any token is created or success is reported.
    /// </summary>
    public async UniTaskVoid StartNewDataOnBackground(int id, bool isDownloadAgain, bool runOnBackground = false, int gender = -1, string flow = "", string partCode = "")
    {
        mCurrentPartId = id;
        isRunOnBackground = runOnBackground;
        genderChosen = gender;
        currentFlow = flow;
        mCurrentPartCode = partCode;
        if (!isDownloadAgain)
        {
            ResetCounterFiles();
        }
        if (!LessonAndPartIdentity.CheckExistsPartStatus(mCurrentPartId, mCurrentPartCode, genderChosen, currentFlow)) return;
        PartResourcesStatus result = LessonAndPartIdentity.GetPartStatus(mCurrentPartId, mCurrentPartCode, genderChosen, currentFlow);
        // Both branches hand the found status object straight to PrepareListGame, so the step ids
        // come from that object rather than a fresh search by id.
        if (result.statusDoneResources)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            PrepareResourcesForBackgroundTask(result, isDownloadAgain);
            DeliverDownloadSuccess("", -1, "");
        }
        else
        {
            _cancellationTokenSource = new CancellationTokenSource();
            PrepareResourcesForBackgroundTask(result, isDownloadAgain);
            // Same per-frame wait as StartNewData; cancellation throws out of the method before
            // the status is marked done.
            await UniTask.WaitUntil(() => fileLoaded >= totalFileLoad, PlayerLoopTiming.Update,
                _cancellationTokenSource.Token);
            if (fileLoaded >= totalFileLoad)
            {
                result.statusDoneResources = true;
                DeliverDownloadSuccess("", -1, "");
            }
        }
    }

    /// <summary>
    /// Downloads a part with an explicit lesson id instead of the one held by DataManager, and
    /// picks which list supplies the status to mark done: partIdentity when downForCurrentLevel is
    /// true, otherwise partIdentityNgam. It records no part id, code, gender or flow and reports no
    /// success, so completion shows only in the status flag and the counters.
    /// </summary>
    public async UniTaskVoid StartNewDataNgam(int idLession, int id, bool downForCurrentLevel, bool isDownloadAgain)
    {
	    List<PartResourcesStatus> partIdentity = new List<PartResourcesStatus>();
	    if (downForCurrentLevel)
	    {
		    // The chosen list is copied, so the Find below searches a snapshot; the entries
		    // themselves are the same objects held by the static list.
		    partIdentity.AddRange(LessonAndPartIdentity.partIdentity);
	    }
	    else
	    {
		    partIdentity.AddRange(LessonAndPartIdentity.partIdentityNgam);
	    }
        if (!isDownloadAgain)
        {
            ResetCounterFiles();
        }
        var result = partIdentity.Find(a => a.partIdentity == id);
        _cancellationTokenSource = new CancellationTokenSource();
        // PrepareListGame searches both static lists here, so the steps can come from either one
        // even though only the chosen list's entry is marked done.
        PrepareResources(idLession, id, isDownloadAgain);
        await UniTask.WaitUntil(() => fileLoaded >= totalFileLoad, PlayerLoopTiming.Update, _cancellationTokenSource.Token);
        if (fileLoaded >= totalFileLoad)
        {
            result.statusDoneResources = true;
        }
    }

    /// <summary>
    /// Zeroes all four progress counters; called only when a start method runs with isDownloadAgain
    /// false.
    /// </summary>
    private void ResetCounterFiles()
    {
        totalFileLoad = 0;
        videoFilesNumber = 0;
        fileLoaded = 0;
        errorTimesDownload = 0;
    }
    /// <summary>
    /// The pool must exist before PrepareListGame, because every downloader writes its ResourceGame
    /// into GameDataPool.resources before its first await.
    /// </summary>
    private void PrepareResources(int partID, bool isDownloadAgain)
    {
	    CheckConditionForDataPool();
        PrepareListGame(partID, isDownloadAgain);
    }
    
    private void PrepareResources(int idLession, int partID, bool isDownloadAgain)
    {
	    CheckConditionForDataPool();
        PrepareListGame(idLession, partID, isDownloadAgain);
    }
    
    void PrepareResourcesForBackgroundTask(PartResourcesStatus partData, bool isDownloadAgain)
    {
	    CheckConditionForDataPool();
	    PrepareListGame(partData, isDownloadAgain);
    }

    /// <summary>
    /// The pool is created lazily and an existing one is kept, so entries from other parts survive
    /// and only the exercises being reloaded get replaced.
    /// </summary>
    private void CheckConditionForDataPool()
    {
	    if (GameDataPool.resources == null)
		    GameDataPool.resources = new Dictionary<string, ResourceGame>();
    }
    
    /// <summary>
    /// Finds the part across both status lists, resets LessonAndPartIdentity.statusDownloadStep to
    /// one DOWNLOADING entry per step, and starts each step's count and download. The list is
    /// rebuilt only on this path; the background and lesson-id paths leave whatever entries an
    /// earlier run put there, which the video and karaoke downloaders then update.
    /// </summary>
    private void PrepareListGame(int partID, bool isDownloadAgain)
    {
        List<PartResourcesStatus> partIdentity = new List<PartResourcesStatus>();
        partIdentity.AddRange(LessonAndPartIdentity.partIdentity);
        partIdentity.AddRange(LessonAndPartIdentity.partIdentityNgam);
        // Find returns the first match, and partIdentity is added before partIdentityNgam, so when
        // an id sits in both lists the partIdentity entry wins.
        PartResourcesStatus result = partIdentity.Find(x => x.partIdentity == partID);
        LessonAndPartIdentity.statusDownloadStep = new List<StatePart>();
        for (int i = 0; i < result.listStepsId.Count; i++)
        {
	        StatePart statePart = new StatePart();
	        // The exercise id is stored as a string because GetDataGameVideo and
	        // GetDataGameKaraoke look their step up by the string id they receive.
	        statePart.exerciseId = result.listStepsId[i].ToString();
	        statePart.stateDownload = STATE_DOWNLOAD_PART.DOWNLOADING;
	        LessonAndPartIdentity.statusDownloadStep.Add(statePart);
	        // The lesson id comes from DataManager at call time, not from the part status, so
	        // every step in one run shares the current lesson's id.
	        string idLession = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
	        FillResoucreGame(idLession, result.listStepsId[i], isDownloadAgain);
        }
    }
    
    /// <summary>
    /// Walks the given status object's steps without touching statusDownloadStep.
    /// </summary>
    private void PrepareListGame(PartResourcesStatus partData, bool isDownloadAgain)
    {
        for (int i = 0; i < partData.listStepsId.Count; i++)
        {
	        string idLession = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
	        FillResoucreGame(idLession, partData.listStepsId[i], isDownloadAgain);
        }
    }

    /// <summary>
    /// Same search as the single-id overload, but passes the caller's lesson id and leaves
    /// statusDownloadStep untouched.
    /// </summary>
    private void PrepareListGame(int idLession, int partID, bool isDownloadAgain)
    {
        List<PartResourcesStatus> partIdentity = new List<PartResourcesStatus>();
        partIdentity.AddRange(LessonAndPartIdentity.partIdentity);
        partIdentity.AddRange(LessonAndPartIdentity.partIdentityNgam);
        PartResourcesStatus result = partIdentity.Find(x => x.partIdentity == partID);
        for (int i = 0; i < result.listStepsId.Count; i++)
        {
            FillResoucreGame((idLession.ToString()), result.listStepsId[i], isDownloadAgain);
        }
    }

    
    /// <summary>
    /// Dispatches one exercise: its files are counted into totalFileLoad first, then the matching
    /// downloader starts with Forget so the loop over steps continues without waiting. Counting has
    /// to come first because a downloader can advance fileLoaded before its first await, as
    /// GetBundleGameData does when the file is already on disk, and the part's wait compares the
    /// two counters.
    /// </summary>
    void FillResoucreGame(string idLession, int exerciseid, bool isDownloadAgain)
    {
        var data = APIRequest.instance.dicData[exerciseid.ToString()];
        if (data == null) return;
        // The platform number is the text before the first dot of platform_code. Example: "14.2"
        // gives 14, the flashcard case, and "3" gives 3. This parse runs even for bundle
        // exercises, so their platform_code must still begin with a number or int.Parse throws
        // FormatException.
        int idMiniGame = int.Parse(data.platform_code.Split('.')[0]);
        // A non-empty pack_file_window takes priority over the platform number: the exercise is
        // counted as a single bundle file through the 1000 key and fetched by GetBundleGameData.
        if (!String.IsNullOrEmpty(data.pack_file_window))
        {
	        CountingTotalFiles(exerciseid.ToString(), 1000);
	        GetBundleGameData(idLession, exerciseid.ToString(), isDownloadAgain).Forget();
	        return;
        }
	        
        // A platform number without a case here, such as 5 or 11, adds nothing to the counts and
        // starts no download, so that exercise contributes nothing to the part.
        switch (idMiniGame)
        {
	        case 6:
		        CountingTotalFiles(exerciseid.ToString(), 6);
		        GetDataGameVietChu(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 3:
		        CountingTotalFiles(exerciseid.ToString(), 3);
		        GetDataGameKeoTha(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 1:
		        CountingTotalFiles(exerciseid.ToString(), 1);
		        AddKey(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 2:
		        CountingTotalFiles(exerciseid.ToString(), 2);
		        AddKey_2(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 8:
		        CountingTotalFiles(exerciseid.ToString(), 8);
		        GetDataGameSpeech(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 4:
		        CountingTotalFiles(exerciseid.ToString(), 4);
		        AddKey_4(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 7:
		        // GetDataGameVideo fetches only the exercise video, which the platform 16 rule counts.
		        CountingTotalFiles(exerciseid.ToString(), 16);
		        GetDataGameVideo(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 13:
		        CountingTotalFiles(exerciseid.ToString(), 13);
		        GetDataGame2New(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 12:
		        CountingTotalFiles(exerciseid.ToString(), 12);
		        AddKey_12(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 14:
		        CountingTotalFiles(exerciseid.ToString(), 14);
		        GetDataGameFlashCard(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 15:
		        CountingTotalFiles(exerciseid.ToString(), 15);
		        GetDataGameThuyetTrinh(idLession + "", exerciseid.ToString()).Forget();
		        return;
	        case 16:
		        CountingTotalFiles(exerciseid.ToString(), 16);
		        GetDataGameKaraoke(idLession + "", exerciseid.ToString()).Forget();
		        return;
        }
    }
    
    /// <summary>
    /// Maps a counting key to its rule; 1000 is the key FillResoucreGame uses for bundle exercises.
    /// Each rule only adds to totalFileLoad and videoFilesNumber and never resets them, so a part's
    /// totals are the sum over all its exercises. A key without a case adds nothing.
    /// </summary>
    void CountingTotalFiles(string exerciseid, int mPlatformId)
    {
	    var data = APIRequest.instance.dicData[exerciseid];
	    if (mPlatformId == 1000)
	    {
		    Cal_TotalFilesMiniGame(data);
		    return;
	    }
	    switch (mPlatformId)
	        {
		        case 6:
		            Cal_TotalFilesPlatform_6(data);
		            return;
		        case 3:
		            Cal_TotalFilesPlatform_3(data);
		            return;
		        case 1:
		            Cal_TotalFilesPlatform_1(data);
		            return;
		        case 2:
		            Cal_TotalFilesPlatform_2(data);
		            return;
		        case 8:
		            Cal_TotalFilesPlatform_8(data);
		            return;
		        case 4:
		            Cal_TotalFilesPlatform_4(data);
		            return;
		        case 7:
		            Cal_TotalFilesPlatform_7(data);
		            return;
		        case 11:
		            Cal_TotalFilesPlatform_11(data);
		            return;
		        case 13:
		            Cal_TotalFilesPlatform_13(data);
		            return;
		        case 12:
		            Cal_TotalFilesPlatform_12(data);
		            return;
		        case 14:
		            Cal_TotalFilesPlatform_14(data);
		            return;
		        case 15:
		            Cal_TotalFilesPlatform_15(data);
		            return;
		        case 16:
		            Cal_TotalFilesPlatform_16(data);
		            return;

	    }
    }
    
    
    /// <summary>
    /// Counts what GetDataGameVietChu fetches: background image, exercise video, question voices,
    /// and each answer node's image and voice. Example: image and video set, two voiced questions,
    /// and one answer with two nodes each having file_path and voice_path give 1 + 1 + 2 + 4 = 8
    /// files, 1 of them video. Question images are not counted, and the downloader does not fetch
    /// them.
    /// </summary>
    void Cal_TotalFilesPlatform_6(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Counts the question voices and images that GetDataGameFlashCard downloads. Exercise-level
    /// image and video are not counted and videoFilesNumber stays unchanged, so IsSlowNetwork gives
    /// the same answer as IsDownloading for this platform.
    /// </summary>
    void Cal_TotalFilesPlatform_14(Data dataGame)
    {
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
    }
    
    /// <summary>
    /// Up to three files per question, matching GetDataGameThuyetTrinh: video, voice and image.
    /// Question videos raise totalFileLoad only, not videoFilesNumber. Example: two questions with
    /// all three fields set give 6 files and 0 videos.
    /// </summary>
    void Cal_TotalFilesPlatform_15(Data dataGame)
    {
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].video))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
    }
    
    /// <summary>
    /// One file at most, which is also a video, so an exercise counted only by this rule never
    /// makes IsSlowNetwork true on its own: total 1 minus video 1 leaves 0, and 0 &lt; 0 is false.
    /// </summary>
    void Cal_TotalFilesPlatform_16(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
    }
    
    /// <summary>
    /// Counts the full set GetDataGameKeoTha fetches: background, video, question voices and
    /// images, answer node images and voices, and selection images. Example: no image or video, one
    /// question with voice and image, one answer node with only file_path, and one selection node
    /// with an image give 2 + 1 + 1 = 4.
    /// </summary>
    void Cal_TotalFilesPlatform_3(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
	    for (int i = 0; i < dataGame.selections.Count; i++)
	    {
		    for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
    }
    
    /// <summary>
    /// FillResoucreGame sends the 1000 key only when pack_file_window is set, so on that path this
    /// adds exactly one file.
    /// </summary>
    void Cal_TotalFilesMiniGame(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.pack_file_window))
	    {
		    totalFileLoad++;
	    }
    }
    
    /// <summary>
    /// Counts background, video, question voices and images, answer node images and voices, and
    /// selection images. Each non-empty path is one file, so null and empty strings are treated
    /// alike.
    /// </summary>
    void Cal_TotalFilesPlatform_1(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
	    if (dataGame.selections.Count > 0)
	    {
		    for (int i = 0; i < dataGame.selections.Count; i++)
		    {
			    for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
			    {
				    if (!String.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
				    {
					    totalFileLoad++;
				    }
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Same rule as Cal_TotalFilesPlatform_1; platform 2 exercises are counted with it before
    /// AddKey_2 runs.
    /// </summary>
    void Cal_TotalFilesPlatform_2(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
	    if (dataGame.selections.Count > 0)
	    {
		    for (int i = 0; i < dataGame.selections.Count; i++)
		    {
			    for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
			    {
				    if (!String.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
				    {
					    totalFileLoad++;
				    }
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Counts background, video, question voices and images, and answer node images. Answer voices
    /// are left out, and GetDataGameSpeech fetches none either.
    /// </summary>
    void Cal_TotalFilesPlatform_8(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Answer voices count only for nodes whose value is true, matching AddKey_4, which fetches
    /// step audio just for those nodes while fetching images for every node. Example: an answer
    /// with a true voiced node and a false voiced node adds one voice, not two, plus each node's
    /// image.
    /// </summary>
    void Cal_TotalFilesPlatform_4(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path) && dataGame.answers[i].resource[j].value)
			    {
				    totalFileLoad++;
			    }
		    }
	    }
	    if (dataGame.selections.Count > 0)
	    {
		    for (int i = 0; i < dataGame.selections.Count; i++)
		    {
			    for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
			    {
				    if (!String.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
				    {
					    totalFileLoad++;
				    }
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Counts background, video, question voices and images, and answer node images and voices;
    /// selections add nothing.
    /// </summary>
    void Cal_TotalFilesPlatform_7(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Counts only the exercise-level image and video and the question voices and images; answers
    /// and selections add nothing.
    /// </summary>
    void Cal_TotalFilesPlatform_11(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
    }
    
    /// <summary>
    /// Full count including answer nodes and selections, used for platform 13 before
    /// GetDataGame2New runs.
    /// </summary>
    void Cal_TotalFilesPlatform_13(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
	    for (int i = 0; i < dataGame.selections.Count; i++)
	    {
		    for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Same rule as Cal_TotalFilesPlatform_1, applied before AddKey_12 runs.
    /// </summary>
    void Cal_TotalFilesPlatform_12(Data dataGame)
    {
	    if (!String.IsNullOrEmpty(dataGame.image))
	    {
		    totalFileLoad ++;
	    }
	    if (!String.IsNullOrEmpty(dataGame.video))
	    {
		    totalFileLoad++;
		    videoFilesNumber++;
	    }
	    for (int i = 0; i < dataGame.questions.Count; i++)
	    {
		    if (!String.IsNullOrEmpty(dataGame.questions[i].voice))
		    {
			    totalFileLoad ++;
		    }
		    if (!String.IsNullOrEmpty(dataGame.questions[i].image))
		    {
			    totalFileLoad++;
		    }
	    }
	    for (int i = 0; i < dataGame.answers.Count; i++)
	    {
		    for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
		    {
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
			    {
				    totalFileLoad++;
			    }
			    if (!String.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
			    {
				    totalFileLoad++;
			    }
		    }
	    }
	    if (dataGame.selections.Count > 0)
	    {
		    for (int i = 0; i < dataGame.selections.Count; i++)
		    {
			    for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
			    {
				    if (!String.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
				    {
					    totalFileLoad++;
				    }
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Both overloads only advance fileLoaded; each successful file must call one of them exactly
    /// once, or the part's wait either ends early or never ends.
    /// </summary>
    void ShowLogFilesDownloaded(string idStep, string url)
    {
        fileLoaded++;
    }
    void ShowLogFilesDownloaded()
    {
	    fileLoaded++;
    }
    
    /// <summary>
    /// Downloader for platform 1. It puts an empty ResourceGame into the pool before the first
    /// await, so readers see the new entry at once and it fills as files arrive. Files are fetched
    /// one after another in a fixed order: background, video, answer images, selection images,
    /// answer audio, question audio. Each success stores the asset and calls
    /// ShowLogFilesDownloaded; a file that fails all retries stores nothing and leaves the counter
    /// short.
    /// </summary>
    private async UniTaskVoid AddKey(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        // The indexer replaces an entry left by an earlier run, where Add alone would throw for an
        // existing key.
        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
	        GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
	        GameDataPool.resources.Add(exerciseid, resourceUni);
        }
        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!String.IsNullOrEmpty(dataGame.image))
        {
            // This overload passes no index, so GetSprite leaves the sprite name unset; the sprite
            // is stored under "bg" as a one-item list only when the download succeeds.
            Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(dataGame.image))
                .AttachExternalCancellation(_cancellationTokenSource.Token);
            if (spriteBg != null)
            {
                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(new Sprite_Details(){sprite = spriteBg, isDownloadDone = true, resourceName = "bg"});
                resourceUni.allSprite.Add("bg", list);
                ShowLogFilesDownloaded();
            }
        }
        if (!String.IsNullOrEmpty(dataGame.video))
        {
            // LoadVideoPlayer yields 2 when the video is on disk or was saved and 0 after four
            // failed saves; only 2 marks the key and stores the local file path under "videoBg".
            // The video is kept as a path rather than loaded into memory.
            int result = await LoadVideoPlayer(idLesson, exerciseid)
                .AttachExternalCancellation(_cancellationTokenSource.Token);
            if (result == 2)
            {
                if (!keyLoadedFiles.ContainsKey(exerciseid))
                    keyLoadedFiles.Add(exerciseid, true);
                var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                List<Video_Details> list = new List<Video_Details>();
                list.Add(new Video_Details()
                {
	                url_Video = url, 
	                isDownloadDone = true,
	                resourceName = "video"
                });
                resourceUni.allVideo.Add("videoBg", list);
                ShowLogFilesDownloaded();
            }
        }
        List<Answer> answers = dataGame.answers;
        foreach (Answer temp in answers)
        {
            List<Node> nodes = temp.resource;
            List<Sprite_Details> list = new List<Sprite_Details>();
            // Each answer's list is registered before its downloads, so every answer gets a "step"
            // + id key even when all its images fail. Answer ids must be unique: Dictionary.Add
            // throws ArgumentException on a repeated key, which ends this downloader.
            resourceUni.allSprite.Add("step" + temp.id, list);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!String.IsNullOrEmpty(nodes[i].file_path))
                {
                    // The node position i, not a node id, names the sprite, so names are positions
                    // in the answer's resource list: nodes [a, empty, c] give sprites named "0"
                    // and "2".
                    Sprite spriteAds = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (spriteAds != null)
                    {
                        Sprite_Details unitySprite = new Sprite_Details() {sprite = spriteAds, isDownloadDone = true, resourceName = i+""};
                        list.Add(unitySprite);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }
        // Selection sprites go under "select" + item id and are named by position, like the answer
        // sprites.
        List<AdditionalItems> selections = dataGame.selections;
        if (selections.Count > 0)
        {
            foreach (AdditionalItems item in selections)
            {
                List<MappingInfo> nodesSelect = item.resource;
                List<Sprite_Details> listSelect = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listSelect);
                for (int i = 0; i < nodesSelect.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodesSelect[i].image))
                    {
                        Sprite spriteSelect = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodesSelect[i].image), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteSelect != null)
                        {
                            listSelect.Add(new Sprite_Details() {sprite = spriteSelect, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }
        // The answers are walked a second time for audio, under the same "step" + id keys but in
        // allAudio, so they do not collide with the sprite keys.
        foreach (Answer temp in answers)
        {
            List<Node> nodesAudio = temp.resource;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + temp.id, listAudio);
            for (int i = 0; i < nodesAudio.Count; i++)
            {
                if (!String.IsNullOrEmpty(nodesAudio[i].voice_path))
                {
                    AudioClip audioClipAds = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(nodesAudio[i].voice_path), i+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (audioClipAds != null)
                    {
                        listAudio.Add(new Audio_Details() {audio = audioClipAds, isDownloadDone = true, resourceName = i+""});
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }
        // Question audio is named by question id rather than position, and all question clips
        // share the single "audio" list.
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudioQues = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudioQues);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                AudioClip audioClipQues = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (audioClipQues != null)
                {
                    listAudioQues.Add(new Audio_Details() {audio = audioClipQues, isDownloadDone = true, resourceName = questions[i].id+""});
                    ShowLogFilesDownloaded();
                }
            }
        }
    }
    
	/// <summary>
	/// Downloader for platform 2, with the same order, keys and naming as AddKey.
	/// </summary>
	private async UniTaskVoid AddKey_2(string lessonid, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
		        GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            Data data = APIRequest.instance.dicData[exerciseid];

            if (!String.IsNullOrEmpty(data.image))
            {
                Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(data.image))
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (spriteBg != null)
                {
                    List<Sprite_Details> list = new List<Sprite_Details>();
                    list.Add(new Sprite_Details(){sprite=spriteBg,isDownloadDone=true, resourceName = "bg"});
                    resourceUni.allSprite.Add("bg", list);
                    ShowLogFilesDownloaded();
                }
            }

            if (!String.IsNullOrEmpty(data.video))
            {
                int result = await LoadVideoPlayer(lessonid, exerciseid)
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (result == 2)
                {
                    if (!keyLoadedFiles.ContainsKey(exerciseid))
                        keyLoadedFiles.Add(exerciseid, true);
                    var url = LocalPathUtils.GetVideoInGame(lessonid, exerciseid);
                    List<Video_Details> list = new List<Video_Details>();
                    list.Add(new Video_Details(){url_Video=url,isDownloadDone=true, resourceName = "video"});
                    resourceUni.allVideo.Add("videoBg", list);
                    ShowLogFilesDownloaded();
                }
            }


            List<Answer> answers = data.answers;
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Sprite_Details> list = new List<Sprite_Details>();
                resourceUni.allSprite.Add("step"+temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].file_path))
                    {
                        Sprite spriteAds = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteAds != null)
                        {
                            Sprite_Details unitySprite = new Sprite_Details() {sprite = spriteAds, isDownloadDone = true, resourceName = i+""};
                            list.Add(unitySprite);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            List<AdditionalItems> selections = data.selections;
            if (selections.Count > 0)
            {
                foreach (AdditionalItems item in selections)
                {
                    List<MappingInfo> nodesSelect = item.resource;
                    List<Sprite_Details> listSelect = new List<Sprite_Details>();
                    resourceUni.allSprite.Add("select"+item.id, listSelect);
                    for (int i = 0; i < nodesSelect.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(nodesSelect[i].image))
                        {
                            Sprite spriteSelect = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodesSelect[i].image), i+"")
                                .AttachExternalCancellation(_cancellationTokenSource.Token);
                            if (spriteSelect != null)
                            {
                                listSelect.Add(new Sprite_Details() {sprite = spriteSelect, isDownloadDone = true, resourceName = i+""});
                                ShowLogFilesDownloaded();
                            }
                        }
                    }
                }
            }
            foreach (Answer temp in answers)
            {
                List<Node> nodesAudio = temp.resource;
                List<Audio_Details> listAudio = new List<Audio_Details>();
                resourceUni.allAudio.Add("step"+temp.id, listAudio);
                for (int i = 0; i < nodesAudio.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodesAudio[i].voice_path))
                    {
                        AudioClip audioClipAds = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(nodesAudio[i].voice_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        // Uses UnityEngine.Object's implicit bool conversion, which is false for
                        // null and for destroyed objects, instead of a null comparison.
                        if (audioClipAds)
                        {
                            listAudio.Add(new Audio_Details() {audio = audioClipAds, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            List<Question> questions = data.questions;
            List<Audio_Details> listAudioQues = new List<Audio_Details>();
            resourceUni.allAudio.Add("audio", listAudioQues);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].voice))
                {
                    AudioClip audioClipQues = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (audioClipQues != null)
                    {
                        listAudioQues.Add(new Audio_Details() {audio = audioClipQues, isDownloadDone = true, resourceName = questions[i].id+""});
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }
        
      /// <summary>
      /// Downloader for platform 4. Each answer's nodes are split by their value flag: images of
      /// true nodes go under "step" + id and images of false nodes under "touch" + id, while answer
      /// audio is fetched only for true nodes. Question images also go into a "question" list.
      /// Order: background, video, question images, answer images, selection images, question
      /// audio, answer audio.
      /// </summary>
      private async UniTaskVoid AddKey_4(string idLesson, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
		        GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            Data dataGame = APIRequest.instance.dicData[exerciseid];
            if (!String.IsNullOrEmpty(dataGame.image))
            {
                Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(dataGame.image))
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (spriteBg != null)
                {
                    List<Sprite_Details> list = new List<Sprite_Details>();
                    list.Add(new Sprite_Details(){sprite = spriteBg,isDownloadDone = true, resourceName = "bg"});
                    resourceUni.allSprite.Add("bg", list);
                    ShowLogFilesDownloaded();
                }
            }
            if (!String.IsNullOrEmpty(dataGame.video))
            {
                int result = await LoadVideoPlayer(idLesson, exerciseid)
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (result == 2)
                {
                    if (!keyLoadedFiles.ContainsKey(exerciseid))
                        keyLoadedFiles.Add(exerciseid, true);
                    var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                    List<Video_Details> list = new List<Video_Details>();
                    list.Add(new Video_Details() {
	                    resourceName = "video",
	                    url_Video = url,
	                    isDownloadDone = true});
                    resourceUni.allVideo.Add("videoBg", list);
                    ShowLogFilesDownloaded();
                }
            }
            // Question sprites are named by question id, like the question audio further down.
            List<Question> questions = dataGame.questions;
            List<Sprite_Details> listQues = new List<Sprite_Details>();
            resourceUni.allSprite.Add("question", listQues);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].image))
                {
                    Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(questions[i].image), questions[i].id+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (sprite != null)
                    {
                        listQues.Add(new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = questions[i].id+""});
                        ShowLogFilesDownloaded();
                    }
                }
            }
            List<Answer> answers = dataGame.answers;
            foreach (Answer ans in answers)
            {
                List<Node> nodes = ans.resource;
                // Positions restart in each filtered list. Example: node values [true, false,
                // true] give trueNodes of two nodes named "0" and "1" and falseNodes of one node
                // named "0", so names no longer match positions in the resource list.
                List<Node> trueNodes = new List<Node>();
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i].value)
                    {
                        trueNodes.Add(nodes[i]);
                    }
                }
                List<Sprite_Details> list = new List<Sprite_Details>();
                resourceUni.allSprite.Add("step" + ans.id, list);
                for (int i = 0; i < trueNodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(trueNodes[i].file_path))
                    {
                        Sprite spriteAds = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(trueNodes[i].file_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteAds != null)
                        {
                            list.Add(new Sprite_Details() {sprite = spriteAds, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }

                // Images of nodes whose value is false go under "touch" + id, again named by
                // position within the filtered list.
                List<Node> falseNodes = new List<Node>();
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!nodes[i].value)
                    {
                        falseNodes.Add(nodes[i]);
                    }
                }
                List<Sprite_Details> listTouch = new List<Sprite_Details>();
                resourceUni.allSprite.Add("touch" + ans.id, listTouch);
                for (int i = 0; i < falseNodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(falseNodes[i].file_path))
                    {
                        Sprite spriteAds = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(falseNodes[i].file_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteAds != null)
                        {
                            listTouch.Add(new Sprite_Details() {sprite = spriteAds, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            List<AdditionalItems> selections = dataGame.selections;
            if (selections.Count > 0)
            {
                foreach (AdditionalItems item in selections)
                {
                    List<MappingInfo> nodesSelect = item.resource;
                    List<Sprite_Details> listTouch = new List<Sprite_Details>();
                    // The selection list reuses the name listTouch but is stored under "select" +
                    // item id.
                    resourceUni.allSprite.Add("select"+ item.id, listTouch);
                    for (int i = 0; i < nodesSelect.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(nodesSelect[i].image))
                        {
                            Sprite spriteSelect = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodesSelect[i].image), i+"")
                                .AttachExternalCancellation(_cancellationTokenSource.Token);
                            if (spriteSelect != null)
                            {
                                listTouch.Add(new Sprite_Details() {sprite = spriteSelect, isDownloadDone = true, resourceName = i+""});
                                ShowLogFilesDownloaded();
                            }
                        }
                    }
                }
            }
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("audio", listAudio);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].voice))
                {
                    AudioClip audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listAudio.Add(new Audio_Details() {audio = audioClip, isDownloadDone = true, resourceName = questions[i].id+""});
                        ShowLogFilesDownloaded();
                    }
                }
            }
            foreach (Answer ans in answers)
            {
                List<Node> nodes = ans.resource;
                List<Audio_Details> list = new List<Audio_Details>();
                resourceUni.allAudio.Add("step" + ans.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    // Here i is the position in the unfiltered node list, unlike the sprite names
                    // above. Example: values [false, true], both voiced, give one clip named "1".
                    if (!String.IsNullOrEmpty(nodes[i].voice_path) && nodes[i].value)
                    {
                        AudioClip spriteAds = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(nodes[i].voice_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteAds != null)
                        {
                            list.Add(new Audio_Details() {audio = spriteAds, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Downloader for platform 12, with the same order, keys and naming as AddKey.
        /// </summary>
        private async UniTaskVoid AddKey_12(string idLesson, string exerciseid)
		{
                ResourceGame resourceUni = new ResourceGame();
                resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
                resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
                resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
                if (GameDataPool.resources.ContainsKey(exerciseid))
                {
		                GameDataPool.resources[exerciseid] = resourceUni;
                }
                else
                {
		                GameDataPool.resources.Add(exerciseid, resourceUni);
                }
                Data dataGame = APIRequest.instance.dicData[exerciseid];
                if (!String.IsNullOrEmpty(dataGame.image))
                {
                    Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(dataGame.image))
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (spriteBg != null)
                    {
                        List<Sprite_Details> list = new List<Sprite_Details>();
                        list.Add(new Sprite_Details(){sprite=spriteBg,isDownloadDone=true, resourceName = "bg"});
                        resourceUni.allSprite.Add("bg", list);
                        ShowLogFilesDownloaded();
                    }
                }
                if (!String.IsNullOrEmpty(dataGame.video))
                {
                    int result = await LoadVideoPlayer(idLesson, exerciseid)
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (result == 2)
                    {
                        if (!keyLoadedFiles.ContainsKey(exerciseid))
                            keyLoadedFiles.Add(exerciseid, true);
                        var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                        List<Video_Details> list = new List<Video_Details>();
                        list.Add(new Video_Details(){url_Video=url,isDownloadDone=true, resourceName = "video"});
                        resourceUni.allVideo.Add("videoBg", list);
                        ShowLogFilesDownloaded();
                    }
                }
                List<Answer> answers = dataGame.answers;
                foreach (Answer temp in answers)
                {
                    List<Node> nodes = temp.resource;
                    List<Sprite_Details> list = new List<Sprite_Details>();
                    resourceUni.allSprite.Add("step"+temp.id, list);
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(nodes[i].file_path))
                        {
                            Sprite spriteAds = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i+"")
                                .AttachExternalCancellation(_cancellationTokenSource.Token);
                            if (spriteAds != null)
                            {
                                list.Add(new Sprite_Details() {sprite = spriteAds, isDownloadDone = true, resourceName = i+""});
                                ShowLogFilesDownloaded();
                            }
                        }
                    }
                }
                List<AdditionalItems> selections = dataGame.selections;
                if (selections.Count > 0)
                {
                    foreach (AdditionalItems item in selections)
                    {
                        List<MappingInfo> nodesSelect = item.resource;
                        List<Sprite_Details> listSelect = new List<Sprite_Details>();
                        resourceUni.allSprite.Add("select"+item.id, listSelect);
                        for (int i = 0; i < nodesSelect.Count; i++)
                        {
                            if (!String.IsNullOrEmpty(nodesSelect[i].image))
                            {
                                Sprite spriteSelect = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodesSelect[i].image), i+"")
                                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                                if (spriteSelect != null)
                                {
                                    listSelect.Add(new Sprite_Details() {sprite = spriteSelect, isDownloadDone = true, resourceName = i+""});
                                    ShowLogFilesDownloaded();
                                }
                            }
                        }
                    }
                }
                foreach (Answer temp in answers)
                {
                    List<Node> nodesAudio = temp.resource;
                    List<Audio_Details> listAudio = new List<Audio_Details>();
                    resourceUni.allAudio.Add("step"+temp.id, listAudio);
                    for (int i = 0; i < nodesAudio.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(nodesAudio[i].voice_path))
                        {
                            AudioClip audioClipAds = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(nodesAudio[i].voice_path), i+"")
                                .AttachExternalCancellation(_cancellationTokenSource.Token);
                            if (audioClipAds != null)
                            {
                                listAudio.Add(new Audio_Details() {audio = audioClipAds, isDownloadDone = true, resourceName = i+""});
                                ShowLogFilesDownloaded();
                            }
                        }
                    }
                }
                List<Question> questions = dataGame.questions;
                List<Audio_Details> listAudioQues = new List<Audio_Details>();
                resourceUni.allAudio.Add("audio", listAudioQues);
                for (int i = 0; i < questions.Count; i++)
                {
                    if (!String.IsNullOrEmpty(questions[i].voice))
                    {
                        AudioClip audioClipQues = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (audioClipQues != null)
                        {
                            listAudioQues.Add(new Audio_Details() {audio = audioClipQues, isDownloadDone = true, resourceName = questions[i].id+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
                
        
        /// <summary>
        /// Downloader for platform 13. The video comes before the background here, and question
        /// audio before the answer passes; keys and naming follow AddKey.
        /// </summary>
        private async UniTaskVoid GetDataGame2New(string idLesson, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
		        GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            Data dataGame = APIRequest.instance.dicData[exerciseid];
            if (!String.IsNullOrEmpty(dataGame.video))
            {
                int result = await LoadVideoPlayer(idLesson, exerciseid)
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (result == 2)
                {
                    if (!keyLoadedFiles.ContainsKey(exerciseid))
                        keyLoadedFiles.Add(exerciseid, true);
                    var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                    List<Video_Details> list = new List<Video_Details>();
                    list.Add(new Video_Details(){url_Video=url,isDownloadDone=true, resourceName = "video"});
                    resourceUni.allVideo.Add("videoBg", list);
                    ShowLogFilesDownloaded();
                }
            }
            if (!String.IsNullOrEmpty(dataGame.image))
            {
                Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(dataGame.image))
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (spriteBg != null)
                {
                    List<Sprite_Details> list = new List<Sprite_Details>();
                    list.Add(new Sprite_Details(){sprite = spriteBg,isDownloadDone = true, resourceName = "bg"});
                    resourceUni.allSprite.Add("bg", list);
                    ShowLogFilesDownloaded();
                }
            }
            List<Question> questions = dataGame.questions;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("audio", listAudio);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].voice))
                {
                    AudioClip audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listAudio.Add(new Audio_Details() {audio = audioClip, resourceName = questions[i].id+"", isDownloadDone = true});
                        ShowLogFilesDownloaded();
                    }
                }
            }
            List<Answer> answers = dataGame.answers;
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Sprite_Details> list = new List<Sprite_Details>();
                resourceUni.allSprite.Add("step" + temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].file_path))
                    {
                        Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprite != null)
                        {
                            Sprite_Details unitySprite = new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = i+""};
                            list.Add(unitySprite);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Audio_Details> list = new List<Audio_Details>();
                resourceUni.allAudio.Add("step" + temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].voice_path))
                    {
                        AudioClip spriteAds = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(nodes[i].voice_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteAds != null)
                        {
                            list.Add(new Audio_Details() {audio = spriteAds, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            List<AdditionalItems> selections = dataGame.selections;
            if (selections.Count > 0)
            {
                foreach (AdditionalItems item in selections)
                {
                    List<MappingInfo> nodesSelect = item.resource;
                    List<Sprite_Details> listSelect = new List<Sprite_Details>();
                    resourceUni.allSprite.Add("select" + item.id, listSelect);
                    for (int i = 0; i < nodesSelect.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(nodesSelect[i].image))
                        {
                            Sprite spriteSelect = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodesSelect[i].image), i+"")
                                .AttachExternalCancellation(_cancellationTokenSource.Token);
                            if (spriteSelect != null)
                            {
                                listSelect.Add(new Sprite_Details() {sprite = spriteSelect, isDownloadDone = true, resourceName = i+""});
                                ShowLogFilesDownloaded();
                            }
                        }
                    }
                }
            }
        }
        
        
          /// <summary>
          /// Downloader for platform 14: per question the voice and then the image, both named by
          /// question id, into "audio" and "quesImg". No background, video or answer data is read.
          /// </summary>
          private async UniTaskVoid GetDataGameFlashCard(string idLesson, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
	            GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
	            GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            Data dataGame = APIRequest.instance.dicData[exerciseid];
            List<Question> questions = dataGame.questions;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("audio", listAudio);
            // Both lists are registered before the loop, so the keys exist even when no question
            // carries media.
            List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("quesImg", listQuesImg);
            for (int i = 0; i < questions.Count; i++)
            {
	            if (!String.IsNullOrEmpty(questions[i].voice))
	            {
		            AudioClip audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
			            .AttachExternalCancellation(_cancellationTokenSource.Token);
		            if (audioClip != null)
		            {
			            listAudio.Add(new Audio_Details() {resourceName = questions[i].id+"", audio = audioClip, isDownloadDone = true});
			            ShowLogFilesDownloaded();
		            }
	            }
	            if (!String.IsNullOrEmpty(questions[i].image))
	            {
		            Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(questions[i].image), questions[i].id+"")
			            .AttachExternalCancellation(_cancellationTokenSource.Token);
		            if (sprite != null)
		            {
			            listQuesImg.Add(new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = questions[i].id+""});
			            ShowLogFilesDownloaded();
		            }
	            }
            }
        }
          
          /// <summary>
          /// Downloader for platform 15: per question the voice, the image, then the video. Each
          /// video is saved through LoadVideoGameTT to a path derived from its own URL and marked
          /// in keyLoadedFiles under exercise id + "V" + question id.
          /// </summary>
          private async UniTaskVoid GetDataGameThuyetTrinh(string idLesson, string exerciseid)
          {
              ResourceGame resourceUni = new ResourceGame();
              resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
              resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
              resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
              if (GameDataPool.resources.ContainsKey(exerciseid))
              {
	              GameDataPool.resources[exerciseid] = resourceUni;
              }
              else
              {
	              GameDataPool.resources.Add(exerciseid, resourceUni);
              }
              Data dataGame = APIRequest.instance.dicData[exerciseid];
              List<Question> questions = dataGame.questions;
              List<Audio_Details> listAudio = new List<Audio_Details>();
              resourceUni.allAudio.Add("audio", listAudio);
              List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
              resourceUni.allSprite.Add("quesImg", listQuesImg);
              for (int i = 0; i < questions.Count; i++)
              {
                  if (!String.IsNullOrEmpty(questions[i].voice))
                  {
                      AudioClip audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
	                      .AttachExternalCancellation(_cancellationTokenSource.Token);
                      if (audioClip != null)
                      {
                          listAudio.Add(new Audio_Details() {resourceName = questions[i].id+"", audio = audioClip, isDownloadDone = true});
                          ShowLogFilesDownloaded();
                      }
                  }
                  if (!String.IsNullOrEmpty(questions[i].image))
                  {
                      Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(questions[i].image), questions[i].id+"")
	                      .AttachExternalCancellation(_cancellationTokenSource.Token);
                      if (sprite != null)
                      {
                          listQuesImg.Add(new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = questions[i].id+""});
                          ShowLogFilesDownloaded();
                      }
                  }

                  if (!String.IsNullOrEmpty(questions[i].video))
                  {
                      // The marker name joins exercise id and question id, so each question's
                      // video is tracked on its own.
                      var r = await LoadVideoGameTT(exerciseid + "V" + questions[i].id, questions[i].video)
	                      .AttachExternalCancellation(_cancellationTokenSource.Token);
                      if (r)
                      {
                          if (!keyLoadedFiles.ContainsKey(exerciseid + "V" + questions[i].id))
                              keyLoadedFiles.Add(exerciseid + "V" + questions[i].id, true);
                          var url = LocalPathUtils.GetVideoInGameTT(questions[i].video);
                          List<Video_Details> list = new List<Video_Details>();
                          list.Add(new Video_Details() {resourceName = "video"+i, url_Video = url, isDownloadDone = true});
                          // The video key uses the loop position i while the keyLoadedFiles key
                          // uses the question id. Example: a second question with id 42 is stored
                          // as "video1" but marked as exercise id + "V42".
                          resourceUni.allVideo.Add("video"+i, list);
                          ShowLogFilesDownloaded();
                      }
                  }
              }

          }
          
          
          /// <summary>
          /// Downloader for platform 16: only the exercise video, stored under "video" rather than
          /// "videoBg". On success it also marks the matching statusDownloadStep entry
          /// DOWNLOAD_SUCCESS; a failure leaves that entry unchanged.
          /// </summary>
          private async UniTaskVoid GetDataGameKaraoke(string idLesson, string exerciseid)
          {
              ResourceGame resourceUni = new ResourceGame();
              resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
              resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
              resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
              if (GameDataPool.resources.ContainsKey(exerciseid))
              {
				  GameDataPool.resources[exerciseid] = resourceUni;
              }
              else
              {
				  GameDataPool.resources.Add(exerciseid, resourceUni);
              }
              // The step is looked up before awaiting, so the entry updated later is the one
              // present now; it is null when this exercise has no entry in the list.
              var stepState = LessonAndPartIdentity.statusDownloadStep.Find(x => x.exerciseId.Equals(exerciseid));
              if (!String.IsNullOrEmpty(APIRequest.instance.dicData[exerciseid].video))
              {
	              int result = await LoadVideoPlayer(idLesson, exerciseid)
		              .AttachExternalCancellation(_cancellationTokenSource.Token);
	              if (result == 2)
	              {
		              if (!keyLoadedFiles.ContainsKey(exerciseid))
			              keyLoadedFiles.Add(exerciseid, true);
		              var url = LocalPathUtils.GetVideoInGame(idLesson,
			              exerciseid);
		              List<Video_Details> list = new List<Video_Details>();
		              list.Add(new Video_Details() {resourceName = "video", url_Video = url, isDownloadDone = true});
		              resourceUni.allVideo.Add("video", list);
		              ShowLogFilesDownloaded();
		              if (stepState != null)
		              {
			              stepState.stateDownload = STATE_DOWNLOAD_PART.DOWNLOAD_SUCCESS;
		              }
	              }
              }
          }
        
        /// <summary>
        /// Downloader for platform 3: video, background, question audio, question images under
        /// "quesImg", answer images, answer audio, then selection images.
        /// </summary>
        private async UniTaskVoid GetDataGameKeoTha(string idLesson, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
		        GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            Data dataGame = APIRequest.instance.dicData[exerciseid];

            if (!String.IsNullOrEmpty(dataGame.video))
            {
                int result = await LoadVideoPlayer(idLesson, exerciseid)
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (result == 2)
                {
                    if (!keyLoadedFiles.ContainsKey(exerciseid))
                        keyLoadedFiles.Add(exerciseid, true);
                    var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                    List<Video_Details> list = new List<Video_Details>();
                    list.Add(new Video_Details(){url_Video=url,isDownloadDone=true, resourceName = "video"});
                    resourceUni.allVideo.Add("videoBg", list);
                    ShowLogFilesDownloaded();
                }
            }
            if (!String.IsNullOrEmpty(dataGame.image))
            {
                Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(dataGame.image))
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (spriteBg != null)
                {
                    List<Sprite_Details> list = new List<Sprite_Details>();
                    list.Add(new Sprite_Details(){sprite = spriteBg,isDownloadDone = true, resourceName = "bg"});
                    resourceUni.allSprite.Add("bg", list);
                    ShowLogFilesDownloaded();
                }
            }
            List<Question> questions = dataGame.questions;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("audio", listAudio);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].voice))
                {
                    AudioClip audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listAudio.Add(new Audio_Details() {audio = audioClip, resourceName = questions[i].id+"", isDownloadDone = true});
                        ShowLogFilesDownloaded();
                    }
                }
            }
            // Question images take a second pass over the questions after all question audio,
            // named by question id.
            List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("quesImg", listQuesImg);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].image))
                {
                    Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(questions[i].image), questions[i].id+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (sprite != null)
                    {
                        listQuesImg.Add(new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = questions[i].id+""});
                        ShowLogFilesDownloaded();
                    }
                }
            }
            List<Answer> answers = dataGame.answers;
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Sprite_Details> list = new List<Sprite_Details>();
                resourceUni.allSprite.Add("step" + temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].file_path))
                    {
                        Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprite != null)
                        {
                            Sprite_Details unitySprite = new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = i+""};
                            list.Add(unitySprite);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Audio_Details> list = new List<Audio_Details>();
                resourceUni.allAudio.Add("step" + temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].voice_path))
                    {
                        AudioClip spriteAds = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(nodes[i].voice_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteAds != null)
                        {
                            list.Add(new Audio_Details() {audio = spriteAds, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            List<AdditionalItems> selections = dataGame.selections;
            if (selections.Count > 0)
            {
                foreach (AdditionalItems item in selections)
                {
                    List<MappingInfo> nodesSelect = item.resource;
                    List<Sprite_Details> listSelect = new List<Sprite_Details>();
                    resourceUni.allSprite.Add("select"+item.id, listSelect);
                    for (int i = 0; i < nodesSelect.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(nodesSelect[i].image))
                        {
                            Sprite spriteSelect = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodesSelect[i].image), i+"")
                                .AttachExternalCancellation(_cancellationTokenSource.Token);
                            if (spriteSelect != null)
                            {
                                listSelect.Add(new Sprite_Details() {sprite = spriteSelect, isDownloadDone = true, resourceName = i+""});
                                ShowLogFilesDownloaded();
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Downloader for platform 8. Answer nodes give only images; question voices are saved to
        /// disk through LoadAudioSpeech and stored as file paths in url_Audio rather than as
        /// AudioClips.
        /// </summary>
        private async UniTaskVoid GetDataGameSpeech(string idLesson, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
		        GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            Data dataGame = APIRequest.instance.dicData[exerciseid];
            if (!String.IsNullOrEmpty(dataGame.video))
            {
                int result = await LoadVideoPlayer(idLesson, exerciseid)
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (result == 2)
                {
                    if (!keyLoadedFiles.ContainsKey(exerciseid))
                        keyLoadedFiles.Add(exerciseid, true);
                    var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                    List<Video_Details> list = new List<Video_Details>();
                    list.Add(new Video_Details(){url_Video=url,isDownloadDone=true, resourceName = "video"});
                    resourceUni.allVideo.Add("videoBg", list);
                    ShowLogFilesDownloaded();
                }
            }
            if (!String.IsNullOrEmpty(dataGame.image))
            {
                Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(dataGame.image))
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (spriteBg != null)
                {
                    List<Sprite_Details> list = new List<Sprite_Details>();
                    list.Add(new Sprite_Details(){sprite=spriteBg,isDownloadDone=true, resourceName = "bg"});
                    resourceUni.allSprite.Add("bg", list);
                    ShowLogFilesDownloaded();
                }
            }
            List<Answer> answers = dataGame.answers;
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Sprite_Details> list = new List<Sprite_Details>();
                resourceUni.allSprite.Add("step" + temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].file_path))
                    {
                        Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprite != null)
                        {
                            Sprite_Details unitySprite = new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = i+""};
                            list.Add(unitySprite);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }

            List<Question> questions = dataGame.questions;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("audio", listAudio);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].voice))
                {
                    // The file name is exercise id + "A" + loop position, and the lesson folder
                    // comes from DataManager rather than idLesson. Example: the third question of
                    // exercise 55 is saved as "55A2" yet stored with resourceName set to its
                    // question id.
                    var r = await LoadAudioSpeech(LocalPathUtils.GetURLString(questions[i].voice),
                        DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), exerciseid + "A" + i)
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (r)
                    {
                        if (!keyLoadedFiles.ContainsKey(exerciseid + "A" + i))
                            keyLoadedFiles.Add(exerciseid + "A" + i, true);
                        var url = LocalPathUtils.GetAudioGameSpeech("AudioClip",
                            DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), exerciseid + "A" + i);
                        listAudio.Add(new Audio_Details() {url_Audio = url, isDownloadDone = true, resourceName = questions[i].id+""});
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }
        
        /// <summary>
        /// Downloader for platform 6: video, background, answer images, answer audio, then question
        /// audio.
        /// </summary>
        private async UniTaskVoid GetDataGameVietChu(string idLesson, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
		        GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            
            Data dataGame = APIRequest.instance.dicData[exerciseid];
            if (!string.IsNullOrEmpty(dataGame.video))
            {
                int result = await LoadVideoPlayer(idLesson, exerciseid)
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (result == 2)
                {
                    if (!keyLoadedFiles.ContainsKey(exerciseid))
                        keyLoadedFiles.Add(exerciseid, true);
                    var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                    List<Video_Details> list = new List<Video_Details>();
                    list.Add(new Video_Details(){url_Video=url,isDownloadDone=true, resourceName = "video"});
                    resourceUni.allVideo.Add("videoBg", list);
                    ShowLogFilesDownloaded();
                }
            }
            if (!String.IsNullOrEmpty(dataGame.image))
            {
                Sprite spriteBg = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(dataGame.image))
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (spriteBg != null)
                {
                    List<Sprite_Details> list = new List<Sprite_Details>();
                    list.Add(new Sprite_Details(){sprite = spriteBg,isDownloadDone = true, resourceName = "bg"});
                    resourceUni.allSprite.Add("bg", list);
                    ShowLogFilesDownloaded();
                }
            }
            List<Answer> answers = dataGame.answers;
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Sprite_Details> list = new List<Sprite_Details>();
                resourceUni.allSprite.Add("step" + temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].file_path))
                    {
                        Sprite sprite = await DownloadSpriteFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprite != null)
                        {
                            Sprite_Details unitySprite = new Sprite_Details() {sprite = sprite, isDownloadDone = true, resourceName = i+""};
                            list.Add(unitySprite);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            foreach (Answer temp in answers)
            {
                List<Node> nodes = temp.resource;
                List<Audio_Details> list = new List<Audio_Details>();
                resourceUni.allAudio.Add("step" + temp.id, list);
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (!String.IsNullOrEmpty(nodes[i].voice_path))
                    {
                        AudioClip spriteAds = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(nodes[i].voice_path), i+"")
                            .AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (spriteAds != null)
                        {
                            list.Add(new Audio_Details() {audio = spriteAds, isDownloadDone = true, resourceName = i+""});
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
            List<Question> questions = dataGame.questions;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("audio", listAudio);
            for (int i = 0; i < questions.Count; i++)
            {
                if (!String.IsNullOrEmpty(questions[i].voice))
                {
                    AudioClip audioClipQues = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id+"")
                        .AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (audioClipQues != null)
                    {
                        listAudio.Add(new Audio_Details() {audio = audioClipQues, isDownloadDone = true, resourceName = questions[i].id+""});
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the single bundle file of a pack_file_window exercise. The pool entry gets
        /// mBundleDataPath before any download, so a reader sees the path even while the file is
        /// missing. A file already on disk counts as arrived at once with no request; otherwise up
        /// to four saves are tried and the first success counts it.
        /// </summary>
        private async UniTaskVoid GetBundleGameData(string idLession, string exerciseid, bool isDownloadAgain)
        {
	        ResourceGame resourceUni = new ResourceGame();
	        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
	        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
	        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
	        if (GameDataPool.resources.ContainsKey(exerciseid))
	        {
		        GameDataPool.resources[exerciseid] = resourceUni;
	        }
	        else
	        {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
	        }
	        Data dataGame = APIRequest.instance.dicData[exerciseid];
	        if (!string.IsNullOrEmpty(dataGame.pack_file_window))
	        {
		        // A null lesson id falls back to the current lesson; an empty string is used as
		        // given.
		        if (idLession == null)
		        {
			        idLession = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
		        }
		        var mPathBundleData = LocalPathUtils.GetMiniGameData(idLession, exerciseid);
		        GameDataPool.resources[exerciseid].mBundleDataPath = mPathBundleData;
		        // countDown limits the saves to four tries with no pause between them; after the
		        // fourth failure the file stays uncounted.
		        int countDown = 0;
		        var fileGameData = "";
		        fileGameData = dataGame.pack_file_window;
		        if (!File.Exists(mPathBundleData))
		        {
			        while (countDown < 4)
			        {
				        countDown++;
				        // pack_file_window is treated as a path relative to LocalPathUtils.domain.
				        var result = await SaveFile(LocalPathUtils.domain + fileGameData, mPathBundleData)
					        .AttachExternalCancellation(_cancellationTokenSource.Token);
				        if (result)
				        {
					        ShowLogFilesDownloaded(exerciseid, mPathBundleData);
					        return;
				        }
			        }
		        }
		        else
		        {
			        // A file already on disk counts without any request, even when keyLoadedFiles
			        // has no mark for it.
			        ShowLogFilesDownloaded(exerciseid, mPathBundleData);
		        }
	        }
        }
        
        /// <summary>
        /// Downloader for platform 7: only the exercise video, stored under "video", with the
        /// statusDownloadStep entry set to DOWNLOAD_SUCCESS, or DOWNLOAD_ERROR when every save
        /// fails. An empty video field changes neither the counters nor the step state.
        /// </summary>
        private async UniTaskVoid GetDataGameVideo(string idLesson, string exerciseid)
        {
            ResourceGame resourceUni = new ResourceGame();
            resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
            resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
            resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
            if (GameDataPool.resources.ContainsKey(exerciseid))
            {
		        GameDataPool.resources[exerciseid] = resourceUni;
            }
            else
            {
		        GameDataPool.resources.Add(exerciseid, resourceUni);
            }
            Data dataGame = APIRequest.instance.dicData[exerciseid];

            var stepState = LessonAndPartIdentity.statusDownloadStep.Find(x => x.exerciseId.Equals(exerciseid));
            if (!String.IsNullOrEmpty(dataGame.video))
            {
                int result = await LoadVideoPlayer(idLesson, exerciseid)
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                // Any positive result counts as success; 2 also marks the exercise in
                // keyLoadedFiles, so the next LoadVideoPlayer call returns before checking the
                // disk.
                if (result > 0)
                {
                    var url = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
                    if (result == 1)
                    {
                        url = LocalPathUtils.GetVideoTrial("VideoGame1", exerciseid);
                        FileBasedPrefs.SetString("pathVideo" + exerciseid, dataGame.video);
                        FileBasedPrefs.SetInt("Video" + exerciseid, 1);
                    }
                    if (result == 2)
                    {
	                    if (!keyLoadedFiles.ContainsKey(exerciseid))
		                    keyLoadedFiles.Add(exerciseid, true);
                    }
                    List<Video_Details> list = new List<Video_Details>();
                    list.Add(new Video_Details(){resourceName = "video", url_Video=url,isDownloadDone=true});
                    resourceUni.allVideo.Add("video", list);
                    ShowLogFilesDownloaded();
                    if (stepState != null)
                    {
	                    stepState.stateDownload = STATE_DOWNLOAD_PART.DOWNLOAD_SUCCESS;
                    }
                }
                else
                {
	                if (stepState != null)
	                {
		                stepState.stateDownload = STATE_DOWNLOAD_PART.DOWNLOAD_ERROR;
	                }
                }
            }
        }
        
        
        /// <summary>
        /// Tries GetAudioClip up to four times and returns the first clip, or null after four
        /// failures. Each failed attempt has already counted an error and notified the handlers, so
        /// four failures add 4 to errorTimesDownload. There is no delay between attempts.
        /// </summary>
        private async UniTask<AudioClip> DownloadAudioClipFromURL(string url, string id)
        {
	        int i = 0;
	        while(i<4)
	        {
		        i++;
		        AudioClip resDw = await GetAudioClip(url, AudioType.WAV, id)
			        .AttachExternalCancellation(_cancellationTokenSource.Token);
		        if (resDw != null)
		        {
			        return resDw;
		        }
	        }
	        return default;
        }

        /// <summary>
        /// One attempt: it reports the URL to analytics, awaits the response under the shared
        /// token, and builds the clip from the raw bytes with NAudioPlayer.FromMp3Data. Exceptions,
        /// cancellation among them, and network or HTTP errors are logged, counted and delivered,
        /// and return null to the retry loop.
        /// </summary>
        private async UniTask<AudioClip> GetAudioClip(string url, AudioType audioType, string name)
        {
            using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
            {
            // The analytics event fires once per attempt, before the request, so each retry
            // reports the same URL again.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["content"] = url;
            UsingFirebaseAnalytic.instance.TriggerEvents("Start_DowloadFile", dict);
	            try
	            {
		            await uwr.SendWebRequest()
			            .WithCancellation(_cancellationTokenSource.Token);
	            }
	            catch (Exception e)
	            {
		            Debug.LogError(e);
		            Debug.Log("error URL:" + url);
		            DeliverDownloadError(url, -1, e.Message);
		            errorTimesDownload++;
		            uwr.Dispose();
		            return null;
	            }
	            // isNetworkError covers transport failures and isHttpError covers error responses;
	            // either one counts as one failed attempt.
	            if (uwr.isNetworkError || uwr.isHttpError)
	            {
		            Debug.LogError(uwr.error);
		            Debug.Log("error URL:" + url);
		            DeliverDownloadError(url, -1, uwr.error.ToString());
		            errorTimesDownload++;
		            uwr.Dispose();
		            return null;
	            }
	            // The clip name is the id passed in, which is a node position or a question id
	            // depending on the caller.
	            AudioClip clip = NAudioPlayer.FromMp3Data(uwr.downloadHandler.data);
	            clip.name = name;
	            uwr.Dispose();
	            return clip;
            }
        }
        
        /// <summary>
        /// Retry wrapper for unnamed sprites, used only for backgrounds; same four-attempt rule as
        /// the audio wrapper.
        /// </summary>
        private async UniTask<Sprite> DownloadSpriteFromURL(string url)
        {
	        int i = 0;
	        while(i<4)
	        {
		        i++;
		        Sprite resDw = await GetSprite(url).AttachExternalCancellation(_cancellationTokenSource.Token);
		        if (resDw != null)
		        {
			        return resDw;
		        }
	        }
	        return default;
        }

        /// <summary>
        /// Retry wrapper that passes index on so GetSprite names the sprite after it.
        /// </summary>
        private async UniTask<Sprite> DownloadSpriteFromURL(string url, string index)
        {
	        int i = 0;
	        while (i < 4)
	        {
		        i++;
		        Sprite resDw = await GetSprite(url, index)
			        .AttachExternalCancellation(_cancellationTokenSource.Token);
		        if (resDw != null)
		        {
			        return resDw;
		        }
	        }
	        return default;
        }
        
        /// <summary>
        /// Downloads a texture and wraps it in a sprite covering the whole texture with a centred
        /// pivot. DownloadHandlerTexture(false) creates the texture as not readable from scripts;
        /// rendering does not need it readable.
        /// </summary>
        private async UniTask<Sprite> GetSprite(string url, string index = null)
        {
	        using (var uwr = new UnityWebRequest(url))
	        {
		        DownloadHandlerTexture texD = new DownloadHandlerTexture(false);
		        uwr.downloadHandler = texD;
		        Dictionary<string, string> dict = new Dictionary<string, string>();
		        dict["content"] = url;
		        UsingFirebaseAnalytic.instance.TriggerEvents("Start_DowloadFile", dict);
		        try
		        {
			        await uwr.SendWebRequest()
				        .WithCancellation(_cancellationTokenSource.Token);
		        }
		        catch (Exception e)
		        {
			        Debug.LogError(e);
			        Debug.Log("error URL:" + url);
			        errorTimesDownload++;
			        DeliverDownloadError(url, -1, e.Message);
			        uwr.Dispose();
			        return null;
		        }
		        if (uwr.isNetworkError || uwr.isHttpError)
		        {
			        Debug.LogError(uwr.error);
			        Debug.Log("error URL:" + url);
			        DeliverDownloadError(url, -1, uwr.error.ToString());
			        errorTimesDownload++;
			        uwr.Dispose();
			        return null;
		        }

		        Texture2D mTexture = texD.texture;
		        // Example: a 512 x 256 texture gives a sprite rect of (0, 0, 512, 256) with pivot
		        // (0.5, 0.5), its centre.
		        Sprite mSprite = Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height),
			        new Vector2(0.5f, 0.5f));
		        if (!string.IsNullOrEmpty(index))
		        {
			        mSprite.name = index;
		        }
		        
		        uwr.Dispose();
		        return mSprite;
	        }
        }

        /// <summary>
        /// Saves a speech clip to disk. A keyLoadedFiles mark or an existing file returns true
        /// without a request; otherwise up to four saves are tried. It returns false only when all
        /// four fail, and it never marks the key itself, leaving that to the caller.
        /// </summary>
        private async UniTask<bool> LoadAudioSpeech(string urlClip, string idLession, string nameFile)
	    {
	        var path = LocalPathUtils.GetAudioGameSpeech("AudioClip",
		        idLession, nameFile);
	        if (keyLoadedFiles.ContainsKey(nameFile) && keyLoadedFiles[nameFile])
	        {
		        return true;
	        }
	        bool resultDw = false;
	        int countDown = 0;
	        if (!File.Exists(path))
	        {
		        while (countDown < 4)
		        {
			        countDown++;
			        resultDw = await SaveFile(urlClip, path)
				        .AttachExternalCancellation(_cancellationTokenSource.Token);
			        if (resultDw)
			        {
				        return resultDw;
			        }
		        }
	        }
	        else
	        {
		        return true;
	        }

	        return resultDw;
	    }

        /// <summary>
        /// Streams the response straight to localPath through DownloadHandlerFile. On an exception
        /// or error response the partial file is deleted, so the File.Exists checks in the callers
        /// treat it as absent and a later run downloads it again. Returns true only for a
        /// completed, non-error response.
        /// </summary>
        private async UniTask<bool> SaveFile(string url, string localPath)
        {
	        using (UnityWebRequest www = UnityWebRequest.Get(url))
	        {
				// CreateDirectory builds any missing parent folders and succeeds when the folder
				// already exists.
				Directory.CreateDirectory(Path.GetDirectoryName(localPath));
				var dh = new DownloadHandlerFile(localPath);
				// The handler also removes the file if the request is aborted.
				dh.removeFileOnAbort = true;
				www.downloadHandler = dh;
				Dictionary<string, string> dict = new Dictionary<string, string>();
				dict["content"] = url;
				UsingFirebaseAnalytic.instance.TriggerEvents("Start_DowloadFile", dict);
				try
				{
					await www.SendWebRequest()
						.WithCancellation(_cancellationTokenSource.Token);
				}
				catch(Exception e)
				{
					Debug.LogError(e);
					Debug.Log("error URL:" + url);
					errorTimesDownload++;
					www.Dispose();
					if (File.Exists(localPath)) File.Delete(localPath);
					DeliverDownloadError(url, -1, e.Message);
					return false;
				}
				if (www.isNetworkError || www.isHttpError)
				{
					Debug.LogError(www.error);
					Debug.Log("error URL:" + url);
					errorTimesDownload++;
					DeliverDownloadError(url, -1, www.error.ToString());
					www.Dispose();
					if (File.Exists(localPath)) File.Delete(localPath);
					return false;
				}
				else
				{
					www.Dispose();
					return true;
				}
	        }
        }

        /// <summary>
        /// Returns 2 when the exercise video is available at its lesson path, either marked in
        /// keyLoadedFiles, already on disk, or saved in one of four tries, and 0 otherwise. It
        /// reads the video field directly, and every caller checks that field is non-empty first.
        /// </summary>
        private async UniTask<int> LoadVideoPlayer(string idLesson, string exerciseid)
        {
            var Data = APIRequest.instance.dicData[exerciseid];
            if (idLesson == null || "".Equals(DataManager.Instance.jalnenixKeyInt.idLesson))
            {
                idLesson = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
            }
            var path = LocalPathUtils.GetVideoInGame(idLesson, exerciseid);
            // The mark is checked before the disk, so a marked key returns 2 even if the file has
            // since been deleted.
            if (keyLoadedFiles.ContainsKey(exerciseid) && keyLoadedFiles[exerciseid])
            {
	            return 2;
            }
            bool resultDw = false;
            int countDown = 0;
            if (!File.Exists(path))
            {
	            while (countDown < 4)
	            {
		            countDown++;
		            resultDw = await SaveFile(LocalPathUtils.domain + Data.video, path)
			            .AttachExternalCancellation(_cancellationTokenSource.Token);
		            Debug.Log("[dl] SaveFile data.video: " + Data.video + " ,path:" + path);
		            if (resultDw)
		            {
			            return 2;
		            }
	            }
            }
            else
            {
	            return 2;
            }
            // Reached only after four failed saves, when resultDw is false, so this gives 0.
            return resultDw ? 2 : 0;
        }
        
        /// <summary>
        /// Saves a presentation question video to a path derived from its URL. Only a
        /// keyLoadedFiles mark under name skips the request; unlike LoadVideoPlayer there is no
        /// check for an existing file, so an instance without the mark downloads it again.
        /// </summary>
        private async UniTask<bool> LoadVideoGameTT(string name, string pUrl)
        {
            var path = LocalPathUtils.GetVideoInGameTT(pUrl);
            if (keyLoadedFiles.ContainsKey(name) && keyLoadedFiles[name])
            {
	            return true;
            }
            bool resultDw = false;
            int countDown = 0;
            while (countDown < 4)
            {
	            countDown++;
	            resultDw = await SaveFile(LocalPathUtils.domain + pUrl, path)
		            .AttachExternalCancellation(_cancellationTokenSource.Token);
	            if (resultDw)
	            {
		            return resultDw;
	            }
            }
            return resultDw;
        }
    }
