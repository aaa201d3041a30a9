/*
 * Generic form of a notification platform that creates, schedules and returns notifications as a
 * concrete type constrained to IGameNotification.
 */
namespace NotificationSamples
{
    public interface IGameNotificationsPlatform<TNotificationType> : IGameNotificationsPlatform
        where TNotificationType : IGameNotification
    {
        TNotificationType CreateNotification();
        void ScheduleNotification(TNotificationType notification);
        TNotificationType GetLastNotification();
    }
}
