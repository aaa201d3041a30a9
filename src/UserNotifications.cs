/*
 * Data shapes for notification content. NotifyMKT and NotifyList match the JSON read into
 * APIRequest.instance.notifyMKT, and UserNotification groups messages under an id and type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserNotifications
{
    public List<UserNotification> userNotifications = new List<UserNotification>();
}

public class NotifyMKT
{
    public NotifyList notifyListMKT { get; set; }
    public int resultCode { get; set; }
}

[Serializable]
public class UserNotification
{
    public int id;
    public TYPE_NOTIFICATION typeNotification;
    public TYPE_REPEAT typeRepeat;
    /// <summary>
    /// Starts as an empty list, so entries can be added without a null check.
    /// </summary>
    public List<NotificationDetails> notificationDetails = new List<NotificationDetails>();
    public bool isSendFirst;
}

public class NotifyList
{
    /// <summary>
    /// SendRemindToStudyVIPClass takes the hour from the first entry and picks the message text at
    /// random from all of them.
    /// </summary>
    public List<NotificationDetails> US_1 { get; set; }
}
