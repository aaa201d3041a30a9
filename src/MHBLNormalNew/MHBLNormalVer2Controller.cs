/*
 * Places a course screen under this object: either a prefab loaded from a downloaded asset bundle,
 * or the built-in backup prefab when a step fails. Start picks the path from
 * MHBLClass.stateDownload: ERROR loads the backup, while SUCCESS or NONE loads the cached file
 * named by getNameBundle and bundleVersion. The server path runs GetBundleFromServer,
 * ReadDataBundle, DownloadBundleMHBL and SaveFile in turn: it fetches metadata, picks the platform
 * URL, downloads when that version's file is absent, then calls LoadBundleMHBL. Both the backup
 * and the bundle load end by hiding the loading screen and offering the one-shot unlock popup.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

namespace MHBLNormalNew
{
    public class MHBLNormalVer2Controller : MonoBehaviour
    {
        [SerializeField] private GameObject _loading;
        [SerializeField] private GameObject _mhblBackup;

        [SerializeField] private TMP_FontAsset _font;

        /// <summary>
        /// Created fresh for each download in DownloadBundleMHBL and read by SaveFile; it stays
        /// null until the first download.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Starts as 2 and is replaced by MHBLClass.versionForce when that is set, then by the
        /// server's version in ReadDataBundle; the cached file is named version_ plus this value.
        /// </summary>
        string bundleVersion = "2";
        string bundleURL = string.Empty;

        //popup unlock new content
        [Header("Popup unlock new content")]
        [SerializeField] private GameObject _popupUnLockNew;

        void Start()
        {
            bundleVersion = string.IsNullOrEmpty(MHBLClass.versionForce) ? bundleVersion : MHBLClass.versionForce;
            ShowLoading(true);

            // State ERROR goes straight to the backup; any other state tries the cached file, and
            // an unlisted state leaves the loading screen up.
            if(MHBLClass.stateDownload == MHBLClass.MHBL_STATE_DOWNLOAD.ERROR)
            {
                LoadBackUpFromLocal();
            }
            else if (MHBLClass.stateDownload == MHBLClass.MHBL_STATE_DOWNLOAD.SUCCESS || MHBLClass.stateDownload == MHBLClass.MHBL_STATE_DOWNLOAD.NONE)
            {
                // Example: with version 2 and only the ver2 flag on, the path is
                // persistentDataPath/mhblNormalVer2/version_2. If that file is missing,
                // LoadBundleMHBL gets no bundle and falls back to the backup.
                string pathBundle = Application.persistentDataPath + "/" + getNameBundle() + "/version_" + bundleVersion;
                StartCoroutine(LoadBundleMHBL(pathBundle));
            }
        }

        void InitUI()
        {
            // Sets a windowed 9:16 resolution from the display height using integer math; a height
            // of 1920 gives 1920*9/16 = 1080 wide.
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
        }

        /// <summary>
        /// Ver3 is chosen only when the ver3 flag is on and the ver2 flag off; both on or both off
        /// fall back to the ver2 name. getPrefabName follows the same rule, so the folder and the
        /// prefab stay paired.
        /// </summary>
        string getNameBundle()
        {
            if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                return "mhblNormalVer2";
            }
            else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                return "mhblNormalVer3";
            }
            else
            {
                return "mhblNormalVer2";
            }                
        }

        string getPrefabName()
        {
            if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                return "MHBL_Normal_Version2";
            }
            else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                return "MHBL_Normal_Version3";
            }
            else
            {
                return "MHBL_Normal_Version2";
            }        
        }

        void LoadBundleFromServer()
        {
            string pathBundle = Application.persistentDataPath + "/" + getNameBundle() + "/version_" + bundleVersion;
            StartCoroutine(LoadBundleMHBL(pathBundle));
        }


        /// <summary>
        /// Instantiates the serialized backup prefab under this transform with unit scale and no
        /// rotation, then hides loading and offers the unlock popup.
        /// </summary>
        void LoadBackUpFromLocal()
        {
            GameObject gameLoaded = Instantiate(_mhblBackup, transform);
            gameLoaded.transform.localScale = Vector3.one;
            gameLoaded.transform.localRotation = Quaternion.identity;

            ShowLoading(false);
            ShowUnlockNew();
        }

        /// <summary>
        /// One-shot: the static flag is switched OFF before the popup is shown, even if the popup
        /// is unassigned, so repeated calls show it at most once.
        /// </summary>
        private void ShowUnlockNew()
        {
            if (NonVipInstall.isPoupUnLockNewOn == NonVipInstall.IS_POPUP_UNLOCK_NEW_ON.ON)
            {
                NonVipInstall.isPoupUnLockNewOn = NonVipInstall.IS_POPUP_UNLOCK_NEW_ON.OFF;
                if (_popupUnLockNew)
                {
                    _popupUnLockNew.SetActive(true);
                    _popupUnLockNew.transform.SetAsLastSibling();
                }
            }
        }

        void ShowLoading(bool _isActive)
        {
            _loading?.SetActive(_isActive);
        }

        /// <summary>
        /// Resets REGISTER_FORM_V3_SUCCESS to NO first. Metadata is fetched only when the matching
        /// static cache is null, and a failed fetch loads the backup. When the two flags are equal,
        /// neither branch runs and nothing more happens.
        /// </summary>
        async UniTaskVoid GetBundleFromServer()
        {
            PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.NO);

            if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                if (MHBLClass.bundleMHBL == null)
                {
                    bool isSuccessBundle = await APIRequest.GetBundleCourseMHBL();

                    if (isSuccessBundle)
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
            else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                if (MHBLClass.bundleMHBLVersion3 == null)
                {
                    bool isSuccessBundle = await APIRequest.GetBundleCourseMHBL();

                    if (isSuccessBundle)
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

        /// <summary>
        /// Finds the entry by its lower-cased name: normal for ver2, normal_from_ver_2.40 for ver3.
        /// The platform checks run in sequence, so if more than one matches, the last wins: PC over
        /// iOS over Android. A missing entry, an empty URL or any exception, such as a null cache,
        /// ends in the backup.
        /// </summary>
        void ReadDataBundle()
        {
            try
            {
                MHBLClass.Bundle bundle = null;

                if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
                {
                    bundle = MHBLClass.bundleMHBL.data.bundle.Find((x) => x.name.ToLower().Equals("normal"));
                }
                else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
                {
                    bundle = MHBLClass.bundleMHBLVersion3.data.bundle.Find((x) => x.name.ToLower().Equals("normal_from_ver_2.40"));
                }

                if (bundle != null)
                {
                    string url = string.Empty;
                    if (Define.isAndroid())
                    {
                        url = bundle.android;
                    }

                    if (Define.isiOS())
                    {
                        url = bundle.ios;
                    }

                    if (Define.isPC())
                    {
                        url = bundle.pc;
                    }

                    if (!string.IsNullOrEmpty(url))
                    {
                        // The version comes from the server entry, so the cached file path used by
                        // DownloadBundleMHBL follows it.
                        bundleVersion = bundle.version;
                        bundleURL = url;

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
            catch (Exception e)
            {
                Debug.LogError("error: " + e.Message);
                LoadBackUpFromLocal();
            }
        }

        /// <summary>
        /// Streams the response straight to localPath, creating its folder first. An exception or
        /// cancellation deletes any partial file and returns false; a network or HTTP error also
        /// returns false. True means the request finished without error.
        /// </summary>
        private async UniTask<bool> SaveFile(string url, string localPath)
        {
            using var www = UnityWebRequest.Get(url);

            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            www.downloadHandler = new DownloadHandlerFile(localPath)
            {
                removeFileOnAbort = true
            };

            try
            {
                await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception)
            {
                www.Dispose();
                if (File.Exists(localPath)) File.Delete(localPath);
                return false;
            }
            if (www.isNetworkError || www.isHttpError)
            {
                www.Dispose();
                return false;
            }
            www.Dispose();
            return true;
        }

        /// <summary>
        /// An existing file for the current version is loaded without downloading. Otherwise every
        /// file in the bundle folder is deleted first, so only one version is kept, and the
        /// download runs under a new cancellation source.
        /// </summary>
        private async UniTaskVoid DownloadBundleMHBL()
        {
            string pathBundle = Application.persistentDataPath + "/" + getNameBundle() + "/version_" + bundleVersion;
            if (!File.Exists(pathBundle))
            {
                //delete bundle old
                DeleleBundleMHBL();

                _cancellationTokenSource = new CancellationTokenSource();
                var isSave = await SaveFile(bundleURL, pathBundle).AttachExternalCancellation(_cancellationTokenSource.Token);

                // On a failed download the built-in backup is loaded instead.
                if (isSave)
                {
                    StartCoroutine(LoadBundleMHBL(pathBundle));
                }
                else
                {
                    LoadBackUpFromLocal();
                }
            }
            else
            {
                StartCoroutine(LoadBundleMHBL(pathBundle));
            }
        }

        /// <summary>
        /// Deletes only the files directly inside the bundle folder, not subfolders. Any exception,
        /// such as a missing folder on first run, is swallowed, so the download still goes ahead.
        /// </summary>
        public void DeleleBundleMHBL()
        {
            string versionBundle = Application.persistentDataPath + "/" + getNameBundle();
            try
            {
                DirectoryInfo dir = new DirectoryInfo(versionBundle);
                if (dir != null)
                {
                    FileInfo[] info = dir.GetFiles();
                    if (info != null)
                    {
                        if (info.Length > 0)
                        {
                            foreach (FileInfo file in info)
                            {
                                file.Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Loads the bundle file asynchronously. A null bundle means the file was unreadable or
        /// absent; it is deleted so that DownloadBundleMHBL no longer finds it and downloads it
        /// anew, and the backup is used.
        /// </summary>
        public IEnumerator LoadBundleMHBL(string bundleDatapath)
        {
            var assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
            yield return assetBundleRequest;
            
            AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
            if (myLoadedAssetBundle == null)
            {
                //delete file bundle
                if (File.Exists(bundleDatapath))
                {
                    File.Delete(bundleDatapath);
                }

                LoadBackUpFromLocal();
                ShowLoading(false);
                ShowUnlockNew();
            }

            //load prefab
            if (myLoadedAssetBundle != null)
            {
                // The prefab name follows the same flag rule as the folder name.
                string prefabName = getPrefabName();
                var gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(prefabName);
                yield return gameLoadingRequest;
                
                GameObject gameLoadingPrefab = gameLoadingRequest.asset as GameObject;
                if (gameLoadingPrefab != null)
                {
                    GameObject gameLoaded = Instantiate(gameLoadingPrefab, transform);
                    gameLoaded.transform.localScale = Vector3.one;
                    gameLoaded.transform.localRotation = Quaternion.identity;

                    //update font
                    TextMeshProUGUI[] texts = gameLoaded.GetComponentsInChildren<TextMeshProUGUI>(true);
                    if (texts != null && texts.Length > 0)
                    {
                        for (int i = 0; i < texts.Length; i++)
                        {
                            texts[i].font = _font;
                        }
                    }

                    // After one second, the backup prefab reference is cleared so this component
                    // no longer holds it when Resources.UnloadUnusedAssets runs.
                    // Caching.ClearCache empties Unity's bundle cache and does not touch the file
                    // in persistentDataPath.
                    yield return new WaitForSeconds(1);

                    _mhblBackup = null;

                    Resources.UnloadUnusedAssets();
                    Caching.ClearCache();
                }
                else
                {
                    //delete file bundle
                    if (File.Exists(bundleDatapath))
                    {
                        File.Delete(bundleDatapath);
                    }
                    LoadBackUpFromLocal();
                }

                // Unload(false) frees the bundle's data but keeps the objects already loaded from
                // it, so the instantiated screen stays.
                myLoadedAssetBundle.Unload(false);
            }

            // Reached on every path. The loading screen may already be hidden, and ShowUnlockNew
            // shows its popup at most once.
            ShowLoading(false);
            ShowUnlockNew();
        }
    }

}
