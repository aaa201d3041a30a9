/*
 * Sends the app's HTTP POST calls for part detail, notification schedules and tracking, a
 * math-business flow flag, server time, and the banner and shop data, each with UnityWebRequest
 * awaited through UniTask. GetPartDetail builds its parameters from device and profile fields of
 * the class as request headers, caches each returned step's JSON in dicData, and appends a
 * PartResourcesStatus to LessonAndPartIdentity.statusDataParts. The notification and tracking
 * methods are fire-and-forget and only log failures. The time, banner and shop methods report
 * through a callback and store their parsed result in a field only on success.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using System;
using DG.Tweening;
using Firebase.Messaging;
using ChartAndGraph;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using System.Security.Cryptography;
using Cysharp.Threading.Tasks;

public partial class APIRequest : MonoBehaviour
{
    /// <summary>
    /// Returns true only when the request succeeds and idPart matches an entry in
    /// LessonAndPartIdentity.partIdentity; in every other case it returns false and caches nothing.
    /// </summary>
    public async UniTask<bool> GetPartDetail(int idPart, int gender)
    {
        // These two checks update the isPartClassifyEnglish and isPartClassifyMath fields only in
        // their matching build. Otherwise a field keeps the value from an earlier call, and that
        // value still feeds getClassify below.
        if (Define.isBabilaEnglish())
        {
            this.isPartClassifyEnglish = DataManager.Instance.jalnenixConfigL1.listPartClassifyEnglish.Any(classify => classify == idPart);
        }
        if (Define.isBabilaMath())
        {
            this.isPartClassifyMath = DataManager.Instance.jalnenixConfigL1.listPartClassifyMath.Any(classify => classify == idPart);
        }

        // The form is empty, and the server gets every parameter from the headers that follow.
        using var request = UnityWebRequest.Post(LocalPathUtils.API_LIST_GAME, new WWWForm());

        request.SetRequestHeader("id", idPart.ToString());
        request.SetRequestHeader("gender", gender.ToString());
        request.SetRequestHeader("subtitle", GetSubTitleValue());
        request.SetRequestHeader("platform", platform);
        request.SetRequestHeader("deviceid", deviceID);
        request.SetRequestHeader("userid", GetUserIdString());
        request.SetRequestHeader("devicetype", deviceOS);
        request.SetRequestHeader("version", Application.version);
        request.SetRequestHeader("lang", GetLanguageString());
        request.SetRequestHeader("deviceModel", deviceModel);
        request.SetRequestHeader("ram", ramdevice);
        request.SetRequestHeader("screenSize", screenSize);
        request.SetRequestHeader("graphicsDeviceVersion", openGL_ES_Versions);
        request.SetRequestHeader("os", osSystem);
        // The ageType header is sent only when getClassify returns a non-empty string, so when
        // neither flag applies the header may be absent.
        var classify = Define.getClassify(isPartClassifyEnglish, isPartClassifyMath);
        if (!string.IsNullOrEmpty(classify))
        {
            request.SetRequestHeader("ageType", classify);
        }

        if (!string.IsNullOrEmpty(profileUser.level_tutor))
        {
            request.SetRequestHeader("level_tutor", profileUser.level_tutor);
        }
        // The flow header goes only to profiles marked is_new_class_version_over_2025;
        // GetCurrentFlow is also stored in currentFlow below for every profile.
        if (profileUser.is_new_class_version_over_2025)
        {
            request.SetRequestHeader("flow", GetCurrentFlow());
        }
        // UnityWebRequest.timeout is in seconds, so a call that gets no response within 10 seconds
        // ends as an error.
        request.timeout = 10;

        // A thrown UnityWebRequestException returns false here; if no exception is thrown, the
        // error flags are checked as a second gate below.
        try
        {
            await request.SendWebRequest();
        }
        catch (UnityWebRequestException exception)
        {
            Debug.Log(exception);
            return false;
        }

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_LIST_GAME);
            return false;
        }

        var retPartDetail = JsonConvert.DeserializeObject<DataPartDetail>(request.downloadHandler.text);

        // The part is matched by the localized string form of idPart, not by the integer, so a
        // part missing from partIdentity makes the method return false after a successful
        // download.
        int indexFindPart = LessonAndPartIdentity.partIdentity.FindIndex(x => x.currentPartCode == StringUtils.GetCanLocalizationString(idPart));
        if (indexFindPart >= 0)
        {
            PartResourcesStatus partResource = new PartResourcesStatus()
            {
                isLiveClass = LessonAndPartIdentity.partIdentity[indexFindPart].isLiveClass,
                partIdentity = LessonAndPartIdentity.partIdentity[indexFindPart].partIdentity,
                statusDoneDataPart = false,
                statusDoneResources = false,
                listStepsId = new List<int>(),
                currentGender = gender,
                currentFlow = GetCurrentFlow(),
                currentPartCode = LessonAndPartIdentity.partIdentity[indexFindPart].currentPartCode
            };
            foreach (var step in retPartDetail.games)
            {
                // A repeated step id overwrites the cached JSON, so the later game wins. For
                // example, two games with id 5 leave dicData["5"] holding the second one, while
                // listStepsId gets 5 twice.
                if (!dicData.ContainsKey(step.id.ToString()))
                {
                    dicData.Add(step.id.ToString(), step.jsonObj);
                }
                else
                {
                    dicData[step.id.ToString()] = step.jsonObj;
                }

                partResource.listStepsId.Add(step.id);
            }

            // Only the data half is marked done; statusDoneResources stays false. Because Add
            // appends, two calls for the same part leave two entries in statusDataParts.
            partResource.statusDoneDataPart = true;
            LessonAndPartIdentity.statusDataParts.Add(partResource);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns at once with no request when there is no Firebase token. The phone field is added
    /// only for users who have one, and a failure is only logged.
    /// </summary>
    public async UniTaskVoid PostNotifySchedule(string groupName)
    {
        var token = GetFirebaseTokenString();
        if (string.IsNullOrEmpty(token))
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("accountId", GetUserIdString());
        form.AddField("token", token);

        if (IsUserHasPhone())
        {
            form.AddField("phone", GetPhoneNumbersString());
        }
        form.AddField("notiGroupName", groupName);
        using var request = UnityWebRequest.Post(LocalPathUtils.API_SAVE_NOTIFY_SCHEDULE, form);
        await request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_SAVE_NOTIFY_SCHEDULE);
        }
        else
        {
            var retPartDetail = request.downloadHandler.text;
        }
    }

    /// <summary>
    /// Unlike the schedule post, this needs no push token; the account id and group name are enough
    /// to name the schedule entry.
    /// </summary>
    public async UniTaskVoid DeleteNotifySchedule(string groupName)
    {
        WWWForm form = new WWWForm();
        form.AddField("accountId", GetUserIdString());
        form.AddField("notiGroupName", groupName);
        using var request = UnityWebRequest.Post(LocalPathUtils.API_DELETE_NOTIFY_SCHEDULE, form);
        await request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_DELETE_NOTIFY_SCHEDULE);
        }
        else
        {
            var retPartDetail = request.downloadHandler.text;
        }
    }

    /// <summary>
    /// The caller's key/value pairs become request headers first, and then the fixed device and
    /// profile headers are set on the same request.
    /// </summary>
    public async UniTaskVoid PostNotifyTracking(Dictionary<string, string> data)
    {
        WWWForm form = new WWWForm();
        using var request = UnityWebRequest.Post(LocalPathUtils.API_NOTIFY_TRACKING, form);
        foreach (var keyValuePair in data)
        {
            request.SetRequestHeader(keyValuePair.Key, keyValuePair.Value);
        }
        request.SetRequestHeader("version", Application.version);
        request.SetRequestHeader("profileid", GetProfileIdString());
        request.SetRequestHeader("os", osSystem);
        request.SetRequestHeader("deviceModel", deviceModel);
        request.SetRequestHeader("platform", GetPlatform());
        request.SetRequestHeader("deviceid", deviceID);
        request.SetRequestHeader("devicetype", deviceOS);

        await request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_NOTIFY_TRACKING);
        }
        else
        {
            var retPartDetail = request.downloadHandler.text;
        }
    }

    /// <summary>
    /// When no profile id is stored, PlayerPrefs returns the default -1, and that is what gets
    /// sent.
    /// </summary>
    public async UniTask<bool> UpdateFlowMathBusiness()
    {
        var profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        WWWForm form = new WWWForm();
        form.AddField("profileid", profileId.ToString());
        form.AddField("flowMathBusiness", "true");

        using var request = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_FLOW_MATH_BUSINESS, form);
        await request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_UPDATE_FLOW_MATH_BUSINESS);
            return false;
        }

        // Returns true only for resultCode 1; any other code gives false, as does a network or
        // HTTP error.
        var response = new Response();
        response = JsonConvert.DeserializeObject<Response>(request.downloadHandler.text);
        if (response.resultCode == 1)
        {
            return true;
        }

        return false;
    }

    public async UniTaskVoid GetTimeCurrentServer(Action<bool> callback)
    {
        // The raw constructor attaches no download handler, so one is set here so that
        // downloadHandler.text can be read after the request.
        using var request = new UnityWebRequest(LocalPathUtils.API_GET_TIME_CURRENT_SERVER, "POST");
        request.downloadHandler = new DownloadHandlerBuffer();
        try
        {
            await request.SendWebRequest();
        }
        catch (UnityWebRequestException exception)
        {
            Debug.Log(exception);
            // On failure the callback gets false and timeCurrentInfo keeps its previous value.
            callback.Invoke(false);
            return;
        }
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_GET_TIME_CURRENT_SERVER);

            callback.Invoke(false);
        }
        else
        {
            // With these settings, JSON properties that have no matching member and null values
            // are skipped instead of raising an error during deserialization.
            var jsonSetting = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
            };

            var jsonString = request.downloadHandler.text;

            this.timeCurrentInfo = JsonConvert.DeserializeObject<TimeCurrentInfo>(jsonString, jsonSetting);
            callback.Invoke(true);
        }
    }

    public async UniTaskVoid GetIxtaNixBanner(Action<bool> callback)
    {
        using var request = UnityWebRequest.Post(LocalPathUtils.API_GET_BANNER_IXTANIX, new WWWForm());
        // The empty catch swallows the exception so that the error flags below decide between the
        // failure callback and the success path.
        try { await request.SendWebRequest(); } catch (UnityWebRequestException) { }
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_GET_BANNER_IXTANIX);
            callback(false);
        }
        else
        {
            // The same body is parsed twice: first as a Response, to read resultCode, then as
            // BannerIxtaNix for the banner data.
            var response = new Response();
            var jsonString = request.downloadHandler.text;
            response = JsonConvert.DeserializeObject<Response>(jsonString);

            if (response.resultCode == 1)
            {
                var jsonSetting = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                };

                // bannerIxtaNix is replaced only here, so on any failure it keeps its old value.
                this.bannerIxtaNix = JsonConvert.DeserializeObject<BannerIxtaNix>(jsonString, jsonSetting);

                callback.Invoke(true);
            }
            else
            {
                callback.Invoke(false);
            }
        }
    }

    /// <summary>
    /// Same shape as GetIxtaNixBanner, aimed at the shop endpoint and storing into shopIxtaNix.
    /// </summary>
    public async UniTaskVoid GetShopIxtaNix(Action<bool> callback)
    {
        using var request = UnityWebRequest.Post(LocalPathUtils.API_GET_SHOP_IXTANIX, new WWWForm());
        // A thrown request exception is ignored here as well, and the error flags on the next line
        // route the result.
        try { await request.SendWebRequest(); } catch (UnityWebRequestException) { }
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error + LocalPathUtils.API_GET_SHOP_IXTANIX);
            callback(false);
        }
        else
        {
            var response = new Response();
            var jsonString = request.downloadHandler.text;
            // The same pattern as the banner: shopIxtaNix is replaced only when resultCode
            // is 1, and it keeps its old value otherwise.
            response = JsonConvert.DeserializeObject<Response>(jsonString);

            if (response.resultCode == 1)
            {
                var jsonSetting = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                };

                this.shopIxtaNix = JsonConvert.DeserializeObject<ShopIxtaNix>(jsonString, jsonSetting);

                callback.Invoke(true);
            }
            else
            {
                callback.Invoke(false);
            }
        }
    }
}
