/*
 * List entry for a category item. `FillData` sets up the optional gift cover and loads the
 * thumbnail from the on-disk cache, downloading it if needed. It also marks the item done when the
 * server or local progress says so, and sets the title. Clicks either open the gift first, or log
 * analytics and hand the item id to `LoadCategoryItem` or `CategoryManager`.
 */
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class CategoryItem : MonoBehaviour
{
    //duration time for story video or short exercises
    public int categoryId = -1;
    public string categoryTypeName = "";
    public int id = -1;
    public string itemName = "";
    public string urlImg = "";
    public int duration = -1;
    public bool isItemInAPIList = true;
    public int ctgType = -1;    //mean:  1 -> videos, 2 -> story, 3 -> markEnglish categories
    public int ctgStatus = -1;

    public ProceduralImage imageStatus;
    public TMP_Text title;

    public bool isUsingPresentImage;
    public System.Collections.Generic.List<Sprite> spriteStatusLearnedOrNot;
    public GameObject giftAnim;
    public ProceduralImage thumb;

    /// <summary>
    /// `CheckAndCompareWithLocalPointItem` runs before the status check, so items completed only
    /// locally still get the done sprite.
    /// </summary>
    public void FillData()
    {
        if (isUsingPresentImage)
        {
            LoadPresentImage();
        }
        StartDownloadResources(urlImg);


        CheckAndCompareWithLocalPointItem();

        if (ctgStatus == 1)  //1 means true. it's been done
            ChangeSpriteStatus();

        if (title != null && !string.IsNullOrEmpty(itemName))
        {
            title.text = itemName;
        }
    }

    /// <summary>
    /// Skipped when there is no URL or the id is still -1. The cache path is the persistent data
    /// path plus the rewritten file name. For example, with "/img/a.png" and id 7, the cache file
    /// is "/img/7.png". Paths not ending in .png or .jpg keep the raw URL part.
    /// </summary>
    private void StartDownloadResources(string urlPart)
    {
        if (!string.IsNullOrEmpty(urlPart) && id != -1)
        {
            string requestURL = LocalPathUtils.domain + urlPart;    //domain + urlPart
            string savedPathForResourceFile = Application.persistentDataPath + urlPart;
            string itemFilePath = CheckAndSetFileName(urlPart);
            if (!string.IsNullOrEmpty(itemFilePath))
            {
                savedPathForResourceFile = Application.persistentDataPath + itemFilePath;
            }

            if (!File.Exists(savedPathForResourceFile))
            {
                StartCoroutine(SaveResourceFile(requestURL, savedPathForResourceFile));
            }
            else
            {
                LoadImageLocal(savedPathForResourceFile);
            }
        }
    }
    /// <summary>
    /// Streams the response straight to the cache file. On failure the partial file is deleted, so
    /// the next `FillData` downloads again instead of loading a broken image.
    /// </summary>
    private IEnumerator SaveResourceFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.disposeDownloadHandlerOnDispose = true;
            www.downloadHandler = new DownloadHandlerFile(localPath);
            yield return www.SendWebRequest();
            if (www.isNetworkError == false && www.isHttpError == false && www.isDone)
            {
                LoadImageLocal(localPath);
            }
            else if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }
        }
    }

    private void LoadImageLocal(string localPath)
    {
        // The 1x1 size is a placeholder; `LoadImage` resizes the texture to the decoded image.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(localPath));
        Sprite sprite = texture.ToSprite();

        thumb.sprite = sprite;
    }

    private void LoadPresentImage()
    {
        //change status item
        if (isUsingPresentImage)
        {
            // Alpha 0 hides the item's own image while the gift covers it; video and story items
            // also hide their title panel.
            GetComponent<Image>().color = new Color(255, 255, 255, 0f);
            if (ctgType == 1 || ctgType == 2) //for Video And Story only
            {
                if (title != null) //kiem tra neu ko null thi set text (Video va Story)
                {
                    title.transform.parent.gameObject.SetActive(false);
                }
            }
        }
        // The gift animation is spawned as a child, where `ShowGiftAnimAndDestroyIt` later finds
        // its Animator.
        Instantiate(giftAnim, transform);
    }
    /// <summary>
    /// Formats seconds as two-digit minutes and seconds: 125 gives "02:05" and 3600 gives "60:00",
    /// because minutes are not split into hours.
    /// </summary>
    private string GetDurationString(int time)
    {
        int bodyTime = time / 60;
        int tailTime = time % 60;

        string strSohead;
        if (bodyTime < 10)
            strSohead = "0" + (bodyTime).ToString();
        else
            strSohead = (bodyTime).ToString();

        string strSoTail;
        if (tailTime < 10)
            strSoTail = "0" + (tailTime).ToString();
        else
            strSoTail = (tailTime).ToString();

        return strSohead + ":" + strSoTail;
    }
    /// <summary>
    /// The first click on a gift-covered item only opens the gift. Later clicks on video (1) or
    /// story (2) items log analytics and load the item with platform -1; type 3 items do nothing
    /// here.
    /// </summary>
    public void OnClickItemButton()
    {
        DataManager.Instance.jalnenixCategoryConfig.idVideoSelected = id;
        if (isUsingPresentImage)
        {
            isUsingPresentImage = false;
            StartCoroutine(ShowGiftAnimAndDestroyIt());
        }
        else
        {
            if (ctgType == 1 ||
                          ctgType == 2)
            {
                if (ctgType == 1)
                {
                    UsingFirebaseAnalytic.instance.JalnenixCategoryPlayVideo();
                }
                else
                {
                    UsingFirebaseAnalytic.instance.JalnenixCategoryPlayStory();
                }
                ((LoadCategoryItem)FindObjectOfType(typeof(LoadCategoryItem))).LoadItem(id, -1);
            }
        }
    }

    /// <summary>
    /// Sends the category-type analytics event, then asks the `CategoryManager` in the parents to
    /// load the full list.
    /// </summary>
    public void OnClickShowFullDetailBtn()
    {
        switch (ctgType)
        {
            case 1:
                UsingFirebaseAnalytic.instance.JalnenixCategoryVideoList();
                break;
            case 2:
                UsingFirebaseAnalytic.instance.JalnenixCategoryStoryList();
                break;
            case 3:
                UsingFirebaseAnalytic.instance.JalnenixCategoryTopicList();
                break;
        }
        GetComponentInParent<CategoryManager>().StartCallAPIDetail(categoryId, ctgType, categoryTypeName);
    }

    #region Help Functions

    private string CheckAndSetFileName(string path)
    {
        // Removes the last five characters and inserts the id. For example, "/img/a.png" with id 7
        // becomes "/img/7.png".
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + ".png";
        }
        else if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + ".jpg";
        }
        else
        {
            return "";
        }
    }
    #endregion

    /// <summary>
    /// The button stays disabled while the gift opens. The background and title return after 1.6 s,
    /// and the gift object is destroyed at 2.6 s. With no Animator nothing changes, though the gift
    /// flag is already cleared.
    /// </summary>
    private IEnumerator ShowGiftAnimAndDestroyIt()
    {
        Animator giftAnimator = GetComponentInChildren<Animator>();
        if (giftAnimator != null)
        {
            GetComponent<Button>().interactable = false;
            giftAnimator.SetBool("isOpen", true);
            Destroy(giftAnimator.gameObject, 2.6f);

            yield return new WaitForSeconds(1.6f);
            GetComponent<Image>().color = new Color(255, 255, 255, 1);
            if (ctgType == 1 || ctgType == 2) //for Video And Story only
            {
                if (title != null) //kiem tra neu ko null thi set text (Video va Story)
                {
                    title.transform.parent.gameObject.SetActive(true);
                }
            }

            GetComponent<Button>().interactable = true;
        }
    }

    //Compare point array in CategoryAcheivePoint with ID Item, if true: set status item is true and Data Local too
    private void CheckAndCompareWithLocalPointItem()
    {
        if (ctgStatus == 1)
            return; //this means API has told it's been done.


        // An id of -1 cannot match local progress, so the status stays unchanged.
        if (id != -1)
        {
            if (CategoryPointData.idStepCompleted.Exists(x => x == id))
            {
                ctgStatus = 1;
            }
        }
    }

    /// <summary>
    /// Index 1 holds the done sprite, so the list needs at least two entries.
    /// </summary>
    public void ChangeSpriteStatus()
    {
        if (imageStatus != null && spriteStatusLearnedOrNot[1] != null)
        {
            imageStatus.sprite = spriteStatusLearnedOrNot[1];
        }
    }
}
