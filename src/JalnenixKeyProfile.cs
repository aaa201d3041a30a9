/*
 * Serializable profile identity and token strings plus separate VIP day counts for general, class,
 * math and story access.
 */
using System;

using UnityEngine;
[Serializable]
public class JalnenixKeyProfile
{
    public string deviceId;
    public string userId;
    public string token;
    public string profileid;
    public int vipDay;
    public int vipDayClass;
    public int vipDayMath;
    public int vipDayStory;
}
