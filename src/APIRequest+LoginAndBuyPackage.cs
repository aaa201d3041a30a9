/*
 * Coroutines on the partial APIRequest MonoBehaviour that log a user in (by username, email,
 * phone, offline data or activation code), update the user's phone, list packages and place
 * package orders, all through UnityWebRequest POSTs. Each method fills a WWWForm, or leaves it
 * empty when the data travels in headers, and attaches the device fields held on the class
 * (deviceID, deviceName, deviceModel and so on). It then yields on SendWebRequest and splits on a
 * network or HTTP error versus a JSON body parsed with Newtonsoft. A successful login parses the
 * same body a second time as UserInfo into the shared userInfo field, wipes PlayerPrefs, writes
 * user id, profile id and token, and passes userInfo to ixtaNixConfig.ReadData. Order methods keep
 * the reply in the shared buyPackage field and write ids only when none are stored yet. These are
 * iterators, so nothing is sent until a caller drives them, for example with StartCoroutine.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class APIRequest : MonoBehaviour
{
    /// <summary>
    /// Sends the phone number and verification flag as headers; the callback receives (success,
    /// message, phoneVip). On success the stored session is replaced, as in the login methods, and
    /// phoneVip is 0. On a rejected reply phoneVip comes from the server, so "3" gives
    /// callback(false, message, 3).
    /// </summary>
    public IEnumerator ApiUpdateUserPhone(string phoneNumbers, int isVerified,Action<bool, string,int> callback)
    {
        // The form stays empty because every value for this endpoint is sent as a request header
        // instead.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_USER_PHONE, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("token", GetTokenStringTemp());
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("version", Application.version);
            // The flag goes out as its decimal text, so isVerified 1 is sent as "1".
            www.SetRequestHeader("verified", isVerified.ToString());
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error+ LocalPathUtils.API_UPDATE_USER_PHONE);
                callback(false, "",0);
            }
            else
            {
                var responseMessage = new ResponseMessage();

                var json = www.downloadHandler.text; // JSON string

                // The body is first read as ResponseMessage only to get resultCode, message and
                // phoneVip; the full UserInfo parse runs only when resultCode is 1.
                responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(json);

                if (responseMessage.resultCode == 1)
                {
                    // DeleteAll erases every PlayerPrefs key, not just the session keys, so any
                    // other saved preference is lost before the new ids are written.
                    PlayerPrefs.DeleteAll();

                    // The reply must hold at least one entry in users and in access_token, because
                    // index 0 of both is read; an empty array throws before the callback runs.
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);

                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);

                    // ReadData runs after PlayerPrefs are rewritten, so anything it reads from
                    // PlayerPrefs already sees the new user id, profile id and token.
                    DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
                    callback(true, responseMessage.message,0);
                }
                else
                {
                    // phoneVip stays 0 when the field is null or empty, and TryParse also leaves 0
                    // for non-numeric text such as "abc".
                    int phoneVip = 0;
                    if (!string.IsNullOrEmpty(responseMessage.phoneVip))
                    {
                        int.TryParse(responseMessage.phoneVip, out phoneVip);
                    }
                    callback(false, responseMessage.message, phoneVip);
                }                       
            }
        }
    }

    /// <summary>
    /// Maps the running platform to a short name: iPhone gives "ios", Android gives "android", and
    /// Windows and every other platform, including the editor, give "pc".
    /// </summary>
    private string GetPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                return "ios";
            case RuntimePlatform.WindowsPlayer:
                return "pc";
            case RuntimePlatform.Android:
                return "android";
            default:
                return "pc";
        }
    }

    /// <summary>
    /// Callback arguments are (status, message, userName, errorCode). Status is 0 for failure, 1
    /// for a full login and 2 for an offline-channel login, and errorCode is -1 unless the server
    /// rejected the credentials.
    /// </summary>
    public IEnumerator ApiLoginByUserNameAndPassword(string userName, string password, Action<int,string,string, int> callback)
    {
        WWWForm form = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD, form))
        {

            // Request header
            www.SetRequestHeader("username", userName);
            // Credentials and device details are sent as headers; the form body stays empty.
            www.SetRequestHeader("password", password);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);

            www.SetRequestHeader("lang", GetLanguageString());

            // Content-Type and Accept are set by hand on top of the form post, so they replace
            // whatever the form would have supplied for these headers.
            www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            www.SetRequestHeader("Accept", "text/csv");
            www.SetRequestHeader("product", "ixtanix");
            // Only this request sets a timeout. After 10 seconds without completion the request is
            // aborted and surfaces as a network error, which goes to the error branch below.
            www.timeout = 10;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD);
                callback(0, www.error,"", -1);
            }
            else
            {
                var responseLoginByUserNamePassword = new ResponseLoginByUserNamePassword();

                var json = www.downloadHandler.text; // JSON string
                // This reply type carries resultCode, message, isOfflineChannel, token and
                // errorCode; the same JSON is parsed again as UserInfo when a full login is
                // needed.
                responseLoginByUserNamePassword = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);
              
              

                if (responseLoginByUserNamePassword.resultCode == 1)
                {   
                    // An absent or empty isOfflineChannel means a normal account login: the
                    // session is rebuilt from the full UserInfo in the reply.
                    if (string.IsNullOrEmpty(responseLoginByUserNamePassword.isOfflineChannel))
                    {
                        PlayerPrefs.DeleteAll();

                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        // Among these login methods, only this one copies days_vip into
                        // jalnenixKeyProfile.vipDay.
                        DataManager.Instance.jalnenixKeyProfile.vipDay = userInfo.info.days_vip;

                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);

                        DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
                        callback(1, responseLoginByUserNamePassword.message,userName, -1); ;
                    }
                    else if (int.Parse(responseLoginByUserNamePassword.isOfflineChannel) == 1)
                    {
                        // On the offline channel only the token key is overwritten. PlayerPrefs
                        // are not cleared, userInfo is not replaced and ReadData is not called.
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, responseLoginByUserNamePassword.token);
                        callback(2, responseLoginByUserNamePassword.message, userName, -1);
                    }
                   
                }
                else
                {
                    // Only on a server-side rejection is the server's errorCode forwarded; the
                    // caller can tell it apart from the -1 used elsewhere.
                    callback(0, responseLoginByUserNamePassword.message,userName,responseLoginByUserNamePassword.errorCode);
                }
            }
        }
    }
    /// <summary>
    /// Same flow as the username login, but the address goes in an "email" header and no timeout is
    /// set. The callback has no errorCode, and days_vip is not copied into the profile.
    /// </summary>
    public IEnumerator ApiLoginByEmailAndPassword(string userName, string password, Action<int, string, string> callback)
    {
        WWWForm form = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_EMAIL_PASSWORD, form))
        {

            // Request header
            www.SetRequestHeader("email", userName);
            www.SetRequestHeader("password", password);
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
                Debug.Log(www.error +  LocalPathUtils.API_LOGIN_BY_EMAIL_PASSWORD);
                callback(0, www.error, "");
            }
            else
            {
                var responseLoginByUserNamePassword = new ResponseLoginByUserNamePassword();

                var json = www.downloadHandler.text; // JSON string

                responseLoginByUserNamePassword = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);

                if (responseLoginByUserNamePassword.resultCode == 1)
                {
                    if (string.IsNullOrEmpty(responseLoginByUserNamePassword.isOfflineChannel))
                    {
                        PlayerPrefs.DeleteAll();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);

                        DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
                        callback(1, responseLoginByUserNamePassword.message, userName);
                    }
                    else if (int.Parse(responseLoginByUserNamePassword.isOfflineChannel) == 1)
                    {
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, responseLoginByUserNamePassword.token);
                        callback(2, responseLoginByUserNamePassword.message, userName);
                    }
                }
                else
                {
                    callback(0, responseLoginByUserNamePassword.message, userName);
                }
            }
        }
    }
    /// <summary>
    /// Unlike the header-based logins, everything is sent as form fields in the body. The device
    /// parameters carry the same names as the class fields, so inside this method the passed-in
    /// values are used, not the class's own.
    /// </summary>
    public IEnumerator ApiLoginOfflineUser(string userName, string password, string phoneNumbers,
        string token, int userID,
        string deviceID, string deviceName, string deviceModel, string ramdevice, string screenSize, string openGL_ES_Versions, string osSystem, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", userName);
        form.AddField("password", password);
        form.AddField("phone", phoneNumbers);
        // The numeric user id is sent as its decimal text, so 57 becomes "57".
        form.AddField("userid", userID.ToString());
        form.AddField("token", token);
        form.AddField("deviceid", deviceID);
        form.AddField("deviceName", deviceName);
        form.AddField("deviceModel", deviceModel);
        form.AddField("ramdevice", ramdevice);
        form.AddField("screenSize", screenSize);
        form.AddField("openGL_ES_Versions", openGL_ES_Versions);
        form.AddField("osSystem", osSystem);
        form.AddField("lang", GetLanguageString());
        form.AddField("product", "ixtanix");

        // The form is passed to Post, so the fields travel as the request body; no custom headers
        // are added.
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_OFFLINE_USER, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_OFFLINE_USER);
                callback(false, www.error);
            }
            else
            {
                var responseLoginByUserNamePassword = new ResponseLoginByUserNamePassword();

                var json = www.downloadHandler.text; // JSON string

                responseLoginByUserNamePassword = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);

                // On success the session is rebuilt the same way as after a phone login, and the
                // callback gets true with the server message.
                if (responseLoginByUserNamePassword.resultCode == 1)
                {
                    PlayerPrefs.DeleteAll();

                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);

                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);

                    DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
                    callback(true, responseLoginByUserNamePassword.message);
                }
                else
                {
                    callback(false, responseLoginByUserNamePassword.message);
                }
            }
        }
    }

    /// <summary>
    /// Posts to API_SOLLABEX_TH. This response uses
    /// result_code rather than resultCode, so it is read into SollaBexResponse instead of
    /// ResponseMessage.
    /// </summary>
    public IEnumerator SollabexTH_LoginService(string userName, string phoneNumbers, string token, int types, string fullName, string grade, Action<int, string> callback)
    {
        // The reply is handled like the other logins, except that the status field is result_code
        // and isHaveSign is set on success.
        WWWForm form = new WWWForm();
        // types is an int; WWWForm has an int overload of AddField that sends it as text.
        form.AddField("type", types);
        form.AddField("phone", phoneNumbers);
        // The userId form field carries the userName argument, not a numeric id.
        form.AddField("userId", userName);
        form.AddField("token", token);
        form.AddField("version", Application.version);
        form.AddField("fullname", fullName);
        form.AddField("grade", grade);
        form.AddField("lang", GetLanguageString());
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SOLLABEX_TH, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                // The log names the offline-user path, though this request goes to API_SOLLABEX_TH.
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_OFFLINE_USER);
                callback(0, www.error);
            }
            else
            {
                var responseLoginByUserNamePassword = new SollaBexResponse();

                var json = www.downloadHandler.text; // JSON string

                responseLoginByUserNamePassword = JsonConvert.DeserializeObject<SollaBexResponse>(json);

                // Only result_code 1 counts as success; any other value, including a missing field
                // read as 0, takes the failure branch with the server message.
                if (responseLoginByUserNamePassword.result_code == 1)
                {
                    PlayerPrefs.DeleteAll();
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
                    // isHaveSign is assigned after ReadData, so it is true when the callback runs,
                    // whatever ReadData set it to.
                    DataManager.Instance.ixtaNixConfig.isHaveSign = true;
                    callback(1, responseLoginByUserNamePassword.message);
                }
                else
                {
                    callback(0, responseLoginByUserNamePassword.message);
                }
            }
        }
    }

    /// <summary>
    /// Đăng nhập tự động phone, sẽ trả false nếu không thành công
    /// </summary>
    /// <param name="phoneNumbers"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator ApiLoginByPhoneNumbers(string phoneNumbers, Action<bool, string> callback)
    {
        // All values go in headers; the form stays empty.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("product", "ixtanix");
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS);
                callback(false, "");
            }
            else
            {
                var responseMessage = new ResponseMessage();

                var json = www.downloadHandler.text; // JSON string

                responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(json);

                // On resultCode 1 the stored session is replaced from the reply's first user and
                // first token. Any other code only forwards the server message with false.
                if (responseMessage.resultCode == 1)
                {
                    PlayerPrefs.DeleteAll();

                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);

                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);

                    DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
                    callback(true, responseMessage.message);
                }
                else
                {
                    callback(false, responseMessage.message);
                }
            }
        }
    }


    /// <summary>
    /// Callback arguments are (status, message, phone). Status 0 is an error, 1 is a completed
    /// login, and 2 means the server asks for confirmation and returns the attached phone.
    /// </summary>
    public IEnumerator ApiLoginByActiveCode(string code, int userID, Action<int, string,string> callback) {
        WWWForm form = new WWWForm();
	
		using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE, form))
		{
			www.SetRequestHeader("code", code);
            // A userID of 0 or below is sent as an empty header, so 0 gives "" and 42 gives "42".
            string idTemp = userID > 0 ? userID.ToString() : "";
            www.SetRequestHeader("userid", idTemp);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
			
			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error+ LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE);
				callback(0, www.error, "");
			}
			else
			{
				var responseMessage = new ResponseMessage();
				
				var json = www.downloadHandler.text; // JSON string
				
				responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(json);
				
				// Result codes 0, 1 and 2 invoke the callback; other values reach the empty
				// default branch.
				switch (responseMessage.resultCode)
				{
					case 0:
						// Msg error : responseMessage
						callback(0, responseMessage.message, "");
						break;
					case 1:
						// The KEY_L1_TYPE value is read before DeleteAll and written back
						// afterwards. It is the only prior preference this login carries over the
						// wipe.
						string iDTeacherL1 = string.Empty;
						if (PlayerPrefs.HasKey(DataInfo.KEY_L1_TYPE))
						{
							iDTeacherL1 = PlayerPrefs.GetString(DataInfo.KEY_L1_TYPE);
						}
						PlayerPrefs.DeleteAll();
						
						userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
						
						PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
						PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
						PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
						// Beyond the usual ids and token, this login also stores the attach phone,
						// active code and voucher id from the reply's info block.
						PlayerPrefs.SetString(DataInfo.KEY_ATTACH_PHONE, userInfo.info.attach_phone);
						PlayerPrefs.SetString(DataInfo.KEY_ACTIVE_CODE, userInfo.info.active_code);
						PlayerPrefs.SetString(DataInfo.KEY_VOUCHER_ID, userInfo.info.voucher_id);
                        DataManager.Instance.ixtaNixConfig.ReadData(userInfo);
						// The saved value is restored only if it was non-empty, so a key that was
						// absent or empty stays absent after the wipe.
						if (!string.IsNullOrEmpty(iDTeacherL1))
						{
							PlayerPrefs.SetString(DataInfo.KEY_L1_TYPE, iDTeacherL1);
						}

						callback(1, responseMessage.message, "");
						break;
					case 2:
						// Confirm software, không có thuê bao attach
						string attachPhone = responseMessage.phone;
						// On status 2 the session and PlayerPrefs are left untouched; only the
						// message and phone go back to the caller.
						callback(2, responseMessage.message, attachPhone);
						break;
					default:
						break;
				}
			}
		}

	}

	/// <summary>
	/// Callback statuses are 0 to 3, and on status 1 no session data is written here, unlike in
	/// ApiLoginByActiveCode. userInfo must already be filled by an earlier login, because its
	/// info.phone is read to build a header.
	/// </summary>
	public IEnumerator ApiLoginByActiveCodeMath(string code, int userID, Action<int, string, string> callback)
	{
		WWWForm form = new WWWForm();

		using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE_MATH, form))
		{
			www.SetRequestHeader("code", code);
			string idTemp = userID > 0 ? userID.ToString() : "";
			www.SetRequestHeader("userid", idTemp);
            // If userInfo or its info is null, this line throws before the request is sent.
            www.SetRequestHeader("phone", userInfo.info.phone);
            www.SetRequestHeader("deviceid", deviceID);
			www.SetRequestHeader("deviceName", deviceName);
			www.SetRequestHeader("deviceModel", deviceModel);
			www.SetRequestHeader("ramdevice", ramdevice);
			www.SetRequestHeader("screenSize", screenSize);
			www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
			www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("product", "ixtanix");
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE_MATH);
				callback(0, www.error, "");
			}
			else
			{
				var responseMessage = new ResponseMessage();

				var json = www.downloadHandler.text; // JSON string
				responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(json);

				// Codes 2 and 3 both return the phone from the reply; code 1 returns an empty
				// phone. Values outside 0 to 3 reach the empty default branch.
				switch (responseMessage.resultCode)
				{
					case 0:
						// Msg error : responseMessage
						callback(0, responseMessage.message, "");
						break;
					case 1:
						callback(1, responseMessage.message, "");
						break;
					case 2:
						callback(2, responseMessage.message, responseMessage.phone);
						break;
					case 3:
						// Confirm software, không có thuê bao attach
						string attachPhone = responseMessage.phone;
						callback(3, responseMessage.message, attachPhone);
						break;
					default:
						break;
				}
			}
		}

	}


	/// <summary>
	/// Fetches the package list into the shared dataPackage field. The callback's true only means
	/// the HTTP exchange succeeded and the body was parsed; no resultCode is checked, and the
	/// caller reads the list from dataPackage.
	/// </summary>
	public IEnumerator ApiGetListPackage(string userid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_PACKAGE, form))
        {

            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PACKAGE);
                callback(false);
            }
            else
            {
                // This fresh instance is replaced on the next line by the parsed reply.
                dataPackage = new DataPackage();

                var json = www.downloadHandler.text; // JSON string
                dataPackage = JsonConvert.DeserializeObject<DataPackage>(json);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Places an order with the given profile data sent as form fields. The address is always sent
    /// empty, and an empty or null age is sent as "0".
    /// </summary>
    public IEnumerator ApiBuyPackageRenreTec(string userId, string token, string profileId, string name,
        string phone, string age, string formReister, string dayVip, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", userId);
        form.AddField("token", token);
        form.AddField("profile_id", profileId);
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", "");
        form.AddField("age", string.IsNullOrEmpty(age) ? "0" : age);
        form.AddField("formRegister", formReister);
        form.AddField("dayVip", dayVip);
        // devicetype comes from the class's deviceOS, while the other device details are sent as
        // headers below.
        form.AddField("devicetype", deviceOS);

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_ORDER_RENRETEC, form))
        {
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_ORDER_RENRETEC);
                callback(false);
            }
            else
            {
                // The parsed reply is kept in the shared buyPackage field, so the caller can read
                // more than the callback's boolean.
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
                    // GetInt returns -1 when no user id is stored. Only in that case are the ids
                    // and token from the order reply saved, so an existing session is kept and
                    // PlayerPrefs are not cleared.
                    if (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) == -1)
                    {
                        // This empty instance is replaced at once by the deserialized reply, which
                        // must contain info, users[0] and access_token[0].
                        userInfo = new UserInfo();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(www.downloadHandler.text);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    }
                    callback(true);
                }
                else
                {
                    callback(false);
                }

            }
        }
    }

    /// <summary>
    /// Sends the order as form fields. numberLessoned goes out as learnedDays, and the device id
    /// comes from SystemInfo.deviceUniqueIdentifier, not from the class's deviceID field.
    /// </summary>
    public IEnumerator ApiBuyPackage(string name, string phone, string address, string packageid, string type,
       string userId, string token, string birthDay, string numberLessoned, string avgPoint,
       string transactionId, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("packageid", packageid);
        form.AddField("type", type);
        form.AddField("userid", userId);
        form.AddField("token", token);
        form.AddField("birthDay", birthDay);
        form.AddField("learnedDays", numberLessoned);
        form.AddField("avgPoint", avgPoint);
        form.AddField("transactionId", transactionId);
        form.AddField("devicetype", deviceOS);
        form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
        // source is the text of jalnenixState.channelInfoParent, and is_flow_nonephone is read
        // from the shared profileUser field, which must be non-null before this runs.
        form.AddField("source", DataManager.Instance.jalnenixState.channelInfoParent.ToString());
        form.AddField("is_flow_nonephone", profileUser.is_flow_nonephone.ToString());

        // The reply is handled the same way as in ApiBuyPackageRenreTec: buyPackage is filled, and
        // ids are saved only when no user id is stored.
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE, form))
        {
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
                    // An account that is already stored stays as it is; only a first-time buyer
                    // gets ids and a token written from the reply.
                    if (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) == -1)
                    {
                        userInfo = new UserInfo();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(www.downloadHandler.text);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    }
                    callback(true);
                }
                else
                {
                    callback(false);
                }

            }
        }
    }
    /// <summary>
    /// Takes the user id, token, profile id and VIP days from jalnenixKeyProfile rather than from
    /// parameters, so that profile must be filled before this runs. Age, formRegister and step are
    /// always sent as "-1", "3" and "2".
    /// </summary>
    public IEnumerator ApiBuyPackageClass(string name, string phone, string address,Action<bool> callback)
    {
        // All three identity values are converted to text with ToString, so jalnenixKeyProfile and
        // its token must be non-null here.
        var formTemp = new WWWForm();
        formTemp.AddField("userid", DataManager.Instance.jalnenixKeyProfile.userId.ToString());
        formTemp.AddField("token", DataManager.Instance.jalnenixKeyProfile.token.ToString());
        formTemp.AddField("profile_id", DataManager.Instance.jalnenixKeyProfile.profileid.ToString());
        formTemp.AddField("name",  name );
        formTemp.AddField("address", address);
        formTemp.AddField("phone",  phone );
        formTemp.AddField("age", "-1");
        formTemp.AddField("formRegister", "3");
        formTemp.AddField("devicetype",deviceOS);
        // dayVip is taken from vipDayClass, not from the vipDay set by the username login.
        formTemp.AddField("dayVip", DataManager.Instance.jalnenixKeyProfile.vipDayClass.ToString());
        formTemp.AddField("step", "2");

        // Posts to the class-package endpoint; the success handling matches the other order
        // methods.
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_CLASS, formTemp))
        {
            www.SetRequestHeader("deviceName",  deviceName );
            www.SetRequestHeader("deviceModel",  deviceModel );
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_CLASS);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
                    // As in the other orders, ids from the reply are stored only if no user id is
                    // saved yet.
                    if (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) == -1)
                    {
                        userInfo = new UserInfo();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(www.downloadHandler.text);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    }
                    callback(true);
                }
                else
                {
                    callback(false);
                }

            }
        }
    }

    /// <summary>
    /// Sends a class-package order with parent birthday, school name and package id as form fields.
    /// The callback reports true only when the reply's resultCode is 1.
    /// </summary>
    public IEnumerator ApiBuyPackageV2Class(string name, string phone, string address, string packageid,string parentBirdDate,
        string schoolName,string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint,
       string transactionId, Action<bool> callback)
    {
        var formTemp = new WWWForm();
        formTemp.AddField("userid", userId);
        formTemp.AddField("token", token);
        formTemp.AddField("packageid", packageid);
        formTemp.AddField("name",  name );
        formTemp.AddField("phone",  phone );
        formTemp.AddField("address", address);//Địa chỉ nhận sách
        formTemp.AddField("parentBirthday", parentBirdDate);//Nhập ngày sinh phu huynh neu co
        // isNewRule is always sent as "3". The source comes from ixtaNixConfig, not from
        // jalnenixState as in ApiBuyPackage.
        formTemp.AddField("isNewRule", "3");
        formTemp.AddField("schoolName", schoolName);//Nhập tên trường học đang theo học
        formTemp.AddField("type", type);
        formTemp.AddField("devicetype",deviceOS);
        // As in ApiBuyPackage, the device id is the platform's unique identifier, not the class's
        // deviceID field.
        formTemp.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
        formTemp.AddField("source", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());

        // Posts to the v2 class-package endpoint; buyPackage and first-time session ids are
        // handled as in the other order methods.
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_CLASS_v2, formTemp))
        {
            www.SetRequestHeader("deviceName",  deviceName );
            www.SetRequestHeader("deviceModel",  deviceModel );
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_CLASS_v2);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                // Any resultCode other than 1 gives false, and buyPackage still holds the parsed
                // rejection for the caller to read.
                if (buyPackage.resultCode == 1)
                {
                    // The reply must contain info, users[0] and access_token[0] whenever no user
                    // id is stored yet, or the indexing below throws before the callback.
                    if (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) == -1)
                    {
                        userInfo = new UserInfo();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(www.downloadHandler.text);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    }
                    callback(true);
                }
                else
                {
                    callback(false);
                }

            }
        }
    }
}
