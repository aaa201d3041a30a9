/// <summary>
/// Reply of the SollaBex (TH) login: it carries result_code instead of resultCode.
/// </summary>
public class SollaBexResponse
{
    public string message { get; set; }
    public int result_code { get; set; }
}
