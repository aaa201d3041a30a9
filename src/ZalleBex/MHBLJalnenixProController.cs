/*
 * Shows a loading indicator, then after a short delay places a backup prefab from the project
 * under this object. A second path handles a downloaded version. It picks a platform-specific
 * asset bundle URL from the bundle list that MHBLClass flags select, and downloads the file to
 * persistent storage under a name keyed by version. It then loads the MHBL_Normal_Version2 prefab
 * from the file, replaces the backup instance with it and applies _font to its texts. Any failure
 * along that path falls back to LoadBackUpFromLocal. Three pieces of state link the steps:
 * ReadDataBundle sets bundleVersion and bundleURL for DownloadBundleMHBL, _backupInstance lets the
 * loaded prefab remove the backup, and the cancellation source is created before SaveFile reads
 * it.
 */
using System.Collections;
using System.IO;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace ZalleBex
{
    public class MHBLJalnenixProController : MonoBehaviour
    {
        [SerializeField] private GameObject _loading, _mhblBackup;
        [SerializeField] private TMP_FontAsset _font;

        private string bundleVersion = "2", bundleURL = string.Empty;

        private CancellationTokenSource _cancellationTokenSource;

        private GameObject _backupInstance;

        /// <summary>
        /// Shows the loader, then waits 0.25 seconds through TaskUtil.Delay before adding the local
        /// backup, which also hides the loader.
        /// </summary>
        private void Start()
        {
            ShowLoading(true);
            TaskUtil.Delay(this, () =>
            {
                LoadBackUpFromLocal();
            }, 0.25f);
        }

        private void InitUI()
        {
            // Sets a windowed 9:16 resolution from the display height using integer division. For
            // example, a 1080-pixel display gives 1080*9/16 = 607 wide by 1080 high.
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
        }

        private void LoadBundleFromServer()
        {
            // Loads whatever file is stored for the current bundleVersion without downloading
            // anything. With the default "2", that path is
            // persistentDataPath/mhblJalnenixPro/version_2.
            string path = Application.persistentDataPath + "/mhblJalnenixPro/version_" + bundleVersion;
            StartCoroutine(LoadBundleMHBL(path));
        }

        /// <summary>
        /// This is where every failure below ends up. Each call creates a new child instance, and
        /// _backupInstance keeps only the latest one, which LoadBundleMHBL destroys once a
        /// downloaded prefab is in place.
        /// </summary>
        private void LoadBackUpFromLocal()
        {
            var _go = Instantiate(_mhblBackup, transform);
            _backupInstance = _go;
            _go.transform.localScale = Vector3.one;
            _go.transform.localRotation = Quaternion.identity;
            ShowLoading(false);
        }

        private void ShowLoading(bool _isActive)
        {
            _loading?.SetActive(_isActive);
        }

        private async UniTaskVoid GetBundleFromServer()
        {
            // Acts only when exactly one of IS_ON_MHBL_VER2 and IS_ON_MHBL_NORMAL_VER3 is true; if
            // both or neither are true, nothing happens. A bundle list already held in MHBLClass
            // is reused. Otherwise APIRequest.GetBundleCourseMHBL is awaited, and a false result
            // falls back to the local prefab.
            if (MHBLClass.IS_ON_MHBL_VER2 == true
                    && MHBLClass.IS_ON_MHBL_NORMAL_VER3 == false)
            {
                if (MHBLClass.bundleMHBL == null)
                {
                    if (await APIRequest.GetBundleCourseMHBL())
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
            else if (MHBLClass.IS_ON_MHBL_VER2 == false
                && MHBLClass.IS_ON_MHBL_NORMAL_VER3 == true)
            {
                if (MHBLClass.bundleMHBLVersion3 == null)
                {
                    if (await APIRequest.GetBundleCourseMHBL())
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
        }

        private void ReadDataBundle()
        {
            try
            {
                // Reads the list loaded for the active flag: bundleMHBLVersion3 when only the
                // version-3 flag is set, else bundleMHBL. A null list throws, which the catch turns
                // into the fallback.
                var _bundle_list = (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3) ? MHBLClass.bundleMHBLVersion3 : MHBLClass.bundleMHBL;
                // Picks the first entry named "normal" in any letter case.
                var _bundle_MHBL = _bundle_list.data.bundle.Find(x => x.name.ToLower().Equals("normal"));
                if (_bundle_MHBL != null)
                {
                    string _url = string.Empty;
                    // The three platform checks run one after another, so if more than one is
                    // true, the last matching platform's URL is used.
                    if (Define.isAndroid())
                    {
                        _url = _bundle_MHBL.android;
                    }
                    if (Define.isiOS())
                    {
                        _url = _bundle_MHBL.ios;
                    }
                    if (Define.isPC())
                    {
                        _url = _bundle_MHBL.pc;
                    }

                    if (!string.IsNullOrEmpty(_url))
                    {
                        // Stored in fields because DownloadBundleMHBL takes no arguments. The
                        // version string becomes part of the local file name.
                        bundleVersion = _bundle_MHBL.version;
                        bundleURL = _url;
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
            catch (System.Exception ex)
            {
                Debug.LogError("ex: " + ex.Message);
                LoadBackUpFromLocal();
            }
        }

        private async UniTask<bool> SaveFile(string url, string localPath)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                // DownloadHandlerFile writes the response straight to localPath, so the folder is
                // created first. removeFileOnAbort deletes the partial file if the request is
                // aborted.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localPath));
                DownloadHandlerFile downloadFileHandler = new DownloadHandlerFile(localPath);
                downloadFileHandler.removeFileOnAbort = true;
                www.downloadHandler = downloadFileHandler;
                try
                {
                    await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
                }
                catch (System.Exception)
                {
                    // Cancellation through _cancellationTokenSource and any other exception from
                    // the request end up here; the partial file is removed and the method returns
                    // false.
                    www.Dispose();
                    if (File.Exists(localPath)) File.Delete(localPath);
                    return false;
                }
                // Network and HTTP errors return false, and the caller then does not load
                // anything.
                if (www.isNetworkError || www.isHttpError)
                {
                    www.Dispose();
                    return false;
                }
                else
                {
                    www.Dispose();
                    return true;
                }
            }
        }

        private async UniTaskVoid DownloadBundleMHBL()
        {
            // The file name depends on the version, so an existing file for the current version
            // counts as downloaded and is loaded without a request. For example, bundleVersion "3"
            // with only version_2 on disk deletes version_2, downloads version_3 and then loads
            // it.
            string path = Application.persistentDataPath + "/mhblJalnenixPro/version_" + bundleVersion;
            if (File.Exists(path) == false)
            {
                DeleleBundleMHBL();
                // Created before SaveFile because SaveFile reads _cancellationTokenSource.Token.
                _cancellationTokenSource = new CancellationTokenSource();
                var check = await SaveFile(bundleURL, path).AttachExternalCancellation(_cancellationTokenSource.Token);
                // A false result ends the method here, with no load and no fallback.
                if (check == true)
                {
                    StartCoroutine(LoadBundleMHBL(path));
                }
            }
            else
            {
                StartCoroutine(LoadBundleMHBL(path));
            }
        }

        /// <summary>
        /// Deletes only the files directly inside the mhblJalnenixPro folder, not its subfolders.
        /// Any exception, including a folder that does not exist yet, is swallowed so the download
        /// can go ahead.
        /// </summary>
        public void DeleleBundleMHBL()
        {
            string path = Application.persistentDataPath + "/mhblJalnenixPro";
            try
            {
                System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(path);
                if (directory != null)
                {
                    System.IO.FileInfo[] files = directory.GetFiles();
                    if (files != null && files.Length > 0)
                    {
                        for (int i = 0; i < files.Length; i++)
                        {
                            files[i].Delete();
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

            // A file that cannot be read as a bundle is deleted, so the next DownloadBundleMHBL
            // call downloads it again instead of reusing it.
            if (myLoadedAssetBundle == null)
            {
                if (System.IO.File.Exists(bundleDatapath) == true)
                {
                    System.IO.File.Delete(bundleDatapath);
                }
                LoadBackUpFromLocal();
                ShowLoading(false);
            }

            if (myLoadedAssetBundle != null)
            {
                // The same asset name is used whatever the bundle version.
                string AssetName = "MHBL_Normal_Version2";
                AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(AssetName);
                yield return gameLoadingRequest;

                GameObject _mhblPrefab = gameLoadingRequest.asset as GameObject;

                if (_mhblPrefab != null)
                {
                    var _mhbl = Instantiate<GameObject>(_mhblPrefab, this.transform);
                    // The backup is removed only after the downloaded prefab has been
                    // instantiated, so it stays visible until its replacement exists.
                    if (_backupInstance != null)
                    {
                        Destroy(_backupInstance);
                        _backupInstance = null;
                    }
                    _mhbl.transform.localScale = Vector3.one;
                    _mhbl.transform.localRotation = Quaternion.identity;
                    // The true argument includes inactive children, so text that is shown later
                    // also uses _font.
                    foreach (var item in _mhbl.GetComponentsInChildren<TextMeshProUGUI>(true))
                    {
                        item.font = _font;
                    }

                    // After one second the backup prefab field is cleared and unused assets are
                    // unloaded. From then on, _mhblBackup is null for any later
                    // LoadBackUpFromLocal call.
                    yield return new WaitForSeconds(1.0f);
                    _mhblBackup = null;
                    Resources.UnloadUnusedAssets();
                    Caching.ClearCache();
                }
                else
                {
                    if (File.Exists(bundleDatapath) == true)
                    {
                        File.Delete(bundleDatapath);
                    }
                    LoadBackUpFromLocal();
                }

                // Unload(false) frees the bundle's file data but keeps assets already loaded from
                // it, so the instantiated prefab stays intact.
                myLoadedAssetBundle.Unload(false);
            }

            ShowLoading(false);
        }
    }
}
