/*
 * The JSON shape that is deserialized from contentNotifyTet2025.
 */
using System.Collections.Generic;

public class NotifyTet2024
{
    public NotifyListTet2025 notifyTet2024 { get; set; }
    public int resultCode { get; set; }
}

public class NotifyListTet2025
{
    /// <summary>
    /// SendNotificationTet2024 uses only the first entry of each list, so an empty list throws
    /// there.
    /// </summary>
    public List<NotificationDetails> N1TET { get; set; }
    public List<NotificationDetails> N2TET { get; set; }
    public List<NotificationDetails> N3TET { get; set; }
    public List<NotificationDetails> N4TET { get; set; }
    public List<NotificationDetails> N5TET { get; set; }
    public List<NotificationDetails> N6TET { get; set; }
}
