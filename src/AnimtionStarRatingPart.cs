/*
 * Runs the end-of-part results screen. On Start it uploads the averaged step score through the
 * English or Math flow, plays the star, confetti, character and voice animations, and schedules a
 * scene change. LoadNextScene leaves for the home, categories or math level scene after about
 * eleven seconds. When ShowTrialPanel finds that the finished part is a non-last entry of the
 * L1U01B01 trial list, it cancels that coroutine and stores the following entry in
 * nextTrialPartModel. A delayed panel then appears, with an L1 progress bar for English, and a
 * timer or a button starts that part: its game list is requested, DataManager is updated and the
 * game scene loads. State is shared through DataManager, APIRequest's cached profile and upPoint
 * steps, and PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using ZalleBex;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.UI;
using Lean.Localization;
/// <summary>
/// Inspector fields supply the clips, prefabs and panels; behaviour is driven from Start and
/// coroutines, not from Update.
/// </summary>
public class AnimtionStarRatingPart : MonoBehaviour
{
    public GameObject AnimationStar;
    public GameObject Character;
    /// <summary>
    /// The default of 1 is overwritten in InitData from DataManager's numberStar. It selects the
    /// caption in InitData, the clip in StarController and the voice clip in PlayCharacter.
    /// </summary>
    public int NumberStar = 1;
    public Text textGoodJob;
    [SerializeField] public AudioClip MotSao;
    [SerializeField] public AudioClip HaiSao;
    [SerializeField] public AudioClip BaSao;
    [SerializeField] public AudioClip GoodJob;
    [SerializeField] public AudioClip Perfect;
    [SerializeField] public AudioClip Excelient;
    [SerializeField] public AudioClip cheer;
    [SerializeField] public AudioClip star_box_bg;
    [SerializeField] public GameObject PhaoHoaGiayPrefab;
    /// <summary>
    /// InitData moves this spawn point under a runtime root object, and PlayCharacter copies its
    /// local x and y for the confetti.
    /// </summary>
    [SerializeField] public Transform PointSinhPhaoHoaGiay;
    public OpenAppSettingController openAppSettingController;
    public GameObject Loading;
    [SerializeField] public GameObject panelNextTrialPart;
    [SerializeField] public GameObject banTayHuongDan;
    /// <summary>
    /// When the list is non-empty and the finished part is at index 0 or 1, ShowTrialPanel reads
    /// elements 0, 1 and 2 directly, so a populated list needs at least three entries.
    /// </summary>
    [SerializeField] public List<GameObject> trialPartItems;
    /// <summary>
    /// The part to start next. ShowTrialPanel sets it only when a following trial part exists, and
    /// both start paths check for a positive partID before doing anything.
    /// </summary>
    private TrialPartData nextTrialPartModel = new TrialPartData();

    private int completedStep;
    [SerializeField] public GameObject progressL1;
    /// <summary>
    /// The SetValueDonePart methods move its fillAmount through the fixed stops 0, 0.565, 0.75 and
    /// 1, each starting where the previous one ends.
    /// </summary>
    [SerializeField] public ProceduralImage progressReal;
    [SerializeField] public GameObject donePart1;
    [SerializeField] public GameObject donePart2;
    [SerializeField] public GameObject donePart3;
    /// <summary>
    /// Index 1 is the sprite swapped in for a finished step; no method here reads index 0.
    /// </summary>
    [SerializeField] public List<Sprite> completeStar;
    [SerializeField] public AudioSource audioSource;
    [SerializeField] public AudioClip progress1s;
    [SerializeField] public AudioClip progressHalf1s;
    [SerializeField] public AudioClip star;
    [SerializeField] public AudioClip openBox;
    /// <summary>
    /// ShowTrialPanel sets this from CheckIsNewPartPointFromProfile, so ShowProgressL1 shows the
    /// bar only when the cached profile held no positive score for this part.
    /// </summary>
    private bool isShowProgress;
    [SerializeField] private GameObject panelNextPartMath;
    [SerializeField] private TMP_Text timer;
    /// <summary>
    /// The handles are kept so ShowTrialPanel can cancel LoadNextScene and OnClickNextPartMath can
    /// cancel the math auto-advance.
    /// </summary>
    private Coroutine nextSceneCoroutine, nextTrialPartCoroutine, autoNextTrialPartCoroutine;
    /// <summary>
    /// PhaoHoaGiay is a scene-root object created in InitData and destroyed in OnDestroy;
    /// PhaoHoaooooo is the confetti instance spawned under it.
    /// </summary>
    private GameObject PhaoHoaGiay,PhaoHoaooooo;
    /// <summary>
    /// A plain accessor pair over completedStep, with no validation or side effects.
    /// </summary>
    public int CompletedStep
    {
        get
        {
            return completedStep;
        }

        set
        {
            completedStep = value;
        }
    }
    /// <summary>
    /// nextSceneCoroutine must be assigned before InitData runs. InitData calls ShowTrialPanel,
    /// which stops that coroutine when a next trial part follows, so swapping these two lines would
    /// let the default scene change fire anyway.
    /// </summary>
    private void Start()
    {
        nextSceneCoroutine = StartCoroutine(LoadNextScene());
        InitData();
        SpecialPackageLevel2.SaveUserFinishFirstPart();
    }
    /// <summary>
    /// The score upload and PlayCharacter start before NumberStar is read here. PlayCharacter uses
    /// NumberStar only after the star effect reports isEnd.
    /// </summary>
    private void InitData()
    {
        if (Define.isBabilaEnglish())
        {
            UpPointToServer();
        }
        else if (Define.isBabilaMath())
        {
            UpPointToServer_MATH();
        }

        StartCoroutine(PlayCharacter());
        ShowTrialPanel();

        NumberStar = DataManager.Instance.jalnenixKeyInt.numberStar;
        // A new root-level object holds the spawn point and the confetti, so they sit outside this
        // component's hierarchy; OnDestroy removes it.
        PhaoHoaGiay = new GameObject("PhaoHoaGiay");
        PointSinhPhaoHoaGiay.SetParent(PhaoHoaGiay.transform);
        SoundManager.instance.fxSource.PlayOneShot(star_box_bg);

        // The star count is handed to the star effect through its ea field.
        AnimationStar.GetComponent<starFxController>().ea = NumberStar;
        // CheckStatusNextPart and CallApiListGameMath set the state back to PLAYING when another
        // part is started from this screen.
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.COMPLETED;

        if (DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial) // Xử lý màn popup tách package khi user promo đăng kí free trial L1,L2,L3
        {
            DataManager.Instance.jalnenixKeyBool.isShowLimitL2L3 = true;
        }

        // One star gives Good job!, three give Excellent!, and every other count, 2 included,
        // gives Perfect!. This matches the voice clip PlayCharacter picks for the same count.
        if (NumberStar == 1) {
            textGoodJob.text = "Good job!";
        }
        else if (NumberStar == 3) {
            textGoodJob.text = "Excellent!";
        }
        else {
            textGoodJob.text = "Perfect!";
        }

        // Xử lý màn home hiển thị hướng dẫn đăng kí acc với Lession 1 part 1 bên Math.
        if (Define.isBabilaMath() && DataManager.Instance.jalnenixMathConfig.isPart1Lesson1Level1)
        {
            PlayerPrefs.SetString(DataInfo.COMPLETE_PART_TUTORIAL_MATH, DataInfo.YES);
            DataManager.Instance.jalnenixMathConfig.isShowAlertTutorial = false; // Tránh hiện tượng đã bị tắt thông báo từ lần đăng nhập trước.
        }

        if (MHBLJalnenixPro.isON())
        {
            MHBLJalnenixPro.SaveData();
        }
    }
    /// <summary>
    /// Waits 6 s, starts a profile refresh, waits 2 s more, then shows the L1 progress, the
    /// next-part panel and the auto-advance timer. Nothing awaits the refresh, and its callback
    /// does nothing.
    /// </summary>
    IEnumerator DelayShowTrialPanel()
    {
        yield return new WaitForSeconds(6f);

        StartCoroutine(APIRequest.instance.ApiProfileUser(CallbackApiProfileUser)); // Load lại profile user sau khi hoàn thành bài học mới nhất để xử lý tính năng tự học tiếp
        yield return new WaitForSeconds(2f);

        if (panelNextTrialPart)
        {
            // The index is looked up again from the current part id. ShowProgressL1 ignores -1, so
            // an unmatched id shows no bar.
            int indexPart = 0;
            indexPart = TrialPartID.trialPartIDs.FindIndex(a => a.partID == DataManager.Instance.getIdPart());
            ShowProgressL1(indexPart);
            panelNextTrialPart.SetActive(true);
            autoNextTrialPartCoroutine = StartCoroutine(AutoNextTrialPart());
        }
    }
    public void CallbackApiProfileUser(bool callback)
    {

    }
    /// <summary>
    /// The default exit: 9 s, then the Loading overlay if one is assigned, 2 s more, then the
    /// categories or home scene for English or the current math level scene for Math.
    /// ShowTrialPanel stops this coroutine when a next trial part is queued.
    /// </summary>
    IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(9);
        if (Loading)
        {
            Loading.SetActive(true);
        }
        yield return new WaitForSeconds(2);
        if (Define.isBabilaEnglish())
        {
            if (DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive)
            {
                Define.loadScene(Define.SCENE_CATEGORIES);
            }
            else
            {
                Define.loadScene(Define.SCENE_HOME);
            }
        }
        else if (Define.isBabilaMath())
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }
    }
    /// <summary>
    /// Only lesson L1U01B01 qualifies, and for English the isShowTrialLessonNewView flag must also
    /// be on. Example: with three trial parts and the current id at index 1, entry 2 becomes
    /// nextTrialPartModel, the default exit is cancelled, and trial item 2 is shown with the hand
    /// pointer.
    /// </summary>
    private void ShowTrialPanel()
    {
        if (Define.isBabilaEnglish())
        {
            if (DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
            {
                int partid = DataManager.Instance.getIdPart();


                if (partid > 0)
                {
                    if (TrialPartID.trialPartIDs.Any(x => x.partID == partid))
                    {
                        int trialPartCount = TrialPartID.trialPartIDs.Count;
                        int indexPart = 0;
                        indexPart = TrialPartID.trialPartIDs.FindIndex(a => a.partID == partid);
                        if (indexPart >= 0)
                        {
                            // Computed from the profile as it is cached at this moment, before
                            // DelayShowTrialPanel starts its refresh.
                            isShowProgress = CheckIsNewPartPointFromProfile();
                            if (indexPart < trialPartCount - 1)
                            {
                                if (nextSceneCoroutine != null)
                                {
                                    StopCoroutine(nextSceneCoroutine);
                                    nextSceneCoroutine = null;
                                }
                                nextTrialPartModel = TrialPartID.trialPartIDs[indexPart + 1];
                                nextTrialPartCoroutine = StartCoroutine(DelayShowTrialPanel());
                                if (trialPartItems != null && trialPartItems.Count > 0)
                                {
                                    // Index 0 shows items 0 and 1 and puts the hand pointer under
                                    // item 0's first child. Index 1 shows only item 2, with the
                                    // pointer.
                                    if (indexPart == 0)
                                    {
                                        trialPartItems[0].SetActive(true);
                                        trialPartItems[1].SetActive(true);
                                        trialPartItems[2].SetActive(false);
                                        Instantiate(banTayHuongDan, trialPartItems[0].transform.GetChild(0));
                                    }
                                    else if (indexPart == 1)
                                    {
                                        trialPartItems[0].SetActive(false);
                                        trialPartItems[1].SetActive(false);
                                        trialPartItems[2].SetActive(true);
                                        Instantiate(banTayHuongDan, trialPartItems[2].transform.GetChild(0));
                                    }
                                }
                            }
                            else if (indexPart == trialPartCount - 1)
                            {
                                ShowProgressL1(indexPart);
                            }
                        }
                    }
                }
            }
        }
        else if (Define.isBabilaMath() && "L1U01B01".Equals(DataManager.Instance.jalnenixMathConfig.lessonCodeMath))
        {
            int partid = DataManager.Instance.getIdPart();

            if (partid > 0)
            {
                if (TrialPartsMath.trialPartsMathInfo.Any(x => x.partID == partid))
                {
                    int mathPartCount = TrialPartsMath.trialPartsMathInfo.Count;
                    int indexPart = 0;
                    indexPart = TrialPartsMath.trialPartsMathInfo.FindIndex(a => a.partID == partid);
                    if (indexPart >= 0 && indexPart < mathPartCount - 1)
                    {
                        if (nextSceneCoroutine != null)
                        {
                            StopCoroutine(nextSceneCoroutine);
                            nextSceneCoroutine = null;
                        }
                        nextTrialPartModel = TrialPartsMath.trialPartsMathInfo[indexPart + 1];
                        nextTrialPartCoroutine = StartCoroutine(DelayShowNextMathPartPanel());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Missing PlayerPrefs values fall back to -1 for the ids, sent as the string "-1", and to an
    /// empty token. The server upload runs only when isCategoryAlive is false, while the analytics
    /// and the dicTotalPart update run either way.
    /// </summary>
    void UpPointToServer()
    {
        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        string levelId = DataManager.Instance.getIdLevel().ToString();
        string unitId = DataManager.Instance.getIdUnit().ToString();
        string lessonId = DataManager.Instance.getIdLesson().ToString();
        string partId = DataManager.Instance.getIdPart().ToString();
        string partCode = DataManager.Instance.getPartCode();
        var avgPoint = CalAvgPoint();
        string pointStr = avgPoint.ToString();

        UsingFirebaseAnalytic.instance.CompletedPart(partCode, avgPoint);

        // Adds or overwrites, so a replayed part keeps only its latest average under its part
        // code.
        if (!DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(partCode))
        {
            DataManager.Instance.jalnenixDictionary.dicTotalPart.Add(partCode, avgPoint);
        }
        else
        {
            DataManager.Instance.jalnenixDictionary.dicTotalPart[partCode] = avgPoint;
        }

        // Serializes the same steps dictionary that CalAvgPoint averaged.
        string steps = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);

        Caching.ClearCache();

        // Skip-panel tracking fires only for non-VIP users on L1U01B01 with the config flag on.
        // Type 1 sends SkipPartL1_Result, and any other non-zero type sends UnlockL1_Result.
        if (!Define.isUserVip() && DataManager.Instance.jalnenixConfigAPI.isUsingSkipPartL1 && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code) && DataManager.Instance.jalnenixKeyInt.usingSkipPanelType != 0)
        {
            if (DataManager.Instance.jalnenixKeyInt.usingSkipPanelType == 1) // Xử lý tracking dowgrade L1
            {
                UsingFirebaseAnalytic.instance.SendTrackingEvent("SkipPartL1_Result");
            }
            else // Xử lý tracking free L1
            {
                UsingFirebaseAnalytic.instance.SendTrackingEvent("UnlockL1_Result");
            }
        }
        DataManager.Instance.jalnenixKeyInt.usingSkipPanelType = 0; // Khởi tạo lại dữ liệu để sự kiện không cập nhật nhiều lần trong trường hợp user có dang trường hợp học phần gạt (Do sự kiện không cho phép học phần gạt).

        // Swap tracking fires only when the stored swap code equals the finished part code and
        // that code is one of the three listed. The next line clears the code whether or not an
        // event was sent.
        if (!Define.isUserVip() && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code) && !string.IsNullOrEmpty(DataManager.Instance.jalnenixKeyString.usingSwapPartL1Code) && DataManager.Instance.jalnenixKeyString.usingSwapPartL1Code.Equals(partCode))
        {
            if ("L1U01B01P01".Equals(partCode))
            {
                UsingFirebaseAnalytic.instance.TrackingSwapPart_Result("SwapP1");
            }
            else if ("L1U01B01P02".Equals(partCode))
            {
                UsingFirebaseAnalytic.instance.TrackingSwapPart_Result("SwapP2");
            }
            else if ("L1U01B01P03".Equals(partCode))
            {
                UsingFirebaseAnalytic.instance.TrackingSwapPart_Result("SwapP3");
            }
        }
        DataManager.Instance.jalnenixKeyString.usingSwapPartL1Code = string.Empty;

        if (!DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive)
        {
            var stickerId = -1;
            // A sticker is unlocked only when all of these hold: the part is final, the cached
            // profile has no positive score for it, and mTypeLesson is not 2, 3 or 5. Otherwise
            // stickerId stays -1 in the upload.
            if (DataManager.Instance.jalnenixKeyBool.isPartFinal && CheckIsNewPartPointFromProfile() && DataManager.Instance.jalnenixKeyInt.mTypeLesson != 2 && DataManager.Instance.jalnenixKeyInt.mTypeLesson != 3 && DataManager.Instance.jalnenixKeyInt.mTypeLesson != 5)
            {
                LocalStickerProfile.Instance.DoUnlockSticker();
                stickerId = LocalStickerProfile.Instance.mUnpinedSticker;
            }

            // Saved before the request is started, so it is kept whatever the upload outcome.
            PlayerPrefs.SetString("lastUnitIdLearned",unitId);

            StartCoroutine(APIRequest.instance.ApiUpPoint(profileId, token, levelId, unitId, lessonId, partId, pointStr, steps, userId, stickerId, EndUpPoint));
        }
    }

    /// <summary>
    /// Returns true unless the cached profile has a score for this level and part that rounds to a
    /// positive whole number. A missing profile, level or part counts as new. Example: a stored 0.4
    /// rounds to 0 and counts as new, while 0.6 rounds to 1 and does not.
    /// </summary>
    private bool CheckIsNewPartPointFromProfile()
    {
        float point = -1;
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos != null && APIRequest.instance.profileUser.data.levelInfos.Count > 0)
        {
            string levelId = DataManager.Instance.getIdLevel().ToString();
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(levelId))
            {
                string partId = DataManager.Instance.getIdPart().ToString();
                if (APIRequest.instance.profileUser.data.levelInfos[levelId].partPoints.ContainsKey(partId))
                {
                    point = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfos[levelId].partPoints[partId]);
                }
            }
        }

        if (point > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same rule as CheckIsNewPartPointFromProfile, but read from levelInfosMath instead of
    /// levelInfos.
    /// </summary>
    private bool CheckIsNewPartPointMathFromProfile()
    {
        float point = -1;
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfosMath != null && APIRequest.instance.profileUser.data.levelInfosMath.Count > 0)
        {
            string levelId = DataManager.Instance.getIdLevel().ToString();
            if (APIRequest.instance.profileUser.data.levelInfosMath.ContainsKey(levelId))
            {
                string partId = DataManager.Instance.getIdPart().ToString();
                if (APIRequest.instance.profileUser.data.levelInfosMath[levelId].partPoints.ContainsKey(partId))
                {
                    point = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosMath[levelId].partPoints[partId]);
                }
            }
        }

        if (point > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike the English path, this one starts the upload on every call, with no category check,
    /// no cache clearing and no skip or swap tracking.
    /// </summary>
    void UpPointToServer_MATH()
    {
        // tracking sự kiện user math hoàn thành free part L1, L2, L3
        if (!DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath && !DataManager.Instance.jalnenixMathConfig.isPartCurrentCompleteMath && !DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1)
        {
            // Counted only when all three flags are false. isPartCurrentCompleteMath is one of the
            // values CallApiListGameMath sets when a part is started from this screen.
            DataManager.Instance.SaveNumLessonFreeUser();
        }

        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string levelId = DataManager.Instance.getIdLevel().ToString();
        string unitId = DataManager.Instance.getIdUnit().ToString();
        string lessonId = DataManager.Instance.getIdLesson().ToString();
        string partId = DataManager.Instance.getIdPart().ToString();
        string partCode = DataManager.Instance.getPartCode();
        var avgPoint = CalAvgPoint();
        string pointStr = avgPoint.ToString();

        if (!DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(partCode))
        {
            DataManager.Instance.jalnenixDictionary.dicTotalPart.Add(partCode, avgPoint);
        }
        else
        {
            DataManager.Instance.jalnenixDictionary.dicTotalPart[partCode] = avgPoint;
        }

        // Only the day is stored, as a ddMMyyyy string under KEY_COMPLETED_MATH_PART, with no time
        // of day.
        string dateTimeToday = System.DateTime.Today.ToString("ddMMyyyy");
        PlayerPrefs.SetString(DataInfo.KEY_COMPLETED_MATH_PART, dateTimeToday);

        // Runs before the upload starts and reads the same current part id that is being uploaded.
        UpdateFreeUserMathNew();

        var stickerId = -1;
        // When the part was started from this screen, CallApiListGameMath set
        // isPartFinalyOfLessonMath from the queued part's isLastPart.
        if (DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath && CheckIsNewPartPointMathFromProfile())
        {
            LocalStickerProfile.Instance.DoUnlockStickerMath();
            stickerId = LocalStickerProfile.Instance.mUnpinedSticker;
        }

        string steps = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
        StartCoroutine(APIRequest.instance.ApiUpPointMath(profileId, userId, token, levelId, unitId, lessonId, partId, pointStr, steps, stickerId, EndUpPoint));
    }

    /// <summary>
    /// A plain mean of every step's point. Example: points 80, 100 and 90 give 270 / 3 = 90. With
    /// no steps the float division is 0/0, which yields NaN instead of throwing.
    /// </summary>
    private float CalAvgPoint()
    {
        float avgPoint = 0.0f;

        foreach (var item in APIRequest.instance.upPoint.steps.Values)
        {
            avgPoint += item.point;
        }

        return avgPoint / APIRequest.instance.upPoint.steps.Values.Count;
    }

    /// <summary>
    /// Upload callback for both flows; the result and the response are ignored.
    /// </summary>
    void EndUpPoint(bool result, string res2)
    {
    }

    /// <summary>
    /// Activates the star effect and plays the clip for the count: 1 uses MotSao, 2 uses HaiSao,
    /// and any other value uses BaSao. Setting clip and calling Play replaces whatever fxSource was
    /// playing, unlike the PlayOneShot calls elsewhere.
    /// </summary>
    public void StarController() {
        AnimationStar.SetActive(true);
        if (NumberStar==1) {
            SoundManager.instance.fxSource.clip = MotSao;
            SoundManager.instance.fxSource.Play();
        }
        else if (NumberStar==2) {
            SoundManager.instance.fxSource.clip = HaiSao;
            SoundManager.instance.fxSource.Play();
        }
        else {
            SoundManager.instance.fxSource.clip = BaSao;
            SoundManager.instance.fxSource.Play();
        }
    }
    /// <summary>
    /// Waits for the star effect's isEnd flag. It then spawns confetti under the runtime root at
    /// the spawn point's x and y with z fixed at 80, plays the cheer, and moves the character to
    /// its local origin over 0.5 s after a 0.5 s delay.
    /// </summary>
    IEnumerator PlayCharacter()
    {
        yield return new WaitUntil(()=>AnimationStar.GetComponent<starFxController>().isEnd);
    
        PhaoHoaooooo = Instantiate(PhaoHoaGiayPrefab, PhaoHoaGiay.transform);
        PhaoHoaooooo.transform.localPosition = new Vector3(PointSinhPhaoHoaGiay.localPosition.x, PointSinhPhaoHoaGiay.localPosition.y, 80);
        SoundManager.instance.fxSource.PlayOneShot(cheer);
        Character.SetActive(true);
        Character.transform.DOLocalMove(Vector3.zero, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            // An endless yoyo squash to x 0.98, y 1.03 every 0.15 s; a loop count of -1 never ends
            // on its own.
            Character.transform.DOScale(new Vector3(0.98f, 1.03f, 1),0.15f).SetLoops(-1,LoopType.Yoyo);
            // The caption scales to 1 over 0.5 s with a bouncing ease, together with the voice
            // clip chosen from the same star count as the caption text.
            textGoodJob.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBounce);
            if (NumberStar==1) {
                SoundManager.instance.fxSource.clip = GoodJob;
                SoundManager.instance.fxSource.Play();
            }
            else if (NumberStar==2) {
                SoundManager.instance.fxSource.clip = Perfect;
                SoundManager.instance.fxSource.Play();
            }
            else {
                SoundManager.instance.fxSource.clip = Excelient;
                SoundManager.instance.fxSource.Play();
            }
            
        });
    }
    /// <summary>
    /// Waits timeAutoNextTrialPart seconds, read as an int from DataManager, then starts the queued
    /// part the same way the public method does.
    /// </summary>
    IEnumerator AutoNextTrialPart()
    {
        yield return new WaitForSeconds(DataManager.Instance.jalnenixKeyInt.timeAutoNextTrialPart);
        StartNextTrialPart();
    }
    /// <summary>
    /// Does nothing unless ShowTrialPanel queued a part with a positive id. It clears both
    /// parent-gate flags and sets the L1 free-trial flag, which InitData reads on the next results
    /// screen to set isShowLimitL2L3. It then sets isPartFinal and runs the status check that may
    /// launch the part.
    /// </summary>
    public void StartNextTrialPart()
    {
        if (nextTrialPartModel.partID > 0)
        {
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
            DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
            DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial = true;
            CheckFirstPart();
            CheckStatusNextPart();
        }
    }

    /// <summary>
    /// Copies the queued part's isLastPart into isPartFinal; UpPointToServer reads it when that
    /// part finishes to decide whether to unlock a sticker.
    /// </summary>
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



    /// <summary>
    /// Check xem part đó tơi lượt hay chưa
    /// </summary>
    private void CheckStatusNextPart()
    {
        // Frees memory and cached downloads before the next scene. The state is moved back to
        // PLAYING even if the check below returns early.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;

        // Both keys are per level; for example, level 3 gives IndexPartMax3 and TimeUnlockPart3.
        string keyIndexPartMax = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
        string keyNameTimeUnlockPart = "TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString();

        // VIP and non-VIP users set isStartPartNew the same way, true when the queued part is not
        // yet completed. Only non-VIP users with a new part go through the daily check below.
        if (Define.isUserVip())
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

                // If an unlock time is stored and less than one whole day has passed with
                // IndexPartMax below 2, the method returns before CheckMicroPermission and no part
                // is loaded. Once a day or more has passed, both keys are reset and loading
                // continues. The string is parsed with Convert.ToDateTime, which uses the current
                // culture.
                if (PlayerPrefs.GetString(keyNameTimeUnlockPart, "") != "")
                {
                    System.DateTime dateIntervalSave = System.Convert.ToDateTime(PlayerPrefs.GetString(keyNameTimeUnlockPart, ""));
                    System.DateTime nowDate = System.DateTime.Now.Date;
                    var diff = nowDate - dateIntervalSave;
                    if (diff.Days < 1)
                    {
                        if (PlayerPrefs.GetInt(keyIndexPartMax, 0) < 2)
                        {
                            return;
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetString(keyNameTimeUnlockPart, "");
                        PlayerPrefs.SetInt(keyIndexPartMax, 0);
                    }
                }
            }
        }

        CheckMicroPermission();
    }

    /// <summary>
    /// True when the cached profile lists the queued part id under the current level. Otherwise it
    /// checks dicTotalPart for a key built from the ids.
    /// </summary>
    private bool IsCompletedPart()
    {
        // The profile and its level list are checked for null, as in CheckIsNewPartPointFromProfile.
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
            {
                if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].partPoints.ContainsKey(nextTrialPartModel.partID.ToString()))
                {
                    return true;
                }
            }
        }

        // The key concatenates the level, unit, lesson and part ids without separators; for
        // example, level 1, unit 2, lesson 3 and part 45 give "12345".
        string idPart = DataManager.Instance.getIdLevel().ToString() + DataManager.Instance.jalnenixKeyInt.idUnit.ToString() 
                        + DataManager.Instance.jalnenixKeyInt.idLesson.ToString() + nextTrialPartModel.partID.ToString();

        if (DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(idPart))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Restores full listener volume and stops all sound. It flags a reload when the queued part
    /// code equals the current part code, then starts the game-list request without awaiting it.
    /// </summary>
    private void CheckMicroPermission()
    {
        AudioListener.volume = 1;
        SoundManager.instance.StopFxAndMusic();
        if (nextTrialPartModel.partCode == DataManager.Instance.jalnenixKeyString.part_Code)
        {
            AuditLoadGamePart.reloadOrLearnAgain = true;
        }

        CallApiListGame(nextTrialPartModel.partID).Forget();
    }
    /// <summary>
    /// Waits if asked, then requests the game list for idPart. On success it stores the part id and
    /// code, tracks PartStart, sets the click and back flags, stores indexPart (-1 if the id is not
    /// in the English trial list) and loads the game scene. On failure an OK dialog opens under the
    /// trial panel's parent, and its answer quits the application.
    /// </summary>
    public async UniTaskVoid CallApiListGame(int idPart, float waitForSecs = 0)
    {
        if (waitForSecs > 0) await UniTask.Delay(System.TimeSpan.FromSeconds(waitForSecs));

        SoundManager.instance.PlayFxSound("roadmap_onclick");
        bool done = await APIRequest.instance.DoRequestDataListGame(idPart);
        if (done)
        {
            DataManager.Instance.jalnenixKeyInt.idPart = idPart;
            DataManager.Instance.jalnenixKeyString.part_Code = nextTrialPartModel.partCode;
            UsingFirebaseAnalytic.instance.PartStart(DataManager.Instance.jalnenixKeyString.part_Code);
            DataManager.Instance.jalnenixKeyBool.isClickPart = true;
            DataManager.Instance.jalnenixKeyBool.isBackPart = false;
            
            var indexPart = TrialPartID.trialPartIDs.FindIndex(a => a.partID == idPart);
            DataManager.Instance.jalnenixKeyInt.indexPart = indexPart;
            LoadGame();
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/unknownError"), LeanLocalization.GetTranslationText("common/close"), "", "",
                PopupManager.DialogType.OkDialog, panelNextTrialPart.transform.parent, _dialogAnswer: () =>
                {
                    Application.Quit();
                });
        }
    }
    private void LoadGame()
    {
        Define.loadScene(Define.SCENE_GAME);
    }
    /// <summary>
    /// Removes the runtime root created in InitData, together with the spawn point and confetti,
    /// because it is not a child of this object.
    /// </summary>
    private void OnDestroy() {
        Destroy(PhaoHoaGiay);
    }

    /// <summary>
    /// Runs only when isShowProgress is true and the index is non-negative. Indices 0, 1 and 2 play
    /// their fill animations, and any higher index only activates the bar.
    /// </summary>
    private void ShowProgressL1(int indexPart)
    {
        var part = indexPart;
        if (isShowProgress && part >= 0)
        {
            if (progressL1)
            {
                progressL1.SetActive(true);
                switch (part)
                {
                    case 0:
                        SetValueDonePart1();
                        break;
                    case 1:
                        SetValueDonePart2();
                        break;
                    case 2:
                        SetValueDonePart3();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Fills from 0 to 0.565 in 1 s, then the first marker grows to 1.3 in 0.3 s, switches to the
    /// completed sprite with a star sound, and shrinks back in 0.3 s. progress1s is not part of the
    /// sequence, so it plays at once, alongside the fill.
    /// </summary>
    private void SetValueDonePart1()
    {
        progressReal.fillAmount = 0f;
        var sequence = DOTween.Sequence();
        sequence.Append(progressReal.DOFillAmount(0.565f, 1).SetEase(Ease.Linear));
        PlaySound(progress1s);
        sequence.Append(
            donePart1.transform.GetChild(0).DOScale(1.3f, 0.3f)
                .OnComplete(() =>
                {
                    donePart1.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
                    PlaySound(star);
                }));
        sequence.Append(donePart1.transform.GetChild(0).DOScale(1f, 0.3f));
    }

    /// <summary>
    /// Starts where part 1 ended: the fill is preset to 0.565 and the first marker shows complete
    /// at once. Then the fill goes from 0.565 to 0.75 in 0.5 s, followed by the second marker's
    /// grow, swap and shrink.
    /// </summary>
    private void SetValueDonePart2()
    {
        progressReal.fillAmount = 0.565f;
        donePart1.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
        var sequence = DOTween.Sequence();
        sequence.Append(progressReal.DOFillAmount(0.75f, 0.5f).SetEase(Ease.Linear));
        PlaySound(progressHalf1s);
        sequence.Append(
            donePart2.transform.GetChild(0).DOScale(1.3f, 0.3f)
                .OnComplete(() =>
                {
                    donePart2.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
                    PlaySound(star);
                }));
        sequence.Append(donePart2.transform.GetChild(0).DOScale(1f, 0.3f));
    }

    /// <summary>
    /// Presets the fill to 0.75 and marks both earlier markers complete, then fills to 1 in 0.5 s.
    /// The completion callback is on the whole sequence, since Append returns it, and it triggers
    /// the box's isOpen animation with the openBox sound.
    /// </summary>
    private void SetValueDonePart3()
    {
        progressReal.fillAmount = 0.75f;
        donePart1.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
        donePart2.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
        var sequence = DOTween.Sequence();
        sequence.Append(progressReal.DOFillAmount(1f, 0.5f).SetEase(Ease.Linear))
            .OnComplete(() =>
            {
                donePart3.GetComponent<Animator>().SetTrigger("isOpen");
                PlaySound(openBox);
            });
        PlaySound(progressHalf1s);
    }

    /// <summary>
    /// Skips when the source or the clip is missing or destroyed, using Unity's object truth test;
    /// PlayOneShot lets clips overlap.
    /// </summary>
    private void PlaySound(AudioClip clip = null)
    {
        if (audioSource && clip)
        {
            audioSource.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Math counterpart of DelayShowTrialPanel, with the same 6 s and 2 s waits around an unawaited
    /// profile refresh but no progress bar.
    /// </summary>
    IEnumerator DelayShowNextMathPartPanel()
    {
        yield return new WaitForSeconds(6f);

        StartCoroutine(APIRequest.instance.ApiProfileUser(CallbackApiProfileUser));
        yield return new WaitForSeconds(2f);
        ShowMathPartPanel();
    }

    private void ShowMathPartPanel()
    {
        if (panelNextPartMath)
        {
            panelNextPartMath.SetActive(true);
            // The handle is stored so OnClickNextPartMath can cancel the auto-advance.
            autoNextTrialPartCoroutine = StartCoroutine(AutoNextMathPart());
        }
    }

    /// <summary>
    /// Runs the 3-second countdown to the end, then starts the queued math part.
    /// </summary>
    IEnumerator AutoNextMathPart()
    {
        int countdownTime = 3;

        yield return StartCoroutine(StartCountdown(countdownTime));
        StartNextPartMath();
    }

    private void SetTime(int _time)
    {
        timer.text = _time.ToString();
    }

    /// <summary>
    /// Shows the start value, then after each second decrements and shows it again: 3, 2, 1, 0,
    /// about 3 s in all. A start of 0 or less ends at once.
    /// </summary>
    IEnumerator StartCountdown(int countdownTime)
    {
        timer.text = countdownTime.ToString();
        int timeGame = countdownTime;
        while (timeGame > 0)
        {
            yield return new WaitForSeconds(1f);
            timeGame--;
            SetTime(timeGame);
        }
    }
    /// <summary>
    /// Stopping the stored outer coroutine prevents AutoNextMathPart from reaching its own
    /// StartNextPartMath call, so the part is not started twice.
    /// </summary>
    public void OnClickNextPartMath()
    {
        if (autoNextTrialPartCoroutine != null)
        {
            StopCoroutine(autoNextTrialPartCoroutine);
            autoNextTrialPartCoroutine = null;
        }
        StartNextPartMath();
    }
    /// <summary>
    /// Needs a queued part with a positive id. It tracks the click, sends study_Math only for users
    /// who are VIP but not math VIP, then requests the game list without awaiting it.
    /// </summary>
    private void StartNextPartMath()
    {
        if (nextTrialPartModel.partID > 0)
        {
            SoundManager.instance.OnPlayRoadMap();
            DataManager.Instance.jalnenixMathConfig.isClickPartMath = true;
            UsingFirebaseAnalytic.instance.TrackingOnClickGameMath();
            if (Define.isUserVip() && !Define.isUserVipMath())
            {
                UsingFirebaseAnalytic.instance.SendTrackingEvent("study_Math");
            }

            CallApiListGameMath(nextTrialPartModel).Forget();
        }
    }
    /// <summary>
    /// On success it stores the part id, code and last-part flag in the math config and records
    /// whether the profile already holds a score for the part. It then sets PLAYING and loads the
    /// game scene; UpPointToServer_MATH reads these flags when the part finishes. On failure it
    /// shows the same quitting dialog, under the math panel's parent.
    /// </summary>
    public async UniTaskVoid CallApiListGameMath(TrialPartData partModel, float waitForSecs = 0)
    {
        if (waitForSecs > 0) await UniTask.Delay(System.TimeSpan.FromSeconds(waitForSecs));

        bool done = await APIRequest.instance.DoRequestDataListGame(partModel.partID);
        if (done)
        {
            DataManager.Instance.jalnenixMathConfig.idPartMath = partModel.partID;
            DataManager.Instance.jalnenixMathConfig.partCodeMath = partModel.partCode;
            DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath = partModel.isLastPart;
            DataManager.Instance.jalnenixMathConfig.isPartCurrentCompleteMath = IsMathPartComplete(partModel.partID);
            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;
            LoadGame();
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/unknownError"), LeanLocalization.GetTranslationText("common/close"), "", "",
                PopupManager.DialogType.OkDialog, panelNextPartMath.transform.parent, _dialogAnswer: () =>
                {
                    Application.Quit();
                });
        }
    }
    /// <summary>
    /// True only if the cached profile has an entry for this part under the current level in
    /// levelInfosMath. Any stored value counts, even zero, unlike the positive-score rule in
    /// CheckIsNewPartPointMathFromProfile.
    /// </summary>
    private bool IsMathPartComplete(int idPartMath)
    {
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfosMath != null && APIRequest.instance.profileUser.data.levelInfosMath.Count > 0)
        {
            string levelId = DataManager.Instance.getIdLevel().ToString();
            string partId = idPartMath.ToString();

            if (!APIRequest.instance.profileUser.data.levelInfosMath.ContainsKey(levelId))
            {
                return false;
            }

            return APIRequest.instance.profileUser.data.levelInfosMath[levelId].partPoints.ContainsKey(partId);
        }

        return false;
    }

    /// <summary>
    /// When RemindLessonsForFreeUser allows it and the lesson is L1U01B01, finishing the last part
    /// of the math trial list fires UpdateFlowMathBusiness without awaiting it. Earlier parts do
    /// nothing.
    /// </summary>
    void UpdateFreeUserMathNew()
    {
        if (RemindLessonsForFreeUser.CanUpdateFreeUserMathNew() && "L1U01B01".Equals(DataManager.Instance.jalnenixMathConfig.lessonCodeMath))
        {
            int partid = DataManager.Instance.getIdPart();

            if (partid > 0)
            {
                if (TrialPartsMath.trialPartsMathInfo.Any(x => x.partID == partid))
                {
                    int mathPartCount = TrialPartsMath.trialPartsMathInfo.Count;
                    int indexPart = 0;
                    indexPart = TrialPartsMath.trialPartsMathInfo.FindIndex(a => a.partID == partid);
                    if (indexPart >= 0 && indexPart == mathPartCount - 1)
                    {
                        APIRequest.instance.UpdateFlowMathBusiness().Forget();
                    }
                }
            }
        }
    }
}
