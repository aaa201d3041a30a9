/*
 * Shows the lesson-report card at the end of the roadmap. On Start it fills the title from
 * APIRequest.dataPart (plus the description in the Vietnam build), shows the lock or complete
 * state, and adds one text row per non-empty lesson overview entry. Clicking sets DataManager's
 * report flags and fetches the teacher comment before the controller opens the report.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class L1New_PartReport : MonoBehaviour
{
    [SerializeField] private GameObject lockState;
    [SerializeField] private GameObject completeState;
    [SerializeField] private GameObject contentItem;
    [SerializeField] private TMP_Text nameTrialLesson;
    [SerializeField] private TMP_Text desTrialLesson;
    [SerializeField] private ScrollRect contentList;

    /// <summary>
    /// False until SetPointToUnlockReport runs; if that happens before Start, Start's ShowState
    /// keeps the unlocked look.
    /// </summary>
    private bool isUnlock;

    // Use this for initialization
    void Start()
    {
        ShowSubject();
        ShowState();
        ShowLessonInfo();
    }

    private void ShowSubject()
    {
        nameTrialLesson.text = APIRequest.instance.dataPart.info.name;
        if (Define.isVietNamVersion())
        {
            desTrialLesson.text = APIRequest.instance.dataPart.info.description;
        }
    }

    private void ShowState()
    {
        if (isUnlock)
        {
            lockState.SetActive(false);
            completeState.SetActive(true);
        }
        else
        {
            lockState.SetActive(true);
            completeState.SetActive(false);
        }
    }

    private void ShowLessonInfo()
    {
        // Rows are built only for a result code of 1 with at least one text entry; contentItem is
        // a template cloned under the scroll content and then activated.
        if (APIRequest.instance.lessonOverview != null &&
            APIRequest.instance.lessonOverview.resultCode == 1 &&
            APIRequest.instance.lessonOverview.data != null &&
            APIRequest.instance.lessonOverview.data.textLesson.Count > 0)
        {
            foreach (var item in APIRequest.instance.lessonOverview.data.textLesson)
            {
                if (!string.IsNullOrEmpty(item.Value))
                {
                    var content = Instantiate(contentItem, contentList.content);
                    content.GetComponentInChildren<TMP_Text>().text = item.Value;
                    content.SetActive(true);
                }
            }
        }
    }
    
    public void SetPointToUnlockReport(float score = 0)
    {
        isUnlock = true;
        ShowState();
    }

    public void OnclickPartReport()
    {
        // 999 stands in for the part id while the report is open.
        DataManager.Instance.jalnenixKeyInt.idPart = 999;
        DataManager.Instance.jalnenixKeyInt.numberStarPartReport = 0;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = true;
        
        if (!DataManager.Instance.jalnenixKeyBool.isLessonComplete)
        {
            // isClickReportFirst is true only while the lesson is not yet complete.
            DataManager.Instance.jalnenixKeyBool.isClickReportFirst = true;
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        }
        StartCoroutine(APIRequest.instance.ApiTeacherCommentReport(CallbackTeacherComment));
    }

    private void CallbackTeacherComment(bool callback)
    {
        // The callback's bool is not read; the report opens whatever the request returns.
        L1NewController.instance.OnClickLessonReport();
    }

    public void OnClickBtnPartVisible()
    {
    }
}
