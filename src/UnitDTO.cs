/*
 * Lesson report response: LessonReportInfo carries word and sentence totals, an average point and
 * a rank, plus four SkillDetail lists (listens, speaks, reads, writes).
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

#region Express Lesson Report
public class LessonReport
{
    public LessonReportInfo data { get; set; }
    public int resultCode { get; set; }
}

public class LessonReportInfo
{
    public int totalWord { get; set; }
    public int totalSentence { get; set; }
    public float pointAvg { get; set; }
    public int rank { get; set; }
    public List<SkillDetail> listens { get; set; }
    public List<SkillDetail> speaks { get; set; }
    public List<SkillDetail> reads { get; set; }
    public List<SkillDetail> writes { get; set; }
    /// <summary>
    /// name may be absent and then stays null.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string name { get; set; }
}

public class SkillDetail
{
    /// <summary>
    /// Each detail pairs a text experience and content with a float point and two mp3 path strings.
    /// </summary>
    public string experience { get; set; }
    public string content { get; set; }
    public float point { get; set; }
    public string mp3OfUser { get; set; }
    public string mp3OfSystem { get; set; }
}
#endregion
