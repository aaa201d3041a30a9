/*
 * Serializable configuration and runtime state for the math section: current ids and codes, many
 * flags, weekly and content lesson limits per level, and enum switches for popups, the tutorial
 * and the parent gate. Header attributes group the fields in the Unity Inspector. Three methods
 * decide VIP behaviour: isOffEnglishForVipMath and isShowPopupDirectMathVip both need a user who
 * has math VIP but not general VIP, and isVipMathFull reads the profile's math VIP day count. Its
 * mathGameLimitContent also feeds the category game total.
 */
using System;

using UnityEngine;
[Serializable]
public class JalnenixMathConfig
{
    [Header("Jalnenix Math")]
    public MATH_JALNENIX.REMOTE_MATH_ACTIVE remoteMathActive;
    public int idPartMath;
    public int idLessonMath;
    public int idUnitMath;
    public int idLevelMath;
    public int levelMath;
    public int idLessonInList;
    public int numStarLesson;
    public int countPartPlayed;
    public int countLessonPlayed;
    public int countLoadHome;

    public string titleLessonMath;
    public string partCodeMath;
    public string lessonCodeMath;

    [Header("Variable")]
    public bool isPartFinalyOfLessonMath;
    public bool isLessonCurrentCompleteMath;
    public bool isLevelCurrentCompleteMath;
    public bool isLevel1Lesson1;
    public bool isPart1Lesson1Level1;
    public bool isLesson1;
    public bool isLessonFinal;
    public bool isPartCurrentCompleteMath;
    public bool isShowPopupMath;
    public bool isClickPartMath;
    public bool isClickBackPart;
    public bool isClickBackPartReport;
    public bool isLessonContentLimit;
    public bool isLessonContentCanLearn;
    public bool isOpenLessonAutoWhenLock;
    public bool isCheckUsingCodeB2B;
    public bool isCheckAutoNextPartOneTimes;
    public bool isShowAlertTutorial;
    public bool isCompleteStepTutorial;
    public bool isCheckWarining;
    public bool isOpenPartReportPrevious;
    public bool isIgnoreLimitLesson;
    public bool isIgnoreShowMHBLFromLevel;
    public bool isIgnoreShowAlert;
    public bool isOnScreenMathWhenVipMath;
    public bool isIgnoreOnScreenMathWhenVipMath;
    public bool isCompleteGateMath;
    public bool isShowUnlockSticker;
    public bool isFindLessonUnder3Star;
    public MATH_JALNENIX.ENABLE_POPUP_COMPLETE_MATH enablePopupCompleteLevel;
    public MATH_JALNENIX.STREAM_TO_MATH_SCENE streamToMath;

    [Header("Limit Part Per Day")]
    public int maxPartOnDayFreeUserMath;

    [Header("Limit Lesson Per Week")]
    public int maxLessonPerWeekMath;
    public int maxLessonPerWeekMathVipLv1;
    public int maxLessonPerWeekMathVipLv2;
    public int maxLessonPerWeekMathVipLv3;
    public int maxLessonPerWeekMathVipLv4;
    public int maxLessonPerWeekMathVipLv5;
    public int maxLessonPerWeekMathVipLv6;
    public int maxLessonPerWeekMathVipLv7;

    [Header("Limit Content Product")]
    public int maxLessonContentProductMath;
    public int maxLessonContentProductMathLv2;
    public int maxLessonContentProductMathLv3;
    public int maxLessonContentProductMathLv4;
    public int maxLessonContentProductMathLv5;
    public int maxLessonContentProductMathLv6;
    public int maxLessonContentProductMathLv7;

    [Header("Level Config")]
    public int maxLevelActiveMath;
    public int maxLevelUploadedMath;

    [Header("Gift")]
    public int idSticker = -1;
    public int mathGameLimitContent;
    public int indexLessonHasUnder3Star = -1;

    public string keyGetSticker = String.Empty;

    // Popup VIP
    public MATH_JALNENIX.POPUP_VIP typePopupRequireVipMath = MATH_JALNENIX.POPUP_VIP.NONE;

    public MATH_JALNENIX.TYPE_MOVE_MHBL typeMoveMHBL = MATH_JALNENIX.TYPE_MOVE_MHBL.NONE;
    public MATH_JALNENIX.SOURCE_TO_MATH_MHBL sourceToMathMHBL = MATH_JALNENIX.SOURCE_TO_MATH_MHBL.none;
    public MATH_JALNENIX.TYPE_TUTORIAL_STEP typeStepTutorial = MATH_JALNENIX.TYPE_TUTORIAL_STEP.NONE;
    public MATH_JALNENIX.IS_ON_PARENTGATE_MATH isOnParentGateMath = MATH_JALNENIX.IS_ON_PARENTGATE_MATH.OFF;
    public int numberLessonsWithinLimitForMathFree = 3;
    public int levelLimitForMathFree = 2;
    public bool isOffEnglishForVipMath()
    {

        // The check stays off unless isOnScreenMathWhenVipMath is set, so a default instance
        // returns false.
        if (!isOnScreenMathWhenVipMath) return false;

        if (Define.isUserVipMath() && !Define.isUserVip())
        {
            // Takes the first package whose product is BABIMATHS; a missing package gives false,
            // and so does one active for more than 14 days: 14 days gives true, 15 gives false.
            var packageBabiMath = DataManager.Instance.jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABIMATHS"));
            if (packageBabiMath != null && packageBabiMath.daysTimeAfterActive <= 14)
                return true;
        }

        return false;

    }

    public bool isShowPopupDirectMathVip()
    {

        // The ignore flag overrides VIP status; when it is false the result depends only on having
        // math VIP without general VIP.
        if (isIgnoreOnScreenMathWhenVipMath)
            return false;

        if (Define.isUserVipMath() && !Define.isUserVip())
            return true;

        return false;

    }


    public bool isVipMathFull() {
        // The comparison is strict, so exactly 5000 days returns false.
        return DataManager.Instance.jalnenixKeyProfile.vipDayMath > 5000;
    }

}
