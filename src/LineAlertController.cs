/*
 * Creates one scrolling alert line per configured string and links them in a ring: each points to
 * the next, the last points back to the first, and a single line points to itself. It then starts
 * only the first line, and each later line is started by its predecessor. Closing destroys the
 * banner. See-more hides it and shows WaitingCycle, then after half a second hands over to the
 * home or math scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LineAlertController : MonoBehaviour
{
    [SerializeField]
    GameObject lineAlertPrefabs;

    [SerializeField]
    Transform alertTransform;

    [SerializeField]
    List<string> dataAlerts;

    [SerializeField]
    List<LineAlert> alerts = new List<LineAlert>();

    private void Start()
    {
        InitAlert();

    }

    void InitAlert()
    {
        for( int i = 0; i < dataAlerts.Count; i++)
        {
            GameObject obj = Instantiate(lineAlertPrefabs, alertTransform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;

            // Each line begins off to the right at x 1100.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(1100, obj.GetComponent<RectTransform>().anchoredPosition.y, 1.0f);

            LineAlert alert = obj.GetComponent<LineAlert>();
            alert.InitData(dataAlerts[i].Trim());

            alerts.Add(alert);
        }

        // With no strings, nothing is created or started.
        if(alerts.Count == 1)
        {
            alerts[0].SetObjNext(alerts[0]);
            alerts[0].StartRun();
        }
        else if(alerts.Count > 1)
        {
            for (int i = 0; i < alerts.Count; i++)
            {
                if (i < alerts.Count - 1)
                {
                    alerts[i].SetObjNext(alerts[i + 1]);
                }
                else
                {
                    alerts[i].SetObjNext(alerts[0]);
                }
            }

            alerts[0].StartRun();
        }
    }

    public void OnClose()
    {
        Destroy(this.gameObject);
    }

    public void OnClickSeeMore()
    {
        if (Define.getNameScene().Equals(Define.SCENE_HOME))
        {
            WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
            // Scale zero hides the banner at once while the object stays alive for the delayed
            // step.
            transform.localScale = Vector3.zero;

            TaskUtil.Delay(this, () =>
            {
                WaitingCycle.HideCycle();
                HomeManager.instance.CheckShowPopupJalnenixProLineAlert();
                Destroy(this.gameObject);
            }, 0.5f);

            return;
        }

        // Math scenes deactivate the banner instead of destroying it. Scenes matching neither name
        // do nothing.
        if (Define.getNameScene().StartsWith("Math_"))
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup.transform);
            transform.localScale = Vector3.zero;

            TaskUtil.Delay(this, () =>
            {
                WaitingCycle.HideCycle();
                MathManager.instance.CheckEventJalnenixProFromLineAlert();
                gameObject.SetActive(false);
            }, 0.5f);

            return;
        }
    }
}
