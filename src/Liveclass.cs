/*
 * Flat record of one live class: media paths, two start and end time windows kept as strings, star
 * and gift counts, and integer codes for type, status and view.
 */
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class Liveclass
{
    public int num_star { get; set; }
    public string imagePath { get; set; }
    public string pathSave { get; set; }
    /// <summary>
    /// All the times are strings, so parsing and comparing them is left to callers.
    /// </summary>
    public string end_time_1st { get; set; }
    public string videoPath2 { get; set; }
    public string description { get; set; }
    public int num_gift { get; set; }
    public int type { get; set; }
    public int duration { get; set; }
    public string videoPath { get; set; }
    public bool processed { get; set; }
    public string start_time_2nd { get; set; }
    public string name { get; set; }
    public string end_time_2nd { get; set; }
    public int unitId { get; set; }
    public int course { get; set; }
    public int id { get; set; }
    public int userType { get; set; }
    public string start_time_1st { get; set; }
    public int live_index { get; set; }
    public int status { get; set; }
    public int sortType { get; set; }
    public string current_time { get; set; }
    /// <summary>
    /// playingTime is an int here but a string in InfolLiveClass, so values moved between the two
    /// need conversion.
    /// </summary>
    public int playingTime { get; set; }
    public int view_type { get; set; }


}
