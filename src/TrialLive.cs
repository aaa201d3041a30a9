/*
 * Live class response shapes. DataGameLiveClass wraps one class's info plus its games, and
 * DataListInfoLiveClass wraps a list of infos. RankingLiveClass and ReactInfo use the same
 * resultCode, message and data envelope for ranks and reactions. InfolLiveClass is the shared info
 * record. NextLiveClassInfo and PreviousLiveClassInfo add no members, so they parse exactly like
 * it and differ only in type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

#region Info Live DTO
public class DataGameLiveClass
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public DataLiveClass data { get; set; } 
}
public class DataListInfoLiveClass
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public List<InfolLiveClass> data { get; set; }
}
public class DataLiveClass
{
    public InfolLiveClass info { get; set; }
    public List<Data> games { get; set; }
}

public class InfolLiveClass
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string imagePath { get; set; }
    public string videoPath { get; set; }
    public string videoPath2 { get; set; }
    /// <summary>
    /// playingTime is text here, while Liveclass holds the same name as an int.
    /// </summary>
    public string playingTime { get; set; }
    public int status { get; set; }
    public int num_star { get; set; }
    public int num_gift { get; set; }
    public string start_time_1st { get; set; }
    public string start_time_2nd { get; set; }
    public string end_time_1st { get; set; }
    public string end_time_2nd { get; set; }
    public string current_time { get; set; }
    public int live_index { get; set; }
    public int numReact { get; set; }
    public int view_type { get; set; }
    public int lesson_id { get; set; }
    public int sortType { get; set; }
    /// <summary>
    /// The commercial fields may be absent, leaving 0; startTimeCommercial and endTimeCommercial
    /// are ints, while the other times are strings.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public int isCommercial { get; set; }
    [JsonProperty(Required = Required.Default)]
    public int startTimeCommercial { get; set; }
    [JsonProperty(Required = Required.Default)]
    public int endTimeCommercial { get; set; }
}
public class BaseLiveClass
{
   
}
public class NextLiveClassInfo : InfolLiveClass
{
    
}


public class PreviousLiveClassInfo : InfolLiveClass
{
    
}
#endregion

#region Ranking Live Class
public class RankingLiveClass
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public List<DataRankingLiveClass> data { get; set; }
}

public class DataRankingLiveClass
{
    public int rank { get; set; }
    /// <summary>
    /// profileid is an int here, while Profile holds it as a string.
    /// </summary>
    public int profileid { get; set; }
    public string image { get; set; }
    public string name { get; set; }
}
#endregion

#region React Class Live
public class ReactInfo
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public DataReactInfo data { get; set; }
}

public class DataReactInfo
{
    /// <summary>
    /// list holds plain strings beside a separate number; nothing here ties number to list.Count.
    /// </summary>
    public List<string> list { get; set; }
    public int number { get; set; }
}
#endregion
