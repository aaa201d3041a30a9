/*
 * Fills a lesson report screen from the lesson report and profile data held by APIRequest and
 * DataManager, and sends the back, share and improve buttons on to other scenes or events. Start
 * runs InitData once. InitData plays an intro clip, adjusts the layout on PC, and sets the lesson
 * image, learning day, totals, level and word progress. It then builds one row per distinct
 * content item for speaking, listening, writing and reading, averaging repeated scores and turning
 * each section's mean into one to five stars. InitData sets _rank, _learnedWord and _totalWord
 * before the Show methods that read them, so the order of its steps matters. isQuitReport records
 * whether the keep-user step has been passed, and both OnClickBack and OnClickImprove read it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace IxtaNix
{
    /// <summary>
    /// Needs its serialized references assigned in the inspector: most Show methods use them
    /// directly, and only the skill label lists and the star image lists skip null entries.
    /// </summary>
    public class LesonReportController : MonoBehaviour
    {
        /// <summary>
        /// Full and empty star sprites: the plain pair draws the detail-panel rating, and the Small
        /// pair draws the four per-skill ratings.
        /// </summary>
        [Header("Total")]
        [SerializeField]
        Sprite _starON;
        [Header("Total")]
        [SerializeField]
        Sprite _starONSmall;
        [SerializeField]
        Sprite _starOFF;
        [SerializeField]
        Sprite _starOFFSmall;
        /// <summary>
        /// Read only by the public ShowAvatar, which InitData does not call.
        /// </summary>
        [SerializeField]
        List<GameObject> _avatars;
        /// <summary>
        /// Every image in this list gets the same current lesson picture.
        /// </summary>
        [SerializeField]
        List<Image> _imgLesson;       
        /// <summary>
        /// Each list's labels all show one value: skill 1 is the lesson's word total, skill 2 its
        /// sentence total and skill 3 the rank as a percentage.
        /// </summary>
        [SerializeField]
        List<TMPro.TextMeshProUGUI> _txtSkill1;
        [SerializeField]
        List<TMPro.TextMeshProUGUI> _txtSkill2;
        [SerializeField]
        List<TMPro.TextMeshProUGUI> _txtSkill3;
        [SerializeField]
        List<TMPro.TextMeshProUGUI> _txtDayLearn;
        /// <summary>
        /// Plays the clips that speaking rows hand back through DoActionClickSpeak; if it is unset,
        /// those clicks are ignored.
        /// </summary>
        [SerializeField]
        AudioSource audioSource;
        /// <summary>
        /// Shown when a speaking row reports a null clip; nothing in this class hides it again.
        /// </summary>
        [SerializeField]
        GameObject bgFade;
        /// <summary>
        /// Both panels move up 75 units on PC and are switched on or off at the end of InitData by
        /// review, VIP and payment flags.
        /// </summary>
        [SerializeField]
        GameObject _panelShare;
        [SerializeField]
        GameObject _panelImprove;
        [SerializeField]
        VerticalLayoutGroup _groupLayoutDetails;
        [Header("Details")]
        [SerializeField]
        Image _slider;
        [SerializeField]
        TMPro.TextMeshProUGUI _txtComment;
        [SerializeField]
        List<UnityEngine.UI.Image> _starDetails;
        [SerializeField]
        TMPro.TMP_Text _txtLevel;
        [SerializeField]
        TMPro.TMP_Text _txtWorkProgress;
        [Header("Speaking")]
        [SerializeField]
        GameObject _speakPrefabs;
        [SerializeField]
        Transform _speakParent;       
        [SerializeField]
        List<UnityEngine.UI.Image> _starSpeaking;
        [Header("Listening")]
        [SerializeField]
        GameObject _listeningPrefabs;
        [SerializeField]
        Transform _listenParent;
        [SerializeField]
        List<UnityEngine.UI.Image> _starListening;
        [Header("Writing")]
        [SerializeField]
        GameObject _writinggPrefabs;
        [SerializeField]
        Transform _writingParent;      
        [SerializeField]
        List<UnityEngine.UI.Image> _starWriting;
        [Header("Reading")]
        [SerializeField]
        GameObject _readingPrefabs;
        [SerializeField]
        Transform _readingParent;
        [SerializeField]
        List<UnityEngine.UI.Image> _starReading;
        /// <summary>
        /// Intro voice clips: the VIP one for VIP classes, the free one otherwise.
        /// </summary>
        [SerializeField]
        AudioClip _clipVip;
        [SerializeField]
        AudioClip _clipFree;
        /// <summary>
        /// Percentage of peers the learner beats, from the report; a report value of 0 is replaced
        /// by 28.
        /// </summary>
        int _rank;
        /// <summary>
        /// Words learned at the current level from the profile, plus this lesson's words when the
        /// auto-next flag is set.
        /// </summary>
        private int _learnedWord;
        /// <summary>
        /// Word target of the current level, used as the denominator in the progress text and
        /// slider.
        /// </summary>
        private int _totalWord;
        /// <summary>
        /// True once the keep-user step has been shown, or when CheckOnBackReport restores it; a
        /// later back press then leaves the report.
        /// </summary>
        bool isQuitReport;
        private void Start()
        {
            // Runs once per instance, so the PC position shifts in InitData are applied only once.
            InitData();
        }
        void PlayIntro()
        {
            // Chooses the intro clip from Define.isVipClass only.
            SoundManager.instance.PlayClip(Define.isVipClass() ? _clipVip : _clipFree);
        }
        void InitData()
        {
            PlayIntro();
            // Offsets are added to the current anchored y, not set absolutely, so the move is
            // relative to the scene layout.
            if (Define.isPC())
            {
                _groupLayoutDetails.padding.bottom = 170;
                var recShare = _panelShare.GetComponent<RectTransform>();
                var recImprove = _panelImprove.GetComponent<RectTransform>();
                recShare.anchoredPosition = new Vector2(recShare.anchoredPosition.x, recShare.anchoredPosition.y + 75);
                recImprove.anchoredPosition = new Vector2(recImprove.anchoredPosition.x, recImprove.anchoredPosition.y + 75);
            }
            // Runs before the data check, so the pre-download starts even when the report data is
            // missing.
            VideoCallDownloadCtrl.Instance.TriggerPreDownloadDataCyroTo();
            // Must run before any button press so that isQuitReport reflects a return from the
            // improve flow.
            CheckOnBackReport();
            // The lesson image and learning day do not depend on report data, so they are set
            // before the null check.
            ShowImgLesson();
            ShowLearnDay();
            // With no report data, only the disconnect event is posted; every later step assumes
            // data is non-null and stays unfilled.
            if (APIRequest.instance.lessonReport.data == null)
            {
                this.PostEvent(EventID.SHOW_NETWORK_DISCONNECT, true);
                return;
            }
            // For example, a rank of 0 becomes 28, and a rank of 65 stays 65.
            _rank = APIRequest.instance.lessonReport.data.rank == 0 ? 28 : APIRequest.instance.lessonReport.data.rank;
            _totalWord = Define.getWordByLevel(DataManager.Instance.jalnenixKeyInt.level);
            // When the profile has no level info, _learnedWord keeps its default of 0.
            if (APIRequest.instance.profileUser.data.levelInfosClass != null)
            {
                _learnedWord = APIRequest.instance.profileUser.data.levelInfosClass[DataManager.Instance.getIdLevel().ToString()].totalWordLearned;
            }

            // A one-shot flag, cleared right away so the lesson's words are added only once; for
            // example, 120 learned plus 15 in this lesson gives 135.
            if (DataManager.Instance.ixtaNixConfig.isAutoNextPartReport)
            {
                DataManager.Instance.ixtaNixConfig.isAutoNextPartReport = false;              
                _learnedWord += APIRequest.instance.lessonReport.data.totalWord;
            }
            ShowSkill_1(APIRequest.instance.lessonReport.data.totalWord.ToString());
            ShowSkill_2(APIRequest.instance.lessonReport.data.totalSentence.ToString());
            ShowSkill_3(_rank.ToString() + "%");
            // ShowLevel and ShowWorkProgress must follow the word assignments above, because they
            // read those fields.
            ShowLevel();
            ShowWorkProgress();


            // Each call groups its skill's entries by content, adds rows and sets that skill's
            // stars; an empty skill hides its parent.
            ShowSpeak();
            ShowListen();
            ShowWrite();
            ShowReading();
            // Fills the detail panel at once; it reads _rank and _learnedWord, so it must run
            // after they are set.
            OpenPanelDetails(true);
            // Review mode hides both panels; otherwise sharing shows only for VIP classes and
            // improvement only when isOffMoney is false.
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                _panelShare.SetActive(false);
                _panelImprove.SetActive(false);
            }
            else
            {
                _panelShare.SetActive(Define.isVipClass());
                _panelImprove.SetActive(!DataManager.Instance.ixtaNixConfig.isOffMoney);
            }

        }
        public void OnClickWatchMore()
        {
            // Refills the detail panel, which also restarts the slider animation from zero.
            OpenPanelDetails(true);
        }
        public void OnClickCloseDetails()
        {
            OpenPanelDetails(false);
        }
        /// <summary>
        /// OnClickImprove sets fromKeepUserToMHBL when leaving after the keep-user step; on the
        /// next report this consumes the flag and restores isQuitReport, so the keep-user prompt is
        /// not shown again.
        /// </summary>
        private void CheckOnBackReport()
        {
            if (DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL)
            {
                DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL = false;
                isQuitReport = true;
            }
        }



        /// <summary>
        /// VIP, review and off-money users leave at once; other users first get the keep-user event
        /// and leave on the next press. Leaving either opens the sticker scene after 0.1 seconds,
        /// or returns to the home part view and destroys this report object.
        /// </summary>
        public void OnClickBack()
        {
            if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                if (DataManager.Instance.ixtaNixConfig.isShowUnlockSticker)
                {
                    // An empty sticker key skips the PlayerPrefs write, but the sticker scene
                    // still loads.
                    if (!string.IsNullOrEmpty(DataManager.Instance.ixtaNixConfig.keyGetSticker))
                        PlayerPrefs.SetString(DataManager.Instance.ixtaNixConfig.keyGetSticker, DataInfo.YES);
                    TaskUtil.Delay(this, () =>
                    {
                        DEFINE.LoadScene(DEFINE.SCENE_ADD_STICKER);
                    }, 0.1f);
                }
                else
                {
                    // Set before posting HOME_SHOW_PART, presumably for the home view to read.
                    DataManager.Instance.ixtaNixConfig.isIgnoreLoadingCircle = true;
                    this.PostEvent(EventID.HOME_SHOW_PART, true);
                    DEFINE.COUNT_TAB_SPEAK_USER = 0;
                    Destroy(this.gameObject);
                }
                return;
            }
            if (!isQuitReport)
            {
                isQuitReport = true;
                // Both branches post the same event; a flash sale changes only which source field
                // records the entry point.
                if (Flashsale.isON())
                {
                    DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Report_KeepUser_FS;
                    this.PostEvent(EventID.REPORT_SHOW_KEEP_USER);
                }
                else
                {
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Report_KeepUser;
                    this.PostEvent(EventID.REPORT_SHOW_KEEP_USER);
                }
            }
            else
            {
                if (DataManager.Instance.ixtaNixConfig.isShowUnlockSticker)
                {
                    if (!string.IsNullOrEmpty(DataManager.Instance.ixtaNixConfig.keyGetSticker))
                        PlayerPrefs.SetString(DataManager.Instance.ixtaNixConfig.keyGetSticker, DataInfo.YES);
                    TaskUtil.Delay(this, () =>
                    {
                        DEFINE.LoadScene(DEFINE.SCENE_ADD_STICKER);
                    }, 0.1f);
                }
                else
                {
                    DataManager.Instance.ixtaNixConfig.isIgnoreLoadingCircle = true;
                    this.PostEvent(EventID.HOME_SHOW_PART, true);
                    DEFINE.COUNT_TAB_SPEAK_USER = 0;
                    Destroy(this.gameObject);
                }
            }
        }
        void ShowLevel()
        {
            // For example, level 3 produces the text "Level3".
            _txtLevel.text = string.Format("{0}{1}", "Level", DataManager.Instance.jalnenixKeyInt.level);
        }
        void ShowWorkProgress()
        {
            // For example, 135 learned of 500 gives "Baby has learned 135/500 words" outside the
            // Vietnamese version.
            _txtWorkProgress.text = string.Format("{0}{1}/{2}{3}", Define.isVietNamVersion() ? "Bé đã học " : "Baby has learned ", _learnedWord, _totalWord, Define.isVietNamVersion() ? " từ vựng" : " words");
        }
        public void ShowAvatar()
        {
            for (int index = 0; index < _avatars.Count; index++)
            {
                // Every avatar object loads the first user's avatar.
                Define.LoadImage(APIRequest.instance.userInfo.users[0].avatar, _avatars[index].gameObject);
            }
        }
        void ShowImgLesson()
        {
            for (int index = 0; index < _imgLesson.Count; index++)
            {
                // A cached lesson sprite is used when present; otherwise the image loads from the
                // lesson's URL and path.
                if (DataManager.Instance._homeLessonCurrent._imgLesson != null)
                    _imgLesson[index].sprite = DataManager.Instance._homeLessonCurrent._imgLesson;
                else
                    DEFINE.LoadImage(DataManager.Instance._homeLessonCurrent._urlImg, _imgLesson[index], DataManager.Instance._homeLessonCurrent._path);
            }
        }
        void ShowLearnDay()
        {
            for (int index = 0; index < _txtDayLearn.Count; index++)
            {
                // Displays getDayLearn plus one, so a value of 0 shows as day 1.
                if (Define.isVietNamVersion())
                    _txtDayLearn[index].text = "Ngày học: " + (DEFINE.getDayLearn() + 1).ToString();
                else
                    _txtDayLearn[index].text = "Learning days: " + (DEFINE.getDayLearn() + 1).ToString();
            }
            
        }  
        public void OnClickShare()
        {
            // Falls back to -1 when no profile id is stored, so the link carries "-1".
            var profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            var lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
            // The analytics tag is built as L, level, U, unit, B, lesson; for example, level 2,
            // unit 5, lesson 17 gives "L2U5B17".
            UsingFirebaseAnalytic.instance.LessonReportShare("L"+DataManager.Instance.getLevel().ToString()+ "U"+ DataManager.Instance.jalnenixKeyInt.idUnit.ToString() + "B"+lessonId);
            var url = "";
            // The report page and lang parameter follow the app version; the Vietnamese and
            // default links append EndPointJalnenixExist, and the Indonesian one does not.
            if (Define.isVietNamVersion())
                url = string.Format("https://app.kidslessons.example/LessonReportClass.html?profileid={0}&lessonid={1}&lang=vi", profileId,lessonId)+ Define.EndPointJalnenixExist();
            else if (Define.isIndoVersion())
                url = string.Format("https://app.kidslessons-id.example/LessonReport.html?profileid={0}&lessonid={1}&lang=id", profileId, lessonId);
            else
                url = string.Format("https://app.kidslessons.example/LessonReportClass.html?profileid={0}&lessonid={1}&lang=en", profileId, lessonId) + Define.EndPointJalnenixExist();
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        public void OnClickImprove()
        {
            // Sets the auto-open flag and shows the loading circle before the delayed scene load.
            DataManager.Instance.ixtaNixConfig.isAutoOpenPartReport = true;
            this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            // Carries isQuitReport across the scene load, and CheckOnBackReport reads it back on
            // the next report.
            if (isQuitReport)
                DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL = true;
            else
                DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL = false;
            // After DEFINE.TIME_LOADING, records the CTA source, logs the click and loads the MHBL
            // scene.
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Report_CTA;
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
                DEFINE.LoadScene(DEFINE.SCENE_MHBL);
            }, DEFINE.TIME_LOADING);
        }
        public void OnClickConnectTeacher()
        {
            Define.KetNoiGiaoVien();
        }

        void ShowSkill_1(string _totalSkill1)
        {
            for (int i = 0; i < _txtSkill1.Count; i++)
            {
                // Unity's bool conversion skips unassigned or destroyed labels.
                if (_txtSkill1[i])
                {
                    _txtSkill1[i].text = _totalSkill1;
                }
            }
        }
        void ShowSkill_2(string _totalSkill2)
        {
            for (int i = 0; i < _txtSkill2.Count; i++)
            {
                if (_txtSkill2[i])
                {
                    _txtSkill2[i].text = _totalSkill2;
                }
            }
        }
        void ShowSkill_3(string _totalSkill3)
        {
            for (int i = 0; i < _txtSkill3.Count; i++)
            {
                if (_txtSkill3[i])
                {
                    _txtSkill3[i].text = _totalSkill3;
                }
            }
        }
        void OpenPanelDetails(bool _isShow)
        {
            if (_isShow)
            {
                // pointAvg is rounded before conversion to stars; for example, 72.6 becomes 73.
                ShowStarDetails(Define.getStarByPoint(Mathf.RoundToInt(APIRequest.instance.lessonReport.data.pointAvg)));
                ShowSlider();
                if (Define.isVietNamVersion())
                {
                    ShowComment("Con học tốt lắm! Hãy tiếp tục phát huy nhé! Kết quả học của con tốt hơn " + _rank.ToString() + "%" + " các bạn khác.");
                }
                else
                {
                    ShowComment("You are doing very well in your studies! Keep up the great work! Your results are better than " + _rank.ToString() + "%" + " of your peers.");
                }
            }
        }
        /// <summary>
        /// Image i is lit when i &lt;= _star - 1, so the first _star images are on: 3 stars over
        /// five images lights indices 0 to 2, and 0 lights none.
        /// </summary>
        void ShowStarDetails(int _star)
        {
            for (int i = 0; i < _starDetails.Count; i++)
            {
                if (_starDetails[i] != null)
                {
                    _starDetails[i].sprite = (i <= (_star - 1) ? _starON : _starOFF);
                }
            }
        }
        /// <summary>
        /// Same rule as ShowStarDetails, using the small sprites.
        /// </summary>
        void ShowStarListening(int _star)
        {
            for (int i = 0; i < _starListening.Count; i++)
            {
                if (_starListening[i] != null)
                {
                    _starListening[i].sprite = (i <= (_star - 1) ? _starONSmall : _starOFFSmall);
                }
            }
        }

        void ShowStarWriting(int _star)
        {
            for (int i = 0; i < _starWriting.Count; i++)
            {
                if (_starWriting[i] != null)
                {
                    _starWriting[i].sprite = (i <= (_star - 1) ? _starONSmall : _starOFFSmall);
                }
            }
        }
        void ShowStarReading(int _star)
        {
            for (int i = 0; i < _starReading.Count; i++)
            {
                if (_starReading[i] != null)
                {
                    _starReading[i].sprite = (i <= (_star - 1) ? _starONSmall : _starOFFSmall);
                }
            }
        }
        void ShowStarSpeaking(int _star)
        {
            for (int i = 0; i < _starSpeaking.Count; i++)
            {
                if (_starSpeaking[i] != null)
                {
                    _starSpeaking[i].sprite = (i <= (_star - 1) ? _starONSmall : _starOFFSmall);
                }
            }
        }
        void ShowComment(string _commment)
        {
            _txtComment.text = _commment;
        }
        void ShowSlider()
        {
            // For example, 135 learned of 500 gives 0.27; the fill is reset to 0 and tweened to
            // that value over one second with DOTween.
            var fill = (float)_learnedWord / (float)_totalWord;
            _slider.fillAmount = 0;
            _slider.DOFillAmount(fill, 1);
        }
        /// <summary>
        /// Groups reading entries by content, truncates each group's mean to an integer, adds one
        /// row per content, and sets the stars from the mean of those per-content values. Example:
        /// cat 70, cat 85, dog 40 gives cat 77 and dog 40, an average of 58.5 and 3 stars.
        /// </summary>
        void ShowReading()
        {
            // An empty list hides the section and sets no stars, leaving the star images as they
            // were.
            if (APIRequest.instance.lessonReport.data.reads.Count == 0)
            {
                _readingParent.gameObject.SetActive(false);
                return;
            }
            if (APIRequest.instance.lessonReport.data.reads.Count > 0)
            {
                float _totalStart = 0;
                Dictionary<string, List<float>> _data = new Dictionary<string, List<float>>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.reads.Count; i++)
                {
                    List<float> temp = new List<float>();
                    if (_data.ContainsKey(APIRequest.instance.lessonReport.data.reads[i].content))
                    {
                        temp = _data[APIRequest.instance.lessonReport.data.reads[i].content];
                        temp.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                        _data[APIRequest.instance.lessonReport.data.reads[i].content] = temp;
                    }
                    else
                    {
                        temp = new List<float>();
                        temp.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                        _data.Add(APIRequest.instance.lessonReport.data.reads[i].content, temp);
                    }
                }
                Dictionary<string, float> _dataResult = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> _kvp in _data)
                {
                    float tongTemp = 0;
                    int resultTemp = 0;
                    for (int i = 0; i < _kvp.Value.Count; i++)
                    {
                        tongTemp += _kvp.Value[i];
                    }
                    // The cast truncates, so 77.5 becomes 77; the later RoundToInt then gets a
                    // whole number.
                    resultTemp = (int)(tongTemp / _kvp.Value.Count);
                    _dataResult.Add(_kvp.Key, resultTemp);
                }
                int sttRead = 0;
                foreach (KeyValuePair<string, float> _kvp in _dataResult)
                {
                    sttRead += 1;
                    var _speackChidren = Instantiate(_readingPrefabs, _readingParent);
                    _totalStart += _kvp.Value;
                    LineReading _speakRespon = _speackChidren.GetComponent<LineReading>();
                    _speakRespon.SetContent(_kvp.Key);
                    _speakRespon.SetPoint(Mathf.RoundToInt(_kvp.Value).ToString());
                }
                // Divides by the number of distinct contents, not raw entries, so repeated items
                // weigh no more than single ones.
                var _averagePoint = _totalStart / _dataResult.Count;
                // Bands: below 20 is 1 star, below 40 is 2, below 60 is 3, below 80 is 4, and 80
                // or more is 5.
                if (_averagePoint < 20)
                {
                    ShowStarReading(1);
                }
                else if (_averagePoint >= 20 && _averagePoint < 40)
                {
                    ShowStarReading(2);
                }
                else if (_averagePoint >= 40 && _averagePoint < 60)
                {
                    ShowStarReading(3);
                }
                else if (_averagePoint >= 60 && _averagePoint < 80)
                {
                    ShowStarReading(4);
                }
                else
                    ShowStarReading(5);
            }

        }
        /// <summary>
        /// Same grouping, truncation, averaging and star bands as ShowReading, applied to listening
        /// entries with LineListening rows.
        /// </summary>
        void ShowListen()
        {
            if (APIRequest.instance.lessonReport.data.listens.Count == 0)
            {
                _listenParent.gameObject.SetActive(false);
                return;
            }
            if (APIRequest.instance.lessonReport.data.listens.Count > 0)
            {
                float _totalStart = 0;
                Dictionary<string, List<float>> _data = new Dictionary<string, List<float>>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
                {
                    List<float> temp = new List<float>();
                    if (_data.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
                    {
                        temp = _data[APIRequest.instance.lessonReport.data.listens[i].content];
                        temp.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        _data[APIRequest.instance.lessonReport.data.listens[i].content] = temp;
                    }
                    else
                    {
                        temp = new List<float>();
                        temp.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        _data.Add(APIRequest.instance.lessonReport.data.listens[i].content, temp);
                    }
                }
                Dictionary<string, float> _dataResult = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> _kvp in _data)
                {
                    float tongTemp = 0;
                    int resultTemp = 0;
                    for (int i = 0; i < _kvp.Value.Count; i++)
                    {
                        tongTemp += _kvp.Value[i];
                    }
                    resultTemp = (int)(tongTemp / _kvp.Value.Count);
                    _dataResult.Add(_kvp.Key, resultTemp);
                }
                int sttListen = 0;
                foreach (KeyValuePair<string, float> _kvp in _dataResult)
                {
                    sttListen += 1;
                    var _speackChidren = Instantiate(_listeningPrefabs, _listenParent);
                    _totalStart += _kvp.Value;
                    LineListening _speakRespon = _speackChidren.GetComponent<LineListening>();
                    _speakRespon.SetContent(_kvp.Key);
                    _speakRespon.SetPoint(Mathf.RoundToInt(_kvp.Value).ToString());                  
                }
                var _averagePoint = _totalStart / _dataResult.Count;
                if (_averagePoint < 20)
                {
                    ShowStarListening(1);
                }
                else if (_averagePoint >= 20 && _averagePoint < 40)
                {
                    ShowStarListening(2);
                }
                else if (_averagePoint >= 40 && _averagePoint < 60)
                {
                    ShowStarListening(3);
                }
                else if (_averagePoint >= 60 && _averagePoint < 80)
                {
                    ShowStarListening(4);
                }
                else
                    ShowStarListening(5);

            }
        }
        /// <summary>
        /// Same grouping, truncation, averaging and star bands as ShowReading, applied to writing
        /// entries with LineWriting rows; it also logs the section average.
        /// </summary>
        void ShowWrite()
        {
            if (APIRequest.instance.lessonReport.data.writes.Count == 0)
            {
                _writingParent.gameObject.SetActive(false);
                return;
            }
            if (APIRequest.instance.lessonReport.data.writes.Count > 0)
            {
                float _totalStart = 0;
                Dictionary<string, List<float>> _data = new Dictionary<string, List<float>>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.writes.Count; i++)
                {
                    List<float> temp = new List<float>();
                    if (_data.ContainsKey(APIRequest.instance.lessonReport.data.writes[i].content))
                    {
                        temp = _data[APIRequest.instance.lessonReport.data.writes[i].content];
                        temp.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                        _data[APIRequest.instance.lessonReport.data.writes[i].content] = temp;
                    }
                    else
                    {
                        temp = new List<float>();
                        temp.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                        _data.Add(APIRequest.instance.lessonReport.data.writes[i].content, temp);
                    }
                }
                Dictionary<string, float> _dataResult = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> _kvp in _data)
                {
                    float tongTemp = 0;
                    int resultTemp = 0;
                    for (int i = 0; i < _kvp.Value.Count; i++)
                    {
                        tongTemp += _kvp.Value[i];
                    }
                    resultTemp = (int)(tongTemp / _kvp.Value.Count);
                    _dataResult.Add(_kvp.Key, resultTemp);
                }
                foreach (KeyValuePair<string, float> _kvp in _dataResult)
                {
                    var _speackChidren = Instantiate(_writinggPrefabs, _writingParent);
                    _totalStart += _kvp.Value;
                    LineWriting _speakRespon = _speackChidren.GetComponent<LineWriting>();
                    _speakRespon.SetContent(_kvp.Key);
                    _speakRespon.SetPoint(Mathf.RoundToInt(_kvp.Value).ToString());
                }
                var _averagePoint = _totalStart / _dataResult.Count;

                Debug.Log("Point Wirite :" + _averagePoint);

                if (_averagePoint < 20)
                {
                    ShowStarWriting(1);
                }
                else if (_averagePoint >= 20 && _averagePoint < 40)
                {
                    ShowStarWriting(2);
                }
                else if (_averagePoint >= 40 && _averagePoint < 60)
                {
                    ShowStarWriting(3);
                }
                else if (_averagePoint >= 60 && _averagePoint < 80)
                {
                    ShowStarWriting(4);
                }
                else
                    ShowStarWriting(5);
            }
        }
        /// <summary>
        /// Same grouping and star bands as ShowReading for speaking entries, and also gives each
        /// row its user and system audio URLs and a click callback.
        /// </summary>
        void ShowSpeak()
        {
            if (APIRequest.instance.lessonReport.data.speaks.Count == 0)
            {
                _speakParent.gameObject.SetActive(false);
                return;
            }
            if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
            {
                float _totalStart = 0;
                Dictionary<string, List<float>> _data = new Dictionary<string, List<float>>();
                List<string> _listMp3OfUser = new List<string>();
                List<string> _listMp3OfSystem = new List<string>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
                {
                    List<float> temp = new List<float>();
                    if (_data.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
                    {
                        temp = _data[APIRequest.instance.lessonReport.data.speaks[i].content];
                        temp.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        _data[APIRequest.instance.lessonReport.data.speaks[i].content] = temp;
                    }
                    else
                    {
                        temp = new List<float>();
                        temp.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        _data.Add(APIRequest.instance.lessonReport.data.speaks[i].content, temp);
                        // The audio lists grow only when a content is first seen, so entry n
                        // belongs to the nth distinct content, and the row loop below pairs them
                        // by position through sttSpack.
                        _listMp3OfUser.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfUser);
                        // System audio paths are stored relative, so LocalPathUtils.domain is put
                        // before them.
                        _listMp3OfSystem.Add(LocalPathUtils.domain + APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);
                    }
                }
                Dictionary<string, float> _dataResult = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> _kvp in _data)
                {
                    float tongTemp = 0;
                    int resultTemp = 0;
                    for (int i = 0; i < _kvp.Value.Count; i++)
                    {
                        tongTemp += _kvp.Value[i];
                    }
                    resultTemp = (int)(tongTemp / _kvp.Value.Count);
                    _dataResult.Add(_kvp.Key, resultTemp);
                }
                int sttSpack = 0;
                foreach (KeyValuePair<string, float> _kvp in _dataResult)
                {
                    sttSpack += 1;
                    var _speackChidren = Instantiate(_speakPrefabs, _speakParent);
                    _totalStart += _kvp.Value;
                    LineSpeak _speakRespon = _speackChidren.GetComponent<LineSpeak>();
                    _speakRespon.SetContent(_kvp.Key);
                    _speakRespon.SetPoint(Mathf.RoundToInt(_kvp.Value).ToString());
                    _speakRespon.SetURLAudio(_listMp3OfUser[sttSpack - 1], _listMp3OfSystem[sttSpack - 1]);
                    // Rows call back with the clip they loaded, or null when there is none.
                    _speakRespon.RegisterAction(DoActionClickSpeak);
                }
                var _averagePoint = _totalStart / _dataResult.Count;
                if (_averagePoint < 20)
                {
                    ShowStarSpeaking(1);
                }
                else if (_averagePoint >= 20 && _averagePoint < 40)
                {
                    ShowStarSpeaking(2);
                }
                else if (_averagePoint >= 40 && _averagePoint < 60)
                {
                    ShowStarSpeaking(3);
                }
                else if (_averagePoint >= 60 && _averagePoint < 80)
                {
                    ShowStarSpeaking(4);
                }
                else
                    ShowStarSpeaking(5);
            }
        }
        /// <summary>
        /// A null clip shows the fade background. With no audio source the call is ignored;
        /// otherwise the clip replaces any current clip on the source and plays from the start.
        /// </summary>
        void DoActionClickSpeak(AudioClip _clip)
        {
            if(_clip == null)
            {
                ShowBgFade(true);
                return;
            }
            if (audioSource == null)
                return;
            audioSource.clip = _clip;
            audioSource.Play();
        }
        void ShowBgFade(bool isShow)
        {
            // The fade object is optional; when it is unassigned, the call does nothing.
            if (bgFade)
                bgFade.SetActive(isShow);
        }





    }
}
