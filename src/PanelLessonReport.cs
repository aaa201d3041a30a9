/*
 * Shows a lesson report in a Unity panel from data already held on APIRequest.instance
 * (lessonReport, userInfo, dataHome) and DataManager. Start fills the header first: days since the
 * account was made, the lesson title, a star compliment with the rank, word and sentence counts,
 * and a progress bar of learned words. It then builds one section per skill list (listens, speaks,
 * reads, writes); each groups points by content, averages them, adds one row per content and
 * lights one to five stars. After that, CheckLockReport picks the overlay and buttons and stores
 * the per-lesson PlayerPrefs key in keyLockReport, and GetURLReport stores the share link in
 * urlReport. The button handlers reuse those two fields, so they depend on Start having run.
 */
using System;
using System.Collections.Generic;
using Lean.Localization;
using ReferralSocial;
using UnityEngine;
using UnityEngine.UI;

public class PanelLessonReport : MonoBehaviour
{
    /// <summary>
    /// Overlay that CheckLockReport shows only on a non-VIP user's first view of a lesson; every
    /// other path hides it.
    /// </summary>
    public GameObject objRemoteTrue;

    public GameObject Listen;

    public GameObject Speaking;

    public GameObject Writing;

    public GameObject Reading;

    public GameObject ListenParent;

    public GameObject WriteParent;

    public GameObject ReadParent;

    /// <summary>
    /// Header stars; ShowInfoReport uses indices 0 to 2, so at least three entries are needed.
    /// </summary>
    public GameObject[] listStar;

    public Text textTitleLesson;

    public Text textKhen;

    public Text textNumberTuVung;

    public Text textNumberMauCau;

    public Text textNumberSoSanh;

    public Text textDaHoc;

    public Text textLevel;

    public Text textNgayHoc;

    /// <summary>
    /// Row prefab shared by the listen, read and write sections; child 0 takes the content text and
    /// child 1 the score.
    /// </summary>
    public GameObject LineListenReport;

    /// <summary>
    /// Row prefab for speaking; children 0 to 3 are the content text, the score text, the
    /// user-audio button and the system-audio button.
    /// </summary>
    public GameObject LineSpeakReport;

    public GameObject sliderHoc;

    /// <summary>
    /// ShowListen uses indices 0 to 4, so this and the three star arrays below each need at least
    /// five entries.
    /// </summary>
    public GameObject[] listStarListen;

    public GameObject[] listStarSpeak;

    public GameObject[] listStarWrite;

    public GameObject[] listStarRead;

    /// <summary>
    /// Share link built by GetURLReport during Start and read by OnClickShare.
    /// </summary>
    private string urlReport = string.Empty;

    /// <summary>
    /// Per-lesson PlayerPrefs key set by CheckLockReport, but only when neither of its early
    /// returns is taken; otherwise it keeps its initial value.
    /// </summary>
    private string keyLockReport = string.Empty;

    public GameObject imgAvarta;

    public ScrollRect scrRect;

    public GameObject btnKhoeNgay;

    public GameObject btnBatDauKhoaHoc;

    public GameObject btnInvite;

    public GameObject textListenVn;

    public GameObject textSpeakingVn;

    public GameObject textWritingVn;

    public GameObject textReadingVn;

    /// <summary>
    /// Set by OnClickBatDauKhoaHoc and read only when the delayed popup callback fires.
    /// </summary>
    private bool isIgnorePopupReportNew;

    private void Start()
    {
        // Cleared on every open; OnClickBatDauKhoaHoc sets it true again before going to the
        // parent info flow.
        DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = false;
        HomeManager.instance.ShowLoading1(false);
        UsingFirebaseAnalytic.instance.TrackingUnVipOpenReport();
        // Assumes userInfo.users has at least one entry; ShowInfoReport reads the same first user.
        StartCoroutine(LoadImage(APIRequest.instance.userInfo.users[0].avatar, imgAvarta));
        TrackingReferral();
        Referral.GetKeyLessonSharing();
        // The five display calls run only when report data exists, but the lock, URL and popup
        // checks below run either way.
        if (APIRequest.instance.lessonReport.data != null)
        {
            ShowInfoReport();
            ShowListen();
            ShowSpeak();
            ShowRead();
            ShowWrite();
        }
        // CheckLockReport has to run before any button handler, since it sets keyLockReport, which
        // OnBackLessonReport and OnClickBatDauKhoaHoc write to.
        CheckLockReport();
        GetURLReport();
        CheckShowPopupReportNew();
    }

