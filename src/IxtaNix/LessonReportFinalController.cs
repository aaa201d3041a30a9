/*
 * Builds the report screen from APIRequest's lesson report and teacher comment data, then handles
 * its buttons. InitData fills the listening, reading-writing and speaking sections. Each section
 * groups entries by content, scores every group and adds to shared running totals.
 * ShowCertificates turns those totals into an overall average, and ShowTeacherComment uses that
 * average to choose a rank badge and summary comment, so both must run after the three sections.
 * The button handlers read DataManager flags to decide between loading another scene, posting an
 * event or destroying the report, and in non-VIP, non-review mode the first back press only marks
 * the report as quit.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Screen = UnityEngine.Device.Screen;

namespace IxtaNix
{
    public class LessonReportFinalController : MonoBehaviour
    {
        /// <summary>
        /// The small on and off star sprites are shared by all six star rows, and every image in
        /// _imgLesson receives the same lesson picture.
        /// </summary>
        [Header("Total")]
        [SerializeField] private Sprite _starONSmall;
        [SerializeField] private Sprite _starOFFSmall;
        [SerializeField] private List<Image> _imgLesson;
        [SerializeField] private VerticalLayoutGroup _groupLayoutDetails;

        [SerializeField] private AudioSource audioSource;
        [SerializeField] private GameObject bgFade;
        /// <summary>
        /// Outside review mode, the share panel is shown only for VIP classes and _panelImprove
        /// only for the rest, so exactly one of them is visible.
        /// </summary>
        [SerializeField] private GameObject _panelShare;
        [SerializeField] private GameObject _panelImprove;

        /// <summary>
        /// These summary star rows are always filled together with the matching section row
        /// (_starListening, _starReadingWriting, _starSpeaking) by the ShowStar methods, so both
        /// rows show the same count.
        /// </summary>
        [SerializeField] private List<Image> _starListenTotal;
        [SerializeField] private List<Image> _starReadWriteTotal;
        [SerializeField] private List<Image> _starSpeakTotal;

        [SerializeField] private Transform _teacherParent;
        [SerializeField] private GameObject _teacherPrefab;

        [SerializeField] private AudioClip _clipVip;
        [SerializeField] private AudioClip _clipFree;
        
        [Header("Listening")]
        [SerializeField] private GameObject _listeningPrefabs;
        [SerializeField] private Transform _listenParent;
        [SerializeField] private List<Image> _starListening;
        [SerializeField] private TextMeshProUGUI _txtCommentListening;

        [Header("ReadingWriting")]
        [SerializeField] private GameObject _readingWritinggPrefabs;
        [SerializeField] private Transform _readingWritingParent;
        [SerializeField] private List<Image> _starReadingWriting;
        [SerializeField] private TextMeshProUGUI _txtCommentReadingWriting;

        [Header("Speaking")]
        [SerializeField] private GameObject _speakPrefabs;
        [SerializeField] private Transform _speakParent;
        [SerializeField] private List<Image> _starSpeaking;
        [SerializeField] private TextMeshProUGUI _txtCommentSpeaking;

        [Header("Cerificates")]
        [SerializeField] private TextMeshProUGUI _txtUserName;
        [SerializeField] private TextMeshProUGUI _txtCurrentLevel;
        [SerializeField] private TextMeshProUGUI _txtPoint;

        [Header("Rank")]
        [SerializeField] private Image _imgRank;

        [SerializeField] private Sprite _spGold;
        [SerializeField] private Sprite _spSilver;
        [SerializeField] private Sprite _spCu;

        /// <summary>
        /// Holds the comment texts from the first teacher comment entry. Every section comment and
        /// the rank summary are read from it, so it must be set before any Show method runs.
        /// </summary>
        private TeacherCommentInfo _langTeacherCommentInfo;

        /// <summary>
        /// Holds the rank summary chosen in ShowTeacherComment, which is split into sentences for
        /// display.
        /// </summary>
        string textCommentSummary = "";
        /// <summary>
        /// Set by the first back press in non-VIP, non-review mode. The next back press then leaves
        /// the report, and OnClickImprove copies this value into fromKeepUserToMHBL.
        /// </summary>
        private bool isQuitReport = false;

        /// <summary>
        /// Sum of group scores across all three sections. Listening and reading-writing add a flat
        /// 100 per passed group, while speaking adds its truncated group average when that average
        /// is positive.
        /// </summary>
        private float sumPointAllpart = 0;
        /// <summary>
        /// Counts content groups across all sections, including groups that scored zero, and serves
        /// as the divisor for the overall average.
        /// </summary>
        private float sumPart = 0;
        /// <summary>
        /// The overall average is set in ShowCertificates and stays 0 when no groups exist.
        /// Example: groups scoring 100, 0 and 70 give 170 / 3 = 56.67.
        /// </summary>
        private float avgSumPointAllPart = 0;

        /// <summary>
        /// Builds the whole screen synchronously from data that APIRequest and DataManager must
        /// already hold when the object starts.
        /// </summary>
        private void Start()
        {
            InitData();
        }

        /// <summary>
        /// Plays the VIP or free intro clip through SoundManager rather than through this object's
        /// audioSource.
        /// </summary>
        void PlayIntro()
        {
            SoundManager.instance.PlayClip(Define.isVipClass() ? _clipVip : _clipFree);
        }

        private void InitData()
        {
            //  Lấy data teacher
            _langTeacherCommentInfo = APIRequest.instance.teacherComment.data[0].vi;
            
            PlayIntro();

            // On PC, the details list gets 170 units of bottom padding and both bottom panels move
            // up by 75 units. This runs before visibility is decided, so the offset applies to
            // whichever panel is shown later.
            if (Define.isPC())
            {
                _groupLayoutDetails.padding.bottom = 170;
                RectTransform rectTransformShare = _panelShare.GetComponent<RectTransform>();
                RectTransform rectTransformImprove = _panelImprove.GetComponent<RectTransform>();
                rectTransformShare.anchoredPosition = new Vector2(rectTransformShare.anchoredPosition.x, rectTransformShare.anchoredPosition.y + 75f);
                rectTransformImprove.anchoredPosition = new Vector2(rectTransformImprove.anchoredPosition.x, rectTransformImprove.anchoredPosition.y + 75f);
            }

            ShowImgLesson();
            ShowListen();
            ShowReadWrite();
            ShowSpeak();
            ShowCertificates();
            ShowTeacherComment();

            // Review mode hides both bottom panels regardless of class type and skips the VIP
            // check below.
            if (DataManager.Instance.ixtaNixConfig.isReview)
            {
                _panelShare.SetActive(false);
                _panelImprove.SetActive(false);
                return;
            }

            _panelShare.SetActive(Define.isVipClass());
            _panelImprove.SetActive(!Define.isVipClass());
        }

        /// <summary>
        /// The average is truncated before comparing, so 84.9 becomes 84 and gets silver. A score
        /// of 85 and up is gold, 50 to 84 is silver, and below 50 is copper. This relies on
        /// avgSumPointAllPart already being set by ShowCertificates.
        /// </summary>
        private void ShowTeacherComment()
        {
            int sumTemp = (int)avgSumPointAllPart;

            if (sumTemp >= 85)
            {
                ShowRank("gold");
                textCommentSummary = _langTeacherCommentInfo.summary.gold;
            }
            else if (sumTemp >= 50)
            {
                ShowRank("silver");
                textCommentSummary = _langTeacherCommentInfo.summary.silver;
            }
            else
            {
                ShowRank("copper");
                textCommentSummary = _langTeacherCommentInfo.summary.copper;
            }

            // Splits the summary at every period and adds one comment line per piece, with leading
            // spaces trimmed. Only an exactly empty piece, such as the one after a final period,
            // is skipped, so "Good job. Keep going." gives the lines "Good job" and "Keep going"
            // without their periods.
            var _lines = textCommentSummary.Split('.');
            foreach (var line in _lines)
            {
                if("".Equals(line)) continue;
                Instantiate(_teacherPrefab, _teacherParent.transform).GetComponent<LineTeacherComment>().ShowComment(line.TrimStart());
            }
        }

        /// <summary>
        /// The cached sprite check is repeated for each image. When the lesson has a sprite, every
        /// image gets it; otherwise each image is loaded separately through DEFINE.LoadImage from
        /// the lesson's URL and local path.
        /// </summary>
        private void ShowImgLesson()
        {
            for (int i = 0; i < _imgLesson.Count; i++)
            {
                if(DataManager.Instance._homeLessonCurrent._imgLesson != null)
                {
                    _imgLesson[i].sprite = DataManager.Instance._homeLessonCurrent._imgLesson;
                    continue;
                }

                //  Load file
                DEFINE.LoadImage(DataManager.Instance._homeLessonCurrent._urlImg, _imgLesson[i], DataManager.Instance._homeLessonCurrent._path);
            }
        }

        /// <summary>
        /// Image i is on when i &lt;= _star - 1, so _star 3 lights indices 0 to 2 and 0 lights
        /// none. Null slots are skipped, so the two rows may differ in length.
        /// </summary>
        private void ShowStarListening(int _star)
        {
            for (int i = 0; i < _starListenTotal.Count; i++)
            {
                if (_starListenTotal[i] == null) continue;
                _starListenTotal[i].sprite = i <= _star - 1 ? _starONSmall : _starOFFSmall;
            }
            for (int i = 0; i < _starListening.Count; i++)
            {
                if (_starListening[i] == null) continue;
                _starListening[i].sprite = i <= _star - 1 ? _starONSmall : _starOFFSmall;
            }
        }

        /// <summary>
        /// Uses the same rule as ShowStarListening for the reading-writing rows. ShowReadWrite
        /// passes 0 here to switch every star off when it has no data.
        /// </summary>
        private void ShowStarReadWrite(int _star)
        {
            for (int i = 0; i < _starReadWriteTotal.Count; i++)
            {
                if (_starReadWriteTotal[i] == null) continue;
                _starReadWriteTotal[i].sprite = i <= _star - 1 ? _starONSmall : _starOFFSmall;
            }
            for (int i = 0; i < _starReadingWriting.Count; i++)
            {
                if (_starReadingWriting[i] == null) continue;
                _starReadingWriting[i].sprite = i <= _star - 1 ? _starONSmall : _starOFFSmall;
            }
        }

        /// <summary>
        /// Uses the same lighting rule for the speaking rows.
        /// </summary>
        private void ShowStarSpeaking(int _star)
        {
            for (int i = 0; i < _starSpeakTotal.Count; i++)
            {
                if (_starSpeakTotal[i] == null) continue;
                _starSpeakTotal[i].sprite = i <= _star - 1 ? _starONSmall : _starOFFSmall;
            }
            for (int i = 0; i < _starSpeaking.Count; i++)
            {
                if (_starSpeaking[i] == null) continue;
                _starSpeaking[i].sprite = i <= _star - 1 ? _starONSmall : _starOFFSmall;
            }
        }

        private void ShowListen()
        {
            // With no listening entries the section is hidden and nothing is added to sumPart or
            // sumPointAllpart, so listening drops out of the overall average. Its star rows and
            // comment keep whatever the scene set.
            if (APIRequest.instance.lessonReport.data.listens.Count == 0)
            {
                _listenParent.gameObject.SetActive(false);
                return;
            }

            if (APIRequest.instance.lessonReport.data.listens.Count > 0)
            {
                float _totalPoint = 0;

                // Groups entry points by their content text, so all entries sharing a content
                // become a single row with one score.
                Dictionary<string, List<float>> _contentTemp = new Dictionary<string, List<float>>();
                
                for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
                {
                    List<float> _skills = new List<float>();
                    if (_contentTemp.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
                    {
                        _skills = _contentTemp[APIRequest.instance.lessonReport.data.listens[i].content];
                        _skills.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        _contentTemp[APIRequest.instance.lessonReport.data.listens[i].content] = _skills;
                    }
                    else
                    {
                        _skills = new List<float>();
                        _skills.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        _contentTemp.Add(APIRequest.instance.lessonReport.data.listens[i].content, _skills);
                    }
                }

                Dictionary<string, float> _sumContent = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> entry in _contentTemp)
                {
                    // Each group counts once toward the overall divisor, whatever its score.
                    sumPart += 1;
                    float pointPerPart = 100;
                    float _totalPointItem = 0;
                    int pointTemp = 0;

                    // A group passes if any point exceeds 1. Each such entry adds 100, the mean is
                    // truncated, and any positive mean becomes a flat 100. Example: points [0, 3]
                    // give 100 / 2 = 50, so the group scores 100 and 100 goes into
                    // sumPointAllpart, while points [1, 0.5] score 0. With more than 100 entries,
                    // a single passing entry truncates to 0.
                    for (int i = 0; i < entry.Value.Count; i++)
                    {
                        if (entry.Value[i] > 1)
                        {
                            _totalPointItem += pointPerPart;
                        }
                    }
                    pointTemp = (int)(_totalPointItem / entry.Value.Count);
                    if (pointTemp > 0)
                    {
                        sumPointAllpart += pointPerPart;
                        pointTemp = (int)(pointPerPart);
                    }
                    _sumContent.Add(entry.Key, pointTemp);

                }
            
                // Creates one row per group, each receiving 0 or 100, and hides the bottom element
                // only on the last row.
                int _countInd = 0;
                foreach (KeyValuePair<string, float> item in _sumContent)
                {
                    _countInd += 1;
                    GameObject _go = Instantiate(_listeningPrefabs, _listenParent);
                    _totalPoint += item.Value;
                    LineListeningFinal _line = _go.GetComponent<LineListeningFinal>();
                    _line.SetContent(item.Key);
                    _line.SetPoint(Mathf.RoundToInt((item.Value)).ToString());
                    if (_countInd == _sumContent.Count)
                    {
                        _line.ShowBottom(false);
                    }
                }

                // The mean row score is 100 times the share of passed groups, mapped to 1 to 5
                // stars in bands of 20. Example: 2 of 3 groups passed gives 66.67, so 4 stars and
                // comment s4, while all passed gives 100 and 5 stars.
                float _sum2 = _totalPoint / _sumContent.Count;

                if (_sum2 < 20)
                {
                    ShowStarListening(1);
                    _txtCommentListening.text = _langTeacherCommentInfo.listen.s1;
                }
                else if (_sum2 >= 20 && _sum2 < 40)
                {
                    ShowStarListening(2);
                    _txtCommentListening.text = _langTeacherCommentInfo.listen.s2;
                }
                else if (_sum2 >= 40 && _sum2 < 60)
                {
                    ShowStarListening(3);
                    _txtCommentListening.text = _langTeacherCommentInfo.listen.s3;
                }
                else if (_sum2 >= 60 && _sum2 < 80)
                {
                    ShowStarListening(4);
                    _txtCommentListening.text = _langTeacherCommentInfo.listen.s4;
                }
                else
                {
                    ShowStarListening(5);
                    _txtCommentListening.text = _langTeacherCommentInfo.listen.s5;
                }

            }
        }

        private void ShowSpeak()
        {

            // An empty speaking list hides the section and adds nothing to the shared totals.
            if (APIRequest.instance.lessonReport.data.speaks.Count == 0)
            {
                _speakParent.gameObject.SetActive(false);
                return;
            }

            if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
            {
                float _totalPoint = 0;

                Dictionary<string, List<float>> _contentTemp = new Dictionary<string, List<float>>();
                // Audio URLs are recorded only for the first entry of each content, so the lists
                // hold one pair per group. The system audio path gets the LocalPathUtils.domain
                // prefix, while the user audio URL is used as given.
                List<string> _url_Mp3OfUser = new List<string>();
                List<string> _url_Mp3OfSystem = new List<string>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
                {
                    List<float> _skills = new List<float>();
                    if (_contentTemp.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
                    {
                        _skills = _contentTemp[APIRequest.instance.lessonReport.data.speaks[i].content];
                        _skills.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        _contentTemp[APIRequest.instance.lessonReport.data.speaks[i].content] = _skills;
                    }
                    else
                    {
                        _skills = new List<float>();
                        _skills.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        _contentTemp.Add(APIRequest.instance.lessonReport.data.speaks[i].content, _skills);
                        _url_Mp3OfUser.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfUser);
                        _url_Mp3OfSystem.Add(LocalPathUtils.domain + APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);
                    }
                }

                Dictionary<string, float> _sumContent = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> entry in _contentTemp)
                {
                    sumPart += 1;
                    float _totalPointItem = 0;
                    int pointTemp = 0;

                    // Unlike the other sections, speaking keeps the real points. The group score
                    // is their mean truncated to int, and only a positive score is added to
                    // sumPointAllpart. Example: points 70 and 85 give 77.5, shown and summed as
                    // 77.
                    for (int i = 0; i < entry.Value.Count; i++)
                    {
                        _totalPointItem += entry.Value[i];
                    }
                    pointTemp = (int)(_totalPointItem / entry.Value.Count);
                    if (pointTemp > 0)
                    {
                        sumPointAllpart += pointTemp;
                    }
                    _sumContent.Add(entry.Key, pointTemp);

                }

                int _countInd = 0;
                foreach (KeyValuePair<string, float> item in _sumContent)
                {
                    _countInd += 1;
                    GameObject _go = Instantiate(_speakPrefabs, _speakParent);
                    _totalPoint += item.Value;
                    LineSpeakFinal _line = _go.GetComponent<LineSpeakFinal>();
                    _line.SetContent(item.Key);
                    _line.SetPoint(Mathf.RoundToInt((item.Value)).ToString());
                    // _countInd - 1 pairs each row with its group's audio URLs. This rests on
                    // _sumContent and the URL lists both following the order in which contents
                    // were first added.
                    _line.SetURLAudio(_url_Mp3OfUser[_countInd - 1], _url_Mp3OfSystem[_countInd - 1]);
                    _line.RegisterAction(DoActionClickSpeak);
                    if (_countInd == _sumContent.Count)
                    {
                        _line.ShowBottom(false);
                    }
                }

                // Uses the same 20-point bands as listening, but on averaged real points. Example:
                // groups scoring 77 and 40 give 58.5, so 3 stars and comment s3.
                float _sum2 = _totalPoint / _sumContent.Count;

                if (_sum2 < 20)
                {
                    ShowStarSpeaking(1);
                    _txtCommentSpeaking.text = _langTeacherCommentInfo.speak.s1;
                }
                else if (_sum2 >= 20 && _sum2 < 40)
                {
                    ShowStarSpeaking(2);
                    _txtCommentSpeaking.text = _langTeacherCommentInfo.speak.s2;
                }
                else if (_sum2 >= 40 && _sum2 < 60)
                {
                    ShowStarSpeaking(3);
                    _txtCommentSpeaking.text = _langTeacherCommentInfo.speak.s3;
                }
                else if (_sum2 >= 60 && _sum2 < 80)
                {
                    ShowStarSpeaking(4);
                    _txtCommentSpeaking.text = _langTeacherCommentInfo.speak.s4;
                }
                else
                {
                    ShowStarSpeaking(5);
                    _txtCommentSpeaking.text = _langTeacherCommentInfo.speak.s5;
                }
            }
        }

        private void ShowReadWrite()
        {
            // The section is hidden only when reads and writes are both empty, and unlike the
            // other sections it also clears its stars here. Reads and writes are then pooled, so a
            // read and a write with the same content form one group.
            if (APIRequest.instance.lessonReport.data.reads.Count == 0 && APIRequest.instance.lessonReport.data.writes.Count == 0)
            {
                _readingWritingParent.gameObject.SetActive(false);
                ShowStarReadWrite(0);
                return;
            }

            List<SkillDetail> _listSkillCalc= new List<SkillDetail>();
            _listSkillCalc.AddRange(APIRequest.instance.lessonReport.data.reads);
            _listSkillCalc.AddRange(APIRequest.instance.lessonReport.data.writes);

            float _totalPoint = 0;

            Dictionary<string, List<float>> _contentTemp = new Dictionary<string, List<float>>();

            for (int i = 0; i < _listSkillCalc.Count; i++)
            {
                List<float> _skills = new List<float>();
                if (_contentTemp.ContainsKey(_listSkillCalc[i].content))
                {
                    _skills = _contentTemp[_listSkillCalc[i].content];
                    _skills.Add(_listSkillCalc[i].point);
                    _contentTemp[_listSkillCalc[i].content] = _skills;
                }
                else
                {
                    _skills = new List<float>();
                    _skills.Add(_listSkillCalc[i].point);
                    _contentTemp.Add(_listSkillCalc[i].content, _skills);
                }
            }

            //  Tinh tong trung binh phan
            Dictionary<string, float> _sumContent = new Dictionary<string, float>();
            // Scored like listening: a group is 100 if any point exceeds 1 and 0 otherwise. Every
            // group adds 1 to sumPart, and each passed group adds 100 to sumPointAllpart.
            foreach (KeyValuePair<string, List<float>> entry in _contentTemp)
            {
                sumPart += 1;
                float pointPerPart = 100;
                float _totalPointItem = 0;
                int pointTemp = 0;

                for (int i = 0; i < entry.Value.Count; i++)
                {
                    if (entry.Value[i] > 1)
                    {
                        _totalPointItem += pointPerPart;
                    }
                }
                pointTemp = (int)(_totalPointItem / entry.Value.Count);
                if (pointTemp > 0)
                {
                    sumPointAllpart += pointPerPart;
                    pointTemp = (int)pointPerPart;
                }
                _sumContent.Add(entry.Key, pointTemp);
            }

            int _countInd = 0;
            foreach (KeyValuePair<string, float> item in _sumContent)
            {
                _countInd += 1;
                GameObject _go = Instantiate(_readingWritinggPrefabs, _readingWritingParent);
                _totalPoint += item.Value;
                LineReadAndWriteFinal _line = _go.GetComponent<LineReadAndWriteFinal>();
                _line.SetContent(item.Key);
                _line.SetPoint(Mathf.RoundToInt((item.Value)).ToString());

                if (_countInd == _sumContent.Count)
                {
                    _line.ShowBottom(false);
                }
            }

            // Example: 4 groups with 1 passed give 25, so 2 stars and comment s2.
            float _sum2 = _totalPoint / _sumContent.Count;

            if (_sum2 < 20)
            {
                ShowStarReadWrite(1);
                _txtCommentReadingWriting.text = _langTeacherCommentInfo.readwrite.s1;
            }
            else if (_sum2 >= 20 && _sum2 < 40)
            {
                ShowStarReadWrite(2);
                _txtCommentReadingWriting.text = _langTeacherCommentInfo.readwrite.s2;
            }
            else if (_sum2 >= 40 && _sum2 < 60)
            {
                ShowStarReadWrite(3);
                _txtCommentReadingWriting.text = _langTeacherCommentInfo.readwrite.s3;
            }
            else if (_sum2 >= 60 && _sum2 < 80)
            {
                ShowStarReadWrite(4);
                _txtCommentReadingWriting.text = _langTeacherCommentInfo.readwrite.s4;
            }
            else
            {
                ShowStarReadWrite(5);
                _txtCommentReadingWriting.text = _langTeacherCommentInfo.readwrite.s5;
            }
        }

        private void ShowCertificates()
        {
            // This fallback is kept unless the profile name is non-null, non-empty and not a
            // default name. Any exception while reading the profile, such as a null profile
            // object, is swallowed and also keeps the fallback.
            string _name = "Bé yêu";
            try
            {
                if (APIRequest.instance.profileUser.data.name != null && !"".Equals(APIRequest.instance.profileUser.data.name) && !isDefaultName(APIRequest.instance.profileUser.data.name))
                    _name = APIRequest.instance.profileUser.data.name;
            }
            catch (Exception e) { }

            // The sumPart guard avoids dividing by zero when every section was empty, leaving the
            // average at 0. This must run after the three section methods and before
            // ShowTeacherComment.
            if (sumPart > 0)
            {
                avgSumPointAllPart = (sumPointAllpart / sumPart);
            }

            // The displayed point is the truncated average, so 66.67 shows as 66.
            int _point = (int)avgSumPointAllPart;
            _txtPoint.text = _point.ToString();
            _txtUserName.text = _name;
            _txtCurrentLevel.text = DataManager.Instance.jalnenixKeyInt.level.ToString();
        }

        /// <summary>
        /// Treats null and a fixed list of ten names as defaults. The name is trimmed before each
        /// exact, case-sensitive comparison, so surrounding spaces are ignored but letter case is
        /// not.
        /// </summary>
        bool isDefaultName(string name)
        {
            if (name == null) return true;
            if("Bơ".Equals(name.Trim()) ||
                "Xoài".Equals(name.Trim()) ||
                "Đậu".Equals(name.Trim()) ||
                "Bắp".Equals(name.Trim()) ||
                "Cam".Equals(name.Trim()) ||
                "Elsa".Equals(name.Trim()) ||
                "Tôm".Equals(name.Trim()) ||
                "Alex".Equals(name.Trim()) ||
                "Lisa".Equals(name.Trim()) ||
                "Tít".Equals(name.Trim()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Callback registered on every speaking row. A null clip shows the fade background instead
        /// of playing. Otherwise the clip replaces whatever audioSource held and plays, and nothing
        /// happens if no audioSource is assigned.
        /// </summary>
        private void DoActionClickSpeak(AudioClip _clip)
        {
            if (_clip == null)
            {
                this.ShowBgFade(true);
                return;
            }

            if (this.audioSource == null) return;
            this.audioSource.clip = _clip;
            this.audioSource.Play();
        }

        private void ShowBgFade(bool isShow)
        {
            if (bgFade)
            {
                bgFade.SetActive(isShow);
            }
        }

        /// <summary>
        /// Sự kiện khi click nút back
        /// </summary>
        public void OnClickBack()
        {
            // VIP classes and review mode leave on the first press. With the unlock-sticker flag
            // set, a non-empty sticker key is stored as YES in PlayerPrefs and the sticker scene
            // loads after 0.1 s. Otherwise the home part is shown through an event, the speak tab
            // counter is reset and this report object is destroyed.
            if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview)
            {
                if (DataManager.Instance.ixtaNixConfig.isShowUnlockSticker)
                {
                    //  File lên như v để lấy sao mở khóa xong quay về thư viện
                    if (!string.IsNullOrEmpty(DataManager.Instance.ixtaNixConfig.keyGetSticker))
                        PlayerPrefs.SetString(DataManager.Instance.ixtaNixConfig.keyGetSticker, DataInfo.YES);
                    TaskUtil.Delay(this,
                    () =>
                    {
                        DEFINE.LoadScene(DEFINE.SCENE_ADD_STICKER);
                    }, 0.1f);
                    return;
                }
                
                //  Từ MHVL Vip lên
                DataManager.Instance.ixtaNixConfig.isIgnoreLoadingCircle = true;
                this.PostEvent(EventID.HOME_SHOW_PART, true);
                DEFINE.COUNT_TAB_SPEAK_USER = 0;
                // Destroy takes effect at the end of the frame, so the event posted above is
                // handled while the report still exists.
                Destroy(this.gameObject);
                return;
            }
            // Other cases need two presses. The first records the keep-user source and posts
            // REPORT_SHOW_KEEP_USER while the report stays open, and the second takes the same
            // exit as the VIP branch.
            if (!isQuitReport)
            {
                isQuitReport = true;
                DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Report_KeepUser;
                this.PostEvent(EventID.REPORT_SHOW_KEEP_USER);
            }
            else
            {
                if (DataManager.Instance.ixtaNixConfig.isShowUnlockSticker)
                {
                    //  File lên như v để lấy sao mở khóa xong quay về thư viện
                    if (!string.IsNullOrEmpty(DataManager.Instance.ixtaNixConfig.keyGetSticker))
                        PlayerPrefs.SetString(DataManager.Instance.ixtaNixConfig.keyGetSticker, DataInfo.YES);
                    TaskUtil.Delay(this,
                    () =>
                    {
                        DEFINE.LoadScene(DEFINE.SCENE_ADD_STICKER);
                    }, 0.1f);
                    return;
                }
                
                //  Từ MHVL Vip lên
                DataManager.Instance.ixtaNixConfig.isIgnoreLoadingCircle = true;
                this.PostEvent(EventID.HOME_SHOW_PART, true);
                DEFINE.COUNT_TAB_SPEAK_USER = 0;
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// The share link carries profile id, lesson id, language and the level text from
        /// PlayerPrefs, followed by the suffix from EndPointJalnenixExist. Download builds almost
        /// the same link but takes the level from the current lesson data and adds no suffix.
        /// </summary>
        public void OnClickShare()
        {
            // A missing profile id is sent as -1. The analytics label joins level, unit and
            // lesson, so level 2, unit 3 and lesson 15 give L2U3B15.
            int profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
            string _lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
            UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit + "B" + _lessonId);

            EServerDefine _server = AppConfig.GetInstance().mServer;
            string _urlDomain = "";
            // Only the LAP server setting selects the report domain; every other server value uses
            // the app domain.
            if (_server == EServerDefine.E_SERVER_LAP)
            {
                _urlDomain = "https://report.lessonhub.example/";
            }
            else
            {
                _urlDomain = "https://app.lessonhub.example/";
            }

            string _levels = PlayerPrefs.GetString("TextLevel", "1");
            string _page = "LessonReportFinal";
            // Example: profile 42, lesson 15 and level text 1 give
            // LessonReportFinal.html?profileid=42&lessonid=15&lang=vi&le=1. The language is fixed
            // to vi.
            string _sql = string.Format("{0}.html?profileid={1}&lessonid={2}&lang={3}&le={4}", _page, profileid, _lessonId, "vi",_levels);

            string _url = _urlDomain + _sql + Define.EndPointJalnenixExist();
            Application.OpenURL(_url);
        }

        /// <summary>
        /// Logs the same share analytics event as OnClickShare before opening the link.
        /// </summary>
        public void OnClickDownload()
        {
            int profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
            string _lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
            UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit + "B" + _lessonId);
            EServerDefine _server = AppConfig.GetInstance().mServer;
            string _urlDomain = "";
            if (_server == EServerDefine.E_SERVER_LAP)
            {
                _urlDomain = "https://report.lessonhub.example/";
            }
            else
            {
                _urlDomain = "https://app.lessonhub.example/";
            }
            string _levels = DataManager.Instance.jalnenixKeyInt.level.ToString();
            string _sql = string.Format("LessonReportFinal.html?profileid={0}&lessonid={1}&lang={2}&le={3}", profileid, _lessonId, "vi", _levels);
            string _url = _urlDomain + _sql;
            Application.OpenURL(_url);
        }

        public void OnClickImprove()
        {
            // The flags are set and the loading circle is shown at once, but the scene loads only
            // after DEFINE.TIME_LOADING. Setting the source to Report_CTA inside the delay
            // overwrites the Report_KeepUser value left by a first back press.
            DataManager.Instance.ixtaNixConfig.isAutoOpenPartReport = true;
            this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            //  Auto vào báo cáo, có hai trường hợp theo mục FromKeepUserToMHBL
            //  True  = Là từ MHGL lên: TH này vừa được mở MHBL thì phải mount lại MHGL và hiện nó lên (chuyển qua case khác nếu Dev cần)
            //  False = Khác MHGL lên
            if (isQuitReport)
                DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL = true;
            else
                DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL = false;
            
            TaskUtil.Delay(this,
            () =>
            {
                DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Report_CTA;
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();

                DEFINE.LoadScene(DEFINE.SCENE_MHBL);
            }, DEFINE.TIME_LOADING);
        }

        /// <summary>
        /// Sự kiện nut kết nối với giáo viên
        /// </summary>
        public void OnClickConnectTeacher()
        {
            Define.KetNoiGiaoVien();
        }

        /// <summary>
        /// Any type other than gold or silver, including an unexpected string, gets the copper
        /// sprite.
        /// </summary>
        private void ShowRank(string _type)
        {
            if (_type.Equals("gold"))
            {
                _imgRank.sprite = _spGold;
            }
            else if (_type.Equals("silver"))
            {
                _imgRank.sprite = _spSilver;
            }
            else
            {
                _imgRank.sprite = _spCu;
            }
        }
    }
}
