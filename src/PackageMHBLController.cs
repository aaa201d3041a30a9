/*
 * Drives the package sales screen. It fits the canvas scalers to a portrait layout, hides the
 * loading circle after half a second, shows the footer once the content is scrolled past 400
 * units, and moves the content to the registration form when asked. Exiting counts quits in
 * PlayerPrefs and returns through the channel stored in DataManager. An unregistered, non-VIP user
 * sees the keep-user panel on one press and leaves on the next. The registration form calls back
 * into SetBodyRegister, OpenPopupSuccessRegister and the voice methods, and this class resets that
 * form's guide flags and scale.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.UI.Extensions;
using System;

public class PackageMHBLController : MonoBehaviour
{
    [SerializeField] private GameObject loadingCircle;
    [SerializeField] private GameObject canvas2;
    [SerializeField] private GameObject footer;
    [SerializeField] private GameObject PanelKeepUser;
    [SerializeField] private GameObject PanelRegisterPopup;
    [SerializeField] private GameObject PanelPopupSuccess;

    [SerializeField] private RectTransform rectContent;
    [SerializeField] private MyScrollRect scrollRect;

    [SerializeField] private RegisterPopupPackage registerPopupPackage;

    private bool isQuit;

    [Header("Voice")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip putNamePhoneClip;
    [SerializeField] private AudioClip putPhoneClip;
    [SerializeField] private AudioClip putNamePhoneFullClip;
    [SerializeField] private AudioClip putPhoneFullClip;
    [SerializeField] private AudioClip registerNowClip;
    [SerializeField] private AudioClip registerSuccessClip;

    private void Awake()
    {
        MatchWidthHeight();
    }
    private void MatchWidthHeight()
    {
        // Both branches use a 750x1334 reference; iPad-class devices match by height (1) and all
        // others by width (0).
        Vector2 vectRef = new Vector2(750, 1334);
        if (FullScreen.instance.IsIpad() || Define.IsIpad())
        {
            foreach (var item in FullScreen.instance.scalers)
            {
                item.matchWidthOrHeight = 1;
                item.referenceResolution = vectRef;
            }
        }
        else
        {
            foreach (var item in FullScreen.instance.scalers)
            {
                item.matchWidthOrHeight = 0;
                item.referenceResolution = vectRef;
            }
        }
        Screen.orientation = ScreenOrientation.Portrait;
        // Window width follows a 9:16 portrait ratio of the display height; a 1920-pixel-tall
        // display gives 1920 * 9 / 16 = 1080, and integer division drops any remainder.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
    }
    public void OnExit()
    {
        // Turns off the form's guide flags first so no guide bubble reappears while leaving.
        registerPopupPackage.ResetvariablesBool(false);
        // Registered users (the flag written by OpenPopupSuccessRegister) and math VIP users leave
        // at once; everyone else goes through the isQuit toggle below.
        if (PlayerPrefs.GetString(SpecialPackage.KEY_REGISTER_PACKAGE_MHBL_ONE_TIMES, DataInfo.NO).Equals(DataInfo.YES)
            || Define.isUserVipMath())
        {
            WaitingCycle.WaitingForResponse(canvas2.transform);
            // SpecialPackageController.ShowJoinMHBL reads this count and hides its join buttons
            // once it reaches 2.
            int numQuit = PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0);
            numQuit++;
            PlayerPrefs.SetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, numQuit);
            TaskUtil.Delay(this, () =>
            {
                // SpecialPackageController sets the channel before loading this scene. ENGLISH,
                // CATEGORY and MATH return to their source and reset it to NONE, while any other
                // value loads home and keeps it.
                switch (DataManager.Instance.jalnenixState.channelVAS)
                {
                    case CHANEL_TO_VAS_FROM_SCENE.ENGLISH:
                        DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                        Define.loadScene(Define.SCENE_HOME);
                        break;
                    case CHANEL_TO_VAS_FROM_SCENE.CATEGORY:
                        DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                        Define.loadScene(Define.SCENE_CATEGORIES);
                        break;
                    case CHANEL_TO_VAS_FROM_SCENE.MATH:
                        DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                        Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                        break;
                    default:
                        Define.loadScene(Define.SCENE_HOME);
                        break;
                }
            }, 0.5f);

        }
        else
        {
            // Alternates per press: an odd press opens the keep-user panel, and an even press
            // leaves and counts a quit. Choosing to stay on that panel does not reset the flag, so
            // the next exit press leaves directly.
            isQuit = !isQuit;
            if (isQuit)
            {
                PanelKeepUser.SetActive(true);
            }
            else
            {
                WaitingCycle.WaitingForResponse(canvas2.transform);
                int numQuit = PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0);
                numQuit++;
                PlayerPrefs.SetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, numQuit);
                TaskUtil.Delay(this, () =>
                {
                    switch (DataManager.Instance.jalnenixState.channelVAS)
                    {
                        case CHANEL_TO_VAS_FROM_SCENE.ENGLISH:
                            DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                            Define.loadScene(Define.SCENE_HOME);
                            break;
                        case CHANEL_TO_VAS_FROM_SCENE.CATEGORY:
                            DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                            Define.loadScene(Define.SCENE_CATEGORIES);
                            break;
                        case CHANEL_TO_VAS_FROM_SCENE.MATH:
                            DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                            break;
                        default:
                            Define.loadScene(Define.SCENE_HOME);
                            break;
                    }
                }, 0.5f);
            }
        }
    }
    private void Start()
    {
        loadingCircle.SetActive(true);
        TaskUtil.Delay(this, () =>
        {
            Destroy(loadingCircle);
            SetPlayAudio(true);
            PlayInputNamePhone();
        }, 0.5f);
    }
    private void Update()
    {
        // The comparison is strict, so the footer stays hidden at exactly 400, the position
        // OnScrollToTop tweens to.
        footer.SetActive(rectContent.anchoredPosition.y > 400);
    }
    public void OnScrollToTop()
    {
        limitPos = 400f;
        // Tweens the content over half a second, raises the form's guide flags again and lets the
        // form ask for the voice prompt that fits its empty fields.
        rectContent.DOAnchorPosY(limitPos, 0.5f);
        ResetPopupMathVariables(true);
        registerPopupPackage.CheckVoicePlayAgain();
    }
    public void OnOpenRegisterPopup()
    {
        PanelRegisterPopup.SetActive(true);
        // False scales the form's guides to zero; ActiveGuiding does nothing if that form is
        // marked as a popup.
        ResetPopupMathScale(false);
        PlayInputNamePhone();
    }
    public void ResetPopupMathVariables(bool isStart)
    {
        registerPopupPackage.ResetvariablesBool(isStart);

    }
    public void ResetPopupMathScale(bool isStart)
    {
        registerPopupPackage.ActiveGuiding(isStart);
    }
    public void OpenPopupSuccessRegister()
    {
        // Marks the one-time registration in PlayerPrefs. From then on the form's ShowGuiding
        // hides all guides, and OnExit skips the keep-user panel.
        PlayerPrefs.SetString(SpecialPackage.KEY_REGISTER_PACKAGE_MHBL_ONE_TIMES, DataInfo.YES);
        PanelPopupSuccess.SetActive(true);
        PlayRegisterSuccess();
    }
    public void SetBodyRegister(bool isFocus)
    {
        if (isFocus)
        {
            // RegisterPopupPackage calls this with true while an inline field has focus, lifting
            // the content to limitPosRegister (600 by default); false returns it to 0.
            rectContent.DOAnchorPosY(limitPosRegister, 0.25f);
        }
        else
        {
            rectContent.DOAnchorPosY(0, 0.25f);
        }
    }
    public bool isPlayAudio = true;
    public float limitPosRegister = 600f;
    private float limitPos = -1;
    //voice
    public void SetPlayAudio(bool _isPlay)
    {
        isPlayAudio = _isPlay;
    }
    void PlayAudio(AudioClip audioClip)
    {
        // Returns without playing when the source or clip is missing or playback is off. After a
        // play the flag flips to false, so each SetPlayAudio(true) allows one clip.
        if (audioSource == null || audioClip == null || isPlayAudio == false)
        {
            return;
        }
        audioSource.clip = audioClip;
        audioSource.Play();
        isPlayAudio = !isPlayAudio;
    }

    public void StopAudio()
    {
        if (audioSource == null)
        {
            return;
        }
        audioSource.Pause();
    }

    public void PlayInputNamePhone()
    {
    }

    public void PlayInputPhone()
    {
    }

    public void PlayInputNamePhoneFull()
    {
    }

    public void PlayInputPhoneFull()
    {
    }

    public void PlayRegisterNow()
    {
    }

    public void PlayRegisterSuccess()
    {
    }

    #region Package Level 2
    public void OnExitPackageLevel2Clicked()
    {
        registerPopupPackage.ResetvariablesBool(false);
        // Uses the same toggle as OnExit, showing the panel on one press and leaving on the next,
        // but has no registered-user shortcut and no quit counter, and always goes home.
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
                Define.loadScene(Define.SCENE_HOME);
            }, 0.5f);
        }
    }
    public void OnQuitPackageLevel2()
    {
        registerPopupPackage.ResetvariablesBool(false);
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);
    }
    public void OpenPopupSuccessRegisterPackageLevel2()
    {
        // Level 2 success saves its registration day through SpecialPackageLevel2 instead of
        // setting the one-time flag used by OpenPopupSuccessRegister.
        SpecialPackageLevel2.SaveKeyDayRegisterPackageLevel2();
        PanelPopupSuccess.SetActive(true);
        PlayRegisterSuccess();
    }
    #endregion
}
