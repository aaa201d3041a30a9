using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>Keeps the MHBL bundle set that is downloaded: its version key and its folder.</summary>
public static class BundleHelper
{
    public static DataBundleMHBL DataDownloadFullBundle;

    /// <summary>Remembers the version of the bundle set on disk.</summary>
    public static UniTask SetKeyBundle(DataBundleMHBL data)
    {
        PlayerPrefs.SetString(DataInfo.KEY_VERSION_BUNDLE_MHBL, data?.data?.bundle?.version ?? "");
        PlayerPrefs.Save();
        return UniTask.CompletedTask;
    }

    /// <summary>Deletes the extracted MHBL bundles and forgets their version.</summary>
    public static void ClearDataBundle()
    {
        var dir = $"{Application.persistentDataPath}/{DataConfig.STRING_AB}/{LocalPathUtils.PATH_SAVE_ASSETS_MHBL_UNIT}";
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        PlayerPrefs.DeleteKey(DataInfo.KEY_VERSION_BUNDLE_MHBL);
        DataDownloadFullBundle = null;
    }

    /// <summary>Unloads the loaded bundles, then clears them from disk.</summary>
    public static UniTask ReleaseBundles()
    {
        AssetBundle.UnloadAllAssetBundles(false);
        ClearDataBundle();
        return UniTask.CompletedTask;
    }
}
