/*
 * Keeps the static state of a sticker-collecting event: whether the event is shown, a local copy
 * of the user's sticker progress, and the pool of sticker IDs that can be drawn.
 * CheckAndEnableEvent gates the event on VIP status, the Vietnam build and the server flag, and
 * fills the ID pool once. FetchTet2024EventData then copies the server profile into LocalProfile.
 * Both must run before OpenLixi, which draws an unowned ID, lowers the open counter, stores the ID
 * locally and sends it to the server. The Tracking methods report popup and icon events to
 * Firebase and to the game server.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaNix;
using Cysharp.Threading.Tasks;
using Firebase.Analytics;
using UnityEngine;

public class Tet2024EventManager
{
    /// <summary>
    /// Tells the event scene where it was entered from. TetEventManager.Start opens the lucky-money
    /// panel only for POPUP_HOME and then resets the value to DEFAULT.
    /// </summary>
    public enum CURRENT_PROCESS
    {
        ICON_HOME = 1,
        DEFAULT = 0,
        POPUP_HOME = 2
    }
    
    private static bool mIsEventAvalable = false;

    public static bool MIsEventAvalable
    {
        get => mIsEventAvalable;
        set => mIsEventAvalable = value;
    }

    /// <summary>
    /// Null until FetchTet2024EventData runs. The methods below that read sticker data dereference
    /// it without a null check, so that fetch has to come first.
    /// </summary>
    private static TetEvent2024 localProfile;
    /// <summary>
    /// Becomes true only in InitProfile. The early returns in CheckAndEnableEvent leave it false,
    /// so a later call checks again. Once it is true, CheckAndEnableEvent no longer re-reads the
    /// server flag.
    /// </summary>
    private static bool mIsInitDone = false;
    /// <summary>
    /// Pool of IDs 0 to 17 that OpenLixi draws from; it stays null until InitProfile runs.
    /// </summary>
    private static List<int> originalListID;
    private static CURRENT_PROCESS currentInput = CURRENT_PROCESS.DEFAULT;

    /// <summary>
    /// Public keys for stored user settings. KEY_GET_POSITION_STICKER_HOLIDAY_2025 is the key
    /// TetEventManager passes to GetUserSettings to load sticker positions.
    /// </summary>
    public static string KEY_OPEN_NEW_DAY = "key_open_new_day";
    public static string KEY_COMPLETED_A_PART = "key_completed_a_part";
    public static string KEY_HOLIDAY_2025_SHOW_RATING = "holiday_2025_show_rating";
    public static string KEY_HOLIDAY_2025_SHOW_RATING_DAY = "holiday_2025_show_rating_day";
    public static string KEY_HOLIDAY_2025_INTERACTION_ITEMS = "holiday_2025_interaction_items";
    public static string KEY_GET_POSITION_STICKER_HOLIDAY_2025 = "POSITION_STICKER_HOLIDAY_2025";
    public static string KEY_SAVE_STICKER_CYROTO = "SETTING_STICKER_POSITION_CYROTO";
    /// <summary>
    /// Number of distinct IDs that count as a full collection: the 18 pool IDs plus the special ID
    /// 99 give 19.
    /// </summary>
    public static readonly int kMaxSize = 19;

    public static TetEvent2024 LocalProfile
    {
        get => localProfile;
        set => localProfile = value;
    }

    public static CURRENT_PROCESS CurrentInput
    {
        get => currentInput;
        set => currentInput = value;
    }

    /// <summary>
    /// Non-VIP users and non-Vietnam builds get the event turned off at once; otherwise only the
    /// first call runs InitProfile.
    /// </summary>
    public static void CheckAndEnableEvent()
    {
        if (!Define.isVipClass())
        {
            mIsEventAvalable = false;
            return;
        }

        if (!Define.isVietNamVersion())
        {
            mIsEventAvalable = false;
            return;
        }

        if (!mIsInitDone)
        {
            InitProfile();
        }
    }

    private static void InitProfile()
    {
        if (APIRequest.instance.IsShowLiXiTetEvent())
        {
            mIsEventAvalable = true;
        }
        else
        {
            mIsEventAvalable = false;
        }

        // Enumerable.Range(0, 18) takes a start and a count, so it yields 0 through 17.
        originalListID = Enumerable.Range(0, 18).ToList();

        mIsInitDone = true;
    }

    /// <summary>
    /// Always replaces LocalProfile with a fresh object, so IDs added locally by OpenLixi survive
    /// only if the server profile already holds them. If the server profile or its event block is
    /// null, the day value and counter keep whatever TetEvent2024 starts with, and the list stays
    /// empty.
    /// </summary>
    public static void FetchTet2024EventData()
    {
        localProfile = new TetEvent2024();
        localProfile.dataEvent = new List<int>();
     
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.event_stickers_tet_babi_class_2025 != null)
        {
            localProfile.numberEventDay = APIRequest.instance.profileUser.event_stickers_tet_babi_class_2025.numberEventDay;
            localProfile.totalEventSticker = APIRequest.instance.profileUser.event_stickers_tet_babi_class_2025.totalEventSticker;
            if (APIRequest.instance.profileUser.event_stickers_tet_babi_class_2025.dataEvent != null && APIRequest.instance.profileUser.event_stickers_tet_babi_class_2025.dataEvent.Count > 0)
            {
                foreach (int temp in APIRequest.instance.profileUser.event_stickers_tet_babi_class_2025.dataEvent)
                {
                    localProfile.dataEvent.Add(temp);
                }

                // Duplicates sent by the server are removed here, e.g. [3, 5, 3] becomes [3, 5].
                localProfile.dataEvent = localProfile.dataEvent.Distinct().ToList();
            }
        }
    }

    /// <summary>
    /// Counts distinct IDs because OpenLixi only appends. With 0 to 17 and 99 all present the count
    /// is 19, and this returns true.
    /// </summary>
    public static bool IsUnlockedAll()
    {
        int unlockCount = localProfile.dataEvent.Distinct().ToList().Count;
        return unlockCount >= kMaxSize;
    }

    public static int GetValuePerDay()
    {
        return localProfile.numberEventDay;
    }

    public static int GetAvailableOpen()
    {
        return localProfile.totalEventSticker;
    }

    private static void ChangeAvailableOpen(int changeValue)
    {
        localProfile.totalEventSticker += changeValue;
    }

    /// <summary>
    /// Lowers the open counter only while it is above zero, so it stops at 0 instead of going
    /// negative.
    /// </summary>
    private static void Sub1Value()
    {
        if (localProfile.totalEventSticker > 0)
        {
            ChangeAvailableOpen(-1);
        }
    }

    /// <summary>
    /// A null or empty list means nothing is collected, so the result is false.
    /// </summary>
    public static bool IsActiveSticker(int stickerID)
    {
        if (localProfile.dataEvent == null || localProfile.dataEvent.Count == 0)
        {
            return false;
        }

        if (localProfile.dataEvent.Contains(stickerID))
        {
            return true;   
        }

        return false;
    }
    
    /// <summary>
    /// Forget starts the server save without awaiting it, so OpenLixi returns before the request
    /// finishes and does not see its result.
    /// </summary>
    private static void SendStickerIDRequest(int stickerId)
    {
        APIRequest.SaveStickerCny2025IxtaNix(stickerId).Forget();
    }

    /// <summary>
    /// True when at least 10 entries are stored and none is 99. Entries are counted, not distinct
    /// IDs.
    /// </summary>
    private static bool CanOpenSpecialLixi()
    {
        if (localProfile.dataEvent != null && localProfile.dataEvent.Count > 0)
        {
            if (localProfile.dataEvent.Count >= 10 && !localProfile.dataEvent.Contains(99))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passing 99 forces the special ID. Any other argument, including the default -1, draws at
    /// random from the pool IDs not yet stored. Once the collection is full it returns -1 and
    /// changes nothing.
    /// </summary>
    public static int OpenLixi(int defautValue = -1)
    {
        //Unlocked all
        if (IsUnlockedAll())
        {
            return -1;
        }

        int unlockedId;
        if (defautValue == 99)
        {
            unlockedId = defautValue;
        }
        else
        {
            // Except leaves the unowned pool IDs, e.g. owned {0..16} leaves {17}, which is then
            // picked. When all 18 are owned the list is empty and 99 is given instead.
            // Random.Range with ints excludes its upper bound, so randomPos is a valid index
            // whenever the list is not empty.
            var subList = originalListID.Except(localProfile.dataEvent).ToList();
            int randomPos = Random.Range(0, subList.Count);
            unlockedId = subList.Count > 0 ? subList[randomPos] : 99;
        }

        // Local state changes before the server call is made, so callers see the new sticker at
        // once.
        Sub1Value();
        localProfile.dataEvent.Add(unlockedId);
        SendStickerIDRequest(unlockedId);
        return unlockedId;
    }

    /// <summary>
    /// True when the event is available and the day value is at least 2; e.g. 1 gives false and 2
    /// gives true.
    /// </summary>
    public static bool CanShowCompletedPartTet2024Popup()
    {
        if (MIsEventAvalable)
        {
            int value = GetValuePerDay();
            if (value >= 2)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each Tracking method does nothing in review mode or when the server flag hides the event.
    /// Otherwise it sends the named event to Firebase and a trigger_event entry with the same name
    /// to the game server.
    /// </summary>
    public static void Tracking_Cyroto_Daily_active_Vip_User()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_Daily_active_Vip_User");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Daily_active_Vip_User");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_Popup_rating_inapp_Tet_View()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_Popup_rating_inapp_Tet_View");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Popup_rating_inapp_Tet_View");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_Popup_rating_inapp_Tet_star(int star)
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        // Logs the star value as a "channel" parameter straight through FirebaseAnalytics. The
        // server payload carries only the event name, not the star.
        FirebaseAnalytics.LogEvent("Cyroto_Popup_rating_inapp_Tet_star", "channel", star.ToString());
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Popup_rating_inapp_Tet_star");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_Popup_rating_native_Tet_view()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_Popup_rating_native_Tet_view");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Popup_rating_native_Tet_view");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_Popup_Newday_view()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_Popup_Newday_view");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Popup_Newday_view");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_Popup_Newday_click()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_Popup_Newday_click");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Popup_Newday_click");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_Popup_finishpart_view()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_Popup_finishpart_view");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Popup_finishpart_view");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_Popup_finishpart_click()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_Popup_finishpart_click");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_Popup_finishpart_click");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }

    public static void Tracking_Cyroto_onClick_Icon_Tet()
    {
        if (DataManager.Instance.ixtaNixConfig.isReview || !APIRequest.instance.IsShowLiXiTetEvent())
        {
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("Cyroto_onClick_Icon_Tet");
        Dictionary<string, string> dictionaryCommandApi = new Dictionary<string, string>();
        dictionaryCommandApi.Add("trigger_event", "Cyroto_onClick_Icon_Tet");
        DataManager.Instance.TrackingForJalnenixServer(dictionaryCommandApi);
    }
}
