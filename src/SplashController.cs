/*
 * Startup logic: it sizes the window to a 9:16 portrait shape, sets the language and server URL,
 * then fetches the remote config after half a second. A successful config, or a bundled local
 * config when the fetch fails, initialises the banner and download components and checks the saved
 * login. A valid stored token leads to the home scene; anything else leads to the first scene. No
 * connection, or a local config that cannot be read, shows a retry dialog that restarts
 * GetDataConfig.
 */
using System.Collections;
using System.Collections.Generic;
using IxtaNix;
using Cysharp.Threading.Tasks;
using Firebase.Analytics;
using Lean.Localization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashController : MonoBehaviour
{
    #region unity's method

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        // Width is derived from height with integer math: a system height of 1920 gives 1920*9/16
        // = 1080, and the window is not fullscreen.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight,
            false);
    }

    private void Start()
    {
        SetLanguageOnStart();
        SetURL();
        VideoCallData.ResetData();
        // The marketing popup data is requested only if it has not been loaded yet.
        if (APIRequest.instance.popupMKTListClass == null)
        {
            APIRequest.instance.TaskGetPopupMKTCyroTo().Forget();
        }

        GetDataConfig().Forget();
    }
    private void SetURL()
    {
        if (AppConfig.GetInstance().mServer == EServerDefine.E_SERVER_LAP)
        {
            LocalPathUtils.SetAPIForServerLab(true);
        }
    }
    async UniTaskVoid GetDataConfig()
    {
        await UniTask.Delay(System.TimeSpan.FromSeconds(0.5f));
        if (CheckInternetConnection.CheckConnectionNow())
        {
            WaitingCycle.WaitingForResponse();
            bool config = await APIRequest.instance.RequestConfig();
            CallbackGetConfig(config);          
            DataManager.Instance.FetchNotifyMKT();
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    void CallbackGetConfig(bool callback)
    {
        if (callback)
        {
            SetLanguageByConfig();
            DataManager.Instance.GetComponent<IxtaNixBannerController>()?.InitData();
            DataManager.Instance.GetComponent<IxtaNixDownloadMHBLForce>()?.InitData();

            CheckExistUser().Forget();
        }
        else
        {
            // A failed remote config falls back to the bundled JSON.
            Debug.LogError("read data from local");
            ReadCMSConfigLocal();
        }
    }

    private async UniTaskVoid CheckExistUser()
    {
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // Validation needs a user id of 0 or more and a non-empty token; the -1 default or an
        // empty token goes straight to the first scene.
        if (userId >= 0 && !string.IsNullOrEmpty(token))
        {
            bool res = await APIRequest.instance.ValidateToken(userId, token);
            AfterRequest(res);
        }
        else
        {
            StartCoroutine(GoToScene(DEFINE.SCENE_FIRST_SCENE));
        }
    }

    void AfterRequest(bool res)
    {
        if (res)
        {
            StartCoroutine(GoToScene(DEFINE.SCENE_HOME));
        }
        else
        {
            StartCoroutine(GoToScene(DEFINE.SCENE_FIRST_SCENE));
        }
    }

    private IEnumerator GoToScene(string sceneName)
    {
        // Waits one frame, then sets the bottom menu to HOME and loads the scene. The waiting
        // cycle is hidden once loading completes.
        yield return null;
        DEFINE._currentMenu = BottomMenu.HOME;
        SceneManager.LoadSceneAsync(sceneName).completed += LoadSceneCompleted;
    }

    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }

    private void PopupNetworkingWarning()
    {
        PopupManager.PopUpDialog(
            LeanLocalization.GetTranslationText("common/notification"),
            LeanLocalization.GetTranslationText("message/retryConnection"),
            LeanLocalization.GetTranslationText("common/retry"), "", "",
            PopupManager.DialogType.OkDialog, null, () => { GetDataConfig().Forget(); }, null);
    }



    #endregion unity's method

    #region configs public key

    private void SetLanguageOnStart()
    {
        LeanLocalization.CurrentLanguage = "Vietnamese";
    }

    private void SetLanguageByConfig()
    {

        LeanLocalization.CurrentLanguage = "Vietnamese";
    }

    private void ReadCMSConfigLocal()
    {
        try
        {
            // Loads CMSConfig_PRO or CMSConfig_LAB from Resources, depending on isServerPro.
            var data = Resources.Load<TextAsset>(AppConfig.GetInstance().isServerPro() ? "CMSConfig_PRO" : "CMSConfig_LAB");
            DataConfig dataConfig = new DataConfig();
            APIRequest.instance.dataConfig = JsonConvert.DeserializeObject<DataConfig>(data.ToString());
            // Passing true runs the same success path as the remote config, but with the local
            // data.
            CallbackGetConfig(true);
        }
        catch (System.Exception)
        {
            UsingFirebaseAnalytic.instance.TrackingSplash_GetConfigError();
            PopupNetworkingWarning();
        }
    }
    #endregion
}
