/*
 * Keeps one persistent build-configuration object across scenes and destroys any later copy. Start
 * turns Unity logging and the logger object on or off, appends status labels to the debug texts,
 * and shows the debug object only on the LAP server. The query methods report the chosen server
 * and log mode.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class AppConfig : MonoBehaviour
{
    [Header("Server Config")] public EServerDefine mServer;

    [Header("Log Config")]
    public ElogConfig mLogConfig;

    [Header("Cheat Next Game")]
    public bool mAllowNextGame = true;

    [Header("Bundle version when Release. Ex: 250")]
    public string bundleVersionCode;

    [Header("Build For Win7")]
    public bool mIsWin7Build;

    [Header("Debug Infromation")]
    public GameObject mDebugObj;

    public TextMeshProUGUI mServerTxt;
    public TextMeshProUGUI mLogTxt;

    public TextMeshProUGUI mNextGameTxt;

    [Header("Loger Object")]
    public GameObject mLogger;

    private static AppConfig Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            // Reached only by a duplicate that is being destroyed; these settings are global, so
            // they still apply app-wide.
            QualitySettings.vSyncCount = 2;
            Application.targetFrameRate = 100;
        }
    }
    public static AppConfig GetInstance()
    {
        return Instance;
    }

    public void Start()
    {
        if (mLogConfig == ElogConfig.LOG_ON)
        {
            Debug.unityLogger.logEnabled = true;
            if (mLogger != null)
            {
                mLogger.SetActive(true);
            }
        }
        else
        {
            Debug.unityLogger.logEnabled = false;
            if (mLogger != null)
            {
                mLogger.SetActive(false);
            }
        }
        
        // Appending means each label's existing scene text gets " ON" or " OFF" added once per
        // Start.
        if (mLogConfig == ElogConfig.LOG_ON)
        {
            mLogTxt.text += " ON";
        }
        else
        {
            mLogTxt.text += " OFF";
        }

        if (mAllowNextGame)
        {
            mNextGameTxt.text += " ON";
        }
        else
        {
            mNextGameTxt.text += " OFF";
        }

        // Every server value other than LAP is labelled PRO here, whereas isServerPro checks for
        // PRO exactly.
        if (mServer == EServerDefine.E_SERVER_LAP)
        {
            mServerTxt.text += " LAP";
            mDebugObj.SetActive(true);
        }
        else
        {
            mServerTxt.text += " PRO";
            mDebugObj.SetActive(false);
        }
    }
    public bool isServerLab()
    {
        return mServer == EServerDefine.E_SERVER_LAP;
    }

    public bool isServerPro()
    {
        return mServer == EServerDefine.E_SERVER_PRO;
    }

    public bool isLogON()
    {
        return mLogConfig == ElogConfig.LOG_ON;
    }
}
