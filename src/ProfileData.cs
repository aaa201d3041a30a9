/// <summary>
/// Groups one profile's identifiers and display fields into a value type.
/// </summary>
public struct ProfileData
{
    public string profileid;
    public string token;
    public string avatarPath;
    public string name;
    public string birthday;
    public int gender;
}
