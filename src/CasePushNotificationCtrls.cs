/*
 * Schedules local push notifications through a GameNotificationsManager from a singleton component
 * that survives scene loads: a daily reminder laid out over 30 days and six one-off holiday-event
 * messages. Start first loads the event text from the contentNotifyTet2025 JSON into
 * notifyTet2025, then registers the notification channels and, a second later, sends a tracking
 * event. SendRemindToStudyVIPClass and SendNotificationTet2024 both compute a delivery time, skip
 * any day that already has a pending notification with the same data key, and then schedule
 * through a SendNotification overload. The isCanSendNotiTet2024 flag lets the event batch run once
 * per instance, until CancelNotificationTet2024 cancels its ids and schedules the batch again.
 * SendRemindToStudyVIPClass, HandlerNotiTet2024 and both cancel methods return early on PC.
 */
using Newtonsoft.Json;
using NotificationSamples;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class CasePushNotificationCtrls : MonoBehaviour
{
    /// <summary>
    /// Channel ids. Each one is registered in InitGameNotificationChanel and returned by one of the
    /// channel lookups, so adding a channel means changing both places.
    /// </summary>
    public const string LocalChannel_US1 = "local_channel_us_1";
    public const string LocalChannel_Tet2024_US1 = "local_channel_tet2024_us_15";
    public const string LocalChannel_Tet2024_US2 = "local_channel_tet2024_us_16";
    public const string LocalChannel_Tet2024_US3 = "local_channel_tet2024_us_17";
    public const string LocalChannel_Tet2024_US4 = "local_channel_tet2024_us_18";
    public const string LocalChannel_Tet2024_US5 = "local_channel_tet2024_us_19";
    public const string LocalChannel_Tet2024_US6 = "local_channel_tet2024_us_20";
    /// <summary>
    /// Set by the first instance's Awake and never cleared.
    /// </summary>
    public static CasePushNotificationCtrls instance;
    /// <summary>
    /// JSON for a NotifyMKT; FetchDataFromConfig copies it into APIRequest.instance.notifyMKT.
    /// </summary>
    public string dataBackup;
    /// <summary>
    /// The JSON below must hold a notifyTet2024 object with the lists N1TET to N6TET, which
    /// FetchDataHoliday2025 deserializes.
    /// </summary>
    [Header("Tet 2024")]
    public string contentNotifyTet2025;
    /// <summary>
    /// Stays null until FetchDataHoliday2025 parses the JSON, and SendNotificationTet2024 does
    /// nothing while it is null.
    /// </summary>
    NotifyTet2024 notifyTet2025;
    bool isPaused;

    /// <summary>
    /// GetTrackingData sends its analytics event only when this is non-empty.
    /// </summary>
    public string dataNotification = string.Empty;
    /// <summary>
    /// Assigned in the inspector; every schedule, lookup and cancel call goes through it.
    /// </summary>
    [SerializeField] protected GameNotificationsManager manager;

    /// <summary>
    /// Cleared by HandlerNotiTet2024 after a batch and set again by CancelNotificationTet2024, so
    /// the six event sends run once between cancels.
    /// </summary>
    private bool isCanSendNotiTet2024 = true;
    private void Awake()
    {
        // Keeps the first instance across scene loads.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // Destroy(this) removes only this component from the duplicate's GameObject, not the
            // GameObject itself.
            Destroy(this);
        }
    }

    void Start()
    {
        // Runs before Init so that notifyTet2025 is already filled by the time any event
        // scheduling is requested.
        FetchDataHoliday2025();
        StartCoroutine(Init());
    }

    public void FetchDataFromConfig()
    {
        // An empty backup leaves the existing notifyMKT untouched.
        if (!string.IsNullOrEmpty(dataBackup))
        {
            APIRequest.instance.notifyMKT = JsonConvert.DeserializeObject<NotifyMKT>(dataBackup);
        }
    }

    public void FetchDataHoliday2025()
    {
        if (!string.IsNullOrEmpty(contentNotifyTet2025))
        {
            // Only an exact "OFF" value disables the event. If the config, its data or the key is
            // missing, the chain yields null, null == true is false, and parsing goes ahead.
            if (APIRequest.instance.dataConfig?.data?.configs?.FirstOrDefault(x => x.key.Equals("CYROTO_IS_ON_EVENT_TET2025"))?.value.Equals("OFF") == true)
            {
                return;
            }

            // The ids 2100 to 2600 match the base ids from GetCountNotifiByTypeTet2024.
            notifyTet2025 = JsonConvert.DeserializeObject<NotifyTet2024>(contentNotifyTet2025);
            CreateUserNotification(2100, TYPE_NOTIFICATION.US_TET_1, TYPE_REPEAT.ONE_TIMES, notifyTet2025.notifyTet2024.N1TET);
            CreateUserNotification(2200, TYPE_NOTIFICATION.US_TET_2, TYPE_REPEAT.ONE_TIMES, notifyTet2025.notifyTet2024.N2TET);
            CreateUserNotification(2300, TYPE_NOTIFICATION.US_TET_3, TYPE_REPEAT.ONE_TIMES, notifyTet2025.notifyTet2024.N3TET);
            CreateUserNotification(2400, TYPE_NOTIFICATION.US_TET_4, TYPE_REPEAT.ONE_TIMES, notifyTet2025.notifyTet2024.N4TET);
            CreateUserNotification(2500, TYPE_NOTIFICATION.US_TET_5, TYPE_REPEAT.ONE_TIMES, notifyTet2025.notifyTet2024.N5TET);
            CreateUserNotification(2600, TYPE_NOTIFICATION.US_TET_6, TYPE_REPEAT.ONE_TIMES, notifyTet2025.notifyTet2024.N6TET);
        }
    }

    IEnumerator Init()
    {
        InitGameNotificationChanel();
        // GetTrackingData runs one second after the channels are registered.
        yield return new WaitForSeconds(1.0f);
        GetTrackingData();
    }

    void InitGameNotificationChanel()
    {
        //Chanel Local Noti
        var channel = new GameNotificationChannel(LocalChannel_US1, "Local Notification Channel 1", "Your channel description");
        var channel2 = new GameNotificationChannel(LocalChannel_Tet2024_US1, "Local Notification Tet2024 1", "Tet 2024 D0");
        var channel3 = new GameNotificationChannel(LocalChannel_Tet2024_US2, "Local Notification Tet2024 2", "Tet 2024 D3");
        var channel4 = new GameNotificationChannel(LocalChannel_Tet2024_US3, "Local Notification Tet2024 3", "Tet 2024 D7");
        var channel5 = new GameNotificationChannel(LocalChannel_Tet2024_US4, "Local Notification Tet2024 4", "Tet 2024 D10");
        var channel6 = new GameNotificationChannel(LocalChannel_Tet2024_US5, "Local Notification Tet2024 5", "Tet 2024 D11");
        var channel7 = new GameNotificationChannel(LocalChannel_Tet2024_US6, "Local Notification Tet2024 6", "Tet 2024 D3 Active");

        //Chanel Firebase Noti
        var channel8 = new GameNotificationChannel("firebase_channel_1", "Firebase Notification Channel 1", "Your channel description");

        // All eight channels are registered in one call; the ids the send paths use as Group must
        // be among them.
        manager.Initialize(channel, channel2, channel3, channel4, channel5, channel6, channel7, channel8);
    }

    private void CreateUserNotification(int id, TYPE_NOTIFICATION typeNoti, TYPE_REPEAT typeRepeat, List<NotificationDetails> notifications)
    {
        // A null list (for example an N?TET key absent from the JSON) is logged and skipped, not
        // thrown.
        if (notifications == null)
        {
            Debug.LogError("notifications is null");
            return;
        }

        var newNoti = new UserNotification();
        newNoti.id = id;
        newNoti.typeNotification = typeNoti;
        newNoti.typeRepeat = typeRepeat;

        for (var index = 0; index < notifications.Count; index++)
        {
            var notificationDetail = notifications[index];
            newNoti.notificationDetails.Add(notificationDetail);
        }
    }

    NotificationDetails GetNotificationDetails(List<NotificationDetails> userNotification)
    {
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count - 1. An empty list would give index 0 and throw, and the only caller checks Count
        // > 0 first.
        var index = UnityEngine.Random.Range(0, userNotification.Count);
        var notificationDetails = userNotification[index];

        // Content longer than 100 characters is cut to its first 101 and followed by "...": a
        // 150-character body becomes 104 characters. The change is written back into the shared
        // list entry.
        if (notificationDetails.content.Length > 100)
        {
            notificationDetails.content = notificationDetails.content.Substring(0, 101) + "...";
        }
        return notificationDetails;
    }

    public void GetTrackingData()
    {
        if (!string.IsNullOrEmpty(dataNotification))
        {
            // Returns -1 when no user id is saved, and the > 0 test then skips the event.
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            if (userId > 0)
            {
                UsingFirebaseAnalytic.instance.Class_DailyForVip_Open(userId.ToString());
            }
        }
    }

    public void SendRemindToStudyVIPClass()
    {
        if (Define.isPC())
        {
            return;
        }

        // The whole chain must be present with at least one entry; otherwise nothing is scheduled.
        if (APIRequest.instance.notifyMKT != null && APIRequest.instance.notifyMKT.notifyListMKT != null && APIRequest.instance.notifyMKT.notifyListMKT.US_1 != null && APIRequest.instance.notifyMKT.notifyListMKT.US_1.Count > 0)
        {
            var timePushFull = APIRequest.instance.notifyMKT.notifyListMKT.US_1[0].timePush;
            // Only the first entry's timePush sets the hour. It is read as "HH:mm", so "20:30"
            // gives hour 20 and minute 30.
            String[] timeStringHour = timePushFull.Split(':');

            var currentTime = System.DateTime.Now.ToLocalTime();
            DateTime notificationDatePush = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, int.Parse(timeStringHour[0]), int.Parse(timeStringHour[1]), 0, DateTimeKind.Local);

            // If today's slot has already passed (say it is 21:00 and the slot is 20:30), the
            // series starts tomorrow, so the first delivery is never in the past.
            if (currentTime > notificationDatePush)
            {
                notificationDatePush = notificationDatePush.AddDays(1);
            }

            // One randomly chosen message is used for all 30 days.
            var notificationDetail = GetNotificationDetails(APIRequest.instance.notifyMKT.notifyListMKT.US_1);
            // The data key is "us_1"; it is also what IsExistPendingNotification matches on.
            string intentData = GetDataNotifyByType(TYPE_NOTIFICATION.US_1);

            int countNotiChecked = 0;
            // With pending notifications, a day is skipped when one with the same key is already
            // due that date, so repeated calls only fill the gaps in the 30-day window.
            if (manager.PendingNotifications != null && manager.PendingNotifications.Count > 0)
            {
                PendingNotification[] pending = manager.PendingNotifications.ToArray();
                for (var index = 0; index < 30; index++)
                {
                    var notificationTime = notificationDatePush.ToLocalTime().AddDays(index);
                    if (!pending.Any(x => IsExistPendingNotification(x.Notification, intentData, notificationTime)))
                    {
                        countNotiChecked++;
                        // The ids are 1 to 30 by calendar date, so no two of the 30 scheduled
                        // days share an id.
                        SendNotification(GetNotifyChannelByType(TYPE_NOTIFICATION.US_1), (int)(notificationTime.Date.Ticks / TimeSpan.TicksPerDay % 30) + 1, notificationDetail.title, notificationDetail.content, notificationTime, intentData);
                    }
                }
            }
            else
            {
                {
                    // With nothing pending, all 30 days are scheduled.
                    for (var index = 0; index < 30; index++)
                    {
                        countNotiChecked++;
                        var notificationTime = notificationDatePush.ToLocalTime().AddDays(index);
                        SendNotification(GetNotifyChannelByType(TYPE_NOTIFICATION.US_1), (int)(notificationTime.Date.Ticks / TimeSpan.TicksPerDay % 30) + 1, notificationDetail.title, notificationDetail.content, notificationTime, intentData);
                    }
                }
            }

            // The create event fires only when at least one day was actually scheduled.
            if(countNotiChecked > 0)
            {
                int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                if (userId > 0)
                {
                    UsingFirebaseAnalytic.instance.Class_DailyForVip_Create(userId.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Matches on the data key and the calendar day only; the time of day is ignored.
    /// </summary>
    private bool IsExistPendingNotification(IGameNotification noti, string checkData, DateTime timePush)
    {
        if (noti == null)
        {
            return false;
        }

        // A null DeliveryTime turns into a null string, so Equals returns false and that entry
        // counts as no match.
        if (checkData.Equals(noti.Data) && timePush.ToString("yyyyMMdd").Equals(noti.DeliveryTime?.ToString("yyyyMMdd")))
        {
            return true;
        }
        return false;
    }

    private void SendNotification(string channelId, int notificationId, string title, string body, DateTime deliveryTime, string data)
    {
        // If the manager cannot create a notification, nothing is scheduled and no error is
        // raised.
        var notification = manager.CreateNotification();

        if (notification == null)
        {
            return;
        }

        notification.Group = channelId;
        notification.Id = notificationId;
        notification.Data = data;
        notification.Title = title;
        notification.Body = body;
        notification.DeliveryTime = deliveryTime;
        notification.ShouldAutoCancel = true;
        var notif = manager.ScheduleNotification(notification);
        // Reschedule is set on the value the manager returns from scheduling.
        notif.Reschedule = true;
    }

    private string GetNotifyChannelByType(TYPE_NOTIFICATION type)
    {
        // Every type maps to LocalChannel_US1, whichever branch runs.
        var channelId = LocalChannel_US1;

        switch (type)
        {
            case TYPE_NOTIFICATION.US_1:
                channelId = LocalChannel_US1;
                break;
            default:
                channelId = LocalChannel_US1;
                break;
        }

        return channelId;
    }

    private string GetDataNotifyByType(TYPE_NOTIFICATION type)
    {
        // The enum name lowercased, so US_TET_3 gives "us_tet_3". The duplicate checks compare
        // against this value.
        return type.ToString().ToLower();
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Each time the app regains focus, GetTrackingData runs again after half a second.
            StartCoroutine(DelayGetTrackingData());
        }
    }

    IEnumerator DelayGetTrackingData()
    {
        yield return new WaitForSeconds(0.5f);
        GetTrackingData();
    }

    public void CancelAllNotify()
    {
        if (Define.isPC())
        {
            return;
        }

        manager.CancelAllNotifications();
    }

    public void HandlerNotiTet2024()
    {
        if (Define.isPC())
        {
            return;
        }

        if (!APIRequest.instance.IsVIPClass())
        {
            return;
        }

        SendNotificationTet2024(TYPE_NOTIFICATION.US_TET_1);
        SendNotificationTet2024(TYPE_NOTIFICATION.US_TET_2);
        SendNotificationTet2024(TYPE_NOTIFICATION.US_TET_3);
        SendNotificationTet2024(TYPE_NOTIFICATION.US_TET_4);
        SendNotificationTet2024(TYPE_NOTIFICATION.US_TET_5);
        SendNotificationTet2024(TYPE_NOTIFICATION.US_TET_6);

        // Cleared after the six calls, so later calls in this session skip every send until
        // CancelNotificationTet2024 sets it again.
        isCanSendNotiTet2024 = false;
        // The saved flag is written only on the first run; later runs find YES and return before
        // writing.
        if (PlayerPrefs.GetString(DataInfo.KEY_SAVE_PUSH_NOTIFICATION_TET_2024, DataInfo.NO).Equals(DataInfo.YES))
        {
            return;
        }
        PlayerPrefs.SetString(DataInfo.KEY_SAVE_PUSH_NOTIFICATION_TET_2024, DataInfo.YES);
    }

    public void CancelNotificationTet2024()
    {
        if (Define.isPC())
        {
            return;
        }

        // When the event is switched off, this returns before anything is cancelled, and no new
        // batch is scheduled either.
        if (APIRequest.instance.dataConfig?.data?.configs?.FirstOrDefault(x => x.key.Equals("CYROTO_IS_ON_EVENT_TET2025"))?.value.Equals("OFF") == true)
        {
            return;
        }

        // Each id is a base from GetCountNotifiByTypeTet2024 plus the 1 that
        // SendNotificationTet2024 passes, for example 2100 + 1 = 2101.
        manager.CancelNotification(2101);
        manager.CancelNotification(2201);
        manager.CancelNotification(2301);
        manager.CancelNotification(2401);
        manager.CancelNotification(2501);
        manager.CancelNotification(2601);

        // The flag is set again first, because HandlerNotiTet2024 would otherwise skip every send.
        isCanSendNotiTet2024 = true;
        HandlerNotiTet2024();
    }

    void SendNotificationTet2024(TYPE_NOTIFICATION type)
    {
        // The gates run in this order: the batch flag, VIP status, the event switch, then the
        // parsed content.
        if (!isCanSendNotiTet2024)
        {
            return;
        }

        if (APIRequest.instance.IsVIPClass())
        {
            if (APIRequest.instance.dataConfig?.data?.configs?.FirstOrDefault(x => x.key.Equals("CYROTO_IS_ON_EVENT_TET2025"))?.value.Equals("OFF") == true)
            {
                return;
            }

            if (notifyTet2025 == null)
            {
                return;
            }

            NotificationDetails notificationDetail = new NotificationDetails();

            // The notification is created before the message is chosen, so a null result ends the
            // call without touching the lists.
            var notification = manager.CreateNotification();

            if (notification == null)
            {
                return;
            }

            switch (type)
            {
                case TYPE_NOTIFICATION.US_TET_1:
                    // Throws if the list is empty.
                    notificationDetail = notifyTet2025.notifyTet2024.N1TET[0];
                    break;
                case TYPE_NOTIFICATION.US_TET_2:
                    notificationDetail = notifyTet2025.notifyTet2024.N2TET[0];
                    break;
                case TYPE_NOTIFICATION.US_TET_3:
                    notificationDetail = notifyTet2025.notifyTet2024.N3TET[0];
                    break;
                case TYPE_NOTIFICATION.US_TET_4:
                    notificationDetail = notifyTet2025.notifyTet2024.N4TET[0];
                    break;
                case TYPE_NOTIFICATION.US_TET_5:
                    notificationDetail = notifyTet2025.notifyTet2024.N5TET[0];
                    break;
                case TYPE_NOTIFICATION.US_TET_6:
                    notificationDetail = notifyTet2025.notifyTet2024.N6TET[0];
                    break;
                default:
                    break;
            }

            // The base id for this type; the real id is this plus 1.
            var countNoti = GetCountNotifiByTypeTet2024(type);

            string date = string.Empty;
            DateTime deliveryTime;
            // Without config data the base time is now.
            if (APIRequest.instance.dataConfig?.data == null)
            {
                deliveryTime = DateTime.Now;
            }
            else
            {
                // The configured day and the message's timePush are joined into "yyyy-MM-dd
                // HH:mm:ss": a day value plus "20:00" gives that day at 20:00:00.
                if (APIRequest.instance.dataConfig?.data?.configs?.FirstOrDefault(x => x.key.Equals("CYROTO_DAYS_NOTI_TET_2025")) is NodeConfig dayStart)
                {
                    date = dayStart.value + " " + notificationDetail.timePush + ":00";
                }

                // If the key is missing, date stays empty, parsing fails, and the base time falls
                // back to now.
                var specifiedDate = ConvertStringtoDateTime(date);
                // Rebuilt with DateTimeKind.Local, because the parsed value has an unspecified
                // kind. Any fraction of a second is dropped.
                deliveryTime = new DateTime(specifiedDate.Year, specifiedDate.Month, specifiedDate.Day, specifiedDate.Hour, specifiedDate.Minute, specifiedDate.Second, DateTimeKind.Local); ;
            }

            int total_day = 0;
            // The day offsets from the base time are 0, 3, 7, 10 and 11 for US_TET_1 to US_TET_5.
            total_day = GetTotalDayByTypeTet2024(type, total_day);

            DateTime deliveryTimeRealThay;
            // US_TET_6 is counted from the current day, not from the configured start day.
            if (type == TYPE_NOTIFICATION.US_TET_6)
            {
                var currentTime = System.DateTime.Now;
                deliveryTimeRealThay = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 18, 30, 0, DateTimeKind.Local).AddDays(3); // Mỗi ngày lúc 18 30 cộng 3 ngày;
            }
            else
            {
                deliveryTimeRealThay = deliveryTime.AddDays(total_day);
            }

            string channelId = GetTetNotifyChannelByType(type);
            string data = GetDataNotifyByType(type);

            // Skips this message if one with the same key is already pending on the same calendar
            // day.
            if (manager.PendingNotifications != null && manager.PendingNotifications.Count > 0)
            {
                PendingNotification[] pending = manager.PendingNotifications.ToArray();
                var isExist = pending.Any(x => IsExistPendingNotification(x.Notification, data, deliveryTimeRealThay));
                if (isExist == false)
                {
                    SendNotification(notification, notificationDetail, data, countNoti, channelId, 1, deliveryTimeRealThay);
                }
            }
            else
            {
                SendNotification(notification, notificationDetail, data, countNoti, channelId, 1, deliveryTimeRealThay);
            }
        }
    }

    public void SendNotification(IGameNotification notification, NotificationDetails notificationDetails, string data, int countNotify, string group, int id, DateTime dateTime)
    {
        notification.Group = group;
        // The id is the sum of both, so 2300 + 1 gives 2301, which is the id
        // CancelNotificationTet2024 cancels.
        notification.Id = countNotify + id;
        notification.Data = data;
        notification.Title = notificationDetails.title;
        notification.Subtitle = notificationDetails.subTitle;
        notification.Body = notificationDetails.content;
        notification.DeliveryTime = dateTime;
        notification.ShouldAutoCancel = true;
        var notif = manager.ScheduleNotification(notification);
        notif.Reschedule = true;
    }

    int GetCountNotifiByTypeTet2024(TYPE_NOTIFICATION type)
    {
        // Base ids spaced 100 apart, one per event type; any other type gets 0.
        switch (type)
        {
            case TYPE_NOTIFICATION.US_TET_1:
                return 2100;
            case TYPE_NOTIFICATION.US_TET_2:
                return 2200;
            case TYPE_NOTIFICATION.US_TET_3:
                return 2300;
            case TYPE_NOTIFICATION.US_TET_4:
                return 2400;
            case TYPE_NOTIFICATION.US_TET_5:
                return 2500;
            case TYPE_NOTIFICATION.US_TET_6:
                return 2600;
            default:
                return 0;
        }
    }

    int GetTotalDayByTypeTet2024(TYPE_NOTIFICATION type, int total_day)
    {
        // Adds the type's day offset to the value passed in; the caller passes 0. A type that is
        // not listed leaves it unchanged.
        switch (type)
        {
            case TYPE_NOTIFICATION.US_TET_1:
                break;
            case TYPE_NOTIFICATION.US_TET_2:
                total_day += 3;
                break;
            case TYPE_NOTIFICATION.US_TET_3:
                total_day += 7;
                break;
            case TYPE_NOTIFICATION.US_TET_4:
                total_day += 10;
                break;
            case TYPE_NOTIFICATION.US_TET_5:
                total_day += 11;
                break;
            case TYPE_NOTIFICATION.US_TET_6:
                total_day += 3;
                break;
        }
        return total_day;
    }

    string GetTetNotifyChannelByType(TYPE_NOTIFICATION type)
    {
        string channelId;

        // Each event type has its own channel registered in InitGameNotificationChanel; an unknown
        // type falls back to the first event channel.
        switch (type)
        {
            case TYPE_NOTIFICATION.US_TET_1:
                channelId = LocalChannel_Tet2024_US1;
                break;
            case TYPE_NOTIFICATION.US_TET_2:
                channelId = LocalChannel_Tet2024_US2;
                break;
            case TYPE_NOTIFICATION.US_TET_3:
                channelId = LocalChannel_Tet2024_US3;
                break;
            case TYPE_NOTIFICATION.US_TET_4:
                channelId = LocalChannel_Tet2024_US4;
                break;
            case TYPE_NOTIFICATION.US_TET_5:
                channelId = LocalChannel_Tet2024_US5;
                break;
            case TYPE_NOTIFICATION.US_TET_6:
                channelId = LocalChannel_Tet2024_US6;
                break;
            default:
                channelId = LocalChannel_Tet2024_US1;
                break;
        }

        return channelId;
    }

    DateTime ConvertStringtoDateTime(string _time)
    {
        string dateString = _time;

        CultureInfo provider = CultureInfo.InvariantCulture;
        DateTimeStyles style = DateTimeStyles.None;
        // Only this exact pattern parses: "yyyy-MM-dd HH:mm" without seconds would fail.
        string dateFormat = "yyyy-MM-dd HH:mm:ss";

        if (DateTime.TryParseExact(dateString, dateFormat, provider, style, out DateTime result))
        {
            return result;
        }
        else
        {
            // Any parse failure, including an empty string, returns the current time rather than
            // throwing.
            return DateTime.Now;
        }
    }
}
