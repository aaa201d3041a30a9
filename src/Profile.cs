/// <summary>
/// Pairs a profile id with a token; UserInfo lists these under access_token.
/// </summary>
public class Profile
{
    public string profileid { get; set; }
    public string token { get; set; }
}
