/*
 * Drives a scrolling page with tabs, a registration form, a keep-user panel and follow-up form
 * panels. A tab click animates the content to that tab's position, locking vertical scrolling
 * until the tween ends, and highlights the selected tab. A timer re-applies the highlight every
 * second. Update shows the tab bar and footer only once the content is scrolled past _positionTab.
 * Quit first opens the keep-user panel; a second quit resets tracking state and, after half a
 * second, loads the scene for the recorded source channel.
 */
using System.Collections.Generic;
using DG.Tweening;
using ZalleBex;
using UnityEngine;
using UnityEngine.UI;

namespace ZalleBex
{
public class MHBLBabilProController : MonoBehaviour
{
    /// <summary>
    /// -1 matches no tab index, so every tab is drawn unselected until a tab is clicked.
    /// </summary>
    public int _idTabSelected = -1;
    [Header("Tab")]
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private MHBLJalnenixProFormRegisterController formRegister; // Form 1 register
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] List<MHBLJalnenixProTab> tabs;
    [SerializeField] GameObject panelTab;
    [SerializeField] GameObject panelFooter;
    [SerializeField] GameObject panelKeepUser;
    [SerializeField] GameObject panelForm2;
    [SerializeField] GameObject panelForm3;

    public float _positionTab;
    public float _positionIgnoreVisible;
    private bool _isQuit;

    /// <summary>
    /// Awake sets this only when it is empty, but OnDestroy clears it for any instance that is
    /// destroyed.
    /// </summary>
    public static MHBLBabilProController instance;
    public bool _isClickCTAFooter;
    public bool _isIgnoreVisible; // form 2
    public bool _isIgnoreVisibleVideo; // form 2

    private void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    private void OnDestroy() {
        instance = null;
    }

    void Start()
    {
        TrackingCOD();
        InitData();
        // InvokeRepeating looks the method up by its name string, so renaming UpdateTabSelected
        // stops the one-second refresh without a compile error.
        InvokeRepeating("UpdateTabSelected", 1f, 1f);
    }

    void InitData() {
        for (int i = 0; i <  tabs.Count; i++) {
            // Vertical scrolling is turned off during the 0.25 s tween so a drag cannot fight the
            // animation; OnBodyMoveTabSuccess turns it back on when the tween completes.
            tabs[i].RegisterCallBack((_id, _position) => {
                _idTabSelected = _id;
                scrollRect.vertical = false;
                rectTransform.DOAnchorPosY(_position, 0.25f).OnComplete(() =>{
                    OnBodyMoveTabSuccess();
                });
                OnClickTabDetect();
            });
        }
        // Requires the keep-user controller component on panelKeepUser. A click there acts like
        // the footer CTA but skips the footer tracking call.
        panelKeepUser.GetComponent<MHBLJalnenixProKeepUserController>().RegisterCallBack((isClick) => {
            if (isClick) {
                OnClickBottom(isTracking: false);
            }
        });

        // A successful registration opens the third form panel.
        formRegister.RegisterCallBack((isSuccess) => {
            if (isSuccess) {
                panelForm3.SetActive(true);
            }
        });
    }

    void TrackingCOD()
    {
    }

    void OnBodyMoveTabSuccess() {
        scrollRect.vertical = true;
    }

    void OnClickTabDetect() {
        for (int i = 0 ; i < tabs.Count; i ++) {
            if (i == _idTabSelected) {
                tabs[i].InitTab(true);
            } else {
                tabs[i].InitTab(false);
            }
        }
    }

    public void OnClickHeader() {
        rectTransform.DOAnchorPosY(0, 0.25f);
    }

    void Update()
    {
        // _isIgnoreVisible is raised by OnClickBottom and stays raised until the content's y drops
        // below _positionIgnoreVisible.
        if (rectTransform.anchoredPosition.y < _positionIgnoreVisible) {
            _isIgnoreVisible = false;
        }

        // Both panels use a strict comparison, so at exactly _positionTab they are hidden.
        panelTab.SetActive(rectTransform.anchoredPosition.y > _positionTab);
        panelFooter.SetActive(rectTransform.anchoredPosition.y > _positionTab);
    }

    public void UpdateTabSelected() {
        OnClickTabDetect();
    }

    /// <summary>
    /// Raises all three flags and pauses the form video. With valid form data it registers and
    /// tracks session 1; otherwise it scrolls to the form so the user can complete it.
    /// </summary>
    public void OnClickBottom(bool isTracking) {
        if (isTracking) {
            MHBLJalnenixPro.Tracking_RenreTec_MHBL_Click_CTA_Footer();
        }

        _isClickCTAFooter = true;
        _isIgnoreVisible = true;
        _isIgnoreVisibleVideo = true;
        formRegister.PauseVideoPro();
        if (formRegister.isDataFormSuccess()) {
            formRegister.OnRegister();
            MHBLJalnenixPro.Tracking_RenreTec_MHBL_Click_CTA_Session1();
        } else {
            formRegister.OnScrollAuto();
        }
    }

    public void OnClickQuit() {
        MHBLJalnenixPro.mhblCTASession = MHBL_JALNENIX_PRO_CTA_SESSION.ClickBack;
        MHBLJalnenixPro.Tracking_RenreTec_MHBL_Click_CTA_KeepUser();
        // The CTA session and keep-user tracking are recorded on every call, but only the first
        // call opens the keep-user panel and returns.
        if(!_isQuit) {
            _isQuit = true;
            panelKeepUser.SetActive(true);
            return;
        }
        WaitingCycle.WaitingForResponse();
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.other);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;
        DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.None;
        // After 0.5 s the source channel picks the subject and scene. A value not listed loads no
        // scene, yet the channel is still reset to NONE afterwards.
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
}
}
