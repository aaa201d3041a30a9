/*
 * Defines three response shapes: the user profile, the swap-part configuration and the in-game
 * permission list, each with a resultCode beside its data. Many members carry Newtonsoft
 * JsonProperty with Required.Default, so deserialization still succeeds when such a member is
 * missing, and the property keeps its default or initializer value. The profile nests per-level
 * progress dictionaries, weekly and overall statistics, live-class numbers, sticker lists and
 * event data. SpecialPackageLevel2.InitDataPackage2 reads days_finish_package_level2 from it to
 * decide whether the package popup flag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

#region Get Profile

public class ProfileUser
{
    public ProfileUserInfo data { get; set; }

    public int resultCode { get; set; }
    /// <summary>
    /// A response may omit is_tutor without failing deserialization; the property then stays 0.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int is_tutor { get; set; }
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string level_tutor { get; set; }

    public int days_complete_l1_cyroto { get; set; }
    public bool is_finish_form3_cyroto { get; set; }

    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int days_register_mhbl_math { get; set; }
    public int days_register_mhbl_cyroto { get; set; }
    public int days_register_mhbl_flashsale { get; set; }
    public int day_register_mhbl_renretec { get; set; }
    public bool is_age_correct_in_range { get; set; }
    
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int days_finish_package_level2 { get; set; }

    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public bool is_package_level2 { get; set; } = false;
    /// <summary>
    /// Flow nonephone mới cho học viên được tạo sau 2025
    /// </summary>
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public bool is_new_class_version_over_2025 { get; set; } = false;

    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public bool is_updated_class_gender { get; set; } = false;
    public bool is_updated_gender { get; set; } // NEW_FLOW_UPDATE_GENDER 2024
    public bool is_flow_nonephone { get; set; }
    public TetEvent2024 event_stickers_tet { get; set; }
    public TetEvent2024 event_stickers_tet_babi_class_2025 { get; set; }
    public L1New_GenderInfo gender_class_info { get; set; }
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int days_register_package_special { get; set; }
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public bool is_buy_package_special { get; set; }

    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public bool is_flow_math_business { get; set; } = false;
}

public class ProfileUserInfo
{
    /// <summary>
    /// These dictionaries are left null when the member is absent, so check before indexing. Their
    /// string keys come straight from the response.
    /// </summary>
    public Dictionary<string, LevelInfo> levelInfos { get; set; }
    public Dictionary<string, LevelInfo> levelInfosMath { get; set; }
    public Dictionary<string, LevelInfo> levelInfosClass { get; set; }
    public LastweekStatistical lastweekStatistical { get; set; }
    public ProfileStatistical profileStatistical { get; set; }
    public LiveClassInfo liveClassInfo { get; set; }
    public List<string> unlockedStickers { get; set; }
    public List<string> eventStickers { get; set; }
    public string name { get; set; }
}

public class LevelInfo
{
    public List<string> lessonFinished { get; set; }
    /// <summary>
    /// Typed as object, so Newtonsoft fills it with whatever JSON kind arrives, such as a long, a
    /// double, a string or a JToken. Convert the value before doing arithmetic with it.
    /// </summary>
    public object pointAvg { get; set; }
    public object listen { get; set; }
    public object speak { get; set; }
    public object read { get; set; }
    public object write { get; set; }
    public Dictionary<string, object> unitPoints { get; set; }
    public Dictionary<string, float> lessonPoints { get; set; }
    public Dictionary<string, float> partPoints { get; set; }
    public int totalWordLearned { get; set; }
    public int totalWordOfLevel { get; set; }
    public bool isFinishedLevel { get; set; }
}

public class LastweekStatistical
{
    public List<string> lessonFinished { get; set; }
    public int totalWordLearned { get; set; }
    public int totalSentenceLearned { get; set; }
}

public class ProfileStatistical
{
    public List<string> lessonFinished { get; set; }
    public int totalWordLearned { get; set; }
    public int totalSentenceLearned { get; set; }
}

public class LiveClassInfo
{
    public Dictionary<string, int> numGamesFinished { get; set; }
    public Dictionary<string, float> avgPoints { get; set; }
}

public class IsFinishedLevel
{
    public int level { get; set; }
    public int idLv { get; set; }
    public bool isFinished { get; set; }
}

public class TetEvent2024
{
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int numberEventDay { get; set; }
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int totalEventSticker { get; set; }
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public List<int> dataEvent { get; set; }
}

public class L1New_GenderInfo
{
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int gender { get; set; }
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string flow { get; set; }
}
#endregion
#region Swap Part

public class SwapPartConfig 
{
    public string message { get; set; }
    public int resultCode { get; set; }
    /// <summary>
    /// Read as data[outerKey][innerKey], which yields a list of SwapActionInfo, each pairing a
    /// currentFlow with its action list. Indexing a missing key at either level throws
    /// KeyNotFoundException, so TryGetValue avoids that.
    /// </summary>
    public Dictionary<string, Dictionary<string, List<SwapActionInfo>>> data { get; set; }
}

public class SwapActionInfo 
{
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string currentFlow {get;set;}
    public List<SwapActionDetail> action {get;set;}
}

public class SwapActionDetail
{
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string type {get;set;}
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string nextFLow {get;set;}
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string imgThumb {get;set;}
}
#endregion

#region List Permission Game

public class ListPermissionInGame
{
    public string message { get; set; }
    public int resultCode { get; set; }
    /// <summary>
    /// Maps a string key to a StepPermissionDetail whose Permission list holds plain strings. The
    /// dictionary is null if the response omits data.
    /// </summary>
    public Dictionary<string , StepPermissionDetail> data { get; set; }
}

public class StepPermissionDetail
{
    public List<string> Permission { get ; set ; }
}
#endregion
