/*
 * Builds and drives the lesson report screen from the report and user data already held by
 * APIRequest.instance. Start shows a loading overlay and, after a short delay, fills the panel.
 * ShowData sets the overall rank, which also picks the comment texts, then builds the listening,
 * speaking and writing sections. Each section groups entries by content, averages their points,
 * adds one row per group and lights stars from the mean of those row scores. Update redraws a
 * countdown to the next local midnight every frame. The public handlers cover sharing, the CTA,
 * connecting to a teacher, going back and CTA tracking.
 */
using System;
using System.Collections.Generic;
using L1;
using Spin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     Panel bao cáo L1
/// </summary>
public class L1New_LessonReportPanel : MonoBehaviour
{
    // UI
    [Header("UI")] [SerializeField] private Color32 colorBad;
    /// <summary>
    /// colorBad, this colorGood and colorExcellent tint the score text and the slider in ShowRank,
    /// for scores up to 50, from 51 to 80, and above 80.
    /// </summary>
    [SerializeField] private Color32 colorGood;
    [SerializeField] private Color32 colorExcellent;
    [SerializeField] private Image sliderImg;
    [SerializeField] private GameObject top;
    [SerializeField] private GameObject invite;
    [SerializeField] private GameObject loading;
    [SerializeField] private GameObject bgFade;
    [SerializeField] private Sprite spStarEnable;
    [SerializeField] private Sprite spStarDisable;

    [SerializeField] private TextMeshProUGUI txtHour;
    [SerializeField] private TextMeshProUGUI txtMinute;
    [SerializeField] private TextMeshProUGUI txtSecond;
    [SerializeField] private TextMeshProUGUI txtPoint;
    [SerializeField] private TextMeshProUGUI txtLearnDay;

    [SerializeField] private Image avatar;
    [SerializeField] private Image imgRank;
    [SerializeField] private Sprite spRankBad;
    [SerializeField] private Sprite spRankGood;
    [SerializeField] private Sprite spRankExcellent;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private Transform title;

    //Danh gia phuong dien Speaking
    [Header("Speaking")]
    [SerializeField] private List<Image> starSpeaking;
    /// <summary>
    /// ShowRank reads indexes 0, 1 and 2 of this list and of every other comment and suggestion
    /// list, so each needs at least three entries.
    /// </summary>
    [SerializeField] private List<string> commentsSpeak;
    [SerializeField] private List<string> suggestsSpeak;
    [SerializeField] private TextMeshProUGUI txtCommentSpeak;
    [SerializeField] private TextMeshProUGUI txtSuggestSpeak;
    [SerializeField] private GameObject speakingReportPrefab;
    [SerializeField] private Transform speakingReportTransform;

    //Danh gia phuong dien Listening
    [Header("Listening")]
    [SerializeField] private List<Image> starListening;
    [SerializeField] private List<string> commentsListen;
    [SerializeField] private List<string> suggestsListen;
    [SerializeField] private TextMeshProUGUI txtCommentListen;
    [SerializeField] private TextMeshProUGUI txtSuggestListen;
    [SerializeField] private GameObject listenReportPrefab;
    [SerializeField] private Transform listeningReportTransform;

    //Danh gia phuong dien Writing
    [Header("Writing")]
    [SerializeField] private List<Image> starWriting;
    [SerializeField] private List<string> commentsWrite;
    [SerializeField] private List<string> suggestsWrite;
    [SerializeField] private TextMeshProUGUI txtCommentWrite;
    [SerializeField] private TextMeshProUGUI txtSuggestWrite;
    [SerializeField] private GameObject writeReportPrefab;
    [SerializeField] private Transform writingReportTransform;

    //Danh gia tong quan
    [Header("Review")]
    [SerializeField] private TextMeshProUGUI txtComment;
    [SerializeField] private TextMeshProUGUI txtSuggest;
    [SerializeField] private List<string> comments;
    [SerializeField] private List<string> suggests;

    //Bonus
    [Header("Bonus")]
    [SerializeField] private GameObject bonusObject;
    /// <summary>
    /// Index 0 is the normal bonus text and index 1 is the flash-sale text; ShowBonus reads only
    /// these two.
    /// </summary>
    [SerializeField] private List<string> bonusContent;
    [SerializeField] private TextMeshProUGUI txtBonus;
    [SerializeField] private Image imgBonus;
    [SerializeField] private Sprite bonusNormal;
    [SerializeField] private Sprite bonusFlashSale;
    [SerializeField] private Sprite bonusPHTE;

