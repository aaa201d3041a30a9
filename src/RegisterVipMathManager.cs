/*
 * Runs the math VIP registration scene. In Awake it sets the canvas scalers and a portrait window.
 * After a short loading delay it logs analytics and plays the opening voice prompt, and it shows
 * the footer once the content has scrolled past 400. It also slides the content for
 * RegisterPopupMath's form, handles leaving the scene and the success panel, and plays voice
 * prompts through one AudioSource guarded by the one-shot isPlayAudio gate.
 */
using DG.Tweening;
using MATH_JALNENIX;
using UnityEngine;
using UnityEngine.UI;

public class RegisterVipMathManager : MonoBehaviour
{
    #region Canvas2
    [SerializeField]
    protected GameObject footer;
    [SerializeField]
    private GameObject PanelKeepUser;
    [SerializeField]
    private GameObject PanelPopupSuccess;
    [SerializeField]
    protected RectTransform rectContent;
    [SerializeField]
    protected MyScrollRect scrollRect;
    [SerializeField]
    private GameObject canvas2;
    [SerializeField]
    private GameObject loadingCircle;
    [SerializeField]
    private RegisterPopupMath registerPopupMathBody;
    float limitPos = -1;
    /// <summary>
    /// The anchored Y the content slides to while a form field has focus.
    /// </summary>
    public float limitPosRegister = 600;
    #endregion

    #region Voice
    [Header("Voice")]
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip putNamePhoneClip;
    [SerializeField]
    private AudioClip putPhoneClip;
    [SerializeField]
    private AudioClip putNamePhoneFullClip;
    [SerializeField]
    private AudioClip putPhoneFullClip;
    [SerializeField]
    private AudioClip registerNowClip;
    [SerializeField]
    private AudioClip registerSuccessClip;
    public bool isPlayAudio = true;
    #endregion

    #region System
    private void Awake()
    {
        MatchWidthHeight();
    }
    bool isQuit;
    protected void Start()
    {
        loadingCircle.SetActive(true);
        if (Define.isUserFree())
        {
            UsingFirebaseAnalytic.instance.TrackingMHBLAliveNonVip();
        }
        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.OpenMathMHBLScene(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }

        TaskUtil.Delay(this, () =>
        {
            Destroy(loadingCircle);
            SetPlayAudio(true);
            PlayInputNamePhone();
        }, 0.5f);
    }
    #endregion

    #region MatchWidthHeight
    private void MatchWidthHeight()
    {
        // iPads match the 750x1334 reference on height; other devices match on width.
        Vector2 referenceResolution = new Vector2(750, 1334);

        //Check scalers
        if (FullScreen.instance.IsIpad() || Define.IsIpad()) // khi ipad
        {
            foreach (CanvasScaler scaler in FullScreen.instance.scalers)
            {
                scaler.matchWidthOrHeight = 1.0f;
                scaler.referenceResolution = referenceResolution;
            }
        }
        else
        {
            // hong ipad.
            foreach (CanvasScaler scaler in FullScreen.instance.scalers)
            {
                scaler.matchWidthOrHeight = 0.0f;
                scaler.referenceResolution = referenceResolution;
            }
        }

        // Đặt màn hình ảo.
        Screen.orientation = ScreenOrientation.Portrait;
        // Window width is 9/16 of the display height in integer maths: a 1920-high display gives a
        // 1080 by 1920 window.
        Screen.SetResolution((Display.main.systemHeight * 9) / 16, Display.main.systemHeight, false);
    }
    #endregion

    #region Update
    private void Update()
    {
        // Recomputed every frame: the footer shows only while the content's anchored Y is above
        // 400.
        footer.SetActive((rectContent.anchoredPosition.y > 400));
    }
    #endregion

    #region click
    public void OnExit()
    {
        registerPopupMathBody.ResetvariablesBool(false);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;
        // Users who finished the form or already hold math VIP leave straight away, after a
        // half-second wait behind a loading indicator.
        if (APIRequest.instance.profileUser.is_finish_form3_cyroto || Define.isUserVipMath())
        {
            WaitingCycle.WaitingForResponse(canvas2.transform);
            TaskUtil.Delay(this, () =>
            {
                Define.loadScene(DataManager.Instance.getMathLevelCurrent());
            }, 0.5f);
        }
        else
        {
            
            // Other users alternate: the first press opens the keep-user panel, the next loads the
            // level scene, and a third opens the panel again.
            isQuit = !isQuit;
            if (isQuit)
            {
                PanelKeepUser.SetActive(true);
            }
            else
            {
                WaitingCycle.WaitingForResponse(canvas2.transform);
                TaskUtil.Delay(this, () =>
                {
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                }, 0.5f);
            }
        }     
    }

