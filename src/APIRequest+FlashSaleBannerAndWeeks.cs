using System;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public partial class APIRequest : MonoBehaviour
{
    public async UniTaskVoid GetBannerIxtaNixFlashSale(Action<bool> callback)
    {
        WWWForm wwwForm = new WWWForm();
        using (UnityWebRequest www =
               UnityWebRequest.Post(LocalPathUtils.API_GET_BANNER_IXTANIX_FLASHSALE, wwwForm))
        {
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_BANNER_IXTANIX_FLASHSALE);
                callback(false);
            }
            else
            {
                var responseCode = new Response();
                var api = www.downloadHandler.text;
                responseCode = JsonConvert.DeserializeObject<Response>(api);
                if (responseCode.resultCode == 1)
                {
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                    };
                    bannerIxtaNixFlashSale = JsonConvert.DeserializeObject<BannerIxtaNix>(api, settings);
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }
    public async UniTaskVoid GetShopIxtaNixFlashSale(Action<bool> callback)
    {
        WWWForm wwwForm = new WWWForm();
        using (UnityWebRequest www =
               UnityWebRequest.Post(LocalPathUtils.API_GET_SHOP_IXTANIX_FLASHSALE, wwwForm))
        {
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_SHOP_IXTANIX_FLASHSALE);
                callback(false);
            }
            else
            {
                var responseCode = new Response();
                var api = www.downloadHandler.text;
                responseCode = JsonConvert.DeserializeObject<Response>(api);
                if (responseCode.resultCode == 1)
                {
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                    };
                    shopIxtaNixFlashSale = JsonConvert.DeserializeObject<ShopIxtaNix>(api, settings);
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }
    public async UniTaskVoid GetWeekByLevel(Action<bool> callback)
    {
        WWWForm wwwForm = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_CURRENT_WEEK, wwwForm))
        {
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_CURRENT_WEEK);
                callback(false);
            }
            else
            {
                var api = www.downloadHandler.text;
                var responseCode = JsonConvert.DeserializeObject<BaseResponse>(api);
                if (responseCode.resultCode == 1)
                {
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                    };
                    currentLevelAndWeek = JsonConvert.DeserializeObject<UserCurrentWeek>(api, settings);
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }
    public async UniTaskVoid GetListUnitClass(int idLevel)
    {
        if (CanUseCourseInfoCache(idLevel))
        {
            return;
        }

        using (var www = new UnityWebRequest(LocalPathUtils.API_LIST_UNIT_CLASS, "POST"))
        {
            www.SetRequestHeader("id", $"{idLevel}");
            www.SetRequestHeader("isvip", Define.isVipClass() ? "1" : "0");
            www.SetRequestHeader("userid", DataManager.Instance.jalnenixKeyProfile.userId);
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("product", "ixtanix");

            www.downloadHandler = new DownloadHandlerBuffer();
            www.timeout = 20;
            await www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_UNIT_CLASS);
            }
            else
            {
#if UNITY_EDITOR
                try
                {
#endif
                // handle success

                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                };
                var json = www.downloadHandler.text;
                allUnit = JsonConvert.DeserializeObject<DataUnit>(json, settings);
#if UNITY_EDITOR
                }
                catch (Exception e)
                {
                    Debug.LogError("GetListUnitClass Exception: " + e);
                }
#endif
            }
        }
    }
    public async UniTask<bool> GetWeekIndexByLevel(int idLevel)
    {
        WWWForm wwwForm = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_WEEK_BY_LEVEL_ID, wwwForm))
        {
            www.SetRequestHeader("id", $"{idLevel}");
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("isvip", IsVIPClass() ? "1" : "0");
            www.SetRequestHeader("product", "ixtanix");
            www.SetRequestHeader("lang", GetLanguageString());
            
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_WEEK_BY_LEVEL_ID);
                return false;
            }
            else
            {
                var api = www.downloadHandler.text;

                var responseCode = JsonConvert.DeserializeObject<BaseResponse>(api);
                if (responseCode.resultCode == 1)
                {
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                    };
                    weekIndexByLevel = JsonConvert.DeserializeObject<WeekIndexByLevel>(api, settings);
                    weekIndexByLevel.data.levelId = idLevel;
                    return true;
                }
            }

            return false;
        }
    }
}
