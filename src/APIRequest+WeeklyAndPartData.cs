/*
 * Fetches lesson and part lists from the server and stores the parsed results on this shared
 * APIRequest instance. The two weekly methods are UniTask-based: each POSTs only headers, reports
 * success as a bool and replaces dataUnit with the parsed body. The two part methods are
 * coroutines that report through a callback, replace dataPart or dataPartMath, and add each
 * returned part id to the shared LessonAndPartIdentity.partIdentity list without duplicates. For
 * the lesson code "L1U01B01", each part is also passed to a trial-list helper, with flags marking
 * the first and last part.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// This is api request class, get and post method
/// </summary>
public partial class APIRequest : MonoBehaviour
{
    public Dictionary<string, Data> dicData = new Dictionary<string, Data>();

    private readonly string GENDER_PUSH_NOTI_L1NEW_VAL = "N1S";
    private readonly string PART1_PUSH_NOTI_L1NEW_VAL = "N1";
    private readonly string PART2_PUSH_NOTI_L1NEW_VAL = "N2";
    private readonly string PART3_PUSH_NOTI_L1NEW_VAL = "N3";
    private readonly string MHBL_PUSH_NOTI_L1NEW_VAL = "NBL";
    private readonly string LEARN_PUSH_NOTI_L1NEW_VAL = "NAll";
    private readonly string LEARN_PUSH_NOTI_L1NEW_VAL_2 = "NAll_L1";

    private readonly string MHBL_NORMAL_SUCCESS_VAL = "NBL_TC_Normal";
    private readonly string MHBL_FLASHSALE_SUCCESS_VAL = "NBL_TC_FlashSale";
    private readonly string MHBL_MATH_SUCCESS_VAL = "NBL_TC_Math";
    private readonly string MHBL_RENRETEC_SUCCESS_VAL = "NBL_TC_Renretec";
    private readonly string MHBL_PACKAGELV2_SUCCESS_VAL = "NBL_TC_Package_Level_2";
    private readonly string MHBL_REFERRAL_SUCCESS_VAL = "NBL_TC_ReferralBenefit";
    private readonly string CANCEL_ALL_NOTI_L1NEW_VAL = "ALL";
    /// <summary>
    /// Fetches the current week's lesson list into dataUnit. On a network or HTTP error the result
    /// comes from CanUseLevelInfoCache rather than a plain false, so a caller may still get true
    /// when a cached alternative is allowed.
    /// </summary>
    public async UniTask<bool> GetDataWeekly()
    {
        return await Task();
        // local func
        async UniTask<bool> Task()
        {
            WWWForm form = new WWWForm();
            using (UnityWebRequest webRequest = new UnityWebRequest(LocalPathUtils.API_LIST_WEEKLY, UnityWebRequest.kHttpVerbPOST))
            {
                // Unlike GetDataWeeklyByIndex, the level id here is read straight from
                // jalnenixKeyInt.idLevel.
                webRequest.SetRequestHeader("id", DataManager.Instance.jalnenixKeyInt.idLevel.ToString());
                webRequest.SetRequestHeader("isvip", Define.isVipClass() ? "1" : "0");
                webRequest.SetRequestHeader("userid", DataManager.Instance.jalnenixKeyProfile.userId);
                webRequest.SetRequestHeader("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                webRequest.SetRequestHeader("devicetype", deviceOS);
                webRequest.SetRequestHeader("version", Application.version);
                webRequest.SetRequestHeader("product", "ixtanix");
                webRequest.downloadHandler = new DownloadHandlerBuffer();
                // UnityWebRequest.timeout is in seconds, so the request is aborted after 20
                // seconds and then counts as a network error below.
                webRequest.timeout = 20;

                // UniTask's awaiter throws UnityWebRequestException when a request fails;
                // swallowing it lets the isNetworkError/isHttpError check below handle every
                // failure on one path.
                try { await webRequest.SendWebRequest(); } catch (UnityWebRequestException) { }

                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    Debug.Log(webRequest.error + LocalPathUtils.API_LIST_WEEKLY);
                    return CanUseLevelInfoCache(124);
                }
                else
                {
                    // dataUnit is replaced on every successful response; if the body is the JSON
                    // literal null, DeserializeObject returns null and dataUnit ends up null even
                    // though the method returns true.
                    dataUnit = new DataUnit();

                    //Get data from api and parse it
                    string data = webRequest.downloadHandler.text;
                    // NullValueHandling.Ignore skips JSON nulls, so DataUnit's own default field
                    // values survive them; MissingMemberHandling.Ignore drops JSON keys that
                    // DataUnit does not declare instead of throwing.
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    dataUnit = JsonConvert.DeserializeObject<DataUnit>(data, settings);
                    // True means only that the request succeeded and parsing did not throw; the
                    // content of dataUnit is not checked.
                    return true;
                }
            }
        }
    }

    /// <summary>
    /// Fetches the lesson list for the week chosen in ixtaNixConfig into dataUnit. Returns
    /// false on any network or HTTP error.
    /// </summary>
    public async UniTask<bool> GetDataWeeklyByIndex()
    {
        return await Task();
        // local func
        async UniTask<bool> Task()
        {
            WWWForm form = new WWWForm();

            using (UnityWebRequest webRequest = new UnityWebRequest(LocalPathUtils.API_LIST_WEEKLY_BY_INDEX, UnityWebRequest.kHttpVerbPOST))
            {
                webRequest.SetRequestHeader("id", DataManager.Instance.getIdLevel().ToString());
                webRequest.SetRequestHeader("isvip", Define.isVipClass() ? "1" : "0");
                webRequest.SetRequestHeader("userid", DataManager.Instance.jalnenixKeyProfile.userId);
                webRequest.SetRequestHeader("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                webRequest.SetRequestHeader("devicetype", deviceOS);
                // The server picks the week from weekIndexSelected, so that value must be set
                // before this call. The level id comes from getIdLevel() rather than
                // jalnenixKeyInt.idLevel, which GetDataWeekly uses.
                webRequest.SetRequestHeader("weekindex", DataManager.Instance.ixtaNixConfig.weekIndexSelected.ToString());
                webRequest.SetRequestHeader("version", Application.version);
                webRequest.SetRequestHeader("product", "ixtanix");
                webRequest.downloadHandler = new DownloadHandlerBuffer();
                webRequest.timeout = 20;

                // Same as in GetDataWeekly: the UniTask exception is swallowed so that the error
                // check below decides the result.
                try { await webRequest.SendWebRequest(); } catch (UnityWebRequestException) { }

                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    Debug.Log(webRequest.error + LocalPathUtils.API_LIST_WEEKLY_BY_INDEX);
                    // Unlike GetDataWeekly, no cache fallback is tried here.
                    return false;
                }
                else
                {
                    dataUnit = new DataUnit();

                    //Get data from api and parse it
                    string data = webRequest.downloadHandler.text;
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    // Same lenient settings as GetDataWeekly, so null JSON values leave DataUnit
                    // defaults in place.
                    dataUnit = JsonConvert.DeserializeObject<DataUnit>(data, settings);

                    return true;
                }
            }
        }
    }


    /// <summary>
    /// Loads the parts of one lesson into dataPart and registers them in
    /// LessonAndPartIdentity.partIdentity. The callback gets false on a network or HTTP error and
    /// true after processing; there is no offline pre-check here, unlike GetDataPartMath.
    /// </summary>
    public IEnumerator GetDataPart(int idLesson, Action<bool> callback)
    {


        using (UnityWebRequest webRequest = new UnityWebRequest(LocalPathUtils.API_LIST_PART, UnityWebRequest.kHttpVerbPOST))
        {
            webRequest.SetRequestHeader("id", idLesson.ToString());
            webRequest.SetRequestHeader("gender", GetGenderString());
            webRequest.SetRequestHeader("subtitle", GetSubTitleValue());
            webRequest.SetRequestHeader("platform", platform);
            webRequest.SetRequestHeader("deviceid", deviceID);
            webRequest.SetRequestHeader("userid", GetUserIdString());
            webRequest.SetRequestHeader("devicetype", deviceOS);
            webRequest.SetRequestHeader("version", Application.version);
            webRequest.SetRequestHeader("lang", GetLanguageString());
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.timeout = 20;

            // In a plain coroutine, SendWebRequest does not throw; failures show up only through
            // the error flags checked next.
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log(webRequest.error + LocalPathUtils.API_LIST_PART);
                callback(false);
            }
            else
            {
                dataPart = new DataPart();

                //Get data from api and parse it
                string data = webRequest.downloadHandler.text;
                // Default serializer settings here, so a JSON null overwrites a field instead of
                // being skipped, unlike the weekly calls.
                dataPart = JsonConvert.DeserializeObject<DataPart>(data);

                // An empty or missing parts list skips registration, but the resource-status pass
                // below still runs.
                if (dataPart != null && dataPart.parts != null && dataPart.parts.Count > 0)
                {
                    for (int i = 0; i < dataPart.parts.Count; i++)
                    {
                        // Each new entry starts with both done flags false and an empty step list;
                        // it is added only if no registered entry already has the same id.
                        PartResourcesStatus newPa = new PartResourcesStatus()
                        {
                            isLiveClass = false,
                            partIdentity = dataPart.parts[i].id,
                            statusDoneDataPart = false,
                            statusDoneResources = false,
                            listStepsId = new List<int>(),
                            currentPartCode = dataPart.parts[i].partCode
                        };

                        // Stays true only when no registered entry shares this part id; an
                        // existing entry is kept as is, with its flags, and the new one is
                        // discarded.
                        bool isSameValue = true;
                        for (int j = 0; j < LessonAndPartIdentity.partIdentity.Count; j++)
                        {
                            if (LessonAndPartIdentity.partIdentity[j].partIdentity == newPa.partIdentity)
                            {
                                isSameValue = false;
                                break;
                            }
                        }

                        if (isSameValue)
                        {
                            LessonAndPartIdentity.partIdentity.Add(newPa);
                        }

                        // Only for the lesson code "L1U01B01". With 3 parts the helper is called
                        // with (true,false), (false,false) and (false,true). With a single part, i
                        // == 0 matches first, so it gets only (true,false) and never the last
                        // flag.
                        if ("L1U01B01".Equals(dataPart.info.lessonCode))
                        {
                            if (i == 0)
                            {
                                GetListPartTrial(dataPart.parts[i].id, dataPart.parts[i].partCode, true, false);
                            }
                            else if (i == dataPart.parts.Count - 1)
                            {
                                GetListPartTrial(dataPart.parts[i].id, dataPart.parts[i].partCode, false, true);
                            }
                            else
                            {
                                GetListPartTrial(dataPart.parts[i].id, dataPart.parts[i].partCode, false, false);
                            }
                        }
                    }
                }

                // Walks every registered entry, including those from earlier lessons, and marks
                // the ones whose resources are already downloaded. The flag is only ever set to
                // true here, never reset to false.
                for (int i = 0; i < LessonAndPartIdentity.partIdentity.Count; i++)
                {
                    if (isDownloadNgamAlready(LessonAndPartIdentity.partIdentity[i].partIdentity))
                    {
                        LessonAndPartIdentity.partIdentity[i].statusDoneResources = true;
                    }
                }

                callback(true);
            }
        }
    }

    /// <summary>
    /// Math version of GetDataPart. The caller supplies gender, subtitle, platform, device id and
    /// user id. The platform parameter hides the class member of the same name that GetDataPart
    /// sends.
    /// </summary>
    public IEnumerator GetDataPartMath(int idLesson, string gender, string subtitle, string platform, string deviceid, string userid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();

        // UnityWebRequest.Post with an empty form sends an empty body and attaches a buffer
        // download handler, so downloadHandler.text is readable below without an explicit
        // assignment.
        using (UnityWebRequest webRequest = UnityWebRequest.Post(LocalPathUtils.API_LIST_PART_MATH, form))
        {
            webRequest.SetRequestHeader("id", idLesson.ToString());
            webRequest.SetRequestHeader("gender", gender);
            webRequest.SetRequestHeader("subtitle", subtitle);
            webRequest.SetRequestHeader("platform", platform);
            webRequest.SetRequestHeader("deviceid", deviceid);
            webRequest.SetRequestHeader("userid", userid);
            webRequest.SetRequestHeader("devicetype", deviceOS);
            webRequest.SetRequestHeader("version", Application.version);
            webRequest.SetRequestHeader("lang", GetLanguageString());
            // callback(false) fires here and the coroutine ends, so the request is not sent
            // and the callback is invoked only once.
            if (Define.isNetworkError())
            {
                callback(false);
                yield break;
            }
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log(webRequest.error + LocalPathUtils.API_LIST_PART_MATH);
                callback(false);
            }
            else
            {
                // dataPartMath is replaced on success; a previous value is lost even if the new
                // body parses to null.
                dataPartMath = new DataPartMath();

                //Get data from api and parse it
                string data = webRequest.downloadHandler.text;
                dataPartMath = JsonConvert.DeserializeObject<DataPartMath>(data);

                if (dataPartMath != null && dataPartMath.parts != null && dataPartMath.parts.Count > 0)
                {
                    for (int i = 0; i < dataPartMath.parts.Count; i++)
                    {
                        // Registered the same way as in GetDataPart, except that currentPartCode
                        // is not assigned here, so it keeps its default.
                        PartResourcesStatus newPa = new PartResourcesStatus();
                        newPa.isLiveClass = false;
                        newPa.partIdentity = dataPartMath.parts[i].id;
                        newPa.statusDoneDataPart = false;
                        newPa.statusDoneResources = false;
                        newPa.listStepsId = new List<int>();

                        bool isSameValue = true;
                        for (int j = 0; j < LessonAndPartIdentity.partIdentity.Count; j++)
                        {
                            if (LessonAndPartIdentity.partIdentity[j].partIdentity == newPa.partIdentity)
                            {
                                isSameValue = false;
                                break;
                            }
                        }

                        if (isSameValue)
                        {
                            LessonAndPartIdentity.partIdentity.Add(newPa);
                        }

                        // Same first/middle/last flag pattern as GetDataPart, but routed to
                        // GetListPartMathTrial.
                        if ("L1U01B01".Equals(dataPartMath.info.lessonCode))
                        {
                            if (i == 0)
                            {
                                GetListPartMathTrial(dataPartMath.parts[i].id, dataPartMath.parts[i].partCode, true, false);
                            }
                            else if (i == dataPartMath.parts.Count - 1)
                            {
                                GetListPartMathTrial(dataPartMath.parts[i].id, dataPartMath.parts[i].partCode, false, true);
                            }
                            else
                            {
                                GetListPartMathTrial(dataPartMath.parts[i].id, dataPartMath.parts[i].partCode, false, false);
                            }
                        }
                    }
                }
                // Unlike GetDataPart, no resource-status pass runs before reporting success.
                callback(true);
            }
        }
    }
}
