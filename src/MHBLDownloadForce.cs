/*
 * Downloads the "normal" MHBL bundle for the current platform into persistent storage, picking
 * version 2 or normal version 3 data from two MHBLClass flags. InitData starts
 * GetBundleFromServer, which fetches the bundle list through APIRequest when MHBLClass holds none.
 * ReadDataBundle then chooses the matching entry and platform URL, stores them in fields and
 * launches DownloadBundleMHBL. That skips work when the file for this version already exists;
 * otherwise it clears the old files and has SaveFile stream the bundle to disk.
 * MHBLClass.stateDownload is updated along the way, and Update accumulates timeDownload until a
 * success is reported to the tracking server.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using System.Threading;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.Networking;

public class MHBLDownloadForce : MonoBehaviour
{
    /// <summary>
    /// Created for each download in DownloadBundleMHBL and read inside SaveFile, so SaveFile
    /// depends on it being set first.
    /// </summary>
    CancellationTokenSource _cancellationTokenSource;

    /// <summary>
    /// Overwritten with the server entry's version before each download, and it names the saved
    /// file.
    /// </summary>
    string bundleVersion = "2";
    string bundleURL = string.Empty;

    private bool isTrackingTime = false;      // Biến để kiểm tra trạng thái thời gian
    /// <summary>
    /// Seconds added each frame while isTrackingTime is true, and not reset in this class.
    /// </summary>
    public float timeDownload = 0f;           // Biến để lưu thời gian

    public void InitData()
    {
        GetBundleFromServer().Forget();
    }

    void Update()
    {
        // Nếu trạng thái tracking thời gian đang hoạt động, tiếp tục đếm thời gian
        if (isTrackingTime)
        {
            timeDownload += Time.deltaTime;
        }
    }

    // Hàm dừng tracking download
    private void StopTrackingDownload()
    {
        isTrackingTime = false; // Dừng việc tracking thời gian

        // Sent as whole seconds, for example 12.6 becomes "13".
        var parameters = new System.Collections.Generic.Dictionary<string, string>
        {
            { "trigger_event", "DownloadTimeNormalV3" },
            { "time", Mathf.RoundToInt(timeDownload).ToString() },
        };

        DataManager.Instance.TrackingForJalnenixServer(parameters);
    }

    async UniTaskVoid GetBundleFromServer()
    {
        PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.NO);

        // Only one exact flag combination is handled per branch, so when both flags or neither
        // flag is set, nothing is fetched.
        if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
        {
            if (MHBLClass.bundleMHBL == null)
            {
                // ReadDataBundle checks the bundle field for null again, so a true result that
                // leaves it unset does nothing.
                bool isGetBundle = await APIRequest.GetBundleCourseMHBL();
                if (isGetBundle)
                {
                    ReadDataBundle();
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
                bool isGetBundle = await APIRequest.GetBundleCourseMHBL();
                if (isGetBundle)
                {
                    ReadDataBundle();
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
        // Repeats the null guards because this also runs after an await has finished.
        if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3 && MHBLClass.bundleMHBL == null) return;
        if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3 && MHBLClass.bundleMHBLVersion3 == null) return;

        try
        {
            MHBLClass.Bundle itemBundleNormal = null;
            if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                // The match is case-insensitive through ToLower, and Find returns null when no
                // entry matches, which skips the download.
                itemBundleNormal = MHBLClass.bundleMHBL.data.bundle.Find(x => x.name.ToLower().Equals("normal"));
            }
            else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                itemBundleNormal = MHBLClass.bundleMHBLVersion3.data.bundle.Find(x => x.name.ToLower().Equals("normal_from_ver_2.40"));
            }

            if (itemBundleNormal != null)
            {
                string url = string.Empty;
                // The checks run in sequence, so if more than one is true the last one wins, and
                // an empty URL skips the download.
                if (Define.isAndroid())
                {
                    url = itemBundleNormal.android;
                }
                if (Define.isiOS())
                {
                    url = itemBundleNormal.ios;
                }
                if (Define.isPC())
                {
                    url = itemBundleNormal.pc;
                }

                if (!string.IsNullOrEmpty(url))
                {
                    // DownloadBundleMHBL reads the version and URL from these fields instead of
                    // taking them as parameters.
                    bundleVersion = itemBundleNormal.version;
                    bundleURL = url;
                    DownloadBundleMHBL().Forget();
                    MHBLClass.versionForce = bundleVersion;
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any exception, such as a null data or bundle list, is only logged.
            Debug.LogError("error: " + ex.Message);
        }
    }

    async UniTaskVoid DownloadBundleMHBL()
    {
        string nameBundle = getNameBundle();
        // For example, mhblNormalVer3 with version "7" gives
        // <persistentDataPath>/mhblNormalVer3/version_7, and an existing file there means this
        // version is already on disk.
        string pathFile = Application.persistentDataPath + "/" + nameBundle + "/version_" + bundleVersion;

        if (!File.Exists(pathFile))
        {
            isTrackingTime = true;
            MHBLClass.stateDownload = MHBLClass.MHBL_STATE_DOWNLOAD.DOWNLOADING; ;

            // Clears the bundle folder so older version files do not remain beside the new one.
            DeleleBundleMHBL();

            _cancellationTokenSource = new CancellationTokenSource();
            var isSave = await SaveFile(bundleURL, pathFile).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (isSave)
            {
                MHBLClass.stateDownload = MHBLClass.MHBL_STATE_DOWNLOAD.SUCCESS;

                StopTrackingDownload();
            }
            else
            {
                MHBLClass.stateDownload = MHBLClass.MHBL_STATE_DOWNLOAD.ERROR;
                // On failure, time tracking stops without sending a report.
                isTrackingTime = false;
            }
        }
    }

    // Downloads a file
    private async UniTask<bool> SaveFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // DownloadHandlerFile writes straight to localPath, so its folder must exist first.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localPath));
            www.downloadHandler = new DownloadHandlerFile(localPath);
            (www.downloadHandler as DownloadHandlerFile).removeFileOnAbort = true;

            try
            {
                // Cancellation or a failed request can throw here, in which case any partial file
                // is deleted and false is returned.
                await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                www.Dispose();
                if (File.Exists(localPath)) File.Delete(localPath);
                return false;
            }

            // A request that ended without throwing still has its network and HTTP error flags
            // checked before the file is kept.
            if (www.isNetworkError || www.isHttpError)
            {
                www.Dispose();
                if (File.Exists(localPath)) File.Delete(localPath);
                return false;
            }
            else
            {
                MHBLClass.stateDownload = MHBLClass.MHBL_STATE_DOWNLOAD.ERROR;
                www.Dispose();
                return true;
            }
        }
    }

    /// <summary>
    /// Deletes only the top-level files of the current bundle folder, so subfolders stay, and any
    /// error such as a missing folder is swallowed.
    /// </summary>
    public void DeleleBundleMHBL()
    {
        string nameBundle = getNameBundle();
        string path = Application.persistentDataPath + "/" + nameBundle;

        try
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            if (directory != null)
            {
                FileInfo[] files = directory.GetFiles();
                if (files != null && files.Length > 0)
                    foreach (FileInfo file in files)
                        file.Delete();
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Falls back to the version 2 folder name when both flags are on or both are off.
    /// </summary>
    private string getNameBundle()
    {
        if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
        {
            return "mhblNormalVer2";
        }
        else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
        {
            return "mhblNormalVer3";
        }

        return "mhblNormalVer2";
    }

    /// <summary>
    /// Uses the same flag selection as getNameBundle, mapped to prefab names.
    /// </summary>
    private string getPrefabName()
    {
        if (MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
        {
            return "MHBL_Normal_Version2";
        }
        else if (!MHBLClass.IS_ON_MHBL_VER2 && MHBLClass.IS_ON_MHBL_NORMAL_VER3)
        {
            return "MHBL_Normal_Version3";
        }

        return "MHBL_Normal_Version2";
    }
}
