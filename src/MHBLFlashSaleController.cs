/*
 * Drives a scrolling sale page. Tab buttons tween the body to their section, and the scroll
 * position decides whether the tab bar and footer are shown. The footer button either submits the
 * registration form or scrolls to it. Start hooks callbacks on the tabs, the keep-user panel and
 * the form, then refreshes the tab highlights every second. Back presses go through OnClickQuit,
 * which shows the keep-user panel once before ForceQuit resets the source state and loads a scene
 * chosen by the channel the user came from. The static instance lets other controllers, such as
 * form 2, reach this page.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MHBLFlashSaleController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake and cleared when an instance is destroyed; form 2 reads
    /// and writes the page state through it.
    /// </summary>
    public static MHBLFlashSaleController instance;

    #region Inspector

    [Header("Tab")]
    [SerializeField]
    private UnityEngine.UI.ScrollRect scrollRect;
    [SerializeField]
    private RectTransform _transBody;
    [SerializeField]
    private MHBLFlashSaleFormRegisterController formRegister;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private List<MHBLFlashSaleTab> tabs;
    [SerializeField]
    private GameObject panelTab;
    [SerializeField]
    private GameObject panelFooter;
    [SerializeField]
    private GameObject panelKeepUser;
    [SerializeField]
    private GameObject panelForm2;

    #endregion

    #region Logic

    /// <summary>
    /// Index of the last tab clicked; at -1 no index matches, so every tab is initialised as
    /// unselected.
    /// </summary>
    public int _idTabSelected = -1;
    /// <summary>
    /// Anchored y of the body above which the tab bar and footer are shown.
    /// </summary>
    public float _positionTab = 0f;
    /// <summary>
    /// While the body's y is below this value, Update keeps _isIgnoreVisible false.
    /// </summary>
    public float _positionIgnoreVisible = 0f;
    /// <summary>
    /// Set on the first back press so that the second back press leaves the page.
    /// </summary>
    private bool _isQuit = false;
    public bool _isClickCTAFooter = false;
    public bool _isIgnoreVisible = false;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Start()
    {
        TrackingCOD();
        InitData();

        // Calls UpdateTabSelected by name once a second, starting after one second, so the method
        // must keep that exact name.
        this.InvokeRepeating("UpdateTabSelected", 1f, 1f);

        // When the address flag is off, both thresholds drop by 150; for example, a tab threshold
        // of 600 becomes 450. This runs once, after the inspector values are loaded.
        this._positionIgnoreVisible = FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS ? this._positionIgnoreVisible : this._positionIgnoreVisible - 150f;
        this._positionTab = FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS ? this._positionTab : this._positionTab - 150f;
    }

    #region Init

    private void InitData()
    {
        for (var i = 0; i < this.tabs.Count; i++)
        {
            // Each tab reports its id and target y. The body tweens there over 0.25 s, and the
            // highlight is refreshed straight away.
            tabs[i].RegisterCallBack((_id, _position) =>
            {
                _idTabSelected = _id;

                // Vertical scrolling is off during the tween so that a drag does not fight it;
                // OnBodyMoveTabSuccess turns it back on when the tween completes.
                this.scrollRect.vertical = false;
                rectTransform.DOAnchorPosY(_position, 0.25f).OnComplete(OnBodyMoveTabSuccess);

                OnClickTabDetect();
            });
        }

        // A click on the keep-user panel reuses the footer action but skips the footer tracking.
        panelKeepUser.GetComponent<MHBLFlashSaleKeepUserController>().RegisterCallBack((isClick) =>
        {
            if (isClick)
            {
                OnClickBottom(isTracking: false);
            }
        });

        // A successful registration opens form 2; a failed one leaves the page as it is.
        formRegister.RegisterCallBack((isSuccess) =>
        {
            if (isSuccess)
            {
                this.panelForm2.SetActive(true);
            }
        });
    }
    #endregion

    #region Tracking

    private void TrackingCOD()
    {
        FlashSale.Tracking_FlashSale_MHBL_Ver2_Click();
    }

    #endregion

    #region Logic Tab

    private void OnBodyMoveTabSuccess()
    {
        this.scrollRect.vertical = true;
    }

    private void OnClickTabDetect()
    {
        // Exactly the tab at _idTabSelected is set as selected, and every other tab is cleared.
        for (var i = 0; i < this.tabs.Count; i++)
        {
            if (i == this._idTabSelected)
            {
                tabs[i].InitTab(true);
            }
            else
            {
                tabs[i].InitTab(false);
            }
        }
    }

    public void OnClickHeader()
    {
        rectTransform.DOAnchorPosY(0, 0.25f);
    }

    #endregion

    private void Update()
    {       
        // Runs every frame. Falling below _positionIgnoreVisible resets the flag that
        // OnClickBottom sets.
        if (this.rectTransform.anchoredPosition.y < this._positionIgnoreVisible)
        {
            this._isIgnoreVisible = false;
        }

        // Both panels follow the same rule: they show only while the body's y is strictly above
        // _positionTab.
        this.panelTab.SetActive(this.rectTransform.anchoredPosition.y > this._positionTab);
        this.panelFooter.SetActive(this.rectTransform.anchoredPosition.y > this._positionTab);
    }

    public void UpdateTabSelected()
    {
        OnClickTabDetect();
    }

    /// <summary>
    /// isTracking is false when the keep-user panel triggers this method, so the footer click is
    /// recorded only for real footer presses.
    /// </summary>
    public void OnClickBottom(bool isTracking)
    {
        if (isTracking)
        {
            //Tracking
            FlashSale.mhblTypeClick = FlashSale.MHBLFlashSale_TYPE_CLICK.FOOTER;
            FlashSale.Tracking_FlashSale_MHBL2_CTA_Click();
        }

        this._isClickCTAFooter = true;
        this._isIgnoreVisible = true;

        // Valid form data submits the form at once; otherwise the page scrolls to the form so the
        // user can finish it.
        if (this.formRegister.isDataFormSuccess())
        {
            this.formRegister.OnRegister();

            // tracking
            FlashSale.Tracking_FlashSale_MHBL2_Click_CTA_Session1();
        }
        else
        {
            this.formRegister.OnScrollAuto();
        }
    }

    public void OnClickQuit()
    {        
        FlashSale.mhblFlashSaleFooterSession = FlashSale.MHBLFlashSale_CTA_FOOTER.ClickBack;
        FlashSale.mhblTypeClick = FlashSale.MHBLFlashSale_TYPE_CLICK.KEEP_USER;
        FlashSale.Tracking_FlashSale_MHBL2_CTA_Click();

        // A user already registered on this device leaves at once, without seeing the keep-user
        // panel.
        if (Define.isRegisterMHBLForm3Local())
        {
            this.ForceQuit();
            return;
        }

        // The first press shows the keep-user panel, and any later press quits. The tracking above
        // runs on every press.
        if (!this._isQuit)
        {
            this._isQuit = true;
            this.panelKeepUser.SetActive(true);
        }
        else
        {
            this.ForceQuit();
        }
    }

    private void ForceQuit()
    {
        // Shows the waiting indicator and resets the register-source state before the scene
        // change.
        WaitingCycle.WaitingForResponse();

        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;

        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.other);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;
        DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.None;

        // After 0.5 s, loads the scene matching the channel the user came from. Math also switches
        // the education mode to math, and every other listed case switches it to English.
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;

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
                case CHANNEL_TO_MHBL_FROM_SCENE.NONE:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_HOME);
                    break;
            }

            // The channel is reset to NONE after every quit. A value with no case loads no scene
            // but is still reset.
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }, 0.5f);
    }
    #endregion
}
