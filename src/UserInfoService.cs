/// <summary>
/// Refreshes the signed-in user's profile (APIRequest.profileUser) from the server.
/// </summary>
public class UserInfoService
{
    private static UserInfoService instance;
    public static UserInfoService Instance => instance ??= new UserInfoService();

    public void GetUserInfo()
    {
        if (APIRequest.instance != null)
        {
            APIRequest.instance.StartCoroutine(APIRequest.instance.ApiProfileUser(_ => { }));
        }
    }
}