    //Group Buttons
    [Header("GroupButtons")]
    [SerializeField] private GameObject mainBtn;
    [SerializeField] private GameObject speakBtn;
    [SerializeField] private GameObject listenBtn;
    [SerializeField] private GameObject writeBtn;
    [SerializeField] private GameObject evaluateBtn;
    [SerializeField] private GameObject bonusBtn;
    [SerializeField] private GameObject teacherBtn;

    //Group Skills
    [Header("SkillsGroup")]
    [SerializeField] private GameObject speakObj;
    [SerializeField] private GameObject listenObj;
    [SerializeField] private GameObject writeObj;
    /// <summary>
    /// OnClickCTA sets this to true, and the delayed check in CheckShowPopupReportNew then stops
    /// before it can open the report-new panel.
    /// </summary>
    private bool isIgnorePopupReportNew = false;

    //Variables
    private DateTime currently;
    private DateTime dtDefault;
    /// <summary>
    /// Next local midnight, fixed once in Start, so the countdown in ShowTime always counts toward
    /// the midnight after the panel opened.
    /// </summary>
    private DateTime dtEnd;
    private TimeSpan tsp;
    public static Action<AudioClip> actionSpeakOnClick;

    public virtual void Start()
    {
        // Reset here so that a CTA click from an earlier visit cannot block the delayed report-new
        // check scheduled next.
        DataManager.Instance.jalnenixKeyBool.isClickCTAReport =  false;
        ShowLoading(true);
        CheckShowPopupReportNew();
        // The panel is filled inside this 0.5-second callback, so the loading overlay stays up
        // until it runs; the date fields below are set at once in Start.
        TaskUtil.Delay(this, delegate
        {
            if (audioSource != null && audioSource.clip != null)
            {
                audioSource.Play();
            }

            ShowLoading(false);
            // VIP users see the invite object and all others have it hidden; ShowData then hides
            // the group buttons and the bonus for the same VIP users.
            ShowInvite(APIRequest.instance.IsVIPUser());
            ShowData();
            CheckDownloadVideoPopup();
        }, 0.5f);
        currently = DateTime.Now;
        // Midnight at the start of today; adding one day gives the countdown target that ShowTime
        // reads.
        dtDefault = new DateTime(currently.Year, currently.Month, currently.Day, 0, 0, 0);
        dtEnd = dtDefault.AddDays(1);
    }
    
    /// <summary>
    /// Opens the report-new panel after NonVipInstall.TIME_SHOW_REPORT_NEW, but only when the
    /// feature is on and IsRegisteredMHBL is false. When the delay ends, three further checks must
    /// all pass: the CTA was not clicked, numClickSpeakDefault is 0, and numClickSpeakUser is 0 or
    /// 1.
    /// </summary>
    private void CheckShowPopupReportNew()
    {
        if (!NonVipInstall.IS_ON_POPUPREPORTNEW || NonVipInstall.IsRegisteredMHBL())
        {
            return;
        }
        TaskUtil.Delay(this, delegate
        {
            // Checked when the delay ends, not when it was scheduled, so a CTA click made during
            // the wait still cancels the popup.
            if (isIgnorePopupReportNew)
            {
                return;
            }
            if(!DataManager.Instance.jalnenixKeyBool.isClickCTAReport  && L1NewController.instance.numClickSpeakDefault ==0)
            {
                if(L1NewController.instance.numClickSpeakUser==0 || L1NewController.instance.numClickSpeakUser == 1)
                {
                    L1NewController.instance.CheckShowPanelReportNew();
                }
            }

        }, NonVipInstall.TIME_SHOW_REPORT_NEW);
    }

    private void CheckDownloadVideoPopup()
    {
        if(DataManager.Instance.jalnenixKeyBool.isShowUnlockPart)
        {
            // The null-conditional operator skips the download when DataManager.Instance has no
            // PopupVideoDownloadForce component.
            DataManager.Instance.GetComponent<PopupVideoDownloadForce>()?.StartDownloadTotal();
        }
    }
  
    private void ShowLoading(bool isShow)
    {
        // This uses Unity's bool conversion, which is false for an unassigned or destroyed object,
        // so a missing overlay is skipped instead of throwing.
        if ((bool)this.loading)
        {
            loading.SetActive(isShow);
        }
    }

