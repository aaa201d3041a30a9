using System;
using System.Collections;
using System.Collections.Generic;
using IxtaNix;
using Cysharp.Threading.Tasks;
using Firebase.RemoteConfig;
using GreenerGames;
using Newtonsoft.Json;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms.Impl;
using Random = UnityEngine.Random;

public partial class APIRequest : MonoBehaviour
{
    public static APIRequest instance;
    public TimeCurrentInfo timeCurrentInfo;
    public DataHome dataHome;
    public DataUnit dataUnit;
    public DataPart dataPart;
    public DataPart dataPartBackgroundLessonNext;
    public DataConfig dataConfig;
    public DataPackage dataPackage;
    public BuyPackage buyPackage;
    public DataPartDetail dataListGame;
    public ProfileUser profileUser;
    public DataShareImage dataShareImage;
    public LessonReport lessonReport;
    public TeacherComment teacherComment;
    public DataListDevice dataListDevice;
    public List<DataListStickerTopic> dataListStickerTopic;
    public DataGetUserSeting dataGetUserSeting;
    public DataGameLiveClass dataGameLiveClass;
    public DataListInfoLiveClass dataListInfoLiveClass;
    public RankingLiveClass rankingLiveClass;
    public ReactInfo reactInfo;
    public NotifyMKT notifyMKT;
    public PopupList popupMKTList;
    public PopupList popupMKTListClass;
    public UserInfo userInfo;
    public UpPoint upPoint;
    public ProfileData profileData;
    public UserData userData;
    public TuDongAm jsonTuDongAm;
    public MHBLData mhblData;

    // api category
    public DataCategories dataCategories;
    public CategoryListByType categoryDataList;
    public CategoryListGame categoryListGame;
    public int CategoryExerciseID { get; set; }
    public string CategoryURL { get; set; }

    public DataUnitMath dataUnitMath;
    public DataPartMath dataPartMath;
    public DataLevelMath dataLevelMath;
    public MathReportInfo mathReportInfo;
    public List<DataListStickerTopic> listStickerTopicsMath;
    public ThemeResponse themeInApp;
    public LessonOverview lessonOverview;
    public SwapPartConfig swapPartConfig;
    public ThumbsByFlow thumbsByFlow;
    PartImagesL1New partImagesL1New;

    public BannerIxtaNix bannerIxtaNix;
    public ShopIxtaNix shopIxtaNix;
    public UserCurrentWeek currentLevelAndWeek;
    public WeekIndexByLevel weekIndexByLevel;
    public DataUnit allUnit;

    // FLASH SALE CHO API MUA 
    public BannerIxtaNix bannerIxtaNixFlashSale;
    public ShopIxtaNix shopIxtaNixFlashSale;

    bool isIpadAndTablet;

    [HideInInspector]
    public string deviceID, deviceName, deviceModel,
        ramdevice,
        screenSize,
        openGL_ES_Versions,
        osSystem,
        deviceOS, platform;

    [HideInInspector]
    public bool isFailedValidateToken;

    DateTime? lastMinimize = null;

