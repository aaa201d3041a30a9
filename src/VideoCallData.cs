/*
 * Static store for the last video call's score: UpPointVideoCall writes level, lesson, the
 * combined key and 100 through SetPointData, and ResetData returns them to null and -1. A separate
 * flag tracks whether the unpinned sticker may be reset. VideoCallSaveData wraps a string
 * dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class VideoCallData
{
    public static string levelId = null;
    public static string lessonId = null;
    public static string keyLesson = null;
    /// <summary>
    /// -1 means no score is stored.
    /// </summary>
    public static float tempScore = -1;
    public static bool canResetUnpinedSticker = false;

    public static void SetUnpinedStickerStatus(bool tempVal = false)
    {
        canResetUnpinedSticker = tempVal;
    }
    
    public static bool GetUnpinedStickerStatus()
    {
        return canResetUnpinedSticker;
    }

    /// <summary>
    /// Leaves canResetUnpinedSticker unchanged.
    /// </summary>
    public static void ResetData()
    {
        levelId = null;
        lessonId = null;
        keyLesson = null;
        tempScore = -1;
    }

    public static void SetPointData(string levelIdVal, string lessonIdVal, string lessonCodeVal, float pointVal)
    {
        levelId = levelIdVal;
        lessonId = lessonIdVal;
        keyLesson = lessonCodeVal;
        tempScore = pointVal;
    }
}

public class VideoCallSaveData
{
    public Dictionary<string, string> mDataSaveList = new Dictionary<string, string>();
}
