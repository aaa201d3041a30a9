/*
 * Shows one song in a category grid: its name and a thumbnail that is read from a device cache or
 * downloaded into it. A panel calls Init with the song data, which activates the item. Start draws
 * the item the first time, and Init calls Start again on later reuse, because Unity runs Start
 * only once per object. The cache path is built under persistentDataPath from the thumbnail path,
 * and for png and jpg files the song id is worked into the file name. Clicking asks the parent
 * CategoriesManager to load the song.
 */
using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class Class_CategorySongItem : MonoBehaviour
{
    private CategoryChildItem currentData;
    
    [SerializeField]
    private TMP_Text nameSong;

    public void Init(CategoryChildItem itemData)
    {
        if (itemData != null)
        {
            // Null data is ignored, so the item keeps its old song and its current visibility.
            currentData = itemData;
            gameObject.SetActive(true);
            if (isStarted) Start(); // a pooled item shown again draws its new song
        }
    }

    private bool isStarted;

    /// <summary>
    /// Draws the text and thumbnail of the current song.
    /// </summary>
    private void Start()
    {
        isStarted = true;
        if (currentData != null)
        {
            nameSong.text = currentData.name;

            GetThumb();
        }
    }

    private void GetThumb()
    {
        // Get url image for thumbnail
        string urlThumb = LocalPathUtils.domain + currentData.thumbnailPath;

        // Get thumbnail path on the device
        string pathToFilenameThumb = Application.persistentDataPath + currentData.thumbnailPath;
        string changedFileName = CheckAndSetFileName(currentData.thumbnailPath, currentData.id);
        // Other extensions return an empty name, so the raw thumbnail path is used for the cache
        // file.
        if (!string.IsNullOrEmpty(changedFileName))
        {
            pathToFilenameThumb = Application.persistentDataPath + changedFileName;
        }

        // Check and set thumbnail
        if (File.Exists(pathToFilenameThumb))
        {
            Texture2D texture01 = new Texture2D(1, 1);
            texture01.LoadImage(File.ReadAllBytes(pathToFilenameThumb), true);

            GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().sprite = texture01.ToSprite();
        }
        else
        {
            // The download is saved to the same cache path, so the next draw of this song reads it
            // from disk.
            DownloadImage(urlThumb, pathToFilenameThumb, this.gameObject);
        }
    }

    private void DownloadImage(string url, string savePath, GameObject target)
    {
        StartCoroutine(this.SaveResourceFile(url, savePath, target));
    }

    private IEnumerator SaveResourceFile(string url, string localPath, GameObject target)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.disposeDownloadHandlerOnDispose = true;
            www.downloadHandler = new DownloadHandlerFile(localPath) { removeFileOnAbort = true };
            yield return www.SendWebRequest();

            if (!www.isNetworkError && !www.isHttpError)
            {
                Texture2D texture01 = new Texture2D(1, 1);
                texture01.LoadImage(File.ReadAllBytes(localPath), true);

                target.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().sprite = texture01.ToSprite();
            }
            else if (File.Exists(localPath))
            {
                // A failed request deletes any partial file, so GetThumb won't later load it as a
                // cached thumbnail.
                File.Delete(localPath);
            }
        }
    }

    private String CheckAndSetFileName(String path, int id)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id + ".png";
        }
        else if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id + ".jpg";
        }
        else
        {
            return "";
        }
    }

    public void OnClickASong()
    {
        // The static flag is set before the load, so it is set even when no parent manager is
        // found and the load is skipped.
        CategoriesManager.openDirectly = Open_Category.VIDEO;

        GetComponentInParent<CategoriesManager>()?.LoadSongData(currentData.id);
    }
}
