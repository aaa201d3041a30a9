/*
 * Fetches the bundle list when needed, finds the entry named mhblnormal, takes its link for the
 * running platform and downloads that asset bundle into a versioned file under persistentDataPath.
 * Progress is reported through DataManager.Instance.ixtaNixConfig.stateDownloadMHBL. InitData
 * starts GetBundle, which checks the feature flag and the cached list. ReadData stores the chosen
 * link and version in bundleURL and CYROTO_MHBL_NORMAL_VERSION. DownloadMHBL builds the target
 * path from that version, clears the folder and awaits SaveFile. _cancellationTokenSource is
 * created in DownloadMHBL and read inside SaveFile, so SaveFile must only run after it has been
 * set.
 */
using System;
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace IxtaNix
{
    public class IxtaNixDownloadMHBLForce : MonoBehaviour
    {
        /// <summary>
        /// Set by ReadData and read by DownloadMHBL; it stays empty until a matching link for this
        /// platform is found.
        /// </summary>
        private string bundleURL = string.Empty;
        private System.Threading.CancellationTokenSource _cancellationTokenSource;

        public void InitData()
        {
            GetBundle().Forget();
        }

        private async UniTaskVoid GetBundle()
        {
            // Each run of GetBundle resets the registration flag to NO; UploadSucessCallBack in
            // IxtaNixForm2Controller sets it to YES after a successful purchase request.
            PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.NO);
            // With the flag off, nothing else happens: no list is fetched, no state is written and
            // no download starts.
            if (JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL)
            {
                // A cached list skips the request; only a missing list triggers a fetch.
                if (JalnenixMHBLClass.bundleMHBL == null)
                {
                    if (await APIRequest.GetBundleCourseMHBLClass())
                    {
                        ReadData();
                    }
                    else
                    {
                        // No list: the sales page builds from its built-in copy instead of waiting.
                        DataManager.Instance.ixtaNixConfig.stateDownloadMHBL = STATE_DOWNLOAD_BUNDLE_MHBL.ERR;
                    }
                }
                else
                {
                    ReadData();
                }
            }
        }

        private void ReadData()
        {
            if (JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL && JalnenixMHBLClass.bundleMHBL == null)
            {
                return;
            }

            try
            {
                Bundle bundle = null;
                // The name is lowered before comparing, so MHBLNormal or MHBLNORMAL also match.
                // When no entry matches, nothing is downloaded and the state is left unchanged.
                bundle = JalnenixMHBLClass.bundleMHBL.data.bundle.Find(x => x.name.ToLower().Equals("mhblnormal"));
                if (bundle != null)
                {
                    string bundleLink = string.Empty;
                    // The checks run in order Android, iOS, PC, and each match overwrites the link
                    // from the one before. If more than one returned true the last wins; if none
                    // did, the link stays empty and no download starts.
                    if (Define.isAndroid())
                    {
                        bundleLink = bundle.android;
                    }
                    if (Define.isiOS())
                    {
                        bundleLink = bundle.ios;
                    }
                    if (Define.isPC())
                    {
                        bundleLink = bundle.pc;
                    }
                    if (!string.IsNullOrEmpty(bundleLink))
                    {
                        // The version is stored before DownloadMHBL runs because the local file
                        // path is built from it.
                        JalnenixMHBLClass.CYROTO_MHBL_NORMAL_VERSION = bundle.version;
                        bundleURL = bundleLink;
                        DownloadMHBL().Forget();
                    }
                }
            }
            catch (Exception error)
            {
                Debug.LogError("error: " + error.Message);
            }
        }

        private async UniTaskVoid DownloadMHBL()
        {
            // With folder name F and version 2 the path is persistentDataPath/F/version_2. If that
            // file already exists, this version counts as downloaded and the method returns
            // without touching the state.
            string localPath = Application.persistentDataPath + "/" + JalnenixMHBLClass.CYROTO_MHBL_NORMAL_NAME_FOLDER + "/version_" + JalnenixMHBLClass.CYROTO_MHBL_NORMAL_VERSION;
            if (!File.Exists(localPath))
            {
                DataManager.Instance.ixtaNixConfig.stateDownloadMHBL = STATE_DOWNLOAD_BUNDLE_MHBL.DOWNLOADING;
                // Removes files of earlier versions from the folder before the new one is written,
                // so they don't pile up next to it.
                DeleleBundleMHBL();
                _cancellationTokenSource = new System.Threading.CancellationTokenSource();
                bool result = await SaveFile(bundleURL, localPath).AttachExternalCancellation(_cancellationTokenSource.Token);
                if (result)
                {
                    DataManager.Instance.ixtaNixConfig.stateDownloadMHBL = STATE_DOWNLOAD_BUNDLE_MHBL.DONE;
                }
            }
        }

        private async UniTask<bool> SaveFile(string url, string localPath)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                // DownloadHandlerFile writes straight to localPath, so its folder is created
                // first. removeFileOnAbort drops a partial file if the request is aborted.
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                DownloadHandlerFile downloadHandler = new(localPath)
                {
                    removeFileOnAbort = true
                };
                www.downloadHandler = downloadHandler;
                try
                {
                    // A cancelled token or an exception from the awaited request ends up in the
                    // catch, which deletes the file and returns false.
                    await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
                }
                catch (Exception error)
                {
                    Debug.LogError(error);
                    www.Dispose();
                    File.Delete(localPath);
                    return false;
                }

                // HTTP or network errors delete the written file and return false.
                if (www.isNetworkError || www.isHttpError)
                {
                    www.Dispose();
                    File.Delete(localPath);
                    return false;
                }

                MHBLClass.stateDownload = MHBLClass.MHBL_STATE_DOWNLOAD.ERROR;
                www.Dispose();
                return true;
            }
        }

        public void DeleleBundleMHBL()
        {
            // Deletes only the files directly in the bundle folder, not any subfolders. If the
            // folder is missing, GetFiles throws and the empty catch swallows it, so the call then
            // does nothing.
            string _path = Application.persistentDataPath + "/" + JalnenixMHBLClass.CYROTO_MHBL_NORMAL_NAME_FOLDER;
            try
            {
                DirectoryInfo directory = new(_path);
                if (directory != null)
                {
                    FileInfo[] files = directory.GetFiles();
                    if (files != null && files.Length > 0)
                    {
                        foreach (FileInfo fileInfo in files)
                        {
                            fileInfo.Delete();
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
