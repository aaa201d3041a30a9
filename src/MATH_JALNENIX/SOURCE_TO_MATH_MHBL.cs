/*
 * Source tags numbered 0 to 18; mathFull is 0 and the default. none sits at 8, and the Free, CTA
 * and StickerMath entries are numbered after it.
 */
namespace MATH_JALNENIX
{
    public enum SOURCE_TO_MATH_MHBL
    {
        mathFull,
        mathUnlockLesson,
        giftboxMathHome,
        mathNewDay,
        mathUnlockPart,
        giftboxMathLesson,
        levelMath,
        reportMath,
        none,
        mathFullFree,
        mathUnlockLessonFree,
        giftboxMathHomeFree,
        mathNewDayFree,
        mathUnlockPartFree,
        giftboxMathLessonFree,
        reportMathFree,
        reportMathCTA,
        StickerMath,
        StickerMathFree
    }
}
