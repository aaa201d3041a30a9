/*
 * Caches lesson videos on disk in a VideoCall folder under persistentDataPath, and records which
 * url each file came from in a JSON config file in the same folder. Init loads that map, deletes
 * files the map does not name, and trims the cache to ten entries, oldest first, using timestamps
 * read from FileBasedPrefs. Each trigger method picks one lesson video from API data and starts a
 * background download through GetVideoFilePath with a shared cancellation source. GetVideoFilePath
 * returns the cached file when present; otherwise it downloads, records the file and reports
 * timing to analytics. DeleteVideoFile removes an entry, its timestamp key and its file together.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

public class VideoCallDownloadCtrl
{
    /// <summary>
    /// Single shared instance, created eagerly; the private constructor keeps other code from
    /// making more.
    /// </summary>
    public static VideoCallDownloadCtrl Instance = new VideoCallDownloadCtrl();

    public delegate void GetVideoPathCallback(string path, bool result);

    private GetVideoPathCallback mGetVideoPathCallback;
    private string ProfileConfigName = "p.conf";
    private string DataFolder = "VideoCall";

    /// <summary>
    /// Cache limit, which Init sets to 10 before trimming.
    /// </summary>
    private int NumberVideoSave = 1;

    private VideoCallSaveData mProfileData = new VideoCallSaveData();
    /// <summary>
    /// A single source passed to every download started by the trigger methods.
    /// </summary>
    private CancellationTokenSource mAutoDownloadToken = new CancellationTokenSource();

    private VideoCallDownloadCtrl()
    {
        
    }

    public void Init()
    {
        NumberVideoSave = 10;
        
        string sLoadPath = string.Format("{0}/{1}/{2}", Application.persistentDataPath, DataFolder,ProfileConfigName);
        if(File.Exists(sLoadPath))
        {
            string allText = File.ReadAllText(sLoadPath);                
            // If the JSON deserialises to null, mProfileData stays null. All cleanup below is then
            // skipped, and later lookups fall through to downloading.
            mProfileData = JsonConvert.DeserializeObject<VideoCallSaveData>(allText);                    
        }
        if(mProfileData != null)
        {                
            DirectoryInfo ParentFolder = new DirectoryInfo(string.Format("{0}/{1}", Application.persistentDataPath,DataFolder));
            if(ParentFolder.Exists)
            {
                FileInfo[] allFiles = ParentFolder.GetFiles();
                foreach (FileInfo file in allFiles)
                {
                    bool bExist = false;
                    // The config file is kept. Any other file whose name is not a value in the url
                    // map is deleted, such as a download that was never recorded.
                    if(file.Name == ProfileConfigName)
                    {
                        bExist = true;
                    }
                    else
                    {
                        foreach (var item in mProfileData.mDataSaveList)
                        {
                            if(file.Name == item.Value)
                            {
                                bExist = true;
                            }
                        }
                        if(!bExist)
                        {
                            file.Delete();
                        }
                    }
                }

                // Trimming to NumberVideoSave happens only here, so downloads made later in the
                // session can push the cache over the limit until the next Init.
                CalculateOldestFile();
            }
        }
    }

    /// <summary>
    /// Trigger dowload video call for Jalnenix class
    /// </summary>
    public void TriggerPreDownloadDataCyroTo()
    {
        if(APIRequest.instance.dataPart != null)
        {
            // Scans parts from the last one backwards and acts on the first part that
            // isJalnenixCall accepts. The loop stops there whether or not that part has a video.
            for (int i = APIRequest.instance.dataPart.parts.Count - 1; i >= 0; i--)
            {
                if(IxtaNix.DEFINE.isJalnenixCall(i))
                {
                    int keyLesson = DataManager.Instance.jalnenixKeyInt.idLesson;
                    if(string.IsNullOrEmpty(APIRequest.instance.dataPart.parts[i].step.video))
                    {
                        break;
                    }
                    string videoPath = LocalPathUtils.domain + APIRequest.instance.dataPart.parts[i].step.video;
                    // Keyed by the current lesson id, not the part index, so the file is named
                    // after the lesson.
                    GetVideoFilePath(keyLesson,videoPath,mAutoDownloadToken,null).Forget();
                    break;
                }
            }
        }
    }

    public void TriggerPreDownloadData()
    {
        if(APIRequest.instance.dataUnit.data != null && APIRequest.instance.dataUnit.data.Count > 0)
        {
            for (int i = 0 ; i < APIRequest.instance.dataUnit.data.Count ; i++)
            {
                // Walks units and lessons in order and handles only the first video lesson it
                // meets that is not skipped.
                foreach (var item in APIRequest.instance.dataUnit.data[i].lessons)
                {
                    if(item.type == (int)GameExerciseType.LESSON_VIDEO)
                    {
                        int keyLesson = item.id;
                        string videoPath = LocalPathUtils.domain + item.step?.video;

                        // With profile info for the current level, finished lessons are skipped
                        // and the first unfinished video lesson is downloaded. Without that info,
                        // the very first video lesson is downloaded.
                        if(APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
                        {
                            if(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Contains(item.id.ToString()))
                            {
                                continue;
                            }
                            GetVideoFilePath(keyLesson,videoPath,mAutoDownloadToken,null).Forget();
                            return;
                        }

                        GetVideoFilePath(keyLesson,videoPath,mAutoDownloadToken,null).Forget();
                        return;
                    }
                }
            }
        }
    }

    public void TriggerPreDownloadDataL1New()
    {
        string idLevel = DataManager.Instance.getIdLevel().ToString();
        // Gives up unless unit data, profile data, level info and at least one finished lesson are
        // all present.
        if (APIRequest.instance.dataUnit.data is null || APIRequest.instance.profileUser.data is null || !APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevel)) return;
        var lessonDone = APIRequest.instance.profileUser.data.levelInfos[idLevel].lessonFinished;
        if (lessonDone is null || lessonDone.Count == 0) return;

        for (int i = 0 ; i < APIRequest.instance.dataUnit.data.Count ; i++)
        {
            foreach (var item in APIRequest.instance.dataUnit.data[i].lessons)
            {
                if(item.type == (int)GameExerciseType.LESSON_VIDEO)
                {
                    int keyLesson = item.id;
                    if (lessonDone.Contains(keyLesson.ToString())) continue;
                    int lessonIndex = APIRequest.instance.dataUnit.data[i].lessons.FindIndex(lsn => lsn.id == item.id);
                    // A video lesson is chosen only if it is unfinished and the lesson just before
                    // it in the same unit is finished, so the first lesson of a unit never
                    // qualifies. With lessons A, B and C, where B and C are videos: finished {A}
                    // picks B, and finished {A, B} picks C.
                    if (lessonIndex <= 0) continue;
                    var preLesson = APIRequest.instance.dataUnit.data[i].lessons[lessonIndex - 1];
                    if (!lessonDone.Contains(preLesson.id.ToString())) continue;

                    string videoPath = LocalPathUtils.domain + item.step?.video;
                    GetVideoFilePath(keyLesson,videoPath,mAutoDownloadToken,null).Forget();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Get the local path of a video, downloading it when it is not saved yet
    /// </summary>
    /// <param name="lessonId">lesson id used in the file name</param>
    /// <param name="url">video url</param>
    /// <param name="cancleToken">cancellation source for the download</param>
    /// <param name="cb">called with the file path and the result</param>
    /// <returns>File Path, or null when the download failed</returns>
    public async UniTask<string> GetVideoFilePath(int lessonId,string url,CancellationTokenSource cancleToken,GetVideoPathCallback cb)
    {
        bool fileExist = false;
        string sFileName = string.Empty;
        string sFilePath = string.Empty;
        var begin = System.DateTime.UtcNow;
        // The cache is used only if the url is in the map and the mapped file is still in the
        // folder. A mapped url whose file is gone falls through and downloads again.
        if (mProfileData != null && mProfileData.mDataSaveList.ContainsKey(url))//Do not download if it exist
        {
            DirectoryInfo ParentFolder = new DirectoryInfo(string.Format("{0}/{1}", Application.persistentDataPath,DataFolder));
            if(ParentFolder.Exists)
            {
                foreach (FileInfo file in ParentFolder.GetFiles())
                {
                    if(file.Name == mProfileData.mDataSaveList[url])
                    {
                        fileExist = true;
                        break;
                    }
                }                
            }

            if (fileExist)
            {
                string sLoadPath = string.Format("{0}/{1}/{2}", Application.persistentDataPath, DataFolder,mProfileData.mDataSaveList[url]);
                // With a callback, the cached path is passed along with true and a cache-hit
                // analytics event is logged. Without one, only the path is returned.
                if(cb != null)
                {
                    cb.Invoke(sLoadPath,true);
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param["PartId"] = lessonId.ToString();
                    UsingFirebaseAnalytic.instance.JalnenixCallStartNewDownloaded(param);
                }
                return sLoadPath;
            }
        }
        
        if (!fileExist)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("PartId", lessonId.ToString());
            UsingFirebaseAnalytic.instance.JalnenixCallStartNewDownload(param);
        }

        // The file name depends only on the lesson id, so a different url for the same lesson
        // writes over the same file.
        sFileName = "VideoCall_"+ lessonId.ToString() + ".mp4";
        sFilePath = string.Format("{0}/{1}/{2}", Application.persistentDataPath, DataFolder, sFileName);

        bool result = false;
        result = await FileDataHandler.Instance.RequestDownloadFile(url, sFilePath, sFileName, cancleToken, null, lessonId);
        
        if(cb != null)
        {
            // The callback also gets the path on failure, with false, and the method then returns
            // null.
            cb.Invoke(sFilePath,result);
        }

        if(result)
        {
            if (!fileExist)//If exist do not save file.
            {
                var end = System.DateTime.UtcNow;
                var deltalTime = (int)end.Subtract(begin).TotalSeconds;
                string sTimeSpan = string.Empty;
                deltalTime.ToString();
                // Elapsed whole seconds are bucketed for analytics: 42 gives "42", 250 gives
                // "100-300", 5000 gives "1000-100000", and more than a million gives ">1m".
                if(deltalTime <= 100)
                    sTimeSpan = deltalTime.ToString();
                else if(deltalTime > 100 && deltalTime <=300)
                    sTimeSpan = "100-300";
                else if(deltalTime > 300 && deltalTime <=1000)
                    sTimeSpan = "300-1000";
                else if(deltalTime > 1000 && deltalTime <=100000)
                    sTimeSpan = "1000-100000";
                else if(deltalTime > 100000 && deltalTime <=1000000)
                    sTimeSpan = "100000-1000000";
                else
                    sTimeSpan = ">1m";

                if (mProfileData == null)
                    mProfileData = new VideoCallSaveData();
                // Only successful downloads are recorded and saved. A failed download leaves no
                // map entry, so any file it left is deleted by the next Init.
                mProfileData.mDataSaveList[url] = "VideoCall_"+ lessonId.ToString() + ".mp4";
                SaveConfigFile();
                Dictionary<string, string> param = new Dictionary<string, string>();
                param["PartId"] = lessonId.ToString();
                param["DownloadTime"] = sTimeSpan;
                UsingFirebaseAnalytic.instance.JalnenixCallLoadDoneNewDownloaded(param,begin.ToString(),end.ToString());
            }
        }

        return result ? sFilePath : null;
    }

    /// <summary>
    /// Auto remover video exit
    /// </summary>
    /// <param name="url">remove url</param>
    public void DeleteVideoFile(string url)
    {
        string sRemoveFileName = null;
        // An unknown url leaves everything untouched. A known url loses its map entry and the
        // config is rewritten; then the timestamp string keyed by the file name and the file
        // itself are removed.
        if(mProfileData.mDataSaveList.ContainsKey(url))
        {
            sRemoveFileName = mProfileData.mDataSaveList[url];
            mProfileData.mDataSaveList.Remove(url);
            SaveConfigFile();
        }
        if(!string.IsNullOrEmpty(sRemoveFileName) && FileBasedPrefs.HasKeyForString(sRemoveFileName)) FileBasedPrefs.DeleteString(sRemoveFileName);
        #region Delete file
        if(sRemoveFileName != null)
        {
            DirectoryInfo ParentFolder = new DirectoryInfo(string.Format("{0}/{1}", Application.persistentDataPath, DataFolder));
            if(ParentFolder.Exists)
            {
                foreach (FileInfo file in ParentFolder.GetFiles())
                {
                    if(file.Name == sRemoveFileName)
                    {
                       file.Delete();
                       break;
                    }
                }
            }
        }
        #endregion
    }

    #region Save config file
    private void SaveConfigFile()
    {
        if(mProfileData != null)
        {
            string sJson = JsonConvert.SerializeObject(mProfileData);
            // File.WriteAllText needs the VideoCall folder to exist already, and the whole map is
            // rewritten each time.
            File.WriteAllText(string.Format("{0}/{1}/{2}", Application.persistentDataPath,  DataFolder, ProfileConfigName), sJson);
        }
    }
    #endregion

    #region Limit Videos
    private int IsLimitSavedFiles()
    {
        if(mProfileData != null  && mProfileData.mDataSaveList.Count > 0 && mProfileData.mDataSaveList.Count > NumberVideoSave)
        {
            // Returns how many entries exceed the limit: 13 entries with a limit of 10 gives 3,
            // and 10 or fewer gives 0.
            return mProfileData.mDataSaveList.Count - NumberVideoSave;
        }
        return 0;
    }

    private void CalculateOldestFile()
    {
       int limitFiles = IsLimitSavedFiles();
       if(limitFiles > 0)
       {
            int removeFiles = 0;
            Dictionary<string,System.DateTime> allLoadTimes = new Dictionary<string, System.DateTime>();

            // Every file starts with a fixed early fallback time, so files with no saved time, or
            // one that does not parse, sort first and are removed before dated ones.
            System.DateTime oldDate = new System.DateTime(2020,1,1);
            foreach (var item in mProfileData.mDataSaveList)
            {
                if(allLoadTimes.ContainsKey(item.Value))
                    allLoadTimes[item.Value] = oldDate;
                else 
                    allLoadTimes.Add(item.Value,oldDate);

                if (FileBasedPrefs.HasKey(item.Value))
                {
                    var sDateSave = FileBasedPrefs.GetString(item.Value, "");
                    if (!string.IsNullOrEmpty(sDateSave))
                    {
                        System.DateTime result;
                        if (System.DateTime.TryParse(sDateSave, out result))
                        {
                            allLoadTimes[item.Value] = result;
                        }
                    }
                }
            }
            
            // Entries are sorted oldest first and the excess count is taken. Each file name is
            // then mapped back to its url so it can be deleted.
            IEnumerable<KeyValuePair<string,System.DateTime>> oldFiles = allLoadTimes.ToList().OrderBy(d => d.Value).Take(limitFiles);
            if(oldFiles != null && oldFiles.Count() > 0)
            {
                foreach (KeyValuePair<string,System.DateTime> node in oldFiles)
                {
                    if (mProfileData.mDataSaveList.ContainsValue(node.Key))
                    {
                        var keyPair = mProfileData.mDataSaveList.FirstOrDefault(x => x.Value.Equals(node.Key));
                        if (!keyPair.Equals(default(KeyValuePair<string, string>)))
                        {
                            removeFiles++;
                            DeleteVideoFile(keyPair.Key);

                        }
                    }
                }
            }


            // Fewer files can be removed than the excess, for example when two urls share one file
            // name and allLoadTimes has fewer entries. The rest are then taken from the start of
            // the map in its enumeration order. ToList copies the map, so DeleteVideoFile can
            // change it inside the loop.
            int leftFiles = limitFiles - removeFiles;
           if(leftFiles > 0)
           {
                IEnumerable<KeyValuePair<string,string>> topFiles = mProfileData.mDataSaveList.ToList().Take(leftFiles);
                if(topFiles != null && topFiles.Count() > 0)
                {
                    foreach (var node in topFiles)
                    {
                        removeFiles++;
                        DeleteVideoFile(node.Key);
                    }
                }
           }
       }
    }
    #endregion

    private void OnDestroy()
    {
        Instance = null;
    }
}
