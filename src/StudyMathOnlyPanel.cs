/*
 * Shows a math-only recommendation popup that pulses its math button. On click it stores the next
 * math level when that level's scene exists, then loads the current math scene after half a
 * second. These are the same steps as the math choice in StudyEnglishOrMathPanel, but with its own
 * analytics events and no VIP checks.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StudyMathOnlyPanel : MonoBehaviour
{
    [SerializeField] private GameObject mathLesson;

    // Start is called before the first frame update
    void Start()
    {
        // Clears the back-from-first-call value as soon as the popup starts.
        RemindLessonsForFreeUser.SetBackFromFisrtBabiCallValue(false);
        StartCoroutine(ShowScaleAnimations());
        UsingFirebaseAnalytic.instance.SendTrackingEvent("onScreen_RecommendMath_Free");
    }
    
    private IEnumerator ShowScaleAnimations()
    {
        var mathTrans = mathLesson.transform;

        // Waits one frame before starting the endless yoyo pulse to 1.1 scale.
        yield return null;
        mathTrans.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClickMathButton()
    {
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        Define.SetJalnenixMath();
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.YES);
        DataManager.Instance.jalnenixMathConfig.streamToMath = MATH_JALNENIX.STREAM_TO_MATH_SCENE.DAILY_LESSONS_MATH;
        
        UsingFirebaseAnalytic.instance.SendTrackingEvent("onClick_RecommendMath_Free");

        var dayInVietnam = DateTime.Today.ToString("ddMMyyyy");
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_SUGGEST_LEARN_MATH, dayInVietnam);

        var mathData = APIRequest.instance.GetNextLvMathInfomation();
        // If the Math_ scene for the level is missing, the stored math level stays unchanged, and
        // the delayed load uses the earlier value.
        var mathScreen = Application.CanStreamedLevelBeLoaded("Math_" + mathData.level);
        if (mathScreen)
        {
            DataManager.Instance.jalnenixMathConfig.levelMath = mathData.level;
            DataManager.Instance.jalnenixMathConfig.idLevelMath = mathData.idLv;
            PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, mathData.idLv);
            PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, mathData.level);
        }

        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 0.5f);
    }
}
