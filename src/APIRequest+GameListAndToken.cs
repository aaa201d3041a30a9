/*
 * Fetches a lesson part's game list, validates login tokens and loads a math lesson report over
 * HTTP, storing the results in shared APIRequest fields such as dataListGame, dicData, userInfo,
 * isFailedValidateToken and mathReportInfo. A game-list fetch sends headers describing the device
 * and profile, deserializes a DataPartDetail, and stores each game's jsonObj in dicData keyed by
 * its id string. It also rebuilds the part's listStepsId in response order and marks the part
 * done. Both token methods save the user id, first profile id and first token to PlayerPrefs and
 * pass the UserInfo to DataManager's ixtaNixConfig.
 */
using Cysharp.Threading.Tasks;
using DanielLochner.Assets.SimpleSideMenu;
using Lean.Localization;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class APIRequest : MonoBehaviour
{
    /// <summary>
    /// Makes at most two attempts, waiting one second between them, and returns true as soon as one
    /// response is parsed and applied to the part.
    /// </summary>
    public async UniTask<bool> DoRequestDataListGame(int idPart)
    {
        // The index is found once, before any request, and used directly when the part is updated
        // below, so idPart must already be registered in partIdentity.
        int indexPossitionPart = LessonAndPartIdentity.partIdentity.FindIndex(x => x.partIdentity == idPart);
        // Trace: first failure sets retryCount to 1, which is less than 2, so it waits and
        // retries; a second failure sets it to 2 and returns false.
        int retries = 2;
        int retryCount = 0;
        float delay = 1f;

        while (retryCount < retries)
        {
            // A fresh request is built for each attempt, and the using block disposes it even when
            // an attempt ends with continue.
            using (UnityWebRequest request = new UnityWebRequest(LocalPathUtils.API_LIST_GAME, "POST"))
            {
                request.SetRequestHeader("id", idPart.ToString());
                request.SetRequestHeader("gender", GetGenderString());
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
                request.SetRequestHeader("product", "ixtanix");
                // The ageType header is sent only when the classification string is non-empty.
                string classify = Define.getClassify(isPartClassifyEnglish, isPartClassifyMath);
                if (!string.IsNullOrEmpty(classify))
                {
                    request.SetRequestHeader("ageType", classify);
                }

                if (!string.IsNullOrEmpty(profileUser.level_tutor))
                {
                    request.SetRequestHeader("level_tutor", profileUser.level_tutor);
                }

                // The flow header is added only for profiles flagged with the newer class version.
                if (profileUser.is_new_class_version_over_2025)
                    request.SetRequestHeader("flow", GetCurrentFlow());

                request.timeout = 10;
                // A request built with this constructor has no download handler of its own, so one
                // is attached here to make downloadHandler.text readable below.
                request.downloadHandler = new DownloadHandlerBuffer();

                // Awaiting a failed request through UniTask throws UnityWebRequestException. The
                // flag carries that failure out of the catch into the retry branch.
                int errorMode = 0;
                object exception = null;
                try
                {
                    await request.SendWebRequest();
                }
                catch (UnityWebRequestException ex)
                {
                    errorMode = 1;
                    exception = ex;
                }

                if (errorMode == 1)
                {
                    Debug.Log((UnityWebRequestException)exception);

                    // retry
                    retryCount++;
                    if (retryCount < retries)
                    {
                        Debug.Log("list game retryCount: " + retryCount.ToString());
                        await UniTask.Delay(TimeSpan.FromSeconds(delay));
                        continue;
                    }

                    return false;
                }
                exception = null;

                // Check for request errors
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log(request.error + LocalPathUtils.API_LIST_GAME);

                    // Shares one counter with the exception branch, so an exception followed by an
                    // HTTP error also uses up both attempts.
                    retryCount++;
                    if (retryCount < retries)
                    {
                        Debug.Log("list game retryCount: " + retryCount.ToString());
                        await UniTask.Delay(TimeSpan.FromSeconds(delay));
                        continue;
                    }

                    return false;
                }

                dataListGame = new();
                string json = request.downloadHandler.text;
                // Null values and unknown JSON members are ignored, so extra fields in the
                // response do not fail the parse.
                var settingJsonGame = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                dataListGame = JsonConvert.DeserializeObject<DataPartDetail>(json, settingJsonGame);

                // Cleared before refilling so ids from an earlier fetch of the same part do not
                // pile up.
                LessonAndPartIdentity.partIdentity[indexPossitionPart].listStepsId.Clear();
                foreach (var game in dataListGame.games)
                {
                    // Works as an upsert. A game with id 42 is stored under key "42", and a later
                    // response replaces that entry's jsonObj.
                    if (!dicData.ContainsKey(game.id.ToString()))
                    {
                        dicData.Add(game.id.ToString(), game.jsonObj);
                    }
                    else
                    {
                        dicData[game.id.ToString()] = game.jsonObj;
                    }

                    LessonAndPartIdentity.partIdentity[indexPossitionPart].listStepsId.Add(game.id);
                }

                // Set only after every game has been stored and listed.
                LessonAndPartIdentity.partIdentity[indexPossitionPart].statusDoneDataPart = true;

                // success exit loop while
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Coroutine, so it must be run with StartCoroutine. The callback gets 0 on success, 1 for
    /// network, HTTP or parse failure or resultCode 1, and 2 for resultCode 2; any other resultCode
    /// produces no callback.
    /// </summary>
    public IEnumerator GetValidateToken(string fullName, string grade, string userName, string phoneNumbers, string token, int types, Action<int, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("full_name", fullName);
        form.AddField("class_name", grade);

        using (UnityWebRequest request = UnityWebRequest.Post(LocalPathUtils.API_SOLLABEX_TH, form))
        {
            request.SetRequestHeader("username", userName);
            request.SetRequestHeader("phone", phoneNumbers);
            request.SetRequestHeader("token", token);
            request.SetRequestHeader("types", types.ToString());
            request.SetRequestHeader("lang", GetLanguageString());
            request.timeout = 10;

            yield return request.SendWebRequest();

            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error + LocalPathUtils.API_SOLLABEX_TH);
                // A transport or HTTP failure is reported as code 1 with an empty message.
                callback.Invoke(1, "");
            }
            else
            {
                ResponseMessage res = new ResponseMessage();
                string json = request.downloadHandler.text;
                try
                {
                    res = JsonConvert.DeserializeObject<ResponseMessage>(json);
                    switch (res.resultCode)
                    {
                        // success
                        case 0:
                            // All stored preferences are wiped before the new identity is written,
                            // so any other saved keys are lost on a successful login.
                            PlayerPrefs.DeleteAll();

                            // save info
                            userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                            // The same body is parsed a second time as UserInfo. Only the first
                            // profile in users and the first token in access_token are saved.
                            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);

                            DataManager.Instance.ixtaNixConfig.ReadData(userInfo);

                            callback.Invoke(0, res.message);
                            break;
                        case 1:
                            callback.Invoke(1, res.message);
                            break;
                        case 2:
                            callback.Invoke(2, res.message);
                            break;
                    }
                } 
                catch (Exception)
                {
                    // Catches failures from parsing, from saving, and from the success callback
                    // itself, because that call sits inside the try. In each case it reports code
                    // 1 with the localized "errorNotify" text.
                    callback.Invoke(1, LeanLocalization.GetTranslationText("errorNotify", null, true));
                }
            }
        }
    }

    /// <summary>
    /// A single-attempt variant with no retry. It looks the part up in partIdentity and
    /// partIdentityNgam, so parts from either list can be loaded.
    /// </summary>
    public async UniTask<bool> GetListGameNgam(int idPart)
    {
        List<PartResourcesStatus> partIdentityNgamAdd = new();
        partIdentityNgamAdd.AddRange(LessonAndPartIdentity.partIdentity);
        partIdentityNgamAdd.AddRange(LessonAndPartIdentity.partIdentityNgam);
        // The index refers to the combined list, where all partIdentity entries come before
        // partIdentityNgam entries.
        int indexPossitionPart = partIdentityNgamAdd.FindIndex(x => x.partIdentity == idPart);

        // UnityWebRequest.Post attaches a download handler by default. Unlike
        // DoRequestDataListGame, no product header is sent.
        using (UnityWebRequest request = UnityWebRequest.Post(LocalPathUtils.API_LIST_GAME, new WWWForm()))
        {
            request.SetRequestHeader("id", idPart.ToString());
            request.SetRequestHeader("gender", GetGenderString());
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
            string classify = Define.getClassify(isPartClassifyEnglish, isPartClassifyMath);
            if (!string.IsNullOrEmpty(classify))
            {
                request.SetRequestHeader("ageType", classify);
            }

            if (!string.IsNullOrEmpty(profileUser.level_tutor))
            {
                request.SetRequestHeader("level_tutor", profileUser.level_tutor);
            }

            if (profileUser.is_new_class_version_over_2025)
                request.SetRequestHeader("flow", GetCurrentFlow());

            request.timeout = 10;

            try
            {
                await request.SendWebRequest();
            }
            catch (UnityWebRequestException ex)
            {
                Debug.Log(ex);
                return false;
            }

            // Check for request errors
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error + LocalPathUtils.API_LIST_GAME);
                return false;
            }

            dataListGame = new();
            string json = request.downloadHandler.text;
            // Uses default serializer settings, unlike DoRequestDataListGame, which ignores nulls
            // and missing members.
            dataListGame = JsonConvert.DeserializeObject<DataPartDetail>(json);

            partIdentityNgamAdd[indexPossitionPart].listStepsId.Clear();
            // Any exception in the loop is caught and ignored. The part is then still marked done,
            // and listStepsId keeps only the ids added before the failure.
            try
            {
                foreach (var game in dataListGame.games)
                {
                    if (!dicData.ContainsKey(game.id.ToString()))
                    {
                        dicData.Add(game.id.ToString(), game.jsonObj);
                    }
                    else
                    {
                        dicData[game.id.ToString()] = game.jsonObj;
                    }
                    partIdentityNgamAdd[indexPossitionPart].listStepsId.Add(game.id);
                }
            } catch (Exception)
            {
            }
            

            partIdentityNgamAdd[indexPossitionPart].statusDoneDataPart = true;

            return true;
        }
    }

    /// <summary>
    /// Here resultCode 1 means a valid token, unlike GetValidateToken, where 0 means success. Other
    /// result codes set isFailedValidateToken. A network, HTTP or request exception returns false
    /// without setting that flag, so callers can tell a rejected token from an unreachable server.
    /// </summary>
    public async UniTask<bool> ValidateToken(int userID, string token)
    {
        using (UnityWebRequest request = new UnityWebRequest(LocalPathUtils.API_VALIDATE_TOKEN, "POST"))
        {
            request.SetRequestHeader("userid", userID.ToString());
            request.SetRequestHeader("token", token);
            request.SetRequestHeader("product", "ixtanix");
            request.downloadHandler = new DownloadHandlerBuffer();
            // A 15-second timeout, longer than the 10 seconds used by the list calls.
            request.timeout = 15;

            try
            {
                await request.SendWebRequest();
            }
            catch (UnityWebRequestException ex)
            {
                Debug.Log(ex);
                return false;
            }

            // Check for request errors
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error + LocalPathUtils.API_VALIDATE_TOKEN);
                return false;
            }

            ResponseMessage res = new();
            string json = request.downloadHandler.text;

            // The body is deserialized first as ResponseMessage to read resultCode, then again as
            // UserInfo.
            if (JsonConvert.DeserializeObject<ResponseMessage>(json).resultCode == 1)
            {
                userInfo = JsonConvert.DeserializeObject<UserInfo>(json);

                // save info
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                DataManager.Instance.ixtaNixConfig.ReadData(userInfo);

                return true;
            }
            else
            {
                isFailedValidateToken = true;
                return false;
            }
        }
    }

    /// <summary>
    /// Uses a 5-second timeout. On success the parsed report is stored in mathReportInfo; on
    /// failure the field keeps its previous value.
    /// </summary>
    public async UniTask<bool> GetLessonReportMath(string lessonId, string profileId)
    {
        using (UnityWebRequest request = UnityWebRequest.Post(LocalPathUtils.API_LESSON_REPORT_MATH, new WWWForm()))
        {
            request.SetRequestHeader("lessonid", lessonId);
            request.SetRequestHeader("profileId", profileId);
            request.timeout = 5;

            try
            {
                await request.SendWebRequest();
            }
            catch (UnityWebRequestException ex)
            {
                Debug.Log(ex);
                return false;
            }

            // Check for request errors
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error + LocalPathUtils.API_LESSON_REPORT_MATH);
                return false;
            }

            string json = request.downloadHandler.text;
            // JSON errors are not caught here, so they surface as a faulted UniTask to the
            // awaiting caller.
            mathReportInfo = JsonConvert.DeserializeObject<MathReportInfo>(json);

            return true;
        }
    }
}
