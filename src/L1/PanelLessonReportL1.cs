/*
 * Drives a lesson report screen that, after a half-second delay, hides the loading indicator,
 * plays any clip already on the audio source, reveals the share control for VIP users and fills
 * the report from APIRequest.instance.lessonReport. Listening and speaking items are grouped by
 * their content text and averaged per group. Each group becomes one prefab row, and the mean of
 * the group averages becomes a one-to-five star rating. The rounded overall pointAvg picks one of
 * three tiers that set colours, sprites and six comment and suggestion texts. Each frame, Update
 * adds to a seconds counter that the CTA, MGM and back handlers report to analytics, and refreshes
 * a countdown to local midnight. The CTA handler writes shared flags on DataManager and static
 * FlashSale fields before handing control to HomeManager.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

namespace L1
{
    public class PanelLessonReportL1 : MonoBehaviour
    {
        #region Properties
        public static Action<AudioClip> actionSpeakOnClick;

        [Header("UI")]
        [SerializeField] private Color32 colorBad; //do
        [SerializeField] private Color32 colorGood; //vàng
        [SerializeField] private Color32 colorExcellent; // xanh
        /// <summary>
        /// ShowRank sets this image's ProceduralImage fill to score / 100, so a score of 73 fills
        /// 0.73 of the bar.
        /// </summary>
        [SerializeField] private Image sliderImg;
        [SerializeField] private GameObject top;
        [SerializeField] private GameObject invite;
        /// <summary>
        /// ShowInvite toggles this object; the invite field is not touched by any method here.
        /// </summary>
        [SerializeField] private GameObject sharing;
        /// <summary>
        /// Shown at the start of Start and hidden when the delayed setup runs, so it covers the
        /// half-second wait.
        /// </summary>
        [SerializeField] private GameObject loading;
        /// <summary>
        /// Only ever switched on, by DoActionClickSpeak when a speak row passes a null clip.
        /// </summary>
        [SerializeField] private GameObject bgFade;
        [SerializeField] private Sprite spStarEnable;
        [SerializeField] private Sprite spStarDisable;
        /// <summary>
        /// These three texts show the time left until the next local midnight and are rewritten
        /// every frame by ShowTime.
        /// </summary>
        [SerializeField] private TextMeshProUGUI txtHour;
        [SerializeField] private TextMeshProUGUI txtMinute;
        [SerializeField] private TextMeshProUGUI txtSecond;
        [SerializeField] private Image avatar;
        [SerializeField] private TextMeshProUGUI txtPoint;
        [SerializeField] private TextMeshProUGUI txtLearnDay;
        [SerializeField] private Image imgRank;
        /// <summary>
        /// One of these three sprites goes into imgRank by tier, and the image is then resized to
        /// the chosen sprite.
        /// </summary>
        [SerializeField] private Sprite spRankBad;
        [SerializeField] private Sprite spRankGood;
        [SerializeField] private Sprite spRankExcellent;
        /// <summary>
        /// Shared by the intro clip played in Start and by every speak row; a row's clip replaces
        /// whatever clip is assigned.
        /// </summary>
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private Transform title;

        //Speak
        [Header("Speaking")]
        [SerializeField] private List<Image> starSpeaking;
        /// <summary>
        /// Indexed 0, 1 or 2 by ShowRank's tier, so this list and suggestsSpeak each need at least
        /// three entries.
        /// </summary>
        [SerializeField] private List<string> commentsSpeak;
        [SerializeField] private List<string> suggestsSpeak;
        [SerializeField] private TextMeshProUGUI txtCommentSpeak;
        [SerializeField] private TextMeshProUGUI txtSuggestSpeak;
        /// <summary>
        /// Must carry a SpeakReportL1 component; one copy is instantiated under
        /// speakingReportTransform for each distinct speak content.
        /// </summary>
        [SerializeField] private GameObject speakingReportPrefab;
        [SerializeField] private Transform speakingReportTransform;
        //Listen
        [Header("Listening")]
        [SerializeField] private List<Image> starListening;
        /// <summary>
        /// Indexed 0, 1 or 2 by tier in ShowRank, so at least three entries are required here and
        /// in suggestsListen.
        /// </summary>
        [SerializeField] private List<string> commentsListen;
        [SerializeField] private List<string> suggestsListen;
        [SerializeField] private TextMeshProUGUI txtCommentListen;
        [SerializeField] private TextMeshProUGUI txtSuggestListen;
        /// <summary>
        /// Must carry a ListenReportL1 component; one copy is instantiated per distinct listen
        /// content.
        /// </summary>
        [SerializeField] private GameObject listenReportPrefab;
        [SerializeField] private Transform listeningReportTransform;
        //Review
        [Header("Review")]
        [SerializeField] private TextMeshProUGUI txtComment;
        [SerializeField] private TextMeshProUGUI txtSuggest;
        /// <summary>
        /// comments and suggests both feed txtComment and txtSuggest by tier index 0, 1 or 2.
        /// </summary>
        [SerializeField] private List<string> comments;
        [SerializeField] private List<string> suggests;
        //Bonus
        [Header("Bonus")]
        [SerializeField] private List<string> bonusContent;
        [SerializeField] private TextMeshProUGUI txtBonus;
        [SerializeField] private Image imgBonus;
        [SerializeField] private Sprite bonusNormal;
        [SerializeField] private Sprite bonusFlashSale;
        [SerializeField] private Sprite bonusPHTE;

        /// <summary>
        /// Set by OnClickCTA and read when the delayed report-new popup fires, so a CTA click
        /// before the delay ends cancels that popup.
        /// </summary>
        private bool isIgnorePopupReportNew = false;
        /// <summary>
        /// Scaled seconds accumulated since the first Update; it is never reset, so every tracking
        /// call reports the running total.
        /// </summary>
        private float time;
        #endregion

        #region Define Functions
        public virtual void Start()
        {
            // Cleared on entry so the flag is true only after a CTA click on this panel.
            DataManager.Instance.jalnenixKeyBool.isClickCTAReport = false;
            ShowLoading(true);
            // All visible setup waits 0.5 time units through TaskUtil.Delay, owned by this
            // component, while the loading indicator stays up.
            TaskUtil.Delay(this,()=>{
                if (audioSource != null && audioSource.clip != null)
                {
                    audioSource.Play();
                }
                ShowLoading(false);
                ShowInvite(Define.isUserVip());
                // ShowData can bail out with an error dialog, but the download and popup checks
                // below still run afterwards.
                ShowData();
                CheckDownloadVideoPopup();
                CheckShowPopupReportNew();
            }, 0.5f);
        }

        /// <summary>
        /// Does nothing when the report-new feature flag is off or the user is already registered.
        /// Otherwise it waits TIME_SHOW_REPORT_NEW, then asks HomeManager to show the panel unless
        /// the CTA was clicked in the meantime.
        /// </summary>
        private void CheckShowPopupReportNew()
        {
            if (!NonVipInstall.IS_ON_POPUPREPORTNEW)
                return;
            if (NonVipInstall.IsRegisteredMHBL())
                return;

            TaskUtil.Delay(this, () => {
                if (isIgnorePopupReportNew)
                    return;

                HomeManager.instance.CheckShowPanelReportNew();
            }, NonVipInstall.TIME_SHOW_REPORT_NEW);
        }

        /// <summary>
        /// Starts the forced video download on the PopupVideoDownloadForce component fetched from
        /// DataManager's object, only while the unlock-part flag is set.
        /// </summary>
        private void CheckDownloadVideoPopup()
        {
            if (DataManager.Instance.jalnenixKeyBool.isShowUnlockPart)
            {
                DataManager.Instance.GetComponent<Spin.PopupVideoDownloadForce>()?.StartDownloadTotal();
            }
        }

        private void ShowLoading(bool isShow)
        {
            if (loading)
            {
                loading.SetActive(isShow);
            }
        }

        private void ShowBgFade(bool isShow)
        {
            if (bgFade != null)
                bgFade.SetActive(isShow);
        }

        /// <summary>
        /// Runs every frame: advances the alive timer first, then refreshes the midnight countdown.
        /// </summary>
        public void Update()
        {
            ShowTimeAlive();
            ShowTime();
		
        }
        /// <summary>
        /// When the report data is null, an OK dialog appears whose callback returns through
        /// HomeManager, and nothing else is filled in. Otherwise the sections are filled in order,
        /// with ShowRank taking pointAvg rounded to an int (50.4 becomes 50, a bad tier; 50.6
        /// becomes 51, a good tier).
        /// </summary>
        protected virtual void ShowData()
        {
            if (APIRequest.instance.lessonReport.data == null)
            {
                ShowLoading(false);
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null,
                    delegate ()
                    {
                        HomeManager.instance.OnClickBackLessonReport();
                    }, null);
                return;
            }
            ShowLearnDay();
            ShowRank(Mathf.RoundToInt(APIRequest.instance.lessonReport.data.pointAvg));
            ShowAvatar();
            ShowListen();
            ShowSpeak();
            ShowBonus();
        }

        /// <summary>
        /// Toggles top and, for VIP users only, the sharing control as well.
        /// </summary>
        private void ShowTop(bool isShow)
        {
            if (top)
            {
                top.SetActive(isShow);
            }

            if (Define.isUserVip())
            {
                ShowInvite(isShow);
            }
        }

        /// <summary>
        /// Day number = whole days since users[0].created_at plus one, so an account created
        /// earlier today shows 1 and one created 2.5 days ago shows 3. The created_at string is
        /// parsed with Convert.ToDateTime, and TimeSpan.Days truncates the partial day.
        /// </summary>
        private void ShowLearnDay()
        {
            DateTime dateUser = Convert.ToDateTime(APIRequest.instance.userInfo.users[0].created_at);
            TimeSpan dateDiff = (Convert.ToDateTime(DateTime.Now)) - dateUser;
            int days = dateDiff.Days;

            if (txtLearnDay)
            {
                txtLearnDay.text = "Ngày học: " + (days + 1);
            }
        }

        /// <summary>
        /// The same tier index picks the colour, the sprite and the general, speaking and listening
        /// texts together. Scores up to 50 use index 0, 51 to 80 use index 1 and anything higher
        /// uses index 2; for example, 80 stays good and 81 is excellent.
        /// </summary>
        private void ShowRank(int score)
        {
            txtPoint.text = score.ToString();
            sliderImg.gameObject.GetComponent<ProceduralImage>().fillAmount = score / 100f;
            if (score <= 50)
            {
                txtPoint.color = colorBad;
                imgRank.sprite = spRankBad;
                sliderImg.color = colorBad;
                txtComment.text = comments[0];
                txtSuggest.text = suggests[0];
                //Speak
                txtCommentSpeak.text = commentsSpeak[0];
                txtSuggestSpeak.text = suggestsSpeak[0];
                //Listen
                txtCommentListen.text = commentsListen[0];
                txtSuggestListen.text = suggestsListen[0];
            }
            else if (score <= 80)
            {
                txtPoint.color = colorGood;
                imgRank.sprite = spRankGood;
                sliderImg.color = colorGood;
                txtComment.text = comments[1];
                txtSuggest.text = suggests[1];
                //Speak
                txtCommentSpeak.text = commentsSpeak[1];
                txtSuggestSpeak.text = suggestsSpeak[1];
                //Listen
                txtCommentListen.text = commentsListen[1];
                txtSuggestListen.text = suggestsListen[1];
            }
            else
            {
                txtPoint.color = colorExcellent;
                imgRank.sprite = spRankExcellent;
                sliderImg.color = colorExcellent;
                txtComment.text = comments[2];
                txtSuggest.text = suggests[2];
                //Speak
                txtCommentSpeak.text = commentsSpeak[2];
                txtSuggestSpeak.text = suggestsSpeak[2];
                //Listen
                txtCommentListen.text = commentsListen[2];
                txtSuggestListen.text = suggestsListen[2];
            }
            // Resizes imgRank to the newly assigned sprite's own dimensions.
            imgRank.SetNativeSize();
        }

        /// <summary>
        /// Subtracts now from tomorrow's local midnight. At 22:15:30 this gives 1:44:30, shown as
        /// "1", "44", "30" without zero padding.
        /// </summary>
        private void ShowTime()
        {
            DateTime localDate = DateTime.Now;
            DateTime startTime = new DateTime(localDate.Year, localDate.Month, localDate.Day, 0, 0, 0);
            TimeSpan spent = (startTime.AddDays(1) - localDate);
            if (txtHour)
            {
                txtHour.text = spent.Hours.ToString();
            }
            if (txtMinute)
            {
                txtMinute.text = spent.Minutes.ToString();
            }
            if (txtSecond)
            {
                txtSecond.text = spent.Seconds.ToString();
            }
        }

        /// <summary>
        /// Hands users[0].avatar and the avatar's GameObject to Define.LoadImage, which fills the
        /// image.
        /// </summary>
        private void ShowAvatar()
        {
            Define.LoadImage(APIRequest.instance.userInfo.users[0].avatar, avatar.gameObject);
        }

        /// <summary>
        /// Groups listen points by content, averages each group, then adds one row per group and
        /// lights the stars. Example: A=70, A=85, B=40 gives groups A [70, 85] and B [40]. The
        /// averages are A 77 (77.5 truncated) and B 40, and the overall (77+40)/2 = 58.5 lights
        /// three stars. An empty listens list leaves the section untouched.
        /// </summary>
        private void ShowListen()
        {
            //lưu dict id và điểm
            if (APIRequest.instance.lessonReport.data.listens.Count > 0)
            {
                float scoreTotal = 0f;
                Dictionary<string, List<float>> dictPointByContent = new Dictionary<string, List<float>>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
                {
                    //group theo gia tri
                    List<float> score = new List<float>();
                    if (dictPointByContent.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
                    {
                        // The stored list is a reference, so Add already updates the dictionary
                        // entry; the reassignment below stores the same list again.
                        score = dictPointByContent[APIRequest.instance.lessonReport.data.listens[i].content];
                        score.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        dictPointByContent[APIRequest.instance.lessonReport.data.listens[i].content] = score;
                    }
                    else
                    {
                        score = new List<float>();
                        score.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        dictPointByContent.Add(APIRequest.instance.lessonReport.data.listens[i].content, score);
                    }
                }
                //tinh diem trung binh
                Dictionary<string, float> dictAveragePointByContent = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> item in dictPointByContent)
                {
                    float pointSum = 0f;
                    int averagePoint = 0;
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        pointSum += item.Value[i];
                    }
                    // The int cast truncates toward zero (77.5 becomes 77), so the later
                    // Mathf.RoundToInt on the row point leaves this whole number unchanged.
                    averagePoint = (int)(pointSum / item.Value.Count);
                    dictAveragePointByContent.Add(item.Key, averagePoint);
                }
                //tinh diem rate
                int count = 0;
                foreach (KeyValuePair<string, float> item in dictAveragePointByContent)
                {
                    count++;
                    GameObject g = Instantiate(listenReportPrefab, listeningReportTransform.transform);
                    scoreTotal += item.Value;
                    var listenReportL1 = g.GetComponent<ListenReportL1>();
                    listenReportL1.SetContent(item.Key);
                    listenReportL1.SetPoint(Mathf.RoundToInt(item.Value).ToString());

                    // L2, hide dot and line
                    if (!DataManager.Instance.jalnenixConfigL1.isL2)
                    {
                        if (count < dictAveragePointByContent.Count)
                        {
                            listenReportL1.SetLineTop(true);
                            listenReportL1.SetLineBottom(false);
                        }
                        if (count == dictAveragePointByContent.Count)
                        {
                            listenReportL1.SetLineTop(true);
                            listenReportL1.SetLineBottom(true);
                        }
                    }
                }
                //diem so sao
                float point = scoreTotal / dictAveragePointByContent.Count;
                if (point < 20f)
                {
                    starListening[0].gameObject.SetActive(true);
                }
                else if (point >= 20f && point < 40f)
                {
                    starListening[0].gameObject.SetActive(true);
                    starListening[1].gameObject.SetActive(true);
                }
                else if (point >= 40f && point < 60f)
                {
                    starListening[0].gameObject.SetActive(true);
                    starListening[1].gameObject.SetActive(true);
                    starListening[2].gameObject.SetActive(true);
                }
                else if (point >= 60f && point < 80f)
                {
                    starListening[0].gameObject.SetActive(true);
                    starListening[1].gameObject.SetActive(true);
                    starListening[2].gameObject.SetActive(true);
                    starListening[3].gameObject.SetActive(true);
                }
                else
                {
                    starListening[0].gameObject.SetActive(true);
                    starListening[1].gameObject.SetActive(true);
                    starListening[2].gameObject.SetActive(true);
                    starListening[3].gameObject.SetActive(true);
                    starListening[4].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Same grouping, averaging and star logic as ShowListen, plus audio. The user and system
        /// recording URLs are recorded only when a content is first seen, so each content keeps the
        /// recordings of its first attempt. The system URL gets LocalPathUtils.domain prefixed; the
        /// user URL is used as given.
        /// </summary>
        private void ShowSpeak()
        {
            if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
            {
                float scoreTotal = 0f;
                Dictionary<string, List<float>> dictPointByContent = new Dictionary<string, List<float>>();
                List<string> mp3OfUsers = new List<string>();
                List<string> mp3OfSystems = new List<string>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
                {
                    //group theo gia tri
                    List<float> score = new List<float>();
                    if (dictPointByContent.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
                    {
                        score = dictPointByContent[APIRequest.instance.lessonReport.data.speaks[i].content];
                        score.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        dictPointByContent[APIRequest.instance.lessonReport.data.speaks[i].content] = score;
                    }
                    else
                    {
                        score = new List<float>();
                        score.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        dictPointByContent.Add(APIRequest.instance.lessonReport.data.speaks[i].content, score);
                        mp3OfUsers.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfUser);
                        // mp3OfUsers and mp3OfSystems grow in step with new dictionary keys,
                        // giving one URL pair per distinct content.
                        mp3OfSystems.Add(LocalPathUtils.domain + APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);
                    }
                }
                //tinh diem trung binh
                Dictionary<string, float> dictAveragePointByContent = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> item in dictPointByContent)
                {
                    float pointSum = 0f;
                    int averagePoint = 0;
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        pointSum += item.Value[i];
                    }
                    averagePoint = (int)(pointSum / item.Value.Count);
                    dictAveragePointByContent.Add(item.Key, averagePoint);
                }
                //tinh diem rate
                int count = 0;
                foreach (KeyValuePair<string, float> item in dictAveragePointByContent)
                {
                    count++;
                    GameObject g = Instantiate(speakingReportPrefab, speakingReportTransform.transform);
                    scoreTotal += item.Value;
                    var speakReportL1 = g.GetComponent<SpeakReportL1>();
                    speakReportL1.SetContent(item.Key);
                    speakReportL1.SetPoint(Mathf.RoundToInt(item.Value).ToString());
                    // Looks up the URL pair at position count - 1, which lines up with the order
                    // in which the loop visits the dictionary's entries.
                    speakReportL1.SetURLAudio(mp3OfUsers[count - 1], mp3OfSystems[count - 1]);
                    // Every row reports its clip back to DoActionClickSpeak, so all rows play
                    // through this panel's single audioSource.
                    speakReportL1.RegisterAction(DoActionClickSpeak);

                    // L2, hide dot and line
                    if (!DataManager.Instance.jalnenixConfigL1.isL2)
                    {
                        if (count < dictAveragePointByContent.Count)
                        {
                            speakReportL1.SetLineTop(true);
                            speakReportL1.SetLineBottom(false);
                        }
                        if (count == dictAveragePointByContent.Count)
                        {
                            speakReportL1.SetLineTop(true);
                            speakReportL1.SetLineBottom(true);
                        }
                    }
                }
                //diem so sao
                float point = scoreTotal / dictAveragePointByContent.Count;
                if (point < 20f)
                {
                    starSpeaking[0].gameObject.SetActive(true);
                }
                else if (point >= 20f && point < 40f)
                {
                    starSpeaking[0].gameObject.SetActive(true);
                    starSpeaking[1].gameObject.SetActive(true);
                }
                else if (point >= 40f && point < 60f)
                {
                    starSpeaking[0].gameObject.SetActive(true);
                    starSpeaking[1].gameObject.SetActive(true);
                    starSpeaking[2].gameObject.SetActive(true);
                }
                else if (point >= 60f && point < 80f)
                {
                    starSpeaking[0].gameObject.SetActive(true);
                    starSpeaking[1].gameObject.SetActive(true);
                    starSpeaking[2].gameObject.SetActive(true);
                    starSpeaking[3].gameObject.SetActive(true);
                }
                else
                {
                    starSpeaking[0].gameObject.SetActive(true);
                    starSpeaking[1].gameObject.SetActive(true);
                    starSpeaking[2].gameObject.SetActive(true);
                    starSpeaking[3].gameObject.SetActive(true);
                    starSpeaking[4].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Shows the flash-sale text (index 1) and sprite while FlashSale reports a sale, otherwise
        /// the normal text (index 0) and sprite.
        /// </summary>
        private void ShowBonus()
        {
            if (FlashSale.isFlashSale())
            {
                txtBonus.text = bonusContent[1];
                imgBonus.sprite = bonusFlashSale;
            }
            else
            {
                txtBonus.text = bonusContent[0];
                imgBonus.sprite = bonusNormal;
            }
        }

        /// <summary>
        /// Time.deltaTime is scaled time, so the counter stops while Time.timeScale is 0.
        /// </summary>
        private void ShowTimeAlive()
        {
            time += Time.deltaTime;
        }
        /// <summary>
        /// Toggles only the sharing object; Start passes the VIP check, so non-VIP users get it
        /// hidden.
        /// </summary>
        private void ShowInvite(bool isShow)
        {
            if (sharing)
            {
                sharing.SetActive(isShow);
            }
        }
        /// <summary>
        /// Logs a share event labelled "L" + level + "U" + unit + "B" + lesson (level 1, unit 3,
        /// lesson 12 gives "L1U3B12"), then opens a report link in the platform browser. A missing
        /// profile id falls back to -1 and appears as "-1" in the link. The isVietNamVersion and
        /// default branches append Define.EndPointJalnenixExist(); the isIndoVersion branch does
        /// not.
        /// </summary>
        public virtual void OnShare()
        {
            string profieId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            string lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
            UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel() +
                                                             "U" + DataManager.Instance.jalnenixKeyInt.idUnit +
                                                             "B" + lessonId);
            string url;

            if (Define.isVietNamVersion())
            {
                url = string.Format("https://app.learnapp.example/lessonReport.html?profileid={0}&lessonid={1}&lang=vi",
                                              profieId, lessonId) + Define.EndPointJalnenixExist();
            }
            else if (Define.isIndoVersion())
            {
                url = string.Format("https://app.learnapp-id.example/LessonReport.html?profileid={0}&lessonid={1}&lang=id",
                                                profieId, lessonId);
            }
            else
            {
                url = string.Format("https://app.learnapp.example/lessonReport.html?profileid={0}&lessonid={1}&lang=en",
                                              profieId, lessonId) + Define.EndPointJalnenixExist();
            }

            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        /// <summary>
        /// Reports alive time for L1 and/or L2, suppresses the pending report-new popup and resets
        /// the parent-gate flags before opening parent info. The isL1 check comes first, so if both
        /// flags are set the L1 channels win. A non-empty popup source that is neither
        /// "FullReport4" nor "LimitReport4" leaves FlashSale.channel as it was.
        /// </summary>
        public virtual void OnClickCTA()
        {
            if (DataManager.Instance.jalnenixConfigL1.isL1)
            {
                TrackingTimeAliveL1();
            }

            if (DataManager.Instance.jalnenixConfigL1.isL2)
            {
                TrackingTimeAliveL2();
            }

            isIgnorePopupReportNew = true;
            DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = true;
            DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
			DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
			DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
			DataManager.Instance.jalnenixKeyBool.isClickCTAReport = true;

			if (DataManager.Instance.jalnenixConfigL1.isL1)
            {
                UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.ReportL1);
                DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.ReportL1;
                // An empty source means the report was not opened from a popup, so the default L1
                // CTA channel applies.
                if (string.IsNullOrEmpty(FlashSale.sourceReportFromPopup))
                {
                    FlashSale.channel = FLASH_SALE_CHANNEL.ReportL1_4;
                }
                else
                {
                    if (FlashSale.sourceReportFromPopup.Equals("FullReport4"))
                    {
                        FlashSale.channel = FLASH_SALE_CHANNEL.FullReport4;
                    }
                    else if (FlashSale.sourceReportFromPopup.Equals("LimitReport4"))
                    {
                        FlashSale.channel = FLASH_SALE_CHANNEL.LimitReport4;
                    }
                }
            }
            else if (DataManager.Instance.jalnenixConfigL1.isL2)
            {
                UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.ReportL2);
                DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.ReportL2;
                if (string.IsNullOrEmpty(FlashSale.sourceReportFromPopup))
                {
                    FlashSale.channel = FLASH_SALE_CHANNEL.ReportL2_4;
                }
                else
                {
                    if (FlashSale.sourceReportFromPopup.Equals("FullReport4"))
                    {
                        FlashSale.channel = FLASH_SALE_CHANNEL.FullReport4;
                    }
                    else if (FlashSale.sourceReportFromPopup.Equals("LimitReport4"))
                    {
                        FlashSale.channel = FLASH_SALE_CHANNEL.LimitReport4;
                    }
                }
            }
            else
            {
                // When neither level flag is set, the source and channel are the generic
                // popup-report ones.
                UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupReport);
                DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupReport;
                FlashSale.channel = FLASH_SALE_CHANNEL.Report_CTA4;
            }
            
            FlashSale.isFlashSale();
            // The coroutine runs on this component, so Unity stops it if this panel's GameObject
            // is disabled or destroyed before it finishes.
            StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
        }

        public virtual void OnClickConnectTeacher()
        {
            
            Define.KetNoiGiaoVien();
        }

        /// <summary>
        /// Reports alive time, sets the MGM banner state to HOME, shows a waiting indicator on
        /// HomeManager's canvas2 and loads the MGM scene after a delay of 1.
        /// </summary>
        public virtual void OnClickMGM()
        {
            if (DataManager.Instance.jalnenixConfigL1.isL1)
            {
                TrackingTimeAliveL1();
            }

            if (DataManager.Instance.jalnenixConfigL1.isL2)
            {
                TrackingTimeAliveL2();
            }

            DataManager.Instance.jalnenixState.stateMGMBanner = STATE_MGM_BANNER.HOME;
            WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
            TaskUtil.Delay(this, () => {
                Define.loadScene(Define.SCENE_MGM);
            } ,1f);
            
        }

        /// <summary>
        /// A null clip only raises the fade background. Otherwise the clip replaces the audio
        /// source's current clip and restarts playback, cutting off anything already playing.
        /// </summary>
        private void DoActionClickSpeak(AudioClip _clip)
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

        /// <summary>
        /// Reports alive time and clears FlashSale.sourceReportFromPopup, so a later CTA falls back
        /// to the default channel. It then leaves through the lesson-report back path when the
        /// unlock-part flag is set, or through the referral suggestion otherwise. Without a
        /// HomeManager instance, only the tracking runs.
        /// </summary>
        public virtual void OnBack()
        {
            if (DataManager.Instance.jalnenixConfigL1.isL1)
            {
                TrackingTimeAliveL1();
            }

            if (DataManager.Instance.jalnenixConfigL1.isL2)
            {
                TrackingTimeAliveL2();
            }

            if (HomeManager.instance)
            {
                FlashSale.sourceReportFromPopup = string.Empty;

                if (DataManager.Instance.jalnenixKeyBool.isShowUnlockPart)
                {
                    HomeManager.instance.OnClickBackLessonReport();
                }
                else
                {
                    HomeManager.instance.CheckShowReferralSuggest();
                }
            }
        }

        /// <summary>
        /// Forwards the CTA index to the L1 tracker when isL1 is set, or to the L2 tracker when
        /// only isL2 is set.
        /// </summary>
        public void TrackingOnClickCTA(int index)
        {
            if (DataManager.Instance.jalnenixConfigL1.isL1)
            {
                UsingFirebaseAnalytic.instance.TrackingCTAReportL1(index);
            }
            else if(DataManager.Instance.jalnenixConfigL1.isL2)
            {
                UsingFirebaseAnalytic.instance.TrackingCTAReportL2(index);
            }
            else
            {
                if (FlashSale.isFlashSale())
                {
                    if (DataManager.Instance.jalnenixConfigL1.isL1)
                    {
                        FlashSale.channel = FLASH_SALE_CHANNEL.ReportL1_4;
                    }
                    if (DataManager.Instance.jalnenixConfigL1.isL2)
                    {
                        FlashSale.channel = FLASH_SALE_CHANNEL.ReportL2_4;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the alive time rounded to whole seconds under the "DownloadTime" key, so 12.6
        /// seconds is sent as "13".
        /// </summary>
        public void TrackingTimeAliveL1()
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData["DownloadTime"] = Mathf.RoundToInt(time).ToString();
            UsingFirebaseAnalytic.instance.TrackingTimeAliveReportL1(eventData);
        }

        /// <summary>
        /// Same payload as TrackingTimeAliveL1, sent through the L2 report event instead.
        /// </summary>
        public void TrackingTimeAliveL2()
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData["DownloadTime"] = Mathf.RoundToInt(time).ToString();
            UsingFirebaseAnalytic.instance.TrackingTimeAliveReportL2(eventData);
        }
        #endregion
    }
}
