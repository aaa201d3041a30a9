/*
 * Extends the L1 lesson report with a reading section. Start runs the base setup, then after 0.5 s
 * fetches the lesson sharing key and builds the reading report from APIRequest's lesson data. The
 * other overrides only forward to the base class. ShowReading groups reading entries by content
 * and averages each group's points. It then adds one ReadingReport row per content and lights one
 * to five stars from the mean of those averages.
 */
using System.Collections.Generic;
using L1;
using NaughtyAttributes;
using ReferralSocial;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelLessonReportNewUI : PanelLessonReportL1
{
    [Header("Reading")]
    [SerializeField] List<Image> starReading;
    [SerializeField] List<string> commentsReading;
    [SerializeField] List<string> suggestsReading;
    [SerializeField] TextMeshProUGUI txtCommentReading;
    [SerializeField] TextMeshProUGUI txtSuggestReading;
    [SerializeField] GameObject readingReportPrefab;
    [SerializeField] Transform readingReportTransform;

    public override void Start()
    {
        base.Start();
        TaskUtil.Delay(this, () =>
        {
            Referral.GetKeyLessonSharing();
            ShowReading();
        }, 0.5f);
    }

    public override void OnBack()
    {
        base.OnBack();
    }

    public override void OnClickConnectTeacher()
    {
        base.OnClickConnectTeacher();
    }

    public override void OnClickCTA()
    {
        base.OnClickCTA();
    }

    public override void OnClickMGM()
    {
        base.OnClickMGM();
    }

    public override void OnShare()
    {
        base.OnShare();
    }

    void ShowReading()
    {
        // With no reading entries nothing is built, and the stars stay as set in the scene.
        if (APIRequest.instance.lessonReport.data.reads.Count > 0)
        {
            float point = 0;

            // Groups points by content, e.g. ("cat",70), ("dog",50), ("cat",81) give
            // {"cat":[70,81], "dog":[50]}.
            Dictionary<string, List<float>> dic = new Dictionary<string, List<float>>();
            for (int i = 0; i < APIRequest.instance.lessonReport.data.reads.Count; i++)
            {
                List<float> pointList = new List<float>();
                if (dic.ContainsKey(APIRequest.instance.lessonReport.data.reads[i].content))
                {
                    pointList = dic[APIRequest.instance.lessonReport.data.reads[i].content];
                    pointList.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                    dic[APIRequest.instance.lessonReport.data.reads[i].content] = pointList;
                }
                else
                {
                    pointList = new List<float>();
                    pointList.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                    dic.Add(APIRequest.instance.lessonReport.data.reads[i].content, pointList);
                }
            }

            Dictionary<string, float> toDic = new Dictionary<string, float>();
            foreach (KeyValuePair<string, List<float>> lis in dic)
            {
                float pointTotal = 0f;
                int avp = 0;
                for (int i = 0; i < lis.Value.Count; i++)
                {
                    pointTotal = pointTotal + lis.Value[i];
                }

                // The cast truncates, so cat's (70+81)/2 = 75.5 is stored as 75.
                avp = (int) (pointTotal / lis.Value.Count);
                toDic.Add(lis.Key, avp);
            }

            int index = 0;
            foreach (KeyValuePair<string, float> lis in toDic)
            {
                index = index + 1;
                GameObject ReadingReports = Instantiate(readingReportPrefab, readingReportTransform.transform);
                point = point + lis.Value;
                ReadingReport readingReport = ReadingReports.GetComponent<ReadingReport>();

                readingReport.SetContent(lis.Key);
                // The value is already whole after truncation, so RoundToInt only converts it for
                // display.
                readingReport.SetPoint(Mathf.RoundToInt(lis.Value).ToString());
            }

            // This is the mean of the per-content averages, not of all entries: (75+50)/2 = 62.5.
            float Avg = point / toDic.Count;

            // Bands of 20 add one star each, and 80 or more gives five, so 62.5 lights four. Stars
            // are only activated here, so starReading needs five entries.
            if (Avg < 20)
            {
                starReading[0].gameObject.SetActive(true);
            }
            else if (Avg >= 20 && Avg < 40)
            {
                starReading[0].gameObject.SetActive(true);
                starReading[1].gameObject.SetActive(true);
            }
            else if (Avg >= 40 && Avg < 60)
            {
                starReading[0].gameObject.SetActive(true);
                starReading[1].gameObject.SetActive(true);
                starReading[2].gameObject.SetActive(true);
            }
            else if (Avg >= 60 && Avg < 80)
            {
                starReading[0].gameObject.SetActive(true);
                starReading[1].gameObject.SetActive(true);
                starReading[2].gameObject.SetActive(true);
                starReading[3].gameObject.SetActive(true);
            }
            else
            {
                starReading[0].gameObject.SetActive(true);
                starReading[1].gameObject.SetActive(true);
                starReading[2].gameObject.SetActive(true);
                starReading[3].gameObject.SetActive(true);
                starReading[4].gameObject.SetActive(true);
            }
        }
    }
}
