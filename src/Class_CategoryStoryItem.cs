/*
 * Shows one story in a category grid: its name, its thumbnail, and a VIP or finished badge.
 * Drawing happens in OnEnable and clearing in OnDisable. The panel must therefore deactivate an
 * item before calling Init on it; Init on an item that is already active stores the data without
 * redrawing. OnDisable also destroys the runtime texture and sprite and drops the data, so an item
 * re-enabled without Init shows nothing. Thumbnails come from a cache under persistentDataPath or
 * are downloaded into it, and clicking opens the story detail scene.
 */
using System;
using System.Collections;
using System.IO;
using IxtaNix;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class Class_CategoryStoryItem : MonoBehaviour
{
    private CategoryChildItem currentData;

    [SerializeField]
    private TMP_Text nameStory;

    [SerializeField]
    private GameObject vipIndicator;

    [SerializeField]
    private GameObject finishedIndicator;

    /// <summary>
    /// These are the runtime texture and sprite now shown. Unity doesn't free them without Destroy,
    /// so ReleaseThumb runs before each replacement and on disable.
    /// </summary>
    private Texture2D thumbTexture;
    private Sprite thumbSprite;

    public void Init(int id, CategoryChildItem itemStoryData)
    {
        if (itemStoryData != null)
        {
            currentData = itemStoryData;
            gameObject.SetActive(true);
        }
    }

    private void OnEnable()
    {
        if(currentData != null)
        {
            nameStory.text = currentData.name;

            GetThumb();

            ShowStatus();
        }
    }

    private void OnDisable()
    {
        nameStory.text = null;

        vipIndicator.SetActive(false);
        finishedIndicator.SetActive(false);

        GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().sprite = null;
        ReleaseThumb();

        currentData = null;
    }

    private void ReleaseThumb()
    {
        if (thumbSprite != null) Destroy(thumbSprite);
        if (thumbTexture != null) Destroy(thumbTexture);
        thumbSprite = null;
        thumbTexture = null;
    }

    private void GetThumb()
    {        
        // Get url image for thumbnail
        string urlThumb = LocalPathUtils.domain + currentData.thumbnailPath;

        // Get thumbnail path on the device
        string pathToFilenameThumb = Application.persistentDataPath + currentData.thumbnailPath;
        string changedFileName = CheckAndSetFileName(currentData.thumbnailPath, currentData.id);
        // Other extensions give an empty name, so the raw thumbnail path becomes the cache file.
        if (!string.IsNullOrEmpty(changedFileName))
        {
            pathToFilenameThumb = Application.persistentDataPath + changedFileName;
        }

        // Check and set thumbnail
        if (File.Exists(pathToFilenameThumb))
        {
            Texture2D texture01 = new Texture2D(1, 1);
            texture01.LoadImage(File.ReadAllBytes(pathToFilenameThumb), true);

            ReleaseThumb();
            thumbTexture = texture01;
            thumbSprite = texture01.ToSprite();
            GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().sprite = thumbSprite;
        }
        else
        {
            // On a cache miss the file is downloaded and moved into the cache path, so the next
            // enable reads it from disk.
            DownloadImage(urlThumb, pathToFilenameThumb, this.gameObject);
        }
    }

    private void ShowStatus()
    {
        // The item counts as VIP only when storyVip is exactly "1"; null, empty or any other value
        // counts as free.
        bool isVipItem = !string.IsNullOrEmpty(currentData.storyVip) && "1".Equals(currentData.storyVip);

        bool isVipClass = APIRequest.instance.IsVIPClass();
        bool isFinish = currentData?.isFinish == 1;

        // For a non-VIP user, with storyVip "1" and isOffMoney false, only the VIP badge is shown
        // and the method returns, so the finished badge is skipped even when isFinish is 1. In
        // every other case the finished badge follows isFinish == 1.
        if (!isVipClass)
        {
            if (isVipItem)
            {
                if (!DataManager.Instance.ixtaNixConfig.isOffMoney)
                {
                    vipIndicator.SetActive(true);

                    return;
                }
            }
        }

        if (isFinish)
        {
            finishedIndicator.SetActive(true);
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
            // The download goes to a temp file, which is moved over the cache file only on
            // success, so a failed or partial download never becomes the cached thumbnail.
            string tempPath = localPath + ".tmp";
            www.downloadHandler = new DownloadHandlerFile(tempPath);
            // Deactivating the GameObject stops this coroutine, so a download that ends after
            // OnDisable doesn't set a thumbnail on an emptied item.
            yield return www.SendWebRequest();

            if (!www.isNetworkError && !www.isHttpError)
            {
                if (File.Exists(localPath)) File.Delete(localPath);
                File.Move(tempPath, localPath);

                Texture2D texture01 = new Texture2D(1, 1);
                texture01.LoadImage(File.ReadAllBytes(localPath), true);

                ReleaseThumb();
                thumbTexture = texture01;
                thumbSprite = texture01.ToSprite();
                target.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().sprite = thumbSprite;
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

    public void OnClickAStory()
    {
        // Items without data, or with an id of zero or below, are ignored.
        if(currentData != null && currentData.id > 0)
        {
            StoryDetailPanel.SetDetailCurrentTopic(currentData);
            // The topic is stored before the scene load, which runs after DEFINE.TIME_LOADING.
            TaskUtil.Delay(this, () => DEFINE.LoadScene(DEFINE.SCENE_CATEGORY_STORY_DETAIL), DEFINE.TIME_LOADING);
        }       
    }
}