    bool isPartClassifyEnglish;
    bool isPartClassifyMath;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(this);
    }

    void Start()
    {
        Input.multiTouchEnabled = false;
        deviceID = GetDeviceID();
        deviceName = RegexInvalidCharacter(SystemInfo.deviceName);
        deviceModel = SystemInfo.deviceModel;
        ramdevice = SystemInfo.systemMemorySize.ToString();
        screenSize = Screen.currentResolution.ToString();
        openGL_ES_Versions = SystemInfo.graphicsDeviceVersion;
        osSystem = SystemInfo.operatingSystem;
        deviceOS = GetPlatform();
        platform = Application.platform.ToString();
        isIpadAndTablet = IsTablet();
    }

    string RegexInvalidCharacter(string value)
    {
        return System.Text.RegularExpressions.Regex.Replace(value, "[^0-9a-zA-Z]", "");
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus) lastMinimize = System.DateTime.Now;
        else
        {
            if (lastMinimize.HasValue)
            {
                if (System.DateTime.Now.Subtract(lastMinimize.Value).TotalSeconds > 7200) //2 hours
                {
                    if (Screen.orientation == ScreenOrientation.LandscapeLeft)
                    {
                        ShowLoadingController.nextScene = Define.SCENE_SPLASH;
                        Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
                    }
                    else
                    {
                        Define.loadScene(Define.SCENE_SPLASH);
                    }
                }
            }
        }
    }

    public IEnumerator ApiGetGameInfo(int exerciseID, Action<bool, int, String> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_JSON_GAME, form))
        {
            www.SetRequestHeader("exerciseid", exerciseID.ToString());
            www.timeout = 30;
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_JSON_GAME);
                callback(false, exerciseID, "");
            }
            else
            {
                DataGame dataGame = new DataGame();
                dataGame = JsonConvert.DeserializeObject<DataGame>(www.downloadHandler.text);
                if (!dicData.ContainsKey(exerciseID.ToString()))
                {
                    dicData.Add(exerciseID.ToString(), dataGame.data);
                }
                else
                {
                    dicData[exerciseID.ToString()] = dataGame.data;
                }

                string videolocal = "";
                if (!string.IsNullOrEmpty(dataGame.data.pack_file))
                {
                    videolocal = dataGame.data.pack_file_window;
                }
                else
                {
                    if (PlayerPrefs.GetString("Sub_UnSub", "0").Equals("1") && !string.IsNullOrEmpty(dataGame.data.sub_video))
                    {
                        videolocal = dataGame.data.sub_video;
                    }
                    else
                    {
                        videolocal = dataGame.data.video;
                    }
                }

                callback(true, exerciseID, videolocal);
            }
        }
    }

    public IEnumerator ApiGetListLevel(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_LEVEL, form))
        {
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("levelcount", "5");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_LEVEL);
                SetProductInfoCache();
                callback(false);
            }
            else
            {
                dataHome = new DataHome();
                string json = www
                    .downloadHandler
                    .text;
                if (json != "{}")
                {
                    dataHome = JsonConvert
                        .DeserializeObject<DataHome>(json);
                    List<Level> dataJalnenix = dataHome.data;
                    dataJalnenix.Sort((x,
                        y) => { return x.levelId.CompareTo(y.levelId); });
                    dataHome.data = dataJalnenix;
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    public IEnumerator ApiGetListLevelClass(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_LEVEL_CLASS, form))
        {
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("levelcount", "5");
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("product", "ixtanix");
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_LEVEL_CLASS);
                SetProductInfoCache();
                callback(false);
            }
            else
            {
                dataHome = new DataHome();
                string json = www
                    .downloadHandler
                    .text;
                if (json != "{}")
                {
                    dataHome = JsonConvert
                        .DeserializeObject<DataHome>(json);
                    List<Level> dataJalnenix = dataHome
                        .data;
                    dataJalnenix
                        .Sort((x, y) => { return x.levelId.CompareTo(y.levelId); });
                    dataHome
                        .data = dataJalnenix;
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    public IEnumerator ApiGetListLevel_MATH(string levelCount, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_LEVEL_MATH, form))
        {
            www.SetRequestHeader("levelcount", levelCount);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_LEVEL_MATH);
                SetMathProductInfoCache();
                callback(false);
            }
            else
            {
                dataLevelMath = JsonConvert
                    .DeserializeObject<DataLevelMath>(www.downloadHandler.text);
                callback(true);
            }
        }
    }

    public IEnumerator ApiGetTuDongAm(string listDA)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post("https://api.lessons-service.example/api/wordsInfo", form))
        {
            www.SetRequestHeader("word", listDA);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                jsonTuDongAm = new TuDongAm();
                jsonTuDongAm.tuDongAmIspeak = new Dictionary<string, TrueFalse>();
                String json = www
                    .downloadHandler
                    .text;
                jsonTuDongAm.tuDongAmIspeak = JsonConvert
                    .DeserializeObject<Dictionary<string, TrueFalse>>(json);
            }
        }
    }

    public IEnumerator ApiGetListUnitAndLesson(int idLevel, Action<bool, int> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("isNewVersionOver2024", profileUser.is_new_class_version_over_2025 ? "true" : "false");
        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_LIST_UNIT, "POST"))
        {
            www.uploadHandler = new UploadHandlerRaw(form.data);
            www.uploadHandler.contentType = "application/x-www-form-urlencoded";
            www.SetRequestHeader("id", idLevel.ToString());
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            var userIDKey = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            if (userIDKey > 0)
            {
                www.SetRequestHeader("userid", userIDKey.ToString());
            }

            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("is_tutor", GetTutorUserType());
            www.SetRequestHeader("lang", GetLanguageString());
            www.downloadHandler = new DownloadHandlerBuffer();
            www.timeout = 20;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_UNIT);
                var canUseCache = CanUseLevelInfoCache(idLevel);
                callback(canUseCache,
                    idLevel);
            }
            else
            {
                dataUnit = new DataUnit();
                String json = www
                    .downloadHandler
                    .text;
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
                };
                dataUnit = JsonConvert.DeserializeObject<DataUnit>(json, settings);
                callback(true,
                    idLevel);
            }
        }
    }
     
    public IEnumerator ApiGetListUnitClass(int idLevel, Action<bool, int> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("isNewVersionOver2024", profileUser.is_new_class_version_over_2025 ? "true" : "false");
        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_LIST_UNIT_CLASS, "POST"))
        {
            www.uploadHandler = new UploadHandlerRaw(form.data);
            www.uploadHandler.contentType = "application/x-www-form-urlencoded";
            www.SetRequestHeader("id", idLevel.ToString());
            www.SetRequestHeader("isvip", Define.isVipClass() ? "1" : "0");
            www.SetRequestHeader("userid", DataManager.Instance.jalnenixKeyProfile.userId);
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("is_tutor", GetTutorUserType());
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("product", "ixtanix");
            www.downloadHandler = new DownloadHandlerBuffer();
            www.timeout = 20;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_UNIT_CLASS);
                var canUseCache = CanUseLevelInfoCache(idLevel);
                callback(canUseCache,
                    idLevel);
            }
            else
            {
                dataUnit = new DataUnit();
                String json = www
                    .downloadHandler
                    .text;
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
                };
                dataUnit = JsonConvert.DeserializeObject<DataUnit>(json, settings);
                callback(true,
                    idLevel);
            }
        }
    }

    public async UniTask<bool> ApiGetWeeklyClass()
    {
        await UniTask.Yield();
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_WEEKLY, form))
        {
            www.SetRequestHeader("id", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID).ToString());
