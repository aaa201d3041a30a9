using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Account-side services. LegacyApi holds the older account endpoints that APIRequest forwards to.
/// </summary>
public class ProfileService
{
    private static ProfileService instance;
    public static ProfileService Instance => instance ??= new ProfileService();

    public readonly ProfileLegacyApi LegacyApi = new ProfileLegacyApi();
}

public class ProfileLegacyApi
{
    /// <summary>
    /// Asks whether the account uses a B2B code. Nothing reads the answer yet.
    /// </summary>
    public async UniTask CheckUsingCodeB2B(string accountid)
    {
        WWWForm form = new WWWForm();
        form.AddField("accountid", accountid);
        await Send(LocalPathUtils.API_CHECK_USING_CODE_B2B, form);
    }

    /// <summary>
    /// Loads the MHBL offer list into api.mhblData; a failed request leaves it as it was.
    /// </summary>
    public async UniTask GetMHBLConfiguration(APIRequest api)
    {
        string json = await Send(LocalPathUtils.API_LIST_DATA_MHBL, new WWWForm());
        if (!string.IsNullOrEmpty(json))
        {
            api.mhblData = JsonConvert.DeserializeObject<MHBLData>(json);
        }
    }

    public async UniTask SaveTypeUser(string userId, string typeUser, string typeGate)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", userId);
        form.AddField("typeUser", typeUser);
        form.AddField("typeGate", typeGate);
        await Send(LocalPathUtils.API_SAVE_TYPE_USER, form);
    }

    /// <summary>
    /// Posts the form and returns the body, or null on a network or HTTP error.
    /// </summary>
    private static async UniTask<string> Send(string url, WWWForm form)
    {
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            www.SetRequestHeader("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
            try
            {
                await www.SendWebRequest();
            }
            catch (UnityWebRequestException ex)
            {
                Debug.Log(ex.Message);
                return null;
            }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + url);
                return null;
            }
            return www.downloadHandler.text;
        }
    }
}
