/// <summary>
/// Wraps a server time reply whose data node carries the time as a string.
/// </summary>
public class TimeCurrentServer
{
    public string current_time { get; set; }
}

public class TimeCurrentInfo
{
    public TimeCurrentServer data { get; set; }
}
