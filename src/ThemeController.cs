/*
 * Downloads, caches and loads a theme asset bundle, then serves its assets. GetThemeEvent does
 * nothing unless mIsUsingTheme is set. It then asks the API for the theme once, and passes a
 * non-empty themeUrl on to DownloadFile. DownloadFile reuses the local file when the recorded URL
 * matches and the file exists; otherwise it starts a download. Both paths end in
 * FinishedDownloading, which swaps in the new bundle and parses its themeConfig.json. The loaders
 * and IsThemePrepare read the bundle and config that this path leaves behind.
 */
using System;
using System.IO;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Newtonsoft.Json;

public class ThemeController
{
    public bool mIsUsingTheme = false;
    private bool receivedThemeAPI;
    public ThemeResources MConfigObject { set => mConfigObject = value; get => mConfigObject;  }
    public string mCurrentThemeName = "";
    public bool mDownloadBundleSuccess = false;
    private AssetBundle mBundleData;
    private ThemeResources mConfigObject;
    /// <summary>
    /// Created eagerly, and the constructor is private, so callers share this one instance.
    /// </summary>
    public static ThemeController Instance = new ThemeController();
    
    private ThemeController()
    {
    }
    
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Created on first access and then reused for every download.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource
    {
        get
        {
            if (_cancellationTokenSource == null)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }
            return _cancellationTokenSource;    
        }
    }
    public void GetThemeEvent()
    {
        if(!mIsUsingTheme) return;
        GetThemeAPI().Forget();
    }

    private async UniTaskVoid GetThemeAPI()
    {
        // Only a successful call is remembered; a false result means the next event calls the API
        // again.
        if (!receivedThemeAPI)
        {
            var result = await APIRequest.instance.GetTheme();
            receivedThemeAPI = result;
        }
        
        // This runs even after a cached success, so each event reaches DownloadFile and, with the
        // file present, reloads the bundle.
        GetThemeBundle(receivedThemeAPI);
    }

    private void GetThemeBundle(bool canStartDownload)
    {
        if (canStartDownload && !string.IsNullOrEmpty(APIRequest.instance.themeInApp.data.themeUrl))
        {
            DownloadFile(APIRequest.instance.themeInApp.data.themeUrl);
        }
    }
    
    private void DownloadFile(string url)
    {
        string bundleURL = SetURLBundle(url);
        string strFileLocalPath = GetFileLocalPath(bundleURL);

        string doneLink = FileBasedPrefs.GetString(DataInfo.KEY_GET_THEME_DONE, "");
        // A changed theme URL or a deleted local file fails this check and causes a fresh
        // download.
        if (!String.IsNullOrEmpty(doneLink) && bundleURL.Equals(doneLink) && File.Exists(strFileLocalPath))
        {
            FinishedDownloading(true, strFileLocalPath, 0);
            return;
        }

        // The same callback handles a fresh download and a cached file; assetID is always 0 here.
        Downloader.Instance.DownloadFile(bundleURL, strFileLocalPath, CancellationTokenSource,
            FinishedDownloading, 0, true).Forget();
    }
    
    private string SetURLBundle(string urlAPI)
    {
        if (!urlAPI.Contains("https://"))
            urlAPI = LocalPathUtils.domain + urlAPI;

        return urlAPI;
    }

    private string GetFileLocalPath(string urlAPI)
    {
        string strFileLocalPath = "";
        try
        {
            // The query string is dropped and the domain removed, so domain + "/themes/t.ab?v=2"
            // maps to persistentDataPath + "/themes/t.ab".
            string[] strAPISplit = urlAPI.Split('?');
            if (strAPISplit.Length > 0)
            {
                string baseDomain = LocalPathUtils.domain;
                string strTempPath = strAPISplit[0].Replace(baseDomain, "");
                strFileLocalPath = $"{Application.persistentDataPath}{strTempPath}";
            }
        }
        catch (Exception e)
        {
            // On any error the path is empty.
            return "";
        }

        return strFileLocalPath;
    }
    
    /// <summary>
    /// The completed URL is saved and the bundle is loaded only when result is true, so a failed
    /// download is not marked as done.
    /// </summary>
    private void FinishedDownloading(bool result, string fileLocalPath, int assetID)
    {
        if (!result) return;
        // The URL saved here is rebuilt from the current themeUrl, not taken from the download
        // call.
        string bundleURL = SetURLBundle(APIRequest.instance.themeInApp.data.themeUrl);
        FileBasedPrefs.SetString(DataInfo.KEY_GET_THEME_DONE, bundleURL);
        
        // Unload bundle cũ
        ReleaseLoadedBundle();
        //Load bundle mới
        mBundleData = AssetBundle.LoadFromFile(fileLocalPath);
        // The bundle must contain a TextAsset named themeConfig.json; its text is deserialized
        // into ThemeResources.
        string jsonThemeConfig = mBundleData.LoadAsset<TextAsset>("themeConfig.json").text;
        mConfigObject = JsonConvert.DeserializeObject<ThemeResources>(jsonThemeConfig);
        
        // The flag is set only after the config has been parsed, so IsThemePrepare stays false
        // until then.
        mDownloadBundleSuccess = result;
        // Cleanup is fire-and-forget, so it does not hold up the caller.
        DeleteOldFiles(fileLocalPath).Forget();
    }

    private async UniTaskVoid DeleteOldFiles(string fileLocalPath)
    {
        // Every other file in the bundle's folder is deleted, matched by file name, so only the
        // bundle just loaded is kept.
        if (!string.IsNullOrEmpty(fileLocalPath) && File.Exists(fileLocalPath))
        {
            string directoryPath = Path.GetDirectoryName(fileLocalPath);
            string[] fileList = Directory.GetFiles(directoryPath);
            if (fileList.Length == 0) return;    
            
            string fileName = Path.GetFileName(fileLocalPath);
            foreach (var dir in fileList)
            {
                if(fileName.Equals((Path.GetFileName(dir)))) continue;
                
                // A file that cannot be deleted is skipped and the loop continues.
                try
                {
                    File.Delete(dir);
                }
                catch (Exception e)
                {
                    
                }
            }
        }
        
    }
    public Texture LoadTexture(string bundleURL)
    {
        // An empty name returns null; a non-empty name needs a loaded bundle.
        if (!string.IsNullOrEmpty(bundleURL))
            return mBundleData.LoadAsset<Texture>(bundleURL);

        return null;
    }
    
    public Sprite LoadSprite(string bundleURL)
    {
        if (!string.IsNullOrEmpty(bundleURL))
            return mBundleData.LoadAsset<Sprite>(bundleURL);

        return null;
    }

    public GameObject LoadHippo()
    {
        // The prefab name comes from the parsed config, so the config must be loaded first.
        if (!string.IsNullOrEmpty(mConfigObject.hippo_pref))
            return mBundleData.LoadAsset<GameObject>(mConfigObject.hippo_pref);

        return null;
    }

    public string GetColorCodeTheme()
    {
        string result = "";
        // When the config has no color, the result is an empty string rather than null.
        if (!string.IsNullOrEmpty(mConfigObject.btnFolder.level_color))
            result = mConfigObject.btnFolder.level_color;

        return result;
    }
    

    public void ReleaseLoadedBundle()
    {
        if (mBundleData != null)
        {
            // Unload(false) releases the bundle but keeps alive any assets already loaded from it.
            mBundleData.Unload(false);
            mBundleData = null;
        }
    }

    public bool IsThemePrepare()
    {
        // All three must hold: themes are enabled, a bundle has loaded and its config has been
        // parsed.
        if (mIsUsingTheme && mDownloadBundleSuccess && MConfigObject != null)
        {
            return true;
        }
        return false;
    }
}
