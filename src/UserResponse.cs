/*
 * User account response. UserInfo carries the account's MainInfo, its ProfileInfo list and its
 * Profile tokens, plus a message and result code. MainInfo nests DataPack, which holds four
 * package records of identical shape, and ClassCurrentInfo with the current level, week and unit.
 * Strings marked Required.Default may be missing and then stay null. PackageProduct is a separate
 * Serializable record with public fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

#region User Info Respone from Server
public class UserInfo
{
    public MainInfo info { get; set; }
    public List<ProfileInfo> users { get; set; }
    public List<Profile> access_token { get; set; }
    public string message { get; set; }
    public int resultCode { get; set; }
}

public class ClassCurrentInfo
{
    public int currentLevel { get; set; }
    /// <summary>
    /// startTime is a long here, while CurrentLevelAndWeek holds it as a string.
    /// </summary>
    public long startTime { get; set; }
    public int weekIndex { get; set; }
    public int week { get; set; }
    public int currentUnit { get; set; }
    public string currentUnitName { get; set; }
    public string currentUnitNameVi { get; set; }
}

public class MainInfo
{
    public int id { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string username { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string phone { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string password { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string full_name { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string email { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string address { get; set; }
    /// <summary>
    /// devices is a single string here, while DataListDevice holds devices as a list of records.
    /// </summary>
    public string devices { get; set; }
    public int status { get; set; }
    /// <summary>
    /// Separate day counts per product; each DataPack record also has remainDay, and nothing here
    /// keeps the two in step.
    /// </summary>
    public int days_vip { get; set; }
    public int days_code { get; set; }
    public int days_vip_math { get; set; }
    public int days_vip_story { get; set; }
    public int days_vip_class { get; set; }
    [JsonProperty(Required = Required.Default)]
    public bool is_allow_buy_renretec { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string active_state { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string attach_phone { get; set; }
    /// <summary>
    /// is_voucher is a string, not a bool, so checks on it compare text.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string is_voucher { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string active_code { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string voucher_id { get; set; }
    public int phone_validated { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string typeUser { get; set; }
    public DataPack data { get; set; }
    public ClassCurrentInfo class_current_info { get; set; }
}

public class DataPack
{
    /// <summary>
    /// The four records below are separate types with identical members, so code cannot handle them
    /// through one common type.
    /// </summary>
    public int noOfDays { get; set; }
    public int daysPackage{ get; set; }

    public BABI BABI { get; set; }
    public BABI_CLASS BABI_CLASS { get; set; }
    public BABIMATHS BABIMATHS { get; set; }
    public BABISTORY BABISTORY { get; set; }
}
public class BABIMATHS
{
    public long startTime { get; set; }
    public long endTime { get; set; }
    /// <summary>
    /// Only BABIMATHS marks lastTimeActivePackagePaid this way; when absent it stays 0.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public long lastTimeActivePackagePaid { get; set; }
    public string code { get; set; }
    public string product { get; set; }
    public string course { get; set; }
    public int remainDay { get; set; }
    public int userType { get; set; }

}
public class BABISTORY
{
    public long startTime { get; set; }
    public long endTime { get; set; }
    public long lastTimeActivePackagePaid { get; set; }
    public string code { get; set; }
    public string product { get; set; }
    public string course { get; set; }
    public int remainDay { get; set; }
    public int userType { get; set; }
}
public class BABI
{
    public long startTime { get; set; }
    public long endTime { get; set; }
    public long lastTimeActivePackagePaid { get; set; }
    public string code { get; set; }
    public string product { get; set; }
    public string course { get; set; }
    public int remainDay { get; set; }
    public int userType { get; set; }
}
public class BABI_CLASS
{
    public long startTime { get; set; }
    public long endTime { get; set; }
    public long lastTimeActivePackagePaid { get; set; }
    public string code { get; set; }
    public string product { get; set; }
    public string course { get; set; }
    public int remainDay { get; set; }
    public int userType { get; set; }
}

/// <summary>
/// Public fields under Serializable, so Unity's serializer and JsonUtility can handle it;
/// lastTimeActiveConvert and daysTimeAfterActive are not computed here.
/// </summary>
[System.Serializable]
public class PackageProduct
{
    public string product;
    public long lastTimeActive;
    public string lastTimeActiveConvert;
    public double daysTimeAfterActive;
}

public class ProfileInfo
{
    public int id { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string profile_name { get; set; }
    public string avatar { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string birthday { get; set; }
    /// <summary>
    /// gender defaults to 0 when absent; level is a string while starting_level is an int.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public int gender { get; set; }
    public string level { get; set; }
    public int status { get; set; }
    public int account_id { get; set; }
    public string created_at { get; set; }
    public string updated_at { get; set; }
    public int starting_level { get; set; }
}
#endregion
