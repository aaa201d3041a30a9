/*
 * Sets up a persistent singleton that, on Android and iOS only, checks the Firebase dependencies
 * and then seeds and fetches Remote Config, hooks messaging and dynamic link events, and resends a
 * push token stored earlier for a user already known on this device. Incoming events change state
 * here: a new token is written to file prefs, and a dynamic link's last path segment sets either
 * the shared notification type field or a static login flag read elsewhere. The notification
 * fields keep their values until ResetNotifyDataReceive clears them. The remaining predicates
 * classify server codes against fixed lists.
 */
using Firebase;
using Firebase.Extensions;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public class UsingFirebaseAuth : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; later copies remove themselves, so callers reach the Firebase
    /// state through this one object.
    /// </summary>
    public static UsingFirebaseAuth instance;

    Firebase.FirebaseApp app;
    public event Action<string> OnNotificationReceived;

    /// <summary>
    /// Set to "2" when an openPrice dynamic link arrives; cleared only by ResetNotifyDataReceive,
    /// so readers see it until they reset it.
    /// </summary>
    [HideInInspector] public string mTypeNotify = string.Empty;
    [HideInInspector] public string mTypeLink = string.Empty;
    [HideInInspector] public string mL1NewActionType = string.Empty;

    /// <summary>
    /// True only after the dependency check reports Available; it stays false before that check
    /// finishes and when it fails.
    /// </summary>
    [HideInInspector] public bool isAvailable;

    /// <summary>
    /// Backed by a static field, so one value is shared by every instance and outlives the object;
    /// it starts empty.
    /// </summary>
    public static string ReceiveNotifyCode
    {
        get => receiveNotifyCode;
        set => receiveNotifyCode = value;
    }
    private static string receiveNotifyCode = string.Empty;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Keeps the object across scene loads so the Firebase handlers registered in Start
            // keep firing.
            DontDestroyOnLoad(gameObject);
            return;
        }
        
        // Removes only this component, not its GameObject, so a duplicate's other components
        // remain in the scene.
        Destroy(this);
    }
    
    // Start is called before the first frame update
    void Start()
    {
        // On other platforms Firebase is never started, so isAvailable stays false and no handlers
        // are attached.
        if (Define.isAndroid() || Define.isiOS())
        {
            InstiateFirebase();
        }
    }

    #region ===================================Method Firebase notification===========================

    void OnTokenReceived(object sender, TokenReceivedEventArgs e)
    {
        UnityEngine.Debug.Log($"Received Registration Token: {e.Token}");
        // Stored so SendTokenFromExistsUser can read it on a later launch; a newer token
        // overwrites the old one.
        FileBasedPrefs.SetString(DataInfo.TOKEN_FIREBASE, e.Token);
    }

    void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        UnityEngine.Debug.Log("Received notify!");
        if (e.Message?.Data != null)
        {
            UnityEngine.Debug.Log($"Notify data: {e.Message.Data.Values}");
        }
    }

    private void OnDynamicLink(object sender, EventArgs args)
    {
        var _args = args as Firebase.DynamicLinks.ReceivedDynamicLinkEventArgs;
        // Only the text after the last slash decides the action, e.g. a/b/openPrice gives
        // openPrice.
        DistributeReceivedLink(GetStringName(_args.ReceivedDynamicLink.Url.OriginalString));
    }

    private string GetStringName(string url)
    {
        var arr = url.Split('/');
        // Split always yields at least one element, so a URL without slashes comes back unchanged
        // and one ending in a slash gives an empty string.
        return arr[arr.Length - 1];
    }

    private void DistributeReceivedLink(string name)
    {
        // Exact match for openPrice but substring match for toLoginPanel, so a segment like
        // toLoginPanelX also shows the login panel; any other name does nothing.
        if (name.Equals("openPrice"))
        {
            mTypeNotify = "2";
        }
        else if (name.Contains("toLoginPanel"))
        {
            RegisterLoginController.isShowLoginPanelNow = true;
        }
    }

    #endregion

    #region =========================================Firebase RemoteConfig=============================

    private void InstiateFirebase()
    {
        // The continuation runs on Unity's main thread, so it can touch MonoBehaviour state and
        // start coroutines.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                Debug.Log("Firebase dependencies available!");

                app = FirebaseApp.DefaultInstance;
                FirebaseApp.LogLevel = Firebase.LogLevel.Debug;

                //Firebase remote config
                DemoRemoteConfigSetDefaultValues();

                // Handlers are attached only after the dependencies are confirmed available.
                FirebaseMessaging.TokenReceived += OnTokenReceived;
                FirebaseMessaging.MessageReceived += OnMessageReceived;

                Firebase.DynamicLinks.DynamicLinks.DynamicLinkReceived += OnDynamicLink;

                isAvailable = true;
                // Reads whatever token is in file prefs at this moment and does nothing when none
                // is stored.
                SendTokenFromExistsUser();
                
                DataManager.Instance.GetRemoteConfigJalnenix();
            }
            else
            {
                Debug.LogError(
                  String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                isAvailable = false;
            }
        });
    }

    public void DemoRemoteConfigSetDefaultValues()
    {
        // Used until a fetch is activated; all flags default to false or OFF except
        // MathMHBLActive, which defaults to true.
        Dictionary<string, object> defaults = new Dictionary<string, object>();

        defaults.Add("IsUsingVoiceKidsAPIv3", false);
        defaults.Add("CYROTO_IS_ON_NEW_FREETRIAL", false);
        defaults.Add("MathFreeTrialMHBL", false);
        defaults.Add("MathMHBLActive", true);
        defaults.Add("IS_ON_MATH_FREE", "OFF");
        defaults.Add("IS_ON_MATH_POPUP_RECOMMEND_FREE", "OFF");
        defaults.Add("IS_ON_MATH_POPUP_RECOMMEND_MATH", "OFF");

        // Neither this call nor SetConfigSettingsAsync is awaited, so the fetch below starts
        // without waiting for them.
        FirebaseRemoteConfig.DefaultInstance.SetDefaultsAsync(defaults);

        ConfigSettings config = FirebaseRemoteConfig.DefaultInstance.ConfigSettings;
        // Writes the current settings back unchanged.
        FirebaseRemoteConfig.DefaultInstance.SetConfigSettingsAsync(config);

        //fetch data
        FetchDataAsync();
    }

    public Task FetchDataAsync()
    {
        Debug.Log("Fetching data...");
        // A zero cache expiration asks for fresh values on every call instead of reusing cached
        // ones.
        Task fetchTask = FirebaseRemoteConfig.DefaultInstance.FetchAsync(TimeSpan.Zero);
        return fetchTask.ContinueWithOnMainThread(FetchComplete);
    }

    void FetchComplete(Task fetchTask)
    {
        // The task state is only logged; the branching below relies on Info.LastFetchStatus.
        // IsCompleted is also true for canceled and faulted tasks, so that branch is checked last.
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Fetch completed successfully!");
        }

        var info = FirebaseRemoteConfig.DefaultInstance.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Fetched values take effect only after activation; this call is not awaited, so
                // reads made right after may still return the previous values.
                FirebaseRemoteConfig.DefaultInstance.ActivateAsync();
                Debug.Log(String.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));
                break;
            case LastFetchStatus.Failure:
                // Any other failure reason falls through without a log.
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log($"Fetch throttled until {info.ThrottledEndTime.ToString()}");
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
        }
    }

    public void ShowData()
    {
        Debug.Log("<color=red>time_sales:</color> " + FirebaseRemoteConfig.DefaultInstance.GetValue("time_sales").StringValue);
    }

    #endregion

    /// <summary>
    /// Empty for any platform other than Android and iOS, which makes SendTokenFromExistsUser skip
    /// the request.
    /// </summary>
    private string GetPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android: return "android";
            case RuntimePlatform.IPhonePlayer: return "ios";
        }
        return "";
    }

    /// <summary>
    /// Gửi token trường hợp user đã từng đăng nhập nhưng chưa gửi token lên hệ thống
    /// </summary>
    private void SendTokenFromExistsUser()
    {
        // -1 when no user id was saved, which the > 0 check rejects.
        var _userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        var _platform = GetPlatform();
        var _firebaseToken = FileBasedPrefs.GetString(DataInfo.TOKEN_FIREBASE, "");

        if (_userId > 0 && !string.IsNullOrEmpty(_platform) && !string.IsNullOrEmpty(_firebaseToken))
        {
            Debug.Log("Send token Firebase!");
            // The outcome is only logged by AfterSendFirebaseToken, with the same message on
            // success and failure.
            StartCoroutine(APIRequest.instance.ApiAddNotifyToken(_userId, _firebaseToken, _platform, AfterSendFirebaseToken));
        }
    }

    private void AfterSendFirebaseToken(bool res, string res2)
    {
        if (res)
        {
            Debug.Log(res2);
        }
        else
        {
            Debug.Log(res2);
        }
    }

    /// <summary>
    /// Clears the three notification fields; of these, only mTypeNotify is set within this class.
    /// </summary>
    public void ResetNotifyDataReceive()
    {
        mTypeNotify = string.Empty;
        mTypeLink = string.Empty;
        mL1NewActionType = string.Empty;
    }

    /// <summary>
    /// Union of the N1, N1S, N2 and N3 day codes that the IsSuggest methods below test one group at
    /// a time.
    /// </summary>
    private readonly List<string> studyCodesL1New = new List<string>()
    {
        "N1_D1",
        "N1_D2",
        "N1_D3",

        "N1S_D1",
        "N1S_D2",
        "N1S_D3",

        "N2_D1",
        "N2_D2",
        "N2_D3",

        "N3_D1",
        "N3_D2",
        "N3_D3"
    };

    /// <summary>
    /// Kiểm tra xem có phải là chuỗi từ server gửi về cho nhắc học mới L1 không
    /// </summary>
    /// <param name="inputCode"></param>
    /// <returns></returns>
    public bool IsRemindStudyL1New(string inputCode = "")
    {
        // Exact, case-sensitive match; the empty default and null both give false.
        if (studyCodesL1New.Contains(inputCode))
        {
            return true;
        }
        return false;
    }

    public bool IsSuggestChoseGender(string inputCode = "")
    {
        // These N1S codes are also in studyCodesL1New, so a code like N1S_D2 satisfies both this
        // check and IsRemindStudyL1New.
        if ("N1S_D1".Equals(inputCode) || "N1S_D2".Equals(inputCode) || "N1S_D3".Equals(inputCode))
            return true;
        else
            return false;
    }

    public bool IsSuggestLearnP1L1New(string inputCode = "")
    {
        if ("N1_D1".Equals(inputCode) || "N1_D2".Equals(inputCode) || "N1_D3".Equals(inputCode))
            return true;
        else
            return false;
    }

    public bool IsSuggestLearnP2L1New(string inputCode = "")
    {
        if ("N2_D1".Equals(inputCode) || "N2_D2".Equals(inputCode) || "N2_D3".Equals(inputCode))
            return true;
        else
            return false;
    }

    public bool IsSuggestLearnP3L1New(string inputCode = "")
    {
        if ("N3_D1".Equals(inputCode) || "N3_D2".Equals(inputCode) || "N3_D3".Equals(inputCode))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Kept apart from studyCodesL1New, so IsRemindStudyL1New returns false for NBL codes.
    /// </summary>
    private readonly List<string> suggestBuyCodes = new List<string>()
    {
        "NBL_D1",
        "NBL_D2",
        "NBL_D3"
    };

    /// <summary>
    /// Exact, case-sensitive match against the three NBL codes; any other input, including the
    /// empty default, gives false.
    /// </summary>
    public bool IsSuggestToBuy(string inputCode = "")
    {
        if (suggestBuyCodes.Contains(inputCode))
        {
            return true;
        }
        return false;
    }
}
