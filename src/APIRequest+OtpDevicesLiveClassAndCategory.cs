/*
 * Client-side calls to the game's web API, written as Unity coroutines (plus three UniTask
 * wrappers) that POST to endpoints from LocalPathUtils. Most calls put their parameters in HTTP
 * request headers and send an empty WWWForm body, then parse the JSON reply with Newtonsoft.Json
 * and report through a callback. Many methods store the parsed reply in shared fields of the
 * partial APIRequest class, such as dataCategories, dataGameLiveClass or userInfo, just before
 * callback(true), so callers read those fields from inside the callback. The IEnumerator methods
 * do nothing until a Unity coroutine runner steps them, normally through StartCoroutine.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

public partial class APIRequest : MonoBehaviour
{
    /// <summary>
    /// Sends the user id, device token and OS as headers. The callback gets (true, server message)
    /// only when the reply's resultCode is 1, (false, server message) for any other code, and
    /// (false, "") when the request itself fails.
    /// </summary>
    public IEnumerator ApiAddNotifyToken(int userID, string firebaseToken, string deviceOS, Action<bool, string> callback)
    {
        // The form stays empty because every value travels in a header; Post still needs a form
        // argument.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_ADD_NOTIFY_TOKEN, form))
        {
            www.SetRequestHeader("userid", userID.ToString());
            www.SetRequestHeader("token", firebaseToken);
            www.SetRequestHeader("deviceos", deviceOS);
            www.SetRequestHeader("lang", GetLanguageString());
            // The coroutine suspends here until the request finishes or fails; everything below
            // runs in a later frame.
            yield return www.SendWebRequest();
            // isNetworkError covers connection failures and timeouts, and isHttpError covers error
            // status codes; either way the body is not parsed.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_ADD_NOTIFY_TOKEN);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                // The new instance from the line above is replaced by the parsed reply. A body
                // that is not valid JSON makes DeserializeObject throw inside the coroutine, and
                // then no callback runs.
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Unlike its neighbours, this call sends its values as form fields, not headers. It has no
    /// callback and ignores the reply, so the caller only learns when the coroutine ends.
    /// </summary>
    public IEnumerator ApiMarkReadNotify(string id, string userId, string title)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", userId);
        form.AddField("title", title);
        form.AddField("id", id);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_MARK_READ_NOTIFY, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
        }
    }

    /// <summary>
    /// Sends the phone string in a header. A resultCode of 1 yields (true, message); any other code
    /// yields (false, message); a failed request yields (false, "").
    /// </summary>
    public IEnumerator ApiGetOTP(string phoneNumbers, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_OTP, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_OTP);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Sends the same phone header as ApiGetOTP together with the code the user entered; the result
    /// mapping is the same as in ApiGetOTP.
    /// </summary>
    public IEnumerator ApiCheckOTP(string phoneNumbers, string otp, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_OTP, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("otp", otp);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_OTP);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Returns true whenever the awaited legacy call completes; an exception from that call reaches
    /// the awaiting caller instead of a false result.
    /// </summary>
    public async UniTask<bool> ApiCheckUsingCodeB2B(string accountid)
    {
        await ProfileService.Instance.LegacyApi.CheckUsingCodeB2B(accountid);
        return true;
    }

    public async UniTask<bool> ApiGetDataMHBL()
    {
        // Passes this APIRequest instance to the legacy call.
        await ProfileService.Instance.LegacyApi.GetMHBLConfiguration(this);
        return true;
    }

    /// <summary>
    /// Forwards the three strings unchanged and returns true once the legacy call completes.
    /// </summary>
    public async UniTask<bool> ApiSaveTypeUser(string userId, string typeUser, string typeGate)
    {
        await ProfileService.Instance.LegacyApi.SaveTypeUser(userId, typeUser, typeGate);
        return true;
    }
    /// <summary>
    /// Authenticates with the user id and token returned by this class's helper methods. Success
    /// depends only on the HTTP call, because resultCode is not checked; the parsed list lands in
    /// dataListDevice before callback(true).
    /// </summary>
    public IEnumerator ApiGetListDevice(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LIST_DEVICE, form))
        {
            www.SetRequestHeader("userId", GetUserIdString());
            www.SetRequestHeader("token", GetTokenString());
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LIST_DEVICE);
                callback(false);
            }
            else
            {
                // The empty instance is replaced on the next lines by the parsed body.
                dataListDevice = new DataListDevice();
                string json = www.downloadHandler.text.ToString();
                dataListDevice = JsonConvert.DeserializeObject<DataListDevice>(json);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Sends the device id to remove, with the stored user id and token. The result mapping matches
    /// the other ResponseMessage calls: resultCode 1 gives true, any other code gives false, and
    /// the server message is passed on.
    /// </summary>
    public IEnumerator ApiDeleteDevice(string deviceid, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_DELETE_DEVICE, form))
        {
            www.SetRequestHeader("userId", GetUserIdString());
            www.SetRequestHeader("token", GetTokenString());
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_DELETE_DEVICE);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// The reply body is a bare JSON array and is parsed straight into a List stored in
    /// dataListStickerTopic.
    /// </summary>
    public IEnumerator ApiGetStickerTopic(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_STICKER_TOPIC_CLASS, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_STICKER_TOPIC_CLASS);
                callback(false);
            }
            else
            {
                // These settings let null values and unknown JSON properties pass without errors
                // during parsing.
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                string json = www.downloadHandler.text.ToString();
                dataListStickerTopic = JsonConvert.DeserializeObject<List<DataListStickerTopic>>(json, settings);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Sends one key/value pair plus a hash in headers, authenticated by the stored profile id and
    /// token. Any successful HTTP reply counts as success, because the body is not parsed.
    /// </summary>
    public IEnumerator ApiUpdateUserSetting(string hash, string key, string value, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_USER_SETTING, form))
        {
            www.SetRequestHeader("profileid", GetProfileIdString());
            www.SetRequestHeader("token", GetTokenString());
            www.SetRequestHeader("hash", hash);
            www.SetRequestHeader("key", key);
            www.SetRequestHeader("value", value);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_USER_SETTING);
                callback(false);
            }
            else
            {
                string json = www.downloadHandler.text.ToString();
                callback(true);
            }
        }
    }

    /// <summary>
    /// Requests one setting by hash and key. The whole reply is parsed into dataGetUserSeting, and
    /// callback(true) follows on any successful HTTP reply.
    /// </summary>
    public IEnumerator ApiGetUserSetting(string hash, string key, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_USER_SETTING, form))
        {
            www.SetRequestHeader("profileid", GetProfileIdString());
            www.SetRequestHeader("token", GetTokenString());
            www.SetRequestHeader("hash", hash);
            www.SetRequestHeader("key", key);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_USER_SETTING);
                callback(false);
            }
            else
            {
                dataGetUserSeting = new DataGetUserSeting();
                string json = www.downloadHandler.text.ToString();
                dataGetUserSeting = JsonConvert.DeserializeObject<DataGetUserSeting>(json);
                callback(true);
            }
        }
    }


    /// <summary>
    /// Fetches the live-class game data for a level and week. On resultCode 1 it registers each
    /// game in dicData, records the class as a part in LessonAndPartIdentity.partIdentity and sets
    /// the current part id on DataManager. This request sends version, device-type and product
    /// headers but no lang header.
    /// </summary>
    public IEnumerator ApiGetInfoLiveClassForIxtaNix(string levelid, string weekIndex, string userid, string isVip, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_INFO_LIVE_CLASS, form))
        {
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("weekindex", weekIndex);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("isvip", isVip);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("product", "ixtanix");

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_INFO_LIVE_CLASS);
                callback(false);
            }
            else
            {
                string json = www.downloadHandler.text.ToString();
                ResponseMessage response = new ResponseMessage();
                // Two-pass parse of the same text: the generic envelope is read first to check
                // resultCode, and only then is the full DataGameLiveClass parsed.
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                if (response.resultCode == 1)
                {
                    dataGameLiveClass = new DataGameLiveClass();
                    dataGameLiveClass = JsonConvert.DeserializeObject<DataGameLiveClass>(json);
                    // The new part starts with both done flags false and an empty step list; the
                    // loop below fills the step list in the order the server lists the games.
                    PartResourcesStatus part = new PartResourcesStatus
                    {
                        isLiveClass = true,
                        partIdentity = dataGameLiveClass.data.info.id,
                        statusDoneDataPart = false,
                        statusDoneResources = false,
                        listStepsId = new List<int>()
                    };

                    // Example: games with ids 5 and 7 give listStepsId [5, 7] and dicData entries
                    // "5" and "7". An id already in dicData is overwritten with the newer game
                    // object.
                    foreach (var g in dataGameLiveClass.data.games)
                    {
                        part.listStepsId.Add(g.id);
                        // Add throws on an existing key, so a key that is already present goes
                        // through the indexer instead.
                        if (!dicData.ContainsKey(g.id.ToString()))
                        {
                            dicData.Add(g.id.ToString(), g);
                        }
                        else dicData[g.id.ToString()] = g;
                    }
                    // Removes at most the first entry whose partIdentity matches, then stops.
                    // Example: [A(10), B(12)] with a new part 10 becomes [B(12), new(10)] after
                    // the Add below, so a refreshed part always moves to the end.
                    for (int i = 0; i < LessonAndPartIdentity.partIdentity.Count; i++)
                    {
                        if (LessonAndPartIdentity.partIdentity[i].partIdentity == part.partIdentity)
                        {
                            LessonAndPartIdentity.partIdentity.RemoveAt(i);
                            break;
                        }
                    }
                    LessonAndPartIdentity.partIdentity.Add(part);
                    // Records this live class's id as the current part id on the DataManager
                    // singleton.
                    DataManager.Instance.jalnenixKeyInt.idPart = dataGameLiveClass.data.info.id;
                    callback(true);
                }
                else callback(false);
            }
        }
    }

    /// <summary>
    /// Uses the v2 list endpoint with a profile id passed in by the caller, not read from a helper.
    /// The parsed list is stored in dataListInfoLiveClass whenever the HTTP call succeeds.
    /// </summary>
    public IEnumerator ApiGetListInfoLiveClass(string profileID, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LIST_INFO_LIVE_CLASS_V2, form))
        {
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LIST_INFO_LIVE_CLASS_V2);
                callback(false);
            }
            else
            {
                dataListInfoLiveClass = new DataListInfoLiveClass();
                string json = www.downloadHandler.text.ToString();
                dataListInfoLiveClass = JsonConvert.DeserializeObject<DataListInfoLiveClass>(json);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Submits a live-class game score. Every value, including point and time, is sent as a header
    /// string, so the caller formats the numbers. resultCode 1 maps to (true, message), any other
    /// code to (false, message), and a failed request to (false, "").
    /// </summary>
    public IEnumerator ApiUpPointLiveClass(string profileid, string userid, string token, string liveid, string gameid, string point, string time, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT_LIVE_CLASS, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("liveid", liveid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("gameid", gameid);
            www.SetRequestHeader("time", time);
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UP_POINT_LIVE_CLASS);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Loads the ranking for one game of a live class into rankingLiveClass. The caller's profile
    /// id is sent as well.
    /// </summary>
    public IEnumerator ApiGetRankingGameLiveClass(string liveid, string gameid, string profileid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LIST_RANKING, form))
        {
            www.SetRequestHeader("liveid", liveid);
            www.SetRequestHeader("gameid", gameid);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("profileid", profileid);
            // UnityWebRequest.timeout is in seconds, so a ranking reply slower than 2 seconds
            // aborts. It then counts as a network error and gives callback(false).
            www.timeout = 2;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LIST_RANKING);
                callback(false);
            }
            else
            {
                rankingLiveClass = new RankingLiveClass();
                string json = www.downloadHandler.text.ToString();
                rankingLiveClass = JsonConvert.DeserializeObject<RankingLiveClass>(json);
                callback(true);
            }
        }
    }

    /// <summary>
    /// numreact is forwarded as a header string. The reply is parsed leniently into reactInfo, and
    /// callback(true) follows any successful HTTP call.
    /// </summary>
    public IEnumerator ApiGetReactInfo(string liveid, string profileid, string numreact, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_REACT_INFO, form))
        {
            www.SetRequestHeader("liveid", liveid);
            www.SetRequestHeader("numreact", numreact);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("profileid", profileid);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_REACT_INFO);
                callback(false);
            }
            else
            {
                reactInfo = new ReactInfo();
                string json = www.downloadHandler.text.ToString();
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                reactInfo = JsonConvert.DeserializeObject<ReactInfo>(json, settings);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Reports only whether resultCode was 1; the server message is dropped, so the caller cannot
    /// tell a rejected email from a failed request.
    /// </summary>
    public IEnumerator CheckEmail(string email, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_EMAIL, form))
        {
            www.SetRequestHeader("email", email);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_EMAIL);
                callback(false);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    public IEnumerator ApiLoginByEmail(string userName, Action<int, string, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_EMAIL, form))
        {
            www.SetRequestHeader("email", userName);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            www.SetRequestHeader("Accept", "text/csv");
            www.SetRequestHeader("product", "ixtanix");
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_EMAIL);
                callback(0, www.error, "");
            }
            else {
                ResponseLoginByUserNamePassword response = new ResponseLoginByUserNamePassword();
                string json = www.downloadHandler.text.ToString();
                response = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);
                if (response.resultCode == 1)
                {
                    // An empty or missing isOfflineChannel selects the normal login.
                    if (string.IsNullOrEmpty(response.isOfflineChannel))
                    {
                        // DeleteAll runs first so that every earlier stored preference is gone. If
                        // it ran after the three Set calls below, it would erase the new login as
                        // well.
                        PlayerPrefs.DeleteAll();
                        // The same JSON is parsed again as UserInfo. users and access_token each
                        // need at least one element, or the index [0] lookups below throw.
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        // The first entry of users becomes the stored profile, and the first
                        // access token becomes the stored token.
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        // The parsed user info is then handed to the ixtaNixConfig on DataManager
                        // before the caller hears of success.
                        DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
                        callback(1, response.message, userName);
                    }
                    else
                    {
                        // int.Parse throws if isOfflineChannel is not numeric. Only the value 1
                        // reaches a callback on this path.
                        if (int.Parse(response.isOfflineChannel) == 1)
                        {
                            // The offline-channel path keeps all other stored preferences and only
                            // overwrites the token with the one at the top level of the reply.
                            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, response.token);
                            callback(2, response.message, userName);
                        }
                    }
                }
                else
                {
                    callback(0, response.message, userName);
                }
            }
        }
    }

    /// <summary>
    /// The profile id is sent under the header "username" when isBuildAndroidNative_IOS is true,
    /// and under "profileId" otherwise. There is no callback, and a failure is only logged.
    /// </summary>
    public IEnumerator ApiPushReact(string token, bool isBuildAndroidNative_IOS, string profileId, string liveId)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_PUSH_REACT, form))
        {
            www.SetRequestHeader("token", token);
            if (isBuildAndroidNative_IOS)
            {
                www.SetRequestHeader("username", profileId);
            }
            else
            {
                www.SetRequestHeader("profileId", profileId);
            }
            www.SetRequestHeader("liveId", liveId);
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_PUSH_REACT);
            }
        }
    }

    /// <summary>
    /// Loads the main categories for a level into dataCategories, unless CanUseCategoryV2Cache
    /// accepts the data already held for that level.
    /// </summary>
    public IEnumerator ApiGetListMainCategory_V2(int levelID, string profileID, Action<bool> callback)
    {
        // On a cache hit the callback runs in the same frame the coroutine starts, and yield break
        // ends it without any request.
        if (CanUseCategoryV2Cache(levelID))
        {
            callback(true);
            yield break;
        }

        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.CATEGORY_V2, form))
        {
            www.SetRequestHeader("level", levelID.ToString());
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("product", "ixtanix");

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.CATEGORY_V2);
                callback(false);
            }
            else
            {
                Response response = new Response();
                string json = www.downloadHandler.text.ToString();
                response = JsonConvert.DeserializeObject<Response>(json);
                // A resultCode other than 1 gives callback(false) and leaves dataCategories as it
                // was.
                if (response.resultCode == 1)
                {
                    dataCategories = new DataCategories();
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    dataCategories = JsonConvert.DeserializeObject<DataCategories>(json, settings);
                    // Stamps the level the data was fetched for onto the parsed object, since the
                    // server reply is not relied on for it.
                    dataCategories.levelId = levelID;
                    callback(true);
                }
                else callback(false);
            }
        }
    }

    /// <summary>
    /// categoryType and categoryName are not sent to the server. They are echoed back in the
    /// callback so the caller knows which request finished; every failure reports -1 and ""
    /// instead.
    /// </summary>
    public IEnumerator ApiGetListCategoryByType(string profileID, string levelID, string categoryID, int categoryType, string categoryName,  Action<bool, int, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CATEGORY_LIST_BY_TYPE, form))
        {
            www.SetRequestHeader("level", levelID);
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("categoryid", categoryID);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CATEGORY_LIST_BY_TYPE);
                callback(false, -1, "");
            }
            else
            {
                Response response = new Response();
                string json1 = www.downloadHandler.text.ToString();
                // The envelope is parsed first only to check resultCode; the full
                // CategoryListByType parse below reads the same body text again.
                response = JsonConvert.DeserializeObject<Response>(json1);
                if (response.resultCode == 1)
                {
                    categoryDataList = new CategoryListByType();
                    string json = www.downloadHandler.text.ToString();

                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    categoryDataList = JsonConvert.DeserializeObject<CategoryListByType>(json, settings);
                    callback(true, categoryType, categoryName);
                }
                else callback(false, -1, "");
            }
        }
    }

    /// <summary>
    /// Loads the games of one unit into categoryListGame. unitID is sent as a header, and unitID
    /// and unitName are echoed in the callback on success; a failure gives (false, -1, "").
    /// </summary>
    public IEnumerator ApiGetListCategoryGamesInUnit(string profileID, int unitID, string unitName,  Action<bool, int, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CATEGORY_LIST_GAME_UNIT, form))
        {
            // With these flags set, disposing the request also releases its certificate and
            // download handlers.
            www.disposeCertificateHandlerOnDispose = true;
            www.disposeDownloadHandlerOnDispose = true;
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("unitid", unitID.ToString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CATEGORY_LIST_GAME_UNIT);
                callback(false, -1, "");
            }
            else
            {
                Response response = new Response();
                string json1 = www.downloadHandler.text.ToString();
                response = JsonConvert.DeserializeObject<Response>(json1);
                if (response.resultCode == 1)
                {
                    categoryListGame = new CategoryListGame();
                    string json = www.downloadHandler.text.ToString();
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    categoryListGame = JsonConvert.DeserializeObject<CategoryListGame>(json, settings);
                    callback(true, unitID, unitName);
                }
                else callback(false, -1, "");
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Submits a step score. The parsed resultCode is passed straight to the callback as the
    /// success flag; an HTTP or network failure gives false without parsing.
    /// </summary>
    public IEnumerator ApiCategoryUpPoint(string profileID, string userId, string stepID, string point, string unitID, string level, string token, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CATEGORY_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("userid", userId);
            www.SetRequestHeader("stepid", stepID);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("unitid", unitID);
            www.SetRequestHeader("level", level);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CATEGORY_UP_POINT);
                callback(false);
            }
            else
            {
                // The reply is parsed as ResultUpPoint, whose resultCode is used directly as the
                // callback's bool.
                ResultUpPoint response = JsonConvert.DeserializeObject<ResultUpPoint>(www.downloadHandler.text);
                callback(response.resultCode);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Sends the age with the profile id and phone number. This is the only method here that uses
    /// null-conditional calls, so a null callback is allowed; elsewhere a null callback throws when
    /// invoked.
    /// </summary>
    public IEnumerator ApiAgeCategory(string profileID, string phoneNumber, string age, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_AGE_CATEGORY, form))
        {
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("phone", phoneNumber);
            www.SetRequestHeader("age", age);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_AGE_CATEGORY);
                callback?.Invoke(false);
            }
            else
            {
                ResultUpPoint response = JsonConvert.DeserializeObject<ResultUpPoint>(www.downloadHandler.text);
                // As in ApiCategoryUpPoint, the parsed resultCode is handed over directly as the
                // bool result.
                callback?.Invoke(response.resultCode);
            }
            www.Dispose();
        }
    }
}
