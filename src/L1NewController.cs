/*
 * Shows the parts of one lesson as tappable items on a horizontal scroll view and moves the
 * learner between them. Start requests the user profile, and CallbackApiProfileUser,
 * CallbackListUnitAndLesson and CallbackListPart then run as a chain: each starts the next
 * request, and the last one instantiates one L1New_Part per part, plus an optional report item.
 * UnlockPart then walks the part scores to pick the current part, its guide pointer and the
 * back-warning flag. On return from a game scene, CalculatorPartAndLesson uses the stored part
 * index to open the next part or the report. Most state is shared through DataManager flags and
 * PlayerPrefs keys, so the order of callbacks and delays matters.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class L1NewController : MonoBehaviour
{
    [SerializeField] Transform canvasIntro;
    /// <summary>
    /// Parent of the popups, panels and waiting indicators that this controller creates;
    /// GetCanvasPopup hands it to other code.
    /// </summary>
    [SerializeField] Transform canvasPopup;
    [SerializeField] GameObject panelIntroPrefab;
    /// <summary>
    /// Prefab that ShowNetworkError instantiates on every failed request; its L1New_ThongBaoPopUp
    /// component shows the disconnect message.
    /// </summary>
    [SerializeField] GameObject thongBaoPopUp;
    [SerializeField] GameObject Loadding1;
    /// <summary>
    /// Loadding2 is shown by InitData and stays up until UnlockPart finishes or a failure callback
    /// hides it.
    /// </summary>
    [SerializeField] GameObject Loadding2;
    /// <summary>
    /// Gives the local position of each part item by index and of the report item, and swaps the
    /// background in ShowBG.
    /// </summary>
    [SerializeField] L1New_PanelPartCtrl partPanelCtrl;
    [SerializeField] GameObject l1NewPartPrefab;
    [SerializeField] GameObject l1NewPartReportPrefab;
    /// <summary>
    /// Prefab instantiated as a guide pointer under the child of the current part that UnlockPart
    /// selects.
    /// </summary>
    [SerializeField] GameObject bantayHuongDan;
    /// <summary>
    /// One entry per part, in the order the server returns them, filled only for lesson code
    /// L1U01B01 with mTypeLesson 0. An index into this list is the index that AutoNextPart,
    /// GoToNextPart and CalculatorPartAndLesson use.
    /// </summary>
    public List<L1New_Part> listPart = new List<L1New_Part>();
    public GameObject popupQuyenTruyCapMicro;
    public GameObject popupMuteIOS;
    public MuteSwitchDetector detector;
    public OpenAppSettingController openAppSettingController;
    
    /// <summary>
    /// Part that UnlockPart last chose as next to play; MoveToCurrentUnlockPart scrolls to it and
    /// delayAutonextPart clicks it.
    /// </summary>
    private L1New_Part partCurrentUnlock;
    /// <summary>
    /// Report item placed after the parts; null when mTypeLesson is not 0, and several branches use
    /// that null to skip the report.
    /// </summary>
    private GameObject mPartReport;
    /// <summary>
    /// Holds the panel created in CallbackLessonReport, so a second successful callback does not
    /// add another while this one is alive.
    /// </summary>
    private GameObject mLessonReportPanel;
    /// <summary>
    /// Part icon URLs by part index, read through GetPartImageByIndex.
    /// </summary>
    private List<string> partImagesL1New;

    [SerializeField] Transform partChildList;
    [SerializeField] ScrollRect scrollRectTrialParts;
    /// <summary>
    /// When true, OnClickBackPart shows a warning popup instead of leaving the scene. UnlockPart,
    /// CalculatorPartAndLesson and ChangeValueShowWarningKQHT set it; AutoNextPartReport1 clears
    /// it.
    /// </summary>
    private bool isShowWarrningBack = false;
    [SerializeField] GameObject PanelRateAppPrefab;
    [SerializeField] GameObject PanelLessonReportPrefab;
    [SerializeField] GameObject PanelAddStickerPrefab;
    [SerializeField] private GameObject warrningOnBackL1Popup;
    [SerializeField] GameObject panelSkipPartL1;
    [SerializeField] PointToStarPanel starsPanel;
    [SerializeField] private GameObject btnBack;
    [SerializeField] private GameObject panelLearningNext;
    [SerializeField] GameObject PanelVipAccessFlashSale;
    [SerializeField] GameObject PanelReportISpeak;
    [SerializeField] GameObject PanelReportNew;
    /// <summary>
    /// Static, so a value set before this scene loads survives until ShowIntro clears it through
    /// ResetMTypeNotifyValue after CheckNotifyPanel has read it.
    /// </summary>
    public static string mTypeNotifyReceive;

    /// <summary>
    /// Raised with true once CallbackListPart has created all part items and added them to
    /// listPart.
    /// </summary>
    public event Action<bool> InstantiatePartsDone;

    public static L1NewController instance;

    public int numClickSpeakUser = 0;
    public int numClickSpeakDefault = 0;

    private Coroutine corotineAutoNextPartNonePhone;

    private void Awake()
    {
        // Keeps the first controller as the singleton. Any later one destroys its own GameObject;
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs.
        if (instance == null)
            instance = this;
        else
        {
            Destroy(gameObject);
        }
        // The Win32 calls are made only on Windows players and the Windows editor, where
        // user32.dll exists; they pass show command 3 for the active window.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            ShowWindow(GetActiveWindow(), 3);
    }

    private void OnDestroy()
    {
        // Drops references to scene objects and empties the part list, so nothing outlives the
        // scene through this component.
        mPartReport = null;
        partCurrentUnlock = null;
        mLessonReportPanel = null;
        listPart.Clear();
        listPart = null;
        // Clears the static only when it points at this object, so a destroyed duplicate does not
        // null out the live singleton.
        if (instance == this)
            instance = null;
    }

    void Start()
    {
        InitData();
    }

    void InitData()
    {
        // Everything that builds the part list waits on the profile request started below;
        // CallbackApiProfileUser continues the chain.
        FullScreen.instance.ShowLandScapeLeft(true);
        ShowLoading2(true);
        StartCoroutine(APIRequest.instance.ApiProfileUser(CallbackApiProfileUser));
        Define.SetJalnenixEnglish();
        StartCoroutine(HideBackButton());
        UnlockUnitHocTrongTuan();
        // Load dữ liệu hiển thị cho L1
        if (!DataManager.Instance.jalnenixCategoryConfig.isCheckNewDayOnly)
        {
            // The flag is set before the fetch, so the remote config is requested only while the
            // flag is still false.
            DataManager.Instance.jalnenixCategoryConfig.isCheckNewDayOnly = true;
            DataManager.Instance.GetRemoteConfigJalnenix();
        }

        // Both requests run fire-and-forget; nothing in this controller waits for their results.
        APIRequest.instance.GetLessonOverview().Forget();
        APIRequest.instance.GetConfigSwapPart().Forget();

        VideoCallDownloadCtrl.Instance.Init();

        RemindLessonsForFreeUser.GetConfigFirebase();
    }


    void ShowIntro()
    {
        // The intro panel appears only when the profile has neither updated class or gender nor
        // any data; otherwise the notification popup check runs and the intro stays hidden.
        if (!APIRequest.instance.profileUser.is_updated_class_gender && APIRequest.instance.profileUser.data == null)
        {
            ShowLoading2(false);
            panelIntroPrefab.SetActive(true);
            panelIntroPrefab.transform.SetAsLastSibling();
        }
        else
        {
            CheckNotifyPanel();
            panelIntroPrefab.SetActive(false);
        }
        // Clears the notification type on both branches, so one notification is handled at most
        // once.
        ResetMTypeNotifyValue();
    }

    public Transform GetCanvasPopup()
    {
        return canvasPopup;
    }

    /// <summary>
    /// Runs when the profile request ends. On success it starts the unit, level and sticker-topic
    /// requests in parallel, and only the unit-and-lesson callback goes on to load the parts. On
    /// failure it hides the loader and shows the network popup.
    /// </summary>
    public void CallbackApiProfileUser(bool callback)
    {
        if (callback)
        {
            L1New.SetGoToL1NewStatus();
            // Level id comes from PlayerPrefs, with 24 when the key is absent;
            // CheckStatusNextLesson reads it the same way.
            int idLevel = PlayerPrefs.GetInt("LevelId", 24);
            StartCoroutine(APIRequest.instance.ApiGetListUnitAndLesson(idLevel, CallbackListUnitAndLesson));
            StartCoroutine(APIRequest.instance.ApiGetListLevel(CallbackListLevel));
            // Icon URLs are read here and then used when CallbackListPart builds the part items.
            partImagesL1New = APIRequest.instance.GetPartImagesL1New();
            ShowIntro();
            StartCoroutine(APIRequest.instance.ApiGetStickerTopic(CallbackStickerTopics));
            DataManager.Instance.GetComponent<MHBLDownloadForce>()?.InitData();
        }
        else
        {
            ShowLoading2(false);
            ShowNetworkError();
        }
    }

    void CallbackListLevel(bool callack)
    {
    }

    void CallbackStickerTopics(bool callack)
    {
    }

    /// <summary>
    /// Takes the first lesson of the first unit as the lesson to show, copies its ids and sticker
    /// data into DataManager, and then requests its parts.
    /// </summary>
    public void CallbackListUnitAndLesson(bool callack, int idLevel)
    {
        if (callack)
        {
            Lesson firstLesson = APIRequest.instance.dataUnit?.data[0]?.lessons[0];
            // Runs before the part list exists. The coroutine it may start waits one second before
            // it reads listPart, and if the parts have not arrived by then, it loops over an empty
            // list.
            OpenPartOfLession();
            DataManager.Instance.jalnenixKeyInt.mTypeLesson = firstLesson.type;
            currentLessonId = firstLesson.id;
            DataManager.Instance.jalnenixKeyInt.idLesson = firstLesson.id;//ID lesson mở ra
            DataManager.Instance.jalnenixKeyInt.idLevel = firstLesson.unit.levelId;//ID level có lesson mở
            DataManager.Instance.jalnenixKeyInt.idUnit = firstLesson.unitId;//ID unit có lesson mở
            DataManager.Instance.jalnenixKeyString.urlSticker = firstLesson.sticker.filePath;
            DataManager.Instance.jalnenixKeyInt.idSticker = firstLesson.sticker.id;
            // Per-lesson PlayerPrefs key; for a lesson with id 15 it is KEY_GET_STICKER_LESSION
            // followed by 15. ShowPanelAddSticker writes it and AutoNextPartReport1 reads it.
            DataManager.Instance.jalnenixKeyString.keyGetSticker = DataInfo.KEY_GET_STICKER_LESSION + currentLessonId;
            StartCoroutine(APIRequest.instance.ApiGetListPart(currentLessonId, CallbackListPart));
            VideoCallDownloadCtrl.Instance.TriggerPreDownloadDataL1New();
        }
        else
        {
            ShowLoading2(false);
            ShowNetworkError();
        }
    }
    
    public void CallbackListPart(bool callack)
    {
        if (callack)
        {
            DataManager.Instance.jalnenixKeyString.lesson_Code = APIRequest.instance.dataPart?.info?.lessonCode;

            // Cleared before the rebuild, so a repeated callback does not leave duplicate entries
            // in listPart.
            listPart.Clear();
            // Only this lesson code builds part items. Any other code leaves listPart empty and
            // only refreshes the star panel.
            if (DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
            {
                DataManager.Instance.jalnenixConfigL1.isL1 = true;
                if (APIRequest.instance.dataPart.parts != null)
                {
                    // Starts prefetching game data for the first part in the background while the
                    // items are built.
                    GetGameByFirstPart().Forget();
                    // The report item and the part items are both created only when mTypeLesson is
                    // 0, so other lesson types get an empty list.
                    if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0)
                    {
                        mPartReport = Instantiate(l1NewPartReportPrefab, partChildList);
                        mPartReport.transform.localPosition = partPanelCtrl.GetReportPosition();
                        // When the report was requested first, its click handler runs at once
                        // instead of waiting for the parts.
                        if (DataManager.Instance.jalnenixKeyBool.isClickReportFirst)
                        {
                            mPartReport.GetComponent<L1New_PartReport>().OnclickPartReport();
                        }
                    }
                    else
                    {
                        mPartReport = null;
                    }
                    for (int i = 0; i < APIRequest.instance.dataPart.parts.Count; i++)
                    {
                        if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0)
                        {
                            int index = i;
                            GameObject cloneNew = Instantiate(l1NewPartPrefab, partChildList);
                            cloneNew.transform.localPosition = partPanelCtrl.GetPositionByIndex(index);
                            var partObj = cloneNew.GetComponent<L1New_Part>();
                            partObj.InitData(APIRequest.instance.dataPart.parts[index]);
                            // Icon loads are staggered by index through DelayShowIcon, 0.15
                            // seconds per part.
                            ShowPartIcon(index, GetPartImageByIndex(index), partObj.imgPart.gameObject);
                            listPart.Add(partObj);

                            if (index == 0)
                            {
                                // Marks that a new part can be started; UnlockPart later sets this
                                // flag again from the scores.
                                DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;
                            }
                        }
                    }

                    if(InstantiatePartsDone != null)
                    {
                        InstantiatePartsDone(true);
                    }

                    // Resets the scroll to the left end before UnlockPart may scroll to the
                    // current part.
                    scrollRectTrialParts.horizontalNormalizedPosition = 0;
                    // UnlockPart waits 0.2 seconds, which gives the new items a frame to run their
                    // InitData before their scores are read.
                    StartCoroutine(UnlockPart());
                }
            }
            
            ShowStarPanel();
        }
        else
        {
            ShowLoading2(false);
            ShowNetworkError();
        }
    }

    /// <summary>
    /// Prefetches game data for the first part only when its code is L1U01B01P01, the profile shows
    /// no points for it, its resources are not done, and no mapper exists for it yet.
    /// </summary>
    private async UniTaskVoid GetGameByFirstPart()
    {
        if (APIRequest.instance.dataPart.parts == null || APIRequest.instance.dataPart.parts.Count <= 0)
        {
            return;
        }
        var firstPart = APIRequest.instance.dataPart.parts[0];
        if ("L1U01B01P01".Equals(firstPart.partCode) && CheckIsNewPartPointFromProfile(firstPart.id))
        {
            var identity = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == firstPart.id);
            if (identity != null && !identity.statusDoneResources && !DataGameMapper.IsInstanceExists(firstPart.id))
            {
                // Requests the part detail twice: once with 1 as the second argument and, 500 ms
                // later, with the user's gender. Each success starts its own background
                // DataGameMapper, marked with 1 and 0 in the fourth argument.
                bool successL1 = await APIRequest.instance.GetPartDetail(firstPart.id, 1);
                if (successL1)
                {
                    DataGameMapper dataGameMapperL1 = new DataGameMapper();
                    dataGameMapperL1.AddInstance(dataGameMapperL1);
                    UniTaskVoid taskL1 = dataGameMapperL1.StartNewDataOnBackground(firstPart.id, false, true, 1, APIRequest.instance.GetCurrentFlow(), "L1U01B01P01");
                    taskL1.Forget();
                }
                await UniTask.Delay(500);
                bool success = await APIRequest.instance.GetPartDetail(firstPart.id, APIRequest.instance.GetGender());
                if (success)
                {
                    DataGameMapper dataGameMapper = new DataGameMapper();
                    dataGameMapper.AddInstance(dataGameMapper);
                    UniTaskVoid task = dataGameMapper.StartNewDataOnBackground(firstPart.id, false, true, 0, APIRequest.instance.GetCurrentFlow(), "L1U01B01P01");
                    task.Forget();
                }

            }
        }

    }

    public void ShowStarPanel()
    {
        starsPanel.InitPanel();
    }

    /// <summary>
    /// Returns the icon URL for a part index, or an empty string when the list is missing, empty or
    /// too short. For example, with 3 URLs, index 5 gives "".
    /// </summary>
    private string GetPartImageByIndex(int indexPart)
    {
        if (partImagesL1New != null && partImagesL1New.Count > 0 && indexPart >= 0 && indexPart < partImagesL1New.Count)
        {
            return partImagesL1New[indexPart];
        }
        return "";
    }

    /// <summary>
    /// Looks up the part's points under the current level id in the profile, with -1 when any step
    /// is missing. Any value of 0 or below counts as new: points 0 or a missing entry give true,
    /// and points 7.5 give false.
    /// </summary>
    bool CheckIsNewPartPointFromProfile(int partId)
    {
        float partPoints = -1;
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos != null && APIRequest.instance.profileUser.data.levelInfos.Count > 0)
        {
            string key = DataManager.Instance.getIdLevel().ToString();
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(key))
            {
                if (APIRequest.instance.profileUser.data.levelInfos[key].partPoints.ContainsKey(partId.ToString()))
                {
                    partPoints = APIRequest.instance.profileUser.data.levelInfos[key].partPoints[partId.ToString()];
                }
            }

        }
        if (partPoints > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks the parts in order, keeping a running total of scores. Each scored part that is not
    /// the last makes the next part current; when the next part has no score, that part gets the
    /// guide pointer and the scroll view moves to it. If the last part is scored, the report gets
    /// the average over all parts.
    /// </summary>
    public IEnumerator UnlockPart()
    {
        yield return new WaitForSeconds(0.2f);
        float partScore = 0;
        bool isContinueCheckPartScore2 = false;
        for (int i = 0; i < listPart.Count; i++)
        {
            
            // Example: scores 80, 0 and 0. At i=0 the total is 80 and part 1 becomes current with
            // the pointer. At i=1 the first unscored part is unlocked and starts pulsing. At i=2
            // the part is unscored but already past the first, so it stays as it is.
            if (listPart[i].scorePart > 0)
            {
                partScore += listPart[i].scorePart;
                if (i < listPart.Count - 1)
                {
                    DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;
                    // The back warning applies only on level 24, before CompleteUnitTrial is set,
                    // while the following part is still unscored. It is rewritten on each pass, so
                    // the last pair checked decides its final value.
                    if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0 && listPart[i + 1].scorePart == 0 && DataManager.Instance.getIdLevel() == 24)
                    {
                        isShowWarrningBack = true;
                    }
                    else
                    {
                        isShowWarrningBack = false;
                    }
                    partCurrentUnlock = listPart[i + 1];
                    if (partCurrentUnlock.scorePart == 0)
                    {
                        GameObject guidPointerInstance = Instantiate(bantayHuongDan, partCurrentUnlock.transform.GetChild(0));
                        // The pointer is placed in world space 3 units right and 1.75 units below
                        // the part.
                        guidPointerInstance.transform.position = new Vector3(partCurrentUnlock.transform.position.x + 3, partCurrentUnlock.transform.position.y - 1.75f, 0);
                        partCurrentUnlock.CheckShowGuidingObject();
                        partCurrentUnlock.banTayHuongDan = guidPointerInstance;
                        MoveToCurrentUnlockPart();
                    }
                }
                else
                {
                    DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = false;
                    if (mPartReport != null)
                    {
                        // Unscored parts add 0, so the total divided by the count is the mean over
                        // all parts; for scores 80, 90 and 70 the report receives 240 / 3 = 80.
                        UnlockPartReport(partScore / listPart.Count);
                    }
                }
            }
            else
            {
                // Only the first unscored part in the list is unlocked and given the endless 1.02
                // scale pulse; later unscored parts stay as they are.
                if (!isContinueCheckPartScore2)
                {
                    listPart[i].UnlockNormal();
                    listPart[i].transform.GetChild(0).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                    isContinueCheckPartScore2 = true;
                }
                if (i < listPart.Count - 1)
                {
                    if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0 && listPart[i + 1].scorePart == 0 && DataManager.Instance.getIdLevel() == 24)
                    {
                        isShowWarrningBack = true;
                    }
                    else
                    {
                        isShowWarrningBack = false;
                    }
                }
            }
            // When nothing is scored yet, part 0 becomes current and gets the guide pointer.
            if (i == 0 && listPart[i].scorePart == 0)
            {
                partCurrentUnlock = listPart[i];
                if (partCurrentUnlock.scorePart == 0)
                {
                    GameObject guidPointerInstance = Instantiate(bantayHuongDan, partCurrentUnlock.transform.GetChild(0));
                    guidPointerInstance.transform.position = new Vector3(partCurrentUnlock.transform.position.x + 3, partCurrentUnlock.transform.position.y - 1.75f, 0);
                    partCurrentUnlock.CheckShowGuidingObject();
                    partCurrentUnlock.banTayHuongDan = guidPointerInstance;
                    MoveToCurrentUnlockPart();
                }
            }
        }
        ShowLoading2(false);
    }

    /// <summary>
    /// Waits five seconds and then clicks the current part; this needs partCurrentUnlock to have
    /// been set by UnlockPart.
    /// </summary>
    System.Collections.IEnumerator delayAutonextPart()
    {
        yield return new WaitForSeconds(5);
        partCurrentUnlock.OnclickPart();
    }

    /// <summary>
    /// Scrolls the content so the part's anchored x lands at the content origin; a part at x 1200
    /// moves the content to -1200 over 0.2 seconds. The sibling index only gates the move; the
    /// target comes from the anchored position.
    /// </summary>
    void MoveToCurrentUnlockPart()
    {
        if (partCurrentUnlock)
        {
            RectTransform contentRect = scrollRectTrialParts.content.GetComponent<RectTransform>();
            int index = Mathf.Clamp(partCurrentUnlock.transform.GetSiblingIndex(), 0, partChildList.childCount - 1);
            if (index >= 0)
            {
                float target = -partCurrentUnlock.GetComponent<RectTransform>().anchoredPosition.x;
                contentRect.DOAnchorPosX(target, 0.2f, false);
            }
        }
    }

    /// <summary>
    /// Passes the score to the report item; this needs mPartReport to be non-null.
    /// </summary>
    void UnlockPartReport(float score)
    {
        GameObject cloneNew = mPartReport;
        L1New_PartReport partReport = cloneNew.GetComponent<L1New_PartReport>();
        partReport.SetPointToUnlockReport(score);
    }

    /// <summary>
    /// Calls back with the request result on success and on failure alike.
    /// </summary>
    public async UniTaskVoid CallApiListGame(int idPart, Action<bool> callback)
    {
        bool success = await APIRequest.instance.DoRequestDataListGame(idPart);
        callback(success);
    }

    /// <summary>
    /// A successful request with no game list is treated like a failure: both loaders are hidden
    /// and the network popup is shown.
    /// </summary>
    public void CallbackListGame(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataListGame.games != null)
            {
                LoadGame();
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
            }
            else
            {
                ShowLoading2(false);
                ShowLoading1(false);
                ShowNetworkError();
            }

        }
        else
        {
            ShowLoading2(false);
            ShowLoading1(false);
            ShowNetworkError();
        }
    }
    void LoadGame()
    {
        Define.loadScene(Define.SCENE_L1_GAME);
    }

    public void ChangeValueShowWarningKQHT(bool inputVal)
    {
        isShowWarrningBack = inputVal;
    }

    public void AutoNextPart(int index)
    {
        StartCoroutine(AutoNextPart1(index));
    }

    /// <summary>
    /// Expects 0 ≤ index &lt; listPart.Count. Every part button is disabled for about 2.5 seconds
    /// so taps cannot interfere with the automatic move.
    /// </summary>
    IEnumerator AutoNextPart1(int index)
    {
        for (int i = 0; i < listPart.Count; i++)
        {
            listPart[i].btnPart.enabled = false;
        }
        if (index >= 1)
        {
            // Stops the scale pulse that UnlockPart started on the previous part's first child.
            DOTween.Kill(listPart[index - 1].transform.GetChild(0));
        }
        yield return new WaitForSeconds(0.5f);
        // isPartFinal tells later code that the part being opened is the last one.
        DataManager.Instance.jalnenixKeyBool.isPartFinal = index == listPart.Count - 1 ? true : false;
        listPart[index].UnlockNormal();
        // Both click flags are cleared here, so any click during the two-second wait sets them
        // again and cancels the automatic open below.
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        yield return new WaitForSeconds(2);
        // The part opens and the click is logged only if the user has not gone back, has not
        // opened the report, and isStartPartNew is set.
        if (!DataManager.Instance.jalnenixKeyBool.isBackPart && !DataManager.Instance.jalnenixKeyBool.isClickPartReport && DataManager.Instance.jalnenixKeyBool.isStartPartNew)
        {
            L1NewCheckClickPart(listPart[index].idPart.ToString());
            listPart[index].AutoNextPart();
        }
        for (int i = 0; i < listPart.Count; i++)
        {
            listPart[i].btnPart.enabled = true;
        }
    }

    /// <summary>
    /// Same rule as AutoNextPart1, but it opens the part at once, without the delays, the button
    /// lock or the logging.
    /// </summary>
    public void GoToNextPart(int index)
    {
        DataManager.Instance.jalnenixKeyBool.isPartFinal = index == listPart.Count - 1 ? true : false;
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        if (!DataManager.Instance.jalnenixKeyBool.isBackPart && !DataManager.Instance.jalnenixKeyBool.isClickPartReport && DataManager.Instance.jalnenixKeyBool.isStartPartNew)
        {
            listPart[index].AutoNextPart();
        }
    }
    public void ShowSkipL1Panel()
    {
        bool isSkipPart = false;
        L1New_SkipPartPopup L1_panelSkipOutside = Instantiate(panelSkipPartL1, canvasPopup).GetComponent<L1New_SkipPartPopup>();
        L1_panelSkipOutside.isSkip = isSkipPart;
    }

    /// <summary>
    /// Opens the first part in list order whose score is 0. It logs the open as a part click when
    /// called from the intro and as an unlock-popup click otherwise. It does nothing when every
    /// part is scored or the list is empty.
    /// </summary>
    public void CheckL1Status(bool isFromIntro = false)
    {
        //AutoClick to partNotComplete
        var partNotComplete = listPart.FirstOrDefault(x => x.scorePart == 0);
        if (partNotComplete != null)
        {
            if (isFromIntro == true)
            {
                L1NewCheckClickPart(partNotComplete.idPart.ToString());
            }
            else
            {
                L1NewCheckClickUnlockPartPopup(partNotComplete.idPart.ToString());
            }
            partNotComplete.OnClickFromPopup();
        }
    }

    public void OnClickBackPart()
    {
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        L1NewCheckClickBackPart();
        // With the warning flag set, isBackPart is set and, for lesson L1U01B01 only, the warning
        // popup appears; the scene stays loaded.
        if (isShowWarrningBack)
        {
            DataManager.Instance.jalnenixKeyBool.isBackPart = true;
            if(DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
            Instantiate(warrningOnBackL1Popup, canvasPopup);
        }
        else
        {
            WaitingCycle.WaitingForResponse(canvasPopup);
            AddInfoL1ObjectUpPoint();
            // At 0.5 seconds the part data is reset and the spinner hidden, and at 0.8 seconds the
            // home data is reset and the home scene loads. The later delay keeps the reset ahead
            // of the scene load.
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance.jalnenixKeyBool.isBackPart = true;
                SoundManager.instance.StopfxSource();
                DataManager.Instance.ResetDataPart();
                WaitingCycle.HideCycle();                
            }, 0.5f);
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance.ResetShowPopup();
                DataManager.Instance.ResetDataHome();
                // Tutorial is set to 2 only when the key is absent, so an existing value is kept.
                if (!PlayerPrefs.HasKey("Tutorial")) { PlayerPrefs.SetInt("Tutorial", 2); }
                Define.loadScene(Define.SCENE_HOME);
            }, 0.8f);
        }
    }

    /// <summary>
    /// Always marks the return from this screen. The level, unit, lesson, sticker and positive part
    /// ids are recorded only when the L1 lessons are not all completed and parts exist.
    /// </summary>
    public void AddInfoL1ObjectUpPoint()
    {
        RemindLessonsForFreeUser.SetBackFromL1NewValue(true);
        bool isCheckPart = APIRequest.instance.HaveNotCompletedAllL1LessonYet();
        if (isCheckPart && listPart != null && listPart.Count > 0)
        {
            int idLevel = DataManager.Instance.jalnenixKeyInt.idLevel;
            int idUnit = DataManager.Instance.jalnenixKeyInt.idUnit;
            int idLesson = DataManager.Instance.jalnenixKeyInt.idLesson;
            int idSticker = DataManager.Instance.jalnenixKeyInt.idSticker;

            var partIds = new List<int>();
            partIds = listPart.Where(a => a.idPart > 0).Select(x => x.idPart).ToList();
            RemindLessonsForFreeUser.AddInfomationL1ObjectUpPoint(idLevel, idUnit, idLesson, partIds, idSticker);
        }
    }

    public void OnClickLessonReport()
    {
        string _idLesson = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        StartCoroutine(APIRequest.instance.ApiLessonReport(_idLesson, CallbackLessonReport));
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }
    private void CallbackLessonReport(bool callback)
    {
        if (callback)
        {
            //Check destroy exits lessonPanel
            if (!GameObject.FindGameObjectWithTag("LessonReport") && !mLessonReportPanel)
            {
                mLessonReportPanel = Instantiate(PanelLessonReportPrefab, canvasPopup);
            }
        }
        else
        {
            ShowLoading2(false);
            ShowNetworkError();
        }
    }

    public void CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL _channel)
    {
        GameObject newPopup = Instantiate(PanelVipAccessFlashSale, canvasPopup);
        newPopup.GetComponent<FlashSaleVipAccess>().InitData(_channel);
    }
    public void CheckShowPanelReportISpeak()
    {
        Instantiate(PanelReportISpeak, canvasPopup);
    }
    public void CheckShowPanelReportNew()
    {
        Instantiate(PanelReportNew, canvasPopup);
    }
    /// <summary>
    /// Clears the report flags and the chosen part id. When an unlock is pending, it shows the
    /// rating popup at most once (ShowPanelRate goes from 0 to 1) for L1 with rating enabled, and
    /// the sticker panel otherwise. With no unlock pending, it resumes the music and removes the
    /// report panel.
    /// </summary>
    public void OnClickBackLessonReport()
    {
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = false;
        DataManager.Instance.jalnenixKeyInt.idPart = 0;
        if (DataManager.Instance.jalnenixKeyBool.isShowUnlockPart)
        {
            if (DataManager.Instance.jalnenixConfigL1.isL1 && PlayerPrefs.GetInt("ShowPanelRate", 0) == 0 && DataManager.Instance.jalnenixKeyBool.isShowRatingApp)
            {
                Instantiate(PanelRateAppPrefab, canvasPopup);
                PlayerPrefs.SetInt("ShowPanelRate", 1);
            }
            else
            {
                ShowPanelAddSticker();
            }
        }
        else
        {
            SoundManager.instance.PauseIsPlayMusicBackGround(false);
            DestroyLessonReportPanel();
        }
    }

    /// <summary>
    /// Marking the lesson's sticker key YES makes AutoNextPartReport1 set isShowUnlockPart to false
    /// on later runs for this lesson.
    /// </summary>
    public void ShowPanelAddSticker()
    {
        DestroyLessonReportPanel();
        Instantiate(PanelAddStickerPrefab, canvasPopup);
        PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyGetSticker, DataInfo.YES);
    }

    public void AutoNextPartReport(float score)
    {
        StartCoroutine(AutoNextPartReport1(score));
    }
    IEnumerator AutoNextPartReport1(float score)
    {
        // Cleared first, so a back press during this sequence leaves the scene without the
        // warning.
        isShowWarrningBack = false;
        yield return new WaitForSeconds(0.5f);
        UnlockPartReport(score);
        // No unlock is shown once the level is complete; otherwise the unlock shows only while the
        // sticker key still reads NO.
        if (DataManager.Instance.jalnenixKeyBool.isLevelComplete)
        {
            DataManager.Instance.jalnenixKeyBool.isShowUnlockPart = false;
        }
        else
        {
            string keyCheck = PlayerPrefs.GetString(DataManager.Instance.jalnenixKeyString.keyGetSticker, DataInfo.NO);
            DataManager.Instance.jalnenixKeyBool.isShowUnlockPart = keyCheck.Equals(DataInfo.NO);
        }
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        // Pulses the report item's second child to draw attention while the next check waits.
        mPartReport.transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.5f);
        // Opens the report automatically only if no part or report click happened in the last 0.5
        // seconds; both flags were cleared just above.
        if (!DataManager.Instance.jalnenixKeyBool.isClickPartReport && !DataManager.Instance.jalnenixKeyBool.isClickPart && mPartReport != null)
        {
            mPartReport.GetComponent<L1New_PartReport>().OnclickPartReport();
        }

    }

    public void DestroyLessonReportPanel()
    {
        // Finds only active objects with the tag, and destroys every one it finds.
        GameObject[] cloneLessonReport = GameObject.FindGameObjectsWithTag("LessonReport");
        if (cloneLessonReport != null && cloneLessonReport.Count() > 0)
        {
            foreach (var item in cloneLessonReport)
            {
                Destroy(item);
            }
        }
    }
    public void ShowNetworkError()
    {
        var cloneNew = Instantiate(thongBaoPopUp, canvasPopup);
        cloneNew.GetComponent<L1New_ThongBaoPopUp>().ShowPopupDisconnectNetwork();
    }
    public void ShowLoading1(bool isShow)
    {
        Loadding1.SetActive(isShow);
    }

    void ShowLoading2(bool isShow = false)
    {
        Loadding2.SetActive(isShow);
    }

    /// <summary>
    /// An idPart of 0 means no part was chosen, so nothing happens. Otherwise the delayed check
    /// runs only on return from a game scene or when the report was requested first.
    /// </summary>
    void OpenPartOfLession()
    {
        if (DataManager.Instance.jalnenixKeyInt.idPart == 0)
        {
            return;
        }

        if (DataManager.Instance.jalnenixKeyBool.isFromSceneGame || DataManager.Instance.jalnenixKeyBool.isClickReportFirst)
        {
            StartCoroutine(DelayOpenPartOfLession());
        }
    }

    IEnumerator DelayOpenPartOfLession()
    {
        FlashSale.AddLoadHomeFlashSale(-1);
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull = true;
        // Clearing isFromSceneGame makes this run once per return; the one-second wait gives
        // CallbackListPart time to fill listPart.
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;
        yield return new WaitForSeconds(1f);
        CalculatorPartAndLesson();
    }

    /// <summary>
    /// Finds the part at the stored indexPart and, if it is scored, decides what comes next.
    /// scorePart is a running sum, so at the last index it is the total over all parts.
    /// </summary>
    void CalculatorPartAndLesson()
    {
        float scorePart = 0;
        for (int i = 0; i < listPart.Count; i++)
        {
            scorePart += listPart[i].scorePart;
            if (listPart[i].scorePart > 0 && DataManager.Instance.jalnenixKeyInt.indexPart == i)
            {
                if (i == listPart.Count - 1)
                {
                    // For the last part, the lesson average is stored under the lesson code, added
                    // on first sight and overwritten after that; scores 60, 80 and 100 store 80.
                    string currPartCode = APIRequest.instance.dataPart.info.lessonCode;
                    float currPartScore = scorePart / listPart.Count;
                    if (!DataManager.Instance.jalnenixDictionary.dicTotalLesson.ContainsKey(currPartCode))
                    {
                        DataManager.Instance.jalnenixDictionary.dicTotalLesson.Add(currPartCode, currPartScore);
                    }
                    else
                    {
                        DataManager.Instance.jalnenixDictionary.dicTotalLesson[currPartCode] = currPartScore;
                    }
                    if (APIRequest.instance.IsVIPUser())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                    else
                    {
                        if (DataManager.Instance.jalnenixKeyBool.isStartPartNew)
                        {
                            // The per-level counter moves only after the trial unit is complete or
                            // off level 24. With IndexPartMax30 at 2 on level 30 it becomes 3, and
                            // today's date is stored next to it.
                            if ((PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1 || DataManager.Instance.getIdLevel() != 24))
                            {
                                string keyPartMax = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
                                int indexPartMax = PlayerPrefs.GetInt(keyPartMax, 0);
                                indexPartMax++;
                                PlayerPrefs.SetInt(keyPartMax, indexPartMax);
                                DateTime currentDate = DateTime.Now.Date;
                                PlayerPrefs.SetString("TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString(), currentDate.ToString());
                            }
                        }
                        // Non-VIP users go through CheckStatusNextLesson, which may turn on the
                        // parent gate for the next lesson.
                        DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
                        CheckStatusNextLesson();
                    }
                    DOTween.Kill(listPart[i].transform.GetChild(0));
                    string isCheck = PlayerPrefs.GetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.NO);
                    if (mPartReport != null)
                    {
                        if (isCheck.Equals(DataInfo.NO))
                        {
                            PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.YES);
                        }
                        // With a report item, the report is marked as shown and opened with the
                        // average; without one, lesson type 2 stays on this screen and other types
                        // go through OnClickBackLessonReport.
                        AutoNextPartReport(scorePart / listPart.Count);
                    }
                    else
                    {
                        DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = false;
                        if (DataManager.Instance.jalnenixKeyInt.mTypeLesson != 2)
                        {
                            OnClickBackLessonReport();
                        }
                    }
                }
                else
                {

                    if (APIRequest.instance.IsVIPUser())
                    {
                        // if next part locked
                        if (!(listPart[i + 1].scorePart > 0))
                        {
                            AutoNextPart(i + 1);
                        }
                        else
                        {
                            StartCoroutine(UnlockPart());
                        }

                    }
                    else
                    {
                        if (DataManager.Instance.jalnenixKeyBool.isStartPartNew)
                        {
                            if ((PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1 || DataManager.Instance.getIdLevel() != 24))
                            {
                                string keyPartMax = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
                                int indexPartMax = PlayerPrefs.GetInt(keyPartMax, 0);
                                indexPartMax++;
                                PlayerPrefs.SetInt(keyPartMax, indexPartMax);
                                DateTime currentDate = DateTime.Now.Date;
                                PlayerPrefs.SetString("TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString(), currentDate.ToString());
                            }
                        }
                        if (!(listPart[i + 1].scorePart > 0))
                        {
                            AutoNextPart(i + 1);
                        }
                        else
                        {
                            DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = false;
                            StartCoroutine(UnlockPart());
                        }
                    }
                    // i is never negative here, so this sets the back warning exactly while
                    // CompleteUnitTrial is still 0.
                    if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0)
                    {
                        isShowWarrningBack = true;
                    }
                    else
                    {
                        isShowWarrningBack = false;
                    }
                }
            }
        }

        // With a CTA report click on L1, the report opens with the average over all parts.
        if (DataManager.Instance.jalnenixConfigL1.isL1 && DataManager.Instance.jalnenixKeyBool.isClickCTAReport)
        {
            AutoNextPartReport(scorePart / listPart.Count);
        }
    }

    /// <summary>
    /// Works on the per-level TimeStartUnlock and TimeEndUnlock strings. When both are set, their
    /// day span is stored under TongSoNgayUnLock, and everything is reset when the span is 5 or
    /// more, negative, or a stored Monday has arrived. When either string is missing, the span key
    /// gets 100.
    /// </summary>
    public void UnlockUnitHocTrongTuan()
    {
        string TimeEnd = "TimeEndUnlock" + DataManager.Instance.getIdLevel().ToString();
        string TimeStart = "TimeStartUnlock" + DataManager.Instance.getIdLevel().ToString();
        if (PlayerPrefs.GetString(TimeEnd, "") != "" && PlayerPrefs.GetString(TimeStart) != "")
        {
            DateTime timeStart = Convert.ToDateTime(PlayerPrefs.GetString(TimeStart));
            TimeSpan cha = Convert.ToDateTime(PlayerPrefs.GetString(TimeEnd)) - timeStart;
            int tongsongay = cha.Days;
            string TongSoNgayUnLock = "TongSoNgayUnLock" + DataManager.Instance.getIdLevel().ToString();
            PlayerPrefs.SetInt(TongSoNgayUnLock, tongsongay);
            int SoNgayGapThuHai = -1;

            DateTime dateCurrent = DateTime.Now.Date;
            if (PlayerPrefs.GetString("Monday") != "")
            {
                DateTime dateMonday = Convert.ToDateTime(PlayerPrefs.GetString("Monday"));
                SoNgayGapThuHai = (dateCurrent - dateMonday).Days;
            }
            // SoNgayGapThuHai stays -1 without a stored Monday and becomes 0 or more once today
            // reaches it, so the reset fires from that Monday on.
            if (tongsongay >= 5 || tongsongay < 0 || SoNgayGapThuHai >= 0)
            {
                PlayerPrefs.SetString(TimeEnd, "");
                PlayerPrefs.SetString(TimeStart, "");
                PlayerPrefs.SetInt(TongSoNgayUnLock, 100);
                PlayerPrefs.SetString("Monday", "");
                PlayerPrefs.DeleteKey(DataInfo.SHOW_CATEGORY_NEXT_LESSON);
            }
            else
            if (PlayerPrefs.GetString("Monday", "") == "")
            {
                // Days to the next Monday: (1 - dayOfWeek + 7) % 7. Wednesday (3) gives 5, and on
                // a Monday the 7 picks the following week's Monday rather than today.
                int currentDay = 7;
                if ((int)DateTime.Today.DayOfWeek != (int)DayOfWeek.Monday)
                {
                    currentDay = ((-(int)DateTime.Today.DayOfWeek) + 1 + 7) % 7;
                }
                DateTime day = DateTime.Today.AddDays(currentDay);
                // Stored with DateTime.ToString and read back by Convert.ToDateTime, both using
                // the current culture.
                PlayerPrefs.SetString("Monday", day.ToString());
            }
        }
        else
        {
            string TongSoNgayUnLock = "TongSoNgayUnLock" + DataManager.Instance.getIdLevel().ToString();
            PlayerPrefs.SetInt(TongSoNgayUnLock, 100);
        }
    }

    /// <summary>
    /// The spinner appears only when the flag is true, but the sticker scene loads after 0.5
    /// seconds either way.
    /// </summary>
    public void OnClickButtonSticker(bool isClickButtonSticker)
    {
        if (isClickButtonSticker)
        {
            WaitingCycle.WaitingForResponse(canvasPopup);
        }
        DataManager.Instance.jalnenixKeyBool.isClickButtonSticker = isClickButtonSticker;
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_STICKER);
        }, 0.5f);

    }

    public void LoadImage(string urlImg, GameObject pItemNotify)
    {
        // Maps the image to a cache path under persistentDataPath. For a full https URL, the query
        // and the LocalPathUtils.domain prefix are removed; for example, domain + "/img/a.png?v=2"
        // caches at persistentDataPath + "/img/a.png". A relative path caches as given and
        // downloads from domain + path.
        string path = Application.persistentDataPath + urlImg;
        if (urlImg.Contains("https://"))
        {
            try
            {
                string[] toCheck = urlImg.Split('?');
                if (toCheck.Length > 0)
                {
                    string oldString = LocalPathUtils.domain;
                    string newString = toCheck[0];
                    newString = newString.Replace(oldString, "");
                    path = Application.persistentDataPath + newString;
                }
            }
            catch (Exception)
            {

            }
        }
        else
        {
            urlImg = LocalPathUtils.domain + urlImg;
        }
        // A cached file is decoded from disk. Texture2D.LoadImage resizes the 2x2 texture to the
        // image, and the sprite uses a centered pivot at 1 pixel per unit.
        if (File.Exists(path))
        {
            if (pItemNotify != null)
            {
                var bytes = File.ReadAllBytes(path);
                Texture2D textureNew = new Texture2D(2, 2);
                textureNew.LoadImage(bytes);
                Sprite sprite = Sprite.Create(textureNew, new Rect(0.0f, 0.0f, textureNew.width, textureNew.height), Vector2.one / 2, 1.0f);
                pItemNotify.GetComponent<Image>().sprite = sprite;
            }
        }
        else
        {
            DownloadImage(urlImg, path, pItemNotify);
        }
    }
    void DownloadImage(string url, string pathToSaveImage, GameObject pItemNotify)
    {
        WWW www = new WWW(url);
        StartCoroutine(_downloadImage(www, pathToSaveImage, pItemNotify));
    }

    /// <summary>
    /// The Image is disabled once the download finishes; on an error it stays disabled. On success
    /// the bytes are cached and shown as a sprite.
    /// </summary>
    IEnumerator _downloadImage(WWW www, string savePath, GameObject pItemNotify)
    {
        yield return www;
        if (pItemNotify != null)
        {
            pItemNotify.GetComponent<Image>().enabled = false;
        }
        if (String.IsNullOrEmpty(www.error))
        {
            SaveImage(savePath, www.bytes);
            if (pItemNotify != null)
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(www.bytes);
                Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.one / 2, 1.0f);
                pItemNotify.GetComponent<Image>().sprite = sprite;
                pItemNotify.GetComponent<Image>().enabled = true;
            }
        }
    }
    /// <summary>
    /// Creates the folder when needed; a failed write is caught and ignored, so the image is simply
    /// not cached.
    /// </summary>
    void SaveImage(string path, byte[] imageBytes)
    {
        //Create Directory if it does not exist
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }
        try
        {
            File.WriteAllBytes(path, imageBytes);
        }
        catch (Exception)
        {
        }
    }

    public void ShowPartIcon(int index, string _url, GameObject pPart)
    {
        StartCoroutine(DelayShowIcon(index, _url, pPart));
    }

    /// <summary>
    /// Staggers icon loads by index: index 4 waits 0.6 seconds.
    /// </summary>
    IEnumerator DelayShowIcon(int index, string _url, GameObject pPart)
    {
        yield return new WaitForSeconds(0.15f * index);
        Define.LoadImage(_url, pPart);
    }

    /// <summary>
    /// Yields once and then stops all audio. Index 0 resets the channel to NONE. After 0.5 seconds
    /// it goes to the MHBLJalnenixPro scene when that is on, to FlashSale.MoveMHBL (after another
    /// 0.5 seconds) during a flash sale, and to MHBLClass.MoveMHBL otherwise.
    /// </summary>
    public IEnumerator delayOnClickInfoParent(int indexShowChild)
    {
        yield return new WaitForSeconds(0f);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        SoundManager.instance.StopMusic();
        SoundManager.instance.StopfxSource();
        // setting state mhbl channel
        WaitingCycle.WaitingForResponse(canvasPopup);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = indexShowChild;


        if (indexShowChild == 0)
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }
        TaskUtil.Delay(this, () =>
        {
            if (ZalleBex.MHBLJalnenixPro.isON())
            {
                Define.loadScene(Define.SCENE_MHBL_JALNENIX_PRO);
            }
            else if (FlashSale.isFlashSale())
            {
                DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.L1_NEW;
                WaitingCycle.WaitingForResponse(canvasPopup);
                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);
            }
            else
            {
                MHBLClass.MoveMHBL();
            }
        }, 0.5f);
    }

    /// <summary>
    /// Win32 imports, called only from the Windows branch in Awake.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    public void ShowBG()
    {
        partPanelCtrl.ChangeBGByGender();
    }

    /// <summary>
    /// True only when parts exist and none has a score of 0; a null or empty list gives false.
    /// </summary>
    public bool AllPartCompleted()
    {
        if(listPart != null && listPart.Count > 0)
        {
            if (listPart.Any(y => y.scorePart == 0))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// A lesson counts as complete when its id, as a string, is in lessonFinished for that level in
    /// the profile.
    /// </summary>
    private bool IsLessonComplete(int lessonId, int levelId)
    {
        if(APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null)
        {
            var levelInfo = APIRequest.instance.profileUser.data.levelInfos;
            string keyLevel = levelId.ToString();
            if (levelInfo.ContainsKey(keyLevel) && levelInfo[keyLevel].lessonFinished.Count > 0 && levelInfo[keyLevel].lessonFinished.Contains(lessonId.ToString()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides the back button for the first four seconds after InitData.
    /// </summary>
    IEnumerator HideBackButton()
    {
        btnBack.SetActive(false);
        yield return new WaitForSeconds(4);
        btnBack.SetActive(true);
    }
    /// <summary>
    /// Stays -1 until CallbackListUnitAndLesson stores the shown lesson, and CheckStatusNextLesson
    /// does nothing while it is not positive.
    /// </summary>
    private int currentLessonId = -1;
    /// <summary>
    /// Checks the second lesson of the first unit. When the profile shows it unfinished,
    /// checkParentGateDone is set, and checkParentGate is set unless isIgnoreParentGate is on.
    /// </summary>
    private void CheckStatusNextLesson()
    {
        if (currentLessonId > 0)
        {
            var unit = APIRequest.instance.dataUnit;
            if (unit != null && unit.data != null && unit.data.Count > 0)
            {
                var lesson = unit.data[0];
                if (lesson != null && lesson.lessons != null && lesson.lessons.Count > 1)
                {
                    int nextLessonId = unit?.data[0]?.lessons?[1].id ?? -1;
                    int levelId = PlayerPrefs.GetInt("LevelId", 24);

                    if (!IsLessonComplete(nextLessonId, levelId))
                    {
                        if (!DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate)
                            DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                        DataManager.Instance.jalnenixKeyBool.checkParentGateDone = true;
                    }
                }
            }
        }
    }

    private void CheckNotifyPanel()
    {
        // The popup appears only when the stored notification code qualifies; the popup receives
        // the same code.
        if(UsingFirebaseAuth.instance.IsRemindStudyL1New(mTypeNotifyReceive))
        {
            var newPopup = Instantiate(panelLearningNext, canvasPopup).GetComponent<L1New_ReceiveNotifyPanel>();
            newPopup.MNotifyCode = mTypeNotifyReceive;
        }
    }

    public static void ResetMTypeNotifyValue()
    {
        mTypeNotifyReceive = string.Empty;
    }

    /// <summary>
    /// Each event method sends a trigger_event, with the part id when one is given, to the server
    /// log; the public Check wrappers pick the NullPoint variant for new profiles.
    /// </summary>
    private void L1NewClickPart(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_Click_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    private void L1NewNullPointClickPart(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_Click_Part_NullPoint_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    /// <summary>
    /// New profiles log the NullPoint click event; all others log the plain click event.
    /// </summary>
    public void L1NewCheckClickPart(string stringPartID)
    {
        if (APIRequest.instance.IsNewProfile())
        {
            L1NewNullPointClickPart(stringPartID);
        }
        else
        {
            L1NewClickPart(stringPartID);
        }
    }

    private void L1NewBackPart()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("trigger_event", "Listpart_Clickback_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    private void L1NewNullPointBackPart()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("trigger_event", "Listpart_Clickback_Part_NullPoint_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    /// <summary>
    /// Called from OnClickBackPart before the warning check, so the back event is logged whether or
    /// not the scene is left.
    /// </summary>
    private void L1NewCheckClickBackPart()
    {
        if (APIRequest.instance.IsNewProfile())
        {
            L1NewNullPointBackPart();
        }
        else
        {
            L1NewBackPart();
        }
    }

    private void L1NewKeepUserView(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_Keepuser_View");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    private void L1NewNullPointKeepUserView(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_Keepuser_View_NullPoint_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    /// <summary>
    /// Logs the keep-user popup view, choosing the NullPoint event for new profiles.
    /// </summary>
    public void L1NewCheckShowKeepUserPopup(string stringPartID)
    {
        if (APIRequest.instance.IsNewProfile())
        {
            L1NewNullPointKeepUserView(stringPartID);
        }
        else
        {
            L1NewKeepUserView(stringPartID);
        }
    }

    private void L1NewKeepUserClick(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_Keepuser_Click");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    private void L1NewNullPointKeepUserClick(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_Keepuser_Click_NullPoint_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    /// <summary>
    /// Logs the keep-user popup click, choosing the NullPoint event for new profiles.
    /// </summary>
    public void L1NewCheckClickKeepUserPopup(string stringPartID)
    {
        if (APIRequest.instance.IsNewProfile())
        {
            L1NewNullPointKeepUserClick(stringPartID);
        }
        else
        {
            L1NewKeepUserClick(stringPartID);
        }
    }

    private void L1NewUnlockPartView(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_UnlockPart_View");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    private void L1NewNullPointUnlockPartView(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_UnlockPart_View_NullPoint_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    /// <summary>
    /// Logs the unlock-part popup view, choosing the NullPoint event for new profiles.
    /// </summary>
    public void L1NewCheckShowUnlockPartPopup(string stringPartID)
    {
        if (APIRequest.instance.IsNewProfile())
        {
            L1NewNullPointUnlockPartView(stringPartID);
        }
        else
        {
            L1NewUnlockPartView(stringPartID);
        }
    }

    private void L1NewUnlockPartClick(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_UnlockPart_Click");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    private void L1NewNullPointUnlockPartClick(string mStringPartID)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PartId", mStringPartID);
        eventParams.Add("trigger_event", "Listpart_UnlockPart_Click_NullPoint_Part");
        DataManager.Instance.SendLogToServer(eventParams);
    }

    /// <summary>
    /// Logs the unlock-part popup click; CheckL1Status calls this when it opens a part from
    /// somewhere other than the intro.
    /// </summary>
    public void L1NewCheckClickUnlockPartPopup(string stringPartID)
    {
        if (APIRequest.instance.IsNewProfile())
        {
            L1NewNullPointUnlockPartClick(stringPartID);
        }
        else
        {
            L1NewUnlockPartClick(stringPartID);
        }
    }
}