    /// <summary>
    /// Scrolls to 400, resets the hint flags and picks a voice prompt. It then runs the same
    /// validation and request as the register button.
    /// </summary>
    public void OnScrollToTop()
    {
        limitPos = 400;
        rectContent.DOAnchorPosY(limitPos, 0.5f);
        ResetPopupMathVariables(true);
        registerPopupMathBody.CheckVoicePlayAgain();
        registerPopupMathBody.OnRegister();
        UsingFirebaseAnalytic.instance.TrackingMathMHBLClickBody();
    }
    public void ResetPopupMathVariables(bool isStart)
    {
        registerPopupMathBody.ResetvariablesBool(isStart);
    }
    public void ResetPopupMathScale(bool isStart)
    {
        registerPopupMathBody.ActiveGuiding(isStart);
    }
    public void OpenPopupSuccessRegister()
    {
        // The stored flag silences later input prompts and hides every hint. PlayRegisterNow and
        // PlayRegisterSuccess do not check it.
        PlayerPrefs.SetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.YES);
        PanelPopupSuccess.SetActive(true);
        PlayRegisterSuccess();
    }

    /// <summary>
    /// Tweens the content to limitPosRegister when isFocus is true and back to 0 otherwise, over a
    /// quarter second.
    /// </summary>
    public void SetBodyRegister(bool isFocus)
    {
        if(isFocus)
        {
            rectContent.DOAnchorPosY(limitPosRegister, 0.25f);
        }else
        {
            rectContent.DOAnchorPosY(0, 0.25f);
        }
    }

    public Transform GetPopupCanvasTransform()
    {
        return canvas2.transform;
    }
    #endregion

    #region Voice logic
    public void SetPlayAudio(bool _isPlay)
    {
        isPlayAudio = _isPlay;
    }

    /// <summary>
    /// One-shot gate: a clip plays only while isPlayAudio is true, and playing closes the gate. The
    /// next call is ignored until SetPlayAudio(true) reopens it.
    /// </summary>
    void PlayAudio(AudioClip audioClip)
    {
        if (audioSource == null || audioClip == null || !isPlayAudio) return;
        audioSource.clip = audioClip;
        audioSource.Play();
        isPlayAudio = !isPlayAudio;
    }

    public void StopAudio()
    {
        if (audioSource == null) return;
        // Pauses rather than stops, so the current clip stays assigned.
        audioSource.Pause();
    }

    public void PlayInputNamePhone()
    {
        if(PlayerPrefs.GetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.NO).Equals(DataInfo.YES))
        {
            return;
        }
        SetPlayAudio(true);
        PlayAudio(putNamePhoneClip);
    }
    public void PlayInputPhone()
    {
        if (PlayerPrefs.GetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.NO).Equals(DataInfo.YES))
        {
            return;
        }
        SetPlayAudio(true);
        PlayAudio(putPhoneClip);
    }
    
    /// <summary>
    /// This does not reopen the gate, so it plays only if the caller has just called
    /// SetPlayAudio(true), as RegisterPopupMath does.
    /// </summary>
    public void PlayInputNamePhoneFull()
    {
        if (PlayerPrefs.GetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.NO).Equals(DataInfo.YES))
        {
            return;
        }
        PlayAudio(putNamePhoneFullClip);
    }
    
    public void PlayInputPhoneFull()
    {
        if (PlayerPrefs.GetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD, DataInfo.NO).Equals(DataInfo.YES))
        {
            return;
        }
        PlayAudio(putPhoneFullClip);
    }
    
    public void PlayRegisterNow()
    {
        SetPlayAudio(true);
        PlayAudio(registerNowClip);
    }
    
    public void PlayRegisterSuccess()
    {
        SetPlayAudio(true);
        PlayAudio(registerSuccessClip);
    }
    #endregion
}
