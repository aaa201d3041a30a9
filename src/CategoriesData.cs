/*
 * Keeps a daily allowance of category games in PlayerPrefs and decides which category popups may
 * open. A new calendar day and a finished lesson each add points to a counter capped at 20, and
 * each play spends one. VIP users bypass both the popups and the counter. Two static in-memory
 * values, a back-navigation count and a one-shot skip flag, gate the buy-VIP popup during the
 * current run.
 */
using System;
using UnityEngine;
public class CategoriesData
{
    /// <summary>
    /// Date format with a two-digit day, a two-digit month and a four-digit year, with no
    /// separators. Saved and current days are compared as these strings, so both sides must use the
    /// same format.
    /// </summary>
    private static string formatDay = string.Format("{0}", "ddMMyyyy");
    private static int newDayCategoryNumber = 3; // default set = 3
    private static int completeNewLessonNumber = 2; // default set = 2
    private static int categoryMaxNumber = 20; //default set = 20
    private static int currentCategoryNumber = 0;
    public static string FormatDay => formatDay;

    // =============================================
    public static bool isShowPopupFullSticker = true;
    private static int numBackCategory = 0;
    public static bool isIgnoreCheckBack = false;

    /// <summary>
    /// Clears the in-memory popup state. isIgnoreCheckBack is left as it is.
    /// </summary>
    public static void ResetVariables()
    {
        isShowPopupFullSticker = true;
        numBackCategory = 0;
    }
    public static bool isOpenCategoryBuyVip()
    {
        // Odd totals open the popup: one back gives 1, so true; a second gives 2, so false.
        if (numBackCategory % 2 == 1)
        {
            return true;
        }
        return false;
    }
    public static void addBackCategory(int _num)
    {
        numBackCategory += _num;
    }
    // =============================================
    public static bool IsOpenCategoryNewDay()
    {
        try
        {
            if (Define.isVipClass())
            {
                return false;
            }
            string currentDate = DateTime.Today.ToString(formatDay);
            // A missing key returns an empty string, which never equals a formatted date, so a
            // first launch counts as a new day. Today is not stored here, so this keeps returning
            // true until SetNewDayValue runs.
            if (!PlayerPrefs.GetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, "").Equals(currentDate))
            {
                // Clears the finished-lesson flag, so CanShowLessonCompletePopup returns false
                // once a new day starts.
                SetCompleteLessonValue(false);
                return true;
            }
        }
        catch (Exception)
        {
            return false;
        }

        return false;
    }

    public static bool CanShowLessonCompletePopup()
    {
        if (Define.isVipClass())
        {
            return false;
        }     
        if (PlayerPrefs.GetString(DataInfo.KEY_LEARNED_NEW_LESSON, DataInfo.NO).Equals(DataInfo.YES))
        {
            return true;
        }

        return false;
    }

    public static void SetNewDayValue()
    {
        PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, DateTime.Today.ToString(formatDay));
    }

    public static void SetCompleteLessonValue(bool isCompleteLesson = false)
    {
        PlayerPrefs.SetString(DataInfo.KEY_LEARNED_NEW_LESSON, isCompleteLesson ? DataInfo.YES : DataInfo.NO);
    }

    private static void LoadNumberGameCategory()
    {
        currentCategoryNumber = PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 0);
    }

    private static int GetNumberGameCategory()
    {
        LoadNumberGameCategory();
        return currentCategoryNumber;
    }

    public static bool CanPlayGame()
    {
        if (Define.isVipClass())
        {
            return true;
        }
        return GetNumberGameCategory() > 0;
    }

    public static void MinusNumGameCategory()
    {
        LoadNumberGameCategory();
        // Never goes below zero, and the value is written back even when it is unchanged.
        if (currentCategoryNumber > 0)
        {
            currentCategoryNumber -= 1;
        }
        PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, currentCategoryNumber);
    }

    private static void AddNumGameCategory(int number)
    {
        if (Define.isVipClass())
        {
            return;
        }
        LoadNumberGameCategory();
        currentCategoryNumber = currentCategoryNumber + number;
        // Clamped to 20: a stored 19 plus the 3 new-day points gives 22, which is stored as 20.
        if(currentCategoryNumber > 20)
        {
            currentCategoryNumber = 20;
        }
        PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, currentCategoryNumber);
    }
    public static void GetPointCompleteLesson()
    {
        AddNumGameCategory(completeNewLessonNumber);
    }
    public static void GetPointNewDay()
    {
        AddNumGameCategory(newDayCategoryNumber);
    }
    public static string GetCategoryNumberString()
    {
        // Reads the stored count, so a count of 5 gives "5/20".
        return $"{GetNumberGameCategory().ToString()}/{categoryMaxNumber}";
    }
}
