/*
 * Handles the year step of the free-user math gate for the sticker screen. Once four characters
 * are typed, it works out an age, picks the next input step and loads the free-user math scene
 * after 0.15 seconds.
 */
using System;
using UnityEngine;

public class StickerMathGateForFreeUser : FreeUserMathGate
{
    protected override void CheckYear()
    {
        if (ipfYear.text.Length == 4)
        {
            int year = 0;
            int currentYear = DateTime.Now.Year;
            // A non-numeric year leaves year at 0, so age equals the current year and is compared
            // as such.
            int.TryParse(ipfYear.text, out year);
            int age = currentYear - year;
            string rangeAge = DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeFreeUserMathNew;
            if (!string.IsNullOrEmpty(rangeAge))
            {
                // The range is read as min-max, so 3-8 gives bounds 3 and 8. A part that fails to
                // parse keeps the previous bound, and a string without '-' has no index 1.
                string[] rangeAgeCache = rangeAge.Split('-');
                int minAge;
                if (int.TryParse(rangeAgeCache[0], out minAge))
                {
                    RemindLessonsForFreeUser.minAge = minAge;
                }
                int maxAge;
                if (int.TryParse(rangeAgeCache[1], out maxAge))
                {
                    RemindLessonsForFreeUser.maxAge = maxAge;
                }
            }

            if (age >= RemindLessonsForFreeUser.minAge && age <= RemindLessonsForFreeUser.maxAge)
            {
                RemindLessonsForFreeUser.verifyStep = FreeUserMathController.MATH_FREE_USER_STEP_INPUT.MONTH;

            }
            else
            {
                RemindLessonsForFreeUser.verifyStep = FreeUserMathController.MATH_FREE_USER_STEP_INPUT.NAME;
            }

            ShowTextYearConfirm();

            WaitingCycle.WaitingForResponse(PanelStickerMath.instance.GetCanvasPopupTransform());
            TaskUtil.Delay(this, () =>
            {
                WaitingCycle.HideCycle();
                Define.loadScene(Define.SCENE_MATH_MHBL_FREE_USER);
            }, 0.15f);
        }
    }
}
