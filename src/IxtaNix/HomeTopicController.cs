/*
 * Builds the level's topic screen from unit data fetched through APIRequest. Start shows the
 * loader, registers the two topic events and calls InitData, whose request callback leads to
 * ShowData. ShowData first turns every unit's lessons, plus an optional live class per unit, into
 * TopicUnitInfo and TopicInfo records with scores and week locks. It then instantiates one
 * TopicUnitController per unit and one TopicItem per record. Items report back through events: a
 * click stores the chosen lesson or live class in DataManager and loads the next scene, and each
 * unfinished lesson raises the count on the Not yet tab, while the All and Not yet buttons filter
 * every unit and rebuild the layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

namespace IxtaNix
{
    public class HomeTopicController : MonoBehaviour
    {
        #region Define

        /// <summary>
        /// Holds the unit records built in ShowData; Awake replaces it with a fresh instance, and
        /// the same records are later referenced by the unit and item views.
        /// </summary>
        public TopicListInfo _topicListInfos;

        [SerializeField]
        private TMP_Text _txtName;
        [SerializeField]
        private TMP_Text _txtNotComplete;
        [SerializeField]
        private GameObject _loading;
        [SerializeField]
        private GameObject _panelNetworkError;
        [SerializeField]
        private GameObject _topicUnitPrefab;
        [SerializeField]
        private GameObject _topicItemPrefab;
        [SerializeField]
        private GameObject _objBottom;
        [SerializeField]
        Transform _transParent;
        [SerializeField]
        Transform _canvasPopup;
        [SerializeField]
        Sprite _starEnable;
        [SerializeField]
        Sprite _starDisable;

        [SerializeField]
        private Image _imgBtnAll;
        [SerializeField]
        private Image _imgBtnNotYet;
        [SerializeField]
        private TMP_Text _txtAll;
        [SerializeField]
        private TMP_Text _txtNotYet;
        [SerializeField]
        private Color32 _colorSelect;
        [SerializeField]
        private Color32 _colorUnselect;

        [SerializeField]
        VerticalLayoutGroup _vertical;
        [SerializeField]
        RectTransform _rectContent;

        /// <summary>
        /// Number of TOPIC_SHOW_LESSON_NOT_COMPLETE events received, shown in the Not yet tab
        /// label.
        /// </summary>
        int _countLessonNotComplete = 0;

        /// <summary>
        /// Current filter read by InitBtn: true shows every row, false only unfinished lessons.
        /// </summary>
        private bool _isClickBtnAll = true;

        /// <summary>
        /// One controller per unit in ShowData order; InitBtn walks this list to apply the filter.
        /// </summary>
        public List<TopicUnitController> _topicUnitControllers = new List<TopicUnitController>();

        #endregion

        void OnDestroy()
        {
            _topicItemPrefab = null;
            _topicUnitPrefab = null;
            _panelNetworkError = null;
        }

        void Awake()
        {
            _topicListInfos = new TopicListInfo();
        }

        void Start()
        {
            ShowLoading(true);
            // Both listeners are registered before InitData starts the request, so events raised
            // while ShowData builds the views reach this controller; TopicItem posts the click
            // event with its TopicInfo as the parameter.
            this.RegisterListener(EventID.TOPIC_CLICK_ITEM, (param) => OnClickTopicItem((TopicInfo)param));
            this.RegisterListener(EventID.TOPIC_SHOW_LESSON_NOT_COMPLETE, (param) => RegisterCallBackLessonNotComplete());

            InitData();
        }

        private void InitData()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            QualitySettings.vSyncCount = 2;
            Application.targetFrameRate = 100;
            // The window is sized to 9:16 portrait from the display height, e.g. a 1920-pixel-high
            // display gives 1920 * 9 / 16 = 1080 wide, in windowed mode.
            Screen.SetResolution((Display.main.systemHeight * 9) / 16, Display.main.systemHeight, false);
            _vertical.padding.bottom = 150;
            // The request runs as a coroutine and only reports success to CallbackListUnit; on
            // success the data itself is read from APIRequest.instance.dataUnit.
            StartCoroutine(APIRequest.instance.ApiGetListUnitClass(DataManager.Instance.getIdLevel(), CallbackListUnit));
        }

        /// <summary>
        /// On failure a network error panel is added and the loader hidden; on success ShowData
        /// hides the loader itself once the views exist.
        /// </summary>
        private void CallbackListUnit(bool _isDone, int idLevel)
        {
            if (_isDone)
            {
                ShowData();
            }
            else
            {
                ShowNetworkError();
                ShowLoading(false);
            }
        }

        /// <summary>
        /// Show data
        /// </summary>
        private void ShowData()
        {
            _txtName.text = string.Format("{0}{1}", "Level ", Define.getLevelByLevelId(DataManager.Instance.getIdLevel()));
            // First pass: one TopicUnitInfo per unit in response order; _idWeekIndex is the unit's
            // position, which the week locks compare against.
            for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
            {
                //Init Topic
                var topicUnitInfo = new TopicUnitInfo();
                topicUnitInfo._unit = APIRequest.instance.dataUnit.data[i].info.name;
                topicUnitInfo._unitVi = APIRequest.instance.dataUnit.data[i].info.nameVi;
                topicUnitInfo._idWeek = APIRequest.instance.dataUnit.data[i].info.week;
                topicUnitInfo._idWeekIndex = i;

                for (int j = 0; j < APIRequest.instance.dataUnit.data[i].lessons.Count; j++)
                {
                    //Init Topic
                    var topicInfo = new TopicInfo();
                    topicInfo._id = APIRequest.instance.dataUnit.data[i].lessons[j].id;
                    topicInfo._name = APIRequest.instance.dataUnit.data[i].lessons[j].name;
                    topicInfo._nameVi = APIRequest.instance.dataUnit.data[i].lessons[j].nameVi;
                    topicInfo._idInList = (i + 1);
                    topicInfo._starEnable = _starEnable;
                    topicInfo._starDisable = _starDisable;
                    topicInfo._isLiveClass = false;
                    topicInfo._idUnit = APIRequest.instance.dataUnit.data[i].lessons[j].unitId;

                    // If the profile or its level table is missing, _score keeps its default 0.
                    // Only lessons listed in the current level's lessonFinished get a score, read
                    // from lessonPoints and rounded, e.g. 79.6 becomes 80.
                    if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfosClass != null)
                    {
                        if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x => x.Key.Equals(DataManager.Instance.getIdLevel().ToString())))
                        {
                            if (APIRequest.instance.profileUser.data.levelInfosClass[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Exists(x => x.Equals(APIRequest.instance.dataUnit.data[i].lessons[j].id.ToString())))
                            {
                                int scorePoint = 0;
                                // Requires lessonPoints to hold an entry for each lesson id listed
                                // in lessonFinished.
                                scorePoint = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosClass[DataManager.Instance.getIdLevel().ToString()].lessonPoints[APIRequest.instance.dataUnit.data[i].lessons[j].id.ToString()]);
                                topicInfo._score = scorePoint;
                            }
                            else
                            {
                                topicInfo._score = 0;
                            }
                        }
                        else
                        {
                            topicInfo._score = 0;
                        }
                    }

                    // With another level selected, both inner branches leave _currentWeekIndex
                    // equal to weekIndexMax. Lessons in units past it are marked unlocked here;
                    // TopicUnitController.InitData then locks those whole units and sets the flag
                    // through ShowLockByWeek.
                    if (DataManager.Instance.ixtaNixConfig.currentLevelSelected != 0)
                    {
                        int _currentWeekIndex = 0;
                        if (DataManager.Instance.ixtaNixConfig.weekIndexMax == DataManager.Instance.ixtaNixConfig.weekIndexSelected)
                        {
                            _currentWeekIndex = DataManager.Instance.ixtaNixConfig.weekIndexSelected;
                        }
                        else
                        {
                            _currentWeekIndex = DataManager.Instance.ixtaNixConfig.weekIndexMax;
                        }
                        if (topicUnitInfo._idWeekIndex > _currentWeekIndex)
                        {
                            topicInfo._isLockByWeek = false;
                        }
                        else
                        {
                            // In units up to the current week, a lesson is locked only when
                            // currentLevel is 124, weekIndex is 0, its id is in listPartLock and
                            // Define.isVipClass is false; otherwise the flag keeps its default
                            // false.
                            if (DataManager.Instance.ixtaNixConfig.currentLevel == 124 && DataManager.Instance.ixtaNixConfig.weekIndex == 0)
                            {
                                if (DataManager.Instance.ixtaNixConfig.listPartLock.Contains(topicInfo._id.ToString()) && !Define.isVipClass())
                                {
                                    topicInfo._isLockByWeek = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a selected level, the unit index is compared with weekIndex
                        // directly.
                        if (topicUnitInfo._idWeekIndex > DataManager.Instance.ixtaNixConfig.weekIndex)
                        {
                            topicInfo._isLockByWeek = false;
                        }
                        else
                        {
                            if (DataManager.Instance.ixtaNixConfig.currentLevel == 124 && DataManager.Instance.ixtaNixConfig.weekIndex == 0)
                            {
                                if (DataManager.Instance.ixtaNixConfig.listPartLock.Contains(topicInfo._id.ToString()) && !Define.isVipClass())
                                {
                                    topicInfo._isLockByWeek = true;
                                }
                            }
                        }
                    }

                    topicUnitInfo._items.Add(topicInfo);
                }

                //Add Liveclass
                if (APIRequest.instance.dataUnit.data[i].liveclass != null && APIRequest.instance.dataUnit.data[i].liveclass.id != 0)
                {
                    var topicInfo = new TopicInfo();
                    topicInfo._id = APIRequest.instance.dataUnit.data[i].liveclass.id;
                    topicInfo._name = "Live Class";
                    topicInfo._nameVi = "Live Class";
                    topicInfo._idInList = (i + 1);
                    topicInfo._starEnable = _starEnable;
                    topicInfo._starDisable = _starDisable;
                    topicInfo._isLiveClass = true;
                    topicInfo._liveClassInfo._weekIndexFromLesson = topicUnitInfo._idWeekIndex;
                    topicInfo._liveClassInfo._id = APIRequest.instance.dataUnit.data[i].liveclass.id;
                    topicInfo._liveClassInfo._idUnit = APIRequest.instance.dataUnit.data[i].liveclass.unitId;
                    topicInfo._liveClassInfo._descriptions = APIRequest.instance.dataUnit.data[i].liveclass.description;
                    topicInfo._liveClassInfo._liveIndex = APIRequest.instance.dataUnit.data[i].liveclass.live_index;
                    topicInfo._liveClassInfo._nameEn = "Live Class";
                    topicInfo._liveClassInfo._nameVi = "Live Class";
                    topicInfo._liveClassInfo._current_time = APIRequest.instance.dataUnit.data[i].liveclass.current_time;
                    // The image URL joins LocalPathUtils.domain with the server path, and the
                    // local path is PATH_LOCAL/<id>.png.
                    topicInfo._liveClassInfo._urlImg = LocalPathUtils.domain + APIRequest.instance.dataUnit.data[i].liveclass.imagePath;
                    topicInfo._liveClassInfo._status = APIRequest.instance.dataUnit.data[i].liveclass.status;
                    topicInfo._liveClassInfo._path = DEFINE.PATH_LOCAL + "/" + topicInfo._id + ".png";

                    topicInfo._liveClassInfo._timeStart1 = APIRequest.instance.dataUnit.data[i].liveclass.start_time_1st;
                    topicInfo._liveClassInfo._timeEnd1 = APIRequest.instance.dataUnit.data[i].liveclass.end_time_1st;
                    topicInfo._liveClassInfo._timeStart2 = APIRequest.instance.dataUnit.data[i].liveclass.start_time_2nd;
                    topicInfo._liveClassInfo._timeEnd2 = APIRequest.instance.dataUnit.data[i].liveclass.end_time_2nd;

                    // The live class score comes from the profile's avgPoints, keyed by the live
                    // class id as a string, and stays 0 when absent.
                    if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.liveClassInfo != null && APIRequest.instance.profileUser.data.liveClassInfo.avgPoints.ContainsKey(topicInfo._liveClassInfo._id.ToString()))
                    {
                        int scorePoint = Mathf.RoundToInt(APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[topicInfo._liveClassInfo._id.ToString()]);
                        topicInfo._score = scorePoint;
                    }
                    topicUnitInfo._items.Add(topicInfo);
                }
                _topicListInfos._topics.Add(topicUnitInfo);
            }

            // Second pass: one unit view under _transParent and one item view per record under the
            // unit's own container. Items go into the unit's _items before its InitData, which
            // reads that list to style each row and count completion.
            for (int y = 0; y < _topicListInfos._topics.Count; y++)
            {
                var topicUnitController = Instantiate(_topicUnitPrefab, _transParent).GetComponent<TopicUnitController>();

                for (int t = 0; t < _topicListInfos._topics[y]._items.Count; t++)
                {
                    var topicItem = Instantiate(_topicItemPrefab, topicUnitController.getTransParent()).GetComponent<TopicItem>();
                    TopicInfo topicInfo = _topicListInfos._topics[y]._items[t];
                    // Replaces the earlier i + 1 with the row's position inside its unit, so the
                    // first row of each unit gets 0, which TopicItem.ShowData treats as playable.
                    topicInfo._idInList = t;
                    topicInfo._starEnable = _starEnable;
                    topicInfo._starDisable = _starDisable;
                    topicItem.InitData(topicInfo);
                    topicUnitController._items.Add(topicItem);
                }
                topicUnitController.InitData(_topicListInfos._topics[y]);
                _topicUnitControllers.Add(topicUnitController);
            }
            // These colors are overwritten by the OnClickNotLearnTopic call below, which opens the
            // screen on the Not yet filter.
            _imgBtnAll.color = _colorSelect;
            _imgBtnNotYet.color = _colorUnselect;
            _txtAll.color = _colorUnselect;
            _txtNotYet.color = _colorSelect;
            _rectContent.anchoredPosition = Vector2.zero;

            OnClickNotLearnTopic();
            ShowLoading(false);
            // ShowBottom runs after a 100 ms delay and is not awaited.
            ShowBottom(100).Forget();
        }

        /// <summary>
        /// Each unscored lesson in an unlocked unit posts one event during unit InitData, so three
        /// such lessons give "Incomplete (3)", or the Vietnamese label when Define.isVietNamVersion
        /// is true. The count is not reset in this class.
        /// </summary>
        private void RegisterCallBackLessonNotComplete()
        {
            _countLessonNotComplete++;
            if (_countLessonNotComplete > 0)
            {
                if (Define.isVietNamVersion())
                {
                    _txtNotYet.text = string.Format("{0}{1}{2}{3}", "Chưa hoàn thành ", "(", _countLessonNotComplete, ")");
                }
                else
                {
                    _txtNotYet.text = string.Format("{0}{1}{2}{3}", "Incomplete ", "(", _countLessonNotComplete, ")");
                }
            }
        }

        /// <summary>
        /// Waits _timeDelay milliseconds, then shows the bottom object and makes it the last
        /// sibling so it is drawn over the others; any exception thrown there, such as from an
        /// object destroyed during the wait, is swallowed.
        /// </summary>
        private async UniTaskVoid ShowBottom(int _timeDelay = 0)
        {
            await UniTask.Delay(_timeDelay);
            try
            {
                _objBottom.SetActive(true);
                _objBottom.transform.SetAsLastSibling();
            }
            catch (Exception)
            {
            }
        }

        #region Button Control
        /// <summary>
        /// Clears both lesson source fields before returning to the home scene.
        /// </summary>
        public void OnClickBack()
        {
            DataManager.Instance.ixtaNixConfig.sourceLesson = SOURCE_LESSON_FROM.HOME;
            DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }

        /// <summary>
        /// Both filter buttons only set _isClickBtnAll; InitBtn does the recoloring, filtering and
        /// relayout.
        /// </summary>
        public void OnClickAllTopic()
        {
            _isClickBtnAll = true;
            InitBtn();
        }

        public void OnClickNotLearnTopic()
        {
            _isClickBtnAll = false;
            InitBtn();
        }
        #endregion

        #region Event CallBack
        /// <summary>
        /// A live class stores its id and info in DataManager and opens the live class scene. A
        /// lesson is looked up by id, compared as strings, across all units; the first match resets
        /// and fills _homeLessonCurrent. If no unit holds the id, _homeLessonCurrent is left as it
        /// was.
        /// </summary>
        private void OnClickTopicItem(TopicInfo _info)
        {
            if (_info._isLiveClass)
            {
                DataManager.Instance.jalnenixKeyInt.idLiveClass = _info._id;
                DataManager.Instance._liveClassInfo = _info._liveClassInfo;
                moveLiveClass().Forget();
                return;
            }
            for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
            {
                if (APIRequest.instance.dataUnit.data[i].lessons.Any(x => x.id.ToString().Equals(_info._id.ToString())))
                {
                    DataManager.Instance._homeLessonCurrent.Reset();
                    Lesson _dataLesson = APIRequest.instance.dataUnit.data[i].lessons.Find(x => x.id.ToString().Equals(_info._id.ToString()));
                    DataManager.Instance._homeLessonCurrent._id = _dataLesson.id;
                    DataManager.Instance._homeLessonCurrent._idUnit = _dataLesson.unitId;
                    DataManager.Instance._homeLessonCurrent._urlImg = _dataLesson.imgLearned;
                    DataManager.Instance._homeLessonCurrent._nameVi = _dataLesson.nameVi;
                    DataManager.Instance._homeLessonCurrent._nameEn = _dataLesson.name;
                    DataManager.Instance._homeLessonCurrent._score = _info._score;
                    DataManager.Instance._homeLessonCurrent._descriptions = _dataLesson.description;
                    DataManager.Instance._homeLessonCurrent._path = DEFINE.PATH_LOCAL + "/" + _dataLesson.id + ".png";
                    break;
                }
            }
            // Part and step go back to 0 and the part record is cleared field by field, leaving no
            // part selected before the home scene loads.
            DataManager.Instance.jalnenixKeyBool.isLessonComplete = (APIRequest.instance.IsCompleteLessonClass(_info._id.ToString()));
            DataManager.Instance.jalnenixKeyInt.idPart = 0;
            DataManager.Instance.jalnenixKeyInt.idStep = 0;
            DataManager.Instance.jalnenixKeyInt.idUnit = _info._idUnit;
            DataManager.Instance.ixtaNixConfig.sourceLesson = SOURCE_LESSON_FROM.ALL_LESSON;
            if (DataManager.Instance._homePartData != null)
            {
                DataManager.Instance._homePartData._idLesson = 0;
                DataManager.Instance._homePartData._idPart = 0;
                DataManager.Instance._homePartData._idPartInList = 0;
                DataManager.Instance._homePartData._idUnit = 0;
                DataManager.Instance._homePartData._isCompletePart = false;
                DataManager.Instance._homePartData._isCurrentActive = false;
                DataManager.Instance._homePartData._isPartJalnenixCall = false;
                DataManager.Instance._homePartData._isPartFinal = false;
                DataManager.Instance._homePartData._isPartRepot = false;
                DataManager.Instance._homePartData._name = null;
                DataManager.Instance._homePartData._partCode = null;
                DataManager.Instance._homePartData._scorePart = 0;
            }
            moveHome().Forget();
        }

        /// <summary>
        /// Chuyển qua màn hình chọn lession
        /// </summary>
        private async UniTaskVoid moveHome()
        {
            // Shows the waiting indicator on the popup canvas for 250 ms before loading the scene;
            // moveLiveClass does the same for the live class scene.
            DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.CHOOSE_LESSON_FROM_ALL_LESSON;
            WaitingCycle.WaitingForResponse(_canvasPopup);
            await UniTask.Delay(250);
            WaitingCycle.HideCycle();
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }

        private async UniTaskVoid moveLiveClass()
        {
            DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.CHOOSE_LESSON_FROM_ALL_LESSON;
            WaitingCycle.WaitingForResponse(_canvasPopup);
            await UniTask.Delay(250);
            WaitingCycle.HideCycle();
            DEFINE.LoadScene(DEFINE.SCENE_LIVE_CLASS);
        }
        #endregion

        /// <summary>
        /// Recolors both tabs, applies the filter to every unit, scrolls the content back to the
        /// top and restarts the layout group. Each text takes the opposite color of its button
        /// image.
        /// </summary>
        private void InitBtn()
        {
            if (_isClickBtnAll)
            {
                _imgBtnAll.color = _colorSelect;
                _imgBtnNotYet.color = _colorUnselect;
                _txtAll.color = _colorUnselect;
                _txtNotYet.color = _colorSelect;
                for (int i = 0; i < _topicUnitControllers.Count; i++)
                {
                    _topicUnitControllers[i].ShowAllItemCheckStatus(true);
                }
                _rectContent.anchoredPosition = Vector2.zero;

            }
            else
            {
                _imgBtnAll.color = _colorUnselect;
                _imgBtnNotYet.color = _colorSelect;
                _txtAll.color = _colorSelect;
                _txtNotYet.color = _colorUnselect;
                for (int i = 0; i < _topicUnitControllers.Count; i++)
                {
                    _topicUnitControllers[i].ShowAllItemCheckStatus(false);
                }
                _rectContent.anchoredPosition = Vector2.zero;
            }

            StartCoroutine(UpdateLayoutGroup());
        }

        IEnumerator UpdateLayoutGroup()
        {
            // Disabling the layout group and enabling it again after the frame ends makes it lay
            // out the children again once the filter has switched rows on or off.
            _vertical.enabled = false;
            yield return new WaitForEndOfFrame();
            _vertical.enabled = true;
        }

        private void ShowLoading(bool _isShow)
        {
            // Unity's bool check skips the call when _loading is unassigned or destroyed.
            if (_loading)
            {
                _loading.SetActive(_isShow);
            }
        }

        /// <summary>
        /// Show sập mạng
        /// </summary>
        private void ShowNetworkError()
        {
            // Each call adds a new panel instance under the popup canvas.
            Instantiate(_panelNetworkError, _canvasPopup.transform);
        }
    }
}