    private void ShowBgFade(bool isShow)
    {
        if ((bool)this.bgFade)
        {
            bgFade.SetActive(isShow);
        }
    }

    /// <summary>
    /// For VIP users, hides all seven group buttons; for anyone else it changes nothing, so the
    /// buttons keep whatever state the scene gives them.
    /// </summary>
    private void DeactiveGroupBtns()
    {
        if (APIRequest.instance.IsVIPUser())
        {
            mainBtn.SetActive(false);
            speakBtn.SetActive(false);
            listenBtn.SetActive(false);
            writeBtn.SetActive(false);
            evaluateBtn.SetActive(false);
            bonusBtn.SetActive(false);
            teacherBtn.SetActive(false);
        }
    }

    public void Update()
    {
        ShowTime();
    }

    /// <summary>
    /// With report data present, the steps run in order: learn day, rank, avatar, listening,
    /// speaking, writing, bonus, then the button group. ShowRank sets every comment and suggestion
    /// text before the section methods run; a section method may then hide its whole section when
    /// it has no entries.
    /// </summary>
    protected virtual void ShowData()
    {
        if (APIRequest.instance.lessonReport.data == null)
        {
            ShowLoading(false);
            // With no report data, the loading overlay is hidden and an OK dialog is shown; its
            // callback leaves the report through the same path as OnBack.
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, delegate
            {
                L1NewController.instance.OnClickBackLessonReport();
            });
            return;
        }
        ShowLearnDay();
        // pointAvg is rounded with Mathf.RoundToInt, which gives the even integer for an exact
        // half, so 50.5 becomes 50 and is ranked in the lowest band.
        ShowRank(Mathf.RoundToInt(APIRequest.instance.lessonReport.data.pointAvg));
        ShowAvatar();
        ShowListen();
        ShowSpeak();
        ShowWriting();
        ShowBonus();
        DeactiveGroupBtns(); //Mở để tắt phần Khám phá thêm
    }
    /// <summary>
    /// Sets the top object's state; for VIP users it also gives the invite object the same state.
    /// </summary>
    private void ShowTop(bool isShow)
    {
        if ((bool)this.top)
        {
            top.SetActive(isShow);
        }

        if (APIRequest.instance.IsVIPUser())
        {
            ShowInvite(isShow);
        }
    }

    private void ShowLearnDay()
    {
        // created_at is parsed with Convert.ToDateTime, which uses the current culture. A string
        // it cannot parse throws here, before rank and sections are shown.
        DateTime dateImport = Convert.ToDateTime(APIRequest.instance.userInfo.users[0].created_at);
        DateTime dateNow = Convert.ToDateTime(DateTime.Now);
        TimeSpan diff = dateNow - dateImport;
        // Only whole elapsed days count, and one is added: an account created yesterday at 10:00
        // and viewed today at 09:00 gives 0 days, so "1" is shown.
        int days = diff.Days;
        if ((bool)this.txtLearnDay)
        {
            txtLearnDay.text = "Ngày học: " + (days + 1).ToString();
        }
    }

    private void ShowRank(int score)
    {
        txtPoint.text = score.ToString();
        // fillAmount is the score over 100; a score of 73 fills the bar to 0.73.
        this.sliderImg.gameObject.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().fillAmount = (float)score / 100;
        // The bands are 50 and below (index 0), 51 to 80 (index 1), and above 80 (index 2); the
        // same index picks the sprite, color and all eight texts.
        if (score <= 50)
        {
            this.txtPoint.color = colorBad;
            imgRank.sprite = spRankBad;
            sliderImg.color = colorBad;
            txtComment.text = comments[0];
            txtSuggest.text = suggests[0];
            txtCommentSpeak.text = commentsSpeak[0];
            txtSuggestSpeak.text = suggestsSpeak[0];
            txtCommentListen.text = commentsListen[0];
            txtSuggestListen.text = suggestsListen[0];
            txtCommentWrite.text = commentsWrite[0];
            txtSuggestWrite.text = suggestsWrite[0];

        }else if(score <= 80)
        {
            this.txtPoint.color = colorGood;
            imgRank.sprite = spRankGood;
            sliderImg.color = colorGood;
            txtComment.text = comments[1];
            txtSuggest.text = suggests[1];
            txtCommentSpeak.text = commentsSpeak[1];
            txtSuggestSpeak.text = suggestsSpeak[1];
            txtCommentListen.text = commentsListen[1];
            txtSuggestListen.text = suggestsListen[1];
            txtCommentWrite.text = commentsWrite[1];
            txtSuggestWrite.text = suggestsWrite[1];
        }
        else
        {
            this.txtPoint.color = colorExcellent;
            imgRank.sprite = spRankExcellent;
            sliderImg.color = colorExcellent;
            txtComment.text = comments[2];
            txtSuggest.text = suggests[2];
            txtCommentSpeak.text = commentsSpeak[2];
            txtSuggestSpeak.text = suggestsSpeak[2];
            txtCommentListen.text = commentsListen[2];
            txtSuggestListen.text = suggestsListen[2];
            txtCommentWrite.text = commentsWrite[2];
            txtSuggestWrite.text = suggestsWrite[2];
        }
        // Resizes the rank image to the sprite just chosen, since the three rank sprites may have
        // different sizes.
        imgRank.SetNativeSize();
    }

    private void ShowTime()
    {
        currently = DateTime.Now;
        // Hours, Minutes and Seconds are the parts of the time left until midnight; at 21:15:30
        // the fields read 2, 44 and 30, with no zero padding.
        tsp = dtEnd - currently;
        if ((bool)this.txtHour)
        {
            txtHour.text = tsp.Hours.ToString();
        }
        if ((bool)this.txtMinute)
        {
            txtMinute.text = tsp.Minutes.ToString();
        }
        if ((bool)this.txtSecond)
        {
            txtSecond.text = tsp.Seconds.ToString();
        }
    }

    private void ShowAvatar()
    {
        Define.LoadImage(APIRequest.instance.userInfo.users[0].avatar, avatar.gameObject);
    }
    /// <summary>
    /// Groups listening entries by content text, averages each group's points, adds one row per
    /// group under listeningReportTransform, then lights one to five stars from the mean of the row
    /// scores. With no entries it hides the listening section.
    /// </summary>
    private void ShowListen()
    {
        
        if(APIRequest.instance.lessonReport.data.listens.Count > 0)
        {
            float totalPointListen = 0;
            Dictionary<string, List<float>> dictListen = new Dictionary<string, List<float>>();

            for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
            {
                List<float> lsPoint = new List<float>();
                // Each new content text starts a list and each repeat adds to it, so two entries
                // for the same content give one row.
                if (dictListen.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
                {
                    lsPoint = dictListen[APIRequest.instance.lessonReport.data.listens[i].content];
                    lsPoint.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                    dictListen[APIRequest.instance.lessonReport.data.listens[i].content] = lsPoint;
                }
                else
                {
                    lsPoint = new List<float>();
                    lsPoint.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                    dictListen.Add(APIRequest.instance.lessonReport.data.listens[i].content, lsPoint);
                }
            }

            Dictionary<string, float> lsDictRealListen = new Dictionary<string, float>();

            foreach(KeyValuePair<string, List<float>> keyPairListen in dictListen)
            {
                float total = 0;
                int result = 0;
                for (int i = 0; i < keyPairListen.Value.Count; i++)
                {
                    total += keyPairListen.Value[i];
                }
                // The cast truncates the mean: points 70 and 85 give 155 / 2 = 77.5, which is
                // stored as 77. The later RoundToInt therefore always gets a whole number.
                result = (int)(total / keyPairListen.Value.Count);    

                lsDictRealListen.Add(keyPairListen.Key, result);
            }
            int count = 0;
            foreach (KeyValuePair<string, float> dictListenly in lsDictRealListen)
            {
                count++;
                GameObject obj = GameObject.Instantiate(listenReportPrefab, listeningReportTransform.transform);
                totalPointListen += dictListenly.Value;
                ListenReportL1 listenReport = obj.GetComponent<ListenReportL1>();
                listenReport.SetContent(dictListenly.Key);
                listenReport.SetPoint(Mathf.RoundToInt(dictListenly.Value).ToString());
                // Every row gets a top line; only the last row also gets a bottom line, which
                // closes the list.
                if (count < lsDictRealListen.Count)
                {
                    listenReport.SetLineTop(true);
                    listenReport.SetLineBottom(false);
                }
                if (count == lsDictRealListen.Count)
                {
                    listenReport.SetLineTop(true);
                    listenReport.SetLineBottom(true);
                }
            }

            // The stars use the plain mean of the truncated row scores: rows of 77 and 60 give
            // 68.5, which falls in the 60–80 band and lights four stars.
            float averageListen = totalPointListen / lsDictRealListen.Count;

            // This code only activates stars and never deactivates them, and it reads up to five
            // entries, so starListening needs at least five images.
            if (averageListen < 20)
            {
                starListening[0].gameObject.SetActive(true);
            }
            else if (averageListen >= 20 && averageListen < 40)
            {
                starListening[0].gameObject.SetActive(true);
                starListening[1].gameObject.SetActive(true);
            }
            else if (averageListen >= 40 && averageListen < 60)
            {
                starListening[0].gameObject.SetActive(true);
                starListening[1].gameObject.SetActive(true);
                starListening[2].gameObject.SetActive(true);
            }
            else if (averageListen >= 60 && averageListen < 80)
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
        else
        {
            listenObj.SetActive(false);
        }

    }

    /// <summary>
    /// Works like ShowListen for writing entries, using writeReportPrefab, writingReportTransform
    /// and starWriting. With no entries it hides the writing section.
    /// </summary>
    private void ShowWriting()
    {
        if (APIRequest.instance.lessonReport.data.writes.Count > 0)
        {
            float totalPointWriting = 0;
            Dictionary<string, List<float>> dictWrite = new Dictionary<string, List<float>>();

            for (int i = 0; i < APIRequest.instance.lessonReport.data.writes.Count; i++)
            {
                List<float> lsPoint = new List<float>();
                if (dictWrite.ContainsKey(APIRequest.instance.lessonReport.data.writes[i].content))
                {
                    lsPoint = dictWrite[APIRequest.instance.lessonReport.data.writes[i].content];
                    lsPoint.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                    dictWrite[APIRequest.instance.lessonReport.data.writes[i].content] = lsPoint;
                }
                else
                {
                    lsPoint = new List<float>();
                    lsPoint.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                    dictWrite.Add(APIRequest.instance.lessonReport.data.writes[i].content, lsPoint);
                }
            }

            Dictionary<string, float> lsDictRealWrite = new Dictionary<string, float>();

            foreach (KeyValuePair<string, List<float>> keyPairWrite in dictWrite)
            {
                float total = 0;
                int result = 0;
                for (int i = 0; i < keyPairWrite.Value.Count; i++)
                {
                    total += keyPairWrite.Value[i];
                }
                // Truncates the mean the same way as ShowListen: a single point of 59.9 gives a
                // row score of 59.
                result = (int)(total / keyPairWrite.Value.Count);

                lsDictRealWrite.Add(keyPairWrite.Key, result);
            }

            int count = 0;
            foreach (KeyValuePair<string, float> dictWritely in lsDictRealWrite)
            {
                count++;
                GameObject obj = GameObject.Instantiate(writeReportPrefab, writingReportTransform.transform);
                totalPointWriting += dictWritely.Value;
                WriteReportL1 listenReport = obj.GetComponent<WriteReportL1>();
                listenReport.SetContent(dictWritely.Key);
                listenReport.SetPoint(Mathf.RoundToInt(dictWritely.Value).ToString());
                if(count < lsDictRealWrite.Count)
                {
                    listenReport.SetLineTop(true);
                    listenReport.SetLineBottom(false);
                }
                if(count == lsDictRealWrite.Count)
                {
                    listenReport.SetLineTop(true);
                    listenReport.SetLineBottom(true);
                }
            }

            // Row scores of 100 and 55 give 77.5, which is in the 60–80 band, so four writing
            // stars are lit.
            float averageWriting = totalPointWriting / lsDictRealWrite.Count;

            if (averageWriting < 20)
            {
                starWriting[0].gameObject.SetActive(true);
            }
            else if (averageWriting >= 20 && averageWriting < 40)
            {
                starWriting[0].gameObject.SetActive(true);
                starWriting[1].gameObject.SetActive(true);
            }
            else if (averageWriting >= 40 && averageWriting < 60)
            {
                starWriting[0].gameObject.SetActive(true);
                starWriting[1].gameObject.SetActive(true);
                starWriting[2].gameObject.SetActive(true);
            }
            else if (averageWriting >= 60 && averageWriting < 80)
            {
                starWriting[0].gameObject.SetActive(true);
                starWriting[1].gameObject.SetActive(true);
                starWriting[2].gameObject.SetActive(true);
                starWriting[3].gameObject.SetActive(true);
            }
            else
            {
                starWriting[0].gameObject.SetActive(true);
                starWriting[1].gameObject.SetActive(true);
                starWriting[2].gameObject.SetActive(true);
                starWriting[3].gameObject.SetActive(true);
                starWriting[4].gameObject.SetActive(true);
            }
        }
        else
        {
            writeObj.SetActive(false);
        }

    }

    /// <summary>
    /// Works like ShowListen for speaking entries. Each row also gets two audio URLs and the click
    /// handler DoActionClickSpeak.
    /// </summary>
    private void ShowSpeak()
    {

        if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
        {
            float totalPointSpeak = 0;
            Dictionary<string, List<float>> dictSpeak = new Dictionary<string, List<float>>();

            List<string> urlOfUsers = new List<string>();
            List<string> urlOfSystems = new List<string>();

            for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
            {
                List<float> lsPointSpeak = new List<float>();
                if (dictSpeak.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
                {
                    lsPointSpeak = dictSpeak[APIRequest.instance.lessonReport.data.speaks[i].content];
                    lsPointSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                    dictSpeak[APIRequest.instance.lessonReport.data.speaks[i].content] = lsPointSpeak;
                }
                else
                {
                    // Audio URLs are taken only when a content text is first seen, so later
                    // entries with the same content add only their points. The system path is
                    // prefixed with LocalPathUtils.domain, while the user URL is used as given.
                    string urlSpeakOfUser = APIRequest.instance.lessonReport.data.speaks[i].mp3OfUser;
                    string urlSpeakOfSystem = LocalPathUtils.domain + APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem;
                    lsPointSpeak = new List<float>();
                    lsPointSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                    dictSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].content, lsPointSpeak);
                    urlOfUsers.Add(urlSpeakOfUser);
                    urlOfSystems.Add(urlSpeakOfSystem);
                }
            }

            Dictionary<string, float> lsDictRealSpeak = new Dictionary<string, float>();

            foreach (KeyValuePair<string, List<float>> keyPairSpeak in dictSpeak)
            {
                float total = 0;
                int result = 0;
                for (int i = 0; i < keyPairSpeak.Value.Count; i++)
                {
                    total += keyPairSpeak.Value[i];
                }
                result = (int)(total / keyPairSpeak.Value.Count);

                lsDictRealSpeak.Add(keyPairSpeak.Key, result);
            }

            int count = 0;
            foreach (KeyValuePair<string, float> dictSpeakly in lsDictRealSpeak)
            {
                count++;
                GameObject obj = GameObject.Instantiate(speakingReportPrefab, speakingReportTransform.transform);
                totalPointSpeak += dictSpeakly.Value;
                SpeakReportL1 speakReport = obj.GetComponent<SpeakReportL1>();
                speakReport.SetContent(dictSpeakly.Key);
                speakReport.SetPoint(Mathf.RoundToInt(dictSpeakly.Value).ToString());
                // Rows and URL pairs are matched by position: the nth row built takes the nth pair
                // collected, and count is one-based, hence the minus one.
                speakReport.SetURLAudio(urlOfUsers[count - 1], urlOfSystems[count - 1]);
                // Every speaking row sends clicks back to this panel's DoActionClickSpeak, so all
                // clip playback goes through the one audioSource.
                speakReport.RegisterAction(DoActionClickSpeak);
                if (count < lsDictRealSpeak.Count)
                {
                    speakReport.SetLineTop(true);
                    speakReport.SetLineBottom(false);
                }
                if (count == lsDictRealSpeak.Count)
                {
                    speakReport.SetLineTop(true);
                    speakReport.SetLineBottom(true);
                }
            }

            float averageSpeaking = totalPointSpeak / lsDictRealSpeak.Count;

            // A mean of exactly 80 falls through to the last branch and lights all five speaking
            // stars; starSpeaking needs at least five images.
            if (averageSpeaking < 20)
            {
                starSpeaking[0].gameObject.SetActive(true);
            }
            else if (averageSpeaking >= 20 && averageSpeaking < 40)
            {
                starSpeaking[0].gameObject.SetActive(true);
                starSpeaking[1].gameObject.SetActive(true);
            }
            else if (averageSpeaking >= 40 && averageSpeaking < 60)
            {
                starSpeaking[0].gameObject.SetActive(true);
                starSpeaking[1].gameObject.SetActive(true);
                starSpeaking[2].gameObject.SetActive(true);
            }
            else if (averageSpeaking >= 60 && averageSpeaking < 80)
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
        }else
        {
            speakObj.SetActive(false);
        }

    }

    /// <summary>
    /// VIP users have the whole bonus object hidden. Otherwise the flash-sale text and sprite are
    /// used when FlashSale.isFlashSale() is true, and the normal ones are used when it is false.
    /// </summary>
    private void ShowBonus()
    {
        if(APIRequest.instance.IsVIPUser())
        {
            bonusObject.SetActive(false);
            return;
        }else if(FlashSale.isFlashSale())
        {
            txtBonus.text = bonusContent[1];
            imgBonus.sprite = bonusFlashSale;
            return;
        }
        else
        {

            txtBonus.text = bonusContent[0];
            imgBonus.sprite = bonusNormal;
        }
    }

    private void ShowInvite(bool isShow)
    {
        if ((bool)this.invite)
        {
            invite.SetActive(isShow);
        }
    }

    /// <summary>
    /// Opens a share page in the external browser for the current profile and lesson, choosing the
    /// host and lang value by app version.
    /// </summary>
    public virtual void OnShare()
    {
        // If no profile id is saved, the default of -1 is sent as the profileid value.
        var profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        var lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        string url;
        if (Define.isVietNamVersion())
        {
            // The Vietnamese and default links get Define.EndPointJalnenixExist() appended; the
            // Indonesian link does not.
            url = string.Format("https://app.lessonapp.example/lessonReport.html?profileid={0}&lessonid={1}&lang=vi", profileId, lessonId) +
                  Define.EndPointJalnenixExist();
        } else if (Define.isIndoVersion())
        {
            url = string.Format("https://app.lessonapp-id.example/LessonReport.html?profileid={0}&lessonid={1}&lang=id", profileId, lessonId);
        }
        else
        {
            url = string.Format("https://app.lessonapp.example/lessonReport.html?profileid={0}&lessonid={1}&lang=en", profileId, lessonId) +
                  Define.EndPointJalnenixExist();
        }

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
        
    }

    /// <summary>
    /// Records the report CTA as the source in DataManager and analytics, and cancels the pending
    /// report-new popup. It then shows either the flash-sale VIP popup or the parent info flow.
    /// </summary>
    public virtual void OnClickCTA()
    {
        // These flags are set before either branch below, so the flash-sale popup and the parent
        // info flow both see the same state.
        DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = true;
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
        DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
        DataManager.Instance.jalnenixKeyBool.isClickCTAReport = true;
        isIgnorePopupReportNew = true;
        // Only the isL1 case records the ReportL1_New channel and sends the register-result source
        // to analytics; otherwise only the channel PopupReport is set.
        if (DataManager.Instance.jalnenixConfigL1.isL1)
        {
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.ReportL1_New;
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.ReportL1_New);
        }
        else
        {
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupReport;
        }
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.L1_NEW;
        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            L1NewController.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
            return;
        }
        // The coroutine runs on this panel, so Unity stops it if the panel is disabled or
        // destroyed before it finishes.
        StartCoroutine(L1NewController.instance.delayOnClickInfoParent(1));
    }

    public virtual void OnClickConnectTeacher()
    {
        Define.KetNoiGiaoVien();
    }

    public virtual void OnClickMGM()
    {
    }

    /// <summary>
    /// Receives a clip from a speaking row. A null clip shows the fade background and plays
    /// nothing; a valid clip replaces what audioSource holds and plays from the start.
    /// </summary>
    private void DoActionClickSpeak(AudioClip _clip)
    {

        if(_clip == null)
        {
            ShowBgFade(true);
            return;
        }
        if(audioSource == null)
        {
            return;
        }
        audioSource.clip = _clip;
        audioSource.Play();   
    }

    #region UNITY EVENT TRIGGER

    public virtual void OnBack()
    {
        L1NewController.instance.OnClickBackLessonReport();
    }

    #endregion

    /// <summary>
    /// Sends CTA tracking with the given index only when isL1 is set; in every other case nothing
    /// is sent.
    /// </summary>
    public void TrackingOnClickCTA(int index)
    {
        if (DataManager.Instance.jalnenixConfigL1.isL1)
        {
            UsingFirebaseAnalytic.instance.TrackingCTAReportL1New(index);
            return;
        }
        
    }
}
