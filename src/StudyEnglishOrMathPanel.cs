/*
 * Shows a popup that offers an English lesson and a math lesson, stores today's date when it
 * starts, and pulses both buttons. The English choice has two paths: it reloads the home scene set
 * up for the next English level, or, when the level is not complete, it jumps to the current
 * unlocked lesson and destroys the popup. The math choice stores the next math level if a scene
 * exists for it, then loads the current math scene after half a second.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StudyEnglishOrMathPanel : MonoBehaviour
{
    [SerializeField] private GameObject englishLesson;
    [SerializeField] private GameObject mathLesson;

    private void Start()
    {
        // Stores the device's local calendar day in ddMMyyyy form under the daily lessons key.
        var dayInVietnam = DateTime.Today.ToString("ddMMyyyy");
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_DAILY_LESSONS, dayInVietnam);
        UsingFirebaseAnalytic.instance.SendTrackingEvent("onScreen_Popup_Recommend");
        StartCoroutine(ShowScaleAnimations());
    }

    private IEnumerator ShowScaleAnimations()
    {
        var englishTrans = englishLesson.transform;
        var mathTrans = mathLesson.transform;

        // Each button grows to 1.1 scale over 0.5 seconds and shrinks back, looping forever; the
        // 0.25 second wait starts the math pulse half of one grow phase later than the English
        // pulse.
        englishTrans.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.25f);
        mathTrans.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClickEnglishButton()
    {
        UsingFirebaseAnalytic.instance.DailyLessonsClick("English");
        if (DataManager.Instance.jalnenixKeyBool.isLevelComplete)
        {
            // The next level's id and number are written to both PlayerPrefs and DataManager, with
            // the level also stored as text, before the part flags are set and the home scene is
            // reloaded.
            var englishData = APIRequest.instance.GetNextLvEnglishInfomation();
            PlayerPrefs.SetInt("LevelId", englishData.idLv);
            PlayerPrefs.SetInt("level", englishData.level);

            DataManager.Instance.jalnenixKeyInt.level = englishData.level;
            DataManager.Instance.jalnenixKeyInt.idLevel = englishData.idLv;
            PlayerPrefs.SetString("TextLevel", englishData.level.ToString());

            DailyLessonsForVipUser.canAutoNextPartEnglish = true;

            DataManager.Instance.jalnenixKeyBool.isBackPart = false;
            DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
            DataManager.Instance.jalnenixKeyBool.isFromSceneGame = true;
            DataManager.Instance.jalnenixKeyInt.idPart = -2;

            Define.loadScene(Define.SCENE_HOME);
        }
        else
        {
            // When the level is not complete, the scene stays loaded: HomeManager moves to the
            // current unlocked lesson with auto next part enabled, and this popup is removed.
            DailyLessonsForVipUser.canAutoNextPartEnglish = true;
            HomeManager.instance.CanAutoNextPartEnglish();
            HomeManager.instance.GoToCurrentLessonUnlock();
            Destroy(gameObject);
        }
    }

    public void OnClickMathButton()
    {
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        Define.SetJalnenixMath();
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.YES);
        DataManager.Instance.jalnenixMathConfig.streamToMath = MATH_JALNENIX.STREAM_TO_MATH_SCENE.DAILY_LESSONS_MATH;

        var dayInVietnam = DateTime.Today.ToString("ddMMyyyy");
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_SUGGEST_LEARN_MATH, dayInVietnam);
        UsingFirebaseAnalytic.instance.DailyLessonsClick("Math");

        // These analytics run only for users who are not math VIP; the two conditions are checked
        // independently, so both events can be sent.
        if (!Define.isUserVipMath())
        {
            if (Define.isUserVip())
            {
                UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_Math", "RecommendMath");
            }
            if (!DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B && 
                DataManager.Instance.isRemoteMathMHBLActive() && DataManager.Instance.isShowMHBLMath())
            {
                UsingFirebaseAnalytic.instance.GoToMathFromHome("onScreen_KD_Math", "RecommendMath");
            }
        }

        var mathData = APIRequest.instance.GetNextLvMathInfomation();
        // The stored math level changes only when a scene named Math_ plus the level exists, so
        // level 3 needs Math_3; otherwise the earlier stored level stays.
        var mathScreen = Application.CanStreamedLevelBeLoaded("Math_" + mathData.level);
        if (mathScreen)
        {
            DataManager.Instance.jalnenixMathConfig.levelMath = mathData.level;
            DataManager.Instance.jalnenixMathConfig.idLevelMath = mathData.idLv;
            PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, mathData.idLv);
            PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, mathData.level);
        }
        
        // Waits 0.5 seconds, then loads the scene that getMathLevelCurrent returns at that moment,
        // which is after any level update above.
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 0.5f);
    }
    
    public void OnClose()
    {
        UsingFirebaseAnalytic.instance.DailyLessonsClick("ButtonX");
        Destroy(gameObject);
    }
}