#if UNITY_EDITOR
            www.SetRequestHeader("bypassLevelId", PlayerPrefs.GetString(DataInfo.KEY_BYPASS_LEVEL_ID));
#endif
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_WEEKLY);
                return false;
            }
            else
            {
                currentLevelAndWeek = new UserCurrentWeek();
                String json = www.downloadHandler.text;
                currentLevelAndWeek = JsonConvert
                    .DeserializeObject<UserCurrentWeek>(json);
                Debug.Log(LocalPathUtils.API_LIST_WEEKLY + "-" + json);
                return true;
            }
        }
    }

    public async UniTask<bool> ApiGetWeeklyClassByIndex()
    {
        await UniTask.Yield();
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_WEEKLY_BY_INDEX, form))
        {
            www.SetRequestHeader("id", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID).ToString());
#if UNITY_EDITOR
            www.SetRequestHeader("bypassLevelId", PlayerPrefs.GetString(DataInfo.KEY_BYPASS_LEVEL_ID));
#endif
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_WEEKLY_BY_INDEX);
                return false;
            }
            else
            {
                weekIndexByLevel = new WeekIndexByLevel();
                String json = www.downloadHandler.text;
                weekIndexByLevel = JsonConvert
                    .DeserializeObject<WeekIndexByLevel>(json);
                Debug.Log(LocalPathUtils.API_LIST_WEEKLY_BY_INDEX + "-" + json);
                return true;
            }
        }
    }

    public IEnumerator ApiGetListUnitAndLesson_MATH(String idLevel, String gender, String subtitle,
        String platform,
        String deviceid, String userid, Action<bool, String> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_UNIT_MATH, form))
        {
            www.SetRequestHeader("id", idLevel);
            www.SetRequestHeader("isvip", Define.isUserVip() ? "1" : "0");
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("lang", GetLanguageString());
            if (Define.isNetworkError())
            {
                callback(CanUseLevelInfoMathCache(idLevel), idLevel + "");
                yield break;
            }
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_UNIT_MATH);
                var canUseCache = CanUseLevelInfoMathCache(idLevel);
                callback(canUseCache,
                    idLevel + "");
            }
            else
            {
                dataUnitMath = new DataUnitMath();
                String json = www
                    .downloadHandler
                    .text;

                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
                };
                dataUnitMath = JsonConvert
                    .DeserializeObject<DataUnitMath>(json, settings);
                callback(true,
                    idLevel + "");
            }
        }
    }

    public IEnumerator ApiGetListPart(int idLesson, Action<bool> callback)
    {
        WWWForm form = new WWWForm();

        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_LIST_PART_WEEKLY, "POST"))
        {
            www.SetRequestHeader("id", idLesson.ToString());
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("lang", GetLanguageString());
            www.downloadHandler = new DownloadHandlerBuffer();
            www.timeout = 20;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PART_WEEKLY);
                callback(false);
            }
            else
            {
                dataPart = new DataPart();
                String json = www
                    .downloadHandler
                    .text;
                dataPart = JsonConvert
                    .DeserializeObject<DataPart>(json);
                int idPartFinal = 0;
                if (dataPart != null && dataPart.parts != null && dataPart.parts.Count > 0)
                {
                    for (int i = dataPart.parts.Count - 1; i >= 0; i--)
                    {
                        if (!IxtaNix.DEFINE.isJalnenixCall(i))
                        {
                            idPartFinal = dataPart.parts[i].id;
                            break;
                        }
                    }

                    for (int i = 0; i < dataPart.parts.Count; i++)
                    {
                        PartResourcesStatus DATA = new PartResourcesStatus();
                        DATA.isLiveClass = false;
                        DATA.partIdentity = dataPart.parts[i].id;
                        DATA.statusDoneDataPart = false;
                        DATA.statusDoneResources = false;
                        DATA.listStepsId = new List<int>();
                        DATA.currentPartCode = dataPart.parts[i].partCode;
                        if (DATA.partIdentity == idPartFinal) DATA.isPartFinal = true;
                        if (IxtaNix.DEFINE.isJalnenixCall(i)) DATA.isJalnenixCall = true;
                        bool next = true;
                        for (int y = 0; y < LessonAndPartIdentity.partIdentity.Count; y++)
                        {
                            if (LessonAndPartIdentity.partIdentity[y].partIdentity == DATA.partIdentity)
                            {
                                next = false;
                                break;
                            }
                        }

                        if (next) LessonAndPartIdentity.partIdentity.Add(DATA);
                        if (IxtaNix.DEFINE.isJalnenixCall(i) == false)
                        {
                            {
                                if (i == 0)
                                {
                                    GetListPartTrial(dataPart.parts[i].id, dataPart.parts[i].partCode, true, false);
                                }
                                else if (dataPart.parts[i].id == idPartFinal)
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
                }

                //Check Download Ngam Already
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

    public IEnumerator ApiGetListPartClass(int idLesson, Action<bool> callback)
    {
        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_LIST_PART_WEEKLY, "POST"))
        {
            {
                www.SetRequestHeader("id", idLesson.ToString());
                www.SetRequestHeader("gender", GetGenderString());
                www.SetRequestHeader("subtitle", GetSubTitleValue());
                www.SetRequestHeader("platform", platform);
                www.SetRequestHeader("deviceid", deviceID);
                www.SetRequestHeader("userid", GetUserIdString());
                www.SetRequestHeader("devicetype", deviceOS);
                www.SetRequestHeader("version", Application.version);
                www.SetRequestHeader("lang", GetLanguageString());
                www.SetRequestHeader("product", "ixtanix");
                www.downloadHandler = new DownloadHandlerBuffer();
                www.timeout = 20;
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error + LocalPathUtils.API_LIST_PART_WEEKLY);
                    callback(false);
                }
                else
                {
                    dataPart = new DataPart();
                    String json = www
                        .downloadHandler
                        .text;
                    dataPart = JsonConvert
                        .DeserializeObject<DataPart>(json);
                    int idPartFinal = 0;
                    if (dataPart != null && dataPart.parts != null && dataPart.parts.Count > 0)
                    {
                        for (int i = dataPart.parts.Count - 1; i >= 0; i--)
                        {
                            if (!IxtaNix.DEFINE.isJalnenixCall(i))
                            {
                                idPartFinal = dataPart.parts[i].id;
                                break;
                            }
                        }

                        for (int i = 0; i < dataPart.parts.Count; i++)
                        {
                            PartResourcesStatus DATA = new PartResourcesStatus();
                            DATA.isLiveClass = false;
                            DATA.partIdentity = dataPart.parts[i].id;
                            DATA.statusDoneDataPart = false;
                            DATA.statusDoneResources = false;
                            DATA.listStepsId = new List<int>();
                            DATA.currentPartCode = dataPart.parts[i].partCode;
                            if (DATA.partIdentity == idPartFinal) DATA.isPartFinal = true;
                            if (IxtaNix.DEFINE.isJalnenixCall(i)) DATA.isJalnenixCall = true;
                            bool next = true;
                            for (int y = 0; y < LessonAndPartIdentity.partIdentity.Count; y++)
                            {
                                if (LessonAndPartIdentity.partIdentity[y].partIdentity == DATA.partIdentity)
                                {
                                    next = false;
                                    break;
                                }
                            }

                            if (next) LessonAndPartIdentity.partIdentity.Add(DATA);
                            if (IxtaNix.DEFINE.isJalnenixCall(i) == false)
                            {
                                {
                                    if (i == 0)
                                    {
                                        GetListPartTrial(dataPart.parts[i].id, dataPart.parts[i].partCode, true, false);
                                    }
                                    else if (dataPart.parts[i].id == idPartFinal)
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
                    }

                    //Check Download Ngam Already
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
    }

    public IEnumerator ApiGetListPart_MATH(int idLesson, string gender, string subtitle, string platform,
        string deviceid, string userid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = new UnityWebRequest(LocalPathUtils.API_LIST_PART_MATH, "POST"))
        {
            www.SetRequestHeader("id", idLesson.ToString());
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("lang", GetLanguageString());
            www.downloadHandler = new DownloadHandlerBuffer();
            www.timeout = 20;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PART_MATH);
                callback(false);
            }
            else
            {
                dataPartMath = new DataPartMath();
                String json = www
                    .downloadHandler
                    .text;
                dataPartMath = JsonConvert
                    .DeserializeObject<DataPartMath>(json);
                callback(true);
            }
        }
    }

    private bool isDownloadNgamAlready(int partIdentity)
    {
        foreach (var v in LessonAndPartIdentity.partIdentityNgam)
        {
            if (v.statusDoneResources && v.partIdentity == partIdentity)
            {
                return true;
            }
        }

        foreach (var v in LessonAndPartIdentity.partIdentity)
        {
            if (v.statusDoneResources && v.partIdentity == partIdentity)
            {
                return true;
            }
        }

        return false;
    }

    public IEnumerator ApiGetListPartNgam(int idLesson, Action<int, bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_PART, form))
        {
            www.SetRequestHeader("id", idLesson.ToString());
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("version", Application.version);
            if (profileUser.is_new_class_version_over_2025)
            {
                www.SetRequestHeader("flow", GetCurrentFlow());
            }

            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PART);
                callback(idLesson, false);
            }
            else
            {
                dataPartBackgroundLessonNext = new DataPart();
                String json = www
                    .downloadHandler
                    .text;
                dataPartBackgroundLessonNext = JsonConvert
                    .DeserializeObject<DataPart>(json);
                var list = new List<PartResourcesStatus>();
                foreach (var p in dataPartBackgroundLessonNext.parts)
                {
                    PartResourcesStatus DATA = new PartResourcesStatus();
                    DATA.isLiveClass = false;
                    DATA.partIdentity = p.id;
                    DATA.statusDoneDataPart = false;
                    DATA.statusDoneResources = false;
                    DATA.listStepsId = new List<int>();
                    list.Add(DATA);
                }

                LessonAndPartIdentity.partIdentityNgam = list;
                callback(idLesson, true);
            }
        }
    }

    public IEnumerator ApiSaveTrackingJalnenix(Dictionary<string, string> data, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_TRACKING, form))
        {
            foreach (var item in data)
            {
                www.SetRequestHeader(item.Key, item.Value);
            }

            var apiKeyForProfileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("profileid", apiKeyForProfileId);
            www.SetRequestHeader("os", osSystem);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("platform", Application.platform.ToString());
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("devicetype", deviceOS);
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_TRACKING);
                callback(false);
            }
            else
            {
                callback(true);
            }
        }
    }

    public async UniTask<bool> TaskGetListGame(int idPart)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_GAME, form))
        {
            www.SetRequestHeader("id", idPart + "");
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("version", Application.version);
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_GAME);
                return false;
            }
            else
            {
                dataListGame = new DataPartDetail();
                String json = www
                    .downloadHandler
                    .text;
                Debug.Log(LocalPathUtils.API_LIST_GAME + "- data" + json);
                dataListGame = JsonConvert
                    .DeserializeObject<DataPartDetail>(json);
                return true;
            }
        }
    }

    public async UniTask<bool> TaskGetMathReport(string lessonId, string profileId, System.Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LESSON_REPORT_MATH, form))
        {
            www.SetRequestHeader("lessonId", lessonId);
            www.SetRequestHeader("profileId", profileId);
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("MathReport: " + www.error);
                callback(false);
                return false;
            }
            else
            {
                mathReportInfo = new MathReportInfo();
                String json = www
                    .downloadHandler
                    .text;
                Debug.Log("MathReport: " + json);
                mathReportInfo = JsonConvert
                    .DeserializeObject<MathReportInfo>(json);
                callback(true);
                return true;
            }
        }
    }

    public async UniTask<bool> TaskGetListGameNgam(int idPart)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_GAME, form))
        {
            www.SetRequestHeader("id", idPart + "");
            www.SetRequestHeader("gender", GetGenderString());
            www.SetRequestHeader("subtitle", GetSubTitleValue());
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("userid", GetUserIdString());
            www.SetRequestHeader("devicetype", deviceOS);
            www.SetRequestHeader("version", Application.version);

            if (profileUser.is_new_class_version_over_2025)
            {
                www.SetRequestHeader("flow", "v1");
            }

            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_GAME);
                return false;
            }
            else
            {
                dataListGame = new DataPartDetail();
                String json = www
                    .downloadHandler
                    .text;
                dataListGame = JsonConvert
                    .DeserializeObject<DataPartDetail>(json);
                return true;
            }
        }
    }

    #region NgamClass

    public IEnumerator ApiCreateNewUser(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        if (!DataManager.Instance.ixtaNixConfig.isReview)
        {
            if (Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance.GetValue("CYROTO_IS_ON_NEW_FREETRIAL").BooleanValue)
            {
                form.AddField("isNewClassVersionOver2025", "true");
            }
        }

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CREATE_NEW_USER, form))
        {
            www.SetRequestHeader("birthday", "2015-05-05");
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("level", "1");
            www.SetRequestHeader("modelName", deviceModel);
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
                Debug.Log(www.error + LocalPathUtils.API_CREATE_NEW_USER);
                callback(false);
            }
            else
            {
                String json = www
                    .downloadHandler
                    .text;
                var baseResponse = JsonConvert
                    .DeserializeObject<BaseResponse>(json);
                if (baseResponse.resultCode == 1)
                {
                    PlayerPrefs.DeleteAll();
                    userInfo = JsonConvert
                        .DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    DataManager.Instance.jalnenixKeyProfile.userId = userInfo.info.id.ToString();
                    DataManager.Instance.jalnenixKeyProfile.profileid = userInfo.users[0].id.ToString();
                    DataManager.Instance.jalnenixKeyProfile.token = userInfo.access_token[0].token;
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
}
