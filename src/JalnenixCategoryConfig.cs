/*
 * Serializable counters and selection ids for the category screens, with helpers that track back
 * navigations and a daily game allowance. addCountBackCategory feeds isShowMHBLWhenBack, which
 * alternates between true and false, and ResetCountBack clears both counters. SaveNumGameCategory
 * spends one game from categoryGamePerDay and saves the remainder to PlayerPrefs until it reaches
 * zero, which isOutOfDateGameCategory then reports.
 */
using UnityEngine;
using System;

[Serializable]
public class JalnenixCategoryConfig
{
    public int categoryGameLogin = 3;
    public int categoryGameCompleteLesson;
    public int categoryGamePerDay;
    public int countBackCategory;
    public int countLoadHome;
    public int idStorySelected = -1;
    public int idVideoSelected = -1;
    public int idGameSelected = -1;
    public bool isIgnoreShowPopupMHBL;
    public bool isCheckNewDayOnly;
    public bool isCategoryAlive;


    public void addCountBackCategory(bool isFromSupperMarket = false)
    {
        countBackCategory++;
        // Returns from the supermarket raise only countBackCategory and leave countLoadHome as it
        // is.
        if (!isFromSupperMarket)
        {
            countLoadHome++;
        }


    }

    public bool isShowMHBLWhenBack()
    {
        // Odd counts give true: one back is true, two is false, three is true again.
        if (countBackCategory % 2 == 1)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    public void ResetCountBack()
    {
        countBackCategory = 0;
        countLoadHome = 0;

    }


    public int getMaxGamePerDay()
    {
        // Sums the login and lesson allowances with the math config's game limit; with the field
        // defaults this is 3 + 0 + 0 = 3.
        return categoryGameLogin + categoryGameCompleteLesson + DataManager.Instance.jalnenixMathConfig.mathGameLimitContent;
    }


    public void SaveNumGameCategory()
    {
        // At zero nothing is decremented or saved, so the stored count never goes negative.
        if (categoryGamePerDay == 0) { return; }


        categoryGamePerDay--;
        PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, categoryGamePerDay);




    }

    public bool isOutOfDateGameCategory()
    {
        if (categoryGamePerDay == 0)
        {
            return true;
        }
        return false;
    }


}
