/*
 * Keeps static switches read from Firebase Remote Config, plus one-shot navigation flags, that
 * decide when free users see call or math recommendation popups. It also stores a prepared set of
 * level, unit, lesson, part and sticker ids. Once those ids pass validation, it posts a fixed
 * point for each part in turn. PrepareLessonObjectUpPoint carries the ids and checks them.
 */
using System.Collections.Generic;
using System.Text;
using Cysharp.Threading.Tasks;
using Firebase.RemoteConfig;
using Lean.Localization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyLessonsForVipUser
{
    public static bool canAutoNextPartEnglish;
}

public class RemindLessonsForFreeUser
{
    public static bool isOn = false;
    public static bool isOnCallOrMathPopup = false;
    public static bool isOnOnlyMathPopup = false;

    public static int minAge = 18;
    public static int maxAge = 45;
    public static int verifyStep = 0;
    /// <summary>
    /// A remote value turns a switch on only when it equals this text exactly, case included.
    /// </summary>
    private static string onValue = "ON";
    private static bool offSkipCallButton = false;
    private static bool isBackFromL1New = false;
    private static bool isBackFromFisrtBabiCall = false;
    private static PrepareLessonObjectUpPoint l1ObjectUpPoint;
    public static void GetConfigFirebase()
    {
        // Each of the three keys is read separately, and any value other than exactly "ON" turns
        // its switch off.
        string value = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_MATH_FREE").StringValue;
        if (onValue.Equals(value))
        {
            isOn = true;
        }
        else
        {
            isOn = false;
        }

        value = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_MATH_POPUP_RECOMMEND_FREE").StringValue;
        if (onValue.Equals(value))
        {
            isOnCallOrMathPopup = true;
        }
        else
        {
            isOnCallOrMathPopup = false;
        }

        value = FirebaseRemoteConfig.DefaultInstance.GetValue("IS_ON_MATH_POPUP_RECOMMEND_MATH").StringValue;
        if (onValue.Equals(value))
        {
            isOnOnlyMathPopup = true;
        }
        else
        {
            isOnOnlyMathPopup = false;
        }
    }

    public static bool CanShowCallOrMathPopup()
    {
        // Reads isBackFromL1New without clearing it; UsingBackFromL1New is the call that consumes
        // it.
        if (isOn && isOnCallOrMathPopup && isBackFromL1New 
                                       && APIRequest.instance.IsAllFreeUser() && APIRequest.instance.HaveNotCompletedAllL1LessonYet())
        {
            return true;
        }
        return false;
    }

    public static bool CanShowOnlyMathPopup()
    {
        if (isOn && isOnOnlyMathPopup && isBackFromFisrtBabiCall 
                                     && APIRequest.instance.IsAllFreeUser() && APIRequest.instance.HaveNotCompletedAllL1LessonYet())
        {
            return true;
        }
        return false;
    }

    public static void SetOffSkipCallButtonValue(bool val)
    {
        offSkipCallButton = val;
    }

    public static bool UsingOffSkipCallButton()
    {
        // One-shot read: returns true once after the flag is set and clears it, so an immediate
        // second call returns false.
        if (offSkipCallButton)
        {
            offSkipCallButton = false;
            return true;
        }
        return false;
    }

    public static void SetBackFromL1NewValue(bool val = false)
    {
        isBackFromL1New = val;
    }

    public static bool UsingBackFromL1New()
    {
        if (isBackFromL1New)
        {
            isBackFromL1New = false;
            return true;
        }
        return false;
    }

    public static void SetBackFromFisrtBabiCallValue(bool val = false)
    {
        isBackFromFisrtBabiCall = val;
    }

    public static bool UsingBackFromFisrtBabiCall()
    {
        if (isBackFromFisrtBabiCall)
        {
            isBackFromFisrtBabiCall = false;
            return true;
        }
        return false;
    }
    public static void AddInfomationL1ObjectUpPoint(int idLevel, int idUnit, int idLesson, List<int> allIdPart, int idSticker)
    {
        // The list is stored by reference, so later changes to the caller's list change which
        // parts get uploaded.
        l1ObjectUpPoint = new PrepareLessonObjectUpPoint()
        {
            levelId = idLevel,
            unitId = idUnit,
            lessonId = idLesson,
            partIdList = allIdPart,
            stickerId = idSticker,
        };
    }

    private static bool VerifyObjectUpPoint()
    {
        if (l1ObjectUpPoint != null && l1ObjectUpPoint.IsVerifiedInfomation())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For each part, after a 100 ms pause, sends the point "1" with the current serialized steps.
    /// Only the last part may carry the sticker id, and only if the user has not received it yet.
    /// </summary>
    private static async UniTaskVoid UpPointByPart()
    {
        string profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string userID = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();

        string levelid = l1ObjectUpPoint.levelId.ToString();
        string unitid = l1ObjectUpPoint.unitId.ToString();
        string lessonid = l1ObjectUpPoint.lessonId.ToString();

        UpPoint j = new UpPoint();
        j.steps = new Dictionary<string, StepInfo>();

        int listSize = l1ObjectUpPoint.partIdList.Count;
        LocalStickerProfile.Instance.mUnpinedSticker = -1;
        for (int x = 0; x < listSize; x++)
        {
            await UniTask.Delay(100);
            string partid = l1ObjectUpPoint.partIdList[x].ToString();

            float tempAvgPoint = 1f;
            string point = tempAvgPoint.ToString();

            string jsonListStart = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);

            int unpinedSticker = -1;
            if (x == listSize - 1 && !APIRequest.instance.IsReceivedSticker(l1ObjectUpPoint.stickerId))
            {
                unpinedSticker = l1ObjectUpPoint.stickerId;
            }

            // Each request starts without waiting for the one before it, so their responses can
            // arrive in any order.
            APIRequest.instance.update_point(profileid, userID, token, levelid, unitid, lessonid, partid, point,
                jsonListStart, unpinedSticker).Forget();
        }
    }

    public static async UniTaskVoid L1NewUpPointFake()
    {
        // Nothing is sent unless the stored ids pass IsVerifiedInfomation, and the uploads then
        // run without being awaited.
        if (VerifyObjectUpPoint())
        {
            UpPointByPart().Forget();
        }
    }

    public static bool IsFreeUserMathNew()
    {
        if (isOn && APIRequest.instance.IsAllFreeUser()
                                         && APIRequest.instance.IsFreeUserMathNew())
        {
            return true;
        }
        return false;
    }

    public static bool CanUpdateFreeUserMathNew()
    {
        // Matches IsFreeUserMathNew except that the API check is negated and an unfinished L1 is
        // required, so a user can satisfy at most one of the two.
        if (isOn && APIRequest.instance.IsAllFreeUser() && !APIRequest.instance.IsFreeUserMathNew() 
                                                        && APIRequest.instance.HaveNotCompletedAllL1LessonYet())
        {
            return true;
        }
        return false;
    }
}

public class PrepareLessonObjectUpPoint
{
    public int levelId = -1;
    public int unitId = -1;
    public int lessonId = -1;
    public List<int> partIdList = new List<int>();
    public int stickerId = -1;

    public bool IsVerifiedInfomation()
    {
        // Every id must be positive and the part list non-empty, with no entry of 0 or less; for
        // example, the parts [5, 0] fail.
        if (levelId > 0 && unitId > 0 && lessonId > 0 && stickerId > 0 && partIdList != null && partIdList.Count > 0)
        {
            if (!partIdList.Exists(x => x <= 0))
            {
                return true;
            }
        }
        return false;
    }
}
