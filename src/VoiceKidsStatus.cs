/// <summary>
/// VoiceKidsAPIData.status codes; 0 is a scored result (any other code is an error).
/// </summary>
public static class VoiceKidsStatus
{
    public const int Succes = 0;
}
