/*
 * Drives the lesson report screen. Start locks and partly hides the content, then requests the
 * report, and CallBackReport reacts to the result. On failure it shows a dialog that reloads the
 * current math level scene. On success every handler reads APIRequest.instance.mathReportInfo:
 * qualifying users get the full report, built in stages at 0.25, 0.5 and 0.75 seconds, and the
 * rest see only the header and score behind the lock panel. The see-more popup and register
 * handlers route the user to an upgrade path chosen from VIP, free-trial and flash-sale state, and
 * OnClose hands control back to MathManager before destroying this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MATH_JALNENIX;
using Lean.Localization;
using Cysharp.Threading.Tasks;
using static DataManager;

public class MathLessonReport : MonoBehaviour
{
    public static Action<AudioClip> actionVocabularyOnClick;
    [SerializeField]
    private GameObject PanelLock;
    [SerializeField]
    private GameObject Loading;
    [SerializeField]
    private GameObject PanelPart, PanelVocabulary, PanelTeacherComment, LineVocabulary;
    [SerializeField]
    private Transform contentParent; 
    [SerializeField]
    private GameObject PopupSeeMore;
    [SerializeField]
    private TextMeshProUGUI txtDayLearn, txtNameLessonLearn, txtNameSkill, txtScore, txtName, txtTarget;
    [SerializeField]
    private List<Image> icons;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Image sliderScore;
    [SerializeField]
    private Color
        colorScoreBad,
        colorScoreGood,
        colorScorePerfect;
    /// <summary>
    /// Serialized so it is visible in the Inspector; ShowScore overwrites it with
    /// lesson.pointMedium.
    /// </summary>
    [SerializeField]
    private int score;
    [SerializeField]
    private AudioSource audioSource;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject partInfoPrefab;
    [SerializeField]
    private GameObject vocabularyPrefab;
    [SerializeField]
    private GameObject teacherCommentPrefab;

    [Header("Transform")]
    [SerializeField]
    private Transform partInfoParent;
    [SerializeField]
    private Transform vocabularyParent;
    [SerializeField]
    private Transform teacherCommentParent;

    [SerializeField] private GameObject freeUserMathNewGroupBtn;
    [SerializeField] private GameObject freeUserMathNewBtn;
    [SerializeField] private GameObject freeUserMathReportVideo;
    /// <summary>
    /// Handle of the delayed video coroutine. ShowReportVideo uses it to start the coroutine only
    /// once, and CallBackOnRegister uses it to stop the coroutine.
    /// </summary>
    private Coroutine showReportVideo;

    /// <summary>
    /// InitPanel runs before the request starts, so scrolling is disabled and the lock panel is
    /// shown before any report data is applied.
    /// </summary>
    private void Start()
    {
        InitPanel();
        GetData();
        ShowLoading();
    }

    /// <summary>
    /// Resets the back-navigation flags and hides the three panels, so they come back only when the
    /// success path turns them on; the lesson id is sent as a string.
    /// </summary>
    private void GetData()
    {
        Instance.jalnenixKeyBool.isIgnoreDisable = false;
        Instance.jalnenixMathConfig.isClickBackPartReport = false;
        PanelPart.SetActive(false);
        PanelVocabulary.SetActive(false);
        PanelTeacherComment.SetActive(false);
        CallReport(Instance.jalnenixMathConfig.idLessonMath.ToString(), Instance.jalnenixKeyProfile.profileid, CallBackReport).Forget();
    }

    public async UniTaskVoid CallReport(string lessonId, string profileId, Action<bool> callback)
    {
        // The request calls back once with its result.
        await APIRequest.instance.TaskGetMathReport(lessonId, profileId, callback);
    }

    /// <summary>
    /// The success flag decides between the error dialog and filling the report; the avatar is
    /// loaded for every successful result, whichever branch follows.
    /// </summary>
    private void CallBackReport(bool isSuccess)
    {
        if (isSuccess)
        {
            ShowAvatar();
            // Unlocks the full report if any one of these holds: VIP while isShowMHBLMath is
            // false, math VIP, a B2B code, a finished form, a positive registration day count for
            // either program, a new free math user, or a flash sale whose popup is off.
            if ( (Define.isUserVip()&&!DataManager.Instance.isShowMHBLMath()) || Define.isUserVipMath() || DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B || APIRequest.instance.profileUser.is_finish_form3_cyroto || APIRequest.instance.profileUser.days_register_mhbl_cyroto > 0 || APIRequest.instance.profileUser.days_register_mhbl_math > 0 || RemindLessonsForFreeUser.IsFreeUserMathNew() || (FlashSale.isFlashSale() && FlashSale.isOffPopup() ))
            {
                ShowScore();
                ShowDayLearn();
                ShowName();
                ShowTarget();
                ShowSkill();
                // Vertical scrolling is enabled only here; InitPanel disabled it and the locked
                // branch keeps it off.
                scrollRect.vertical = true;
                scrollRect.horizontal = false;
                PanelLock.SetActive(false);
                // The three stages are spaced 0.25 s apart, and the loading indicator is hidden
                // only by the last one, after the teacher comment is added.
                TaskUtil.Delay(this, () => {
                    InitPartInfo();
                    PanelPart.SetActive(true);
                }, 0.25f);
                TaskUtil.Delay(this, () => {
                    InitVocabulary();
                }, 0.5f);
                TaskUtil.Delay(this, () =>
                {
                    InitTeacherComment();
                    PanelTeacherComment.SetActive(true);
                    Loading.SetActive(false);
                }, 0.75f);
            }
            else
            {
                // Locked branch: only the header text and score are filled, and PanelLock stays
                // active from InitPanel.
                TaskUtil.Delay(this, () => {
                    ShowScore();
                    ShowDayLearn();
                    ShowName();
                    ShowTarget();
                    ShowSkill();
                    Loading.SetActive(false);
                }, 0.5f);
            }
        }
        else
        {
            Loading.SetActive(false);
            // The close action of the dialog resets the math data and loads the scene of the
            // current math level.
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!"
                , "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () =>
                {
                    Instance.ResetDataMath();
                    Define.loadScene(Instance.getMathLevelCurrent());
                });
        }
    }

    /// <summary>
    /// Shows the free-user button group and starts the 15-second video timer only for new free math
    /// users who are not on their registration day.
    /// </summary>
    private void InitPanel()
    {
        scrollRect.vertical = false;
        scrollRect.horizontal = false;
        PanelLock.SetActive(true);
        if (RemindLessonsForFreeUser.IsFreeUserMathNew() && !APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
        {
            freeUserMathNewGroupBtn.SetActive(true);
            ShowReportVideo();
        }
        // For free users with no registration days for either program, or when isShowMHBLMath is
        // true, every content child is hidden except the PartInfo and Vocabulary slots, which are
        // matched by sibling index.
        foreach (Transform child in contentParent)
        {
            if (  (Define.isUserFree() 
                && APIRequest.instance.profileUser.days_register_mhbl_cyroto == 0 
                && APIRequest.instance.profileUser.days_register_mhbl_math == 0)
                || DataManager.Instance.isShowMHBLMath())
            {
                if (!(child.GetSiblingIndex() == (int)CONTENT_PART_REPORT_MATH.PartInfo || child.GetSiblingIndex() == (int)CONTENT_PART_REPORT_MATH.Vocabulary))
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Creates one row per part and passes the 1-based position (i + 1) and the three score colors
    /// to each row; it returns with no rows if data is null or the list is empty.
    /// </summary>
    private void InitPartInfo()
    {
        if (APIRequest.instance.mathReportInfo.data == null || APIRequest.instance.mathReportInfo.data.parts.Count == 0) return;
        for (int i = 0; i < APIRequest.instance.mathReportInfo.data.parts.Count; i++)
        {
            GameObject go = Instantiate(partInfoPrefab, partInfoParent);
            go.transform.localScale = Vector3.one;
            go.GetComponent<MartPartInfoReport>().SetData(APIRequest.instance.mathReportInfo.data.parts[i], colorScoreBad, colorScoreGood, colorScorePerfect, i + 1);
        }
    }

    /// <summary>
    /// An empty speaks list hides both the panel and its separator line. Otherwise each item gets
    /// the shared click handler, a full audio URL (domain + mp3OfSystem) and a name.
    /// </summary>
    private void InitVocabulary()
    {
        if (APIRequest.instance.mathReportInfo.data.speaks.Count == 0)
        {
            PanelVocabulary.SetActive(false);
            LineVocabulary.SetActive(false);
            return;
        }   
        for (int i = 0; i < APIRequest.instance.mathReportInfo.data.speaks.Count; i++)
        {
            GameObject go = Instantiate(vocabularyPrefab, vocabularyParent);
            go.transform.localScale = Vector3.one;
            MathVocabularyReport item = go.GetComponent<MathVocabularyReport>();
            item.RegisterAction(DoActionClickVocabulary);
            item.SetUrlAudioClip(LocalPathUtils.domain + APIRequest.instance.mathReportInfo.data.speaks[i].mp3OfSystem);
            item.SetName(APIRequest.instance.mathReportInfo.data.speaks[i].name);
        }
        PanelVocabulary.SetActive(true);
    }

    /// <summary>
    /// One AudioSource serves every vocabulary item, so a new click replaces the clip that is
    /// playing.
    /// </summary>
    private void DoActionClickVocabulary(AudioClip _clip)
    {
        if (audioSource == null) return;
        audioSource.clip = _clip;
        audioSource.Play();
    }

    /// <summary>
    /// Adds the comment text only when it is non-empty, but the caller still activates
    /// PanelTeacherComment either way.
    /// </summary>
    private void InitTeacherComment()
    {
        if (!string.IsNullOrEmpty(APIRequest.instance.mathReportInfo.data.comment))
        {
            GameObject go = Instantiate(teacherCommentPrefab, teacherCommentParent);
            go.transform.localScale = Vector3.one;
            go.GetComponent<Text>().text = APIRequest.instance.mathReportInfo.data.comment;
        }        
    }

    private void ShowLoading()
    {
        if (Loading) Loading.SetActive(true);
    }

    /// <summary>
    /// Score bands: up to 30 is bad and 1 star, 31 to 60 is good and 2 stars, above 60 is perfect
    /// and 3 stars. Example: 45 gives "45/100", the good color, 2 stars stored in numStarLesson,
    /// and a fill of 0.45.
    /// </summary>
    private void ShowScore()
    {
        score = APIRequest.instance.mathReportInfo.data.lesson.pointMedium;
        txtScore.text = string.Format("{0}/{1}",score, 100);
        if (score <= 30)
        {
            sliderScore.color = colorScoreBad;
            Instance.jalnenixMathConfig.numStarLesson = 1;
        }
        else if (score <= 60)
        {
            sliderScore.color = colorScoreGood;
            Instance.jalnenixMathConfig.numStarLesson = 2;
        }
        else
        {
            sliderScore.color = colorScorePerfect;
            Instance.jalnenixMathConfig.numStarLesson = 3;
        }
        sliderScore.fillAmount = score /100f;
    }

    /// <summary>
    /// Joins the localized label with numberdate + 1 inside parentheses; for example, numberdate 0
    /// shows the label followed by 1.
    /// </summary>
    private void ShowDayLearn()
    {
        txtDayLearn.text = "(" +LeanLocalization.GetTranslationText("lessonReport/numberOfDays")+ " " +
            (APIRequest.instance.mathReportInfo.data.lesson.numberdate + 1).ToString() + ")";
    }

    /// <summary>
    /// Loads the first user's avatar into the first icon image through the LoadImage coroutine.
    /// </summary>
    private void ShowAvatar()
    {
        StartCoroutine(LoadImage(APIRequest.instance.userInfo.users[0].avatar, icons[0].gameObject));
    }

    private void ShowName()
    {
        txtName.text = APIRequest.instance.userInfo.users[0].profile_name;
    }

    private void ShowSkill()
    {
        if(APIRequest.instance.mathReportInfo == null)
        {
            Debug.LogError("nulll");
        }
        if (APIRequest.instance.mathReportInfo.data.lesson.name != null)
        {
            txtNameLessonLearn.text = APIRequest.instance.mathReportInfo.data.lesson.name;
        }
        if (APIRequest.instance.mathReportInfo.data.lesson.skills != null)
        {
            txtNameSkill.text = APIRequest.instance.mathReportInfo.data.lesson.skills;
        }
    }

    private void ShowTarget()
    {
        if (APIRequest.instance.mathReportInfo.data.lesson.target != null)
        {
            txtTarget.text = APIRequest.instance.mathReportInfo.data.lesson.target;
        }
    }

    /// <summary>
    /// A flash sale takes precedence: it sets the popup's analytics channel. Otherwise a VIP user
    /// without math VIP records reportMath as the source and logs a popup view.
    /// </summary>
    public void OnClickSeeMore()
    {
        PopupSeeMore.SetActive(true);
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.ReportMath4;
            UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
        }
        else if (Define.isUserVip()&&!Define.isUserVipMath())
        {
            Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.reportMath;
            UsingFirebaseAnalytic.instance.MathPopupView(Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }
    }

    /// <summary>
    /// VIP users without math VIP, and free users, hide the popup by scaling it to zero, keeping it
    /// active, and continue into CallBackOnRegister. Any other user gets no action.
    /// </summary>
    public void OnRegister()
    {
        if (Define.isUserVip()&&!Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.MathPopupClick(Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
            PopupSeeMore.transform.localScale = Vector3.zero;
            CallBackOnRegister(true);
        }
        else
        {
            if (Define.isUserFree())
            {
                PopupSeeMore.transform.localScale = Vector3.zero;
                CallBackOnRegister(true);
            }
        }
    }

    /// <summary>
    /// Sets the navigation flags at once. After 0.5 s it picks the first matching route: the remote
    /// free-trial flag or VIP loads the upgrade scene; a new free math user gets the in-scene gate;
    /// a flash sale goes through the parent gate or directly; anything else takes the standard
    /// upgrade flow with its sources set.
    /// </summary>
    public void CallBackOnRegister(bool isDone)
    {
        if (isDone)
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            UsingFirebaseAnalytic.instance.TrackingOnClickReportMHBL();
            Instance.jalnenixMathConfig.typeMoveMHBL = TYPE_MOVE_MHBL.REPORT;
            Instance.jalnenixState.stateGame = STATE_GAME.NONE;
            Instance.jalnenixMathConfig.isClickBackPart = false;
            Instance.jalnenixMathConfig.isShowAlertTutorial = false;
            Instance.jalnenixMathConfig.isOpenPartReportPrevious = true;

            TaskUtil.Delay(this, () =>
            {
                if (Instance.isRemoteMathFreetrialMHBL())
                {
                    Define.loadScene(Define.SCENE_MATH_MHBL);
                }
                else
                {
                    if (Define.isUserVip()) {
                        Define.loadScene(Define.SCENE_MATH_MHBL);
                        return;
                    }
                    if (RemindLessonsForFreeUser.IsFreeUserMathNew())
                    {
                        // The pending video reveal is stopped so it does not pop up over the gate.
                        if (showReportVideo != null)
                        {
                            StopCoroutine(showReportVideo);
                        }
                        PopupSeeMore.SetActive(false);
                        // Restores the scale that OnRegister set to zero, so the popup can be
                        // shown again later.
                        PopupSeeMore.transform.localScale = Vector3.one;
                        MathManager.instance.ShowFreeUserGateToMHBL();
                        Instance.jalnenixMathConfig.sourceToMathMHBL = SOURCE_TO_MATH_MHBL.reportMathCTA;
                        UsingFirebaseAnalytic.instance.FreeUserMathPopupClick(Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
                        // Each route that stays in this scene hides the waiting indicator itself;
                        // the scene-loading routes leave it up.
                        WaitingCycle.HideCycle();
                        return;
                    }
                    if (FlashSale.isFlashSale())
                    {
                        PopupSeeMore.SetActive(false);
                        FlashSale.channel = FLASH_SALE_CHANNEL.ReportMath4;
                        Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.FLASH_SALE;
                        Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                        if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
                        {
                            MathManager.instance.PostEventShowParentGate(true);
                        }
                        else
                        {
                            FlashSale.MoveMHBL();
                        }
                        WaitingCycle.HideCycle();
                        return;
                    }
                    PopupSeeMore.SetActive(false);
                    NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.MathReport;
                    UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Math_Report);
                    Instance.jalnenixKeyInt.idInfoParent = INFO_PARENT_COMMON.MATH_UPDATE_FREE;
                    Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Math_Report;
                    Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                    MHBLClass.MoveMHBL();
                }
            },0.5f);
        }
    }
    
    public void OnCloseSeeMore()
    {
        PopupSeeMore.SetActive(false);
    }

    /// <summary>
    /// Marks the report as closed, then after 0.5 s posts the benefit event if it is enabled for
    /// math, or clears the home flag, before showing the points and sticker panels and destroying
    /// this object.
    /// </summary>
    public void OnClose()
    {
        WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
        Instance.jalnenixMathConfig.isClickBackPartReport = true;
        Instance.jalnenixMathConfig.isOpenPartReportPrevious = false;
        Benefit.BenefitClass.isShowBenefitOnHomeEnglish = true;
        Benefit.BenefitClass.source = Benefit.BenefitClass.BENEFIT_SOUCRE.Math;
        TaskUtil.Delay(this, () =>
        {
            if (Benefit.BenefitClass.isON_Math())
            {
                MathManager.instance.PostEventShowBenenit();
            }
            else
            {
                Benefit.BenefitClass.isShowBenefitOnHomeEnglish = false;
            }
            MathManager.instance.ShowPointMathReport();
            WaitingCycle.HideCycle();
            MathManager.instance.ShowPanelAddSticker();
            Destroy(gameObject);
        },0.5f);
    }

    IEnumerator LoadImage(string urlImg, GameObject pItemNotify)
    {
        if (!urlImg.Contains("https://")) {
            urlImg = LocalPathUtils.domain + urlImg;
        }
        using (var www = new WWW(urlImg))
        {
            yield return www;
            var texture = new Texture2D(1, 1);
            www.LoadImageIntoTexture(texture);
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
            pItemNotify.GetComponent<Image>().sprite = sprite;
            sprite = null;
            texture = null;
        }
    }

    /// <summary>
    /// Hides the free-user button during a drag; Drop shows it again.
    /// </summary>
    public void Drag()
    {
        freeUserMathNewBtn.SetActive(false);
    }

    public void Drop()
    {
        freeUserMathNewBtn.SetActive(true);
    }
    
    private void ShowReportVideo()
    {
        if (showReportVideo == null)
        {
            showReportVideo = StartCoroutine(ShowReportVideoRoutine());
        }
    }

    /// <summary>
    /// Reveals the report video 15 seconds after InitPanel starts this coroutine.
    /// </summary>
    private IEnumerator ShowReportVideoRoutine()
    {
        yield return new WaitForSeconds(15f);
        freeUserMathReportVideo.SetActive(true);
    }
}
