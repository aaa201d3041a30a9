/*
 * Runs the register panel. Start resets its popups and scroll content. The On* handlers open the
 * register, detail and keep-user popups, handing each this panel and the stored AB key, and send
 * analytics. OnQuit chooses between a keep-user popup and ForceQuitPanel, which clears register
 * tracking state and then loads the scene stored in channelMHBLFromAnother. RegisterPopupCtrl
 * calls back into ActiveLayerSortHead and SetBodyRegister as its form opens, closes or takes
 * focus. FlashSale.isFlashSale() sends most handlers down a separate tracking path.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RegisterPanelCtrl : MonoBehaviour
{
    [Header("Non VIp Install")]
    [SerializeField]
    private GameObject mPopupSuccess;

    [SerializeField]
    private RegisterCanvasLayerManager layerManager;
    

    public GameObject mRegisterPopup;

    public GameObject mDetailPopup;

    public GameObject mKeepUserPopup;

    public GameObject mPopupImageObj;

    public GameObject mBodyDefault;

    public GameObject mPopupNotice;
    
    public GameObject mKeepUserNEW;

    public GameObject mBottom_New;
    
    public GameObject mBottomVipAccess;

    public MyScrollRect scrollRect;

    public RectTransform transMain;

    [SerializeField]
    private GameObject videoPlayer;

    public MathVideoPlayer mathVideo;
    
    /// <summary>
    /// Counts keep-user popup openings; OnQuit offers that popup only while this is still 0.
    /// </summary>
    int     mUserLeftCounter;
    /// <summary>
    /// AB test key from Init, passed to each popup opened here and to mBottomForm.
    /// </summary>
    string  mAB_Key;
    /// <summary>
    /// Set by OnUserRegistered; once true, OnQuit skips the keep-user popup and quits directly.
    /// </summary>
    bool    mIsRegistered;

    public GameObject mScrollRect;
    public RegisterPopupCtrl mBottomForm;

    public float mAutoScrollSpd;
    /// <summary>
    /// Target Y for the scroll-to-bottom tween; starts at -1 and OnScrollToBottom sets it to 5
    /// before tweening.
    /// </summary>
    private float limitPos = -1f;
    private float previousMatch;

    void Start()
    {
        // Every popup starts hidden and the default body starts shown, so the panel opens on its
        // main scroll content.
        this.mRegisterPopup.SetActive(false);

        if (mDetailPopup)
        {
            this.mDetailPopup.SetActive(false);
        }

        this.mKeepUserPopup.SetActive(false);
        this.mKeepUserNEW.SetActive(true);
        this.mBodyDefault?.SetActive(true);

        scrollRect.content = transMain;

        // Resets the shared confirm-information flag that
        // RegisterPopupCtrl.OnCheckConfirmInfoNonVip toggles, so the checkbox starts unchecked.
        DataManager.Instance.jalnenixKeyBool.isConfirmInformationMHBL = false;

        WaitingCycle.HideCycle();
    }
    
    bool portrait;
    
    /// <summary>
    /// RegisterPopupCtrl calls this with false when its popup opens and true when it closes. When
    /// NonVipInstall.isNone() holds, it toggles the sorting layer and hides the video player by
    /// scaling it to zero, which keeps the player active. The VIP check runs afterwards, so for a
    /// VIP user the sorting layer ends up off whatever the first block did.
    /// </summary>
    public void ActiveLayerSortHead(bool isActive)
    {
        if (NonVipInstall.isNone())
        {
            if (layerManager)
            {
                layerManager.ActiveSortingLayer(isActive);
            }

            if (videoPlayer)
            {
                videoPlayer.transform.localScale = isActive ? Vector3.one : Vector3.zero;
            }
        }

        if (Define.isUserVip())
        {
            layerManager?.ActiveSortingLayer(false);
        }
    }

    public void CallBackLayerSortHead(bool isActive)
    {
        layerManager.ActiveSortingLayer(isActive);
    }

    void OnDestroy()
    {
        mRegisterPopup = null;
        mDetailPopup = null;
        mKeepUserNEW = null;
    }
    
    void OnDisable()
    {
        FullScreen.instance.ShowLandScapeLeft(!portrait);
        
        foreach (CanvasScaler c in FullScreen.instance.scalers) {
            c.matchWidthOrHeight = previousMatch;
        }
    }
    

    public void Init(string abTestKey)
    {
        mAB_Key = abTestKey;
    }

    public void OnUserRegistered()
    {
        mIsRegistered = true;
    }

    /// <summary>
    /// from becomes the popup's tracking line; the default is the literal text "null", not a null
    /// reference.
    /// </summary>
    public void OnShowRegisterPopup(string from = "null")
    {
        
        mRegisterPopup.GetComponent<RegisterPopupCtrl>().OnEnter(this, mAB_Key, from);
    }

    /// <summary>
    /// In a flash sale this backs up FlashSale.channel, tracks, and returns. Otherwise it saves the
    /// current register source and popup type into PanelAccountDetail before switching the source
    /// to Register. RegisterPopupCtrl restores from those backups, so the save must come first.
    /// </summary>
    public void OnTrackingMHBLFooter()
    {
        if (mathVideo)
        {
            mathVideo.PauseVideo();
        }
        
        if (FlashSale.isFlashSale())
        {
            PanelAccountDetail.instance.sourceBackUPFlashSale = FlashSale.channel;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_COD(FLASH_SALE_CHANNEL.MHBL_Footer4.ToString());
            UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Footer();
            return;
        }
        
        UsingFirebaseAnalytic.instance.COD_2023(CHANNEL_INFO_PARENT.MHBL_Footer.ToString());

        PanelAccountDetail.instance.sourceBackUp = UsingFirebaseAnalytic.instance.sourceRegisterResult;
        PanelAccountDetail.instance.sourceBackUpNormalForm23 = NonVipInstall.typePopupNormal;
        
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Register);
        
        
        UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Footer();
    }
    
    public void OnShowDetailPopup()
    {
        mDetailPopup.GetComponent<DetailPopupCtrl>().OnEnter(this, mAB_Key);
    }

    /// <summary>
    /// The counter goes up before the popup opens, so OnQuit will not offer it again; the video
    /// behind it is paused.
    /// </summary>
    public void OnShowKeepUserPopup()
    {
        mUserLeftCounter++;
        mKeepUserPopup.GetComponent<KeepUserPopupCtrl>().OnEnter(this, mAB_Key);
        
        if (mathVideo)
        {
            mathVideo.PauseVideo();
        }
    }

    /// <summary>
    /// Popups switched off for the flash sale or install type, or the local Form3 flag, quit at
    /// once. Otherwise the first quit of an unregistered user opens the keep-user popup. Example:
    /// counter 0 and not registered opens the popup and sets the counter to 1, so the next OnQuit
    /// reaches ForceQuitPanel.
    /// </summary>
    public void OnQuit()
    {
        if (FlashSale.isFlashSale())
        {
            if(FlashSale.isOffPopup() || Define.isRegisterMHBLForm3Local())
            {
                ForceQuitPanel();
                return;
            }
        }
        
        if (NonVipInstall.isOffPopup() || Define.isRegisterMHBLForm3Local())
        {
            ForceQuitPanel();
            return;
        }
        
        if (mUserLeftCounter == 0 && !mIsRegistered)
        {
            OnShowKeepUserPopup();
        }
        else
        {
            ForceQuitPanel();
        }
    }

    /// <summary>
    /// Shows the waiting indicator on PanelAccountDetail's Canvas2 and asks any lesson report to
    /// recheck its lock. It then resets the flash sale, or else returns popup type, register
    /// source, parent channel and L1 report source to None or other.
    /// </summary>
    public void ForceQuitPanel()
    {
        WaitingCycle.WaitingForResponse(FindObjectOfType<PanelAccountDetail>().Canvas2.transform);
        PanelLessonReport panelLessonReport = FindObjectOfType<PanelLessonReport>();
        if (panelLessonReport)
        {
            panelLessonReport.CheckLockReport();
        }

        if (FlashSale.isFlashSale())
        {
            FlashSale.ResetFlashSale();
        }
        else
        {
            NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
            
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.other);
            
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;
            DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.None;
        }
        
        // idInfoParent becomes 1 and the scene follows channelMHBLFromAnother. MATH loads the
        // current math level with the math flag, each other listed case sets English and loads its
        // own scene, and NONE goes home. An unlisted value loads nothing. The channel is reset to
        // NONE either way.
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

            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;

        }, 0.5f);

    }

    /// <summary>
    /// Vertical scrolling is locked while transMain tweens to Y 5 over 0.5 seconds and is unlocked
    /// in OnMoveComplete, so a drag cannot fight the tween.
    /// </summary>
    public void OnScrollToBottom(string trackingLine = "null")
    {
        mBottomForm.SetTrackingLine(trackingLine);
        this.mBottomForm.SetABTest(this.mAB_Key);

        this.mScrollRect.GetComponent<MyScrollRect>().vertical = false;

        this.limitPos = 5f;

        this.transMain.DOAnchorPosY(this.limitPos, 0.5f).OnComplete(new TweenCallback(this.OnMoveComplete));
    }

    /// <summary>
    /// Indexes 1 to 6 each send one CTA event with the remote MHBL flag. Index 7 backs up source
    /// and popup type like the footer handler and marks the source MHBL_iSpeak, but does nothing in
    /// a flash sale. Other values send nothing.
    /// </summary>
    public void OnTrackingMHBLCTA(int indexCTA)
    {
        switch (indexCTA)
        {
            case 1:
                UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Promo(DataManager.Instance.isRemoteMHBL());
                break;
            case 2:
                UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Benefit(DataManager.Instance.isRemoteMHBL());
                break;
            case 3:
                UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Feature(DataManager.Instance.isRemoteMHBL());
                break;
            case 4:
                UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Level(DataManager.Instance.isRemoteMHBL());
                break;
            case 5:
                UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Kols(DataManager.Instance.isRemoteMHBL());
                break;
            case 6:
                UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Trust(DataManager.Instance.isRemoteMHBL());
                break;
            case 7:
                
                if (FlashSale.isFlashSale())
                {
                    return;
                }
                
                PanelAccountDetail.instance.sourceBackUp = UsingFirebaseAnalytic.instance.sourceRegisterResult;
                PanelAccountDetail.instance.sourceBackUpNormalForm23 = NonVipInstall.typePopupNormal;
                
                UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.MHBL_iSpeak);
                UsingFirebaseAnalytic.instance.TrackingMHBLCTA_iSpeak(DataManager.Instance.isRemoteMHBL());
                break;
        }
    }
    
    public void OnTrackingMHBLCTA_Holiday2024(int index)
    {
        UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Holiday2024(index);
    }

    private void OnMoveComplete() {
        this.mScrollRect.GetComponent<MyScrollRect>().vertical = true;
    }

    public void OnClickNumbersBtn(int inputNum = 0) {

    }

    /// <summary>
    /// Shows mBottom_New once transMain passes Y 400. In a flash sale with popups off or the Form3
    /// flag set, mBottom_New stays hidden and mBottomVipAccess, if assigned, follows the same rule
    /// instead. Example: Y 450 shows it, Y 300 hides it.
    /// </summary>
    private void Update() {
        
        if (FlashSale.isFlashSale())
        {
            if(FlashSale.isOffPopup() || Define.isRegisterMHBLForm3Local() || NonVipInstall.isOffPopup())
            {
                mBottom_New.SetActive(false);
                if (mBottomVipAccess)
                {
                    mBottomVipAccess.SetActive(transMain.anchoredPosition.y > 400);
                }

                return;
            }
        }
        
        this.mBottom_New.SetActive(transMain.anchoredPosition.y > 400);
    }

    /// <summary>
    /// Y that SetBodyRegister(true) lifts the body to while a form field has focus; false returns
    /// it to 0, both over 0.25 seconds.
    /// </summary>
    public float limitPosRegister = 570f;

    public void SetBodyRegister(bool isFocus)
    {
        if (isFocus)
        {
            transMain.DOAnchorPosY(limitPosRegister, 0.25f);
        }
        else
        {
            transMain.DOAnchorPosY(0, 0.25f);
        }
    }
}
