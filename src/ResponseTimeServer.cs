/// <summary>Reply of the server time route read by GetTimeServer: data.time.</summary>
public class ResponseTimeServer
{
    public int resultCode { get; set; }
    public ResponseTimeServerData data { get; set; }
}

public class ResponseTimeServerData
{
    public string time { get; set; }
}
