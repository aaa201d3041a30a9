/*
 * Drives the home screen of the English course. On start it applies display settings, subscribes
 * to home events, restores the saved level and week selection from PlayerPrefs and fires several
 * background API requests. When the profile-loaded event arrives, it fetches the week's unit and
 * splits its lessons into unfinished and finished lists using the profile's finished lessons. It
 * then instantiates lesson, live class, border and bottom objects under the home parent. Clicking
 * a lesson fetches its parts and builds part cards, marks the current part and may schedule the
 * next part or the report to open by itself. State shared with other screens lives in the
 * DataManager.Instance and APIRequest.instance singletons, and this component keeps only the cards
 * and timers it created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace  IxtaNix
{
    /// <summary>
    /// One instance per home scene. Part clicks from cards arrive through the HOME_ONCLICK_PART
    /// event and end in OnClickPart. Lesson clicks arrive through HOME_CLICK_LESSON and end in
    /// RegisterOnClickLesson.
    /// </summary>
    public class HomeManager : MonoBehaviour
    {
        /// <summary>
        /// Lessons of the shown unit that the profile does not list as finished, in the order the
        /// data gives them. Element 0 becomes the learn-now or locked card, and every later one is
        /// a status card.
        /// </summary>
        [Header("Data")] 
        public List<LessonInfo> _lessonNormal;
        /// <summary>
        /// Lessons the profile lists as finished for the current level id, each with its rounded
        /// score. They are drawn after the normal lessons.
        /// </summary>
        public List<LessonInfo> _lessonLearned;
        [Header("Home")][SerializeField]
        private GameObject _objBottom;
        [SerializeField] private GameObject _objBorder;
        [SerializeField] private GameObject _liveClassPrefab;
        [SerializeField] private GameObject _lessonPrefab;

        [SerializeField] private GameObject _popupMicro;
        [SerializeField] private GameObject _popupCamera;
        [SerializeField] private GameObject _popupMuteiOS;
        [SerializeField] private Transform _canvasPopup;
        [SerializeField] private Transform _parentHome;
        /// <summary>
        /// Every home card this component instantiated (lessons and the live class), in creation
        /// order. The tutorial treats element 0 as the first lesson, and an empty list tells
        /// OnClickBackPart that the home cards were never built.
        /// </summary>
        [SerializeField] private List<GameObject> _lessonList;
        [SerializeField] private GameObject _guiding;
        [Header("Part")][SerializeField]
        private List<HomePartConfig> homePartConfigs;
        [SerializeField] private Transform _transPanelPart;
        [SerializeField] private GameObject _partPrefabs;
        [SerializeField]
        private List<HomePart> _partList;

        [Header("Variables")] public MuteSwitchDetector detector;
        [SerializeField]
        private OpenAppSettingController _openAppSetting;
        /// <summary>
        /// Card that the learn-continue action clicks and whose id the L1 logs send. It starts at
        /// the first part and moves to the first unfinished part that follows a finished one.
        /// </summary>
        public HomePart _partCurrent;
        /// <summary>
        /// Target of AutoNextPart. When it is still null at that moment, the first card in
        /// _partList is used.
        /// </summary>
        public HomePart _partNext;
        /// <summary>
        /// Report card of the open lesson, built by ShowPartReport and cleared when the part list
        /// is left.
        /// </summary>
        public HomePart _partReport;
        /// <summary>
        /// Last call card built by ShowPartBabilalCall; AutoNextPartReport highlights it after
        /// opening the report.
        /// </summary>
        public HomePart _partJalnenixCall;
        public LiveClassWeekly _liveClassCurrent;
        public LessonClass _lessonClassCurrent;

        /// <summary>
        /// Index in _partList of the part to learn next. It becomes the card count, one past the
        /// last index, once the final part has just been completed.
        /// </summary>
        public int currentPartActive;
        /// <summary>
        /// Set only when the unit's live class has status 0 or 1 and the current day is Saturday.
        /// While true, the live class card heads the list and learn-continue opens it.
        /// </summary>
        private bool _isLiveClassPriotity;
        /// <summary>
        /// Id of the last part that is not a call. The card with this id is flagged final even when
        /// call parts follow it.
        /// </summary>
        private int _idPartFinal;
        private bool _isAutoNextPart;
        /// <summary>
        /// Lets the focus-return tutorial check run at most once for this component.
        /// </summary>
        private bool _isCheckFocus;

        /// <summary>
        /// Handle of the running auto-report coroutine, kept so OnClickBackPart can stop it.
        /// </summary>
        private Coroutine autoNextPartReportCorotine = null;
        /// <summary>
        /// Handle of the L1 auto-open coroutine. While it is non-null, CheckTutorial returns at
        /// once.
        /// </summary>
        private Coroutine autoOpenLessonL1Corotine = null;
        /// <summary>
        /// Seconds passed to Invoke before AutoNextPart runs.
        /// </summary>
        [SerializeField] private int timeAutoNextPart;
        /// <summary>
        /// Seconds AutoNextPartReport waits before clicking the report card.
        /// </summary>
        [SerializeField] private int timeAutoNextPartReport;
        /// <summary>
        /// Seconds AutoOpenLessonL1 waits before opening the first lesson.
        /// </summary>
        [SerializeField] private int timeAutoOpenL1;
        /// <summary>
        /// Number of units read from the bundled review data. Each index must exist in that data,
        /// or the review load fails and falls back to the weekly request.
        /// </summary>
        [SerializeField] private int countLessonReview;

        /// <summary>
        /// While true, AutoNextPart does nothing. It is set from the L1NEW_INTRO event.
        /// </summary>
        private bool mIsShowingIntroL1New = false;
        /// <summary>
        /// Set the first time the L1 back warning is shown, so the next back press leaves the part
        /// list. It is cleared when the part list is left.
        /// </summary>
        private bool mShowWarrningBack = false;
        
        /// <summary>
        /// The lists are recreated here, so any values serialized in the scene are discarded. The
        /// saved selection is loaded before Start registers listeners and issues API calls.
        /// </summary>
        private void Awake()
        {
            _lessonNormal = new List<LessonInfo>();
            _lessonLearned = new List<LessonInfo>();
            _lessonList = new List<GameObject>();
            _partList = new List<HomePart>();
            ReadDataLevel();
        }

        /// <summary>
        /// Drops prefab and object references and empties the data lists. If a ShowBottom delay is
        /// still pending, its exception handler absorbs the null _objBottom.
        /// </summary>
        private void OnDestroy()
        {
            _objBorder = null;
            _objBottom = null;
            _lessonPrefab = null;
            _liveClassPrefab = null;
            _partPrefabs = null;
            _lessonLearned.Clear();
            _lessonNormal.Clear();
            _partList.Clear();
        }

        void Start()
        {
            RegisterEvent();
        }

        /// <summary>
        /// When the app regains focus after the BGV connect button set isPressConnectBGV, the flag
        /// is consumed and the tutorial check runs. _isCheckFocus limits this to the first such
        /// return.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                if (DataManager.Instance.ixtaNixConfig.isPressConnectBGV && !_isCheckFocus)
                {
                    _isCheckFocus = true;
                    DataManager.Instance.ixtaNixConfig.isPressConnectBGV = false;
                    CheckTutorial().Forget();
                }
            }
        }

        /// <summary>
        /// Runs once from Start. It applies display settings, forces English mode, subscribes to
        /// home events and fires background requests whose results are not awaited here. It then
        /// either opens a lesson preselected on another screen or starts the home-only services.
        /// </summary>
        private void RegisterEvent()
        {
            // Keeps the screen from dimming while the home and its timers are active.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // With vSyncCount at 2, Unity waits for every second vertical blank, and on platforms
            // that honor vSync the targetFrameRate below is ignored.
            QualitySettings.vSyncCount = 2;
            Application.targetFrameRate = 100;
            // Makes a windowed 9:16 portrait window as tall as the display. A display 1080 pixels
            // high gives 1080 * 9 / 16 = 607 pixels wide, because integer division drops the
            // fraction.
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
            RemindLessonsForFreeUser.GetConfigFirebase();
            // * Set type class
            DataManager.Instance.jalnenixState.stateGameThread = STATE_DOWNLOAD_THREAD.ENGLISH;
            // Math level defaults are id 31 and level 1 when nothing is saved.
            DataManager.Instance.jalnenixMathConfig.idLevelMath = PlayerPrefs.GetInt(DataInfo.ID_LEVEL_MATH, 31);
            DataManager.Instance.jalnenixMathConfig.levelMath = PlayerPrefs.GetInt(DataInfo.LEVEL_MATH, 1);
            DataManager.Instance.jalnenixState.typeAtiveCode = TYPE_ACTIVE_CODE.ENGLISH;
            //Register
            this.RegisterListener(EventID.HOME_ONCLICK_PART, (param) => OnClickPart((HomePartData)param));
            // Two listeners share HOME_CLICK_LESSON: this one loads the lesson's parts, and the
            // next clears cached game data of a previously opened lesson.
            this.RegisterListener(EventID.HOME_CLICK_LESSON, (param) => RegisterOnClickLesson());
            this.RegisterListener(EventID.HOME_CLICK_LESSON, (param) => CheckClearData());
            this.RegisterListener(EventID.HOME_ONCLICK_LEARN_CONTINUE, (param) => RegisterOnClickLearnContinue());
            this.RegisterListener(EventID.HOME_CLICK_LIVECLASS, (param) => RegisterOnClickLiveClass());
            // The main build path starts here. The profile-loaded event carries a bool, and
            // GetData does nothing when it is false.
            this.RegisterListener(EventID.HOME_LOADING_PROFILE_SUCCESS, (param) => GetData((bool)param).Forget());
            this.RegisterListener(EventID.HOME_SHOW_TUTORIAL, (param) => CheckTutorial().Forget());
            // Other screens post this event to stop the L1 auto-open and pause auto-advance before
            // leaving home.
            this.RegisterListener(EventID.HOME_CANCEL_ALL_CORORINE, (param) => CancelAllCorotineL1());
            this.RegisterListener(EventID.HOME_DIRECT_SCENE_HOLIDAY_FROM_POPUP, (param) => OnDirectSceneHoliday((bool)param));
            this.RegisterListener(EventID.L1NEW_INTRO, (param) => GetValueFromIntroL1New((bool)param));
            this.RegisterListener(EventID.L1NEW_WARNINGBACK_CLICK, (param) => L1NewCheckClickKeepUserPopup());
            this.RegisterListener(EventID.L1NEW_UNLOCKSTUDIEDPART, (param) => L1NewCheckClickUnlockPartPopup());
            this.RegisterListener(EventID.L1NEW_LIMITPART, (param) => L1NewCheckClickLimitPopup());
            DataManager.Instance.ixtaNixConfig.sourceFrom = SOURCE_FROM.COURSE;
            SoundManager.instance.ChangeMusicEn();
            // These requests run in the background and nothing here waits for them. The lesson
            // cards come from the request made later in GetLessonWeeklyClass.
            CallAPIListStickerTopic(CallbackListStickerTopic);
            CallCurrentWeekAPI();
            CallListUnitAPI();
            CallAPICategoryV2();
            GetWeelIndexByIdLevel();
            APIRequest.instance.GetConfigSwapPart().Forget();
            // When arriving with a lesson chosen from all lessons or from the sticker screen, that
            // lesson opens at once. This relies on _homeLessonCurrent already being set by the caller.
            if (DataManager.Instance.ixtaNixConfig.sourceDataFrom == SOURCE_DATA_FROM.CHOOSE_LESSON_FROM_ALL_LESSON ||
                DataManager.Instance.ixtaNixConfig.sourceDataFrom == SOURCE_DATA_FROM.CHOOSE_STICKER)
            {
                RegisterOnClickLesson();
            }
            else
            {
                // On an ordinary arrival, the video call downloader is initialised and the
                // reminder notifications are scheduled or cancelled.
                VideoCallDownloadCtrl.Instance.Init();
                CheckPushVipNotify();
                CheckPushTetEventNotify();
            }
        }
    
        /// <summary>
        /// Restores the level and week picked earlier from PlayerPrefs into ixtaNixConfig and
        /// jalnenixKeyInt. The previous lesson id is read first because it is needed on every path,
        /// including the early return.
        /// </summary>
        private void ReadDataLevel()
        {
            DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = PlayerPrefs.GetInt(
                "PreviousLessonClick", 0);
            // A non-NONE source means another screen already placed a fresh selection in memory.
            // Loading saved values would overwrite it.
            if (DataManager.Instance.ixtaNixConfig.sourceDataFrom != SOURCE_DATA_FROM.NONE)
            {
                return;
            }

            // The saved selection expires at the end of its week, as set by SaveTimeExpired. Once
            // the current time passes that moment, the selection and its expiry are deleted, so
            // the home falls back to the current level and week.
            if (PlayerPrefs.HasKey(DEFINE.KEY_TIME_SAVE))
            {
                var timeCurrent = DEFINE.GetTimeCurrent();
                // The stored text is parsed with the current culture, the same culture
                // DateTime.ToString used when SaveTimeExpired wrote it.
                var timeSave = Convert.ToDateTime(PlayerPrefs.GetString(DEFINE.KEY_TIME_SAVE));
                if (timeCurrent > timeSave)
                {
                    DataManager.Instance.ixtaNixConfig.DeleteDataLevel();
                    PlayerPrefs.DeleteKey(DEFINE.KEY_TIME_SAVE);
                }
            }
            
            // Only when a level was saved are the selected level id, the key level id and the
            // derived level replaced.
            if (PlayerPrefs.HasKey(DEFINE.SELECTED_LEVEL_ID))
            {
                DataManager.Instance.ixtaNixConfig.currentLevelSelected =
                    PlayerPrefs.GetInt(DEFINE.SELECTED_LEVEL_ID);
                DataManager.Instance.jalnenixKeyInt.idLevel = 
                    DataManager.Instance.ixtaNixConfig.currentLevelSelected;
                DataManager.Instance.jalnenixKeyInt.level = Define.getLevelByLevelId(DataManager.Instance.jalnenixKeyInt.idLevel);
            }

            // Missing keys give week 0, week index 0, maximum index 0 and null unit names.
            DataManager.Instance.ixtaNixConfig.weekSelected = PlayerPrefs.GetInt(DEFINE.SELECTED_WEEK);
            DataManager.Instance.ixtaNixConfig.weekIndexSelected = PlayerPrefs.GetInt(DEFINE.SELECTED_WEEK_INDEX, 0);
            DataManager.Instance.ixtaNixConfig.weekIndexMax = PlayerPrefs.GetInt(DEFINE.SELECTED_WEEK_INDEX_MAX, 0);
            DataManager.Instance.ixtaNixConfig.currentUnitNameSelected = PlayerPrefs.GetString(DEFINE.SELECTED_NAME, null);
            DataManager.Instance.ixtaNixConfig.currentUnitNameViSelected = PlayerPrefs.GetString(DEFINE.SELECTED_NAME_VI, null);
        }

        /// <summary>
        /// Entry point once the profile is loaded. In order, it reopens the lesson the user came
        /// back to, takes the review path, opens the report when asked, and finally fetches the
        /// unit to show.
        /// </summary>
        private async UniTaskVoid GetData(bool _isDone)
        {
            if (!_isDone) return;
            // A zero delay at PlayerLoopTiming.Update resumes on the next Update pass instead of
            // inside the event dispatch.
            await UniTask.Delay(TimeSpan.Zero, DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            // A non-zero part or lesson id means the user is returning into a lesson, for example
            // from a game. Its parts are shown again, and the next popup bundle is skipped once
            // through isIgnorePopup.
            if (DataManager.Instance.jalnenixKeyInt.idPart!=0 || DataManager.Instance.jalnenixKeyInt.idLesson!=0)
            {
                if (!DataManager.Instance.ixtaNixConfig.isAutoOpenPartReport)
                {
                    DataManager.Instance.ixtaNixConfig.isIgnorePopup = true;
                    // Only a plain return opens the parts here. With any other source nothing is
                    // opened at this point.
                    if (DataManager.Instance.ixtaNixConfig.sourceDataFrom == SOURCE_DATA_FROM.NONE)
                    {
                        CheckOpenPartAuto().Forget();
                    }
                   
                }
            }
            
            // Review mode draws lessons from bundled data and returns, so the weekly request below
            // is not made. GetDataReview falls back to it by itself on failure.
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                CreateFolderWeekly(false);
                GetDataReview();
                
                return;
            }
            
            // The report flag is consumed. The report view is shown, the full loading overlay
            // hidden and the part list opened 100 ms later; popups are skipped once.
            if (DataManager.Instance.ixtaNixConfig.isAutoOpenPartReport)
            {
                DataManager.Instance.ixtaNixConfig.isAutoOpenPartReport = false;
                DataManager.Instance.ixtaNixConfig.isIgnoreLoadingCircle = true;
                DataManager.Instance.ixtaNixConfig.isIgnorePopup = true;
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_REPORT,true);
                EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_ALL, false);
                CheckOpenPartAuto(100).Forget();
            }

            // A week chosen from the all-lessons screen, or any saved level selection, loads by
            // index. Otherwise the current week is loaded.
            if (DataManager.Instance.ixtaNixConfig.sourceDataFrom == SOURCE_DATA_FROM.CHOOSE_WEEK_FROM_ALL_LESSON || DataManager.Instance.ixtaNixConfig.currentLevelSelected!=0)
            {
                GetLessonWeeklyClass(true).Forget();
            }
            else
            {
                GetLessonWeeklyClass().Forget();
            }
        }

        /// <summary>
        /// Builds the two lesson lists from the bundled "LessonReviewData" JSON, reading its first
        /// countLessonReview units. Null values and unknown members in the JSON are ignored during
        /// deserialization.
        /// </summary>
        private void GetDataReview()
        {
            try
            {
                TextAsset jsonFile = Resources.Load<TextAsset>("LessonReviewData");
                DataUnit dataUnit = new DataUnit();
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                };
                dataUnit = JsonConvert.DeserializeObject<DataUnit>(jsonFile.text, settings);
                // The index keeps counting across units, so _indexInList is unique for the whole
                // review list. Units of 3 and 4 lessons give numbers 1 to 7.
                int index = 0;
                for (int i = 0; i < countLessonReview; i++)
                {
                    var _lessonList = dataUnit.data[i].lessons;
                    for (int j = 0; j < _lessonList.Count; j++)
                    {
                        LessonInfo _lessonInfo = new LessonInfo();
                        index++;
                        _lessonInfo._id = _lessonList[j].id;
                        _lessonInfo._idUnit = _lessonList[j].unitId;
                        _lessonInfo._indexInList = index;
                        _lessonInfo._path = String.Concat(DEFINE.PATH_LOCAL, "/", _lessonInfo._id, ".png");
                        _lessonInfo._urlImg = String.Concat(LocalPathUtils.domain + _lessonList[j].imgLearned);
                        _lessonInfo._nameVi = _lessonList[j].nameVi;
                        _lessonInfo._nameEn = _lessonList[j].name;
                        _lessonInfo._descriptions = _lessonList[j].description;
                        // Review lessons are never locked.
                        _lessonInfo._isConfigLock = false;
                        // A lesson counts as learned only if the profile has an entry for the
                        // current level id and that entry's lessonFinished contains this lesson
                        // id. A missing profile, level map or level key puts the lesson in the
                        // normal list.
                        if (APIRequest.instance.profileUser.data != null)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                            {
                                if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x =>
                                        x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                                {
                                    if (APIRequest.instance.profileUser.data.levelInfosClass[
                                            DataManager.Instance.getIdLevel().ToString()] != null)
                                    {
                                        if (APIRequest.instance.profileUser.data.levelInfosClass[
                                                DataManager.Instance.getIdLevel().ToString()].lessonFinished
                                            .Exists(x => x.Equals(_lessonList[j].id.ToString())))
                                        {
                                            int score = 0;
                                            // Mathf.RoundToInt sends halves to the even integer,
                                            // so 86.5 gives 86 and 87.5 gives 88.
                                            score = Mathf.RoundToInt(APIRequest.instance.profileUser.data
                                                .levelInfosClass[
                                                    DataManager.Instance.getIdLevel().ToString()].lessonPoints[
                                                    _lessonList[j]
                                                        .id.ToString()]);
                                            _lessonInfo._score = score;
                                            _lessonInfo.typeLesson = LessonType.LEARNED;
                                            _lessonLearned.Add(_lessonInfo);
                                        }
                                        else
                                        {
                                            _lessonNormal.Add(_lessonInfo);
                                        }
                                    }
                                }
                                else
                                {
                                    _lessonNormal.Add(_lessonInfo);
                                }
                            }
                            else
                            {
                                _lessonNormal.Add(_lessonInfo);
                            }
                        }
                        else
                        {
                            _lessonNormal.Add(_lessonInfo);
                        }
                    }
                }
                
                // Normal cards start at once. Learned cards use ShowLessonLearned's default 250 ms
                // delay, so they come after the normal cards.
                ShowLessonNormal().Forget();
                ShowLessonLearned().Forget();
            }
            catch (Exception e)
            {
                // Any failure while loading or parsing the bundled data, including
                // countLessonReview exceeding its unit count, falls back to the weekly request.
                GetLessonWeeklyClass().Forget();
            }
        }

       
        /// <summary>
        /// Fetches the unit to show, either by the selected week index or for the current week,
        /// then hands off to ProcessData. A failed request only shows the network-disconnect popup.
        /// </summary>
        private async UniTaskVoid GetLessonWeeklyClass(bool _isByIndex = false)
        {
            await UniTask.Delay(TimeSpan.Zero, DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            if (_isByIndex)
            {
                if (await APIRequest.instance.GetDataWeeklyByIndex())
                {
                    // The top banner is decided only on a plain home visit, not when returning
                    // into a lesson.
                    if (DataManager.Instance.jalnenixKeyInt.idPart==0 && DataManager.Instance.jalnenixKeyInt.idLesson==0)
                    {
                        CheckShowBannerTop();
                    }
                    ProcessData();
                }
                else
                {
                    EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT,true);
                }
            }
            else
            {
                if (await APIRequest.instance.GetDataWeekly())
                {
                    if (DataManager.Instance.jalnenixKeyInt.idPart==0 && DataManager.Instance.jalnenixKeyInt.idLesson==0)
                    {
                        CheckShowBannerTop();
                    }
                    ProcessData();
                }
                else
                {
                    EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                }
            }
        }
        
        /// <summary>
        /// Turns the fetched unit into the home screen. It decides live class priority, persists or
        /// drops a selection made on a chooser screen, resets the source, prepares the cache folder
        /// and builds the lesson lists. data[0] is treated as the unit being shown.
        /// </summary>
        private void ProcessData()
        {
            if (APIRequest.instance.dataUnit.data[0].liveclass != null)
            {
                var live_status = APIRequest.instance.dataUnit.data[0].liveclass.status;
                // Status 1 on a Saturday sets priority; status 2, or any other day, leaves the
                // field as it was. Nothing in this class sets it back to false.
                if (live_status == 0 || live_status == 1)
                {
                    if (DEFINE.GetTimeCurrent().DayOfWeek == DayOfWeek.Saturday)
                    {
                        _isLiveClassPriotity = true;
                    }
                }
            }

            switch (DataManager.Instance.ixtaNixConfig.sourceDataFrom)
            {
                // Picking the week the user is already on, with the same level and week index,
                // deletes the saved selection so home follows the current week again. Any other
                // pick is saved with an expiry at the end of this week.
                case SOURCE_DATA_FROM.CHOOSE_WEEK_FROM_ALL_LESSON:
                    if (DataManager.Instance.ixtaNixConfig.currentLevel ==
                        DataManager.Instance.ixtaNixConfig.currentLevelSelected &&
                        DataManager.Instance.ixtaNixConfig.weekIndex ==
                        DataManager.Instance.ixtaNixConfig.weekIndexSelected)
                    {
                        DataManager.Instance.ixtaNixConfig.DeleteDataLevel();
                    }
                    else
                    {
                        DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
                        PlayerPrefs.SetInt(DEFINE.SELECTED_LEVEL_ID,
                            DataManager.Instance.ixtaNixConfig.currentLevelSelected);
                        PlayerPrefs.SetInt(DEFINE.SELECTED_WEEK, DataManager.Instance.ixtaNixConfig.weekSelected);
                        PlayerPrefs.SetInt(DEFINE.SELECTED_WEEK_INDEX,
                            DataManager.Instance.ixtaNixConfig.weekIndexSelected);
                        PlayerPrefs.SetString(DEFINE.SELECTED_NAME, DataManager.Instance.ixtaNixConfig.currentUnitNameSelected);
                        PlayerPrefs.SetString(DEFINE.SELECTED_NAME_VI,
                            DataManager.Instance.ixtaNixConfig.currentUnitNameViSelected);
                        PlayerPrefs.SetInt(DEFINE.SELECTED_WEEK_INDEX_MAX, DataManager.Instance.ixtaNixConfig.weekIndexMax);
                        // For another week of the same level, the in-memory maximum index is set
                        // to the current week index after the saved values are written.
                        if (DataManager.Instance.ixtaNixConfig.currentLevel ==
                            DataManager.Instance.ixtaNixConfig.currentLevelSelected)
                        {
                            DataManager.Instance.ixtaNixConfig.weekIndexMax =
                                DataManager.Instance.ixtaNixConfig.weekIndex;
                        }

                        PlayerPrefs.Save();
                        SaveTimeExpired();
                    }

                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_LEVEL);
                    break;
                // For another level, the last unit in the response is the chosen level's unit. It
                // is adopted only when its level id is lower than the current level; otherwise
                // only the level info is shown.
                case SOURCE_DATA_FROM.CHOOSE_ANOTHER_LEVEL:
                    var countLevel = APIRequest.instance.dataUnit.data.Count - 1;
                    var levelIdSelected = APIRequest.instance.dataUnit.data[countLevel].info.levelId;
                    if (levelIdSelected < DataManager.Instance.ixtaNixConfig.currentLevel)
                    {
                        DataManager.Instance.ixtaNixConfig.currentLevelSelected = levelIdSelected;
                        DataManager.Instance.ixtaNixConfig.weekSelected =
                            APIRequest.instance.dataUnit.data[countLevel].info.week;
                        DataManager.Instance.ixtaNixConfig.weekIndexSelected =
                            APIRequest.instance.dataUnit.data[countLevel].info.weekIndex;
                        DataManager.Instance.ixtaNixConfig.currentUnitNameSelected =
                            APIRequest.instance.dataUnit.data[countLevel].info.name;
                        DataManager.Instance.ixtaNixConfig.currentUnitNameViSelected =
                            APIRequest.instance.dataUnit.data[countLevel].info.nameVi;

                        DataManager.Instance.jalnenixKeyInt.idLevel = levelIdSelected;
                        DataManager.Instance.jalnenixKeyInt.level = Define.getLevelByLevelId(levelIdSelected);

                        // A weekIndexMax of 0 means none is recorded, so it is seeded from the
                        // first unit's week index and saved.
                        if (DataManager.Instance.ixtaNixConfig.weekIndexMax == 0)
                        {
                            DataManager.Instance.ixtaNixConfig.weekIndexMax =
                                APIRequest.instance.dataUnit.data[0].info.weekIndex;
                            PlayerPrefs.SetInt(DEFINE.SELECTED_WEEK_INDEX_MAX, DataManager.Instance.ixtaNixConfig.weekIndexMax);
                        }
                        
                        PlayerPrefs.SetInt(DEFINE.SELECTED_LEVEL_ID, DataManager.Instance.ixtaNixConfig.currentLevelSelected);
                        PlayerPrefs.SetInt(DEFINE.SELECTED_WEEK, DataManager.Instance.ixtaNixConfig.weekSelected);
                        PlayerPrefs.SetInt(DEFINE.SELECTED_WEEK_INDEX, DataManager.Instance.ixtaNixConfig.weekIndexSelected);
                        PlayerPrefs.SetString(DEFINE.SELECTED_NAME, DataManager.Instance.ixtaNixConfig.currentUnitNameSelected);
                        PlayerPrefs.SetString(DEFINE.SELECTED_NAME_VI, DataManager.Instance.ixtaNixConfig.currentUnitNameViSelected);
                        PlayerPrefs.Save();
                        
                        SaveTimeExpired();
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_LEVEL);
                    }
                    else
                    {
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_LEVEL);
                    }

                    break;
                case SOURCE_DATA_FROM.NONE:
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_LEVEL);
                    break;
                // Choosing a single lesson skips the level info, because RegisterEvent already
                // opened that lesson.
                case SOURCE_DATA_FROM.CHOOSE_LESSON_FROM_ALL_LESSON:
                    break;
                default:
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_LEVEL);
                    break;
            }
            
            // Resetting the source makes later reloads behave as a plain home visit. It must
            // follow the switch, which reads the old value.
            DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
            // CreateFolderWeekly sets DEFINE.PATH_LOCAL, which GetDataByType and ShowLiveClass use
            // for image paths, so it has to run first.
            CreateFolderWeekly(false);
            GetDataByType();
            CheckB2BAccount();
        }
        
        /// <summary>
        /// Saves the end of the current Monday-to-Sunday week as the selection's expiry. DayOfWeek
        /// counts Sunday as 0, so subtracting 1 gives days since Monday, and Sunday's -1 becomes 6.
        /// </summary>
        private void SaveTimeExpired()
        {
            var _countDate = (int)DEFINE.GetTimeCurrent().DayOfWeek - 1;
            if (_countDate < 0) _countDate = 6;
            // On a Wednesday (3) the start is two days back, on Monday. The end below is that
            // Monday plus six days, Sunday at 23:59:59.
            var _startDate = DateTime.Now.AddDays(-_countDate);
            var _endDateValue = _startDate.AddDays(6);
            var _endDate = new DateTime(_endDateValue.Year, _endDateValue.Month, _endDateValue.Day, 23, 59, 59, _endDateValue.Kind);
            PlayerPrefs.SetString(DEFINE.KEY_TIME_SAVE, _endDate.ToString());
        }

        /// <summary>
        /// After the given delay, reopens the part list for DataManager._homeLessonCurrent. This
        /// happens only while the part data from the earlier visit is still held in
        /// APIRequest.instance.dataPart.
        /// </summary>
        private async UniTaskVoid CheckOpenPartAuto(int _timeDelay = 0)
        {
            await UniTask.Delay(TimeSpan.FromMilliseconds(_timeDelay), DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            if (APIRequest.instance.dataPart != null)
            {
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_PART, DataManager.Instance._homeLessonCurrent);
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_PART, true);
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_GIFT);
                DataManager.Instance.jalnenixKeyBool.isIgnoreDisable = false;
                ShowListPart();
            }
        }

        /// <summary>
        /// Points DEFINE.PATH_LOCAL at persistentDataPath/DataWeekly/&lt;level id&gt;/&lt;week&gt;.
        /// The selected week is used once a level has been selected, otherwise the current week;
        /// level id 124 and week 3 give .../DataWeekly/124/3.
        /// </summary>
        private void CreateFolderWeekly(bool _isResetFolder)
        {
            var idLevel = DataManager.Instance.getIdLevel();
            var week = DataManager.Instance.ixtaNixConfig.currentLevelSelected == 0
                ? DataManager.Instance.ixtaNixConfig.week
                : DataManager.Instance.ixtaNixConfig.weekSelected;
            string _path = Application.persistentDataPath + "/DataWeekly/" + idLevel + "/" + week;
            DEFINE.PATH_LOCAL = _path;
            // A missing folder means this level and week have not been cached on this device.
            // Cached game data is cleared through ClearAllDataGamesWithout and the folder is
            // created. When enabled, a background download is requested for the first lesson of
            // the first unit.
            if (!System.IO.Directory.Exists(_path))
            {
                DataManager.Instance.ixtaNixConfig.ClearAllDataGamesWithout();
                System.IO.Directory.CreateDirectory(_path);
                if (DataManager.Instance.ixtaNixConfig.isDownloadBackgroundPartFirstInHome)
                {
                    if (APIRequest.instance.dataUnit != null)
                    {
                        if (APIRequest.instance.dataUnit.data != null)
                        {
                            var id = APIRequest.instance.dataUnit.data[0].lessons[0].id;
                            EventDispatcher.Instance.PostEvent(EventID.HOME_START_DOWNLOAD_BACKGROUND, id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a LessonInfo for every lesson of data[0], numbered from 1, and files each as
        /// learned or normal by the same profile test as the review path. Cards are drawn only on a
        /// plain home visit.
        /// </summary>
        private void GetDataByType()
        {
            var _lessonList = APIRequest.instance.dataUnit.data[0].lessons;
            for (int i = 0; i < _lessonList.Count; i++)
            {
                LessonInfo _lessonInfo = new LessonInfo();
                _lessonInfo._id = _lessonList[i].id;
                _lessonInfo._idUnit = _lessonList[i].unitId;
                _lessonInfo._indexInList = i + 1;
                _lessonInfo._path = String.Concat(DEFINE.PATH_LOCAL, "/", _lessonInfo._id, ".png");
                _lessonInfo._urlImg = String.Concat(LocalPathUtils.domain + _lessonList[i].imgLearned);
                _lessonInfo._nameVi = _lessonList[i].nameVi;
                _lessonInfo._nameEn = _lessonList[i].name;
                _lessonInfo._descriptions = _lessonList[i].description;
                // VIP classes and review mode never lock. Otherwise only level 124 at week index 0
                // locks, and only lessons whose id appears in listPartLock; in every other case
                // _isConfigLock keeps the value LessonInfo gives it.
                if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview)
                {
                    _lessonInfo._isConfigLock = false;
                }
                else
                {
                    if (DataManager.Instance.ixtaNixConfig.currentLevel == 124 &&
                        DataManager.Instance.ixtaNixConfig.weekIndex == 0)
                    {
                        _lessonInfo._isConfigLock = DataManager.Instance.ixtaNixConfig.listPartLock.Any(
                            x => x.Equals(_lessonInfo._id.ToString()));
                    }
                }
                
                if (APIRequest.instance.profileUser.data != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x=>x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                        {
                            if (APIRequest.instance.profileUser.data.levelInfosClass[DataManager.Instance.getIdLevel().ToString()] != null)
                            {
                                if (APIRequest.instance.profileUser.data.levelInfosClass[DataManager.Instance.getIdLevel().ToString()]
                                    .lessonFinished.Exists(x => x.Equals(_lessonList[i].id.ToString())))
                                {
                                    int score = 0;
                                    score = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosClass[
                                        DataManager.Instance.getIdLevel().ToString()].lessonPoints[_lessonList[i].id.ToString()]);
                                    _lessonInfo._score = score;
                                    _lessonInfo.typeLesson = LessonType.LEARNED;
                                    _lessonLearned.Add(_lessonInfo);
                                }
                                else
                                {
                                    _lessonNormal.Add(_lessonInfo);
                                }
                            }
                        }
                        else
                        {
                            _lessonNormal.Add(_lessonInfo);
                        }
                    }
                    else
                    {
                        _lessonNormal.Add(_lessonInfo);
                    }
                }
                else
                {
                    _lessonNormal.Add(_lessonInfo);
                }
            }

            // When returning into a lesson, the lists are filled but no cards are made.
            // OnClickBackPart draws them later when it finds _lessonList empty.
            if (DataManager.Instance.jalnenixKeyInt.idPart!=0 || DataManager.Instance.jalnenixKeyInt.idLesson!=0)
            {
                return;
            }
            // With live class priority, the live class card is requested first so it heads the
            // list. Otherwise ShowLessonNormal places it after the first lesson.
            if (_isLiveClassPriotity)
            {
                ShowLiveClass().Forget();
                ShowLessonNormal().Forget();
                ShowLessonLearned().Forget();
            }
            else
            {
                ShowLessonNormal().Forget();
                ShowLessonLearned().Forget();
            }
        }

        /// <summary>
        /// Instantiates one card per normal lesson under _parentHome after the given delay. Card 0
        /// gets the learn-now or lock look and becomes _lessonClassCurrent, and later cards show
        /// their status. Where the live class, border and bottom go depends on priority and on
        /// whether learned lessons exist.
        /// </summary>
        private async UniTaskVoid ShowLessonNormal(int _timeDelay=0)
        {
            await UniTask.Delay(TimeSpan.FromMilliseconds(_timeDelay), DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            if (_lessonNormal.Count==0)
            {
                return;
            }
            for (int i = 0; i < _lessonNormal.Count; i++)
            {
                if (i == 0)
                {
                    // typeLesson of element 0 is written into the shared list, so a later redraw
                    // from OnClickBackPart sees the same value.
                    _lessonNormal[0].typeLesson = LessonType.LEARN_NOW;
                    if (_lessonNormal[0]._isConfigLock)
                    {
                        _lessonNormal[0].typeLesson = LessonType.LOCK;
                    }
                    else
                    {
                        _lessonNormal[0].typeLesson = LessonType.LEARN_NOW;
                    }
                }
                GameObject _objLesson = Instantiate(_lessonPrefab, _parentHome);
                _objLesson.transform.localScale = Vector3.one;
                LessonClass _lesson = _objLesson.GetComponent<LessonClass>();
                _lesson.ShowData(_lessonNormal[i]);
                if (i==0)
                {
                    _lessonClassCurrent = _lesson;
                    // A locked first card shows the lock and also the learn-now icon.
                    if (_lessonNormal[0]._isConfigLock)
                    {
                        _lesson.ShowLock();
                        _lesson.ShowIconLearnNow(true);
                    }
                    else
                    {
                        _lesson.ShowLearnNow();
                    }

                    // Without priority, the live class card is created right after the first
                    // lesson. With priority it was created earlier, so a border separates it from
                    // the lessons.
                    if (!_isLiveClassPriotity)
                    {
                        ShowLiveClass().Forget();
                    }
                    else
                    {
                        ShowBorder();
                    }
                }
                else
                {
                    _lesson.ShowStatus();
                    // Only indices above 0 reach this check, so with a single normal lesson the
                    // bottom comes from ShowLiveClass or ShowLessonLearned. With priority, 3
                    // normal and 0 learned lessons, the bottom is scheduled at i = 2; with learned
                    // lessons a border is added instead, and ShowLessonLearned schedules the
                    // bottom.
                    if (i==_lessonNormal.Count-1)
                    {
                        if (_isLiveClassPriotity)
                        {
                            if (_lessonLearned.Count ==0)
                            {
                                ShowBottom().Forget();
                            }
                            else
                            {
                                ShowBorder();
                            }
                        }
                        else
                        {
                            if (_lessonLearned.Count == 0)
                            {
                                ShowBottom().Forget();
                            }
                        }
                    }
                }
                _lessonList.Add(_objLesson);
            }
            // Runs once all normal cards exist, so _lessonClassCurrent is set when the open
            // request is honored.
            CheckOpenLessonAvailable();
        }
        
        /// <summary>
        /// Honors a one-shot request to open a lesson on arrival. It opens the first normal lesson
        /// if there is one, otherwise the last learned lesson, found among the cards by comparing
        /// ids as strings.
        /// </summary>
        private void CheckOpenLessonAvailable()
        {
            if (DataManager.Instance.ixtaNixConfig.isOpenLessonAvailable)
            {
                DataManager.Instance.ixtaNixConfig.isOpenLessonAvailable = false;
                if (_lessonNormal.Count == 0)
                {
                    // This branch is reached only from ShowLessonLearned, which returns earlier
                    // when there are no learned lessons, so [^1] has an element.
                    var _idLessonFinal = _lessonLearned[^1]._id;
                    var _objLesson = _lessonList.Find(x =>
                        x.GetComponent<LessonClass>()._lessonData._id.ToString().Equals(_idLessonFinal.ToString()));
                    if (_objLesson != null)
                    {
                        _objLesson.GetComponent<LessonClass>().OnClickLesson();
                    }
                }
                else
                {
                    if (_lessonClassCurrent != null)
                    {
                        _lessonClassCurrent.OnClickLesson();
                    }
                }
            }
        }

        /// <summary>
        /// After the delay (250 ms by default, 150 ms from OnClickBackPart), hides the full loading
        /// overlay and runs the home popup sequence, even when no lesson is learned. It then draws
        /// the learned cards.
        /// </summary>
        private async UniTaskVoid ShowLessonLearned(int _timeDelay=250)
        {
            await UniTask.Delay(TimeSpan.FromMilliseconds(_timeDelay), DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_ALL, false);
            CheckPriorityLoadingDone();
            if (_lessonLearned.Count==0)
            {
                return;
            }
            // The border separates learned cards from normal ones. With priority, ShowLessonNormal
            // has already added one at its last card.
            if (!_isLiveClassPriotity && _lessonNormal.Count>0)
            {
                ShowBorder();
            }
            for (int i = 0; i < _lessonLearned.Count; i++)
            {
                GameObject _objLesson = Instantiate(_lessonPrefab, _parentHome);
                _objLesson.transform.localScale = Vector3.one;
                LessonClass _lesson = _objLesson.GetComponent<LessonClass>();
                _lesson.ShowData(_lessonLearned[i]);
                _lesson.ShowLearned();
                // At the last learned card, with no normal lessons and no priority, the live class
                // has not been drawn yet and is placed here. The bottom is then scheduled.
                if (i==_lessonLearned.Count-1)
                {
                    if (_lessonNormal.Count==0 && !_isLiveClassPriotity)
                    {
                       ShowLiveClass().Forget();
                    }
                    ShowBottom().Forget();
                }
                _lessonList.Add(_objLesson);
            }
            
            // ShowLessonNormal returned before its open check when the normal list was empty, so
            // the check runs here.
            if (_lessonNormal.Count==0)
            {
                CheckOpenLessonAvailable();
            }
        }

        /// <summary>
        /// Creates the live class card from data[0].liveclass. Nothing is created in review mode,
        /// when the unit has no live class, or when its id is 0. The score is the profile's average
        /// points for the live class id, rounded.
        /// </summary>
        private async UniTaskVoid ShowLiveClass()
        {
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                return;
            }
            
            if (APIRequest.instance.dataUnit.data[0].liveclass == null)
            {
                return;
            }

            if (APIRequest.instance.dataUnit.data[0].liveclass.id==0)
            {
                return;
            }
            await UniTask.Delay(TimeSpan.Zero, DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            GameObject _objLiveClass = Instantiate(_liveClassPrefab, _parentHome);
            _objLiveClass.transform.localScale = Vector3.one;
            LiveClassInfo _liveClassInfo = new LiveClassInfo();
            _liveClassInfo._id = APIRequest.instance.dataUnit.data[0].liveclass.id;
            _liveClassInfo._idUnit = APIRequest.instance.dataUnit.data[0].liveclass.unitId;
            _liveClassInfo._nameEn = "Live Class";
            // A unit with 4 lessons names the live class "Lesson 5 - Live Class".
            var lesson_live_index = APIRequest.instance.dataUnit.data[0].lessons.Count + 1;
            _liveClassInfo._nameVi = string.Format("{0} {1} - {2}","Lesson",lesson_live_index,"Live Class");
            _liveClassInfo._descriptions = APIRequest.instance.dataUnit.data[0].liveclass.description;
            _liveClassInfo._status = APIRequest.instance.dataUnit.data[0].liveclass.status;
            _liveClassInfo._path = String.Concat(DEFINE.PATH_LOCAL, "/", _liveClassInfo._id, ".png");
            _liveClassInfo._urlImg = String.Concat(LocalPathUtils.domain + APIRequest.instance.dataUnit.data[0].liveclass.imagePath);
            _liveClassInfo._timeStart1 = APIRequest.instance.dataUnit.data[0].liveclass.start_time_1st;
            _liveClassInfo._timeStart2 = APIRequest.instance.dataUnit.data[0].liveclass.start_time_2nd;
            _liveClassInfo._timeEnd1 = APIRequest.instance.dataUnit.data[0].liveclass.end_time_1st;
            _liveClassInfo._timeEnd2 = APIRequest.instance.dataUnit.data[0].liveclass.end_time_2nd;
            _liveClassInfo._current_time = APIRequest.instance.dataUnit.data[0].liveclass.current_time;
            _liveClassInfo._liveIndex = APIRequest.instance.dataUnit.data[0].liveclass.live_index;
          
            if (APIRequest.instance.profileUser.data != null &&APIRequest.instance.profileUser.data.liveClassInfo!=null)
            {
                if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints.ContainsKey(_liveClassInfo._id.ToString()))
                {
                    int score = Mathf.RoundToInt(
                        APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[_liveClassInfo._id.ToString()]);
                    _liveClassInfo._score = score;
                }
            }

            LiveClassWeekly _liveClass = _objLiveClass.GetComponent<LiveClassWeekly>();
            _liveClass.ShowDataLiveClass(_liveClassInfo);
            _liveClassCurrent = _liveClass;
            // Several paths schedule ShowBottom. Each call moves the bottom object to the end
            // again after its delay, so it ends below the cards that exist by then.
            if (!_isLiveClassPriotity)
            {
                ShowBottom().Forget();
            }
            _lessonList.Add(_objLiveClass);
        }

        /// <summary>
        /// Waits one second so the cards created meanwhile are in place, then shows the bottom
        /// object as the last child. Exceptions are swallowed, which covers the reference cleared
        /// in OnDestroy.
        /// </summary>
        private async UniTaskVoid ShowBottom()
        {
            await UniTask.Delay(TimeSpan.FromMilliseconds(1000), DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            try
            {
                _objBottom.SetActive(true);
                _objBottom.transform.SetAsLastSibling();
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Each call adds a new copy of the border object at the current end of the home list.
        /// </summary>
        private void ShowBorder()
        {
            Instantiate(_objBorder, _parentHome);
        }
        
        /// <summary>
        /// Shows the loading circle and switches to the live class scene after DEFINE.TIME_LOADING.
        /// </summary>
        private void RegisterOnClickLiveClass()
        {
            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE,true);
            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_LIVE_CLASS);
            },DEFINE.TIME_LOADING);
        }
        
        /// <summary>
        /// Uses idLessonPreviousClicked to clear cached game data of another lesson. 0 means no
        /// lesson is recorded yet, so the current lesson is recorded and persisted, and -1 turns
        /// the clearing off. The recorded id is written only when it was 0.
        /// </summary>
        public void CheckClearData()
        {
            if (DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked == 0)
            {
                DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = DataManager.Instance._homeLessonCurrent._id;
                PlayerPrefs.SetInt(DEFINE.ID_LESSON_PREVIOUS, DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked);
            }

            if (DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked != -1)
            {
                // Opening a different lesson than the recorded one passes the recorded id to
                // ClearAllDataGamesByWeek.
                if (DataManager.Instance._homeLessonCurrent._id != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                {
                    DataManager.Instance.ixtaNixConfig.ClearAllDataGamesByWeek(DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked);
                }
            }
        }

        /// <summary>
        /// Opens DataManager._homeLessonCurrent, which the caller must have set. It clears the part
        /// tracking lists, pauses the top banner and stores the lesson and unit ids, then requests
        /// the part list and shows it when it arrives.
        /// </summary>
        private void RegisterOnClickLesson()
        {
            LessonAndPartIdentity.partIdentity.Clear();
            TrialPartID.ClearL1ListParts();
            EventDispatcher.Instance.PostEvent(EventID.HOME_BANNER_TOP_PAUSE, true);
            // Arrivals from a chooser screen block input until the request finishes, and both
            // callback branches release the block. A plain home click records HOME as the source,
            // which OnClickBackPart uses to decide where back leads.
            if (DataManager.Instance.ixtaNixConfig.sourceDataFrom != SOURCE_DATA_FROM.NONE)
            {
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BLOCK_INPUT,true);
            }
            else
            {
                DataManager.Instance.ixtaNixConfig.sourceLesson = SOURCE_LESSON_FROM.HOME;
            }
            // Lesson completion is read before the request. AutoNextPart, the report timer and
            // call parts all check it.
            DataManager.Instance.jalnenixKeyBool.isLessonComplete = APIRequest.instance.IsCompleteLessonClass(DataManager.Instance._homeLessonCurrent._id.ToString());
            DataManager.Instance.jalnenixKeyInt.idLesson = DataManager.Instance._homeLessonCurrent._id;
            DataManager.Instance.jalnenixKeyInt.idUnit = DataManager.Instance._homeLessonCurrent._idUnit;
            StartCoroutine(APIRequest.instance.ApiGetListPartClass(DataManager.Instance._homeLessonCurrent._id, isDone =>
            {
                if (isDone)
                {
                    // xử lý data
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_PART, DataManager.Instance._homeLessonCurrent);
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_PART, true);
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_HOME, false);
                    ShowListPart();
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BLOCK_INPUT,false);
                }
                else
                {
                    EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BLOCK_INPUT, false);
                }
            }));
        }

        /// <summary>
        /// Inside a lesson (idLesson &gt; 0), the current part card is clicked. On the home list,
        /// the live class card opens when it has priority and exists, otherwise the first normal
        /// lesson. Nothing happens when there is no normal lesson, or when the unit has no live
        /// class in the priority case.
        /// </summary>
        private void RegisterOnClickLearnContinue()
        {
            if (DataManager.Instance.jalnenixKeyInt.idLesson > 0)
            {
                if (_partCurrent != null)
                {
                    _partCurrent.OnClickPart();
                }
            }
            else
            {
                if (_isLiveClassPriotity)
                {
                    if (APIRequest.instance.dataUnit.data[0].liveclass == null)
                    {
                        return;
                    }
                    if (_liveClassCurrent != null)
                    {
                        _liveClassCurrent.OnClickLiveClass();
                    }
                    else
                    {
                        if (_lessonNormal.Count == 0)
                        {
                            return;
                        }

                        if (_lessonClassCurrent != null)
                        {
                            _lessonClassCurrent.OnClickLesson();
                        }
                    }
                }
                else
                {
                    if (_lessonNormal.Count==0)
                    {
                        return;
                    }

                    if (_lessonClassCurrent != null)
                    {
                        _lessonClassCurrent.OnClickLesson();
                    }
                }
                
            }
        }

        /// <summary>
        /// Finds _idPartFinal by walking the parts from the end until DEFINE.isJalnenixCall reports
        /// an index that is not a call. Six parts where indexes 4 and 5 are calls give parts[3].id.
        /// If every index is a call, _idPartFinal keeps its old value.
        /// </summary>
        private void GetListPartIgnoreJalnenixCall()
        {
            // A missing or empty part list shows the network popup and leaves _idPartFinal
            // unchanged.
            if (APIRequest.instance.dataPart == null)
            {
                EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                return;
            }

            if (APIRequest.instance.dataPart.parts == null)
            {
                EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                return;
            }

            if (APIRequest.instance.dataPart.parts.Count == 0)
            {
                EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                return;
            }

            for (int i = APIRequest.instance.dataPart.parts.Count - 1; i >= 0; i--)
            {
                if (!DEFINE.isJalnenixCall(i))
                {
                    _idPartFinal = APIRequest.instance.dataPart.parts[i].id;
                    return;
                }
            }
        }

        /// <summary>
        /// Draws the part screen once per lesson. The final id must be known before ShowPartNormal
        /// flags cards, and the report and call cards are added after the normal cards so they come
        /// last in the panel.
        /// </summary>
        private void ShowListPart()
        {
            GetStickerOfLesson();
            // A non-empty _partList means the cards already exist. The sticker data above is still
            // refreshed.
            if (_partList.Count > 0) return;
            GetListPartIgnoreJalnenixCall();
            ShowPartNormal();
            ShowPartReport();
            ShowPartBabilalCall();
            // After the final part of an unfinished lesson was just completed for the first time,
            // the report card is marked active. It opens by itself after timeAutoNextPartReport
            // seconds unless OnClickBackPart stops it.
            if (DataManager.Instance.jalnenixKeyBool.isPartFinal &&
                !DataManager.Instance.jalnenixKeyBool.isLessonComplete &&
                !DataManager.Instance.jalnenixKeyBool.isPartComplete &&
                DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED)
            {
                DataManager.Instance.ixtaNixConfig.isAutoNextPartReport = true;
                _partReport.SetCurrentActive(true);
                autoNextPartReportCorotine = StartCoroutine(AutoNextPartReport());
            }
            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_ALL, false);
        }
        
        /// <summary>
        /// Sets the PlayerPrefs key for the lesson's sticker receipt (prefix plus lesson info id)
        /// and the numeric sticker id. An empty sticker clears the key and sets the id to -1, and a
        /// non-numeric sticker sets the key but leaves mStickerId unchanged. Missing info changes
        /// nothing.
        /// </summary>
        private void GetStickerOfLesson()
        {
            if (APIRequest.instance.dataPart.info != null)
            {
                if (String.IsNullOrEmpty(APIRequest.instance.dataPart.info.sticker))
                {
                    DataManager.Instance.ixtaNixConfig.keyGetSticker = "";
                    DataManager.Instance.ixtaNixConfig.mStickerId = -1;
                }
                else
                {
                    DataManager.Instance.ixtaNixConfig.keyGetSticker =
                        DataInfo.KEY_GET_STICKER_LESSION + APIRequest.instance.dataPart.info.id;
                    int stickerId = -1;
                    if (int.TryParse(APIRequest.instance.dataPart.info.sticker, out stickerId))
                    {
                        DataManager.Instance.ixtaNixConfig.mStickerId = stickerId;
                    }
                }
            }
        }
        
        /// <summary>
        /// The unlock display is requested when the lesson has a sticker key and PlayerPrefs holds
        /// NO or nothing under it. Any other stored value suppresses it.
        /// </summary>
        private void CheckReceiveStickerOnLesson()
        {
            if (String.IsNullOrEmpty(DataManager.Instance.ixtaNixConfig.keyGetSticker))
            {
                DataManager.Instance.ixtaNixConfig.isShowUnlockSticker = false;
            }
            else
            {
                var _result = PlayerPrefs.GetString(DataManager.Instance.ixtaNixConfig.keyGetSticker, DataInfo.NO);
                DataManager.Instance.ixtaNixConfig.isShowUnlockSticker = _result.Equals(DataInfo.NO);
            }
        }
        
        /// <summary>
        /// Creates a card for each non-call part with its name, ids, list index and part code,
        /// picks its config and marks completion from the profile's partPoints. A second pass then
        /// moves the current marker to the first unfinished part after a finished one.
        /// </summary>
        private void ShowPartNormal()
        {
            if (APIRequest.instance.dataPart == null) return;

            for (int i = 0; i < APIRequest.instance.dataPart.parts.Count; i++)
            {
                if (!DEFINE.isJalnenixCall(i))
                {
                    var _part = Instantiate(_partPrefabs, _transPanelPart).GetComponent<HomePart>();
                    int _score = 0;
                    int _idPart = APIRequest.instance.dataPart.parts[i].id;
                    _part.SetName(APIRequest.instance.dataPart.parts[i].name);
                    // This first SetFinal uses the raw last index; the comment further down
                    // explains the value that replaces it.
                    _part.SetFinal(i == APIRequest.instance.dataPart.parts.Count - 1);
                    _part.SetId(_idPart);
                    _part.SetIdLesson(APIRequest.instance.dataPart.parts[i].lessonId);
                    _part.SetIdInlist(i);
                    _part.setPartCode(APIRequest.instance.dataPart.parts[i].partCode);

                    // Matching is by substring of the lowercased config type name, so a part named
                    // "Speak" matches a type whose name contains "speak". A "Reading & Writing"
                    // style name does not match that way, so its spaces are removed and the
                    // "readingwriting" config is used.
                    if (homePartConfigs.Any(x =>
                            x._partType.ToString().ToLower().Contains(APIRequest.instance.dataPart.parts[i].name.ToLower())))
                    {
                        _part.InitPart(homePartConfigs.Find(x =>
                            x._partType.ToString().ToLower().Contains(APIRequest.instance.dataPart.parts[i].name
                                .ToLower())));
                    } else if(APIRequest.instance.dataPart.parts[i].name.Replace(" ",string.Empty).ToLower().Contains("reading&writing")) {
                        _part.InitPart(homePartConfigs.Find(x =>
                            x._partType.ToString().ToLower().Contains("readingwriting")));
                    }
                    else
                    {
                        _part.InitPart(homePartConfigs.Find(x =>
                            x._partType.ToString().ToLower().Contains("default")));
                    }
                    // This replaces the earlier SetFinal based on the last index. "Final" means
                    // the last non-call part, found by GetListPartIgnoreJalnenixCall.
                    _part.SetFinal(APIRequest.instance.dataPart.parts[i].id == _idPartFinal);
                    _partList.Add(_part);
                    // A part is complete when the profile's entry for the current level has a
                    // partPoints key for its id. The rounded points become its score.
                    if (APIRequest.instance.profileUser.data != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfosClass !=null)
                        {
                            var _isComplete = false;
                            if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x =>
                                    x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                            {
                                _isComplete =
                                    APIRequest.instance.profileUser.data.levelInfosClass[
                                            DataManager.Instance.getIdLevel().ToString()].partPoints
                                        .ContainsKey(_idPart.ToString());
                                if (_isComplete)
                                {
                                    _score = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosClass[
                                        DataManager.Instance.getIdLevel().ToString()].partPoints[
                                        _idPart.ToString()]);
                                    _part.SetScorePart(_score);
                                    _part.SetComplete(_isComplete);
                                }
                            }

                            _part.SetScorePart(_score);
                            // Index 0 starts as the current part with the guide hint unless it is
                            // already complete. Every later part shows as passed or disabled.
                            // Without level info in the profile, the same rule holds with nothing
                            // complete.
                            if (i == 0)
                            {
                                if (!_isComplete)
                                {
                                    _part.OnShowCurrentLearn();
                                    _part.ShowGuding(_guiding);
                                }
                                else
                                {
                                    _part.OnShowPassed();
                                }

                                _partCurrent = _part;
                            }
                            else
                            {
                                _part.SetComplete(_isComplete);
                                if (_isComplete)
                                {
                                    _part.OnShowPassed();
                                }
                                else
                                {
                                    _part.OnShowDisable();
                                }
                            }
                        }
                        else
                        {
                            if (i == 0)
                            {
                                _part.OnShowCurrentLearn();
                                _part.ShowGuding(_guiding);
                                _score = 0;
                                _partCurrent = _part;
                            }
                            else
                            {
                                _part.OnShowDisable();
                            }
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            _part.OnShowCurrentLearn();
                            _part.ShowGuding(_guiding);
                            _score = 0;
                            _partCurrent = _part;
                        }
                        else
                        {
                            _part.OnShowDisable();
                        }
                    }
                }
            }

            // Second pass over adjacent pairs: when part i is complete and part i+1 is not, i+1
            // becomes current, gets the guide and becomes _partNext. Complete, complete,
            // incomplete, incomplete marks index 2. Every such boundary is visited, and the last
            // one found stays in _partCurrent.
            currentPartActive = 0;
            if (APIRequest.instance.profileUser.data != null)
            {
                for (int i = 0; i < _partList.Count - 1; i++)
                {
                    var idPartCurrent = APIRequest.instance.dataPart.parts[i].id;
                    if (!_partList[i]._data._isPartFinal)
                    {
                        var idPartNext = APIRequest.instance.dataPart.parts[i + 1].id;
                        if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x =>
                                    x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                            {
                                var _isCompleteCurrent = APIRequest.instance.profileUser.data.levelInfosClass[
                                        DataManager.Instance.getIdLevel().ToString()].partPoints
                                    .ContainsKey(idPartCurrent.ToString());
                                var _isCompleteNext = APIRequest.instance.profileUser.data.levelInfosClass[
                                        DataManager.Instance.getIdLevel().ToString()].partPoints
                                    .ContainsKey(idPartNext.ToString());
                                if (_isCompleteCurrent)
                                {
                                    if (!_isCompleteNext)
                                    {
                                        currentPartActive = i + 1;
                                        _partList[i + 1].OnShowCurrentLearn();
                                        _partList[i + 1].SetComplete(false);
                                        _partList[i + 1].SetCurrentActive(true);
                                        _partList[i + 1].ShowGuding(_guiding);
                                        _partNext = _partList[i + 1];
                                        _partCurrent = _partList[i + 1];

                                        // Coming back from a finished game, the next part opens by
                                        // itself after timeAutoNextPart seconds. stateGame returns
                                        // to NONE, so this is scheduled once.
                                        if (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED)
                                        {
                                            _isAutoNextPart = true;
                                            Invoke(nameof(AutoNextPart), timeAutoNextPart);
                                            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
                                        }
                                    }
                                }

                                // After the final part, currentPartActive becomes the card count,
                                // one past the last index.
                                if (DataManager.Instance.jalnenixKeyBool.isPartFinal &&
                                    DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED)
                                {
                                    currentPartActive = _partList.Count;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the report card, flagged so OnClickPart routes it to the report flow. Its score is
        /// the rounded lessonPoints of the current lesson when the profile lists that lesson as
        /// finished, otherwise 0. The card is not put in _partList.
        /// </summary>
        private void ShowPartReport()
        {
            var _part = Instantiate(_partPrefabs, _transPanelPart).GetComponent<HomePart>();
            if (homePartConfigs.Any(x => x._partType.ToString().ToLower().Contains("report")))
            {
                _part.InitPart(homePartConfigs.Find(x =>
                    x._partType.ToString().ToLower().Contains("report")));
            }
            else
            {
                _part.InitPart(homePartConfigs.Find(x => x._partType.ToString().ToLower().Contains("default")));
            }
            _part.setPartReport(true);
            int _score = 0;
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x =>
                            x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                    {
                        if (APIRequest.instance.profileUser.data.levelInfosClass[
                                DataManager.Instance.getIdLevel().ToString()].lessonFinished
                            .Exists(x => x.Equals(DataManager.Instance.jalnenixKeyInt.idLesson.ToString())))
                        {
                            _score = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosClass[
                                    DataManager.Instance.getIdLevel().ToString()].lessonPoints[
                                    DataManager.Instance.jalnenixKeyInt.idLesson.ToString()]);
                        }
                    }
                    else
                    {
                        _score = 0;
                    }
                }
            }

            _part.SetScorePart(_score);
            _partReport = _part;
        }

        /// <summary>
        /// Adds a card for each call part. isLessonHasJalnenixCall ends up reflecting only the last
        /// part checked.
        /// </summary>
        private void ShowPartBabilalCall()
        {
            // Each call card gets its lesson id, name, id and rounded partPoints score, and
            // _partJalnenixCall keeps the last one made. Call cards are not in _partList, so
            // ShowListPart's reuse check and the report lock ignore them.
            for (int i = 0; i < APIRequest.instance.dataPart.parts.Count; i++)
            {
                if (DEFINE.isJalnenixCall(i))
                {
                    DataManager.Instance.ixtaNixConfig.isLessonHasJalnenixCall = true;
                    var _part = Instantiate(_partPrefabs, _transPanelPart).GetComponent<HomePart>();
                    if (homePartConfigs.Any(x =>
                            x._partType.ToString().ToLower().Contains("jalnenix_call")))
                    {
                        _part.InitPart(homePartConfigs.Find(x =>
                            x._partType.ToString().ToLower().Contains("jalnenix_call")));
                    }
                    else
                    {
                        _part.InitPart(homePartConfigs.Find(x =>
                            x._partType.ToString().ToLower().Contains("default")));
                    }
                    _part.SetIdLesson(APIRequest.instance.dataPart.parts[i].lessonId);
                    _part.SetName(APIRequest.instance.dataPart.parts[i].name);
                    _part.SetId(APIRequest.instance.dataPart.parts[i].id);
                    int _score = 0;
                    if (APIRequest.instance.profileUser.data != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x =>
                                    x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                            {
                                if (APIRequest.instance.profileUser.data.levelInfosClass[
                                        DataManager.Instance.getIdLevel()
                                            .ToString()].partPoints
                                    .ContainsKey(APIRequest.instance.dataPart.parts[i].id
                                        .ToString()))
                                {
                                    _score = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosClass[
                                        DataManager.Instance.getIdLevel().ToString()].partPoints[
                                        APIRequest.instance.dataPart.parts[i].id.ToString()]);
                                }
                            }
                        }
                    }

                    _part.SetScorePart(_score);
                    _part.setPartJalnenixCall(true);
                    _partJalnenixCall = _part;
                }
                else
                {
                    DataManager.Instance.ixtaNixConfig.isLessonHasJalnenixCall = false;
                }
            }
        }

        /// <summary>
        /// Runs through Invoke after a delay. It does nothing once the lesson is complete,
        /// auto-advance is paused, the clicked part was already complete, or the L1 intro is
        /// showing.
        /// </summary>
        private void AutoNextPart()
        {
            if (DataManager.Instance.jalnenixKeyBool.isLessonComplete || DataManager.Instance.jalnenixKeyBool.isPauseAutoNextPart || DataManager.Instance.jalnenixKeyBool.isPartComplete || mIsShowingIntroL1New)
            {
                return;
            }

            if (_partNext == null)
            {
                _partNext = _partList[0];
            }

            // The target is stored in DataManager._homePartData because OnClickPart's game request
            // reads the part from there.
            DataManager.Instance._homePartData = _partNext._data;
            OnClickPart(_partNext._data);
        }

        /// <summary>
        /// After the wait, lesson completion is set before the report is clicked. This unlocks the
        /// call card, which OnClickPart opens only for a complete lesson, and that card is then
        /// highlighted as current.
        /// </summary>
        IEnumerator AutoNextPartReport()
        {
            yield return new WaitForSeconds(timeAutoNextPartReport);
            if (_partReport)
            {
                DataManager.Instance.jalnenixKeyBool.isLessonComplete = true;
                _partReport.OnClickPart();
            }

            if (_partJalnenixCall)
            {
                _partJalnenixCall.OnShowCurrentLearn();
            }
        }

        /// <summary>
        /// Blocks input while the part's game list is fetched, then passes the success flag to the
        /// callback. CallbackListGame releases the block on failure.
        /// </summary>
        private async UniTaskVoid CallApiListGame(int idPart, Action<bool> callback)
        {
            EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BLOCK_INPUT, true);
            var _result = await APIRequest.instance.DoRequestDataListGame(idPart);
            callback.Invoke(_result);
        }
        
        /// <summary>
        /// On success with a game list, auto-advance is unpaused and the source reset. A call part
        /// takes its video URL from the first game and its unit id from the response, then loads
        /// the video call scene after the loading delay. Any other part loads the game scene at
        /// once.
        /// </summary>
        public void CallbackListGame(bool callback)
        {
            if (callback)
            {
                if (APIRequest.instance.dataListGame.games != null)
                {
                    DataManager.Instance.jalnenixKeyBool.isPauseAutoNextPart = false;
                    DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
                    if (DataManager.Instance._homePartData._isPartJalnenixCall)
                    {
                        DataManager.Instance.jalnenixKeyString.urlIxtaNixCall =
                            APIRequest.instance.dataListGame.games[0].jsonObj.video;
                        DataManager.Instance.jalnenixKeyInt.idUnit = APIRequest.instance.dataListGame.info.lesson.unitId;
                        EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE,true);
                        TaskUtil.Delay(this, () =>
                        {
                            DEFINE.LoadScene(DEFINE.SCENE_VIDEO_CALL);
                        },DEFINE.TIME_LOADING);
                    }
                    else
                    {
                        EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE,true);
                        DEFINE.LoadScene(DEFINE.SCENE_GAME);
                    }
                }

                return;
            }

            EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
            EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BLOCK_INPUT, false);
        }

        /// <summary>
        /// Leaves the part list. Pending auto-open timers are cancelled first so they cannot fire
        /// on the home list.
        /// </summary>
        public void OnClickBackPart()
        {
            CancelInvoke(nameof(AutoNextPart));
            if (autoNextPartReportCorotine != null)
            {
                StopCoroutine(autoNextPartReportCorotine);
            }

            // For an unfinished L1 lesson under the new class flow, the first back press shows the
            // keep-user warning and logs it. IsBackFromL1New sets mShowWarrningBack, so a second
            // press takes the branch below.
            if (IsBackFromL1New())
            {
                EventDispatcher.Instance.PostEvent(EventID.L1NEW_WARNINGBACK);
                L1NewCheckClickBackPart();
                L1NewCheckShowKeepUserPopup();
            }
            else
            {
                EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE,true);
                // Lesson and part state is cleared in DataManager and APIRequest, so later checks
                // see a plain home state. The warning flag is reset for the next lesson.
                DataManager.Instance._homePartData = null;
                DataManager.Instance._homeLessonCurrent = new LessonInfo();
                DataManager.Instance.jalnenixKeyBool.isIgnoreDisable = false;
                DataManager.Instance.ResetDataPart();
                DataManager.Instance.jalnenixKeyInt.idLesson = 0;
                DataManager.Instance.jalnenixKeyInt.idLiveClass = 0;
                DataManager.Instance.jalnenixKeyInt.idUnit = 0;
                APIRequest.instance.dataPart = null;
                SetValueWarningBackStatus();

                // A lesson opened from the all-lessons screen goes back to the topic scene.
                if (DataManager.Instance.ixtaNixConfig.sourceLesson == SOURCE_LESSON_FROM.ALL_LESSON)
                {
                    OnClickTopicList();
                    return;
                }
                else
                {
                    // No home cards exist when the app entered straight into a lesson. They are
                    // drawn now with the tutorial skipped once, and the learned cards follow 150
                    // ms later.
                    if (_lessonList.Count == 0)
                    {
                        EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
                        DataManager.Instance.ixtaNixConfig.isIgnoreTutorial = true;
                        CheckShowBannerTop();
                        if (_isLiveClassPriotity)
                        {
                            ShowLiveClass().Forget();
                            ShowLessonNormal(0).Forget();
                            ShowLessonLearned(150).Forget();
                        }
                        else
                        {
                            ShowLessonNormal(0).Forget();
                            ShowLessonLearned(150).Forget();
                        }
                    }
                }

                EventDispatcher.Instance.PostEvent(EventID.HOME_BANNER_TOP_PAUSE, false);
                EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE, false);
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_PART, false);
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_HOME, true);
                EventDispatcher.Instance.PostEvent(EventID.SHOW_BOTTOM_MENU, true);
                // The guide object is moved back under the popup canvas and hidden before the part
                // cards are destroyed.
                _guiding.transform.SetParent(_canvasPopup);
                _guiding.SetActive(false);
                if (_transPanelPart.childCount > 0)
                {
                    // Unity defers Destroy to the end of the frame, so iterating the panel's
                    // children while destroying them is allowed.
                    foreach (Transform _trans in _transPanelPart)
                    {
                        Destroy(_trans.gameObject);
                    }
                }

                _partList.Clear();
                _partReport = null;
                _partJalnenixCall = null;
                CheckShowHolidayPopup();
                CheckShowPopupTotal();
            }
        }

        /// <summary>
        /// Handles a click on a part that cannot be opened. VIP, review and off-money accounts get
        /// the complete-previous banner with source PART. Others get the open-VIP popup and the
        /// limit-view log when DEFINE.isCompleteL1ByMKT() is true, and the banner otherwise.
        /// </summary>
        private void CheckConditionClickPart(int partIDClick = -1)
        {
            if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                // show banner over
                DataManager.Instance.ixtaNixConfig.sourceCompletePrevious = SOURCE_COMPLETE_PREVIOUS.PART;
                EventDispatcher.Instance.PostEvent(EventID.SHOW_COMPLETE_PREVIOUS, true);
            }
            else
            {
                if (DEFINE.isCompleteL1ByMKT())
                {
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.ListPart_Popup_Limit;
                    EventDispatcher.Instance.PostEvent(EventID.SHOW_OPEN_VIP);
                    // The part id is kept for the limit-click log, which L1NewCheckClickLimitPopup
                    // sends and resets.
                    L1New.partIDClickShowPopup = partIDClick;
                    L1NewCheckShowLimitPopup();
                }
                else
                {
                    // show banner over
                    EventDispatcher.Instance.PostEvent(EventID.SHOW_COMPLETE_PREVIOUS, true);
                }
            }
        }

        /// <summary>
        /// Central handler for part clicks, from cards and from AutoNextPart. The part id, code,
        /// final and complete flags are stored in DataManager first, and auto-advance is paused.
        /// </summary>
        public void OnClickPart(HomePartData _data)
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");

            DataManager.Instance.jalnenixKeyInt.idPart = _data._idPart;
            DataManager.Instance.jalnenixKeyString.part_Code = _data._partCode;
            DataManager.Instance.jalnenixKeyBool.isPartFinal = _data._isPartFinal;
            DataManager.Instance.jalnenixKeyBool.isPartComplete = _data._isCompletePart;
            DataManager.Instance.jalnenixKeyBool.isPauseAutoNextPart = true;
            L1NewCheckClickPart(DataManager.Instance.jalnenixKeyInt.idPart.ToString());

            // When none of VIP, review or off-money applies and the lesson is week 0 of level 1, a
            // completed part cannot be replayed. The learn-again popup shows and the unlock view
            // is logged.
            if (!Define.isVipClass()
                && !DataManager.Instance.ixtaNixConfig.isReview
                && !DataManager.Instance.ixtaNixConfig.isOffMoney
                && DEFINE.isWeek0Level1()
                && _data._isCompletePart)
            {
                // Click back studied part, need to unlock part
                EventDispatcher.Instance.PostEvent(EventID.SHOW_LEARN_AGAIN);
                L1New.partIDClickShowPopup = DataManager.Instance.jalnenixKeyInt.idPart;
                L1NewCheckShowUnlockPartPopup(DataManager.Instance.jalnenixKeyInt.idPart.ToString());
            }
            else
            {
                if (_data._isPartRepot)
                {
                    // The report stays locked until the last card in _partList is complete. idPart
                    // is reset to 0, so a locked click leaves no part selected.
                    if (!_partList[^1]._data._isCompletePart)
                    {
                        CheckConditionClickPart(_data._idPart);
                        DataManager.Instance.jalnenixKeyInt.idPart = 0;
                    }
                    else
                    {
                        // For the final report, the teacher comment is fetched before the lesson
                        // report, and the final-report view replaces the part screen. Otherwise
                        // only the lesson report is fetched and the normal report shown. Any
                        // failure shows the network popup.
                        if (DEFINE.isReportFinal())
                        {
                            StartCoroutine(APIRequest.instance.ApiTeacherCommentReport((isDone) =>
                            {
                                if (isDone)
                                {
                                    StartCoroutine(APIRequest.instance.ApiLessonReport(
                                        DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), isSuccess =>
                                        {
                                            if (isSuccess)
                                            {
                                                // The sticker flag is settled before the report view
                                                // opens.
                                                CheckReceiveStickerOnLesson();
                                                EventDispatcher.Instance.PostEvent(
                                                    EventID.SHOW_LOADING_CIRCLE, true);
                                                TaskUtil.Delay(this, () =>
                                                {
                                                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_PART,
                                                        false);
                                                    EventDispatcher.Instance.PostEvent(
                                                        EventID.HOME_SHOW_REPORT_FINAL, true);
                                                    EventDispatcher.Instance.PostEvent(
                                                        EventID.SHOW_LOADING_CIRCLE, false);
                                                }, DEFINE.TIME_LOADING);
                                            }
                                            else
                                            {
                                                EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT,
                                                    true);
                                            }
                                        }));
                                }
                                else
                                {
                                    EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                                }
                            }));
                        }
                        else
                        {
                            StartCoroutine(APIRequest.instance.ApiLessonReport(
                                DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), isDone =>
                                {
                                    if (isDone)
                                    {
                                        CheckReceiveStickerOnLesson();
                                        EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
                                        TaskUtil.Delay(this, () =>
                                        {
                                            EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_PART,
                                                false);
                                            EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_REPORT,
                                                true);
                                            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE,
                                                false);
                                        }, DEFINE.TIME_LOADING);
                                    }
                                    else
                                    {
                                        EventDispatcher.Instance.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                                    }
                                }));
                        }
                    }
                }
                else
                {
                    if (_data._isPartJalnenixCall)
                    {
                        // A call part opens only once the lesson is complete.
                        if (!DataManager.Instance.jalnenixKeyBool.isLessonComplete)
                        {
                            CheckConditionClickPart(_data._idPart);
                            DataManager.Instance.jalnenixKeyInt.idPart = 0;
                        }
                        else
                        {
                            // The call uses the L1 intro flow when the part id is listed in
                            // listPartVideoCallIntroGirl.
                            VideoBabiCall.isLessonL1New = DataManager.Instance.ixtaNixConfig.listPartVideoCallIntroGirl.Contains(_data._idPart.ToString());
                            if (Define.isiOS())
                            {
                                // On iOS with the mute switch on, a popup appears first. Its
                                // button (first child's third child) has all listeners removed
                                // before the continue handler is added; pressing it closes the
                                // popup and proceeds.
                                if (detector.isMuted)
                                {
                                    var _popup =
                                        Instantiate(_popupMuteiOS, _canvasPopup);
                                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick
                                        .RemoveAllListeners();
                                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick
                                        .AddListener(() =>
                                        {
                                            _popup.GetComponent<ColorCamera>()?.ResetColor();
                                            Destroy(_popup);
                                            StartCoroutine(CheckPermissionCamera(OpenBabiCall));
                                        });
                                    SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);
                                }
                                else
                                {
                                    StartCoroutine(CheckPermissionCamera(OpenBabiCall));
                                }
                            }
                            else
                            {
                                StartCoroutine(CheckPermissionCamera(OpenBabiCall));
                            }
                        }
                    }
                    else
                    {
                        // A normal part opens only if it is complete or is the current active
                        // part.
                        if (!_data._isCompletePart && !_data._isCurrentActive)
                        {
                            CheckConditionClickPart(_data._idPart);
                            DataManager.Instance.jalnenixKeyInt.idPart = 0;
                        }
                        else
                        {
                            // In the editor the mute step is skipped. The request reads
                            // DataManager._homePartData rather than _data, so that must already
                            // refer to this part.
                            if (Define.isEditor())
                            {
                                CallApiListGame(DataManager.Instance._homePartData._idPart, CallbackListGame).Forget();
                            }
                            else
                            {
                                if (Define.isiOS())
                                {
                                    if (detector.isMuted)
                                    {
                                        var _popup = Instantiate(_popupMuteiOS, _canvasPopup);
                                        _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick
                                            .RemoveAllListeners();
                                        _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                                        {
                                            _popup.GetComponent<ColorCamera>()?.ResetColor();
                                            Destroy(_popup);
                                            CheckPermissionMicro();
                                        });
                                        SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);
                                    }
                                    else
                                    {
                                        CheckPermissionMicro();
                                    }
                                }
                                else
                                {
                                    CheckPermissionMicro();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits one frame, then reports result 2 to the action.
        /// </summary>
        private IEnumerator CheckPermissionCamera(Action<int> action)
        {
            yield return null;
            action.Invoke(2);
        }

        /// <summary>
        /// Goes straight to the game list request for DataManager._homePartData.
        /// </summary>
        private void CheckPermissionMicro()
        {
            CallApiListGame(DataManager.Instance._homePartData._idPart, CallbackListGame).Forget();
        }

        private void OpenSettings()
        {
        }

        /// <summary>
        /// Positive results fetch the game list, and only result 1 also turns the camera on. The 2
        /// from CheckPermissionCamera opens the call without setting isShowCam.
        /// </summary>
        private void OpenBabiCall(int resultInput)
        {
            if (resultInput > 0)
            {
                if (resultInput == 1)
                {
                    VideoBabiCall.isShowCam = true;
                }

                CallApiListGame(DataManager.Instance._homePartData._idPart, CallbackListGame).Forget();
            }
        }

        /// <summary>
        /// Switches the app into math mode and leaves home. It logs the click (with extra logs for
        /// users without math VIP) and cancels the L1 auto-open. It then shows loading and the
        /// portrait layout, records home as the entry point and loads the current math level scene
        /// after one second.
        /// </summary>
        public void OnClickMath()
        {
            Define.SetJalnenixMath();
            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.YES);
            UsingFirebaseAnalytic.instance.TrackingOnClickIconMath(Define.isUserVip());
            if (!Define.isUserVipMath())
            {
                UsingFirebaseAnalytic.instance.TrackingOnClickIconMathNotVip();
                if (Define.isUserVip())
                {
                    UsingFirebaseAnalytic.instance.SendTrackingEvent("onClick_iconMath");
                    UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_Math", "IconMath");
                }

                if (!DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
                {
                    if (DataManager.Instance.isRemoteMathMHBLActive())
                    {
                        if (DataManager.Instance.isShowMHBLMath())
                        {
                            UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_KD_Math", "IconMath");
                        }
                    }
                }
            }

            if (RemindLessonsForFreeUser.IsFreeUserMathNew())
            {
                UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_KD_Math_Free", "IconMath");
            }
            
            EventDispatcher.Instance.PostEvent(EventID.HOME_CANCEL_ALL_CORORINE);
            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_ALL, true);
            FullScreen.instance.ShowPortraid();
            DataManager.Instance.jalnenixMathConfig.streamToMath = MATH_JALNENIX.STREAM_TO_MATH_SCENE.MIMI_HOME;
            TaskUtil.Delay(this, () =>
            {
                Define.loadScene(DataManager.Instance.getMathLevelCurrent());
            },1f);
        }

        /// <summary>
        /// The loading circle is hidden just before the topic scene loads.
        /// </summary>
        public void OnClickTopicList()
        {
            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            TaskUtil.Delay(this, () =>
            {
                EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE, false);
                DEFINE.LoadScene(DEFINE.SCENE_TOPIC);
            }, DEFINE.TIME_LOADING);
        }
        
        /// <summary>
        /// The loading circle is hidden just before the level list scene loads.
        /// </summary>
        public void OnClickListLevel()
        {
            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            TaskUtil.Delay(this, () =>
            {
                EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE, false);
                DEFINE.LoadScene(DEFINE.SCENE_LIST_LEVEL);
            }, DEFINE.TIME_LOADING);
        }

        /// <summary>
        /// The flag lives in DataManager's jalnenixMathConfig, so the B2B request is made once for
        /// that object, not once per home visit.
        /// </summary>
        private void CheckB2BAccount()
        {
            if (!DataManager.Instance.jalnenixMathConfig.isCheckUsingCodeB2B)
            {
                DataManager.Instance.jalnenixMathConfig.isCheckUsingCodeB2B = true;
                CheckUsingCodeB2BMath().Forget();
            }
        }
        
        private async UniTaskVoid CheckUsingCodeB2BMath()
        {
            var result = await APIRequest.instance.ApiCheckUsingCodeB2B(DataManager.Instance.jalnenixKeyProfile.userId.ToString());
            CallBackCheckB2B(result);
        }

        private void CallBackCheckB2B(bool isCallBack)
        {
        }

        /// <summary>
        /// Runs the home popup sequence only on a plain home visit, with no open lesson and not in
        /// review. The order is intro voice, BGV popup, popup bundle, daily lessons popup,
        /// tutorial, then gift.
        /// </summary>
        private void CheckPriorityLoadingDone()
        {
            if (DataManager.Instance.jalnenixKeyInt.idLesson!=0)
            {
                return;
            }

            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                return;
            }
            CheckPlayIntro();
            CheckShowBGV();
            CheckShowPopupTotal();
            CheckShowDailyLessonsPopup();
            CheckTutorial().Forget();
            CheckShowGift();
        }

        private void CheckShowHolidayPopup()
        {
            EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_COMPLETED_PART_HOLIDAY);
        }

        /// <summary>
        /// The gift event is not posted for off-money accounts.
        /// </summary>
        private void CheckShowGift()
        {
            if (DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                return;
            }
            EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_GIFT);
        }

        #region Intro Voice

        /// <summary>
        /// One-shot: the flag is cleared after posting, so the intro plays once.
        /// </summary>
        private void CheckPlayIntro()
        {
            if (DataManager.Instance.ixtaNixConfig.isPlayVoiceIntro)
            {
                EventDispatcher.Instance.PostEvent(EventID.HOME_PLAYINTRO);
                DataManager.Instance.ixtaNixConfig.isPlayVoiceIntro = false;
            }
        }

        #endregion

        #region Background Voice

        /// <summary>
        /// One-shot: the flag is cleared before the BGV popup is requested.
        /// </summary>
        private void CheckShowBGV()
        {
            if (DataManager.Instance.ixtaNixConfig.isOpenPopupBGV)
            {
                DataManager.Instance.ixtaNixConfig.isOpenPopupBGV = false;
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BGV);
            }
        }

        #endregion

        #region Call APi

        private void CallAPIListStickerTopic(Action<bool> callback)
        {
            // Sticker topics are fetched in a coroutine; the callback passed from RegisterEvent
            // has an empty body.
            StartCoroutine(APIRequest.instance.ApiGetStickerTopic(callback));
        }

        private void CallbackListStickerTopic(bool callback)
        {
        }
        
        private void CallCurrentWeekAPI()
        {
            // The week request runs in the background and its result callback is empty.
            APIRequest.instance.GetWeekByLevel((isDone) => { }).Forget();
        }

        /// <summary>
        /// A study reminder is scheduled only for VIP classes.
        /// </summary>
        private void CheckPushVipNotify()
        {
            if (APIRequest.instance.IsVIPClass())
            {
                CasePushNotificationCtrls.instance.SendRemindToStudyVIPClass();
            }   
        }
        
        /// <summary>
        /// Cancels a holiday event notification on each ordinary home arrival.
        /// </summary>
        private void CheckPushTetEventNotify()
        {
            CasePushNotificationCtrls.instance.CancelNotificationTet2024();
        }

        private void CallListUnitAPI()
        {
            APIRequest.instance.GetListUnitClass(DataManager.Instance.getIdLevel()).Forget();
        }

        /// <summary>
        /// The level is converted to a level id for this request, and the first user in
        /// userInfo.users supplies the user id, so that list must have an element.
        /// </summary>
        private void CallAPICategoryV2()
        {
            var _idLevel = Define.GetLevelIdByLevel_Babi(DataManager.Instance.jalnenixKeyInt.level);
            StartCoroutine(APIRequest.instance.ApiGetListMainCategory_V2( _idLevel,
                APIRequest.instance.userInfo.users[0].id.ToString(), isDone => { }));
        }

        private void GetWeelIndexByIdLevel()
        {
            APIRequest.instance.GetWeekIndexByLevel(DataManager.Instance.getIdLevel()).Forget();
        }
        #endregion

        #region Popup total

        /// <summary>
        /// The gift comes first. isIgnorePopup, set when returning into a lesson or the report, is
        /// consumed here once, and nothing else shows that time. Review mode also stops before the
        /// full popup.
        /// </summary>
        private void CheckShowPopupTotal()
        {
            CheckShowGift();
            if (DataManager.Instance.ixtaNixConfig.isIgnorePopup)
            {
                DataManager.Instance.ixtaNixConfig.isIgnorePopup = false;
                return;
            }
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                return;
            }
            CheckShowPopupFull();
        }
        
        /// <summary>
        /// The daily lessons popup needs the remote switch on and DataManager's own condition met.
        /// </summary>
        private void CheckShowDailyLessonsPopup()
        {
            if (!DataManager.Instance.jalnenixConfigAPI.isUsingDailyLessonsPopup)
            {
                return;
            }
            if (DataManager.Instance.IsShowDailyLessonsPopup()) {
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_DAILY_MATH_OR_ENGLISH);
            }
        }

        /// <summary>
        /// Shows the full popup at most once per install, since PlayerPrefs stores YES afterwards.
        /// It shows only when none of VIP, review or off-money applies and isCompleteL1ByMKT is
        /// true.
        /// </summary>
        private void CheckShowPopupFull()
        {
            if (Define.isVipClass() || !DEFINE.isCompleteL1ByMKT() || DataManager.Instance.ixtaNixConfig.isReview
                || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                return;
            }
            
            if (PlayerPrefs.GetString(DEFINE.KEY_SHOW_POPUP_FULL, DataInfo.NO).Equals(DataInfo.YES))
            {
                return;
            }

            EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_POPUP_FULL);
            PlayerPrefs.SetString(DEFINE.KEY_SHOW_POPUP_FULL, DataInfo.YES);
        }

        /// <summary>
        /// VIP, review and off-money accounts get the top UI. Otherwise a day count of 0 gives the
        /// small banner when isCompleteL1ByMKT is false and the big one when it is true, 1 or more
        /// gives the big banner, and a negative count shows none.
        /// </summary>
        private void CheckShowBannerTop()
        {
            if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_TOP_UI);
            }
            else
            {
                if (DEFINE.getDayLearn() == 0 && !DEFINE.isCompleteL1ByMKT())
                {
                    EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BANNER_SMALL);
                }
                else
                {
                    if (DEFINE.getDayLearn() == 0 && DEFINE.isCompleteL1ByMKT())
                    {
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BANNER_BIG);
                    }
                    else if (DEFINE.getDayLearn() >= 1)
                    {
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BANNER_BIG);
                    }
                }
            }
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// After 250 ms, starts the L1 guide and auto-open when every guard passes. The guards are:
        /// no auto-open started, tutorial not skipped, L1 not complete, not review, no popup alive,
        /// no lesson or part open, and cards already drawn.
        /// </summary>
        private async UniTaskVoid CheckTutorial()
        {
            await UniTask.Delay(TimeSpan.FromMilliseconds(250), DelayType.DeltaTime,PlayerLoopTiming.Update,new System.Threading.CancellationToken());
            if (autoOpenLessonL1Corotine != null) {
                return;
            }
            // Auto-advance is unpaused before the guards, so even a check that stops early clears
            // an earlier pause.
            DataManager.Instance.jalnenixKeyBool.isPauseAutoNextPart = false;
            if (DataManager.Instance.ixtaNixConfig.isIgnoreTutorial)
            {
                // The one-time skip is consumed here and also resets stateGame to NONE.
                DataManager.Instance.ixtaNixConfig.isIgnoreTutorial = false;
                DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
                return;
            }

            if (DEFINE.isCompleteL1() || DataManager.Instance.ixtaNixConfig.isReview)
            {
                return;
            }

            if (DataManager.Instance.ixtaNixConfig.isPopupAlive)
            {
                return;
            }
            
            if (DataManager.Instance.jalnenixKeyInt.idPart!=0 || DataManager.Instance.jalnenixKeyInt.idLesson!=0)
            {
                return;
            }
            
            if (_lessonList.Count == 0)
            {
                return;
            }

            // Only when the first home card is an L1 lesson is the guide attached and the
            // auto-open started.
            if (DEFINE.isL1(_lessonList[0].GetComponent<LessonClass>()._lessonData._id))
            {
                if (_lessonList[0] != null)
                {
                    _lessonList[0].GetComponent<LessonClass>().ShowGuding(_guiding);
                    autoOpenLessonL1Corotine = StartCoroutine(AutoOpenLessonL1());
                }
            }
        }

        /// <summary>
        /// After timeAutoOpenL1 seconds, if the home tab is still current, opens the first card's
        /// lesson the same way RegisterOnClickLesson does. It then schedules AutoNextPart toward
        /// the first part without points for level "124". The handle is not cleared when this
        /// finishes, so CheckTutorial stays inactive until CancelAllCorotineL1.
        /// </summary>
        IEnumerator AutoOpenLessonL1()
        {
            yield return new WaitForSeconds(timeAutoOpenL1);
            if (DEFINE._currentMenu == BottomMenu.HOME)
            {
                _lessonList[0].GetComponent<LessonClass>().OnClickLesson();
                DataManager.Instance._homeLessonCurrent = _lessonList[0].GetComponent<LessonClass>()._lessonData;
                DataManager.Instance.jalnenixKeyBool.isLessonComplete = APIRequest.instance.IsCompleteLessonClass(DataManager.Instance._homeLessonCurrent._id.ToString());
                DataManager.Instance.jalnenixKeyInt.idLesson = DataManager.Instance._homeLessonCurrent._id;
                DataManager.Instance.jalnenixKeyInt.idUnit = DataManager.Instance._homeLessonCurrent._idUnit;
                StartCoroutine(APIRequest.instance.ApiGetListPartClass(DataManager.Instance._homeLessonCurrent._id, isDone =>
                {
                    if (isDone)
                    {
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_INFO_PART, DataManager.Instance._homeLessonCurrent);
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_PART, true);
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_HOME, false);
                        ShowListPart();
                        EventDispatcher.Instance.PostEvent(EventID.HOME_SHOW_BLOCK_INPUT, false);
                        if (APIRequest.instance.profileUser.data != null)
                        {
                            for (int i = 0; i < _partList.Count; i++)
                            {

                                var idPartCurrent = APIRequest.instance.dataPart.parts[i].id;

                                if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                                {
                                    if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x =>
                                            x.Key.Equals("124")))
                                    {
                                        var _isComplete = APIRequest.instance.profileUser.data.levelInfosClass["124"]
                                            .partPoints.ContainsKey(idPartCurrent.ToString());

                                        // The first part without a partPoints key becomes
                                        // _partNext, and the scan stops there. Auto-advance is
                                        // scheduled only while stateGame is NONE, that is, not
                                        // right after a game.
                                        if (!_isComplete)
                                        {
                                            _partNext = _partList[i];
                                            if (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.NONE)
                                            {
                                                _isAutoNextPart = true;
                                                Invoke(nameof(AutoNextPart), timeAutoNextPart);
                                            }

                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Without a level "124" entry in the profile, the first
                                        // card is the target.
                                        _partNext = _partList[0];
                                        if (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.NONE)
                                        {
                                            _isAutoNextPart = true;
                                            Invoke(nameof(AutoNextPart), timeAutoNextPart);
                                        }
                                    }
                                }
                                else
                                {
                                    _partNext = _partList[0];
                                    if (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.NONE)
                                    {
                                        _isAutoNextPart = true;
                                        Invoke(nameof(AutoNextPart), timeAutoNextPart);
                                    }

                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without profile data, the first card is the target.
                            _partNext = _partList[0];
                            if (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.NONE)
                            {
                                _isAutoNextPart = true;
                                Invoke(nameof(AutoNextPart), timeAutoNextPart);
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Stops a pending auto-open, clears the handle so CheckTutorial can start one again, and
        /// pauses auto-advance.
        /// </summary>
        private void CancelAllCorotineL1()
        {
            if (autoOpenLessonL1Corotine != null)
            {
                StopCoroutine(autoOpenLessonL1Corotine);
                autoOpenLessonL1Corotine = null;
            }
            DataManager.Instance.jalnenixKeyBool.isPauseAutoNextPart = true;
        }
        #endregion
        /// <summary>
        /// Records how the holiday scene was entered in the holiday event manager. From the popup
        /// it is DEFAULT when everything is unlocked, otherwise the home popup; from the icon it is
        /// the home icon, with a tracking call. The scene loads after the loading delay.
        /// </summary>
        public void OnDirectSceneHoliday(bool isPopup)
        {
            if (isPopup)
            {
                if (Tet2024EventManager.IsUnlockedAll())
                {
                    Tet2024EventManager.CurrentInput = Tet2024EventManager.CURRENT_PROCESS.DEFAULT;
                }
                else
                {
                    Tet2024EventManager.CurrentInput = Tet2024EventManager.CURRENT_PROCESS.POPUP_HOME;
                }
            }
            else
            {
                Tet2024EventManager.CurrentInput = Tet2024EventManager.CURRENT_PROCESS.ICON_HOME;
                Tet2024EventManager.Tracking_Cyroto_onClick_Icon_Tet();
            }
            
            EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE,true);
            TaskUtil.Delay(this, () =>
                {
                    EventDispatcher.Instance.PostEvent(EventID.SHOW_LOADING_CIRCLE,false);
                    DEFINE.LoadScene(DEFINE.SCENE_HOLIDAY);
                }, DEFINE.TIME_LOADING);
        }
        
        private void GetValueFromIntroL1New(bool isShow)
        {
            // Set from the L1NEW_INTRO event; AutoNextPart stays idle while it is true.
            mIsShowingIntroL1New = isShow;
        }

        private void SetValueWarningBackStatus(bool isShow = false)
        {
            // Calling with no argument resets the flag, as OnClickBackPart does.
            mShowWarrningBack = isShow;
        }
        
        /// <summary>
        /// True when a valid current lesson exists, the profile carries the new class version flag
        /// and the lesson is an L1 lesson. Every L1 log check below tests this first.
        /// </summary>
        private bool IsL1NewCondition()
        {
            if (DataManager.Instance._homeLessonCurrent != null 
                && DataManager.Instance._homeLessonCurrent.IsInformationValid() 
                && APIRequest.instance.profileUser.is_new_class_version_over_2025
                && DEFINE.isL1(DataManager.Instance._homeLessonCurrent._id)) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Same test plus an unfinished lesson and no warning shown yet. A true result sets the
        /// warning flag, so this is true at most once until SetValueWarningBackStatus() clears it.
        /// </summary>
        private bool IsBackFromL1New()
        {
            if (DataManager.Instance._homeLessonCurrent != null
                && DataManager.Instance._homeLessonCurrent.IsInformationValid()
                && APIRequest.instance.profileUser.is_new_class_version_over_2025
                && DEFINE.isL1(DataManager.Instance._homeLessonCurrent._id)
                && !APIRequest.instance.IsCompleteLessonClass(DataManager.Instance._homeLessonCurrent._id.ToString())
                && !mShowWarrningBack) {
                SetValueWarningBackStatus(true);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// The log methods come in pairs that send the same fields and differ only in the
        /// trigger_event text. The NullPoint variant is chosen when
        /// APIRequest.instance.IsNewClassProfile() is true.
        /// </summary>
        private void L1NewClickPart(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_Click_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        private void L1NewNullPointClickPart(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_Click_Part_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// Called from OnClickPart, so every part click under the L1 condition is logged with its
        /// id.
        /// </summary>
        public void L1NewCheckClickPart(string stringPartID)
        {
            if (IsL1NewCondition()) {
                if (APIRequest.instance.IsNewClassProfile())
                {
                    L1NewNullPointClickPart(stringPartID);
                }
                else
                {
                    L1NewClickPart(stringPartID);
                }
            }
        }
        
        private void L1NewBackPart()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("trigger_event", "Cyroto_Listpart_Clickback_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        private void L1NewNullPointBackPart()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("trigger_event", "Cyroto_Listpart_Clickback_Part_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// Logs the back press that showed the keep-user warning; the back log has no part id.
        /// </summary>
        private void L1NewCheckClickBackPart()
        {
            if (IsL1NewCondition()) {
                if (APIRequest.instance.IsNewClassProfile())
                {
                    L1NewNullPointBackPart();
                }
                else
                {
                    L1NewBackPart();
                }
            }
        }
        
        private void L1NewKeepUserView(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_Keepuser_View");
            DataManager.Instance.SendLogToServer(param);
        }

        private void L1NewNullPointKeepUserView(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_Keepuser_View_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// Logs the keep-user popup view with the current part's id, and only when _partCurrent
        /// exists.
        /// </summary>
        public void L1NewCheckShowKeepUserPopup()
        {
            if (IsL1NewCondition()) {
                if (_partCurrent != null) {
                    if (APIRequest.instance.IsNewClassProfile())
                    {
                        L1NewNullPointKeepUserView(_partCurrent._data._idPart.ToString());
                    }
                    else
                    {
                        L1NewKeepUserView(_partCurrent._data._idPart.ToString());
                    }
                }
            }
        }

        private void L1NewKeepUserClick(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_Keepuser_Click");
            DataManager.Instance.SendLogToServer(param);
        }

        private void L1NewNullPointKeepUserClick(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_Keepuser_Click_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// Runs from the L1NEW_WARNINGBACK_CLICK event and logs the keep-user click with the
        /// current part's id.
        /// </summary>
        private void L1NewCheckClickKeepUserPopup()
        {
            if (IsL1NewCondition()) {
                if (_partCurrent != null) {
                    if (APIRequest.instance.IsNewClassProfile())
                    {
                        L1NewNullPointKeepUserClick(_partCurrent._data._idPart.ToString());
                    }
                    else
                    {
                        L1NewKeepUserClick(_partCurrent._data._idPart.ToString());
                    }
                }
            }
        }
        
        private void L1NewUnlockPartView(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_UnlockStudiedPart_View");
            DataManager.Instance.SendLogToServer(param);
        }

        private void L1NewNullPointUnlockPartView(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_UnlockStudiedPart_View_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// Logs the unlock-studied-part popup view for the part id passed in by OnClickPart.
        /// </summary>
        public void L1NewCheckShowUnlockPartPopup(string stringPartID)
        {
            if (IsL1NewCondition()) {
                if (APIRequest.instance.IsNewClassProfile())
                {
                    L1NewNullPointUnlockPartView(stringPartID);
                }
                else
                {
                    L1NewUnlockPartView(stringPartID);
                }
            }
        }
        
        private void L1NewUnlockPartClick(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_UnlockStudiedPart_Click");
            DataManager.Instance.SendLogToServer(param);
        }

        private void L1NewNullPointUnlockPartClick(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_UnlockStudiedPart_Click_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// Needs a positive stored part id. After logging, the id is reset, so a repeated click
        /// without a new popup is not logged.
        /// </summary>
        public void L1NewCheckClickUnlockPartPopup()
        {
            if (IsL1NewCondition()) {
                if (L1New.partIDClickShowPopup > 0) {
                    if (APIRequest.instance.IsNewClassProfile())
                    {
                        L1NewNullPointUnlockPartClick(L1New.partIDClickShowPopup.ToString());
                    }
                    else
                    {
                        L1NewUnlockPartClick(L1New.partIDClickShowPopup.ToString());
                    }
                    L1New.ResetPartIDClick();
                }
            }
        }
        
        private void L1NewPartLimitView(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_Limit_View");
            DataManager.Instance.SendLogToServer(param);
        }

        private void L1NewNullPointPartLimitView(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_Limit_View_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// The view log accepts an id of 0 or more, while the click log below needs a positive id.
        /// </summary>
        public void L1NewCheckShowLimitPopup()
        {
            if (IsL1NewCondition()) {
                if (L1New.partIDClickShowPopup >= 0) {
                    if (APIRequest.instance.IsNewClassProfile())
                    {
                        L1NewNullPointPartLimitView(L1New.partIDClickShowPopup.ToString());
                    }
                    else
                    {
                        L1NewPartLimitView(L1New.partIDClickShowPopup.ToString());
                    }
                }
            }
        }
        
        private void L1NewPartLimitClick(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_Limit_Click");
            DataManager.Instance.SendLogToServer(param);
        }

        private void L1NewNullPointPartLimitClick(string mStringPartID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", mStringPartID);
            param.Add("trigger_event", "Cyroto_Listpart_PopUp_Limit_Click_NullPoint_Part");
            DataManager.Instance.SendLogToServer(param);
        }
        
        /// <summary>
        /// Logs the limit popup click once per stored id, then resets the id through
        /// L1New.ResetPartIDClick.
        /// </summary>
        public void L1NewCheckClickLimitPopup()
        {
            if (IsL1NewCondition()) {
                if (L1New.partIDClickShowPopup > 0) {
                    if (APIRequest.instance.IsNewClassProfile())
                    {
                        L1NewNullPointPartLimitClick(L1New.partIDClickShowPopup.ToString());
                    }
                    else
                    {
                        L1NewPartLimitClick(L1New.partIDClickShowPopup.ToString());
                    }
                    L1New.ResetPartIDClick();
                }
            }
        }
    }
}
