using Cysharp.Threading.Tasks;
using System.Collections;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class MHBLFlashSaleSceneController : MonoBehaviour
{
    [SerializeField]
    private GameObject _loading;

    [SerializeField]
    private GameObject _mhblBackup;

    [SerializeField]
    private TMP_FontAsset _font;

    private CancellationTokenSource _cancellationTokenSource;

    private string bundleVersion = "2";
    private string bundleURL = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        ShowLoading(true);
        GetBundleFromServer().Forget();
        FlashSale.Tracking_FlashSale_MHBL_Ver3_View();
    }

    private void InitUI()
    {
#if UNITY_ANDROID || UNITY_IOS
        Screen.SetResolution((int)(Display.main.systemHeight * 9 / 16f), Display.main.systemHeight, false);
#endif
    }

    /// <summary>
    /// Hiển thị giao diện backup tại local
    /// </summary>
    private void LoadBackUpFromLocal()
    {
        GameObject _mhblObj = Instantiate(_mhblBackup, transform);
        _mhblObj.transform.localScale = Vector3.one;
        _mhblObj.transform.localRotation = Quaternion.identity;
        ShowLoading(false);
    }

    private void ShowLoading(bool _isActive)
    {
        _loading?.SetActive(_isActive);
    }

    private void LoadBundleFromServer()
    {
        string path = Application.persistentDataPath + "/mhblFlashSale/version_" + bundleVersion;
        base.StartCoroutine(LoadBundleMHBL(path));
    }

    /// <summary>
    /// Nếu không có giá trị trả về hoặc bundle lỗi thì sẽ hiển thị giao diện sự kiện backup
    /// </summary>
    private async UniTaskVoid GetBundleFromServer()
    {
        if (FlashSale.bundleMHBL == null)
        {
            bool isSuccess = await APIRequest.GetBundleCourseMHBL();
            if (isSuccess)
            {
                ReadDataBundle();
            }
            else
            {
                LoadBackUpFromLocal();
            }
        }
        else
        {
            ReadDataBundle();
        }
    }

    private void ReadDataBundle()
    {
        try
        {
            FlashSale.Bundle bundle = FlashSale.bundleMHBL.data.bundle.Find(x => x.name.ToLower().Equals("flashsale"));
            if (bundle != null)
            {
                string urlBundle = string.Empty;
                if (Define.isAndroid())
                {
                    urlBundle = bundle.android;
                }
                if (Define.isiOS())
                {
                    urlBundle = bundle.ios;
                }
                if (Define.isPC())
                {
                    urlBundle = bundle.pc;
                }

                if (!string.IsNullOrEmpty(urlBundle))
                {
                    bundleVersion = bundle.version;
                    bundleURL = urlBundle;
                    DownloadBundleMHBL().Forget();
                }
                else
                {
                    LoadBackUpFromLocal();
                }
            }
            else
            {
                LoadBackUpFromLocal();
            }
        }
        catch (System.Exception)
        {
            LoadBackUpFromLocal();
        }
    }

    private async UniTask<bool> SaveFile(string url, string localPath)
    {
        using UnityWebRequest www = UnityWebRequest.Get(url);
        Directory.CreateDirectory(Path.GetDirectoryName(localPath));
        www.downloadHandler = new DownloadHandlerFile(localPath) { removeFileOnAbort = true };
        try
        {
            await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            www.Dispose();
            if (File.Exists(localPath)) File.Delete(localPath);
            return false;
        }

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError(www.error);
            www.Dispose();
            return false;
        }
        else
        {
            www.Dispose();
            return true;
        }
    }

    private async UniTaskVoid DownloadBundleMHBL()
    {
        var filePath = Application.persistentDataPath + "/mhblFlashSale/version_" + bundleVersion;
        if (!File.Exists(filePath))
        {
            this.DeleleBundleMHBL();
            _cancellationTokenSource = new CancellationTokenSource();
            bool save = await SaveFile(bundleURL, filePath).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (save)
            {
                StartCoroutine(LoadBundleMHBL(filePath));
            }
            else
            {
                LoadBackUpFromLocal();
            }
        }
        else
        {
            StartCoroutine(LoadBundleMHBL(filePath));
        }
    }

    public void DeleleBundleMHBL()
    {
        string mFileFolderPath = Application.persistentDataPath + "/mhblFlashSale";
        try
        {
            DirectoryInfo mTempVoiceFileFolder = new DirectoryInfo(mFileFolderPath);
            if (mTempVoiceFileFolder != null)
            {
                FileInfo[] mFileInfoArr = mTempVoiceFileFolder.GetFiles();
                if (mFileInfoArr != null && mFileInfoArr.Length > 0)
                {
                    foreach (var item in mFileInfoArr)
                    {
                        item.Delete();
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    public IEnumerator LoadBundleMHBL(string bundleDatapath)
    {
        AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
        yield return assetBundleRequest;
        AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
        if (myLoadedAssetBundle == null)
        {
            if (File.Exists(bundleDatapath))
            {
                File.Delete(bundleDatapath);
            }
            LoadBackUpFromLocal();
            ShowLoading(false);
        }
        if (myLoadedAssetBundle != null)
        {
            string gameLoadingAssets = "MHBL_FlashSale_Bundle";
            AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(gameLoadingAssets);
            yield return gameLoadingRequest;
            GameObject assetObj = gameLoadingRequest.asset as GameObject;
            if (assetObj != null)
            {
                GameObject b = Instantiate(assetObj, transform);
                b.transform.localScale = Vector3.one;
                b.transform.localRotation = Quaternion.identity;

                foreach (var txt in b.GetComponentsInChildren<TextMeshProUGUI>(true))
                {
                    txt.font = _font;
                }

                yield return new WaitForSeconds(1f);
                _mhblBackup = null;
                Resources.UnloadUnusedAssets();
                Caching.ClearCache();
            }
            else
            {
                if (File.Exists(bundleDatapath))
                {
                    File.Delete(bundleDatapath);
                }
                LoadBackUpFromLocal();
            }
            myLoadedAssetBundle.Unload(false);

        }
        ShowLoading(false);
    }
}
