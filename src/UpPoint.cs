/*
 * Score upload shape: steps maps a key to StepInfo, which holds point, time, game type and a
 * per-round map of content and point.
 */
using System.Collections.Generic;

public class UpPoint
{
    public Dictionary<string, StepInfo> steps { get; set; }
}

public class StepInfo
{
    public float point { get; set; }
    public float time { get; set; }
    public string typeGame { get; set; }
    public string rateTimeOut { get; set; }
    public Dictionary<string, InfoPerRound> result { get; set; }
}

public class InfoPerRound
{
    public string content { get; set; }
    public float point { get; set; }
}
