/*
 * Sends the app's HTTP calls for ordering a package, loading theme and bundle data, deactivating
 * the account, uploading lesson points, saving stickers and reading user settings. Each method
 * builds a POST with UnityWebRequest, puts its data in form fields or request headers, awaits it
 * through UniTask and parses the JSON reply with Newtonsoft.Json. A resultCode of 1 marks success.
 * Most methods turn that into a bool, the order call reports through a callback, and the settings
 * call returns the raw body. User and profile ids are read from PlayerPrefs, and some replies are
 * stored in shared fields (themeInApp and static bundle holders) for other code to read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Cysharp.Threading.Tasks;

/**
 * Cac ham goi API cai dat trong game.
 */
public partial class APIRequest : MonoBehaviour {

    /// <summary>
    /// Posts an order form and reports the outcome through callback exactly once: a network failure
    /// passes the request error, a parsed reply passes the server message with true only for
    /// resultCode 1, and any exception from sending or parsing passes its message with false.
    /// </summary>
    public async UniTaskVoid order_package_level2_MHBL(string fullName, string phoneNumbers, string typeUser, System.Action<bool, string> callback)
    {
        // A missing stored user id becomes the text "-1", so the form is still sent.
        string uuid = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) + "";
        // The null-conditional chain yields an empty token if there is no instance, user info or
        // token, including an empty token list, so the request still reaches the callback.
        string token = APIRequest.instance?.userInfo?.access_token?.FirstOrDefault()?.token ?? "";
        WWWForm form = new WWWForm();
        // Parameters
        form.AddField("name", fullName);
        form.AddField("userid", uuid);   // Set your userUID here
        form.AddField("phone", phoneNumbers);
        form.AddField("typeuser", typeUser);
        form.AddField("packageid", "1");
        form.AddField("deviceid", deviceID);
        form.AddField("devicetype", deviceOS);
        form.AddField("token", token);
        form.AddField("version", Application.version);
        form.AddField("parentBirthday", "birthday");
        form.AddField("schoolName", "noname");
        form.AddField("type", "1");
        
