/// <summary>The gender field sent to the server and the PlayerPrefs key that keeps it.</summary>
public static class GenderUsers
{
    public const string GENDER_PARAMS = "gender";
    public const string GENDER = "gender";
}
