/*
 * Downloads remote content with UnityWebRequest and UniTask cancellation: a file written straight
 * to disk, a texture, or an audio clip. Each public method reports the outcome twice, through the
 * optional callback (tagged with the caller's assetID) and through its return value, which is
 * false or null on failure. A cancelled or failed file download deletes whatever was written.
 * After a successful file download, when a callback is supplied, an analytics event is sent for
 * the currently selected tab category.
 */
using Cysharp.Threading.Tasks;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

public class Downloader
{
    /// <summary>
    /// Shared single instance; the private constructor keeps other code from creating more.
    /// </summary>
    public static Downloader Instance = new Downloader();
    private Downloader()
    {
    }
    /// <summary>
    /// With isDownloaded set and the file already on disk, the request is skipped and the callback
    /// gets the existing path as if freshly downloaded.
    /// </summary>
    public async UniTask<bool> DownloadFile(string url, string localPath, CancellationTokenSource cancleToken, DownloadFileCallback cb, int assetID, bool isDownloaded = false)
    {
        if (isDownloaded && File.Exists(localPath))
        {
            if (cb != null) cb(true, localPath, assetID);
            return true;
        }
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // Creates the parent folder so the file handler has somewhere to write localPath.
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            www.downloadHandler = new UnityEngine.Networking.DownloadHandlerFile(localPath);
            try
            {
                // Cancellation through the token surfaces as an exception here. The catch removes
                // the partial file so a later isDownloaded check cannot accept it, and passes the
                // exception text in the callback's path slot.
                await www.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
                www.Dispose();
                if (File.Exists(localPath)) File.Delete(localPath);
                if (cb != null) cb(false, ex.ToString(), assetID);
                return false;
            }            

            // Network and HTTP failures get the same cleanup, with the request's error message in
            // the path slot.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                www.Dispose();
                if (File.Exists(localPath)) File.Delete(localPath);
                if (cb != null) cb(false, www.error, assetID);
                return false;
            }
            else
            {
                www.Dispose();
                // Analytics only fire when a callback is given. The event matching typeTabCategory
                // is sent with PartId set to that category's selected id, and then the callback
                // runs.
                if (cb != null)
                {
                    if (DataManager.Instance.jalnenixState.typeTabCategory == TYPE_TAB_CATEGORY.STORY)
                    {
                        var param = new System.Collections.Generic.Dictionary<string, string>();
                        param["PartId"] = DataManager.Instance.jalnenixCategoryConfig.idStorySelected.ToString();

                        UsingFirebaseAnalytic.instance.TriggerStoryStartNewDownload(param);

                    }
                    if (DataManager.Instance.jalnenixState.typeTabCategory == TYPE_TAB_CATEGORY.GAME)
                    {
                        var param = new System.Collections.Generic.Dictionary<string, string>();
                        param["PartId"] = DataManager.Instance.jalnenixCategoryConfig.idGameSelected.ToString();

                        UsingFirebaseAnalytic.instance.TriggerGameStartNewDownload(param);

                    }
                    if (DataManager.Instance.jalnenixState.typeTabCategory == TYPE_TAB_CATEGORY.VIDEO)
                    {
                        var param = new System.Collections.Generic.Dictionary<string, string>();
                        param["PartId"] = DataManager.Instance.jalnenixCategoryConfig.idVideoSelected.ToString();

                        UsingFirebaseAnalytic.instance.TriggerVideoStartNewDownload(param);

                    }
                    cb(true, localPath, assetID);
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Writes the bytes with FileMode.Create, replacing any existing file; logs and returns false
    /// on any exception.
    /// </summary>
    private bool SaveFile(string localpath, byte[] vidData)
    {
        try
        {
            FileStream fileStream = new FileStream(localpath, FileMode.Create);
            fileStream.Write(vidData, 0, vidData.Length);
            fileStream.Close();
            // Slashes are swapped for backslashes only in the logged text.
            Debug.Log("Video Downloaded to: " + localpath.Replace("/", "\\"));
            return true;

        }
        catch (System.Exception e)
        {
            Debug.Log("Error while saving Video File: " + e.Message);
        }
        return false;
    }

    /// <summary>
    /// Returns the decoded texture, or null after logging the URL when cancelled or failed; the
    /// callback receives the same texture or null.
    /// </summary>
    public async UniTask<Texture2D> DownloadTexture(string url, CancellationTokenSource cancleToken, DownloadTextureCallback cb, int assetID)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            try
            {
                await uwr.SendWebRequest().WithCancellation(cancleToken.Token) ;
            }
            catch(System.Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                if (cb != null) cb(false, null, assetID);
                return null;
            }
            
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                if (cb != null) cb(false, null, assetID);
                return null;
            }
            else
            {
                // The texture is read from the request before disposing it.
                Texture2D content = DownloadHandlerTexture.GetContent(uwr);
                if (cb != null) cb(true, content, assetID);
                uwr.Dispose();
                return content;
            }
        }
    }

    /// <summary>
    /// Same flow as DownloadTexture, decoding audio of the given audioType and naming the clip.
    /// </summary>
    public async UniTask<AudioClip> GetAudioClip(string url, AudioType audioType, string name, CancellationTokenSource cancleToken, DownloadAudioCallback cb, int assetID)
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            try
            {
                await uwr.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                if (cb != null) cb(false, null, assetID);
                return null;
            }
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                if (cb != null) cb(false, null, assetID);
                uwr.Dispose();
                return null;
            }
            else
            {
                AudioClip content = DownloadHandlerAudioClip.GetContent(uwr);
                content.name = name;
                if (cb != null) cb(true, content, assetID);
                uwr.Dispose();
                return content;
            }
        }
    }

    /// <summary>
    /// On failure localFilePath carries an error message instead of a path.
    /// </summary>
    public delegate void DownloadFileCallback(bool result, string localFilePath, int assetId);
    public delegate void DownloadTextureCallback(bool result, Texture2D texture, int assetId);
    public delegate void DownloadAudioCallback(bool result, AudioClip texture, int assetId);
}
