// Stand-in for the Unity Mobile Notifications sample (NotificationSamples): a manager that records scheduled notifications in memory; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NotificationSamples
{
    public interface IGameNotification
    {
        int? Id { get; set; }
        string Title { get; set; }
        string Body { get; set; }
        string Subtitle { get; set; }
        string Data { get; set; }
        string Group { get; set; }
        int? BadgeNumber { get; set; }
        bool ShouldAutoCancel { get; set; }
        DateTime? DeliveryTime { get; set; }
    }

    public interface IGameNotificationsPlatform
    {
        IGameNotification CreateNotification();
    }

    public struct GameNotificationChannel
    {
        public readonly string Id, Name, Description;
        public GameNotificationChannel(string id, string name, string description) { Id = id; Name = name; Description = description; }
    }

    public class RecordedNotification : IGameNotification
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Subtitle { get; set; }
        public string Data { get; set; }
        public string Group { get; set; }
        public int? BadgeNumber { get; set; }
        public bool ShouldAutoCancel { get; set; }
        public DateTime? DeliveryTime { get; set; }
    }

    /// <summary>Scheduling records the notification (replacing one with the same Id); a notification whose time has passed leaves the pending list.</summary>
    public class GameNotificationsManager : MonoBehaviour
    {
        int nextId = 1;
        public List<PendingNotification> PendingNotifications { get; } = new List<PendingNotification>();

        public List<GameNotificationChannel> Channels { get; } = new List<GameNotificationChannel>();
        public bool Initialized { get; private set; }
        /// <summary>
        /// Only stores the channels and sets Initialized. The sample's manager also creates the
        /// Android or iOS platform and registers the channels with it.
        /// </summary>
        public void Initialize(params GameNotificationChannel[] channels) { Channels.AddRange(channels); Initialized = true; }

        /// <summary>
        /// Always a RecordedNotification, whereas the sample's manager gets the Android or iOS
        /// notification type from its platform.
        /// </summary>
        public IGameNotification CreateNotification() => new RecordedNotification();

        public PendingNotification ScheduleNotification(IGameNotification notification)
        {
            if (notification == null) throw new ArgumentNullException(nameof(notification));
            if (!Initialized) throw new InvalidOperationException("Must call Initialize() first.");
            if (!notification.Id.HasValue) notification.Id = nextId++;
            PendingNotifications.RemoveAll(p => p.Notification.Id == notification.Id);
            var pending = new PendingNotification(notification);
            PendingNotifications.Add(pending);
            return pending;
        }

        public void CancelNotification(int notificationId) => PendingNotifications.RemoveAll(p => p.Notification.Id == notificationId);
        public void CancelAllNotifications() => PendingNotifications.Clear();

        void Update() => PendingNotifications.RemoveAll(p => p.Notification.DeliveryTime is DateTime t && t <= DateTime.Now);
    }
}
