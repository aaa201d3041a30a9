/*
 * Chooses the API endpoints and then starts the live class. Awake calls getIntentData first. Start
 * then finds the parent LiveClassController, runs SetURL, and calls OnClickLiveClass with the
 * mIsReplay flag. When isTestAPI is on, SetURL replaces LocalPathUtils.mainURL and domain and
 * rebuilds the endpoint strings from the new base. Otherwise it leaves LocalPathUtils unchanged
 * and only logs the base URL. The Android helpers wrap JNI calls on an intent and its extras, log
 * any exception, and return a default value instead. GetParameterFromUrl copies query parameters
 * from the page URL into DataManager and sets mIsReplay.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BuildNativeAndroid_IOS : MonoBehaviour
{
    /// <summary>
    /// When true, SetURL switches LocalPathUtils to the test server values. When false, whatever
    /// values LocalPathUtils already holds are used.
    /// </summary>
    public bool isTestAPI;
    LiveClassController liveClassController;
    /// <summary>
    /// This flag is passed to OnClickLiveClass in Start. GetParameterFromUrl is the only method
    /// that assigns it, so it stays false unless that method has run.
    /// </summary>
    private bool mIsReplay;

    private void Start()
    {
        // Requires a LiveClassController on this object or on one of its parents.
        liveClassController = GetComponentInParent<LiveClassController>();
        Debug.Log("START");
        // SetURL runs before OnClickLiveClass so that any request made when the class starts uses
        // the chosen base URL.
        SetURL();
        liveClassController.OnClickLiveClass(mIsReplay);
    }

    private void Awake()
    {
        // Awake runs before Start, so intent data is read before the URLs and the replay flag are
        // used.
        getIntentData();
    }

    bool getIntentData()
    {
        return false;
    }

    public bool CreatePushClass(AndroidJavaClass UnityPlayer)
    {
        return false;
    }

    /// <summary>
    /// Reads a string extra through the Bundle's getString. If the JNI call throws, the message is
    /// logged and an empty string is returned. An absent key gives null, so a failed call and a
    /// missing key produce different results.
    /// </summary>
    string GetProperty(AndroidJavaObject extras, string name)
    {
        string stringValue = string.Empty;
        try
        {
            stringValue = extras.Call<String>("getString", name);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        return stringValue;
    }
    /// <summary>
    /// Returns the intent's extras bundle, or null if the call throws. getExtras can also return
    /// null when the intent carries no extras, so callers should check the result before using it.
    /// </summary>
    AndroidJavaObject GetExtras(AndroidJavaObject intent)
    {
        AndroidJavaObject extras = null;
        try
        {
            extras = intent.Call<AndroidJavaObject>("getExtras");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        return extras;
    }

    /// <summary>
    /// Asks the intent whether it has an extra with this key. A failed call is logged and reported
    /// as false, the same result as an absent key.
    /// </summary>
    bool IsBool(AndroidJavaObject intent, string method)
    {
        bool isExsit = false;
        try
        {
            isExsit = intent.Call<bool>("hasExtra", method);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        return isExsit;
    }

    /// <summary>
    /// Each endpoint is built with string.Format as mainURL followed by a relative path, so mainURL
    /// must end with a slash. For the path "login", the result is mainURL with "login" appended.
    /// </summary>
    void SetURL()
    {
        if (isTestAPI)
        {
            // mainURL must be assigned first, because every following line reads it.
            LocalPathUtils.mainURL = "https://kid.api.example/api/";
            LocalPathUtils.domain = "https://static.content.example";
            LocalPathUtils.API_JSON_GAME = string.Format("{0}{1}", LocalPathUtils.mainURL, "exerciseinfo");
            LocalPathUtils.API_LIST_LEVEL = string.Format("{0}{1}", LocalPathUtils.mainURL, "product");
            LocalPathUtils.API_LIST_LEVEL_CLASS = string.Format("{0}{1}", LocalPathUtils.mainURL, "classProduct");
            LocalPathUtils.API_LIST_UNIT = string.Format("{0}{1}", LocalPathUtils.mainURL, "level");
            LocalPathUtils.API_LIST_PART = string.Format("{0}{1}", LocalPathUtils.mainURL, "lesson");
            LocalPathUtils.API_LIST_GAME = string.Format("{0}{1}", LocalPathUtils.mainURL, "part");
            LocalPathUtils.API_CREATE_NEW_USER = string.Format("{0}{1}", LocalPathUtils.mainURL, "createNewUser");
            LocalPathUtils.API_UPDATE_USER_PHONE = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateUserPhone");
            LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD = string.Format("{0}{1}", LocalPathUtils.mainURL, "login");
            LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS = string.Format("{0}{1}", LocalPathUtils.mainURL, "loginByPhone");
            LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE = string.Format("{0}{1}", LocalPathUtils.mainURL, "activeCode");
            LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE_MATH = string.Format("{0}{1}", LocalPathUtils.mainURL, "activeCodeMath");
            LocalPathUtils.API_DAY_ACTIVE_CODE_MATH = string.Format("{0}{1}", LocalPathUtils.mainURL, "dayMathActive");
            LocalPathUtils.API_LIST_PACKAGE = string.Format("{0}{1}", LocalPathUtils.mainURL, "package");
            LocalPathUtils.API_BUY_PACKAGE = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackage");
            LocalPathUtils.API_BUY_PACKAGE_NON_VIP = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageTypeUser");
            LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageFlashSale");
            LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE_v2 = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageStep2FlashSale");
            LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE_PACKAGE = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageFlashSalePackage");
            LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE_PACKAGE_v2 = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageStep2FlashSalePackage");
            LocalPathUtils.API_PROFILE_USER = string.Format("{0}{1}", LocalPathUtils.mainURL, "profile/info");
            LocalPathUtils.API_SAVE_TYPE_USER = string.Format("{0}{1}", LocalPathUtils.mainURL, "saveAccountType");
            LocalPathUtils.API_USER_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "user/info");
            LocalPathUtils.API_UP_POINT = string.Format("{0}{1}", LocalPathUtils.mainURL, "uppoint");
            LocalPathUtils.API_CHECK_PHONE = string.Format("{0}{1}", LocalPathUtils.mainURL, "checkPhone");
            LocalPathUtils.API_MGM = string.Format("{0}{1}", LocalPathUtils.mainURL, "saveUserIntroduce");
            LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "activeCodeUpdateInfo");
            LocalPathUtils.API_VALIDATE_TOKEN = string.Format("{0}{1}", LocalPathUtils.mainURL, "validateToken");
            LocalPathUtils.API_UPDATE_PROFILE_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateProfileInfo");
            LocalPathUtils.API_UPDATE_USER_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateUserInfo");
            LocalPathUtils.API_LESSON_REPORT = string.Format("{0}{1}", LocalPathUtils.mainURL, "lesson/report");
            LocalPathUtils.API_LESSON_REPORT_MATH = string.Format("{0}{1}", LocalPathUtils.mainURL, "lesson/reportMath");
            LocalPathUtils.API_GET_CONFIG = string.Format("{0}{1}", LocalPathUtils.mainURL, "getConfig");
            LocalPathUtils.API_ADD_NOTIFY_TOKEN = string.Format("{0}{1}", LocalPathUtils.mainURL, "user/addfirebasetoken");
            LocalPathUtils.API_GET_ALL_NOTIFY = string.Format("{0}{1}", LocalPathUtils.mainURL, "notify/getall");
            LocalPathUtils.API_TOTAL_NOTIFY_UNREAD = string.Format("{0}{1}", LocalPathUtils.mainURL, "notify/totalunread");
            LocalPathUtils.API_MARK_READ_NOTIFY = string.Format("{0}{1}", LocalPathUtils.mainURL, "notify/markRead");
            LocalPathUtils.API_SAVE_LOG_REPORT = string.Format("{0}{1}", LocalPathUtils.mainURL, "saveLogReport");
            LocalPathUtils.API_GET_OTP = string.Format("{0}{1}", LocalPathUtils.mainURL, "getOtp");
            LocalPathUtils.API_CHECK_OTP = string.Format("{0}{1}", LocalPathUtils.mainURL, "checkOtp");
            // This endpoint is an absolute address on a different host and does not use mainURL.
            LocalPathUtils.API_SOLLABEX_TH = string.Format("{0}", "https://partner.service.example/service/offlineChannel/createAccount");
            LocalPathUtils.API_DYNAMICLINK_UP_POINT = string.Format("{0}{1}", LocalPathUtils.mainURL, "dynamicUpPoint");
            LocalPathUtils.API_GET_LIST_DEVICE = string.Format("{0}{1}", LocalPathUtils.mainURL, "getListDevice");
            LocalPathUtils.API_DELETE_DEVICE = string.Format("{0}{1}", LocalPathUtils.mainURL, "deleteUserDevice");
            LocalPathUtils.API_GET_STICKER_TOPIC_CLASS = string.Format("{0}{1}", LocalPathUtils.mainURL, "getStickerTopicsClass");
            LocalPathUtils.API_UPDATE_USER_SETTING = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateUserSetting");
            LocalPathUtils.API_GET_USER_SETTING = string.Format("{0}{1}", LocalPathUtils.mainURL, "getUserSetting");
            LocalPathUtils.API_UP_POINT_LIVE_CLASS = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/upPoint");
            LocalPathUtils.API_GET_LIST_RANKING = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/gameRanking");
            LocalPathUtils.API_GET_REACT_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/reactInfo");
            LocalPathUtils.API_PUSH_REACT = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/pushReact");
            LocalPathUtils.API_BUY_PACKAGE_v2_SAVE_PARENT = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageStep2Parent");

            LocalPathUtils.API_UPDATE_FLOW_NONE_PHONE = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateFlowNonePhone");
            LocalPathUtils.API_BUY_PACKAGE_NONE_PHONE = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageNonePhone");
            LocalPathUtils.API_BUY_PACKAGE_NONE_PHONE_V2 = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackageStep2NonePhone");
            LocalPathUtils.API_UPDATE_PHONE_NONE_PHONE = string.Format("{0}{1}", LocalPathUtils.mainURL, "updatePhoneInNonePhoneFlow");

        }
        // The log runs in both branches and shows whichever base URL is now in effect.
        Debug.Log("MAIN URL API:" + LocalPathUtils.mainURL);
    }

    void GetParameterFromUrl()
    {
        // Splitting on '?' leaves the query text in fullUrl[1]. When the URL has no '?', the array
        // has a single element and nothing is changed.
        string[] fullUrl = Application.absoluteURL.Split('?');
        if (fullUrl.Length > 1)
        {
            string[] parameters = fullUrl[1].Split('&');
            // The checks use Contains in a fixed order, so a parameter matches only the first key
            // it contains. Replace then removes the key text, so "token=abc" becomes "abc".
            foreach (string p in parameters)
            {
                Debug.Log("url item: " + p);
                if (p.Contains("exercise_id="))
                {
                    DataManager.Instance.ixtaNixConfig.mIdTopicLiveClass = p.Replace("exercise_id=", "");
                }
                else if (p.Contains("username="))
                {
                    DataManager.Instance.jalnenixKeyProfile.profileid = p.Replace("username=", "");
                }
                else if (p.Contains("token="))
                {
                    DataManager.Instance.jalnenixKeyProfile.token = p.Replace("token=", "");
                }
                else if (p.Contains("status="))
                {
                    // A status of "1" means a live session and sets mIsReplay to false. Any other
                    // value, including an empty one, selects replay.
                    if (p.Replace("status=", "") == "1")
                    {
                        mIsReplay = false;
                    }
                    else
                    {
                        mIsReplay = true;
                    }
                }
            }
        }
    }
}
