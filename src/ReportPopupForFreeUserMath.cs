/*
 * A free-user report popup that sets itself as the analytics source on start. When its video is
 * clicked, it hides itself, logs the click and shows a wait indicator, then opens the free-user
 * gate half a second later. It is deactivated rather than destroyed, with its scale restored, so
 * it can be shown again.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public class ReportPopupForFreeUserMath : MonoBehaviour
{
    [SerializeField] private VideoPlayer player;
    
    // Start is called before the first frame update
    void Start()
    {
        DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL = MATH_JALNENIX.SOURCE_TO_MATH_MHBL.reportMathFree;
        UsingFirebaseAnalytic.instance.FreeUserMathPopupView(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
    }
    
    public void OnClickVideo()
    {
        OnMoveMHBL();
    }
    
    public void OnMoveMHBL()
    {
        string nameScene = Define.getNameScene();
        if (nameScene.StartsWith("Math_"))
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
        }
        // The visible scale is captured for the delayed callback, so the popup returns at its
        // normal size the next time it is activated.
        Vector3 shownScale = transform.localScale;
        transform.localScale = Vector3.zero;
        UsingFirebaseAnalytic.instance.FreeUserMathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        WaitingCycle.WaitingForResponse(null);
        TaskUtil.Delay(this, () =>
        {
            MathManager.instance.ShowFreeUserGateToMHBL();
            WaitingCycle.HideCycle();
            gameObject.SetActive(false);
            transform.localScale = shownScale;
        },.5f);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
