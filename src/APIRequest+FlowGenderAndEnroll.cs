/*
 * Sends HTTP POST requests for lesson flow data, remote configuration and profile updates such as
 * gender, phone and enrollment. Each method builds a WWWForm or request headers, awaits the
 * request through UniTask, logs network or HTTP errors, and otherwise parses the JSON body with
 * Newtonsoft. Results are delivered in one of three ways: stored in fields shared across the class
 * (thumbsByFlow, lessonOverview, swapPartConfig), returned as a bool, or passed to an Action<bool>
 * callback. Where a parsed response is checked, success means resultCode equals 1. Profile ids
 * come from PlayerPrefs or DataManager.Instance.jalnenixKeyProfile, so those must be populated
 * before calling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;

public partial class APIRequest : MonoBehaviour
{
    /// <summary>
    /// lay tat ca cac part hien tai cua lesson
    /// </summary>
    public async UniTaskVoid GetAllFlow(int idPart)
    {
        // The form stays empty; every parameter of this request travels in headers instead.
        var form = new WWWForm();

        using (var www = UnityWebRequest.Post(LocalPathUtils.API_GET_ALL_FLOW, form))
        {
            www.SetRequestHeader("id", idPart.ToString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("lang", GetLanguageString());
            // The timeout is in seconds; a request running past 10 seconds ends as an error.
            www.timeout = 10;

            var operation = www.SendWebRequest();
            await operation;

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_ALL_FLOW);
            }
            else
            {
                var ret = www.downloadHandler.text;
                // Null JSON values are skipped, and JSON fields with no matching member are
                // ignored rather than failing deserialization.
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                // The response is nested string-keyed maps ending in PartDetailByFlow, and it is
                // stored exactly as parsed.
                var dataFlow = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, PartDetailByFlow>>>(ret, settings);

                // The cache is created lazily on the first successful response.
                if (thumbsByFlow == null)
                {
                    thumbsByFlow = new ThumbsByFlow();
                    thumbsByFlow.data = new Dictionary<int, Dictionary<string, Dictionary<string, PartDetailByFlow>>>();
                }

                // The stored entry is replaced instead of calling Add, which would throw on a
                // duplicate key. For example, calling twice with idPart 5 leaves only the second
                // response under key 5.
                if (thumbsByFlow.data.ContainsKey(idPart))
                {
                    thumbsByFlow.data[idPart] = dataFlow;
                }
                else
                {
                    thumbsByFlow.data.Add(idPart, dataFlow);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the request succeeds and resultCode is 1. The parsed object is kept
    /// in lessonOverview even when resultCode is not 1.
    /// </summary>
    public async UniTask<bool> GetLessonOverview()
    {
        var form = new WWWForm();
        using (var www = UnityWebRequest.Post(LocalPathUtils.API_GET_LESSON_OVERVIEW, form))
        {
            var operation = www.SendWebRequest();
            // The exception a failed request raises is swallowed so control reaches the error
            // check below, which then returns false.
            try { await operation; } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LESSON_OVERVIEW);
                return false;
            }
            else
            {
                var ret = www.downloadHandler.text;
                lessonOverview = JsonConvert.DeserializeObject<LessonOverview>(ret);
                if(lessonOverview.resultCode == 1)
                {
                    return true;
                }
                else
                {
                    return false; 
                }
            }
        }

    }

    /// <summary>
    /// Only the app version is sent. The parsed config lands in swapPartConfig whatever its
    /// resultCode, and the bool reports whether it equals 1.
    /// </summary>
    public async UniTask<bool> GetConfigSwapPart()
    {
        var form = new WWWForm();

        using (var www = UnityWebRequest.Post(LocalPathUtils.API_GET_CONFIG_SWAP_L1NEW, form))
        {
            www.SetRequestHeader("version", Application.version);
            var operation = www.SendWebRequest();
            try { await operation; } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_CONFIG_SWAP_L1NEW);
                return false;
            }
            else
            {
                var ret = www.downloadHandler.text;
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                // Same lenient settings as GetAllFlow, so unexpected or null fields in the config
                // do not break parsing.
                swapPartConfig = JsonConvert.DeserializeObject<SwapPartConfig>(ret, settings);
                if (swapPartConfig.resultCode == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Fire-and-forget save. Nothing is returned, and a failure is only logged.
    /// </summary>
    public async UniTaskVoid SaveUserFlow(Dictionary<string, string> data)
    {
        var form = new WWWForm();

        using (var www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_USER_FLOW, form))
        {
            // Each caller-supplied pair becomes a request header, not a form field, and is set
            // before the fixed headers below.
            foreach (var item in data)
            {
                www.SetRequestHeader(item.Key, item.Value);
            }
            // Falls back to -1 when no profile id is stored, so a request sent before login
            // carries "-1".
            var profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("profileid", profileId);
            www.SetRequestHeader("os", osSystem);
            www.SetRequestHeader("deviceModel", deviceModel);
            // This sends the Application.platform enum name, unlike GetAllFlow, which sends the
            // platform field.
            www.SetRequestHeader("platform", Application.platform.ToString());
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("product", "ixtanix");

            var operation = www.SendWebRequest();
            await operation;

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_USER_FLOW);
            }
        }
    }
   

    /// <summary>
    /// Reports the outcome through the callback; a null callback is allowed because each call uses
    /// ?.Invoke.
    /// </summary>
    public async UniTaskVoid UpdateFlowNonePhone(Action<bool> callback)
    {
        var form = new WWWForm();
        // Reads the profile from DataManager.Instance, which must already hold jalnenixKeyProfile
        // or this line throws before any request is sent.
        form.AddField("profileid", DataManager.Instance.jalnenixKeyProfile.profileid.ToString());
        form.AddField("flowNonePhone", "true");
        using (var www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_FLOW_NONE_PHONE, form))
        {
            // Uses a shorter 5-second timeout than the flow fetch.
            www.timeout = 5;
            var operation = www.SendWebRequest();
            try
            {
                await operation;
            }
            catch (UnityWebRequestException)
            {
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_FLOW_NONE_PHONE);
                callback?.Invoke(false);
            }
            else
            {
                var ret = www.downloadHandler.text;
                Response data = JsonConvert.DeserializeObject<Response>(ret);
                // Only resultCode 1 counts as success; any other code reports false, just like a
                // network failure.
                if (data.resultCode == 1)
                {
                    callback?.Invoke(true);
                }
                else
                {
                    callback?.Invoke(false);
                }
            }

        }
    }
    /// <summary>
    /// Sends the phone together with the user id, token and OS as form fields, and reports the
    /// result through the callback.
    /// </summary>
    public async UniTaskVoid UpdatePhoneNonePhone(string phone ,Action<bool> callback)
    {
        var form = new WWWForm();
        form.AddField("userid", DataManager.Instance.jalnenixKeyProfile.userId.ToString());
        form.AddField("token", DataManager.Instance.jalnenixKeyProfile.token);
        form.AddField("phone", phone);
        form.AddField("os", osSystem);
        using (var www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_PHONE_NONE_PHONE, form))
        {
            // Uses a 10-second timeout.
            www.timeout = 10;
            var operation = www.SendWebRequest();
            try { await operation; } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_PHONE_NONE_PHONE);
                callback?.Invoke(false);
            }
            else
            {
                var ret = www.downloadHandler.text;
                // A failed request and a resultCode other than 1 both lead to callback(false), so
                // the caller cannot tell them apart.
                Response data = JsonConvert.DeserializeObject<Response>(ret);
                if (data.resultCode == 1)
                {
                    callback?.Invoke(true);
                }
                else
                {
                    callback?.Invoke(false);
                }
            }

        }
    }


    /// <summary>
    /// Enrollment details go to the benefit buy-package endpoint. The callback gets true only for
    /// resultCode 1.
    /// </summary>
    public async UniTaskVoid Enroll(string name,string phone, string formRegister,string campainname, Action<bool> callback)
    {

        var form = new WWWForm();

        form.AddField("userid", DataManager.Instance.jalnenixKeyProfile.userId.ToString());
        form.AddField("profileid", DataManager.Instance.jalnenixKeyProfile.profileid.ToString());
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("formRegister", formRegister);
        // The server field is named "campaignName", and the campainname parameter value is sent
        // under that name.
        form.AddField("campaignName", campainname);

        using (var www = UnityWebRequest.Post(LocalPathUtils.API_BENEFIT_BUY_PACKAGE, form))
        {          
            // A 5-second timeout; a request running longer reaches the error branch and reports
            // false.
            www.timeout = 5;
            var operation = www.SendWebRequest();
            try { await operation; } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_BENEFIT_BUY_PACKAGE);

                callback?.Invoke(false);
            }
            else
            {
                var ret = www.downloadHandler.text;
                Response data = JsonConvert.DeserializeObject<Response>(ret);


                if (data.resultCode == 1)
                {
                    callback?.Invoke(true);
                }
                else
                {
                    callback?.Invoke(false);
                }

            }
        }
    }

    /// <summary>
    /// API cập nhật lại giới tính
    /// </summary>
    public async UniTask<bool> UpdateGender(int idPart, int gender, string flow)
    {
        // The profile id comes from PlayerPrefs, not DataManager, and is "-1" when none is stored.
        var profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        var form = new WWWForm();
        form.AddField("profileid", profileid);
        // A negative gender leaves the field out. For example, gender -1 with flow "abc" posts
        // only profileid and flow.
        if (gender >= 0)
            form.AddField("gender", gender);

        // A null or empty flow is not sent at all.
        if (!string.IsNullOrEmpty(flow))
        {
            form.AddField("flow", flow);
        }

        using (var www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_GENDER_L1NEW, form))
        {
            var operation = www.SendWebRequest();
            // The exception is swallowed so a failed request returns false below instead of
            // throwing to the awaiting caller.
            try { await operation; } catch (UnityWebRequestException) { }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_GENDER_L1NEW);
                return false;
            }
            else
            {
                var ret = www.downloadHandler.text;
                Response data = JsonConvert.DeserializeObject<Response>(ret);
                if (data.resultCode == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }
    }
}
