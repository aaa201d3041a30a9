/*
 * Response giving a week index, current level and start time; each may be absent, leaving 0, 0 or
 * null. startTime is a string here.
 */
using Newtonsoft.Json;
public class UserCurrentWeek
{
    public string message { get; set; }
    public int resultCode { get; set; }
    public CurrentLevelAndWeek data { get; set; }
}

public class CurrentLevelAndWeek
{
    [JsonProperty(Required = Required.Default)]
    public int weekIndex { get; set; }
    [JsonProperty(Required = Required.Default)]
    public int currentLevel { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string startTime { get; set; }
}
