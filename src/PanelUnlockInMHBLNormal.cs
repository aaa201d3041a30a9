/*
 * Marketing popup that, on start, sets the registration source, the parent channel and the
 * popup-view type to the PopupUnlock_Test value and sends the view event. For non-VIP users it
 * then fetches the popup's content. Register and close both just hide the panel.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelUnlockInMHBLNormal : AdjustMKTPopup.MarketingPopup
{
    // Start is called before the first frame update
    void Start()
    {
        InitData();
    }
    private void InitData()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupUnlock_Test);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupUnlock_Test;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.PopupUnlock_Test;
        NonVipInstall.Tracking_Popup_Normal_View();
        if (!Define.isUserVip())
        {
            // The fetch is asynchronous and not awaited; Forget lets it finish on its own while
            // Start returns.
            FetchDataPopup("UnlockInMHBLNormal", imgBackground, imgClose, audioSource, transform.parent).Forget();
        }

    }
    public void OnClose()
    {
        gameObject.SetActive(false);
    }
    public void OnRegister()
    {
        OnClose();
    }
}