        // The 15-second timeout turns a stalled connection into a failed request, which reaches
        // the callback through the error branch or the catch block.
        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_ORDER_PACKAGE_LEVEL_2_MHBL, form);
        uwr.timeout = 15;
        try
        {
            // Awaiting through UniTask throws UnityWebRequestException when the request does not
            // succeed, so the catch below usually receives those failures as well.
            await uwr.SendWebRequest();
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(uwr.error + LocalPathUtils.API_ORDER_PACKAGE_LEVEL_2_MHBL);
                callback(false, uwr.error);
            }
            else
            {
                var jsonResult = uwr.downloadHandler.text;
                Response result = new Response();
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(jsonResult);
                if (result.resultCode == 1)
                {
                    callback(true, result.message);
                }
                else
                {
                    callback(false, result.message);
                }
            }
        }
        catch (System.Exception e)
        {
            callback(false, e.Message);
        }
    }
    /// <summary>
    /// Fetches theme data into the themeInApp field and returns whether resultCode was 1. The field
    /// is overwritten with the parsed reply even when the code is not 1.
    /// </summary>
    public async UniTask<bool> GetTheme()
    {
        WWWForm form = new WWWForm();

        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_GET_THEME, form);
        
        uwr.SetRequestHeader("devicetype", deviceOS);
        
        // The exception is swallowed on purpose so that the error flags checked below decide the
        // result.
        try { await uwr.SendWebRequest(); } catch (UnityWebRequestException) { }
        
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_GET_THEME);
            return false;
        }

        var jsonResult = uwr.downloadHandler.text;
        // Null values in the reply leave the defaults of ThemeResponse in place, and unknown JSON
        // members do not cause an error.
        var settings = new Newtonsoft.Json.JsonSerializerSettings()
        {
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
            MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
        };
        themeInApp = new ThemeResponse();
        themeInApp = Newtonsoft.Json.JsonConvert.DeserializeObject<ThemeResponse>(jsonResult, settings);
        if (themeInApp.resultCode == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Static, and sends nothing unless a user id (0 or more) and a non-empty token are stored in
    /// PlayerPrefs. Both are sent as headers with an empty form body.
    /// </summary>
    public static async UniTask<bool> DeactiveAccount()
    {
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        if (userId < 0 || string.IsNullOrEmpty(token))
        {
            return false;
        }
        WWWForm form = new WWWForm();
        
        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_DEACTIVE_ACCOUNT, form);
            
        uwr.SetRequestHeader("userid", userId + "");
        uwr.SetRequestHeader("token", token);
        uwr.SetRequestHeader("product", "ixtanix");

        try { await uwr.SendWebRequest(); } catch (UnityWebRequestException) { }
            
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_DEACTIVE_ACCOUNT);
            return false;
        }

        Response result = new Response();
        var jsonResult = uwr.downloadHandler.text;
        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(jsonResult);
        if (result.resultCode == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// All data travels in request headers and the body is empty, so the caller must pass every id
    /// and the point already as strings. No timeout is set here.
    /// </summary>
    public async UniTask<bool> update_point(string profileid,string userid,string token,string levelid,string unitid,string lessonid,string partid,string point,string json, int stickerId)
    {
        using var uwr = new UnityWebRequest(LocalPathUtils.API_UP_POINT, "POST");
        uwr.downloadHandler = new DownloadHandlerBuffer();

        uwr.SetRequestHeader("profileid", profileid);
        uwr.SetRequestHeader("userid", userid);
        uwr.SetRequestHeader("token", token);
        
        uwr.SetRequestHeader("levelid", levelid);
        uwr.SetRequestHeader("unitid", unitid);
        uwr.SetRequestHeader("lessonid", lessonid);
        uwr.SetRequestHeader("partid", partid);
        uwr.SetRequestHeader("point", point);
        // Converts the steps JSON to ASCII with an empty replacement fallback, which drops every
        // character ASCII cannot encode instead of substituting one. For example,
        // "{\"a\":\"café\"}" becomes "{\"a\":\"caf\"}", so the header value holds only ASCII.
        json = System.Text.Encoding.ASCII.GetString(System.Text.Encoding.Convert(System.Text.Encoding.UTF8,System.Text.Encoding.GetEncoding(System.Text.Encoding.ASCII.EncodingName,new System.Text.EncoderReplacementFallback(string.Empty), new System.Text.DecoderExceptionFallback()),System.Text.Encoding.UTF8.GetBytes(json)));
        uwr.SetRequestHeader("steps", json);

        uwr.SetRequestHeader("userid", userid);
        // The stickerid header is added only for positive ids, so a value of 0 or less sends no
        // sticker.
        if (stickerId > 0)
        {
            uwr.SetRequestHeader("stickerid", stickerId + "");
        }
        uwr.SetRequestHeader("lang", GetLanguageString());
        
        try { await uwr.SendWebRequest(); } catch (UnityWebRequestException) { }
            
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_UP_POINT);
            return false;
        }

        ResponseMessage result;
        var jsonResult = uwr.downloadHandler.text;
        result = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseMessage>(jsonResult);
        if (result.resultCode == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Saves a sticker for the stored user and profile. Either id is sent as "-1" when it is
    /// missing, because no check is made before posting.
    /// </summary>
    public static async UniTask<bool> SaveStickerTetMHBL(int stickerId)
    {
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        WWWForm form = new WWWForm();
        form.AddField("userid", userId + "");
        form.AddField("profileid", profileId + "");
        form.AddField("stickerid", stickerId + "");

        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_SAVE_STICKER_TET_2024, form);
        
        try { await uwr.SendWebRequest(); } catch (UnityWebRequestException) { }
        
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_SAVE_STICKER_TET_2024);
            return false;
        }

        Response result = new Response();
        var jsonResult = uwr.downloadHandler.text;
        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(jsonResult);
        if (result.resultCode == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Same flow as SaveStickerTetMHBL but posts to the other sticker endpoint, and success still
    /// requires resultCode 1.
    /// </summary>
    public static async UniTask<bool> SaveStickerCny2025IxtaNix(int stickerId)
    {
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        WWWForm form = new WWWForm();
        form.AddField("userid", userId + "");
        form.AddField("profileid", profileId + "");
        form.AddField("stickerid", stickerId + "");

        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_SAVE_STICKER_TET_2025_IXTANIX, form);
        
        try { await uwr.SendWebRequest(); } catch (UnityWebRequestException) { }
        
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_SAVE_STICKER_TET_2025_IXTANIX);
            return false;
        }

        Response result = new Response();
        var jsonResult = uwr.downloadHandler.text;
        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(jsonResult);
        if (result.resultCode == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Fetches bundle data with a 5-second timeout. After resultCode 1, the same JSON is parsed a
    /// second time into the holder the current mode selects, and any successful reply returns true
    /// even when no holder is filled.
    /// </summary>
    public static async UniTask<bool> GetBundleCourseMHBL()
    {
        WWWForm form = new WWWForm();
        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_GET_BUNDLE_MHBL, form);
        uwr.timeout = 5;
        try { await uwr.SendWebRequest(); } catch (UnityWebRequestException) { }
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_GET_BUNDLE_MHBL);
            return false;
        }

        Response result;
        var jsonResult = uwr.downloadHandler.text;
        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(jsonResult);
        
        if (result.resultCode == 1)
        {
            // The flash-sale check comes first, so during a sale only FlashSale.bundleMHBL is
            // filled and the MHBLClass flags are not read.
            if (FlashSale.isFlashSale())
            {
                FlashSale.bundleMHBL = Newtonsoft.Json.JsonConvert.DeserializeObject<FlashSale.BundleMHBL>(jsonResult);
                return true;
            }
            else if (NonVipInstall.isNone())
            {
                // Exactly one of the two flags must be on. With both on or both off, nothing is
                // stored but true is still returned, for example IS_ON_MHBL_VER2 true and
                // IS_ON_MHBL_NORMAL_VER3 true.
                if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
                {
                    MHBLClass.bundleMHBL = Newtonsoft.Json.JsonConvert.DeserializeObject<MHBLClass.BundleMHBL>(jsonResult);
                }
                else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
                {
                    MHBLClass.bundleMHBLVersion3 = Newtonsoft.Json.JsonConvert.DeserializeObject<MHBLClass.BundleMHBL>(jsonResult);
                }

                return true;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Fetches class bundle data with a 5-second timeout. The result is stored only when
    /// CYROTO_USING_BUNDLE_MHBL_NORMAL is set, and resultCode 1 returns true either way.
    /// </summary>
    public static async UniTask<bool> GetBundleCourseMHBLClass()
    {
        WWWForm form = new WWWForm();
        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_GET_BUNDLE_MHBL_CLASS, form);
        uwr.timeout = 5;
        try { await uwr.SendWebRequest(); } catch (UnityWebRequestException) { }
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_GET_BUNDLE_MHBL_CLASS);
            return false;
        }

        Response result;
        var jsonResult = uwr.downloadHandler.text;
        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(jsonResult);
        
        if (result.resultCode == 1)
        {
            if (IxtaNix.JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL)
            {
                IxtaNix.JalnenixMHBLClass.bundleMHBL = Newtonsoft.Json.JsonConvert.DeserializeObject<IxtaNix.BundleMHBL>(jsonResult);
            }

            return true;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Returns the raw settings JSON. On a network or HTTP error, including the 3-second timeout,
    /// it returns an empty string instead, so callers treat "" as no settings.
    /// </summary>
    public async UniTask<string> GetUserSettings(string profileid,string token, string hash, string key)
    {
        WWWForm form = new WWWForm();
        using var uwr = UnityWebRequest.Post(LocalPathUtils.API_GET_USER_SETTING, form);
        
        uwr.SetRequestHeader("profileid", profileid);
        uwr.SetRequestHeader("token", token);
        uwr.SetRequestHeader("hash", hash);
        uwr.SetRequestHeader("key", key);
        uwr.SetRequestHeader("lang", GetLanguageString());
        uwr.timeout = 3;
        
        try
        {
            await uwr.SendWebRequest();
        }
        catch (UnityWebRequestException)
        {
        }
        
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error + LocalPathUtils.API_GET_USER_SETTING);
            return "";
        }
        // The body is returned without parsing, so resultCode is not checked here and any reply
        // the server sends with a success status passes through.
        return uwr.downloadHandler.text;
    }
}
