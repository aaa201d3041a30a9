/*
 * Runs the benefit registration panel. Start shows a loader, hides the keep-user popup, binds the
 * scroll content and hides the loader after 0.25 seconds. Quitting alternates between the
 * keep-user popup and a forced exit. The forced exit resets tracking state and, after 0.5 seconds,
 * loads the scene stored in channelMHBLFromAnother. DOTween moves transMain vertically to bring
 * the form or the bottom into view.
 */
#region

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Benefit;

#endregion

public class BenefitRegisterPanelCtrl : MonoBehaviour
{
    public GameObject loading;
    public GameObject mKeepUserPopup, mSucessPopup;
    public GameObject mBodyDefault;

    public MyScrollRect scrollRect;
    public RectTransform transMain;

    public GameObject mScrollRect;
    public float mAutoScrollSpd;
    /// <summary>
    /// Stays -1 until OnScrollToBottom sets it to 1899; SetBodyRegister(false) returns the content
    /// to this value.
    /// </summary>
    private float limitPos = -1f;
    public float limitPosRegister = 700f;

    private float previousMatch;
    /// <summary>
    /// Starts true, so the first OnQuit shows the keep-user popup and the next one forces the exit.
    /// </summary>
    private bool isQuit = true;
    private bool portrait = false;


    #region Init Functions

    private void Start()
    {
        InitData();
    }

    private void InitData()
    {
        if (loading != null)
        {
            loading.SetActive(true);
        }

        mKeepUserPopup.SetActive(false);
        if (mBodyDefault != null)
        {
            mBodyDefault.SetActive(true);
        }

        scrollRect.content = transMain;
        mKeepUserPopup.GetComponent<BenefitKeepUserPopupCtrl>().OnRegister(this);

        WaitingCycle.HideCycle();
        TaskUtil.Delay(this, () =>
        {
            if (loading != null)
            {
                loading.SetActive(false);
            }
        }, 0.25f);
    }

    #endregion

    private void OnDisable()
    {
        // When the panel goes inactive, sets the orientation from portrait and each canvas
        // scaler's width-height match from previousMatch.
        FullScreen.instance.ShowLandScapeLeft(!portrait);
        foreach (CanvasScaler ws in FullScreen.instance.scalers)
        {
            ws.matchWidthOrHeight = previousMatch;
        }
    }

    public void OnShowKeepUserPopup()
    {
        mKeepUserPopup.SetActive(true);
    }

    public void OnQuit()
    {
        // Worked through: true becomes false and the popup opens; a second call makes it true
        // again and ForceQuitPanel runs.
        isQuit = !isQuit;
        if (!isQuit)
        {
            OnShowKeepUserPopup();
        }
        else
        {
            ForceQuitPanel();
        }
    }

    public void ForceQuitPanel()
    {
        WaitingCycle.WaitingForResponse(null);

        
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;

        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.other);

        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;

        DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.None;

        // The scene load is deferred 0.5 seconds. Each case also sets JalnenixEdu: MATH only for
        // the math channel, ENGLISH otherwise.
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
            
            // Reset after the switch, so the channel is used once. A value outside the listed
            // cases loads no scene but is still cleared.
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }, 0.5f);
    }

    public void OnShowPopupSuccess()
    {
        if (mSucessPopup != null)
        {
            mSucessPopup.SetActive(true);
        }
    }

    public void OnScrollToBottom(string trackingLine = "null")
    {
        // Vertical dragging is off during the tween so input cannot fight it; OnMoveComplete turns
        // it back on.
        mScrollRect.GetComponent<MyScrollRect>().vertical = false;
        limitPos = 1899;
        transMain.DOAnchorPosY(limitPos, 0.5f).OnComplete(OnMoveComplete);
    }

    void OnMoveComplete()
    {
        mScrollRect.GetComponent<MyScrollRect>().vertical = true;
    }

    public void SetBodyRegister(bool isFocus)
    {
        if (isFocus)
        {
            // Focus raises the content to limitPosRegister over 0.25 seconds; losing focus returns
            // it to limitPos.
            transMain.DOAnchorPosY(limitPosRegister, 0.25f);
        }
        else
        {
            transMain.DOAnchorPosY(limitPos, 0.25f);
        }
    }
}
