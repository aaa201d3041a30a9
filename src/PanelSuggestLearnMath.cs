/*
 * Shows a panel suggesting the math section and sends a show event or a click event whose name
 * depends on the is14Days flag. Start stores today's date as the day the suggestion was shown. A
 * click on the go-to-math button records several preferences and tracking events, then loads the
 * current math level after a short delay. Closing destroys the panel.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class PanelSuggestLearnMath : MonoBehaviour
{
    public bool is14Days = true;
    private void Start()
    {
        // The date is written with the day, month and four-digit year as digits and no separators,
        // every time the panel starts.
        String dateShow = DateTime.Today.ToString("ddMMyyyy");
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_SUGGEST_LEARN_MATH, dateShow);
        if (is14Days)
        {
            UsingFirebaseAnalytic.instance.SendTrackingEvent("onScreen_pushUser_Math_D14");
        }
        else
        {
            UsingFirebaseAnalytic.instance.SendTrackingEvent("onScreen_pushUser_Math_D150");
        }
    }
    /// <summary>
    /// Call this before Start runs to choose which show event is sent; OnClickGoToMath reads the
    /// flag again at click time.
    /// </summary>
    public void SetUserType(bool val)
    {
        is14Days = val;
    }
    public void OnClickGoToMath()
    {
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        Define.SetJalnenixMath();
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.YES);
        UsingFirebaseAnalytic.instance.TrackingOnClickIconMath(Define.isUserVip());
        // Tags this panel as the route into math so the math side can tell where the user came
        // from.
        DataManager.Instance.jalnenixMathConfig.streamToMath = MATH_JALNENIX.STREAM_TO_MATH_SCENE.PANEL_SUGGEST_LEARN_MATH;
        if (is14Days)
        {
            UsingFirebaseAnalytic.instance.SendTrackingEvent("onClick_pushUser_Math_D14");
        }
        else
        {
            UsingFirebaseAnalytic.instance.SendTrackingEvent("onClick_pushUser_Math_D150");
        }
        // Extra tracking runs only for users who are not math VIP; when both inner conditions
        // hold, both GoToMathFromHome events are sent.
        if (!Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.TrackingOnClickIconMathNotVip();
            if (Define.isUserVip())
            {
                UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_Math", "PushUserEnterMath");
            }
            if (!DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B && DataManager.Instance.isRemoteMathMHBLActive() && DataManager.Instance.isShowMHBLMath())
            {
                UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_KD_Math", "PushUserEnterMath");
            }
        }

        String dateShow = DateTime.Today.ToString("ddMMyyyy");
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_DAILY_LESSONS, dateShow);

        // The scene load waits half a second through TaskUtil.Delay, after all preferences and
        // events above are written; the level is read when the delay ends, not at click time.
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 0.5f);
    }
    public void OnClosePopup()
    {
        Destroy(gameObject);
    }
}
