/*
 * Downloads files from URLs straight to disk with Unity web requests, and shares one task per URL
 * among callers whose requests overlap. FileDataHandler.Instance keeps the list of running tasks.
 * RequestDownloadFile either attaches the caller's callback to a matching task, or creates a task
 * and awaits its DoTask. DownloadFileTaskObj retries failed attempts and records a success
 * timestamp under an optional prefs key. It then calls every registered callback, followed by the
 * handler's OnTaskDone, which drops the task from the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;


/// <summary>
/// One download of one URL. It holds the callback of every caller waiting on it, plus the retry
/// counter that carries across recursive attempts.
/// </summary>
internal class DownloadFileTaskObj
{
    public List<FileDataHandler.DownloadFileCallback> dCallbackList = new List<FileDataHandler.DownloadFileCallback>();
    public string url;
    public FileDataHandler.TaskDoneCallback taskDoneCB;
    public string localFilePath;
    public DownloadTaskStatus status;
    public int assetID;
    public CancellationTokenSource cancleToken;
    public int mNumOfRetry;
    int RetryCount = 0;

    public string fileBasedPrefsSaveName;

    /// <summary>
    /// Holds -1 while running, 0 after the final failed attempt and 1 after success. The value is
    /// set only after DeliverResult has run.
    /// </summary>
    int isDoneTask = -1;

    public int IsDoneTask { get { return isDoneTask; } }

    /// <summary>
    /// A failure with RetryCount below mNumOfRetry recurses into a fresh attempt and returns that
    /// attempt's result. With 3 retries a URL is tried at most 4 times, and only the last attempt
    /// delivers results.
    /// </summary>
    public async UniTask<bool> DoTask()
    {
        status = DownloadTaskStatus.e_Download_Init;

        Debug.Log("[DownloadFileTaskObj]: DoTask ==== " + url);
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // DownloadHandlerFile writes to localFilePath directly, so its folder must exist
            // before the handler is created.
            Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
            DownloadHandlerFile dlHandler = new DownloadHandlerFile(localFilePath);
            // If the request is aborted, the partly written file is deleted rather than left at
            // localFilePath.
            dlHandler.removeFileOnAbort = true;
            www.downloadHandler = dlHandler;
            // Timeout in seconds for each attempt.
            www.timeout = 150;

          
            try
            {
                status = DownloadTaskStatus.e_Download_Doing;
                // Cancelling cancleToken surfaces here as an exception and goes through the same
                // retry path as any other failure.
                await www.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("error URL:" + url);
                www.Dispose();
                status = DownloadTaskStatus.e_Download_Error;
                if (RetryCount < mNumOfRetry)
                {
                    RetryCount++;
                    return await DoTask();
                }
                else
                {
                    DeliverResult(false);
                }

                isDoneTask = 0;
                return false;
            }

            // Connection failures and HTTP error statuses both go through the same retry path.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                www.Dispose();
                status = DownloadTaskStatus.e_Download_Error;
                if (RetryCount < mNumOfRetry)
                {
                    RetryCount++;
                    return await DoTask();
                }
                else
                {
                    DeliverResult(false);
                }

                isDoneTask = 0;
                return false;
            }
            else
            {
                www.Dispose();
                // The timestamp is written before the callbacks run, so a callback can already
                // read it.
                SaveToFileBasedPrefs(fileBasedPrefsSaveName);
                DeliverResult(true);
                isDoneTask = 1;
                return true;
            }
        }
    }

    /// <summary>
    /// Callbacks added by later requests for the same URL are also in dCallbackList, so every
    /// caller hears the one outcome. taskDoneCB runs last and removes the task from the handler's
    /// list.
    /// </summary>
    void DeliverResult(bool result)
    {
        if (dCallbackList != null && dCallbackList.Count > 0)
        {
            foreach (var callBack in dCallbackList)
            {
                if (null != callBack)
                {
                    callBack.Invoke(result, localFilePath, assetID);
                }
            }
        }

        if (taskDoneCB != null)
        {
            taskDoneCB.Invoke(url, result);
        }
    }

    void SaveToFileBasedPrefs(string keyName = null)
    {
        if (string.IsNullOrEmpty(keyName) == false)
        {
            FileBasedPrefs.SetString(keyName, DateTime.Now.ToString());
        }
    }
}

public class FileDataHandler
{
    /// <summary>
    /// Number of extra attempts after the first failure, copied into each new task.
    /// </summary>
    private int RETRY_DOWNLOAD_TIMES = 3;
    public delegate void TaskDoneCallback(string url, bool result);
    public static FileDataHandler Instance = new FileDataHandler();
    private List<DownloadFileTaskObj> mListDownloadTask = new List<DownloadFileTaskObj>();

    public delegate void DownloadFileCallback(bool result, string localFilePath, int assetId);

    private FileDataHandler()
    {
    }

    public void Init()
    {
     
    }
    /// <summary>
    /// Removes the first task with this URL, so a later request for the same URL starts a new
    /// download.
    /// </summary>
    public void OnTaskDone(string taskUrl, bool result)
    {
        var findTask = mListDownloadTask.Find(t => t.url == taskUrl);
        if (findTask != null)
        {
            mListDownloadTask.Remove(findTask);
        }
    }

    /// <summary>
    /// If a task with the same URL is in the list, cb is added to it and the call returns at once:
    /// true only if that task is marked successful, otherwise false, with the outcome arriving
    /// later through cb. A new task is added to the list before DoTask starts, so overlapping
    /// requests can find it.
    /// </summary>
    public async UniTask<bool> RequestDownloadFile(string url, string localPath, string fileBasedPrefsSaveName, CancellationTokenSource cancleToken, DownloadFileCallback cb, int assetID)
    {
        Debug.Log("[FileDataHandler]: RequestDownloadFile ==== " + url);

        var isExist = mListDownloadTask.Find(t => t.url == url);

        if (isExist != null)
        {
            isExist.dCallbackList.Add(cb);
            return (isExist.IsDoneTask == 1) ? true : false;
        }

        DownloadFileTaskObj taskObj = new DownloadFileTaskObj
        {
            url = url,
            localFilePath = localPath,
            cancleToken = cancleToken
        };
        taskObj.dCallbackList.Add(cb);
        taskObj.assetID = assetID;
        taskObj.taskDoneCB = OnTaskDone;
        taskObj.mNumOfRetry = RETRY_DOWNLOAD_TIMES;
        taskObj.fileBasedPrefsSaveName = fileBasedPrefsSaveName;
        Debug.Log("[FileDataHandler]: Create new Task: ==== " + url);
        mListDownloadTask.Add(taskObj);
        return await taskObj.DoTask();
    }
}
