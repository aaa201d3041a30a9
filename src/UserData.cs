/// <summary>
/// Plain value type of six strings; a default instance has all six set to null.
/// </summary>
public struct UserData
{
    public string fullName;
    public string phone;
    public string userName;
    public string password;
    public string email;
    public string address;
}