    /// <summary>
    /// Schedules the new-report popup only if all five checks pass: no flash sale, the
    /// MHBLJalnenixPro switch off, not VIP, IS_ON_POPUPREPORTNEW set, and not registered for MHBL.
    /// </summary>
    private void CheckShowPopupReportNew()
    {
        if (!FlashSale.isFlashSale() && !ZalleBex.MHBLJalnenixPro.isON() && !Define.isUserVip() && NonVipInstall.IS_ON_POPUPREPORTNEW && !NonVipInstall.IsRegisteredMHBL())
        {
            // The flag is read when the delay ends rather than now, so a tap on the start-course
            // button during the wait still stops the popup.
            TaskUtil.Delay(this, delegate
            {
                if (!isIgnorePopupReportNew)
                {
                    HomeManager.instance.CheckShowPanelReportNew();
                }
            }, NonVipInstall.TIME_SHOW_REPORT_NEW);
        }
    }

    /// <summary>
    /// Sets the referral source to the lesson-view value, then sends the view tracking event.
    /// </summary>
    private void TrackingReferral()
    {
        Referral.sourceLesson = SOURCE_BCHT_LESSON.View_BCHT_Lesson;
        Referral.Tracking_Referral_BCHT_Lesson_View();
    }

    /// <summary>
    /// Fills the header section; Start calls it only when lessonReport.data is not null.
    /// </summary>
    private void ShowInfoReport()
    {
        // Convert.ToDateTime parses with the current culture and throws FormatException if
        // created_at does not match it.
        DateTime dateTime = Convert.ToDateTime(APIRequest.instance.userInfo.users[0].created_at);
        TimeSpan timeSpan = Convert.ToDateTime(DateTime.Now) - dateTime;
        // TimeSpan.Days counts whole days only, and one is added on display; an account made 3
        // days and 5 hours ago shows 4, and one made today shows 1.
        int days = timeSpan.Days;
        textNgayHoc.text = LeanLocalization.GetTranslationText("lessonReport/numberOfDays") + " " + (days + 1);
        if (!Define.isVietNamVersion())
        {
            btnBatDauKhoaHoc.SetActive(false);
            textListenVn.SetActive(false);
            textSpeakingVn.SetActive(false);
            textWritingVn.SetActive(false);
            textReadingVn.SetActive(false);
        }
        // Only this exact lesson code takes its title from the trial-lesson label; every other
        // code uses NameLesson.
        if (DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
        {
            textTitleLesson.text = HomeManager.instance.NameTrialLesson.text;
        }
        else
        {
            textTitleLesson.text = HomeManager.instance.NameLesson.text;
        }
        // A rank of 0 becomes 28 only in the compliment text; textNumberSoSanh below still shows
        // the raw rank.
        int rank = APIRequest.instance.lessonReport.data.rank;
        if (rank == 0)
        {
            rank = 28;
        }
        // A value of 1 gives one star and 2 gives two; any other value, including 0, gives all
        // three stars and the three-star text.
        if (DataManager.Instance.jalnenixKeyInt.numberStarPartReport == 1)
        {
            listStar[0].SetActive(value: true);
            listStar[1].SetActive(value: false);
            listStar[2].SetActive(value: false);
            textKhen.text = LeanLocalization.GetTranslationText("lessonReport/1_star") + " " + rank + LeanLocalization.GetTranslationText("lessonReport/end_star");
        }
        else if (DataManager.Instance.jalnenixKeyInt.numberStarPartReport == 2)
        {
            listStar[0].SetActive(value: true);
            listStar[1].SetActive(value: true);
            listStar[2].SetActive(value: false);
            textKhen.text = LeanLocalization.GetTranslationText("lessonReport/2_star") + " " + rank + LeanLocalization.GetTranslationText("lessonReport/end_star");
        }
        else
        {
            listStar[0].SetActive(value: true);
            listStar[1].SetActive(value: true);
            listStar[2].SetActive(value: true);
            textKhen.text = LeanLocalization.GetTranslationText("lessonReport/3_star") + " " + rank + LeanLocalization.GetTranslationText("lessonReport/end_star");
        }
        textNumberTuVung.text = APIRequest.instance.lessonReport.data.totalWord.ToString();
        textNumberMauCau.text = APIRequest.instance.lessonReport.data.totalSentence.ToString();
        textNumberSoSanh.text = APIRequest.instance.lessonReport.data.rank + "%";
        // The stored level text is one-based and is turned into a zero-based index into
        // dataHome.data; the default "1" gives 0, and text that is not a number makes int.Parse
        // throw.
        int levelIndex = int.Parse(PlayerPrefs.GetString("TextLevel", "1")) - 1;
        // Adds this report's word count to the running total on HomeManager every time this runs
        // with the flag set.
        if (DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew)
        {
            HomeManager.instance.totalWordLearned += APIRequest.instance.lessonReport.data.totalWord;
        }
        // If any link in the null-conditional chain is null, the comparison is false and the
        // learned-words text and bar are left as they are.
        if (APIRequest.instance?.dataHome?.data?.Count > 0)
        {
            // levelIndex must be a valid index into dataHome.data, and vocabulary must be numeric
            // text, since float.Parse reads it on the next line.
            textDaHoc.text = LeanLocalization.GetTranslationText("lessonReport/haveLearned") + " " + HomeManager.instance.totalWordLearned + "/" + APIRequest.instance.dataHome.data[levelIndex].vocabulary + " " + LeanLocalization.GetTranslationText("lessonReport/haveLearned_end");
            // Fill ratio is learned over total; 45 learned of 300 vocabulary gives 0.15.
            float wordsLearnedRatio = (float)HomeManager.instance.totalWordLearned / float.Parse(APIRequest.instance.dataHome.data[levelIndex].vocabulary);
            sliderHoc.transform.GetChild(0).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().fillAmount = wordsLearnedRatio;
        }
        textLevel.text = "Level " + HomeManager.instance.TextLevel.text;
    }

    /// <summary>
    /// Builds the listening section; with no listen entries the section is left untouched.
    /// </summary>
    private void ShowListen()
    {
        if (APIRequest.instance.lessonReport.data.listens.Count <= 0)
        {
            return;
        }
        Listen.SetActive(value: true);
        float totalPoints = 0f;
        // Maps each distinct content string to every point recorded for it, so repeated attempts
        // at the same item count as one row.
        Dictionary<string, List<float>> pointsByContent = new Dictionary<string, List<float>>();
        for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
        {
            List<float> points = new List<float>();
            // In the first branch the list already in the dictionary is appended to; writing it
            // back stores the same list again.
            if (pointsByContent.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
            {
                points = pointsByContent[APIRequest.instance.lessonReport.data.listens[i].content];
                points.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                pointsByContent[APIRequest.instance.lessonReport.data.listens[i].content] = points;
            }
            else
            {
                points = new List<float>();
                points.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                pointsByContent.Add(APIRequest.instance.lessonReport.data.listens[i].content, points);
            }
        }
        Dictionary<string, float> averageByContent = new Dictionary<string, float>();
        foreach (KeyValuePair<string, List<float>> contentPoints in pointsByContent)
        {
            float sum = 0f;
            for (int j = 0; j < contentPoints.Value.Count; j++)
            {
                sum += contentPoints.Value[j];
            }
            // The int cast truncates before the value is stored as a float; points 70 and 85
            // average 77.5 and show as 77.
            int average = (int)(sum / (float)contentPoints.Value.Count);
            averageByContent.Add(contentPoints.Key, average);
        }
        // Rows appear in the dictionary's enumeration order, one per distinct content.
        foreach (KeyValuePair<string, float> contentAverage in averageByContent)
        {
            GameObject line = UnityEngine.Object.Instantiate(LineListenReport, ListenParent.transform);
            Debug.Log("AA" + totalPoints);
            // The total adds up the truncated per-content averages, so each content weighs the
            // same however many attempts it had; contents A with 80, 80, 80 and B with 20 give (80
            // + 20) / 2 = 50.
            totalPoints += contentAverage.Value;
            line.transform.GetChild(0).GetComponent<Text>().text = contentAverage.Key;
            line.transform.GetChild(1).GetComponent<Text>().text = contentAverage.Value.ToString();
        }
        // Rebuilds the parent layout right away so the new rows are sized and placed in this
        // frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ListenParent.GetComponent<RectTransform>());
        // The count is at least one here, because the early return rules out an empty list and
        // every entry creates or extends a key.
        float averagePoint = totalPoints / (float)averageByContent.Count;
        // Star bands: below 20 is one star, 20 to under 40 two, 40 to under 60 three, 60 to under
        // 80 four, and 80 or more five; a 77 average lights four. Stars are only switched on,
        // never off.
        if (averagePoint < 20f)
        {
            listStarListen[0].SetActive(value: true);
            return;
        }
        if (averagePoint >= 20f && averagePoint < 40f)
        {
            listStarListen[0].SetActive(value: true);
            listStarListen[1].SetActive(value: true);
            return;
        }
        if (averagePoint >= 40f && averagePoint < 60f)
        {
            listStarListen[0].SetActive(value: true);
            listStarListen[1].SetActive(value: true);
            listStarListen[2].SetActive(value: true);
            return;
        }
        if (averagePoint >= 60f && averagePoint < 80f)
        {
            listStarListen[0].SetActive(value: true);
            listStarListen[1].SetActive(value: true);
            listStarListen[2].SetActive(value: true);
            listStarListen[3].SetActive(value: true);
            return;
        }
        listStarListen[0].SetActive(value: true);
        listStarListen[1].SetActive(value: true);
        listStarListen[2].SetActive(value: true);
        listStarListen[3].SetActive(value: true);
        listStarListen[4].SetActive(value: true);
    }

    /// <summary>
    /// Same grouping and star rules as ShowListen, but rows go directly under Speaking, the content
    /// text turns green for higher scores, and each row is given two audio URLs.
    /// </summary>
    private void ShowSpeak()
    {
        if (APIRequest.instance.lessonReport.data.speaks.Count <= 0)
        {
            return;
        }
        Speaking.SetActive(value: true);
        float totalPoints = 0f;
        Dictionary<string, List<float>> pointsByContent = new Dictionary<string, List<float>>();
        List<string> systemAudioUrls = new List<string>();
        List<string> userAudioUrls = new List<string>();
        // The system and user audio URLs are stored only for the first attempt at each content, so
        // systemAudioUrls and userAudioUrls hold one entry per distinct content, in first-seen order.
        for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
        {
            List<float> points = new List<float>();
            if (pointsByContent.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
            {
                points = pointsByContent[APIRequest.instance.lessonReport.data.speaks[i].content];
                points.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                pointsByContent[APIRequest.instance.lessonReport.data.speaks[i].content] = points;
                continue;
            }
            points = new List<float>();
            points.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
            pointsByContent.Add(APIRequest.instance.lessonReport.data.speaks[i].content, points);
            systemAudioUrls.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);
            userAudioUrls.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfUser);
        }
        Dictionary<string, float> averageByContent = new Dictionary<string, float>();
        foreach (KeyValuePair<string, List<float>> contentPoints in pointsByContent)
        {
            float sum = 0f;
            for (int j = 0; j < contentPoints.Value.Count; j++)
            {
                sum += contentPoints.Value[j];
            }
            int average = (int)(sum / (float)contentPoints.Value.Count);
            averageByContent.Add(contentPoints.Key, average);
        }
        int row = 0;
        foreach (KeyValuePair<string, float> contentAverage in averageByContent)
        {
            GameObject line = UnityEngine.Object.Instantiate(LineSpeakReport, Speaking.transform);
            Debug.Log("AA" + totalPoints);
            totalPoints += contentAverage.Value;
            line.transform.GetChild(0).GetComponent<Text>().text = contentAverage.Key;
            line.transform.GetChild(1).GetComponent<Text>().text = contentAverage.Value.ToString();
            // The test is strictly greater than 60, so a row averaging exactly 60 keeps its
            // default text colour.
            if (contentAverage.Value > 60f)
            {
                line.transform.GetChild(0).GetComponent<Text>().color = new Color32(63, 212, 63, byte.MaxValue);
            }
            // row counts rows in the order averageByContent is walked, and it indexes the audio lists
            // built in first-seen order. The two sequences must stay in step for each row to play
            // its own recordings.
            line.transform.GetChild(2).GetComponent<ButtonPhatAmCuaBe>().SetURLAudio(userAudioUrls[row]);
            line.transform.GetChild(3).GetComponent<ButtonPhatAmChuan>().urlAudio = systemAudioUrls[row];
            row++;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(Speaking.GetComponent<RectTransform>());
        float averagePoint = totalPoints / (float)averageByContent.Count;
        if (averagePoint < 20f)
        {
            listStarSpeak[0].SetActive(value: true);
            return;
        }
        if (averagePoint >= 20f && averagePoint < 40f)
        {
            listStarSpeak[0].SetActive(value: true);
            listStarSpeak[1].SetActive(value: true);
            return;
        }
        if (averagePoint >= 40f && averagePoint < 60f)
        {
            listStarSpeak[0].SetActive(value: true);
            listStarSpeak[1].SetActive(value: true);
            listStarSpeak[2].SetActive(value: true);
            return;
        }
        if (averagePoint >= 60f && averagePoint < 80f)
        {
            listStarSpeak[0].SetActive(value: true);
            listStarSpeak[1].SetActive(value: true);
            listStarSpeak[2].SetActive(value: true);
            listStarSpeak[3].SetActive(value: true);
            return;
        }
        listStarSpeak[0].SetActive(value: true);
        listStarSpeak[1].SetActive(value: true);
        listStarSpeak[2].SetActive(value: true);
        listStarSpeak[3].SetActive(value: true);
        listStarSpeak[4].SetActive(value: true);
    }

    /// <summary>
    /// Same steps as ShowListen, using the reads list, ReadParent, listStarRead and the shared
    /// listen row prefab.
    /// </summary>
    private void ShowRead()
    {
        if (APIRequest.instance.lessonReport.data.reads.Count <= 0)
        {
            return;
        }
        Reading.SetActive(value: true);
        float totalPoints = 0f;
        Dictionary<string, List<float>> pointsByContent = new Dictionary<string, List<float>>();
        for (int i = 0; i < APIRequest.instance.lessonReport.data.reads.Count; i++)
        {
            List<float> points = new List<float>();
            if (pointsByContent.ContainsKey(APIRequest.instance.lessonReport.data.reads[i].content))
            {
                points = pointsByContent[APIRequest.instance.lessonReport.data.reads[i].content];
                points.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                pointsByContent[APIRequest.instance.lessonReport.data.reads[i].content] = points;
            }
            else
            {
                points = new List<float>();
                points.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                pointsByContent.Add(APIRequest.instance.lessonReport.data.reads[i].content, points);
            }
        }
        Dictionary<string, float> averageByContent = new Dictionary<string, float>();
        foreach (KeyValuePair<string, List<float>> contentPoints in pointsByContent)
        {
            float sum = 0f;
            for (int j = 0; j < contentPoints.Value.Count; j++)
            {
                sum += contentPoints.Value[j];
            }
            int average = (int)(sum / (float)contentPoints.Value.Count);
            averageByContent.Add(contentPoints.Key, average);
        }
        foreach (KeyValuePair<string, float> contentAverage in averageByContent)
        {
            GameObject line = UnityEngine.Object.Instantiate(LineListenReport, ReadParent.transform);
            Debug.Log("AA" + totalPoints);
            totalPoints += contentAverage.Value;
            line.transform.GetChild(0).GetComponent<Text>().text = contentAverage.Key;
            line.transform.GetChild(1).GetComponent<Text>().text = contentAverage.Value.ToString();
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(ReadParent.GetComponent<RectTransform>());
        // Average of the per-content averages, banded into stars the same way as listening.
        float averagePoint = totalPoints / (float)averageByContent.Count;
        if (averagePoint < 20f)
        {
            listStarRead[0].SetActive(value: true);
            return;
        }
        if (averagePoint >= 20f && averagePoint < 40f)
        {
            listStarRead[0].SetActive(value: true);
            listStarRead[1].SetActive(value: true);
            return;
        }
        if (averagePoint >= 40f && averagePoint < 60f)
        {
            listStarRead[0].SetActive(value: true);
            listStarRead[1].SetActive(value: true);
            listStarRead[2].SetActive(value: true);
            return;
        }
        if (averagePoint >= 60f && averagePoint < 80f)
        {
            listStarRead[0].SetActive(value: true);
            listStarRead[1].SetActive(value: true);
            listStarRead[2].SetActive(value: true);
            listStarRead[3].SetActive(value: true);
            return;
        }
        listStarRead[0].SetActive(value: true);
        listStarRead[1].SetActive(value: true);
        listStarRead[2].SetActive(value: true);
        listStarRead[3].SetActive(value: true);
        listStarRead[4].SetActive(value: true);
    }

    /// <summary>
    /// Same steps as ShowListen, using the writes list, WriteParent, listStarWrite and the shared
    /// listen row prefab.
    /// </summary>
    private void ShowWrite()
    {
        if (APIRequest.instance.lessonReport.data.writes.Count <= 0)
        {
            return;
        }
        Writing.SetActive(value: true);
        float totalPoints = 0f;
        Dictionary<string, List<float>> pointsByContent = new Dictionary<string, List<float>>();
        for (int i = 0; i < APIRequest.instance.lessonReport.data.writes.Count; i++)
        {
            List<float> points = new List<float>();
            if (pointsByContent.ContainsKey(APIRequest.instance.lessonReport.data.writes[i].content))
            {
                points = pointsByContent[APIRequest.instance.lessonReport.data.writes[i].content];
                points.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                pointsByContent[APIRequest.instance.lessonReport.data.writes[i].content] = points;
                continue;
            }
            points = new List<float>();
            points.Add(APIRequest.instance.lessonReport.data.writes[i].point);
            pointsByContent.Add(APIRequest.instance.lessonReport.data.writes[i].content, points);
        }
        Dictionary<string, float> averageByContent = new Dictionary<string, float>();
        foreach (KeyValuePair<string, List<float>> contentPoints in pointsByContent)
        {
            float sum = 0f;
            for (int j = 0; j < contentPoints.Value.Count; j++)
            {
                sum += contentPoints.Value[j];
            }
            int average = (int)(sum / (float)contentPoints.Value.Count);
            averageByContent.Add(contentPoints.Key, average);
        }
        foreach (KeyValuePair<string, float> contentAverage in averageByContent)
        {
            GameObject line = UnityEngine.Object.Instantiate(LineListenReport, WriteParent.transform);
            Debug.Log("AA" + totalPoints);
            totalPoints += contentAverage.Value;
            line.transform.GetChild(0).GetComponent<Text>().text = contentAverage.Key;
            line.transform.GetChild(1).GetComponent<Text>().text = contentAverage.Value.ToString();
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(WriteParent.GetComponent<RectTransform>());
        // Average of the per-content averages, banded into stars the same way as listening.
        float averagePoint = totalPoints / (float)averageByContent.Count;
        Debug.Log("Point Wirite :" + averagePoint);
        if (averagePoint < 20f)
        {
            listStarWrite[0].SetActive(value: true);
            return;
        }
        if (averagePoint >= 20f && averagePoint < 40f)
        {
            listStarWrite[0].SetActive(value: true);
            listStarWrite[1].SetActive(value: true);
            return;
        }
        if (averagePoint >= 40f && averagePoint < 60f)
        {
            listStarWrite[0].SetActive(value: true);
            listStarWrite[1].SetActive(value: true);
            listStarWrite[2].SetActive(value: true);
            return;
        }
        if (averagePoint >= 60f && averagePoint < 80f)
        {
            listStarWrite[0].SetActive(value: true);
            listStarWrite[1].SetActive(value: true);
            listStarWrite[2].SetActive(value: true);
            listStarWrite[3].SetActive(value: true);
            return;
        }
        listStarWrite[0].SetActive(value: true);
        listStarWrite[1].SetActive(value: true);
        listStarWrite[2].SetActive(value: true);
        listStarWrite[3].SetActive(value: true);
        listStarWrite[4].SetActive(value: true);
    }

    /// <summary>
    /// Has three outcomes: hide the overlay and all action buttons, show the overlay once for this
    /// lesson, or show the buttons that match VIP status.
    /// </summary>
    public void CheckLockReport()
    {
        // First hide-all case: NonVipInstall.isNone, not VIP, the profile flag
        // is_new_class_version_over_2025 set, and registered for MHBL.
        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);
            objRemoteTrue.SetActive(value: false);
            btnKhoeNgay.SetActive(value: false);
            btnInvite.SetActive(value: false);
            btnBatDauKhoaHoc.SetActive(value: false);
            return;
        }
        // Second hide-all case: a version that is not the Vietnam one, or the math config turning
        // English off. Both early returns leave keyLockReport unset.
        if (!Define.isVietNamVersion() || DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);
            objRemoteTrue.SetActive(value: false);
            btnKhoeNgay.SetActive(value: false);
            btnInvite.SetActive(value: false);
            btnBatDauKhoaHoc.SetActive(value: false);
            return;
        }
        // The chained assignment stores the per-lesson key (prefix plus idLesson) both locally and
        // in keyLockReport for the button handlers.
        string text = keyLockReport = DataInfo.SHOW_LOCK_REPORT_LESSON + DataManager.Instance.jalnenixKeyInt.idLesson;
        string key = PlayerPrefs.GetString(text, DataInfo.NO);
        // A stored successful v3 registration counts as the overlay already shown, for every
        // lesson.
        if (PlayerPrefs.GetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.NO).Equals(DataInfo.YES))
        {
            Debug.LogError("has register form 3");
            key = DataInfo.YES;
        }
        Debug.LogError("keyLock: " + text + " --val showed: " + key);
        // First view for a non-VIP user: the overlay shows with all buttons hidden, and the key is
        // saved as YES so later opens skip this branch.
        if (key.Equals(DataInfo.NO) && !Define.isUserVip())
        {
            objRemoteTrue.SetActive(value: true);
            btnKhoeNgay.SetActive(value: false);
            btnBatDauKhoaHoc.SetActive(value: false);
            btnInvite.SetActive(value: false);
            PlayerPrefs.SetString(text, DataInfo.YES);
            return;
        }
        // From here on the overlay is hidden and only the button set depends on VIP status.
        SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);
        objRemoteTrue.SetActive(value: false);
        if (Define.isUserVip())
        {
            btnKhoeNgay.SetActive(value: true);
            btnInvite.SetActive(value: true);
            btnBatDauKhoaHoc.SetActive(value: false);
            // For VIP users on a B2B code, the invite button is hidden again and only btnKhoeNgay
            // stays.
            if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B)
            {
                btnInvite.SetActive(value: false);
                btnKhoeNgay.SetActive(value: true);
                btnBatDauKhoaHoc.SetActive(value: false);
            }
        }
        else
        {
            btnKhoeNgay.SetActive(value: false);
            btnInvite.SetActive(value: false);
            btnBatDauKhoaHoc.SetActive(value: true);
        }
    }

    /// <summary>
    /// Marks the overlay as seen for this lesson before leaving, then hands control to HomeManager.
    /// </summary>
    public void OnBackLessonReport()
    {
        PlayerPrefs.SetString(keyLockReport, DataInfo.YES);
        // Unity's bool conversion is false when the HomeManager instance is null or destroyed, so
        // nothing past the PlayerPrefs write runs then.
        if ((bool)HomeManager.instance)
        {
            FlashSale.sourceReportFromPopup = string.Empty;
            // Goes back through the unlock-part flow when isShowUnlockPart is set; otherwise runs
            // the referral suggestion check.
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

    public void OnClickKetNoiGiaoVien()
    {
        Define.KetNoiGiaoVien();
    }

    /// <summary>
    /// Sets the MGM banner state to HOME, shows the waiting indicator on canvas2, then loads the
    /// MGM scene one second later.
    /// </summary>
    public void OnClickInvite()
    {
        DataManager.Instance.jalnenixState.stateMGMBanner = STATE_MGM_BANNER.HOME;
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        TaskUtil.Delay(this, delegate
        {
            Define.loadScene(Define.SCENE_MGM);
        }, 1f);
    }

    /// <summary>
    /// Builds the share link once during Start and publishes it to Referral.urlShare; it also sends
    /// the report-share analytics event.
    /// </summary>
    private void GetURLReport()
    {
        // The profile id is -1 when none is stored.
        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        // The analytics label joins level, unit and lesson id; level 1, unit 2 and lesson 5 give
        // "L1U2B5".
        UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit + "B" + lessonId);
        string url = "";
        // Three variants differ in host and lang parameter; the Indonesian one is the only one
        // without the EndPointJalnenixExist suffix.
        if (Define.isVietNamVersion())
        {
            url = $"https://app.lessonapp.example/lessonReport.html?profileid={profileId}&lessonid={lessonId}&lang=vi";
            urlReport = url + Define.EndPointJalnenixExist();
        }
        else if (Define.isIndoVersion())
        {
            url = $"https://app.lessonapp-id.example/LessonReport.html?profileid={profileId}&lessonid={lessonId}&lang=id";
            urlReport = url;
        }
        else
        {
            url = $"https://app.lessonapp.example/lessonReport.html?profileid={profileId}&lessonid={lessonId}&lang=en";
            urlReport = url + Define.EndPointJalnenixExist();
        }
        Referral.urlShare = urlReport;
    }

    /// <summary>
    /// Referral.urlShare is static, so it is set again from urlReport just before the share flow
    /// opens.
    /// </summary>
    public void OnClickShare()
    {
        Referral.urlShare = urlReport;
        Referral.isOpenListAndroidNow = true;
        Referral.IS_SHOW_REFERRAL_SUGGEST = true;
        Referral.Tracking_Referral_BCHT_Lesson_Click(SOURCE_BCHT_LESSON.Click_Share_BCHT_Lesson.ToString());
        Referral.GetKeyLessonSharing();
        HomeManager.instance.ShowReferralSuggestNow();
    }

    /// <summary>
    /// Rebuilds the same link as GetURLReport instead of reading urlReport, sends the share
    /// analytics event a second time, and opens the link in the external browser.
    /// </summary>
    public void OnClickKhoeNgay()
    {
        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string lessonId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit + "B" + lessonId);
        string url;
        if (Define.isVietNamVersion())
        {
            url = $"https://app.lessonapp.example/lessonReport.html?profileid={profileId}&lessonid={lessonId}&lang=vi" + Define.EndPointJalnenixExist();
        }
        else if (Define.isIndoVersion())
        {
            url = $"https://app.lessonapp-id.example/LessonReport.html?profileid={profileId}&lessonid={lessonId}&lang=id";
        }
        else
        {
            url = $"https://app.lessonapp.example/lessonReport.html?profileid={profileId}&lessonid={lessonId}&lang=en" + Define.EndPointJalnenixExist();
        }
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    /// <summary>
    /// The Thai version opens an external page, the Indonesian version does nothing, and all others
    /// go to the parent info flow.
    /// </summary>
    public void OnClickBatDauKhoaHoc()
    {
        if (Define.isThailanVersion())
        {
            Application.OpenURL("https://th.lessonapp.example/app");
        }
        else if (!Define.isIndoVersion())
        {
            // Stops the pending new-report popup and sets the parent-gate flags before the parent
            // info flow starts.
            isIgnorePopupReportNew = true;
            DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = true;
            DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
            DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
            // Writes YES under keyLockReport so the overlay counts as seen for this lesson.
            PlayerPrefs.SetString(keyLockReport, DataInfo.YES);
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupReport);
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupReport;
            // During a flash sale the flow starts only when neither isL1 nor isL2 is set; outside
            // a sale it always starts, and typePopupNormal is set only for NonVipInstall.isNone
            // without L1 or L2.
            if (FlashSale.isFlashSale())
            {
                if (!DataManager.Instance.jalnenixConfigL1.isL1 && !DataManager.Instance.jalnenixConfigL1.isL2)
                {
                    FlashSale.channel = FLASH_SALE_CHANNEL.Report_CTA4;
                    StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
                }
            }
            else
            {
                if (NonVipInstall.isNone() && !DataManager.Instance.jalnenixConfigL1.isL1 && !DataManager.Instance.jalnenixConfigL1.isL2)
                {
                    NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopupReport;
                }
                StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
            }
        }
    }

    /// <summary>
    /// Mouse-wheel scrolling: each frame with a non-zero wheel delta moves the scroll view 0.02 of
    /// its normalized range, where a larger value is nearer the top.
    /// </summary>
    private void Update()
    {
        if (Input.mouseScrollDelta.y > 0f)
        {
            scrRect.verticalNormalizedPosition += 0.02f;
        }
        if (Input.mouseScrollDelta.y < 0f)
        {
            scrRect.verticalNormalizedPosition -= 0.02f;
        }
    }

    private System.Collections.IEnumerator LoadImage(string urlImg, GameObject pItemNotify)
    {
        if (!urlImg.Contains("https://"))
        {
            urlImg = LocalPathUtils.domain + urlImg;
        }
        using WWW www = new WWW(urlImg);
        // Yielding the WWW object pauses the coroutine until the download finishes.
        yield return www;
        // The 1x1 texture is only a placeholder; LoadImageIntoTexture resizes it to the downloaded
        // image.
        Texture2D texture2D = new Texture2D(1, 1);
        www.LoadImageIntoTexture(texture2D);
        Debug.Log(urlImg);
        // The sprite covers the whole texture with its pivot at the centre.
        Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), Vector2.one / 2f);
        pItemNotify.GetComponent<Image>().sprite = sprite;
        sprite = null;
        texture2D = null;
    }

    /// <summary>
    /// Hides all three action buttons while the report is being dragged.
    /// </summary>
    public void Drag()
    {
        btnKhoeNgay.SetActive(value: false);
        btnBatDauKhoaHoc.SetActive(value: false);
        btnInvite.SetActive(value: false);
    }

    /// <summary>
    /// Restores btnKhoeNgay for VIP users and btnBatDauKhoaHoc for others; btnInvite stays hidden
    /// after a drag, and in the Indonesian version no button comes back.
    /// </summary>
    public void Drop()
    {
        if (!Define.isIndoVersion())
        {
            if (Define.isUserVip())
            {
                btnKhoeNgay.SetActive(value: true);
                btnBatDauKhoaHoc.SetActive(value: false);
            }
            else
            {
                btnKhoeNgay.SetActive(value: false);
                btnBatDauKhoaHoc.SetActive(value: true);
            }
        }
    }
}
