using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Cysharp.Threading.Tasks;

public partial class APIRequest : MonoBehaviour
{
    #region UPDATE POINT
    #region API MỚI
    /// <summary>
    /// Sends a finished part's score with every value as a request header over an empty form body.
    /// The callback gets (true, server message) only when resultCode is 1, (false, message) for any
    /// other code, and (false, "") on an HTTP or network failure. Unlike ApiUpPointMath, userid
    /// comes after json in this parameter list, so positional calls cannot be copied between the
    /// two.
    /// </summary>
    public IEnumerator ApiUpPointClass(string profileid, string token, string levelid, string unitid, string lessonid, string partid, string point, string json, string userid,
        int stickerId,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        // The using block disposes the request once the coroutine leaves it, after the callback
        // has run.
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT_CLASS, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);
            // The product header is a fixed value, the same one sent by the other point and
            // account calls here.
            www.SetRequestHeader("product", "ixtanix");
            // Converts the steps JSON to ASCII with an empty replacement fallback, so every
            // character outside ASCII is dropped rather than escaped; for example {"a":"bé"}
            // becomes {"a":"b"}. This filtered string is also what the fallback call below
            // receives.
            json = Encoding.ASCII.GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding(Encoding.ASCII.EncodingName, new EncoderReplacementFallback(string.Empty), new DecoderExceptionFallback()), Encoding.UTF8.GetBytes(json)));
            www.SetRequestHeader("steps", json);
            www.SetRequestHeader("lang", GetLanguageString());
            // A stickerId of -1 means no sticker, and in that case the stickerid header is not
            // sent at all.
            if (stickerId != -1)
            {
                www.SetRequestHeader("stickerid", stickerId.ToString());
            }
            // The coroutine pauses here until the server answers or the request fails; the
            // callback runs only after this point.
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UP_POINT_CLASS);
                // On failure the same values, including the already filtered steps and the same
                // callback, are resent through ApiUpPoint in a coroutine of its own. This method
                // then reports (false, "") at once, without waiting for that second request.
                StartCoroutine(ApiUpPoint(profileid: profileid, token: token, levelid: levelid, unitid: unitid
                    , lessonid: lessonid, partid: partid, point: point, json: json, userid: userid, stickerId: stickerId, callback));
                callback(false, "");
            }
            else
            {
                ResponseMessage responseCamp = new ResponseMessage();
              
                // Newtonsoft throws on a body that is not valid JSON, and that ends this coroutine
                // before any callback is made.
                responseCamp = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (responseCamp.resultCode == 1)
                {
                    callback(true, responseCamp.message);
                }
                else
                {
                    callback(false, responseCamp.message);
                }
            }
        }
    }
    /// <summary>
    /// Uses the same header-only protocol as ApiUpPointClass against the math endpoint, with userid
    /// second in the parameter list. There is no resend on failure: an HTTP or network error only
    /// reports (false, "").
    /// </summary>
    public IEnumerator ApiUpPointMath(string profileid, string userid, string token, string levelid, string unitid, string lessonid, string partid, string point, string json,
        int stickerId,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT_MATH, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("product", "ixtanix");
            // As in ApiUpPointClass, -1 leaves out the stickerid header.
            if (stickerId != -1)
            {
                www.SetRequestHeader("stickerid", stickerId.ToString());
            }
            www.SetRequestHeader("lang", GetLanguageString());
            // Strips non-ASCII characters from the steps JSON, in the same way as ApiUpPointClass,
            // before the JSON goes into a header.
            json = Encoding.ASCII.GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding(Encoding.ASCII.EncodingName, new EncoderReplacementFallback(string.Empty), new DecoderExceptionFallback()), Encoding.UTF8.GetBytes(json)));
            www.SetRequestHeader("steps", json);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UP_POINT_MATH);
                callback(false, "");
            }
            else
            {
                ResponseMessage responseCamp = new ResponseMessage();
               
                responseCamp = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (responseCamp.resultCode == 1)
                {
                    callback(true, responseCamp.message);
                }
                else
                {
                    callback(false, responseCamp.message);
                }
            }
        }
    }
    #endregion
    #endregion
    //api lưu point dynamic link
    public IEnumerator ApiDynamicLinkUpPoint(string profileid, string token, string partid, string point, string json, string userid, Action<bool,
        string> callback)
    {
        // Unlike the two point methods above, this one puts the steps JSON into its header without
        // filtering and sends no product header. Results follow the same rule: (true, message)
        // only for resultCode 1.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_DYNAMICLINK_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("steps", json);
            www.SetRequestHeader("userid", userid);            
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_DYNAMICLINK_UP_POINT);
                callback(false, "");
            }
            else
            {
               ResponseMessage responseCamp = new ResponseMessage();
                
                responseCamp = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (responseCamp.resultCode == 1)
                {
                    callback(true, responseCamp.message);
                }
                else
                {
                    callback(false, responseCamp.message);
                }
            }
        }
    }

    #region CHECK PHONE
    
    public IEnumerator ApiCheckPhone(string phoneNumbers,string userID,string token,string voucher_ID, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_PHONE, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("userid",userID);
            www.SetRequestHeader("token",token);
            www.SetRequestHeader("voucherid",voucher_ID);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_PHONE);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage responseCamp = new ResponseMessage();
               
                responseCamp = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (responseCamp.resultCode == 1)
                {
                    callback(true, responseCamp.message);
                }
                else
                {
                    callback(false, responseCamp.message);
                }
            }
        }
    }
    /// <summary>
    /// Sends a referral as form fields in the body rather than as headers, and sends no lang
    /// header. A null or empty sender name or phone goes out as an empty field; the invited values
    /// and the account id are sent as given.
    /// </summary>
    public IEnumerator ApiMGMLandingPage(string senderPhone,string senderName,string invitedPhone, string invitedName, string accountId, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("sender_name",string.IsNullOrEmpty(senderName)?"":senderName);
        form.AddField("sender_phone",string.IsNullOrEmpty(senderPhone)?"":senderPhone);
        form.AddField("invite_name",invitedName);
        form.AddField("invite_phone",invitedPhone);
        form.AddField("accountid",accountId);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_MGM, form))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_MGM);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage responseCamp = new ResponseMessage();
               
                responseCamp = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (responseCamp.resultCode == 1)
                {
                    callback(true, responseCamp.message);
                }
                else
                {
                    callback(false, responseCamp.message);
                }
            }
        }
    }
    /// <summary>
    /// Checks a phone for this device and calls back (ok, message, verified, uuid). uuid is always
    /// empty. verified is -1 on a transport failure, 0 when resultCode is not 1, and otherwise the
    /// server's own value.
    /// </summary>
    public IEnumerator ApiCheckPhoneV2(string phoneNumbers,Action<bool, string,int, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_PHONE_V2, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            // The Temp getters supply user id and token here, where most other calls use
            // GetUserIdString and GetTokenString.
            www.SetRequestHeader("userid",GetUserIdStringTemp());
            www.SetRequestHeader("token",GetTokenStringTemp());
            www.SetRequestHeader("deviceid",deviceID);
            www.SetRequestHeader("product","ixtanix");
            
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_PHONE);
                callback(false, www.error,-1, "");
            }
            else
            {
                ResponseMessage responseCamp = new ResponseMessage();
                var response = www.downloadHandler.text;
                responseCamp = JsonConvert.DeserializeObject<ResponseMessage>(response);
                if (responseCamp.resultCode == 1)
                {
                    // verified arrives as a string, and int.Parse throws if it is not a whole
                    // number, which ends the coroutine with no callback. A success with verified 0
                    // has the same third argument as a failure, so callers must check the bool
                    // first.
                    int verified = int.Parse(responseCamp.verified);
                    string uuid = "";
                    // When verified is 0 the reply also holds a full account. All PlayerPrefs are
                    // wiped first so no key from a previous account survives. Then the new user
                    // id, the first profile's id and the first access token are stored, and the
                    // VIP data is handed to ixtaNixConfig.
                    if (verified == 0)
                    {
                        //reset
                        PlayerPrefs.DeleteAll();
                        //Get info
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(response);
                        // Only the first entry of users and of access_token is kept; any further
                        // profiles or tokens in the reply are ignored.
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN,userInfo.access_token[0].token);
                        DataManager.Instance.ixtaNixConfig.ReadData(userInfo); //Lưu thông tin vip
                    }
                    callback(true, responseCamp.message,verified, uuid);
                }
                else
                {
                    callback(false, responseCamp.message,0, "");
                }
            }
        }
    }
    /// <summary>
    /// Api update thông tin lên server khi kích hoạt mã active
    /// </summary>
    /// <param name="phone">Số điện thoại nhập hoặc gửi từ đường deeplink</param>
    /// <param name="activeCode">Mã kích hoạt</param>
    /// <param name="voucherID">Mã voucher liên quan</param>
    /// <param name="attachPhone">Nếu account đang là vsmart thì em này sẽ truyền thêm cái params cho api mới biết</param>
    /// <param name="callback">bool + string có lỗi thì lội trả về báo lỗi string</param>
    public IEnumerator ApiActiveCodeUpdateInfo(string phone, string activeCode, string voucherID,string attachPhone ,Action<bool, string> callback)
    {
        // The activation data goes in the form body; only product and lang are sent as headers,
        // further down.
        WWWForm form = new WWWForm();
        // Each field falls back to a value saved in PlayerPrefs when its argument is null or
        // empty, and a missing key gives an empty string. phone falls back to the attach-phone
        // key, the same key used for attach_phone below.
        form.AddField("phone", string.IsNullOrEmpty(phone)?PlayerPrefs.GetString(DataInfo.KEY_ATTACH_PHONE):phone);
        form.AddField("userid", GetUserIdString());
        form.AddField("token", GetTokenString());
        form.AddField("active_code", string.IsNullOrEmpty(activeCode)?PlayerPrefs.GetString(DataInfo.KEY_ACTIVE_CODE):activeCode);
        form.AddField("voucher_id", string.IsNullOrEmpty(voucherID)?PlayerPrefs.GetString(DataInfo.KEY_VOUCHER_ID):voucherID);
        form.AddField("attach_phone", string.IsNullOrEmpty(attachPhone)?PlayerPrefs.GetString(DataInfo.KEY_ATTACH_PHONE):attachPhone);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO, form))
        {
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                var responseText = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(responseText);
                if (response.resultCode == 1)
                {
                    // KEY_L1_TYPE is read before the wipe below and written back after it, so it
                    // is the only earlier preference carried over. The saved active code, voucher
                    // and attach phone used as fallbacks above are erased by a successful
                    // activation.
                    string l1_type = string.Empty;
                    if (PlayerPrefs.HasKey(DataInfo.KEY_L1_TYPE))
                    {
                        l1_type = PlayerPrefs.GetString(DataInfo.KEY_L1_TYPE);
                    }

                    //reset
                    PlayerPrefs.DeleteAll();
                    //Get info
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(responseText);
                    // These are the same keys that ApiCheckPhoneV2, ApiUpdateProfileInfo and
                    // ApiUpdateUserInfo write, taken from the first profile and token in the
                    // reply.
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN,userInfo.access_token[0].token);
                    if (!string.IsNullOrEmpty(l1_type))
                    {
                        PlayerPrefs.SetString(DataInfo.KEY_L1_TYPE,l1_type);
                    }
                    // VIP data is refreshed only after PlayerPrefs hold the new identity.
                    DataManager.Instance.ixtaNixConfig.ReadData(userInfo); //Lưu thông tin vip
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Reloads the current profile, mainly its unlocked stickers, with a five-second timeout and a
    /// fresh requestid on every call. On failure the callback gets the result of
    /// CanUseProfileInfoCache instead of a plain false.
    /// </summary>
    public IEnumerator ApiProfileUser(Action<bool> callback)
    {
        using (var www = new UnityWebRequest(LocalPathUtils.API_PROFILE_USER, "POST"))
        {
            www.SetRequestHeader("profileid",GetProfileIdString());
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("token", GetTokenString());
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("requestid", CreateNewGUID());
            // A UnityWebRequest built with its constructor has no download handler, so without
            // this buffer there would be no downloadHandler.text to read.
            www.downloadHandler = new DownloadHandlerBuffer();
            www.timeout = 5;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_PROFILE_USER);
                bool resUseInfoClassCache = CanUseProfileInfoCache();
                callback(resUseInfoClassCache);
            }
            else
            {
                profileUser = new ProfileUser();
                var responseText = www.downloadHandler.text;

                // Null values leave the ProfileUser defaults in place, and JSON members with no
                // matching property are skipped instead of causing an error.
                var setting = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                    
                profileUser = JsonConvert.DeserializeObject<ProfileUser>(responseText, setting);
                var listStickers = new List<int>();
                // Each sticker id arrives as a string and goes through int.Parse, so an entry that
                // is not a number throws. If the data or its sticker list is missing, the list
                // stays empty.
                if (profileUser != null && profileUser.data != null && profileUser.data.unlockedStickers != null)
                {
                    foreach (var unlockedSticker in profileUser.data.unlockedStickers)
                    {
                        var stickerId = int.Parse(unlockedSticker);
                        listStickers.Add(stickerId);
                    }
                }
                // The server's list is passed to the local sticker profile even when it is empty,
                // and callback(true) follows whatever the reply held.
                LocalStickerProfile.Instance.OverideProfileFromServer(listStickers);
                callback(true);
            }
        }
    }
    
    /// <summary>
    /// Replaces only userInfo.info from the server, so userInfo must already exist. The VIP day
    /// counts for general, class, math and story are copied into jalnenixKeyProfile before
    /// ixtaNixConfig reads the whole userInfo again.
    /// </summary>
    public IEnumerator ApiUserInfo(string userid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_USER_INFO, form))
        {
            www.SetRequestHeader("userid", userid);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_USER_INFO);
                callback(false);
            }
            else
            {
                var infoServer = JsonConvert.DeserializeObject<MainInfo>(www.downloadHandler.text);
                userInfo.info = infoServer;
                //Set thông tin vip cho config
                DataManager.Instance.jalnenixKeyProfile.vipDay = infoServer.days_vip;
                DataManager.Instance.jalnenixKeyProfile.vipDayClass = infoServer.days_vip_class;
                DataManager.Instance.jalnenixKeyProfile.vipDayMath = infoServer.days_vip_math;
                DataManager.Instance.jalnenixKeyProfile.vipDayStory = infoServer.days_vip_story;
                DataManager.Instance.ixtaNixConfig.ReadData(userInfo); //Lưu thông tin vip
                callback(true);
            }
        }
    }

    /// <summary>
    /// Sends a usage log and forgets it: there is no callback, and a failure is only written to the
    /// debug log. The three overloads share one endpoint and differ only in how many headers they
    /// add.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string userid, string deviceid, string lessonid)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid",userid);
            www.SetRequestHeader("deviceid",deviceid);
            www.SetRequestHeader("lessonid",lessonid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
        }
    }
    
    /// <summary>
    /// Adds the part, step and action to the basic lesson log.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string userid, string deviceid, string lessonid,string partid,string stepid,string action)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid",userid);
            www.SetRequestHeader("deviceid",deviceid);
            www.SetRequestHeader("lessonid",lessonid);
            www.SetRequestHeader("partid",partid);
            www.SetRequestHeader("stepid",stepid);
            www.SetRequestHeader("action",action);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
        }
    }

    /// <summary>
    /// Adds a timer header on top of the previous overload's headers; the value is sent exactly as
    /// the caller formatted it.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string userid, string deviceid, string lessonid, string partid,string stepid, string timer, string action)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid",userid);
            www.SetRequestHeader("deviceid",deviceid);
            www.SetRequestHeader("lessonid",lessonid);
            www.SetRequestHeader("partid",partid);
            www.SetRequestHeader("stepid",stepid);
            www.SetRequestHeader("action",action);
            www.SetRequestHeader("timer",timer);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
        }
    }

    /// <summary>
    /// Uses the log report endpoint with the action header fixed to "16", and sends the failing
    /// file path and the error text as headers.
    /// </summary>
    public IEnumerator ApiSaveLogDownloadError(string userid, string deviceid,string filePath,string ErrorMsg)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid",userid);
            www.SetRequestHeader("deviceid",deviceid);
            www.SetRequestHeader("file_path",filePath);
            www.SetRequestHeader("error_msg",ErrorMsg);
            www.SetRequestHeader("action","16");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
        }
    }

    /// <summary>
    /// Uses the same endpoint with action "17", taking the user id from GetUserIdString and the
    /// device from the deviceID member. Unlike the other log calls it sends no lang header.
    /// </summary>
    public IEnumerator ApiSaveLogMicroPhonePermission()
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("deviceid",deviceID);
            www.SetRequestHeader("action","17");
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
        }
    }
    
    
    /// <summary>
    /// Returns false without sending anything when profileUser has not been loaded. The userID
    /// argument is only logged: the body takes the profile and user id from jalnenixKeyProfile and
    /// only the token from the arguments. Network or HTTP failures, including the five-second
    /// timeout, count as a valid token, so only resultCode 0 logs the user out.
    /// </summary>
    public async UniTask<bool> TaskValidateToken(int userID, string token)
    {
        if (profileUser == null)
        {
            Debug.Log("[VALIDATE ERROR]: profile user  = null");
            return false;
        }
        Debug.Log($"[VALIDATE]: userID = {userID}");
        // The form is sent as a raw body with an explicit urlencoded content type, because a
        // request built with its constructor has no upload handler.
        var bodyForm = new WWWForm();
        bodyForm.AddField("profileid",DataManager.Instance.jalnenixKeyProfile.profileid);
        bodyForm.AddField("userid",DataManager.Instance.jalnenixKeyProfile.userId);
        bodyForm.AddField("token",token);
        bodyForm.AddField("product","ixtanix");
        var task = new UnityWebRequest(LocalPathUtils.API_VALIDATE_TOKEN, "POST");
        task.uploadHandler = new UploadHandlerRaw(bodyForm.data);
        task.downloadHandler = new DownloadHandlerBuffer();
        task.timeout = 5;
        task.SetRequestHeader("Content-Type","application/x-www-form-urlencoded");
        task.SetRequestHeader("platform",platform);
        task.SetRequestHeader("lang",GetLanguageString());
        task.SetRequestHeader("requestid", CreateNewGUID());
        var operation = task.SendWebRequest();
        // A failed request does not throw past this await, so the code always goes on to check the
        // error flags below.
        await UnityWebRequestErrorAsync(operation);
        var data = task.downloadHandler.text;
        if (task.isHttpError || task.isNetworkError)
        {
            Debug.Log($"[VALIDATE]: error {data}");
            return true;
        }

        var response = JsonConvert.DeserializeObject<ResponseMessage>(data);
        // Any code other than 0 counts as valid, not only 1. Code 0 clears the stored login
        // through ResetDataLogOut before returning false.
        if (response.resultCode == 0)
        {
            Debug.Log($"[VALIDATE]: login another device");
            DataManager.Instance.ResetDataLogOut();
            return false;
        }
        Debug.Log($"[VALIDATE]: token is valid: {response.message}");
        return true;
    }
    
    /// <summary>
    /// bytes must not be null, because its Length is read; an empty array sends the profile fields
    /// without an image. On resultCode 1 the reply is read again as UserInfo and the ids and token
    /// in PlayerPrefs are overwritten, without clearing other keys or refreshing VIP data.
    /// </summary>
    public IEnumerator ApiUpdateProfileInfo(string fullName,string birthday, int gender, byte[] bytes, int profileID,
        string token, Action<bool,string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("fullname", fullName);
        form.AddField("birthday", birthday);
        form.AddField("gender", gender.ToString());
        form.AddField("profileid",profileID);
        form.AddField("token",token);
        if (bytes.Length > 0)
        {
            // Adding binary data makes Unity send the form as multipart instead of urlencoded.
            form.AddBinaryData("image", bytes);
        }
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_PROFILE_INFO, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_PROFILE_INFO);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                var resposeText = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(resposeText);
                if (response.resultCode == 1)
                {
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(resposeText);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN,userInfo.access_token[0].token);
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
     /// Updates one account field per call, with typeInput choosing which optional argument is
     /// sent; for example typeInput 3 sends only email along with userid and token. A value outside
     /// 0 to 5 sends userid and token alone. A successful reply is handled as in
     /// ApiUpdateProfileInfo.
     /// </summary>
     public IEnumerator ApiUpdateUserInfo(int typeInput, Action<bool,string> callback, string phoneNumbers = null,
         string fullName = null, string address = null, string email = null, string password = null, string userName = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", GetUserIdString());
        form.AddField("token", GetTokenString());
        switch (typeInput)
        {
            case 0:
                form.AddField("fullname", fullName);
                break;
            case 1:
                form.AddField("phone", phoneNumbers);
                break;
            case 2:
                form.AddField("username", userName);
                break;
            case 3:
                form.AddField("email", email);
                break;
            case 4:
                form.AddField("address", address);
                break;
            case 5:
                form.AddField("password", password);
                break;
        }        
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_USER_INFO, form))
        {
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_USER_INFO);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                var resposeText = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(resposeText);
                if (response.resultCode == 1)
                {
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(resposeText);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN,userInfo.access_token[0].token);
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
    /// Fetches one lesson's report, with profile id and token taken from jalnenixKeyProfile, and
    /// stores the parsed result in lessonReport before calling back true. A failure leaves the
    /// previous lessonReport in place.
    /// </summary>
    public IEnumerator ApiLessonReport(string lessonid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LESSON_REPORT, form))
        {
            www.SetRequestHeader("profileid", (DataManager.Instance.jalnenixKeyProfile.profileid).ToString());
            www.SetRequestHeader("token", (DataManager.Instance.jalnenixKeyProfile.token).ToString());
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LESSON_REPORT);
                callback(false);
            }
            else
            {
                lessonReport = new LessonReport();
                var responseText = www.downloadHandler.text;
                lessonReport = JsonConvert.DeserializeObject<LessonReport>(responseText);
                callback(true);
            }
        }
    }

    public IEnumerator ApiTeacherCommentReport(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        // The level header comes from the "TextLevel" preference and falls back to "1" when that
        // key has never been saved.
        string lvlHas = PlayerPrefs.GetString("TextLevel", "1");

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_TEACHER_COMMENT, form))
        {
            www.SetRequestHeader("level", lvlHas);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_TEACHER_COMMENT);
                callback(false);
            }
            else
            {
                // On success teacherComment is replaced by the parsed reply; on failure the
                // previous value stays.
                teacherComment = new TeacherComment();
                var responseText = www.downloadHandler.text;
                teacherComment = JsonConvert.DeserializeObject<TeacherComment>(responseText);
                callback(true);
            }
        }
    }

    #region SPECIAL _ LEVEL 2

    
    /// <summary>
    /// Posts device and display settings to the config endpoint. A true result only means the
    /// request completed, because the reply is logged but not parsed. The platform parameter hides
    /// the class member of the same name that TaskValidateToken sends, and no timeout is set here.
    /// </summary>
    public async UniTask<bool> TaskGetConfig(string deviceid,string gender,string subtitle,string platform)
    {
        var bodyForm = new WWWForm();
        bodyForm.AddField("deviceid", deviceid);
        bodyForm.AddField("gender", gender);
        bodyForm.AddField("subtitle", subtitle);
        bodyForm.AddField("platform",platform);
        var task =
            new UnityWebRequest(LocalPathUtils.API_GET_CONFIG, "POST");
        task.uploadHandler = new UploadHandlerRaw(bodyForm.data);
        task.downloadHandler = new DownloadHandlerBuffer();
        task.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        task.SetRequestHeader("lang",GetLanguageString());
        var operation = task.SendWebRequest();
        await UnityWebRequestErrorAsync(operation);
        var data = task.downloadHandler.text;
        if (task.isHttpError || task.isNetworkError)
        {
            Debug.Log(task.error);
            return false;
        }
        
        Debug.Log($"[GET CONFIG SUCCESS]:{task.downloadHandler.text}");
        return true;
    }

    /// <summary>
    /// Applies one remote config node to DataManager. Keys must match exactly, but the package and
    /// gift values are compared after ToUpper, so "on" or "On" turns a flag on and any other
    /// non-empty value turns it off. An empty value leaves the flag as it was.
    /// </summary>
    private void SetConfigPackageLevel2(NodeConfig node)
    {
        if (node.key.Equals(SpecialPackageLevel2.KEY_IS_ON_PACKAGE2) && !string.IsNullOrEmpty(node.value))
        {
            if ("ON".Equals(node.value.ToUpper()))
            {
                DataManager.Instance.jalnenixKeyBool.isOnPackage2 = true;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isOnPackage2 = false;
            }
        }
        if (node.key.Equals(SpecialPackageLevel2.KEY_IS_ON_GIFTPACKAGE2) && !string.IsNullOrEmpty(node.value))
        {
            if ("ON".Equals(node.value.ToUpper()))
            {
                DataManager.Instance.jalnenixKeyBool.isOnGiftPackage2 = true;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isOnGiftPackage2 = false;
            }
        }
        // For the popup-off days, "15" stores 15. "0" or "-3" parse but are not positive, so the
        // stored value stays. "abc" or an empty value resets it to 30.
        if (node.key.Equals(SpecialPackageLevel2.KEY_DAYS_PACKAGE2_OFF_POPUP))
        {
            if (!string.IsNullOrEmpty(node.value))
            {
                int daysOff = -1;
                if (int.TryParse(node.value, out daysOff))
                {
                    if (daysOff > 0)
                    {
                        DataManager.Instance.jalnenixKeyInt.dayPackageLevel2OffPopup = daysOff;
                    }
                }
                else
                {
                    DataManager.Instance.jalnenixKeyInt.dayPackageLevel2OffPopup = 30;
                }
            }
            else
            {
                DataManager.Instance.jalnenixKeyInt.dayPackageLevel2OffPopup = 30;
            }
        }
    }
    #endregion
    #region API NOTIFICATION
    /// <summary>
    /// Loads marketing notifications for the chosen language id, which defaults to "1", with a
    /// 20-second timeout. On success notifyMKT is replaced; on failure it stays as it was.
    /// </summary>
    public async UniTask<bool> TaskGetNotification()
    {
        var bodyForm = new WWWForm();
        bodyForm.AddField("langid", PlayerPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, "1"));
        bodyForm.AddField("userid", DataManager.Instance.jalnenixKeyProfile.userId);
        bodyForm.AddField("deviceid", deviceID);
        var task =
            new UnityWebRequest(LocalPathUtils.API_GET_NOTIFICATION_MKT, "POST");
        task.uploadHandler = new UploadHandlerRaw(bodyForm.data);
        task.downloadHandler = new DownloadHandlerBuffer();
        task.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        task.SetRequestHeader("lang",GetLanguageString());
        task.timeout = 20;
        var operation = task.SendWebRequest();
        await UnityWebRequestErrorAsync(operation);
        var data = task.downloadHandler.text;
        if (task.isHttpError || task.isNetworkError)
        {
            Debug.Log($"[ERROR NOTIFY]:{task.error}");
            return false;
        }
        
        Debug.Log($"[GET NOTIFY]:{task.downloadHandler.text}");
        notifyMKT = JsonConvert.DeserializeObject<NotifyMKT>(data);
        return true;
    }
    #endregion
    #region API POPUP_MKT
    /// <summary>
    /// Follows the same pattern for the marketing popup list and keeps only the data member of the
    /// parsed root in popupMKTList.
    /// </summary>
    public async UniTask<bool> TaskGetPopupMKT()
    {
        var bodyForm = new WWWForm();
        bodyForm.AddField("langid", PlayerPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, "1"));
        bodyForm.AddField("product", "ixtanix");
        var task =
            new UnityWebRequest(LocalPathUtils.API_GET_MKT_POPUP, "POST");
        task.uploadHandler = new UploadHandlerRaw(bodyForm.data);
        task.downloadHandler = new DownloadHandlerBuffer();
        task.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        task.SetRequestHeader("lang",GetLanguageString());
        task.timeout = 20;
        var operation = task.SendWebRequest();
        await UnityWebRequestErrorAsync(operation);
        var data = task.downloadHandler.text;
        if (task.isHttpError || task.isNetworkError)
        {
            Debug.Log($"[ERROR POPUP MKT]:{task.error}");
            return false;
        }
        
        Debug.Log($"[GET POPUP MKT]:{task.downloadHandler.text}");
        popupMKTList = JsonConvert.DeserializeObject<IxtaNix.PopupListRoot>(data).data;
        return true;
    }
    #endregion

    #region GET POPUP MKT CYROTO

    /// <summary>
    /// Sends no body, only the lang header, with a 20-second timeout, and stores the parsed list in
    /// popupMKTListClass.
    /// </summary>
    public async UniTask<bool> TaskGetPopupMKTCyroTo()
    {
        var task =
            new UnityWebRequest(LocalPathUtils.API_GET_MKT_POPUP_LORRORIX_CLASS, "POST");
        task.downloadHandler = new DownloadHandlerBuffer();
        task.SetRequestHeader("lang",GetLanguageString());
        task.timeout = 20;
        var operation = task.SendWebRequest();
        await UnityWebRequestErrorAsync(operation);
        var data = task.downloadHandler.text;
        if (task.isHttpError || task.isNetworkError)
        {
            Debug.Log($"[ERROR POPUP MKT BABI CLASS]:{task.error}");
            return false;
        }
        
        Debug.Log($"[GET POPUP MKT BABI CLASS SUCCESS]:{task.downloadHandler.text}");
        popupMKTListClass = JsonConvert.DeserializeObject<IxtaNix.PopupListRoot>(data).data;
        return true;
    }

    #endregion

    /// <summary>
    /// Awaits the request without throwing on a failed response; the callers read isNetworkError
    /// and isHttpError afterwards.
    /// </summary>
    private async UniTask UnityWebRequestErrorAsync(UnityWebRequestAsyncOperation operation)
    {
        // UniTask reports a failed UnityWebRequest by throwing UnityWebRequestException. Catching
        // it here logs its message once and leaves the request's error flags set for the caller to
        // read.
        try
        {
            await operation;
        }
        catch (UnityWebRequestException ex)
        {
            Debug.Log(ex.Message);
        }
    }
}
