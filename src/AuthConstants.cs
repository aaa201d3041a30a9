/// <summary>Header names of the authenticated routes.</summary>
public static class AuthConstants
{
    public const string AUTHORIZATION = "Authorization";
}
