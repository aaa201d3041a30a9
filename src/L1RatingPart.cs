/*
 * Drives the results screen shown after a part is finished: it reports the averaged step score to
 * the server, plays the star, cheer and character animations, and then leaves the screen. By
 * default a coroutine loads the L1 new scene after about eleven seconds. When the part is in the
 * trial list and is not its last entry, that coroutine is stopped and a panel for the next trial
 * part appears instead, counting down before it starts that part. Starting the next part passes
 * through a daily limit for non-VIP users, then a game-list request, then the game scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Firebase;
using FIRLogging;
using Lean.Localization;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
public class L1RatingPart : MonoBehaviour
{
    /// <summary>
    /// Set in Start from DataManager and used as the key for profile points, analytics and lookups
    /// in the trial list.
    /// </summary>
    private int mCurrentPartID = -1;
    public GameObject AnimationStar;
    /// <summary>
    /// Read from DataManager in InitData. Each star branch below tests 1 and 2 (the text tests 1
    /// and 3), and every other value falls to its last case.
    /// </summary>
    int NumberStar = 1;
    public GameObject Character;
    public Text textGoodJob;
    public AudioClip MotSao;
    public AudioClip HaiSao;
    public AudioClip BaSao;
    public AudioClip GoodJob;
    public AudioClip Perfect;
    public AudioClip Excelient;
    public AudioClip cheer;
    [SerializeField] private PointToStarPanel starsPanel;
    /// <summary>
    /// Optional panel for the next trial part; ShowTrialPanel does nothing if it is not assigned.
    /// </summary>
    [SerializeField] private GameObject panelNextTrialPart;

    [SerializeField] private GameObject genderObj;

    [SerializeField] private List<GameObject> genderList;

    [SerializeField] TMP_Text timer;
    public AudioClip star_box_bg;



    public GameObject PhaoHoaGiayPrefab;
    public Transform PointSinhPhaoHoaGiay;
    GameObject PhaoHoaGiay;

    GameObject PhaoHoaooooo;

    public OpenAppSettingController openAppSettingController;
    public GameObject Loading;
    Coroutine nextSceneCoroutine;
    Coroutine nextTrialPartCoroutine;
    Coroutine autoNextTrialPartCoroutine;
    /// <summary>
    /// Filled by ConditionToShowTrialPanel with the following trial entry; StartNextTrialPart acts
    /// only once its partID is positive.
    /// </summary>
    TrialPartData nextTrialPartModel = new TrialPartData();

    void Start()
    {
        mCurrentPartID = DataManager.Instance.getIdPart();
        // The scene-load coroutine must be stored before InitData runs, because
        // ConditionToShowTrialPanel may stop it to show the trial panel instead.
        nextSceneCoroutine = StartCoroutine(LoadNextScene());
        InitData();
        SpecialPackageLevel2.SaveUserFinishFirstPart();
    }

    private void InitData()
    {
        UpPointToServer();

        starsPanel.InitPanel();
        // PlayCharacter starts before NumberStar is assigned, but it reads NumberStar only after
        // the star effect reports isEnd, so the assignment a few lines later is what it sees.
        StartCoroutine(PlayCharacter());
        ConditionToShowTrialPanel();

        NumberStar = DataManager.Instance.jalnenixKeyInt.numberStar;

        // The confetti container is created at scene root rather than under this object, and the
        // spawn point is moved into it; OnDestroy removes it explicitly.
        PhaoHoaGiay = new GameObject("PhaoHoaGiay");
        PointSinhPhaoHoaGiay.SetParent(PhaoHoaGiay.transform);
        SoundManager.instance.fxSource.PlayOneShot(star_box_bg);
        AnimationStar.GetComponent<starFxController>().ea = NumberStar;
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.COMPLETED;

        if (DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial)
        {
            DataManager.Instance.jalnenixKeyBool.isShowLimitL2L3 = true;
        }
        // 1 shows "Good job!", 3 shows "Excellent!", and every other count, including 2, shows
        // "Perfect!".
        if (NumberStar == 1)
        {
            textGoodJob.text = "Good job!";
        }
        else
        if (NumberStar == 3)
        {
            textGoodJob.text = "Excellent!";
        }
        else
        {
            textGoodJob.text = "Perfect!";
        }
    }
    /// <summary>
    /// Runs only when the trial panel applies. After 6 seconds it starts a profile request whose
    /// callback does nothing here, and after 2 more seconds it shows the panel.
    /// </summary>
    private IEnumerator DelayShowTrialPanel()
    {
        yield return new WaitForSeconds(6f);
        StartCoroutine(APIRequest.instance.ApiProfileUser(CallbackApiProfileUser));
        yield return new WaitForSeconds(2f);
        ShowTrialPanel();
    }

    private void ShowTrialPanel()
    {
        if (panelNextTrialPart)
        {
            panelNextTrialPart.SetActive(true);
            autoNextTrialPartCoroutine = StartCoroutine(AutoNextTrialPart());
        }
    }

    private void ShowGenderAnim()
    {
        // The gender value indexes genderList directly. A missing profile or gender gives 0, and a
        // negative value or one past the end of the list shows nothing.
        if (genderObj && genderList != null && genderList.Count > 0)
        {
            int gender = APIRequest.instance.profileUser?.gender_class_info?.gender ?? 0;

            if (gender >= 0 && gender < genderList.Count && genderList[gender])
                genderList[gender].SetActive(true);
        }
    }

    public void CallbackApiProfileUser(bool callback)
    {
    }

    /// <summary>
    /// Default exit: the loading overlay appears at 9 seconds and the L1 new scene loads at 11.
    /// ConditionToShowTrialPanel stops this for trial parts.
    /// </summary>
    IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(9f);
        if (Loading)
        {
            Loading.SetActive(true);
        }

        yield return new WaitForSeconds(2f);
        Define.loadScene(Define.SCENE_L1_NEW);
    }

    private void ConditionToShowTrialPanel()
    {
        // Example: with three trial entries and the current part at index 1, entry 2 becomes the
        // next part. At index 2, the last entry, nothing changes and the default scene load runs.
        // A part id of 0 or below, or one missing from the list, also keeps the default path.
        if (L1New.isOn && DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01")
        && APIRequest.instance.IsFreeUserMathNew())
        {
            int partid = mCurrentPartID;
            if (partid > 0 && TrialPartID.trialPartIDs.Any(x => x.partID == partid))
            {
                int count = TrialPartID.trialPartIDs.Count;
                int indexCurrentPart = 0;
                indexCurrentPart = TrialPartID.trialPartIDs.FindIndex(a => a.partID == partid);
                if (indexCurrentPart >= 0 && indexCurrentPart < count - 1)
                {
                    if (nextSceneCoroutine != null)
                    {
                        StopCoroutine(nextSceneCoroutine);
                        nextSceneCoroutine = null;
                    }
                    nextTrialPartModel = TrialPartID.trialPartIDs[indexCurrentPart + 1];
                    nextTrialPartCoroutine = StartCoroutine(DelayShowTrialPanel());
                }
            }
        }
    }
    /// <summary>
    /// Stores the averaged point under the part code in dicTotalPart, inserting or overwriting it.
    /// Unless a category session is active, it then sends analytics and uploads the score through
    /// ApiUpPoint, whose callback EndUpPoint ignores the result.
    /// </summary>
    private void UpPointToServer()
    {
        string profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string userID = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        string levelid = DataManager.Instance.getIdLevel().ToString();
        string unitid = DataManager.Instance.getIdUnit().ToString();
        string lessonid = DataManager.Instance.getIdLesson().ToString();
        string partid = mCurrentPartID.ToString();
        string jsonKey = DataManager.Instance.getPartCode();

        float avgPoint = CalAvgPoint();
        string point = avgPoint.ToString();

        if (!DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(jsonKey))
        {
            DataManager.Instance.jalnenixDictionary.dicTotalPart.Add(jsonKey, avgPoint);

        }
        else
        {
            DataManager.Instance.jalnenixDictionary.dicTotalPart[jsonKey] = avgPoint;
        }

        string jsonListStart = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
        Caching.ClearCache();

        if (!DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive)
        {
            // Stays -1 unless a first-time final part unlocks a sticker below.
            int unlockedStickerIndex = -1;

            // Analytics and the sticker unlock happen only while the cached profile holds no
            // positive point for this part. The HP_8W L3, L4 and L6 lesson types never unlock a
            // sticker here.
            if (CheckIsNewPartPointFromProfile())
            {
                SwapPartLogEvent();
                KeepUserLogEvent();

                if (DataManager.Instance.jalnenixKeyBool.isPartFinal &&
                    DataManager.Instance.jalnenixKeyInt.mTypeLesson !=
                    (int)DataManager.TYPE_LESSON.HP_8W_LESSON_L3 && DataManager.Instance.jalnenixKeyInt.mTypeLesson !=
                    (int)DataManager.TYPE_LESSON.HP_8W_LESSON_L4 && DataManager.Instance.jalnenixKeyInt.mTypeLesson !=
                    (int)DataManager.TYPE_LESSON.HP_8W_LESSON_L6)
                {
                    LocalStickerProfile.Instance.DoUnlockSticker();
                    unlockedStickerIndex = LocalStickerProfile.Instance.mUnpinedSticker;
                }
            }

            // Both session flags are cleared on every upload, whether or not the part was new, so
            // a later finish no longer counts toward the same session.
            L1New.isOnSwapSession = false;
            L1New.isOnKeepUserSession = false;

            FinishPartFromNotifyTracking();

            PlayerPrefs.SetString("lastUnitIdLearned", unitid);
            StartCoroutine(APIRequest.instance.ApiUpPoint(profileid, token, levelid, unitid, lessonid, partid, point,
                jsonListStart, userID, unlockedStickerIndex, EndUpPoint));
        }
    }

    private bool CheckIsNewPartPointFromProfile()
    {
        // Returns false only when the cached profile holds a point above 0 for this level and
        // part. A missing profile, level or part, or a point of 0 or less, gives true; for
        // example, a stored point of 0.8 gives false.
        float currentPartPoint = -1;
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null &&
            APIRequest.instance.profileUser.data.levelInfos != null && APIRequest.instance.profileUser.data.levelInfos.Count > 0)
        {
            string currentLevelKey = DataManager.Instance.getIdLevel().ToString();
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(currentLevelKey))
            {
                string currentPartIdKey = mCurrentPartID.ToString();
                if (APIRequest.instance.profileUser.data.levelInfos[currentLevelKey].partPoints.ContainsKey(currentPartIdKey))
                {
                    currentPartPoint = APIRequest.instance.profileUser.data.levelInfos[currentLevelKey].partPoints[currentPartIdKey];
                }
            }
        }

        if (currentPartPoint > 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private void KeepUserLogEvent()
    {
        if (L1New.isOnKeepUserSession)
        {
            L1NewKeepUserFinish();
        }
    }

    private void SwapPartLogEvent()
    {
        // Fires only for a swapped part: "Now" while the swap session flag is still set, "Later"
        // once it has been cleared.
        if (IsSwapCurrentPart())
        {
            if (L1New.isOnSwapSession)
            {
                L1NewPartFinish("SwapPart_Finish_Now");
            }
            else
            {
                L1NewPartFinish("SwapPart_Finish_Later");
            }
        }
    }

    private bool IsSwapCurrentPart()
    {
        // A swap is detected by a substring test of the current part code against the stored swap
        // value, and only for the L1New lesson "L1U01B01".
        if (L1New.isOn && DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
        {
            string value = PlayerPrefs.GetString(L1New.KEY_SWAP_PART_L1NEW, "");
            string partCode = DataManager.Instance.jalnenixKeyString.part_Code;
            if (value.Contains(partCode))
            {
                return true;
            }
        }
        return false;
    }

    float CalAvgPoint()
    {
        // Mean of all step points; for example, 1, 0.5 and 0 give 0.5. With no steps, the float
        // division 0/0 gives NaN.
        float avgPoint = 0;
        foreach (var item in APIRequest.instance.upPoint.steps.Values)
        {
            avgPoint += item.point;
        }

        return avgPoint / APIRequest.instance.upPoint.steps.Values.Count;
    }
    void EndUpPoint(bool result, string res2)
    {
    }

    public void StarController()
    {
        AnimationStar.SetActive(true);
        // Plays the one- or two-star clip for 1 or 2; every other count plays the three-star clip.
        if (NumberStar == 1)
        {
            SoundManager.instance.fxSource.clip = MotSao;
            SoundManager.instance.fxSource.Play();
        }
        else if (NumberStar == 2)
        {
            SoundManager.instance.fxSource.clip = HaiSao;
            SoundManager.instance.fxSource.Play();

        }
        else
        {
            SoundManager.instance.fxSource.clip = BaSao;
            SoundManager.instance.fxSource.Play();

        }
    }
    IEnumerator PlayCharacter()
    {
        // Waits for the star effect to finish, then spawns confetti at the spawn point's x and y
        // with z fixed at 80, and slides the character in. After the 0.5 s delay and 0.5 s move,
        // it starts an endless squash loop, pops the text, plays the voice clip and reports the
        // star count.
        yield return new WaitUntil(() => AnimationStar.GetComponent<starFxController>().isEnd);

        PhaoHoaooooo = Instantiate(PhaoHoaGiayPrefab, PhaoHoaGiay.transform);
        PhaoHoaooooo.transform.localPosition = new Vector3(PointSinhPhaoHoaGiay.localPosition.x,
            PointSinhPhaoHoaGiay.localPosition.y, 80f);
        SoundManager.instance.fxSource.PlayOneShot(cheer);
        Character.SetActive(true);
        Character.transform.DOLocalMove(Vector3.zero, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            Character.transform.DOScale(new Vector3(0.98f, 1.03f, 1f), 0.15f).SetLoops(-1, LoopType.Yoyo);

            textGoodJob.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBounce);
            if (NumberStar == 1)
            {
                SoundManager.instance.fxSource.clip = GoodJob;
                SoundManager.instance.fxSource.Play();
            }
            else if (NumberStar == 2)
            {
                SoundManager.instance.fxSource.clip = Perfect;
                SoundManager.instance.fxSource.Play();
            }
            else
            {
                SoundManager.instance.fxSource.clip = Excelient;
                SoundManager.instance.fxSource.Play();
            }
            starsPanel.SendCurrentStarsNumber(mCurrentPartID, NumberStar);
        });
    }
    private IEnumerator AutoNextTrialPart()
    {
        // The gender figure appears when the panel opens. After timeAutoNextTrialPart seconds the
        // next part starts, unless OnClickNext stopped this coroutine first.
        ShowGenderAnim();
        int timeDelay = DataManager.Instance.jalnenixKeyInt.timeAutoNextTrialPart;
        yield return StartCoroutine(StartCountdown(timeDelay));
        StartNextTrialPart();
    }

    void SetTime(int _time)
    {
        timer.text = _time.ToString();
    }

    IEnumerator StartCountdown(int countdownTime)
    {
        // Example: 3 shows 3, then 2, 1 and 0 at one-second steps, ending after 3 seconds. 0 or
        // less ends at once.
        timer.text = countdownTime.ToString();
        int timeGame = countdownTime;

        while (timeGame > 0)
        {
            yield return new WaitForSeconds(1f);
            timeGame--;
            SetTime(timeGame);
        }
    }

    public void OnClickNext()
    {
        // Stops the automatic start so the next part is not launched a second time when the
        // countdown runs out.
        if (autoNextTrialPartCoroutine != null)
        {
            StopCoroutine(autoNextTrialPartCoroutine);
            autoNextTrialPartCoroutine = null;
        }
        StartNextTrialPart();
    }
    private void StartNextTrialPart()
    {
        // Nothing happens until a positive next part id has been chosen. It then clears the
        // parent-gate flags, marks the free trial, sets the final-part flag from the model and
        // moves on to the status check.
        if (nextTrialPartModel.partID > 0)
        {
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
            DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
            DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial = true;
            CheckFirstPart();
            CheckStatusNextPart();
        }
    }
    private void CheckFirstPart()
    {
        if (nextTrialPartModel.isLastPart)
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = true;
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = false;
        }
    }
    private void CheckStatusNextPart()
    {
        // Memory and caches are freed before the part switch.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;

        string keyIndexPartMax = "IndexPartMax" + DataManager.Instance.getIdLevel();
        string keyTimeUnlockPart = "TimeUnlockPart" + DataManager.Instance.getIdLevel();

        if (APIRequest.instance.IsVIPUser())
        {
            if (IsCompletedPart())
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
            }
        }
        else
        {
            if (IsCompletedPart())
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
                // A new part for a non-VIP user passes a daily limit. If an unlock time is stored
                // and is less than a calendar day old, an IndexPartMax below 2 stops here without
                // loading anything. A time one or more days old clears both keys, and loading
                // continues. Example: stored today gives Days 0, stored yesterday gives Days 1.
                if (PlayerPrefs.GetString(keyTimeUnlockPart, "") != "")
                {
                    // Convert.ToDateTime parses with the current culture and throws on text it
                    // cannot read.
                    DateTime unlockIfYouOut = Convert.ToDateTime(PlayerPrefs.GetString(keyTimeUnlockPart, ""));
                    TimeSpan timeOutDay = DateTime.Now.Date - unlockIfYouOut;
                    if (timeOutDay.Days < 1)
                    {
                        if (PlayerPrefs.GetInt(keyIndexPartMax, 0) < 2)
                        {
                            return;
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetString(keyTimeUnlockPart, "");
                        PlayerPrefs.SetInt(keyIndexPartMax, 0);
                    }
                }
            }
        }
        CheckMicroPermission();
    }

    private bool IsCompletedPart()
    {
        // A part counts as done if the profile holds a point for it.
        if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
        {
            if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].partPoints.ContainsKey(nextTrialPartModel.partID.ToString()))
            {
                return true;
            }
        }
        // Otherwise it is done if dicTotalPart has the key made by joining the level, unit, lesson
        // and part ids with no separator; for example, 1, 2, 3 and 45 give "12345".
        string key = DataManager.Instance.getIdLevel().ToString() + DataManager.Instance.jalnenixKeyInt.idUnit.ToString() + DataManager.Instance.jalnenixKeyInt.idLesson.ToString() + nextTrialPartModel.partID.ToString();
        if (DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(key))
        {
            return true;
        }
        return false;
    }
    private void CheckMicroPermission()
    {
        // Sets full volume, stops sound, marks a reload when the next part has the current part
        // code, then requests the game list with no delay.
        AudioListener.volume = 1;
        SoundManager.instance.StopFxAndMusic();
        if (nextTrialPartModel.partCode == DataManager.Instance.jalnenixKeyString.part_Code)
        {
            AuditLoadGamePart.reloadOrLearnAgain = true;
        }
        CallApiListGame(nextTrialPartModel.partID, 0.0f).Forget();
    }

    public async UniTaskVoid CallApiListGame(int idPart, float waitForSecs = 0f)
    {
        if (waitForSecs > 0f)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(waitForSecs));
        }
        SoundManager.instance.PlayFxSound("roadmap_onclick");

        // On success the chosen part becomes current in DataManager, its index in the trial list
        // is stored (-1 if absent), and the game scene loads. On failure an error dialog opens
        // under the panel's parent, and closing it quits the application.
        bool response = await APIRequest.instance.DoRequestDataListGame(idPart);

        if (response)
        {
            DataManager.Instance.jalnenixKeyInt.idPart = idPart;
            // The code comes from nextTrialPartModel, while the id comes from the argument.
            DataManager.Instance.jalnenixKeyString.part_Code = nextTrialPartModel.partCode;
            DataManager.Instance.jalnenixKeyBool.isClickPart = true;
            DataManager.Instance.jalnenixKeyBool.isBackPart = false;

            int indexPart = TrialPartID.trialPartIDs.FindIndex(a => a.partID == idPart);
            DataManager.Instance.jalnenixKeyInt.indexPart = indexPart;

            LoadGame();
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("message/unknownError"),
                LeanLocalization.GetTranslationText("common/close"), "", "",
                PopupManager.DialogType.OkDialog, panelNextTrialPart.transform.parent, () =>
                {
                    Application.Quit();
                });
        }
    }

    void LoadGame()
    {
        Define.loadScene(Define.SCENE_L1_GAME);
    }

    private void OnDestroy()
    {
        // The confetti container sits outside this object's hierarchy, so it is destroyed together
        // with this component.
        Destroy(PhaoHoaGiay);
    }

    private string GetCurrentFlow()
    {
        // Returns null when the API instance, profile or gender info is missing, and that null
        // goes into the log parameters as is.
        return APIRequest.instance?.profileUser?.gender_class_info?.flow;
    }

    private void L1NewPartFinish(string eventName = "SwapPart_Finish_Later")
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("PartId", mCurrentPartID.ToString());
        parameter.Add("swapOrSkip", PlayerPrefs.GetString(L1New.KEY_SWAP_TYPE_L1NEW, ""));
        parameter.Add("Flow", GetCurrentFlow());
        parameter.Add("trigger_event", eventName);
        DataManager.Instance.SendLogToServer(parameter);
    }
    private void L1NewKeepUserFinish()
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("PartId", mCurrentPartID.ToString());
        parameter.Add("trigger_event", "Listpart_Keepuser_Finish");
        DataManager.Instance.SendLogToServer(parameter);
    }
    private void L1NewNullPointKeepUserFinish()
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("trigger_event", "Listpart_Keepuser_Finish_NullPoint_Part");
        DataManager.Instance.SendLogToServer(parameter);
    }

    private void FinishPartFromNotifyTracking()
    {
        // A notification finish log is sent only when a notification code was received.
        string notifyCode = UsingFirebaseAuth.ReceiveNotifyCode;
        if (!string.IsNullOrEmpty(notifyCode))
        {
            L1NewFinishPartFromNotify(notifyCode);
        }
    }

    private void L1NewFinishPartFromNotify(string notifyName = "")
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("trigger_event", "Finish_Part_Noti");
        parameter.Add("noti_name", notifyName);
        parameter.Add("PartId", mCurrentPartID.ToString());
        DataManager.Instance.SendNotifyLogToServer(parameter);
    }
}
