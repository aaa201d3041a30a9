/*
 * Data classes that hold a math lesson report: a wrapper with message, result code and data, whose
 * data carries a lesson summary, a list of parts, a list of speaking items and a teacher comment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using static DataManager;
using Newtonsoft.Json;
using Cysharp.Threading.Tasks;
using static UserInfo;

public class MathReportInfo
{
    public string message { get; set; }
    public DataReportInfo data { get; set; }
    public int resultCode { get; set; }
}

public class DataReportInfo
{
    public LessonInfoReport lesson { get; set; }
    public List<PartReportInfo> parts { get; set; }
    public List<SpeakInfo> speaks { get; set; }
    public string comment { get; set; }
}

public class LessonInfoReport
{
    public int id { get; set; }
    public string name { get; set; }
    public string skills { get; set; }
    public string target { get; set; }
    public string wordbook { get; set; }
    /// <summary>
    /// An average score out of 100; MathLessonReport sets the bar color and a 1 to 3 star count
    /// from it.
    /// </summary>
    public int pointMedium { get; set; }
    /// <summary>
    /// Shown plus one, so 0 displays as day 1.
    /// </summary>
    public int numberdate { get; set; }
}

public class PartReportInfo
{
    public int id { get; set; }
    public string name { get; set; }
    public int position { get; set; }
    public string point { get; set; }
    public string target { get; set; }
}

public class SpeakInfo
{
    public string name { get; set; }
    /// <summary>
    /// A relative path; MathLessonReport puts LocalPathUtils.domain in front of it to build the
    /// audio URL.
    /// </summary>
    public string mp3OfSystem { get; set; }
}
