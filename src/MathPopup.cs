/*
 * A reusable math popup: each Show method sets statePopup and fills the text, icon, button sprite
 * and an optional voice clip from a PanelPopupLockScriptsable asset. While enabled it registers
 * itself as MathManager.objPopup, and most close paths set that back to null and clear
 * isIgnoreDestroyPopup. The three button handlers first clear the config flags isShowPopupMath,
 * isClickPartMath and isOpenPartReportPrevious, then branch on statePopup. OnAction can repeat the
 * current part's click, open the current lesson, move to the next level's scene, route to MHBL or
 * categories, or reload the level. With statePopup left at NONE, OnAction only clears the flags
 * and destroys the popup.
 */
using Lean.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MathPopup : MonoBehaviour
{
    /// <summary>
    /// Set by whichever Show method ran last; OnAction, OnClose and OnCloseBackground all branch on
    /// it.
    /// </summary>
    public STATE_POPUP_MATH statePopup = STATE_POPUP_MATH.NONE;
    [SerializeField]
    private PanelPopupLockScriptsable popupScripsable;
    [SerializeField]
    private Text txtContent;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image imgButton;
    [SerializeField]
    private AudioSource audioSource;

    /// <summary>
    /// Turned on by both free-part-limit Show methods.
    /// </summary>
    [Header("Limit game per day")]
    [SerializeField]
    private GameObject point;

    [Header("Congratulation complete Lesson 1")]
    [SerializeField]
    private GameObject pointCongratulation;

    /// <summary>
    /// Turned on by ShowCongratulationLevel and ShowLockLessonNotEnoughProduct.
    /// </summary>
    [Header("Congratulation complete Lesson 1")]
    [SerializeField]
    private GameObject lighting;

    /// <summary>
    /// Turned on only by ShowMoveMHBL.
    /// </summary>
    [Header("Move MHBL")]
    [SerializeField]
    private GameObject pointMHBL;

    /// <summary>
    /// Registering on enable lets MathManager reach the open popup.
    /// </summary>
    private void OnEnable()
    {
        MathManager.instance.objPopup = this.gameObject;
    }


    /// <summary>
    /// Stops MathManager's manually played audio on the popup's first frame.
    /// </summary>
    private void Start()
    {
        MathManager.instance.StopAudioManual();
    }

    /// <summary>
    /// Each Show method follows this pattern: set the state, join the asset's text lines with
    /// getContent, swap the sprites, and play the clip once only when Define.isVietNamVersion() is
    /// true and the clip is assigned. PlayOneShot plays the clip it is given, so assigning
    /// audioSource.clip beforehand does not change what is heard.
    /// </summary>
    public void ShowLockLesson()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LESSON_COMPLETE_PREVIOUS;
        txtContent.text = getContent(popupScripsable.contentLesson);
        icon.sprite = popupScripsable.iconLesson;
        imgButton.sprite = popupScripsable.spButtonLesson;
        if (Define.isVietNamVersion() && popupScripsable.clipRequireLearnLesson != null)
        {
            audioSource.clip = popupScripsable.clipRequireLearnLesson;
            audioSource.PlayOneShot(popupScripsable.clipRequireLearnLesson);
        }
    }


    /// <summary>
    /// Reuses the lesson icon and button sprites with the game text, and sets the state that
    /// OnAction and OnCloseBackground use to repeat the part click.
    /// </summary>
    public void ShowLockGame()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_PART_COMPLETE_PREVIOUS;
        txtContent.text = getContent(popupScripsable.contentGame);
        icon.sprite = popupScripsable.iconLesson;
        imgButton.sprite = popupScripsable.spButtonLesson;
        if (Define.isVietNamVersion() && popupScripsable.clipRequireLearnGame != null)
        {
            audioSource.clip = popupScripsable.clipRequireLearnGame;
            audioSource.PlayOneShot(popupScripsable.clipRequireLearnGame);
        }
    }


    /// <summary>
    /// Both weekly-limit variants share LIMIT_LESSON_PER_WEEK, which has no branch in the handlers,
    /// so any button just closes the popup.
    /// </summary>
    public void ShowLockLimitLessonPerWeek()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LESSON_PER_WEEK;
        txtContent.text = getContent(popupScripsable.contentLimitLesson);
        icon.sprite = popupScripsable.iconLessonLimit;
        imgButton.sprite = popupScripsable.spButtonLessonLimit;
        if (Define.isVietNamVersion() && popupScripsable.clipLimit != null)
        {
            audioSource.clip = popupScripsable.clipLimit;
            audioSource.PlayOneShot(popupScripsable.clipLimit);
        }
    }

    /// <summary>
    /// Only the text, sprites and clip differ from the non-VIP weekly limit.
    /// </summary>
    public void ShowLockLimitLessonPerWeekVip()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LESSON_PER_WEEK;
        txtContent.text = getContent(popupScripsable.contentLimitLessonVip);
        icon.sprite = popupScripsable.iconLessonLimitVip;
        imgButton.sprite = popupScripsable.spButtonLessonLimitVip;
        if (Define.isVietNamVersion() && popupScripsable.clipLimitVip != null)
        {
            audioSource.clip = popupScripsable.clipLimitVip;
            audioSource.PlayOneShot(popupScripsable.clipLimitVip);
        }
    }


    /// <summary>
    /// SetNativeSize resizes the icon to its new sprite's pixel size; the button keeps its current
    /// size here.
    /// </summary>
    public void ShowLockLimitPartFreeUser()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_PART_FREE_PER_DAY;
        txtContent.text = getContent(popupScripsable.contentLimitPart);
        icon.sprite = popupScripsable.iconPartLimit;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.sprite = popupScripsable.spButtonPartLimit;
        point.SetActive(true);
        if (Define.isVietNamVersion() && popupScripsable.clipRegister != null)
        {
            audioSource.clip = popupScripsable.clipRegister;
            audioSource.PlayOneShot(popupScripsable.clipRegister);
        }
    }



    /// <summary>
    /// Sets a separate state that OnAction has no branch for, so the action button only closes this
    /// variant.
    /// </summary>
    public void ShowLockLimitPartFreeUserNotRegister()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_PART_FREE_PER_DAY_NOT_REGISTER;
        txtContent.text = getContent(popupScripsable.contentLimitPartNotRegister);
        icon.sprite = popupScripsable.iconPartLimitNotRegister;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.sprite = popupScripsable.spButtonPartLimitNotRegister;
        point.SetActive(true);
        if (Define.isVietNamVersion() && popupScripsable.clipRegisterNotRegister != null)
        {
            audioSource.clip = popupScripsable.clipRegisterNotRegister;
            audioSource.PlayOneShot(popupScripsable.clipRegisterNotRegister);
        }
    }

    /// <summary>
    /// The text is the first congratulation line, a space and the level number, so levelComplete 3
    /// appends " 3"; any other lines in the list are ignored.
    /// </summary>
    public void ShowCongratulationLevel(int levelComplete)
    {
        statePopup = STATE_POPUP_MATH.CONGRATULATION_COMPLETE_LEVEL;
        txtContent.text = popupScripsable.contentCongratulation[0] + " " + levelComplete;
        icon.sprite = popupScripsable.iconCongratulation;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.sprite = popupScripsable.spButtonCongratulation;
        lighting.SetActive(true);
        pointCongratulation.SetActive(true);
        if (Define.isVietNamVersion() && popupScripsable.clipCompleteLevel != null)
        {
            audioSource.clip = popupScripsable.clipCompleteLevel;
            audioSource.PlayOneShot(popupScripsable.clipCompleteLevel);
        }
    }

    /// <summary>
    /// Here and in the next two methods both the icon and the button take their sprites' native
    /// sizes.
    /// </summary>
    public void ShowLockLevel()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LEVEL_COMING_SOON;
        txtContent.text = getContent(popupScripsable.contentLevelLimit);
        icon.sprite = popupScripsable.iconLockLevel;
        imgButton.sprite = popupScripsable.spButtonLockLevel;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.GetComponent<Image>().SetNativeSize();
        if (Define.isVietNamVersion() && popupScripsable.clipLevelComingSoon != null)
        {
            audioSource.clip = popupScripsable.clipLevelComingSoon;
            audioSource.PlayOneShot(popupScripsable.clipLevelComingSoon);
        }
    }

    public void ShowRequireCompleteLevel()
    {
        statePopup = STATE_POPUP_MATH.REQUIRE_COMPLETE_LEVEL;
        txtContent.text = getContent(popupScripsable.contentLevelRequireComplete);
        icon.sprite = popupScripsable.iconRequireCompleteLevel;
        imgButton.sprite = popupScripsable.spButtonRequireCompleteLevel;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.GetComponent<Image>().SetNativeSize();
        if (Define.isVietNamVersion() && popupScripsable.clipRequireCompleteLevel != null)
        {
            audioSource.clip = popupScripsable.clipRequireCompleteLevel;
            audioSource.PlayOneShot(popupScripsable.clipRequireCompleteLevel);
        }
    }

    /// <summary>
    /// The icon gets a fixed 256 by 256 size scaled by 1.25, about 320 units on screen, instead of
    /// its native size.
    /// </summary>
    public void ShowLockLessonNotEnoughProduct()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LESSON_NOT_ENOUGH_PRODUCT;
        txtContent.text = getContent(popupScripsable.contentLimitLessonProduct);
        lighting.SetActive(true);
        icon.sprite = popupScripsable.iconLimitLessonProduct;
        imgButton.sprite = popupScripsable.spButtonLimitLessonProduct;
        icon.GetComponent<RectTransform>().sizeDelta = new Vector2(256, 256);
        icon.gameObject.transform.localScale = new Vector2(1.25f, 1.25f);
        imgButton.GetComponent<Image>().SetNativeSize();
        if (Define.isVietNamVersion() && popupScripsable.clip != null)
        {
            audioSource.clip = popupScripsable.clip;
            audioSource.PlayOneShot(popupScripsable.clip);
        }
    }

    /// <summary>
    /// The text comes from the localization key, not from the asset.
    /// </summary>
    public void ShowNetworkError()
    {
        statePopup = STATE_POPUP_MATH.NETWORK_ERROR;
        txtContent.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        icon.sprite = popupScripsable.iconNetworkError;
        imgButton.sprite = popupScripsable.spButtonNetworkError;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.GetComponent<Image>().SetNativeSize();
        if (Define.isVietNamVersion() && popupScripsable.clipNetworkError != null)
        {
            audioSource.clip = popupScripsable.clipNetworkError;
            audioSource.PlayOneShot(popupScripsable.clipNetworkError);
        }

    }


    /// <summary>
    /// Both OnClose and OnAction use this state: one tracks the close, the other routes to MHBL.
    /// </summary>
    public void ShowMoveMHBL()
    {
        statePopup = STATE_POPUP_MATH.MOVE_MHBL;
        txtContent.text = getContent(popupScripsable.contentMHBL);
        icon.sprite = popupScripsable.iconMHBL;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.sprite = popupScripsable.spButtonMHBL;
        pointMHBL.SetActive(true);
        if (Define.isVietNamVersion() && popupScripsable.clipMHBL != null)
        {
            audioSource.clip = popupScripsable.clipMHBL;
            audioSource.PlayOneShot(popupScripsable.clipMHBL);
        }
    }


    /// <summary>
    /// Sets LIMIT_B2B, which has no branch in the handlers, so the buttons only close it.
    /// </summary>
    public void ShowLimitB2B()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_B2B;
        txtContent.text = getContent(popupScripsable.contentB2B);
        icon.sprite = popupScripsable.iconB2B;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.sprite = popupScripsable.spButtonB2B;
        if (Define.isVietNamVersion() && popupScripsable.clipB2B != null)
        {
            audioSource.clip = popupScripsable.clipB2B;
            audioSource.PlayOneShot(popupScripsable.clipB2B);
        }
    }


    /// <summary>
    /// Appends a newline after every entry, so two lines A and B give A, newline, B, newline; an
    /// empty list gives an empty string.
    /// </summary>
    private string getContent(List<string> listContent)
    {
        string contentFirst = string.Empty;
        for (int i = 0; i < listContent.Count; i++)
        {
            contentFirst += listContent[i] + "\n";
        }
        return contentFirst;
    }

    /// <summary>
    /// A background tap acts like OnAction's part-repeat branch for LIMIT_PART_COMPLETE_PREVIOUS;
    /// for any other state it clears the three flags and leaves the popup open.
    /// </summary>
    public void OnCloseBackground()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = false;
        DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious = false;
        if (statePopup == STATE_POPUP_MATH.LIMIT_PART_COMPLETE_PREVIOUS)
        {
            if (MathManager.instance.mathPartCurrent != null)
            {
                if (Define.isUserVipMath())
                {
                    MathManager.instance.mathPartCurrent.OnClickPart();
                }
                // && binds tighter than ||, so this reads: free user, or VIP user without math
                // VIP. For them the part click repeats only while isOutOfDateFreeUser is false.
                if (Define.isUserFree() || Define.isUserVip() && !Define.isUserVipMath())
                {
                    if (!DataManager.Instance.isOutOfDateFreeUser())
                    {
                        MathManager.instance.mathPartCurrent.OnClickPart();
                    }
                }
            }
            // This path also clears MathManager's popup reference and ignore flag before
            // returning.
            Destroy(gameObject);
            MathManager.instance.objPopup = null;
            MathManager.instance.isIgnoreDestroyPopup = false;
            return;
        }
    }


    /// <summary>
    /// After the state-specific steps, the popup always releases the MathManager reference and is
    /// destroyed 0.15 seconds later.
    /// </summary>
    public void OnClose()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = false;
        DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious = false;
        // Closing a congratulation steps levelMath back by one and recomputes its id, so levelMath
        // 5 becomes 4 and idLevelMath becomes Define.getLevelIdByLevelMath(4).
        if (statePopup == STATE_POPUP_MATH.CONGRATULATION_COMPLETE_LEVEL)
        {
            DataManager.Instance.jalnenixMathConfig.levelMath -= 1;
            DataManager.Instance.jalnenixMathConfig.idLevelMath = Define.getLevelIdByLevelMath(DataManager.Instance.jalnenixMathConfig.levelMath);
        }

        // Closing a network error still reloads the current math level scene, with MATH recorded
        // as the MHBL channel.
        if (statePopup == STATE_POPUP_MATH.NETWORK_ERROR)
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }
        if (statePopup == STATE_POPUP_MATH.MOVE_MHBL)
        {
            UsingFirebaseAnalytic.instance.TrackingMathMHBLClose();
        }

        MathManager.instance.objPopup = null;
        MathManager.instance.isIgnoreDestroyPopup = false;
        Destroy(gameObject, 0.15f);

    }

    /// <summary>
    /// The first four branches return early; the last four fall through to the shared destroy at
    /// the end, alongside any state with no branch.
    /// </summary>
    public void OnAction()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = false;
        DataManager.Instance.jalnenixMathConfig.isOpenPartReportPrevious = false;
        // Same replay rules as OnCloseBackground, but this path leaves MathManager.objPopup and
        // isIgnoreDestroyPopup as they are.
        if (statePopup == STATE_POPUP_MATH.LIMIT_PART_COMPLETE_PREVIOUS)
        {
            if (MathManager.instance.mathPartCurrent != null)
            {
                if (Define.isUserVipMath())
                {
                    MathManager.instance.mathPartCurrent.OnClickPart();
                }
                if (Define.isUserFree() || Define.isUserVip() && !Define.isUserVipMath())
                {
                    if (!DataManager.Instance.isOutOfDateFreeUser())
                    {
                        MathManager.instance.mathPartCurrent.OnClickPart();
                    }
                }
            }
            Destroy(gameObject);
            return;
        }

        if (statePopup == STATE_POPUP_MATH.LIMIT_LESSON_COMPLETE_PREVIOUS)
        {
            // Scaled to zero so it vanishes at once; the current lesson opens only while
            // isIgnoreLimitLesson is false.
            this.transform.localScale = Vector3.zero;
            if (!DataManager.Instance.jalnenixMathConfig.isIgnoreLimitLesson)
            {
                MathManager.instance.OpenLessonCurrentWhenLock();
            }
            MathManager.instance.objPopup = null;
            MathManager.instance.isIgnoreDestroyPopup = false;
            Destroy(gameObject);
            return;
        }

        if (statePopup == STATE_POPUP_MATH.REQUIRE_COMPLETE_LEVEL)
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            DataManager.Instance.ResetDataMath();
            // The next level's scene is named Math_ plus its level, so level 4 checks Math_4. The
            // level fields and PlayerPrefs change only if the build can load that scene; otherwise
            // they stay as they were before the delayed load.
            IsFinishedLevel objSuccess = APIRequest.instance.GetIdNextLvMath();
            if (Application.CanStreamedLevelBeLoaded("Math_" + objSuccess.level))
            {
                DataManager.Instance.jalnenixMathConfig.levelMath = objSuccess.level;
                DataManager.Instance.jalnenixMathConfig.idLevelMath = objSuccess.idLv;
                PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, objSuccess.idLv);
                PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, objSuccess.level);
            }
            // Hidden by scale rather than destroyed, with the scene loaded one second later.
            this.transform.localScale = Vector3.zero;
            TaskUtil.Delay(this, () =>
            {
                Define.loadScene(DataManager.Instance.getMathLevelCurrent());
            }, 1f);
            return;
        }

        if (statePopup == STATE_POPUP_MATH.CONGRATULATION_COMPLETE_LEVEL)
        {
            // Hides the level-complete effect first. If the next level's scene is not in the
            // build, the popup just closes and the level fields stay untouched.
            MathManager.instance.PostEventShowEffectCompleteLevel(false);
            DataManager.Instance.ResetDataMath();
            IsFinishedLevel objSuccess = APIRequest.instance.GetIdNextLvMath();
            if (!Application.CanStreamedLevelBeLoaded("Math_" + objSuccess.level))
            {
                Destroy(gameObject);
                MathManager.instance.objPopup = null;
                MathManager.instance.isIgnoreDestroyPopup = false;
                return;
            }
            DataManager.Instance.jalnenixMathConfig.levelMath = objSuccess.level;
            DataManager.Instance.jalnenixMathConfig.idLevelMath = objSuccess.idLv;
            PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, objSuccess.idLv);
            PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, objSuccess.level);
            // Shows the loading overlay for the one-second wait before the new level's scene
            // loads.
            MathManager.instance.PostEventShowLoadingMath(true);
            this.transform.localScale = Vector3.zero;
            TaskUtil.Delay(this, () =>
            {
                Define.loadScene(DataManager.Instance.getMathLevelCurrent());
            }, 1f);
            return;
        }

        // Users who are not VIP class get idInfoParent 1 and go through MHBLClass.MoveMHBL.
        // VIP-class users move through MathManager only when vipDayMath is 0; otherwise nothing
        // happens beyond the final destroy.
        if (statePopup == STATE_POPUP_MATH.LIMIT_PART_FREE_PER_DAY)
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            if (!Define.isVipClass())
            {
                DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
                DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                DataManager.Instance.ResetDataMath();
                UsingFirebaseAnalytic.instance.TrackingOnClickRegisterVipMath();
                MHBLClass.MoveMHBL();
            }
            else
            {
                if (DataManager.Instance.jalnenixKeyProfile.vipDayMath == 0)
                {
                    WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
                    UsingFirebaseAnalytic.instance.TrackingMathMHBLBuy();
                    DataManager.Instance.ResetDataMath();
                    MathManager.instance.OnMoveToMHBL();
                }
            }
        }

        // Reloads the current level scene after resetting the math data, with no delay.
        if (statePopup == STATE_POPUP_MATH.NETWORK_ERROR)
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            DataManager.Instance.ResetDataMath();
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());

        }

        // Categories load only when the category data has at least one entry; otherwise
        // WaitingForResponse has run and the popup is simply destroyed.
        if (statePopup == STATE_POPUP_MATH.LIMIT_LESSON_NOT_ENOUGH_PRODUCT)
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            if (APIRequest.instance.dataCategories != null && APIRequest.instance.dataCategories.data != null && APIRequest.instance.dataCategories.data.Count > 0)
            {
                DataManager.Instance.ResetDataMath();
                Define.loadScene(Define.SCENE_CATEGORIES);
            }
        }


        // Same route as the VIP-class branch above, without the vipDayMath check.
        if (statePopup == STATE_POPUP_MATH.MOVE_MHBL)
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            UsingFirebaseAnalytic.instance.TrackingMathMHBLBuy();
            DataManager.Instance.ResetDataMath();
            MathManager.instance.OnMoveToMHBL();
        }


        // A shared exit for the fall-through states, NONE, and the weekly-limit, not-registered
        // and B2B states.
        Destroy(this.gameObject);
        MathManager.instance.objPopup = null;
        MathManager.instance.isIgnoreDestroyPopup = false;
    }

}
