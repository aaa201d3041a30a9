/*
 * Contract for saving pending notifications and restoring them; Deserialize takes a platform and
 * returns IGameNotification items rather than PendingNotification.
 */
using System.Collections.Generic;

namespace NotificationSamples
{
    public interface IPendingNotificationsSerializer
    {
        void Serialize(IList<PendingNotification> notifications);
        IList<IGameNotification> Deserialize(IGameNotificationsPlatform platform);
    }
}
