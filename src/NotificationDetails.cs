/*
 * One push message: title, subtitle, body text and a timePush read as "HH:mm".
 */
using System;

[Serializable]
public class NotificationDetails
{
    public string title;
    public string subTitle;
    public string content;
    public string timePush;
}
