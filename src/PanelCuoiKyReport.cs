/*
 * Builds a lesson report panel once, in Start, from the lesson report, teacher-comment and profile
 * data held by APIRequest.instance. Results of each skill are grouped by their content text.
 * Listening and the merged reading-and-writing items become rows worth 0 or 100, and speaking
 * items become rows showing their truncated average score with two audio buttons. Each skill's row
 * average picks a one-to-five star count and a matching teacher comment. Every content group also
 * counts toward one shared average, which picks the gold, silver or copper style through setStyle
 * and the summary comment lines. The other public methods are UI handlers that open report pages,
 * go back or start a course, and Update scrolls the view with the mouse wheel.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System;

/// <summary>
/// Scene objects and prefabs are wired in the Inspector; Start assumes each star array it uses has
/// at least five entries and that each row prefab has the child layout described on its field.
/// </summary>
public class PanelCuoiKyReport : MonoBehaviour
{

    public GameObject panelRightDefault;
    public GameObject panelRightTutor;
    public GameObject Listen;
    public GameObject Speaking;
    public GameObject ReadingAndWriting;
    public GameObject ListenParent;
    public GameObject ReadAndWriteParent;
    public GameObject SpeakParent;
    public GameObject TeacherCommentParent;
    public GameObject[] listStar;
    /// <summary>
    /// Row prefab for listening and for reading-and-writing: child 0 holds a Text for the content,
    /// child 1 is always hidden, child 2 is shown when the row's value is above 0 and child 3 when
    /// it is 0.
    /// </summary>
    public GameObject LineListenReport;
    /// <summary>
    /// Row prefab for speaking: child 0 Text gets the content, child 1 Text the score, child 2
    /// needs a ButtonPhatAmCuaBe and child 3 a ButtonPhatAmChuan to receive the two audio URLs.
    /// </summary>
    public GameObject LineSpeakReport;
    /// <summary>
    /// Prefab for one sentence of the summary comment; its child 1 must carry a Text.
    /// </summary>
    public GameObject LineTeacherComment;
    public GameObject sliderHoc;

    /// <summary>
    /// Star objects are indexed by star count minus one; Start only switches them on, so a star
    /// already active in the scene stays visible.
    /// </summary>
    public GameObject[] listStarListen;
    public GameObject[] listStarSpeak;
    public GameObject[] listStarWrite;
    public GameObject[] listStarRead;

    /// <summary>
    /// Each of these must carry a TextMeshProUGUI; Start writes the skill comment s1 to s5 that
    /// matches the star count of that skill.
    /// </summary>
    public GameObject teacherCommnetListen;
    public GameObject teacherCommnetSpeak;
    public GameObject teacherCommnetReadAndWrite;

    /// <summary>
    /// Lit in step with listStarListen and listStarSpeak, always with the same star count.
    /// </summary>
    public GameObject[] listStarListenTonghop;
    public GameObject[] listStarSpeakTonghop;

    /// <summary>
    /// Lit in step with listStarRead for the merged reading-and-writing section.
    /// </summary>
    public GameObject[] listStarReadTonghop;

    public GameObject imgAvarta;

    public ScrollRect scrRect;

    public GameObject btnKhoeNgay;
    public GameObject BottomBanGiaoVu;
    /// <summary>
    /// nameChildren, totalPointCert and level need a TMP_Text component and are filled only in the
    /// non-tutor layout.
    /// </summary>
    public GameObject textListenVn, textSpeakingVn, textReadingAndWritingVn, nameChildren, totalPointCert, level;

    public Text nameReport;
    public TMPro.TMP_Text totalPointTutorCert;

    /// <summary>
    /// setStyle paints certImage and every slidePart image; certOption and slideOption need at
    /// least three sprites, in the order gold, silver, copper.
    /// </summary>
    public GameObject[] slidePart;
    public GameObject certImage;

    public Sprite[] slideOption, certOption;

    /// <summary>
    /// Chooses the tutor layout in Start and the tutor share page in OnClickKhoeNgay; it must be
    /// set before Start runs, because later changes do not rebuild the panels.
    /// </summary>
    private bool isTutorReport = false;
    public bool IsTutorReport
    {
        get
        {
            return isTutorReport;
        }

        set
        {
            isTutorReport = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        int.Parse(PlayerPrefs.GetString("TextLevel", "1"));
        SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);

        // Outside the Vietnam version the bottom bar and the three Vn skill captions are hidden
        // before any data is read.
        if (!Define.isVietNamVersion())
        {
            BottomBanGiaoVu.SetActive(false);
            textListenVn.SetActive(false);
            textSpeakingVn.SetActive(false);
            textReadingAndWritingVn.SetActive(false);
        }

        btnKhoeNgay.transform.GetChild(0).gameObject.SetActive(true);
        // Needs teacherComment.data to hold at least one item; every skill comment and the summary
        // comment come from its vi entry.
        TeacherCommentInfo myInfo = APIRequest.instance.teacherComment.data[0].vi;
        // totalPointSkill and countSkill are shared by all three skill sections: each content
        // group adds one to countSkill, and adds its score to totalPointSkill only when that score
        // is above 0.
        float totalPointSkill = 0;
        float countSkill = 0;
        float totalPoint = 0;
        string textCommentTeacher = "";

        // With no lesson data every skill section is skipped, countSkill and totalPoint stay 0,
        // and the report ends with a score of 0 and the copper style.
        if (APIRequest.instance.lessonReport.data != null)
        {
            nameReport.text = APIRequest.instance.lessonReport.data.name;
            int currentRank = APIRequest.instance.lessonReport.data.rank; // so sao
            int levelCurentRank = int.Parse(PlayerPrefs.GetString("TextLevel", "1"));
            if (APIRequest.instance.lessonReport.data.listens.Count > 0)
            {
                Listen.SetActive(true);
                float totalPointListen = 0;
                // Attempts are grouped by content text, so repeated attempts at the same item
                // become one list of points and later one row.
                Dictionary<string, List<float>> dicPointListen = new Dictionary<string, List<float>>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
                {
                    List<float> tempListFloat = new List<float>();
                    if (dicPointListen.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
                    {
                        tempListFloat = dicPointListen[APIRequest.instance.lessonReport.data.listens[i].content];
                        tempListFloat.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        dicPointListen[APIRequest.instance.lessonReport.data.listens[i].content] = tempListFloat;
                    }
                    else
                    {
                        tempListFloat = new List<float>();
                        tempListFloat.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        dicPointListen.Add(APIRequest.instance.lessonReport.data.listens[i].content, tempListFloat);
                    }
                }
                Dictionary<string, float> dicPointLastListen = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> playerValues in dicPointListen)
                {
                    countSkill++;
                    float valueOnePoint = 100;
                    float tempAllPoint = 0;
                    int point = 0;
                    // An attempt counts only when its point is above 1, and each such attempt adds
                    // a flat 100 regardless of its actual point.
                    for (int i = 0; i < playerValues.Value.Count; i++)
                    {
                        if (playerValues.Value[i] > 1)
                        {
                            tempAllPoint = tempAllPoint + valueOnePoint;
                        }
                    }

                    // The truncated average decides the row: points [0, 2, 0] give 100 / 3 = 33,
                    // so the row becomes 100, while one counted attempt among 101 gives 0 and the
                    // row stays 0.
                    point = (int)(tempAllPoint / playerValues.Value.Count);
                    if (point > 0)
                    {
                        // A passed group adds exactly 100 to the shared total, so a listening item
                        // is always worth 0 or 100 there.
                        totalPointSkill = totalPointSkill + valueOnePoint;
                        point = (int)valueOnePoint;
                    }
                    dicPointLastListen.Add(playerValues.Key, (float)point);
                }

                // Rows are created under ListenParent in dictionary order, and totalPointListen
                // sums their 0 or 100 values for the star average.
                foreach (KeyValuePair<string, float> lineReport in dicPointLastListen)
                {
                    GameObject prefabReport = Instantiate(LineListenReport, ListenParent.transform);
                    totalPointListen = totalPointListen + lineReport.Value;
                    prefabReport.transform.GetChild(0).GetComponent<Text>().text = lineReport.Key;
                    if (lineReport.Value > 0)
                    {
                        prefabReport.transform.GetChild(1).gameObject.SetActive(false);
                        prefabReport.transform.GetChild(2).gameObject.SetActive(true);
                        prefabReport.transform.GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        prefabReport.transform.GetChild(1).gameObject.SetActive(false);
                        prefabReport.transform.GetChild(2).gameObject.SetActive(false);
                        prefabReport.transform.GetChild(3).gameObject.SetActive(true);
                    }
                }

                // Updates the row container's layout at once so the newly added rows are sized in
                // this frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(ListenParent.GetComponent<RectTransform>());

                // The divisor is at least 1 because listens is not empty. For example 3 passed
                // rows out of 5 give 60, which lands in the third band and lights three stars.
                float averagePointListen = totalPointListen / dicPointLastListen.Count;
                // Bands: below 21 one star, below 41 two, below 61 three, below 81 four, otherwise
                // five; each band also picks comment s1 to s5.
                if (averagePointListen < 21)
                {
                    listStarListen[0].SetActive(true);
                    listStarListenTonghop[0].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.listen.s1;
                }
                else if (averagePointListen >= 21 && averagePointListen < 41)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.listen.s2;
                }
                else if (averagePointListen >= 41 && averagePointListen < 61)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    listStarListenTonghop[2].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.listen.s3;
                }
                else if (averagePointListen >= 61 && averagePointListen < 81)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);
                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    listStarListenTonghop[2].SetActive(true);
                    listStarListenTonghop[3].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.listen.s4;
                }
                else
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);
                    listStarListen[4].SetActive(true);
                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    listStarListenTonghop[2].SetActive(true);
                    listStarListenTonghop[3].SetActive(true);
                    listStarListenTonghop[4].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.listen.s5;
                }
            }

            if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
            {
                Speaking.SetActive(true);
                float totalPointSpeak = 0;
                Dictionary<string, List<float>> dicPointSpeak = new Dictionary<string, List<float>>();
                // The URL lists gain an entry only when a content is first seen, so the n-th entry
                // belongs to the n-th group and the audio of later attempts at the same content is
                // dropped.
                List<string> listMp3OfSystem = new List<string>();
                List<string> listMp3OfUser = new List<string>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
                {
                    List<float> tempListFloat = new List<float>();
                    if (dicPointSpeak.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
                    {
                        tempListFloat = dicPointSpeak[APIRequest.instance.lessonReport.data.speaks[i].content];
                        tempListFloat.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        dicPointSpeak[APIRequest.instance.lessonReport.data.speaks[i].content] = tempListFloat;
                    }
                    else
                    {
                        tempListFloat = new List<float>();
                        tempListFloat.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        dicPointSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].content, tempListFloat);
                        listMp3OfSystem.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);
                        listMp3OfUser.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfUser);
                    }
                }
                Dictionary<string, float> dicPointLastSpeak = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> playerValues in dicPointSpeak)
                {
                    countSkill++;
                    float tempAllPoint = 0;
                    int point = 0;
                    for (int i = 0; i < playerValues.Value.Count; i++)
                    {
                        // Speaking keeps real scores: the points are averaged and truncated, e.g.
                        // [70, 85] gives 77, and only a result above 0 adds to the shared total.
                        tempAllPoint = tempAllPoint + playerValues.Value[i];
                    }
                    point = (int)(tempAllPoint / playerValues.Value.Count);
                    if (point > 0)
                    {
                        totalPointSkill = totalPointSkill + point;
                    }
                    dicPointLastSpeak.Add(playerValues.Key, (float)point);
                }
                // count walks the URL lists alongside the dictionary, which pairs correctly
                // because groups are enumerated in the order they were added.
                int count = 0;
                foreach (KeyValuePair<string, float> lineReport in dicPointLastSpeak)
                {
                    GameObject prefabReport = Instantiate(LineSpeakReport, SpeakParent.transform);
                    totalPointSpeak = totalPointSpeak + lineReport.Value;
                    prefabReport.transform.GetChild(0).GetComponent<Text>().text = lineReport.Key;
                    prefabReport.transform.GetChild(1).GetComponent<Text>().text = lineReport.Value.ToString();
                    // Rows scoring above 60 get green content text; rows at 60 or below keep the
                    // prefab colour.
                    if (lineReport.Value > 60)
                    {
                        prefabReport.transform.GetChild(0).GetComponent<Text>().color = new Color32(63, 212, 63 ,255);
                    }
                    prefabReport.transform.GetChild(2).GetComponent<ButtonPhatAmCuaBe>().SetURLAudio(listMp3OfUser[count]);
                    prefabReport.transform.GetChild(3).GetComponent<ButtonPhatAmChuan>().urlAudio = listMp3OfSystem[count];

                    count++;
                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(Speaking.GetComponent<RectTransform>());
                // Same star bands on the average of the row scores; rows of 77 and 40 average 58.5
                // and light three stars.
                float averagePointListen = totalPointSpeak / dicPointLastSpeak.Count;
                if (averagePointListen < 21)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeakTonghop[0].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.speak.s1;
                }
                else if (averagePointListen >= 21 && averagePointListen < 41)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.speak.s2;
                }
                else if (averagePointListen >= 41 && averagePointListen < 61)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    listStarSpeakTonghop[2].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.speak.s3;
                }
                else if (averagePointListen >= 61 && averagePointListen < 81)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);
                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    listStarSpeakTonghop[2].SetActive(true);
                    listStarSpeakTonghop[3].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.speak.s4;
                }
                else
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);
                    listStarSpeak[4].SetActive(true);
                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    listStarSpeakTonghop[2].SetActive(true);
                    listStarSpeakTonghop[3].SetActive(true);
                    listStarSpeakTonghop[4].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.speak.s5;
                }

            }
            if (APIRequest.instance.lessonReport.data.reads.Count > 0 || APIRequest.instance.lessonReport.data.writes.Count > 0)
            {

                //Gop write voi read vi co noi dung lap lai
                List<SkillDetail> TempReads = new List<SkillDetail>();
                // Reads come first and writes after; both lists must be non-null because AddRange
                // throws on null, even when only one of them has items.
                TempReads.AddRange(APIRequest.instance.lessonReport.data.reads);
                TempReads.AddRange(APIRequest.instance.lessonReport.data.writes);

                ReadingAndWriting.SetActive(true);
                float totalPointReadingAndWriting = 0;
                Dictionary<string, List<float>> dicPointRead = new Dictionary<string, List<float>>();
                // Grouping by content text pools the attempts of an item that appears in both
                // reads and writes into one row.
                for (int i = 0; i < TempReads.Count; i++)
                {
                    List<float> tempListFloat = new List<float>();
                    if (dicPointRead.ContainsKey(TempReads[i].content))
                    {
                        tempListFloat = dicPointRead[TempReads[i].content];
                        tempListFloat.Add(TempReads[i].point);
                        dicPointRead[TempReads[i].content] = tempListFloat;
                    }
                    else
                    {
                        tempListFloat = new List<float>();
                        tempListFloat.Add(TempReads[i].point);
                        dicPointRead.Add(TempReads[i].content, tempListFloat);
                    }
                }
                Dictionary<string, float> dicPointLastRead = new Dictionary<string, float>();
                foreach (KeyValuePair<string, List<float>> playerValues in dicPointRead)
                {
                    countSkill++;
                    // Scored exactly like listening: a group is 100 when it has points above 1 and
                    // the truncated share is at least 1, otherwise 0.
                    float valueOnePoint = 100;
                    float tempAllPoint = 0;
                    int point = 0;
                    for (int i = 0; i < playerValues.Value.Count; i++)
                    {
                        if (playerValues.Value[i] > 1)
                        {
                            tempAllPoint = tempAllPoint + valueOnePoint;
                        }
                    }

                    point = (int)(tempAllPoint / playerValues.Value.Count);
                    if (point > 0)
                    {
                        totalPointSkill = totalPointSkill + valueOnePoint;
                        point = (int)valueOnePoint;
                    }
                    dicPointLastRead.Add(playerValues.Key, (float)point);
                }
                foreach (KeyValuePair<string, float> lineReport in dicPointLastRead)
                {
                    // Reading-and-writing rows reuse the listening row prefab and its pass and
                    // fail markers.
                    GameObject prefabReport = Instantiate(LineListenReport, ReadAndWriteParent.transform);
                    totalPointReadingAndWriting = totalPointReadingAndWriting + lineReport.Value;
                    prefabReport.transform.GetChild(0).GetComponent<Text>().text = lineReport.Key;
                    if (lineReport.Value > 0)
                    {
                        prefabReport.transform.GetChild(1).gameObject.SetActive(false);
                        prefabReport.transform.GetChild(2).gameObject.SetActive(true);
                        prefabReport.transform.GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        prefabReport.transform.GetChild(1).gameObject.SetActive(false);
                        prefabReport.transform.GetChild(2).gameObject.SetActive(false);
                        prefabReport.transform.GetChild(3).gameObject.SetActive(true);
                    }
                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(ReadAndWriteParent.GetComponent<RectTransform>());
                // The section average uses the same star bands and writes the readwrite comments.
                float averagePointListen = totalPointReadingAndWriting / dicPointLastRead.Count;
                if (averagePointListen < 21)
                {
                    listStarRead[0].SetActive(true);
                    listStarReadTonghop[0].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.readwrite.s1;
                }
                else if (averagePointListen >= 21 && averagePointListen < 41)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.readwrite.s2;
                }
                else if (averagePointListen >= 41 && averagePointListen < 61)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    listStarReadTonghop[2].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.readwrite.s3;
                }
                else if (averagePointListen >= 61 && averagePointListen < 81)

                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);
                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    listStarReadTonghop[2].SetActive(true);
                    listStarReadTonghop[3].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.readwrite.s4;
                }
                else
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);
                    listStarRead[4].SetActive(true);
                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    listStarReadTonghop[2].SetActive(true);
                    listStarReadTonghop[3].SetActive(true);
                    listStarReadTonghop[4].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = myInfo.readwrite.s5;
                }
            }
        }
        if (countSkill > 0)
        {
            // countSkill counts content groups, not sections, so a skill with many items weighs
            // more in the final score.
            totalPoint = totalPointSkill / countSkill;
        }
        // Example: listening rows 100 and 0 plus one speaking row at 70 give 170 / 3 = 56.67,
        // truncated to 56.
        int finalPoint = (int)totalPoint;
        // The tutor layout shows only the score; the default layout also fills the child's name
        // and level.
        if (isTutorReport)
        {
            panelRightDefault.SetActive(false);
            panelRightTutor.SetActive(true);
            totalPointTutorCert.text = finalPoint.ToString();
        }
        else
        {
            panelRightDefault.SetActive(true);
            panelRightTutor.SetActive(false);
            totalPointCert.GetComponent<TMPro.TMP_Text>().text = finalPoint.ToString();
            // The fallback name stays when the profile name is null, empty or one of the names in
            // isDefaultName, or when reading the profile throws, since the catch discards the
            // exception.
            string nameChild = "Bé yêu";
            try
            {
                if(APIRequest.instance.profileUser.data.name != null && !"".Equals(APIRequest.instance.profileUser.data.name) && !isDefaultName(APIRequest.instance.profileUser.data.name))
                {
                    nameChild = APIRequest.instance.profileUser.data.name;
                }
            }catch(Exception g)
            {

            }
            nameChildren.GetComponent<TMPro.TMP_Text>().text = nameChild;
            // Shows the raw TextLevel preference, which defaults to 1 when nothing is stored.
            level.GetComponent<TMPro.TMP_Text>().text = PlayerPrefs.GetString("TextLevel", "1");
        }
        // 85 and above is gold, 50 to 84 silver, below 50 copper; the 56 from the example above
        // gives silver.
        if (finalPoint>= 85)
        {
            this.setStyle("gold");
            textCommentTeacher = myInfo.summary.gold;
        }else if(finalPoint >= 50)
        {
            this.setStyle("silver");
            textCommentTeacher = myInfo.summary.silver;
        }else
        {
            this.setStyle("copper");
            textCommentTeacher = myInfo.summary.copper;
        }        
        // The summary is split at every full stop and each non-empty piece becomes one row: A. B.
        // yields A and B with its leading space kept, and the trailing empty piece is skipped.
        string[] contentTextTeacher = textCommentTeacher.Split('.');
        foreach (string item in contentTextTeacher)
        {
            if (!"".Equals(item))
            {
                GameObject prefabTeacherreport = Instantiate(LineTeacherComment, TeacherCommentParent.transform);
                prefabTeacherreport.transform.GetChild(1).GetComponent<Text>().text = item;
            }
        }
    }

    /// <summary>
    /// Returns true for null or for a name that, after trimming, exactly matches one of the listed
    /// names; the comparison is case-sensitive.
    /// </summary>
    private bool isDefaultName(String name)
    {
        if(name == null)
        {
            return true;
        }
        string[] names = new string[] { "Bơ", "Xoài", "Đậu", "Bắp", "Cam", "Elsa", "Tôm", "Alex", "Lisa", "Tít" };
        foreach(string n in names)
        {
            if (n.Equals(name.Trim()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any type other than gold or silver falls through to the third sprites, so an unknown value
    /// is shown like copper.
    /// </summary>
    private void setStyle(string type)
    {
        if ("gold".Equals(type))
        {
            certImage.GetComponent<Image>().sprite = certOption[0];

            foreach (GameObject s in slidePart)
            {
                s.GetComponent<Image>().sprite = slideOption[0];
            }
        }else if ("silver".Equals(type))
        {
            certImage.GetComponent<Image>().sprite = certOption[1];
            foreach (GameObject s in slidePart)
            {
                s.GetComponent<Image>().sprite = slideOption[1];
            }
        }else
        {
            certImage.GetComponent<Image>().sprite = certOption[2];
            foreach (GameObject s in slidePart)
            {
                s.GetComponent<Image>().sprite = slideOption[2];
            }
        }
    }

    public void OnBackLessonReport()
    {
        // Going back is left entirely to HomeManager; this panel does no cleanup of its own.
        HomeManager.instance.OnClickBackLessonReport();
    }

    public void OnClickKetNoiGiaoVien()
    {
        Define.KetNoiGiaoVien();
    }

    public void OnClickKhoeNgay()
    {
        // A missing profile id is sent as -1. The analytics label joins level, unit and lesson
        // ids, so level 2, unit 3, lesson 15 give L2U3B15.
        string profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string lessonID = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel().ToString() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit.ToString() + "B" + lessonID);
        EServerDefine eServerDefine = AppConfig.GetInstance().mServer;
        string pathHealth = "";
        // The lab server opens the report host, and every other server value opens the app host.
        if (eServerDefine== EServerDefine.E_SERVER_LAP)
        {
            pathHealth = "https://report.example/";
        }
        else
        {
            pathHealth = "https://app.example/";
        }
        // The le parameter carries the raw TextLevel preference, defaulting to 1.
        string LevelForFilReport = PlayerPrefs.GetString("TextLevel", "1");
        string ReportFile = "LessonReportFinal";
        if (isTutorReport) ReportFile = "LessonTutorReportFinal";
        // Sharing picks the tutor page when isTutorReport is set and adds the extra query from
        // EndPointJalnenixExist. The language is always vi.
        Application.OpenURL(pathHealth + ReportFile + ".html" + "?profileid=" + profileid + "&lessonid=" + lessonID + "&lang=vi&le=" + LevelForFilReport + Define.EndPointJalnenixExist());
    }

    public void OnClickTaive()
    {
        // Same analytics label and server choice as OnClickKhoeNgay, but it always opens
        // LessonReportFinal and adds no EndPointJalnenixExist query, whatever isTutorReport holds.
        string profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string lessonID = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel().ToString() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit.ToString() + "B" + lessonID);
        EServerDefine eServerDefine = AppConfig.GetInstance().mServer;
        string pathHealth = "";
        if (eServerDefine== EServerDefine.E_SERVER_LAP)
        {
            pathHealth = "https://report.example/";
        }
        else
        {
            pathHealth = "https://app.example/";
        }
        string LevelForFilReport = PlayerPrefs.GetString("TextLevel", "1");
        Application.OpenURL(pathHealth + "LessonReportFinal.html" + "?profileid=" + profileid + "&lessonid=" + lessonID + "&lang=vi&le=" + LevelForFilReport);
    }

    public void OnClickBatDauKhoaHoc()
    {
        // The Thai version only opens an external page; other versions start the HomeManager
        // coroutine with argument 1 and set channelInfoParent to PopupReport right after starting
        // it.
        if (Define.isThailanVersion()) {
            Application.OpenURL("https://th.example/app");
        }
        else
        {
            StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupReport;
        }
    }

    void Update()
    {
        // Each frame with any wheel movement shifts the scroll position by a fixed 0.02 in that
        // direction, whatever the size of the delta; a vertical ScrollRect has its top at 1, so
        // scrolling up moves toward the top.
        if (Input.mouseScrollDelta.y > 0)
        {
            scrRect.verticalNormalizedPosition += 0.02f;
        }
        else if (Input.mouseScrollDelta.y < 0)
        {
            scrRect.verticalNormalizedPosition -= 0.02f;
        }
    }



    public void ControllerBtnKhoeNgay()
    {
    }

    /// <summary>
    /// Hides btnKhoeNgay while a drag is in progress; Drop shows it again.
    /// </summary>
    public void Drag()
    {
        btnKhoeNgay.gameObject.SetActive(false);
    }

    public void Drop()
    {
        btnKhoeNgay.gameObject.SetActive(true);
    }
}
