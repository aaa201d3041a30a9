/*
 * Response giving a level id and week index; either may be absent, leaving 0.
 */
using Newtonsoft.Json;

public class WeekIndexByLevel
{
    public string message { get; set; }
    public int resultCode { get; set; }
    public WeekIndexInfo data { get; set; }
}

public class WeekIndexInfo
{
    [JsonProperty(Required = Required.Default)]
    public int levelId { get; set; }
    [JsonProperty(Required = Required.Default)]
    public int weekIndex { get; set; }
}
