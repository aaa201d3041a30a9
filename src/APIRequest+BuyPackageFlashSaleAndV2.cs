using Newtonsoft.Json;
using System.Collections;
using System.Text;
using UnityEngine;
using Bytes = System.Text.Encoding;
using UnityEngine.Networking;
using System;
#if UNITY_IOS
using AppsFlyerSDK;
#endif

public partial class APIRequest : MonoBehaviour
{
    #region CLASS FLASH SALE

    public IEnumerator ApiBuyPackageClassFlashSale(string name, string phone, string address, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", DataManager.Instance.jalnenixKeyProfile.userId.ToString());
        form.AddField("token", DataManager.Instance.jalnenixKeyProfile.token.ToString());
        form.AddField("profile_id", DataManager.Instance.jalnenixKeyProfile.profileid.ToString());
        form.AddField("name", name);
        form.AddField("address", address);
        form.AddField("phone", phone);
        form.AddField("age", "-1");
        form.AddField("formRegister", "3");
        form.AddField("devicetype", deviceOS);
        form.AddField("dayVip", DataManager.Instance.jalnenixKeyProfile.vipDayClass.ToString());
        form.AddField("step", "2");
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_CLASS_FLASH_SALE, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_CLASS_FLASH_SALE);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    public IEnumerator ApiBuyPackageV2ClassFlashSale(string name, string phone, string address, string packageid, string parentBirdDate, string schoolName, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", userId);
        form.AddField("token", token);

        form.AddField("packageid", packageid);

        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("parentBirthday", parentBirdDate);
        form.AddField("isNewRule", "3");
        form.AddField("schoolName", schoolName);
        form.AddField("type", type);

        form.AddField("devicetype", deviceOS);
        form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
        form.AddField("source", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_CLASS_v2_FLASH_SALE, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_CLASS_v2_FLASH_SALE);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    #endregion

    #region STORY FLASH SALE

    public IEnumerator ApiBuyPackageStory(string name, string phone, string address, string packageid, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, Action<bool> callback)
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
        form.AddField("source", DataManager.Instance.jalnenixState.channelInfoParent.ToString());
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_STORY, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_STORY);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    #endregion

    #region MATH FLASH SALE

    public IEnumerator ApiBuyPackageMath(string name, string phone, string address, string packageid, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, string verifyStep, Action<bool> callback)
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
        form.AddField("step", verifyStep);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_MATH, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_MATH);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    #endregion

    #region FLASH SALE

    public IEnumerator ApiBuyPackageFlashSale(string name, string phone, string address, string packageid, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, Action<bool> callback)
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
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    public IEnumerator ApiBuyPackageFlashSalePackage(string name, string phone, string address, string packageid, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, Action<bool> callback)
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
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE_PACKAGE, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE_PACKAGE);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    #endregion

    #region BUY PACKAGES MHBL v2
    public IEnumerator ApiBuyPackageV2(string name, string phone, string address, string packageid, string parentBirdDate, string schoolName, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("parentBirthday", parentBirdDate);
        form.AddField("isNewRule", MHBLClass.IS_ON_MHBL_VER2 ? "2" : "1");
        form.AddField("schoolName", schoolName);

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
        form.AddField("source", DataManager.Instance.jalnenixState.channelInfoParent.ToString());
        //Ẩn số điện thoại
        form.AddField("is_flow_nonephone", profileUser.is_flow_nonephone.ToString());
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_v2, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_v2);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    public IEnumerator ApiBuyPackageV2SaveParent(string name, string phone, string address, string packageid, string parentBirdDate, string schoolName, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, string isParent, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("parentBirthday", parentBirdDate);
        form.AddField("schoolName", schoolName);

        form.AddField("packageid", packageid);
        form.AddField("type", type);

        form.AddField("userid", userId);
        form.AddField("token", token);

        form.AddField("birthDay", birthDay);
        form.AddField("learnedDays", numberLessoned);
        form.AddField("avgPoint", avgPoint);
        form.AddField("transactionId", transactionId);
        form.AddField("devicetype", GetPlatform());
        form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);

        form.AddField("isParent", isParent);

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_v2_SAVE_PARENT, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_v2_SAVE_PARENT);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    public IEnumerator ApiBuyPackageV2Math(string name, string phone, string address, string packageid, string parentBirdDate, string schoolName, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("parentBirthday", parentBirdDate);
        form.AddField("schoolName", schoolName);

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

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_v2, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_v2);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    public IEnumerator ApiBuyPackageFlashSaleV2(string name, string phone, string address, string packageid, string parentBirdDate, string schoolName, string type, string userId, string token, string birthDay, string numberLessoned, string avgPoint, string transactionId, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("parentBirthday", parentBirdDate);
        form.AddField("schoolName", schoolName);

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
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE_v2, form))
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
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_FLASH_SALE_v2);
                callback(false);
            }
            else
            {
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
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

    #endregion

    #region Api Up Point
    public IEnumerator ApiUpPoint(string profileid, string token, string levelid, string unitid, string lessonid, string partid, string point, string json, string userid, int stickerId, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT, form))
        {
            //Add parameter
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("product", "ixtanix");
            json = Bytes.ASCII.GetString(Bytes.Convert(Bytes.UTF8, Bytes.GetEncoding(Bytes.ASCII.EncodingName, new EncoderReplacementFallback(System.String.Empty), new DecoderExceptionFallback()), Bytes.UTF8.GetBytes(json)));
            www.SetRequestHeader("steps", json);
            www.SetRequestHeader("lang", GetLanguageString());
            if (stickerId != -1)
            {
                www.SetRequestHeader("stickerid", stickerId.ToString());
            }

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UP_POINT);
                callback(false, "");
            }
            else
            {
                ResponseMessage upPointResponse = new ResponseMessage();
                upPointResponse = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (upPointResponse.resultCode == 1)
                {
                    callback(true, upPointResponse.message);
                }
                else
                {
                    callback(false, upPointResponse.message);
                }
            }
        }
    }
    #endregion 

}
