/// <summary>
/// Two identical shapes for a reply that carries only a message and a result code.
/// </summary>
public class Response
{
    public string message    { get; set; }
    public int     resultCode   { get; set; }
}

public class BaseResponse
{
    public string   message     { get; set; }
    public int      resultCode   { get; set; }
}
