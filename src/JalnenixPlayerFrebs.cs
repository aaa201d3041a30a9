/*
 * Keeps a list of downloaded lesson and part records in PlayerPrefs as JSON through
 * Newtonsoft.Json. getInfoDowloadPart must run first: it falls back to a fixed key and loads the
 * list when that key exists, and otherwise leaves infoDownloadParts as it was. addPartInfo and
 * removeLessonInfo rewrite the whole JSON only when they changed the list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class JalnenixPlayerFrebs
{
    public PlayerFrebsInfoDownloadPart localDownloadPart;
}

[Serializable]
public class PlayerFrebsInfoDownloadPart
{
    public string key;
    public List<InfoDownloadPart> infoDownloadParts;
    public void getInfoDowloadPart()
    {
        if (string.IsNullOrEmpty(key))
        {
            // A null or empty key is replaced here, so later saves write under the same key the
            // load used.
            key = "KEY_INFO_PART_LOCAL";
        }
        if (PlayerPrefs.HasKey(key))
        {
            string jsonResult = PlayerPrefs.GetString(key);
            infoDownloadParts = JsonConvert.DeserializeObject<List<InfoDownloadPart>>(jsonResult);
            
        }

    }
    public void saveInfoDownloadPart()
    {
        
        string jsonResult = JsonConvert.SerializeObject(infoDownloadParts);
        PlayerPrefs.SetString(key, jsonResult);
    }

    public bool hasPartInfo(string partId)
    {
         return infoDownloadParts.Any(x => x.idPart == partId);
    }
    public bool hasLessonInfo(string lessonId)
    {
        return infoDownloadParts.Any(x => x.idLesson == lessonId);
    }
    public void addPartInfo(InfoDownloadPart infoDownloadPart)
    {
        // Duplicates are judged by idPart alone, so a record whose part id already exists is
        // dropped even if its lesson differs.
        if (!hasPartInfo(infoDownloadPart.idPart))
        {
            infoDownloadParts.Add(infoDownloadPart);
            saveInfoDownloadPart();
        }
    }
    public void removeLessonInfo(string lessonId)
    {
        if (hasLessonInfo(lessonId))
        {
            // Removes every record for the lesson at once, whatever its part.
            infoDownloadParts.RemoveAll(x => x.idLesson == lessonId);
            saveInfoDownloadPart();
        }
    }
}


[Serializable]
public class InfoDownloadPart
{
    public string idLesson;
    public string idPart;
    public bool isDownloaded;
}
