/*
 * Runs a keep-user popup with two flows, picked by whether a flash sale is active. On each show it
 * sends view tracking and, unless isIgnorePopupMKT is set, fetches marketing content for its
 * background, close button and audio. Closing resets register-source state in the non-flash-sale
 * flow, then loads a scene after half a second based on the channel the user came from. Continuing
 * records keep-user attribution and asks the parent panel to scroll to the bottom. OnEnter should
 * run first, since it supplies the parent panel and key that the other paths read.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class KeepUserPopupCtrl : AdjustMKTPopup.MarketingPopup
{
    [Header("Non Vip")]
    [SerializeField] private RectTransform rectEffect;

    public bool isIgnorePopupMKT;
    private string mAB_Key;
    private RegisterPanelCtrl mParentPanle;
    /// <summary>
    /// On first activation OnEnable runs before Start, so this flag stops InitData from running
    /// there; Start runs it instead, and later re-enables go through OnEnable, giving one InitData
    /// per show.
    /// </summary>
    private bool mStarted;

    private void Start()
    {
        mStarted = true;
        InitData();
    }

    private void OnEnable()
    {
        if (mStarted)
        {
            InitData();
        }
    }

    private void InitData()
    {
        // The flash-sale flow only tags the channel and tracks the view; the parent panel's sort
        // layer is left alone.
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.Keepuser4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
            if (!isIgnorePopupMKT)
            {
                // Forget starts the UniTask without awaiting it, so InitData returns at once; if
                // PanelAccountDetail.instance is null the whole parent-transform expression
                // evaluates to null.
                FetchDataPopup("Keepuser4", imgBackground,
                    imgClose, audioSource, PanelAccountDetail.instance?.Canvas2.transform).Forget();
            }
        }
        else
        {
            NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.KeepUser_View;
            NonVipInstall.Tracking_Popup_Normal_View();
            UsingFirebaseAnalytic.instance.TrackingPopupViewClose_KeepUser(true);
            if (!isIgnorePopupMKT)
            {
                FetchDataPopup("PopUpKeepUser", imgBackground,
                    imgClose, audioSource, PanelAccountDetail.instance?.Canvas2.transform).Forget();
            }

            // Unity's bool conversion skips a null or destroyed panel; ContinueProcess later
            // passes true to reverse this false.
            if (mParentPanle)
            {
                mParentPanle.ActiveLayerSortHead(false);
            }
        }
    }

    public void OnEnter(RegisterPanelCtrl parrent, string abKey)
    {
        mParentPanle = parrent;
        mAB_Key = abKey;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        // A flash-sale close only shows the waiting indicator and resets the sale, without
        // touching register-source state.
        if (FlashSale.isFlashSale())
        {
            WaitingCycle.WaitingForResponse(PanelAccountDetail.instance.Canvas2.transform);
            FlashSale.ResetFlashSale();
        }
        else
        {
            NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
            NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.KeepUser_X;
            NonVipInstall.Tracking_Popup_Normal_Close();
            UsingFirebaseAnalytic.instance.TrackingPopupViewClose_KeepUser(false);
            if (mParentPanle)
            {
                WaitingCycle.WaitingForResponse(PanelAccountDetail.instance.Canvas2.transform);
                UsingFirebaseAnalytic.instance.UserInteractRemindPopup("close", mAB_Key);
            }
            else
            {
                WaitingCycle.WaitingForResponse(PanelAccountDetail.instance.Canvas2.transform);
                UsingFirebaseAnalytic.instance.UserInteractRemindPopup("close", mAB_Key);
            }

            // These four resets undo the keep-user attribution that ContinueProcess sets, so a
            // later registration is reported as coming from other.
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.other);
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;
            DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.None;
            DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.None;
        }

        // Scaling to zero hides the popup without deactivating the GameObject that the delayed
        // callback below is registered on.
        gameObject.transform.localScale = Vector3.zero;

        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        // After 0.5 s the stored source channel picks the scene. For example, STICKER sets English
        // and loads SCENE_HOME_STICKER. MATH alone sets Math and loads the current math level. Any
        // value not listed falls through to English and the home scene.
        TaskUtil.Delay(this, () =>
        {
            switch (DataManager.Instance.jalnenixState.channelMHBLFromAnother)
            {
                case CHANNEL_TO_MHBL_FROM_SCENE.MATH:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_HOME_LIVE_CLASS);
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_CATEGORIES);
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.SUPPERMARKET:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_SUPPER_MARKET);
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.STICKER:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_HOME_STICKER);
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.L1_NEW:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_L1_NEW);
                    break;
                default:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_HOME);
                    break;
            }
        }, 0.5f);
    }

    public void ContinueProcess()
    {
        // In a flash sale, continuing only tags the channel and tracks the purchase event,
        // skipping keep-user attribution and the sort-layer change.
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.Keepuser4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_COD(null);
        }
        else
        {
            if (mParentPanle)
            {
                UsingFirebaseAnalytic.instance.UserInteractRemindPopup("contiue", mAB_Key);
            }
            else
            {
                UsingFirebaseAnalytic.instance.UserInteractRemindPopup("contiue", mAB_Key);
            }

            // Keep-user attribution is recorded in three places: NonVipInstall, the shared
            // DataManager state and the analytics register source. OnClose resets these for the
            // non-flash-sale close.
            NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.KeepUser;
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.KeepUser;

            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.KeepUser);

            UsingFirebaseAnalytic.instance.COD_2023(CHANNEL_INFO_PARENT.KeepUser.ToString());

            if (mParentPanle)
            {
                mParentPanle.ActiveLayerSortHead(true);
            }
        }

        // The scroll runs in both flows; deactivating afterwards means the next OnEnter re-enables
        // the popup, which runs InitData again.
        if (mParentPanle)
        {
            mParentPanle.OnScrollToBottom("RemindPopup");
        }
        gameObject.SetActive(false);
    }
}
