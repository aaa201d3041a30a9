/*
 * Sends the app's HTTP requests for sign-up, password reset, speaking results, progress, tracking,
 * themes, bundles, banners, shop and week data, and holds local checks for level progress and VIP
 * state. Most requests follow one shape: build a WWWForm or JSON body, send it with
 * UnityWebRequest, treat isNetworkError or isHttpError as failure, and otherwise parse the reply
 * with Newtonsoft.Json into a field of this class or into a manager singleton. Identity comes from
 * PlayerPrefs: registration writes the user id, profile id and token there, and most later
 * requests read them back. Some results feed each other: TaskGetAllFlow stores the flow that
 * TaskUpdateFlowNonePhone sends, the lesson overview and list-game requests fill dataLevelMath
 * that GetIdNextLvMath and GetCountLevelCompleteMath read, and a successful package order starts
 * the class bundle download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Lean.Localization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public partial class APIRequest : MonoBehaviour
{
    /// <summary>
    /// Registers an account from username, password, confirmation, phone, user id, token and email,
    /// with the lang header from GetLanguageString. The callback gets (code, message, hasPhone):
    /// code 0 with Unity's error text on transport failure, 1 on success, or the server's
    /// resultCode otherwise. hasPhone is true only on success when the returned info has a
    /// non-empty phone.
    /// </summary>
    public IEnumerator ApiRegisterUserIndo(string userName, string password, string rePassword, string phoneNumbers, string token, int userID, string email, Action<int, string, bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", userName);
        form.AddField("password", password);
        form.AddField("confirmPassword", rePassword);
        form.AddField("phone", phoneNumbers);
        form.AddField("userid", userID.ToString());
        form.AddField("token", token);
        form.AddField("email", email);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_REGISTER_USER_INDO, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            // A failed connection or a non-2xx status lands here and the body is not parsed, so
            // callers see code 0 with Unity's error text rather than a server message.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_REGISTER_USER_INDO);
                callback.Invoke(0, www.error, false);
            }
            else
            {
                var result = new Response();
                var value = www.downloadHandler.text;
                // The same text is parsed twice: first as a Response to read resultCode and
                // message, then, only on success, as a UserInfo.
                result = JsonConvert.DeserializeObject<Response>(value);
                if (result.resultCode == 1)
                {
                    // DeleteAll wipes every stored preference, not only the login keys, and must
                    // run before the three Set calls below, otherwise the new user id, profile id
                    // and token would be erased with the rest.
                    PlayerPrefs.DeleteAll();
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(value);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    // The first entry of users and of access_token is taken as the active profile
                    // and token, so a success reply must carry at least one of each.
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);

                    if(string.IsNullOrEmpty(userInfo.info.phone)) callback.Invoke(1, result.message,false);
                    else callback.Invoke(1, result.message,true);
                    
                }
                else
                {
                    callback.Invoke(result.resultCode, result.message, false);
                }
            }
        }
    }

    /// <summary>
    /// Asks the server to start a password reset for an email or phone typed by the user. The
    /// callback receives (ok, message, input): on success the original input is handed back so the
    /// caller can show where the reset went; on any failure the third argument is an empty string.
    /// </summary>
    public IEnumerator ApiForgotPasswordIndo(string input, Action<bool,string, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("emailOrPhone", input);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_FORGOT_PASSWORD_INDO, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_FORGOT_PASSWORD_INDO);
                // Transport errors pass Unity's error text in the message slot, the same slot a
                // server refusal uses.
                callback.Invoke(false,www.error,"");
            }
            else
            {
                var result = new Response();
                result = JsonConvert.DeserializeObject<Response>(www.downloadHandler.text);
                if (result.resultCode == 1)
                {
                    callback.Invoke(true, result.message, input);
                }
                else
                {
                    callback.Invoke(false, result.message, "");
                }
            }
        }
    }
    
    /// <summary>
    /// Sends recognised speech text and a session id as JSON with the bearer token and returns the
    /// raw reply body. On any failure the empty string set at the start is returned, so callers
    /// must treat "" as no answer. Token and profile id are read from PlayerPrefs at call time.
    /// </summary>
    public async UniTask<string> ApiVoiceKidsV2(string resultText, string sessionId)
    {
        var value = "";
        string accessToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN);
        // isreset is always sent as -1 from this method; it is not a parameter.
        int stateReset = -1;
        int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID);
        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_VOICE_SERVICE_V2, "POST"))
        {
            {
                var json = new
                {
                    input = resultText,
                    sessionId = sessionId,
                    isreset = stateReset,
                    profileid = profileId
                };
                www.SetRequestHeader("Content-Type", "application/json; charset=utf-8");
                www.SetRequestHeader("Authorization", $"Bearer {accessToken}");
                www.SetRequestHeader("lang", GetLanguageString());
                // The anonymous object is serialised by Newtonsoft, so the JSON keys are exactly
                // the property names above, e.g.
                // {"input":"hello","sessionId":"s1","isreset":-1,"profileid":42}.
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(json));
                www.uploadHandler = new UploadHandlerRaw(body);
                www.downloadHandler = new DownloadHandlerBuffer();
                
                // UniTask's await on a UnityWebRequest throws UnityWebRequestException for network
                // and HTTP errors; the empty catch turns that into a fall-through so the
                // isNetworkError/isHttpError check below decides the outcome instead of the
                // exception escaping.
                try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error + LocalPathUtils.API_VOICE_SERVICE_V2);
                }
                else
                {
                    value = www.downloadHandler.text;
                    Debug.Log($"{LocalPathUtils.API_VOICE_SERVICE_V2} : Upload complete! " + value);
                    // Resumes on Unity's main thread before returning, so the awaiting caller
                    // continues there.
                    await UniTask.SwitchToMainThread();
                }
            }

            return value;
        }
    }

    /// <summary>
    /// Saves one speaking result as a JSON body with the bearer token: target text, a link to the
    /// recorded file, the level, lesson, part and step ids, score, raw score and an id. It is
    /// fire-and-forget (UniTaskVoid), so the caller gets no result; on success the user info is
    /// refetched through UserInfoService.
    /// </summary>
    public async UniTaskVoid ApiSaveInfoISpeak(string resultText, string urlFile, string levelid, string lessonid, string partid, string stepid, int point, int point_raw, string id, string dataString)
    {
        string accessToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN);
        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_SAVE_INFO_ISPEAK, "POST"))
        {
            {
                var json = new
                {
                    target = resultText,
                    profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID),
                    link = urlFile,
                    id = id,
                    levelid =levelid,
                    lessonid = lessonid,
                    partid = partid,
                    stepid = stepid,
                    point = point,
                    point_raw = point_raw
                };
                www.SetRequestHeader("Content-Type", "application/json; charset=utf-8");
                www.SetRequestHeader("Authorization", $"Bearer {accessToken}");
                www.SetRequestHeader("lang", GetLanguageString());

                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(json));
                www.uploadHandler = new UploadHandlerRaw(body);
                www.downloadHandler = new DownloadHandlerBuffer();

                await www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error + LocalPathUtils.API_SAVE_INFO_ISPEAK);
                }
                else
                {
                    var value = www.downloadHandler.text;
                    // The switch to the main thread comes before GetUserInfo so the refresh starts
                    // from Unity's main thread.
                    await UniTask.SwitchToMainThread();
                    UserInfoService.Instance.GetUserInfo();
                }
            }
        }
    }

    
    /// <summary>
    /// Registers a value-added-service sign-up with full name, phone, the source (sent under the
    /// key "order") and the stored account id. The callback gets true only when resultCode is 1;
    /// otherwise false with Unity's error text or the server message.
    /// </summary>
    public IEnumerator ApiRegisterVAS(string fullName, string phoneNumbers, string statusInOrOut, string source, Action<bool, string> callback)
    {
        // With no stored user id the default -1 is used, so the form carries "-1" as accountid
        // rather than omitting it.
        string userID = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        WWWForm form = new WWWForm();
        form.AddField("fullName", fullName);
        form.AddField("accountid", userID);
        form.AddField("phone", phoneNumbers);
        // statusInOut is left out of the form entirely when the caller passes null or an empty
        // string, rather than sent blank.
        if (!string.IsNullOrEmpty(statusInOrOut))
        {
            form.AddField("statusInOut", statusInOrOut);
        }
        form.AddField("order", source);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_REGISTER_VAS, form))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_REGISTER_VAS);
                callback.Invoke(false, www.error);
            }
            else
            {
                var value = www.downloadHandler.text;
                var result = new Response();
                result = JsonConvert.DeserializeObject<Response>(value);
                if (result.resultCode == 1)
                {
                    callback.Invoke(true, result.message);
                }
                else
                {
                    callback.Invoke(false, result.message);
                }
            }
        }
    }

    /// <summary>
    /// Places a package order with full name, phone and user type, authorised by the stored token.
    /// Name and phone are written to PlayerPrefs and into the in-memory profile before the request,
    /// so they stay even if it fails; TaskGetTheme and TaskSendDeactiveAccountInfo read them back
    /// later. The callback may be null.
    /// </summary>
    public async UniTaskVoid ApiOrderPackageLevel2MHBLRequest(string fullName, string phoneNumbers, string typeUser,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("fullName", fullName);
        form.AddField("phone", phoneNumbers);
        form.AddField("typeUser", typeUser);

        
        PlayerPrefs.SetString(DataInfo.NAME_MHBL, fullName);
        PlayerPrefs.SetString(DataInfo.PHONE_MHBL, phoneNumbers);
        UpdateNameProfile(fullName);
        using (UnityWebRequest www =
               UnityWebRequest.Post(LocalPathUtils.API_ORDER_PACKAGE_LEVEL_2_MHBL, form))
        {
            www.SetRequestHeader(AuthConstants.AUTHORIZATION,$"Bearer {PlayerPrefs.GetString(DataInfo.KEY_TOKEN)}");
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_ORDER_PACKAGE_LEVEL_2_MHBL);
                callback?.Invoke(false, www.error);
            }
            else
            {
                var value = www.downloadHandler.text;
                Debug.Log(value);
                var result = new Response();
                result = JsonConvert.DeserializeObject<Response>(value);
                // The callback fires before the success follow-ups below, so the caller's reaction
                // runs while the bundle download and the delayed cleanup are still pending.
                callback?.Invoke(result.resultCode == 1, result.message);
                if (result.resultCode == 1)
                {
                    // The bundle download starts without being awaited; Forget drops its result
                    // and any exception.
                    TaskGetBundleMHBLClass().Forget();

                    // AppendInterval(2) delays the purchase-state reset and the level recheck by
                    // two seconds after success.
                    DOTween.Sequence().AppendInterval(2).AppendCallback(() =>
                    {
                        PurchaseVariables.Clear();                        
                        ReCacheBagHelper.CheckLevelAndSetReGetAsset();
                        
                    });
                    // The current token is copied into a static on LocalPathUtils at the moment of
                    // success; a token saved later is not reflected there by this code.
                    LocalPathUtils.TOKEN_UPDATE_INFO_ZALO =  PlayerPrefs.GetString(DataInfo.KEY_TOKEN);

                }
            }
        }
    }

    /// <summary>
    /// Fetches theme data with a GET whose query carries the stored MHBL name and phone plus the
    /// stored email and password. Returns true and replaces themeInApp only when the request
    /// succeeds; on failure themeInApp keeps its previous value and false is returned.
    /// </summary>
    public async UniTask<bool> TaskGetTheme()
    {
        var username =  PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        var phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        var email = PlayerPrefs.GetString(DataInfo.KEY_EMAIL);
        var password = PlayerPrefs.GetString(DataInfo.KEY_PASSWORD_EMAIL);
        // Values are inserted as stored, e.g. name "An", phone "123", empty email and password
        // give "username=An&phone=123&email=&password=".
        var param = $"username={username}&phone={phone}&email={email}&password={password}";
        var apiName = $"{LocalPathUtils.API_GET_THEME}?{param}";
        
        // Clearing the cookie cache for this URI before sending means no cookie set by an earlier
        // response to the same address is attached to this request.
        UnityWebRequest.ClearCookieCache(new Uri(apiName));
        
        using (UnityWebRequest www = UnityWebRequest.Get(apiName))
        { 

            try { await www.SendWebRequest().ToUniTask(); } catch (UnityWebRequestException) { }
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_THEME);
            }
            else
            {
                var json = www.downloadHandler.text;
                Debug.Log(json);
                var data = JsonConvert.DeserializeObject<ThemeResponse>(json);
                themeInApp = data;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sends an account deactivation notice as a GET with the stored name, phone and email. True
    /// only means the HTTP exchange succeeded: the body is not read, so a refusal inside a 2xx
    /// reply still returns true.
    /// </summary>
    public async UniTask<bool> TaskSendDeactiveAccountInfo()
    {
        var username =  PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        var phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        var email = PlayerPrefs.GetString(DataInfo.KEY_EMAIL);
        var param = $"username={username}&phone={phone}&email={email}";
        var apiName = $"{LocalPathUtils.API_DEACTIVE_ACCOUNT}?{param}";
        
        UnityWebRequest.ClearCookieCache(new Uri(apiName));
        
        using (UnityWebRequest www = UnityWebRequest.Get(apiName))
        { 

            try { await www.SendWebRequest().ToUniTask(); } catch (UnityWebRequestException) { }
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_THEME);
            }
            else
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Posts progress for a skipped part: profile, token, level, unit, lesson, part, point, a cache
    /// JSON string, user id, sticker id (default -1), the in-app order flag and the order type.
    /// Returns true only when the server replies with resultCode 1.
    /// </summary>
    public async UniTask<bool> TaskUpPointWhenSkip(string profileid, string token, string levelid, string unitid, string lessonid,
        string partid, string point, string json, string userid, int stickerId = -1)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", profileid);
        form.AddField("token", token);
        form.AddField("levelid", levelid);
        form.AddField("unitid", unitid);
        form.AddField("lessonid", lessonid);
        form.AddField("partid", partid);
        form.AddField("point", point);
        form.AddField("cache", json);
        form.AddField("userid", userid);
        form.AddField("idsticker", stickerId);
        // InApp.IsOrder() is sent as the text "1" or "0" under IsOrderConstants.IS_ORDER, e.g. an
        // active order gives "1".
        form.AddField(IsOrderConstants.IS_ORDER, $"{(InApp.IsOrder()? 1 : 0)}");
        form.AddField(NetworkTimeManager.TYPE_ORDER, NetworkTimeManager.GetTypeOrder());

        var apiName = LocalPathUtils.API_UP_POINT;

        var uri = new Uri(apiName);
        UnityWebRequest.ClearCookieCache(uri);
        
        using UnityWebRequest www = UnityWebRequest.Post(apiName, form);
        try { await www.SendWebRequest().ToUniTask(); } catch (UnityWebRequestException) { }

        // On failure the waiting spinner is hidden and a localized network-error dialog is shown;
        // confirming it calls this method again with the same arguments. This call itself returns
        // false right away, and the retry's result goes nowhere because of Forget.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error + LocalPathUtils.API_UP_POINT);
            WaitingCycle.HideCycle();
            PopupManager.PopUpDialog(
                LeanLocalization.GetTranslationText(LocalizeConstants.TXT_POPUP_TITLE_NETWORK_ERROR),
                    LeanLocalization.GetTranslationText(LocalizeConstants.TXT_POPUP_MESSAGE_NETWORK_ERROR),
                _dialogAnswer: () =>
                {
                    TaskUpPointWhenSkip(profileid, token, levelid, unitid, lessonid,
                        partid, point, json, userid, stickerId).Forget();
                });
        }
        else
        {
            var value = www.downloadHandler.text;
            var result = new Response();
        
            result = JsonConvert.DeserializeObject<Response>(value);
            
            // Parsing happens before the switch; only the result check and return run after it, so
            // the awaiting caller resumes on the main thread.
            await UniTask.SwitchToMainThread();
            
            if (result.resultCode == 1)
            {
                return true;
            }
        }

        return false;
    }
    
    
    /// <summary>
    /// task request api send sticker tracking
    /// </summary>
    /// <returns></returns>
    public async UniTask<bool> TaskSaveStickerTet2024(int stickerId)
    {
        // The sticker name is the prefix plus the id, e.g. sticker 7 gives "tet2024_7". The method
        // returns false on every path, including success; the reply is only logged.
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("name", $"tet2024_{stickerId}");
        
        var url = LocalPathUtils.API_SAVE_STICKER_TET_2024;

        UnityWebRequest.ClearCookieCache(new Uri(url));
        
        using (UnityWebRequest www =
               UnityWebRequest.Post(url, form))
        {
            
            await www.SendWebRequest().ToUniTask();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_STICKER_TET_2024);
            }
            else
            {
                var json = www.downloadHandler.text;
                Debug.Log(json);
                await UniTask.SwitchToMainThread();
            }
        }

        return false;
    }
    
    ///
    /// task request api send sticker tracking holiday event jalnenix class 2025
    /// 
    public async UniTask<bool> TaskSaveStickerTet2025IxtaNix(int stickerId)
    {
        // Same as the 2024 sticker request but with the "tet2025_" prefix and two more fields: the
        // in-app order flag as 1 or 0 and the order type from NetworkTimeManager. It also returns
        // false on every path.
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("name", $"tet2025_{stickerId}");
        form.AddField(IsOrderConstants.IS_ORDER, $"{(InApp.IsOrder()? 1 : 0)}");
        form.AddField(NetworkTimeManager.TYPE_ORDER, NetworkTimeManager.GetTypeOrder());

        var url = LocalPathUtils.API_SAVE_STICKER_TET_2025_IXTANIX;

        var uri = new Uri(url);
        UnityWebRequest.ClearCookieCache(uri);
        
        using (UnityWebRequest www =
               UnityWebRequest.Post(url, form))
        {
            
            await www.SendWebRequest().ToUniTask();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_STICKER_TET_2025_IXTANIX);
            }
            else
            {
                var json = www.downloadHandler.text;
                Debug.Log(json);
                await UniTask.SwitchToMainThread();
            }
        }

        return false;
    }
    
    /// <summary>
    /// Checks the class bundle manifest, with a ten-second timeout, and downloads bundles when
    /// needed. If the server's bundle version equals the one saved in PlayerPrefs, the bundle keys
    /// are reset and, when the unit folder already exists on disk, true is returned without
    /// downloading. Otherwise the bundle data is cleared and each entry in url_bundles is
    /// downloaded and extracted in parallel; that path returns false even after the downloads
    /// finish.
    /// </summary>
    public async UniTask<bool> TaskGetBundleMHBLClass()
    {
        using (UnityWebRequest www = UnityWebRequest.Get($"{LocalPathUtils.API_GET_BUNDLE_MHBL_CLASS}"))
        { 
            www.timeout = 10;
            
            var url = $"{LocalPathUtils.API_GET_BUNDLE_MHBL_CLASS}";
            var uri = new Uri(url);
            UnityWebRequest.ClearCookieCache(uri);
            await www.SendWebRequest().ToUniTask();
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_BUNDLE_MHBL_CLASS);
            }
            else
            {
                
                var json = www.downloadHandler.text;
                Debug.Log(json);
                var data = JsonConvert.DeserializeObject<DataBundleMHBL>(json);
                // A version match alone does not skip the download: SetKeyBundle runs first, then
                // the folder under persistentDataPath must also exist. A matching version with a
                // missing folder falls through to a full re-download.
                if (data.data.bundle.version == PlayerPrefs.GetString(DataInfo.KEY_VERSION_BUNDLE_MHBL))
                {
                    // Setup lai key 
                    await BundleHelper.SetKeyBundle(data);
                    
                    var pathFolderBundle = $"{Application.persistentDataPath}/{DataConfig.STRING_AB}/{LocalPathUtils.PATH_SAVE_ASSETS_MHBL_UNIT}";
                    if (LocalPathUtils.IsExistPath(pathFolderBundle)){
                        Debug.Log("sam AL: bundle dang ton tai chua can down l?i,.");
                        return true;
                    }
                }
                BundleHelper.ClearDataBundle();
                if (data != null)
                {
                    // The Content-Length header of this manifest response is parsed and passed to
                    // every download as dataTotal.
                    var dataTotal =  www.GetResponseHeader("Content-Length").Parse();
                    BundleHelper.DataDownloadFullBundle = data;
                    // ParallelAsync runs the lambda for each bundle entry and is awaited as a
                    // whole; each file is extracted under folder_child followed by the MHBL save
                    // path, e.g. folder_child "c1" gives "c1/<PATH_SAVE_ASSETS_MHBL>".
                    await data.url_bundles.ParallelAsync(async item =>
                    { 
                        await  LocalPathUtils.DownloadAndExtractToDataPath(item.file, $"{data.data.folder_child}/{_PathBundleMHBL}",dataTotal);
                    });
                }
            }
        }

        return false;
    }   
    
    /// <summary>
    /// Same flow as TaskGetBundleMHBLClass for the topic-level bundles, with three differences: the
    /// manifest URL carries a subject query from CheckLevelParameter, the folder checked is
    /// _URLBundle joined with _PathBundleMHBL, and on a miss the loaded bundles are released with
    /// ReleaseBundles before re-downloading. No timeout is set on this request.
    /// </summary>
    public async UniTask<bool> TaskGetBundleMHBL()
    {
        using (UnityWebRequest www =
               UnityWebRequest.Get($"{LocalPathUtils.API_GET_BUNDLE_MHBL}?subject={LocalPathUtils.CheckLevelParameter(LocalPathUtils.levelIdentify.TOPIC_LEVEL)}"))
        {
            await www.SendWebRequest().ToUniTask();
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_BUNDLE_MHBL);
            }
            else
            {
                var json = www.downloadHandler.text;
                Debug.Log(json);
                var data = JsonConvert.DeserializeObject<DataBundleMHBL>(json);
                var dir = $"{_URLBundle}/{_PathBundleMHBL}";
                if (data.data.bundle.version == PlayerPrefs.GetString(DataInfo.KEY_VERSION_BUNDLE_MHBL))
                {
                    // Setup lai key 
                    await BundleHelper.SetKeyBundle(data);
                    
                    // neu folder bundle ton tai
                    if ((Directory.Exists(dir)))
                    {
                        await UniTask.SwitchToMainThread();
                        Debug.Log("sam bundle dang ton tai chua can down l?i,.");
                        return true;
                    }
                }
                // Reached both when the version differs and when it matches but the folder is
                // missing.
                await BundleHelper.ReleaseBundles();
                if (data != null)
                {
                    var dataTotal =  www.GetResponseHeader("Content-Length").Parse();
                    BundleHelper.DataDownloadFullBundle = data;
                    await data.url_bundles.ParallelAsync(async item =>
                   { 
                       await  LocalPathUtils.DownloadAndExtractToDataPath(item.file, $"{data.data.folder_child}/{_PathBundleMHBL}",dataTotal);
                   });
                }
            }
        }

        return false;
    }
    
    
    /// <summary>Folder of the MHBL bundles the old bundle job extracts, under persistentDataPath.</summary>
    private string _URLBundle => $"{Application.persistentDataPath}/{DataConfig.STRING_AB}";
    /// <summary>
    /// Relative subfolder for MHBL assets; the download target, the folder check in
    /// TaskGetBundleMHBL and the sprite paths built in the level-data requests all use this same
    /// LocalPathUtils value.
    /// </summary>
    private string _PathBundleMHBL => LocalPathUtils.PATH_SAVE_ASSETS_MHBL;

    /// <summary>The name given in the order form becomes the profile name kept in userInfo.</summary>
    private void UpdateNameProfile(string fullName)
    {
        // Does nothing when userInfo or its users list is null or the list is empty; only the
        // first profile is renamed, and nothing is written to PlayerPrefs here.
        if (userInfo?.users != null && userInfo.users.Count > 0) userInfo.users[0].profile_name = fullName;
    }

    /// <summary>
    /// Parses a login or profile payload into userInfo and stores the user id and the first
    /// profile's id; the first token is stored too unless cancelSaveToken is true, which keeps the
    /// token already saved. A null or empty payload leaves userInfo and PlayerPrefs untouched.
    /// </summary>
    private void SaveUserInfoToPlayerPref(string data, bool cancelSaveToken = false)
    {
        if (!string.IsNullOrEmpty(data))
        {
            userInfo = JsonConvert.DeserializeObject<UserInfo>(data);
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
            if(!cancelSaveToken)  PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
        }
    }

    /// <summary>
    /// Maps the LeanLocalization language name to the two-letter code sent in the lang header, e.g.
    /// "Thai" gives "th". Names match exactly and case-sensitively; any other name yields an empty
    /// string, so the header is sent empty.
    /// </summary>
    private string GetLanguageString()
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "Vietnamese":
                return "vi";
            case "English":
                return "en";
            case "Thai":
                return "th";
            case "Portuguese":
                return "pt";
            case "Spanish":
                return "es";
            case "Indonesian":
                return "id";
        }

        return "";
    }

    /// <summary>
    /// Unity reports "n/a" as deviceUniqueIdentifier where no identifier is available; this returns
    /// an empty string in that case and the identifier otherwise.
    /// </summary>
    private string GetDeviceID()
    {
        string device_id = "";
        if ("n/a" != SystemInfo.deviceUniqueIdentifier)
        {
            device_id = SystemInfo.deviceUniqueIdentifier;
        }

        return device_id;
    }

    /// <summary>
    ///  Bản chất là lv được chọn theo thứ tự từ trên xuống dưới.
    ///  Đầu tiên sẽ lấy cái lv đầu tiên so sánh bool isFinished xem có true hay false, nếu false sẽ lấy id lv 1.
    ///  Lấy phần từ cuối mảng (n) so sánh bool isFinished xem nếu true thì chọn n, nếu false sẽ đến n-1.
    ///  Đến khi false đầu tiên trả ra giá trị. Nếu không tìm thấy giá trị false nào sẽ mặc định là lv 1 (24)
    ///  1 -> F -> 24 
    ///  1 -> T -> sẽ đến n, sau đó là n-1 
    ///  n -> T -> cho đến khi gặp 1 lv n-2 là F -> sẽ trả ra n-1.
    /// </summary>
    /// <returns></returns>
    public IsFinishedLevel GetIdNextLv()
    {
        // One entry per level in dataHome.data, in that order, with isFinished read from
        // profileUser's levelInfos keyed by the level id as text; a level missing from the map
        // counts as unfinished.
        List<IsFinishedLevel> listRightLevel = new List<IsFinishedLevel>();
        if (dataHome.data != null && dataHome.data.Count > 0)
        {
            foreach (var item in dataHome.data)
            {
                var value = false;
                if (profileUser.data != null && profileUser.data.levelInfos.Count > 0)
                {
                    if (profileUser.data.levelInfos.ContainsKey(item.id.ToString()))
                    {
                        value = profileUser.data.levelInfos[item.id.ToString()].isFinishedLevel;
                    }
                }
                listRightLevel.Add(new IsFinishedLevel()
                {
                    level = item.levelId,
                    idLv = item.id,
                    isFinished = value
                });
            }
        }

        // Worked cases: [F,…] returns the first level; [T,T,T] returns the last; [T,T,F,F] returns
        // index 2, because the loop runs from the end and returns the first unfinished level whose
        // predecessor is finished. With the first finished and the last unfinished such a pair
        // must exist, so the fixed default below is reached only when the list is empty.
        if (listRightLevel.Count > 0)
        {
            var lastIndex = listRightLevel.Count;
            if (!listRightLevel[0].isFinished)
            {
                return listRightLevel[0];
            }
            

            if (listRightLevel[lastIndex - 1].isFinished)
            {
                return listRightLevel[lastIndex - 1];
            }
            
            for (int i = lastIndex - 1; i > 0; i--)
            {
                if (!listRightLevel[i].isFinished && listRightLevel[i - 1].isFinished)
                {
                    return listRightLevel[i];
                }
            }
        }
        // Reached when dataHome.data is null or empty; level 1 with id 24 is the fixed fallback.
        return new IsFinishedLevel()
        {
            level = 1,
            idLv = 24,
            isFinished = false
        };
    }
    /// <summary>
    /// Same selection as GetIdNextLv for math levels, reading dataLevelMath and levelInfosMath,
    /// with level 1 and id 31 as fallback. The fallback is returned early when dataLevelMath or
    /// profileUser.data is null, and at the end when the math list is empty or levelInfosMath is
    /// null, since then no entries are built.
    /// </summary>
    public IsFinishedLevel GetIdNextLvMath()
    {
        List<IsFinishedLevel> listRightLevel = new List<IsFinishedLevel>();
        if (dataLevelMath == null)
        {
            return new IsFinishedLevel()
            {
                level = 1,
                idLv = 31,
                isFinished = false
            };
        }

        if (profileUser.data == null)
        {
            return new IsFinishedLevel()
            {
                level = 1,
                idLv = 31,
                isFinished = false
            };
        }
        if (profileUser.data != null && dataLevelMath.data != null  && dataLevelMath.data.Count > 0 && profileUser.data.levelInfosMath != null)
        {
            foreach (var item in dataLevelMath.data)
            {
                var value = false;
                if (profileUser.data != null && profileUser.data.levelInfosMath.Count > 0)
                {
                    if (profileUser.data.levelInfosMath.ContainsKey(item.id.ToString()))
                    {
                        value = profileUser.data.levelInfosMath[item.id.ToString()].isFinishedLevel;
                    }
                }
                listRightLevel.Add(new IsFinishedLevel()
                {
                    level = item.levelId,
                    idLv = item.id,
                    isFinished = value
                });
            }
        }

        if (listRightLevel.Count > 0)
        {
            var lastIndex = listRightLevel.Count;
            if (!listRightLevel[0].isFinished)
            {
                return listRightLevel[0];
            }
            

            if (listRightLevel[lastIndex - 1].isFinished)
            {
                return listRightLevel[lastIndex - 1];
            }
            
            for (int i = lastIndex - 1; i > 0; i--)
            {
                if (!listRightLevel[i].isFinished && listRightLevel[i - 1].isFinished)
                {
                    return listRightLevel[i];
                }
            }
        }
        return new IsFinishedLevel()
        {
            level = 1,
            idLv = 31,
            isFinished = false
        };
    }



    /// <summary>
    /// Counts math levels marked finished in levelInfosMath. Returns 0 when dataLevelMath is null,
    /// 1 when its data list is null or empty, and otherwise the count, which is 0 when profileUser
    /// has no math progress.
    /// </summary>
    public int GetCountLevelCompleteMath()
    {
        int count = 0;
        if (dataLevelMath == null)
        {
            return 0;
        }
        if (dataLevelMath.data != null && dataLevelMath.data.Count > 0)
        {
            foreach (var item in dataLevelMath.data)
            {
                if (profileUser.data != null && profileUser.data.levelInfosMath != null )
                {
                    if (profileUser.data != null && profileUser.data.levelInfosMath.Count > 0)
                    {
                        // Any scans the map's keys one by one; the outcome matches a key lookup
                        // with the level id as text.
                        if (profileUser.data.levelInfosMath.Any(x => x.Key.Equals(item.id.ToString())))
                        {
                            if (profileUser.data.levelInfosMath[item.id.ToString()].isFinishedLevel)
                            {
                                count++;
                            }
                        }
                    }
                }
            }

            return count;
        }
        return 1;
    }

    /// <summary>
    /// True when any config entry has the event key and a value equal to
    /// TetDorritecConfigKey.GetConfig(); with no config loaded it returns false.
    /// </summary>
    public bool IsShowLiXiTetEvent()
    {
        if (dataConfig != null && dataConfig.data != null)
        {
            foreach (var item in  dataConfig.data.configs)
            {
                if(item.key.Equals(TetDorritecConfigKey.consDorritecIsOnEventTet2025) && TetDorritecConfigKey.GetConfig().Equals(item.value))
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    
    /// <summary>
    /// Adds a part to the shared static trial list only for a positive id not already present; a
    /// duplicate id is ignored and the first entry's code and first/last flags stay as they were.
    /// Called with the defaults it adds nothing.
    /// </summary>
    private void GetListPartTrial(int partID = -1, string partCode = "A", bool isFirstNode = false, bool isLastNode = false)
    {
        if (partID > 0)
        {
            if (!TrialPartID.trialPartIDs.Any(x =>x.partID == partID))
            {
                TrialPartID.trialPartIDs.Add(new TrialPartData()
                {
                    partID = partID,
                    partCode = partCode,
                    isFirstPart = isFirstNode,
                    isLastPart = isLastNode
                });
            }
        }
    }
    
    /// <summary>
    /// Same rule for the shared math trial list: positive ids only, the first registration wins,
    /// and later calls with the same id change nothing.
    /// </summary>
    private void GetListPartMathTrial(int partID = -1, string partCode = "A", bool isFirstNode = false, bool isLastNode = false)
    {
        if (partID > 0)
        {
            if (!TrialPartsMath.trialPartsMathInfo.Any(x =>x.partID == partID))
            {
                TrialPartsMath.trialPartsMathInfo.Add(new TrialPartData()
                {
                    partID = partID,
                    partCode = partCode,
                    isFirstPart = isFirstNode,
                    isLastPart = isLastNode
                });
            }
        }
    }
    
    /// <summary>
    /// A tutor account is one whose is_tutor is 1 or 2; any other value, including 0, is not.
    /// </summary>
    public bool IsTutorAcc()
    {
        if (profileUser.is_tutor == 1 || profileUser.is_tutor == 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// VIP when days_vip_class is above zero. A null userInfo or info makes the lifted comparison
    /// null &gt; 0, which is false, so no exception is thrown. It reads the same field as
    /// IsVIPClass.
    /// </summary>
    public bool IsVIPUser()
    {
        if (userInfo?.info?.days_vip_class > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Math VIP when days_vip_math is above zero; a null userInfo or info gives false.
    /// </summary>
    public bool IsVIPMath()
    {
        if (userInfo?.info?.days_vip_math > 0)
        {
            return true;
        }

        return false;
    }

    public bool IsVIPClass()
    {
        if (userInfo?.info?.days_vip_class > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when neither the class nor the math VIP days are positive; e.g. 0 class days and 5
    /// math days gives false.
    /// </summary>
    public bool IsAllFreeUser()
    {
        if (IsVIPUser() || IsVIPMath())
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Sends the chosen gender (default -1) and a flow string with the stored token, with a
    /// ten-second timeout. On resultCode 1 it saves the gender in PlayerPrefs, refreshes user info,
    /// posts GENDER_UPDATE with the gender and returns true; otherwise it returns false and stores
    /// nothing.
    /// </summary>
    public async UniTask<bool> TaskUpdateGenderL1New(int gender = -1, string flow = "")
    {
        WWWForm form = new WWWForm();
        form.AddField(GenderUsers.GENDER_PARAMS, gender);
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("flow", flow);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_GENDER_L1NEW, form))
        {
            www.timeout = 10;
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_GENDER_L1NEW);
            }
            else
            {
                var value = www.downloadHandler.text;
                Debug.Log($"Update lesson overview success! {value}");
                var result = new Response();
                result = JsonConvert.DeserializeObject<Response>(value);
                
                // Switches to the main thread before the PlayerPrefs write, the user info refresh
                // and the event post below.
                await UniTask.SwitchToMainThread();
                
                if (result.resultCode == 1)
                {
                    PlayerPrefs.SetInt(GenderUsers.GENDER, gender);

                    UserInfoService.Instance.GetUserInfo();
                    
                    EventDispatcher.Instance.PostEvent(EventID.GENDER_UPDATE, gender);
                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Posts the ConfigTopic data, serialised with Unity's JsonUtility, and rebuilds the math level
    /// data from the reply. For each level it sets the free and wifi flags, builds checklist and
    /// part asset paths and loads their sprites, then registers every part in the math trial list,
    /// flags the first list entry as first part and posts ON_DATA_LEVEL_MATH_READY. Returns true
    /// only when the reply has a data list.
    /// </summary>
    public async UniTask<bool> TaskGetLessonOverview()
    {
        WWWForm form = new WWWForm();
        form.AddField( ConfigTopicConstants.CONFIG_TOPIC ,JsonUtility.ToJson(ConfigTopic.Instance.Data));
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LESSON_OVERVIEW, form))
        {
            www.timeout = 10;
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LESSON_OVERVIEW);
            }
            else
            {
                var value = www.downloadHandler.text;
                Debug.Log($"Update lesson overview success!");
                await UniTask.SwitchToMainThread();
                // dataLevelMath is overwritten even when the parse yields no data list; in that
                // case false is returned and the earlier levels are no longer held here.
                dataLevelMath = JsonConvert.DeserializeObject<DataLevelMath>(value);
                
                if (dataLevelMath?.data != null)
                {
                    dataLevelMath.data.ForEach((v1) => 
                    {
                        // The server sends these flags as integers and only 1 counts as true, e.g.
                        // freeToPlay 2 gives FreeToPlay false.
                        v1.FreeToPlay = (v1.freeToPlay == 1);
                        v1.isWifiOnly = (v1.wifi == 1);
                        // download assets
                        v1.viewChecklist?.ForEach((v2) => {

                            // Each asset path is the MHBL save folder, a slash and the file name
                            // from the reply, e.g. BG_HINT_OFF "hint.png" gives
                            // "<PATH_SAVE_ASSETS_MHBL>/hint.png"; the path is stored and then used
                            // to look up the sprite.
                            v2.BG_HINT_OFF_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v2.BG_HINT_OFF}";

                            v2.HINT_BG_CHECKLIST_OFF = ResourceUtility.GetImageAssetsFromBundleAssets(v2.BG_HINT_OFF_PATH);
                            
                            v2.BG_HINT_ON_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v2.BG_HINT_ON}";

                            v2.HINT_BG_CHECKLIST_ON = ResourceUtility.GetImageAssetsFromBundleAssets(v2.BG_HINT_ON_PATH);
                        
                            v2.BG_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v2.BG}";

                            v2.BG_CHECKLIST = ResourceUtility.GetImageAssetsFromBundleAssets(v2.BG_PATH);
                            
                            v2.LOCK_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL  + "/" + v2.LOCK}";

                            v2.LOCK_CHECKLIST = ResourceUtility.GetImageAssetsFromBundleAssets(v2.LOCK_PATH);
                            
                            v2.LINE_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL  + "/" + v2.LINE}";

                            v2.LINE_CHECKLIST = ResourceUtility.GetImageAssetsFromBundleAssets(v2.LINE_PATH);
                        
                        });
                         
                        // The typed checklist is rebuilt from viewChecklist on every load rather
                        // than appended to, and levelNumber becomes the number of parts in the
                        // level.
                        v1.ListCheckListMath?.Clear();
                        v1.ListCheckListMath.AddRange(v1.viewChecklist);
                        v1.levelNumber = v1.listPartMath.Count;
                        v1.listPartMath.ForEach((v3)=>
                        {
                            v3.BG_OFF_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v3.BG_OFF}";
                            
                            v3.BG_ON_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v3.BG_ON}";

                            v3.LINE_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v3.LINE}";
                            
                            v3.BG_OFF_SPRITE = ResourceUtility.GetImageAssetsFromBundleAssets(v3.BG_OFF_PATH);

                            v3.BG_ON_SPRITE = ResourceUtility.GetImageAssetsFromBundleAssets(v3.BG_ON_PATH);
                            
                            v3.LINE_SPRITE = ResourceUtility.GetImageAssetsFromBundleAssets(v3.LINE_PATH);
                        });
                    });

                    foreach (var v1 in dataLevelMath.data)
                    {
                        foreach (var part in  v1.listPartMath)
                        {
                            // Every part is registered with both flags false; since the list keeps
                            // the first registration, a part seen in an earlier load keeps its
                            // earlier flags.
                            GetListPartMathTrial(partID: part.id, isFirstNode: false,
                                isLastNode: false);
                        }
                    }
                   // Only index 0 of the shared list is flagged; because entries persist across
                   // loads, that is the first part ever registered, which is not necessarily the
                   // first part of this reply.
                   TrialPartsMath.trialPartsMathInfo[0].isFirstPart = true;
                   
                    // Listeners receive the raw reply text, not the parsed object.
                    EventDispatcher.Instance.PostEvent(EventKey.ON_DATA_LEVEL_MATH_READY, (value));
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Loads the swap-part config with a ten-second timeout. On success swapPartConfig is set from
    /// the reply and true is returned; on any failure it is replaced by a new default
    /// SwapPartConfig and false is returned, so an earlier config is not kept.
    /// </summary>
    public async UniTask<bool> TaskGetConfigSwapL1New()
    {
        using (var req = UnityWebRequest.Get($"{LocalPathUtils.API_GET_CONFIG_SWAP_L1NEW}"))
        {
            req.timeout = 10;
            Debug.Log($"api_config_swap {LocalPathUtils.API_GET_CONFIG_SWAP_L1NEW}");
            try { await req.SendWebRequest(); } catch (UnityWebRequestException) { }

            if (!req.isNetworkError && !req.isHttpError)
            {
                var valueJson = req.downloadHandler.text;
                await UniTask.SwitchToMainThread();
                swapPartConfig = JsonConvert.DeserializeObject<SwapPartConfig>(valueJson);
                
                Debug.Log($"api_config_swap {valueJson}");
                
                return true;
            }
            
            swapPartConfig = new SwapPartConfig();
        }

        return false;
    }
    
    /// <summary>
    /// Sends one tracking event: profile id and token first, then each dictionary pair as its own
    /// form field in enumeration order, each also logged. Fire-and-forget; the outcome is only
    /// logged.
    /// </summary>
    public async UniTaskVoid L1NewTrackingTask(Dictionary<string, string> data)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));

        foreach(var param in data)
        {
            form.AddField(param.Key, param.Value);
            Debug.Log($"L1  {param.Key}  {param.Value}");
        }

        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_SAVE_TRACKING}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("tracking l1 err : " + www.error + LocalPathUtils.API_SAVE_TRACKING);
            }
            else
            {
                var value = www.downloadHandler.text;
                await UniTask.SwitchToMainThread();
                Debug.Log("tracking l1 sucess :" +$"{LocalPathUtils.API_SAVE_TRACKING} {value}");
            }
        }
    }

    /// <summary>
    /// Asks for the flow of a part and stores the raw reply text in GlobalData.FLOW, which
    /// TaskUpdateFlowNonePhone later sends back. On failure GlobalData.FLOW is left unchanged.
    /// </summary>
    public async UniTaskVoid TaskGetAllFlow(int idPart)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("id_part", idPart);

        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_GET_ALL_FLOW}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("API_GET_ALL_FLOW flow l1 err : " + www.error);
            }
            else
            {
                var value = www.downloadHandler.text;
                await UniTask.SwitchToMainThread();
                GlobalData.FLOW = value;
                Debug.Log($"API_GET_ALL_FLOW next flow{value}");
            }
        }
    }

    /// <summary>
    /// Sends the current GlobalData.FLOW with profile and token, so it carries whatever
    /// TaskGetAllFlow last stored. The callback is called with true on success and not at all on
    /// failure; it is never given false.
    /// </summary>
    public async UniTaskVoid TaskUpdateFlowNonePhone(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("flow", GlobalData.FLOW);

        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_UPDATE_FLOW_NONE_PHONE}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("API_UPDATE_FLOW_NONE_PHONE flow l1 err : " + www.error);
            }
            else
            {
                var value = www.downloadHandler.text;
                await UniTask.SwitchToMainThread();
                Debug.Log($"API_UPDATE_FLOW_NONE_PHONE next flow{value}");
                callback?.Invoke(true);
            }
        }
    }

    /// <summary>
    /// Saves a phone number for the profile. On success the user info refresh starts before the
    /// switch to the main thread and the callback gets true; on failure the callback is not called.
    /// </summary>
    public async UniTaskVoid TaskUpdateNumberNonePhone(string phone, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("phone", phone);

        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_UPDATE_PHONE_NONE_PHONE}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("API_GET_USER_NONE_PHONE flow l1 err : " + www.error);
            }
            else
            {
                var value = www.downloadHandler.text;
                UserInfoService.Instance.GetUserInfo();
                await UniTask.SwitchToMainThread();
                Debug.Log($"API_GET_USER_NONE_PHONE next flow{value}");
                callback?.Invoke(true);
            }
        }
    }

    /// <summary>
    /// Sends a benefit package request with name, phone, registration form and campaign name. The
    /// callback is called only on a successful HTTP exchange, always with true; the body is logged,
    /// not checked.
    /// </summary>
    public async UniTaskVoid TaskBenefitApipackage(string name, string phone, string formRegister,
                                                   string campainname, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("formregister", formRegister);
        form.AddField("campainname", campainname);

        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_BENEFIT_BUY_PACKAGE}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("API_BENEFIT_APIPACKAGE flow l1 err : " + www.error + LocalPathUtils.API_BENEFIT_BUY_PACKAGE);
            }
            else
            {
                var value = www.downloadHandler.text;
                await UniTask.SwitchToMainThread();
                Debug.Log($"API_BENEFIT_APIPACKAGE next flow{value}");
                callback?.Invoke(true);
            }
        }
    }

    /// <summary>
    /// Rebuilds dataLevelMath and the math trial list the same way TaskGetLessonOverview does, but
    /// the request carries a gender and a part id instead of the topic config. After
    /// ON_DATA_LEVEL_MATH_READY it also posts GENDER_UPDATE with the given gender and logs
    /// profileUser as JSON.
    /// </summary>
    public async UniTask<bool> TaskGetListGameL1New(int idPart, int gender)
    {
        WWWForm form = new WWWForm();
        form.AddField(GenderUsers.GENDER, gender);
        form.AddField("id_part", idPart);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_GAME, form))
        {
            www.timeout = 10;
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_GAME);
            }
            else
            {
                var value = www.downloadHandler.text;
                Debug.Log($"Update lesson overview success! :::: {value}");
                await UniTask.SwitchToMainThread();
                dataLevelMath = JsonConvert.DeserializeObject<DataLevelMath>(value);
                
                if (dataLevelMath?.data != null)
                {
                    dataLevelMath.data.ForEach((v1) => 
                    {
                        v1.FreeToPlay = (v1.freeToPlay == 1);
                        v1.isWifiOnly = (v1.wifi == 1);
                        // download assets
                        v1.viewChecklist?.ForEach((v2) => {

                            v2.BG_HINT_OFF_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v2.BG_HINT_OFF}";

                            v2.HINT_BG_CHECKLIST_OFF = ResourceUtility.GetImageAssetsFromBundleAssets(v2.BG_HINT_OFF_PATH);
                            
                            v2.BG_HINT_ON_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v2.BG_HINT_ON}";

                            v2.HINT_BG_CHECKLIST_ON = ResourceUtility.GetImageAssetsFromBundleAssets(v2.BG_HINT_ON_PATH);
                        
                            v2.BG_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v2.BG}";

                            v2.BG_CHECKLIST = ResourceUtility.GetImageAssetsFromBundleAssets(v2.BG_PATH);
                            
                            v2.LOCK_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL  + "/" + v2.LOCK}";

                            v2.LOCK_CHECKLIST = ResourceUtility.GetImageAssetsFromBundleAssets(v2.LOCK_PATH);
                            
                            v2.LINE_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL  + "/" + v2.LINE}";

                            v2.LINE_CHECKLIST = ResourceUtility.GetImageAssetsFromBundleAssets(v2.LINE_PATH);
                        
                        });
                         
                        v1.ListCheckListMath?.Clear();
                        v1.ListCheckListMath.AddRange(v1.viewChecklist);
                        v1.levelNumber = v1.listPartMath.Count;
                        v1.listPartMath.ForEach((v3)=>
                        {
                            v3.BG_OFF_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v3.BG_OFF}";
                            
                            v3.BG_ON_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v3.BG_ON}";

                            v3.LINE_PATH = $"{LocalPathUtils.PATH_SAVE_ASSETS_MHBL + "/" + v3.LINE}";
                            
                            v3.BG_OFF_SPRITE = ResourceUtility.GetImageAssetsFromBundleAssets(v3.BG_OFF_PATH);

                            v3.BG_ON_SPRITE = ResourceUtility.GetImageAssetsFromBundleAssets(v3.BG_ON_PATH);
                            
                            v3.LINE_SPRITE = ResourceUtility.GetImageAssetsFromBundleAssets(v3.LINE_PATH);
                        });
                    });

                    foreach (var v1 in dataLevelMath.data)
                    {
                        foreach (var part in  v1.listPartMath)
                        {
                            GetListPartMathTrial(partID: part.id, isFirstNode: false,
                                isLastNode: false);
                        }
                    }
                   TrialPartsMath.trialPartsMathInfo[0].isFirstPart = true;
                   
                    EventDispatcher.Instance.PostEvent(EventKey.ON_DATA_LEVEL_MATH_READY, (value));


                    // Posted only on the success path; a failed request or a reply without data
                    // posts neither event.
                    EventDispatcher.Instance.PostEvent(EventID.GENDER_UPDATE, gender);
                    Debug.Log($"result api level overview: {JsonConvert.SerializeObject(profileUser)}");
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Registers a notification schedule for a group name, sent as type; the outcome is only
    /// logged.
    /// </summary>
    public async UniTaskVoid NotifyScheduleTask(string groupName)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", groupName);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_NOTIFY_SCHEDULE, form))
        {
            www.timeout = 10;
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_NOTIFY_SCHEDULE);
            }
            else
            {
                var value = www.downloadHandler.text;
                
                await UniTask.SwitchToMainThread();
                Debug.Log($"Update NotifyScheduleTask success!");
            }
        }
    }
    
    /// <summary>
    /// Cancels the schedule for a group name by sending the same type field plus action=cancel.
    /// </summary>
    public async UniTaskVoid NotifyCancelTask(string groupName)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", groupName);
        form.AddField("action", "cancel");
        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_DELETE_NOTIFY_SCHEDULE}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_DELETE_NOTIFY_SCHEDULE);
            }
            else
            {
                var value = www.downloadHandler.text;
                
                await UniTask.SwitchToMainThread();
                Debug.Log($"Update NotifyCancelTask success!");
            }
        }
    }

    /// <summary>
    /// Same form shape as L1NewTrackingTask, posted to the notify tracking endpoint, without
    /// logging each pair.
    /// </summary>
    public async UniTaskVoid NotifyL1NewTrackingTask(Dictionary<string, string> data)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));

        foreach(var param in data)
        {
            form.AddField(param.Key, param.Value);
        }

        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_NOTIFY_TRACKING}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("tracking notify_lv1_tracking err : " + www.error + LocalPathUtils.API_NOTIFY_TRACKING);
            }
            else
            {
                var value = www.downloadHandler.text;
                await UniTask.SwitchToMainThread();
                Debug.Log("tracking notify_lv1_tracking sucess :" +value);
            }
        }
    }

    /// <summary>
    /// api Kiểm tra task nhiệm vụ có được hoàn thành hay chưa
    /// </summary>
    /// <returns></returns>
    public async UniTask<bool> TaskUpdateMathUserFlow()
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));

        // Returns false with no request sent when MathUserFlow holds no data.
        if (MathUserFlow.Instance.getData == null)
        {
            return false;
        }
        
        var data = MathUserFlow.Instance.getData;
        // Keys come from nameof, so each form key is the member name itself, e.g.
        // "lname_arithmetic"; renaming a member of that data class changes the key the server
        // receives.
        form.AddField(nameof(data.fname_test_type_comparison), data.fname_test_type_comparison);
        form.AddField(nameof(data.lname_arithmetic), data.lname_arithmetic);
        form.AddField(nameof(data.flname_choose_answer), data.flname_choose_answer);
        form.AddField(nameof(data.flname_find_missing_numbers), data.flname_find_missing_numbers);
        form.AddField(nameof(data.fname_daily_riddle_final_test), data.fname_daily_riddle_final_test);
        form.AddField(nameof(data.fname_daily_riddle_arithmetic_1), data.fname_daily_riddle_arithmetic_1);
        form.AddField(nameof(data.fname_daily_riddle_arithmetic_2), data.fname_daily_riddle_arithmetic_2);
        form.AddField(nameof(data.fname_daily_riddle_arithmetic_3), data.fname_daily_riddle_arithmetic_3);
        form.AddField(nameof(data.fname_daily_riddle_arithmetic_4), data.fname_daily_riddle_arithmetic_4);
        form.AddField(nameof(data.fname_daily_riddle_arithmetic_5), data.fname_daily_riddle_arithmetic_5);

        using (UnityWebRequest www = UnityWebRequest.Post($"{LocalPathUtils.API_UPDATE_FLOW_MATH_BUSINESS}", form))
        {
            www.timeout = 10;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log($"tracking {LocalPathUtils.API_UPDATE_FLOW_MATH_BUSINESS} {www.error}");
            }
            else
            {
                var value = www.downloadHandler.text;
                await UniTask.SwitchToMainThread();
                Debug.Log("tracking notify_lv1_tracking sucess :" +value);
            }
        }

        // Returns false after the request too, whatever the outcome; the reply is only logged.
        return false;
    }

    /// <summary>
    /// Fetches the math sticker topics with a POST that has no body, only the lang header. On
    /// success listStickerTopicsMath is replaced and the callback gets true; on failure the list is
    /// left as it was and the callback gets false.
    /// </summary>
    public IEnumerator ApiGetStickerTopicMath(Action<bool> callback)
    {
        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_GET_STICKER_TOPIC_MATH, "POST"))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            www.downloadHandler = new DownloadHandlerBuffer();

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_STICKER_TOPIC_MATH);
                callback.Invoke(false);
            }
            else
            {
                // Null values in the reply are skipped and unknown members ignored, so extra or
                // absent fields in the topics JSON do not make the parse fail.
                var jsonSetting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore };
                listStickerTopicsMath = new List<DataListStickerTopic>();
                var value = www.downloadHandler.text;
                listStickerTopicsMath = JsonConvert.DeserializeObject<List<DataListStickerTopic>>(value, jsonSetting);
                
                callback.Invoke(true);
            }
        }
    }
    
    /// <summary>
    /// Reads the server's current time and stores it in PlayerPrefs as "dd/MM/yyyy HH:mm". The
    /// callback gets true whenever the HTTP exchange succeeds, even when the reply has no time and
    /// nothing is saved, and false only on a network or HTTP error.
    /// </summary>
    public async UniTaskVoid GetTimeServer(Action<bool> callback)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.API_GET_TIME_CURRENT_SERVER))
        { 
            www.timeout = 10;
            
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(false);
            }
            else
            {
                var value = www.downloadHandler.text;
                var result = JsonConvert.DeserializeObject<ResponseTimeServer>(value);

                DateTime minDateTime = new DateTime(2019, 10, 1);

                // If the reply has no time, serverTime stays at the fixed base and nothing is
                // written to PlayerPrefs.
                DateTime serverTime = minDateTime;

                if (result.data != null && !string.IsNullOrEmpty(result?.data?.time))
                {
                    // DateTime.Parse reads the server string with the device's current culture.
                    // The span from the base is turned into whole minutes and added back, which
                    // drops the seconds: a server time of 14:37:52 is stored as 14:37.
                    TimeSpan timeRemaining = DateTime.Parse(result.data.time) - minDateTime;
                    Debug.Log($"timeRemaining::::{timeRemaining}");
                    // Days, Hours and Minutes are components of the span, so the total is exact to
                    // the minute, e.g. 2 days 3 hours 5 minutes gives 2*1440 + 3*60 + 5 = 3065.
                    int minutes2 = timeRemaining.Days * 1440 + timeRemaining.Hours * 60 + timeRemaining.Minutes;
                    
                    minDateTime = minDateTime.AddMinutes(minutes2);
                    
                    serverTime = minDateTime;
                    
                    PlayerPrefs.SetString(DataInfo.KEY_GET_TIME_TODAY,serverTime.ToString("dd/MM/yyyy HH:mm"));
                    Debug.Log("DateTime dateTime = DateTime.ParseExact"+serverTime.ToString("dd/MM/yyyy HH:mm"));
                }

                callback?.Invoke(true);
                
            }
        }
    }
    /// <summary>
    /// task lấy thong tin banner
    /// </summary>
    /// <returns></returns>
    public async UniTaskVoid TaskGetBannerIxtaNix(Action<bool> callback)
    {
        // Loads banner data for the current package and month count and passes it to
        // BannerDataManager. The package field joins InApp.contentPackageMonth and
        // InApp.currentVersionIndex with an underscore, e.g. "A" and 2 give "A_2". Transport
        // errors are caught and reported to the callback as false.
        WWWForm form = new WWWForm();
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("profileId", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("package", $"{InApp.contentPackageMonth}_{InApp.currentVersionIndex}");
        form.AddField("month", ShopCacheRemote.NumberMonthPackageBuy);
        var apiName = new StringBuilder(LocalPathUtils.API_GET_BANNER_IXTANIX).ToString();

        Debug.Log($"Log api song ngu {apiName}");
        using (UnityWebRequest www = UnityWebRequest.Post(apiName, form))
        {
            www.timeout = 10;
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_BANNER_IXTANIX);
                callback?.Invoke(false);
            }
            else
            {
                var value = www.downloadHandler.text;
                var result = JsonConvert.DeserializeObject<DataBanner>(value);

                BannerDataManager.Instance.UpdateDataBanner(result);
                
                // The callback runs after the banner data is updated, so the caller can read it
                // straight away.
                callback?.Invoke(true);

                await UniTask.SwitchToMainThread();
                Debug.Log($"Update  banners jalnenix class success! {GlobalData.Banners.Count}");
            }
        }
    }
    
    
    /// <summary>
    /// task lấy thong tin shop
    /// </summary>
    /// <param name="callback"></param>
    public async UniTaskVoid TaskGetShopIxtaNix(Action<bool> callback)
    {
        // Loads shop data, hands it to BannerDataManager, caches package handlers in
        // ShopNguManager from result.data.PackageData and starts the asset download, then calls
        // back with true. Because the callback comes after these three steps, a caller can read
        // the cached shop state inside it.
        WWWForm form = new WWWForm();
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("profileId", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));

        var apiName = LocalPathUtils.API_GET_SHOP_IXTANIX;

        using (UnityWebRequest www = UnityWebRequest.Post(apiName, form))
        {
            www.timeout = 10;
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(false);
            }
            else
            {
                var value = www.downloadHandler.text;
                var result = JsonConvert.DeserializeObject<ShopDataClass>(value);

                BannerDataManager.Instance.UpdateDataShop(result);

                ShopNguManager.Instance.CacheFunctionHandlerPackageCource(result.data.PackageData);
                
                DownloadAssetsShopIxtaNix.Download(result);
                
                callback?.Invoke(true);

                await UniTask.SwitchToMainThread();
                Debug.Log($"Update  shop  jalnenix class success! {GlobalData.Banners.Count}");
            }
        }
    }
    
    /// <summary>
    /// task lấy thong tin banner flash sale
    /// </summary>
    /// <param name="callback"></param>
    public async UniTaskVoid TaskGetBannerIxtaNixFlashSale(Action<bool> callback)
    {
        // Flash-sale counterpart of the banner request: same token and profile fields but no
        // package or month, and the result goes to UpdateDataBannerFlashSale.
        WWWForm form = new WWWForm();
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("profileId", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        var apiName = new StringBuilder(LocalPathUtils.API_GET_BANNER_IXTANIX_FLASHSALE).ToString();

        using (UnityWebRequest www = UnityWebRequest.Post(apiName, form))
        {
            www.timeout = 10;
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(false);
            }
            else
            {
                var value = www.downloadHandler.text;
                var result = JsonConvert.DeserializeObject<DataBanner>(value);

                BannerDataManager.Instance.UpdateDataBannerFlashSale(result);
                
                callback?.Invoke(true);

                await UniTask.SwitchToMainThread();
                Debug.Log($"Update  banners jalnenix class success! {GlobalData.Banners.Count}");
            }
        }
    }
    /// <summary>
    /// task lấy thong tin shop flash sale
    /// </summary>
    /// <param name="callback"></param>
    public async UniTaskVoid TaskGetShopIxtaNixFlashSale(Action<bool> callback)
    {
        // Flash-sale counterpart of the shop request; the asset download is given result.data
        // rather than the whole result.
        WWWForm form = new WWWForm();
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("profileId", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));

        var apiName = LocalPathUtils.API_GET_SHOP_IXTANIX_FLASHSALE;

        using (UnityWebRequest www = UnityWebRequest.Post(apiName, form))
        {
            www.timeout = 10;
            await www.SendWebRequest();
            
            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(false);
            }
            else
            {
                var value = www.downloadHandler.text;
                var result = JsonConvert.DeserializeObject<ShopDataClassFlashSale>(value);

                BannerDataManager.Instance.UpdateDataShopFlash(result);

                ShopNguManager.Instance.CacheFunctionHandlerPackageCourceFlashSale(result.data.PackageData);

                DownloadAssetsShopFlashSaleIxtaNix.Download(result.data);
                
                callback?.Invoke(true);

                await UniTask.SwitchToMainThread();
                Debug.Log($"Update  shop  jalnenix class success! {GlobalData.Banners.Count}");
            }
        }
    }
    
    
    /// <summary>
    /// Loads the current level and week for the stored profile into currentLevelAndWeek and calls
    /// back with true; on failure the previous value stays and the callback gets false.
    /// </summary>
    public async UniTaskVoid TaskGetUserCurrentWeek(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileId", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        var apiName = new StringBuilder(LocalPathUtils.API_GET_CURRENT_WEEK).ToString();

        using (UnityWebRequest www = UnityWebRequest.Post(apiName, form))
        {
            www.timeout = 10;
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            
            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(false);
            }
            else
            {
                var value = www.downloadHandler.text;
                var result = JsonConvert.DeserializeObject<UserCurrentWeek>(value);
                
                currentLevelAndWeek = result;
                
                callback?.Invoke(true);

                await UniTask.SwitchToMainThread();
                Debug.Log($"Update  banners user_current_week class success! {GlobalData.Banners.Count}");
            }
        }
    }
    
    /// <summary>
    /// Loads the units of a level, replaces each unit's BG with the object
    /// LoadImageFromBundleAssetsThemeManager returns for that BG's ABName and path, then hands the
    /// whole set to SongNguUnitManager. On failure nothing is stored and the error is only logged.
    /// </summary>
    public async UniTaskVoid TaskGetListUnitClass(int idLevel)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("levelid", idLevel);
        
        using (UnityWebRequest www = UnityWebRequest.Post(SongNguConstants.API_SONG_NGU_UNITS ,form))
        { 

            await www.SendWebRequest().ToUniTask();
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_THEME);
            }
            else
            {
                var json = www.downloadHandler.text;
                Debug.Log(json);
                var data = JsonConvert.DeserializeObject<DataUnitClassNew>(json);
                // BG is read and overwritten in place, so each unit's BG must arrive with ABName
                // and path filled; after the loop it holds the loaded result instead.
                for (int i = 0; i < data.data.Count; i++)
                {
                    data.data[i].BG =
                        ComponentGenerate.Instance.LoadImageFromBundleAssetsThemeManager(data.data[i].BG.ABName,
                            data.data[i].BG.path);

                }
                
                SongNguUnitManager.Instance.DataUnit = data;
            }
        }
    }
    
    
    /// <summary>
    /// Loads the week index for a level into weekIndexByLevel and returns true after switching to
    /// the main thread; on failure it returns false and keeps the previous value.
    /// </summary>
    public async UniTask<bool> TaskGetWeekByLevelId(int idLevel)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileid", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID));
        form.AddField("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN));
        form.AddField("levelid", idLevel);
        
        using (UnityWebRequest www = UnityWebRequest.Post(SongNguConstants.API_SONG_NGU_WEEKS ,form))
        { 

            try { await www.SendWebRequest().ToUniTask(); } catch (UnityWebRequestException) { }
            
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_THEME);
            }
            else
            {
                var json = www.downloadHandler.text;
                Debug.Log(json);
                var data = JsonConvert.DeserializeObject<WeekIndexByLevel>(json);
                weekIndexByLevel = data;

                await UniTask.SwitchToMainThread();
                
                return true;
            }
        }

        return false;
    }
    
    
}
