/*
 * Serializable strings for the current part and lesson codes, a sticker URL and several keys and
 * version strings. The fields from versionAndroidReview onward start as empty strings rather than
 * null.
 */
using System;

[Serializable]
public class JalnenixKeyString
{
    public string part_Code;
    public string lesson_Code;
    public string IdlessonFinished;
    public string urlSticker;
    public string versionAndroidReview = String.Empty;
    public string keyShowLimitLession = String.Empty;
    public string keyGetSticker = String.Empty;
    public string keyShowReportCar = String.Empty;
    public string usingSwapPartL1Code = String.Empty;
    public string verisonSuggestApp = String.Empty;
    public string urlIxtaNixCall = String.Empty;


}
