/*
 * Drives a banner popup. Closing destroys it. Inviting sends analytics and a server tracking event
 * with the user's phone, sets HOME as the return target, hides the popup and loads the MGM scene
 * one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupMGMBanner : MonoBehaviour
{
    public void OnClose()
    {
        Destroy(this.gameObject);
    }

    public void OnInvite()
    {
        UsingFirebaseAnalytic.instance.TrackingMGMPopupBanner();
        Dictionary<string, string> trackingParams = new Dictionary<string, string>();
        trackingParams.Add("trigger_event", "mgm_popup_banner_limit");
        trackingParams.Add("phone", APIRequest.instance.userInfo.info.phone.ToString());
        DataManager.Instance.TrackingForJalnenixServer(trackingParams);

        // MGMBannerManager.OnExit reads this state and loads the home scene on leaving.
        DataManager.Instance.jalnenixState.stateMGMBanner = STATE_MGM_BANNER.HOME;
        transform.localScale = Vector3.zero;

        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_MGM);          
        }, 1f);
    }

}
