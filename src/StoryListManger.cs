/*
 * Lists the stories of one category level in a fixed pool of reused grid items, one page of
 * maxPoolSize at a time. InitItem builds a button per level for the category at the given index,
 * presses the saved level's button, and shortly after calls ShowLevel to load that level's
 * stories. LoadStories slices out the current page. UpdateContent then fills, shows or hides pool
 * items, loading each thumbnail from persistent storage or downloading it there first. The chosen
 * level is kept in PlayerPrefs and the page number in DataManager, so both persist after leaving
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class StoryListManger : MonoBehaviour, ICategory
{
    /// <summary>
    /// Set by the first instance that is enabled and cleared on destroy. StoryItem reaches the
    /// detail panel, indices and current level through it.
    /// </summary>
    public static StoryListManger instance;
    public GameObject storyDetailPanel;

    [SerializeField] private Transform levelButtonsParent;
    [SerializeField] private GameObject levelButtonPrefab;
    [SerializeField] private GameObject storyGridLayout;
    [SerializeField] private Text txtVipDayStory;
    public GameObject btnNext;
    public GameObject btnPrevious;

    [SerializeField] private GameObject storyPrefab;

    /// <summary>
    /// Serves as both the pool size and the page size. It is read in Awake, so changing it later
    /// does not resize the pool.
    /// </summary>
    public int maxPoolSize = 16;
    /// <summary>
    /// Number of pool items the previous page filled; UpdateContent compares the new page's size
    /// against it.
    /// </summary>
    private int currentActivePool = 0;
    private List<GameObject> itemPool;
    /// <summary>
    /// Last local path requested for each pool item. A download that finishes after the item was
    /// reused for another story is therefore not applied.
    /// </summary>
    private readonly Dictionary<GameObject, string> thumbnailPaths = new Dictionary<GameObject, string>();
    /// <summary>
    /// One-based page number; TakeAPageByList and SetTextPagesToLabel read it.
    /// </summary>
    private int currentPage = 1;

    // this variable stores the index of current LevelPage
    public int CurrentLevel { get; private set; }
    public int CurrentStory { get; set; }
    /// <summary>
    /// Index into APIRequest.instance.dataCategories.data, set by InitItem and read by StoryItem's
    /// validity check.
    /// </summary>
    public int dataIndex = 0;
    /// <summary>
    /// Only used for get data from json Stories
    /// </summary>
    public int ctgType = -1;

    /// <summary>
    /// PlayerPrefs key holding the last shown level index.
    /// </summary>
    private readonly string key = "currentLevel";
    private int startLevel;

    // Only show levels on start
    private bool initialized;

    // List of stories in current level
    private List<CategoryChildItem> currentStoryList;

    /// <summary>
    /// Creates every pool item once, inactive, under the grid. They are reused for every page and
    /// level.
    /// </summary>
    private void Awake()
    {
        // Create pool
        itemPool = new List<GameObject>();
        for (var i = 0; i < maxPoolSize; i++)
        {
            var obj = Instantiate(storyPrefab, storyGridLayout.transform);
            itemPool.Add(obj);
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Re-reads the saved level each time the list is enabled.
    /// </summary>
    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (PlayerPrefs.HasKey(key))
        {
            startLevel = PlayerPrefs.GetInt(key);
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }
    /// <summary>
    /// Reloads only when the level changes, or on the first call after InitItem cleared
    /// initialized, so pressing the level already shown does nothing. The page comes from
    /// DataManager, which restores the previously viewed page. The level is saved after loading.
    /// </summary>
    public void ShowLevel(int level)
    {
        if (CurrentLevel != level || !initialized)
        {
            if (!initialized) initialized = true;

            CurrentLevel = level;
            LoadStories(level, DataManager.Instance.jalnenixKeyInt.currentPageStory);
            PlayerPrefs.SetInt(key, level);
        }
    }

    /// <summary>
    /// Stores the page in both places first because TakeAPageByList reads currentPage. A page past
    /// the end of the list is empty: it hides every active pool item and leaves the nav buttons as
    /// they were.
    /// </summary>
    private void LoadStories(int lvl, int curPage = 1)
    {
        currentPage = curPage;
        DataManager.Instance.jalnenixKeyInt.currentPageStory = curPage;
        currentStoryList = APIRequest.instance.dataCategories.data[dataIndex].items[lvl].items;
        List<CategoryChildItem> vList = TakeAPageByList(currentStoryList);

        if (vList.Count > 0)
        {
            UpdateContent(vList);
        }
        else if (vList.Count == 0)
        {
            foreach (GameObject item in itemPool)
            {
                if (item.activeInHierarchy)
                {
                    item.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Moves one page either way without clamping. At the first and last page, SetTextPagesToLabel
    /// has hidden btnPrevious or btnNext.
    /// </summary>
    public void OnClickNext(bool isNext)
    {
        if (isNext)
        {
            LoadStories(CurrentLevel, currentPage + 1);
        }
        else
        {
            LoadStories(CurrentLevel, currentPage - 1);
        }
    }

    /// <summary>
    /// Skips maxPoolSize entries per earlier page. With 16 per page and 40 stories, page 3 skips 32
    /// and returns the last 8, while page 4 skips 48 and returns an empty list. The nav buttons are
    /// updated only when the page has items.
    /// </summary>
    private List<CategoryChildItem> TakeAPageByList(List<CategoryChildItem> inputList)
    {
        var inputSize = inputList.Count;

        int skip = maxPoolSize * (currentPage - 1);
        // If there are more to view, images won't get undefined
        if (skip < inputSize)
        {
            SetTextPagesToLabel(inputList);
            // If on the last page, then there may be fewer items than pool size, thus we need to check it
            return inputList.Skip(skip).Take(maxPoolSize).ToList();
        }

        return new List<CategoryChildItem>();
    }

    /// <summary>
    /// The page count is the ceiling of stories over page size, so 33 stories at 16 per page give 3
    /// pages. The first page shows only Next, the last only Previous, middle pages both, and a
    /// single page neither.
    /// </summary>
    private void SetTextPagesToLabel(List<CategoryChildItem> inputList)
    {
        var pagesCount = Mathf.CeilToInt((float)inputList.Count / maxPoolSize);
        if (pagesCount > 1)
        {
            if (currentPage == 1)
            {
                btnNext.SetActive(true);
                btnPrevious.SetActive(false);
                return;
            }

            if (currentPage == pagesCount)
            {
                btnNext.SetActive(false);
                btnPrevious.SetActive(true);
                return;
            }
            btnNext.SetActive(true);
            btnPrevious.SetActive(true);
        }
        else
        {
            btnNext.SetActive(false);
            btnPrevious.SetActive(false);
        }
    }

    /// <summary>
    /// Initializes the items of the story list and contain level-buttons
    /// </summary>
    public void InitItem(int type, int index)
    {
        // Reads the saved level again so that the value stored by the latest ShowLevel is used.
        if (PlayerPrefs.HasKey(key))
        {
            startLevel = PlayerPrefs.GetInt(key);
        }

        UsingFirebaseAnalytic.instance.JalnenixCategoryStoryList();
        dataIndex = index; //Cache to use later
        ctgType = type;
        // Cleared so the next ShowLevel loads even if CurrentLevel already equals the requested
        // level.
        initialized = false;
        levelButtonsParent.DestroyAllChildren();

        OnOffButtonsGroup levelButtonsGroup = levelButtonsParent.GetComponent<OnOffButtonsGroup>();

        List<CategoryTypeGroup> levelsInCategory = APIRequest.instance.dataCategories.data[index].items;
        if (levelsInCategory.Count > 0)
        {
            // One OnOffButtons slot per level, filled in level order. Each button's click switches
            // the group to that button, which the closure captures per iteration.
            levelButtonsGroup.elements = new OnOffButtons[levelsInCategory.Count];
            for (int i = 0; i < levelsInCategory.Count; i++)
            {
                var levelBtn = Instantiate(levelButtonPrefab, levelButtonsParent);

                levelBtn.GetComponent<LevelButton>().levelID = i;

                // Change the name in the button text
                levelBtn.GetComponentInChildren<TMP_Text>().text = "Box " + (i + 1);

                // Add the button to the OnOffButtonsGroup
                OnOffButtons onOff = levelBtn.GetComponent<OnOffButtons>();
                levelButtonsGroup.elements[i] = onOff;

                // Set the OnClick event for the buttons
                levelBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    levelButtonsGroup.Switch(onOff);
                });
            }

            // Moves each button to the sibling index equal to its level id, so
            // GetChild(startLevel) finds that level's button.
            for (int i = 0; i < levelButtonsParent.childCount; i++)
            {
                levelButtonsParent.GetChild(i).SetSiblingIndex(levelButtonsParent.GetChild(i).GetComponent<LevelButton>().levelID);
            }
            // Press the saved level's button to activate that level
            if (startLevel >= levelsInCategory.Count) startLevel = 0;
            // The line above resets a saved level beyond this category's level count to 0.
            // Invoking the click runs the group switch attached above. The stories load through
            // DelayLoadLevel 0.1 real seconds later.
            levelButtonsParent.GetChild(startLevel).GetComponent<Button>().onClick.Invoke();
            StartCoroutine(DelayLoadLevel(startLevel));
        }
    }

    /// <summary>
    /// Waits in unscaled time, so a time scale of 0 does not delay the load.
    /// </summary>
    private IEnumerator DelayLoadLevel(int level)
    {
        yield return new WaitForSecondsRealtime(0.1f);
        ShowLevel(level);
    }
    /// <summary>
    /// listStory never has more than maxPoolSize entries. Pool items are visited up to the larger
    /// of the new count and currentActivePool; the first new-count items get data and the rest are
    /// hidden. Going from 16 items to 5 sets up items 0 to 4 and hides 5 to 15. Going from 5 to 16
    /// sets up all 16: the first five in the first branch, the rest in the isBigger branch, which
    /// does the same work.
    /// </summary>
    private void UpdateContent(List<CategoryChildItem> listStory)
    {
        var isTheSameSize = listStory.Count == currentActivePool;
        var isBigger = listStory.Count > currentActivePool;

        int sizeToLoop;
        int sizeToSetUpData;

        if (isTheSameSize)
        {
            sizeToLoop = listStory.Count;
            sizeToSetUpData = sizeToLoop;
        }
        else if (isBigger)
        {
            sizeToLoop = listStory.Count;
            sizeToSetUpData = currentActivePool;
        }
        else
        {
            sizeToLoop = currentActivePool;
            sizeToSetUpData = listStory.Count;
        }

        for (var i = 0; i < sizeToLoop; i++)
        {
            GameObject item;
            CategoryChildItem icon;

            if (i < sizeToSetUpData)
            {
                item = itemPool[i];
                item.SetActive(true);
                icon = listStory[i];
                // The download URL uses the server's thumbnail path, while the cached file uses
                // the id-renamed name, so each story id maps to its own file. An unrecognized
                // extension keeps the original name.
                var path = LocalPathUtils.domain + icon.thumbnailPath;

     
                var localPath = Application.persistentDataPath + icon.thumbnailPath;
                string fn = CheckAndSetFileName(icon.thumbnailPath, icon.id);


                if (!string.IsNullOrEmpty(fn))
                {
                    localPath = Application.persistentDataPath + fn;
                }

                // Recorded before any download starts so SaveResourceFile can tell whether this
                // item still wants this file.
                thumbnailPaths[item] = localPath;
                if (File.Exists(localPath))
                {
                    // The old sprite's texture was created with new Texture2D, which Unity does
                    // not free on its own, so it is destroyed before being replaced.
                    if (item.GetComponent<ProceduralImage>().sprite != null) Destroy(item.GetComponent<ProceduralImage>().sprite.texture);
                    var thumbnailTexture = new Texture2D(1, 1);
                    thumbnailTexture.LoadImage(File.ReadAllBytes(localPath));
                    item.GetComponent<ProceduralImage>().sprite = thumbnailTexture.ToSprite();
                }
                else
                {
                    DownloadImage(path, localPath, item);
                }


                var s = item.GetComponent<StoryItem>();
                // Marked VIP when storyVip is "1" and the profile has fewer than one VIP class
                // day.
                var isVip = !string.IsNullOrEmpty(listStory[i].storyVip) && listStory[i].storyVip == "1" && DataManager.Instance.jalnenixKeyProfile.vipDayClass < 1;
                var isFinished = false;
                if(listStory[i].isFinish == 1 || IsFinishedStory(listStory[i].id))
                {
                    isFinished = true;
                }

                s.Init(i, listStory[i].id, ctgType, listStory[i].name, isVip, isFinished);

                // Reopens the detail panel for the story selected earlier. OnClickBackBtn resets
                // the selection to -1 so it no longer matches.
                if (s.idStory == DataManager.Instance.jalnenixCategoryConfig.idStorySelected)
                {
                    s.ShowDetailPanel();
                }
            }
            else if (isBigger)
            {
                item = itemPool[i];
                item.SetActive(true);
                icon = listStory[i];
                var path = LocalPathUtils.domain + icon.thumbnailPath;


                var localPath = Application.persistentDataPath + icon.thumbnailPath;
                string fn = CheckAndSetFileName(icon.thumbnailPath, icon.id);


                if (!string.IsNullOrEmpty(fn))
                {
                    localPath = Application.persistentDataPath + fn;
                }
                thumbnailPaths[item] = localPath;
                if (File.Exists(localPath))
                {
                    if (item.GetComponent<ProceduralImage>().sprite != null) Destroy(item.GetComponent<ProceduralImage>().sprite.texture);
                    var thumbnailTexture = new Texture2D(1, 1);
                    thumbnailTexture.LoadImage(File.ReadAllBytes(localPath));
                    item.GetComponent<ProceduralImage>().sprite = thumbnailTexture.ToSprite();
                }
                else
                {
                    DownloadImage(path, localPath, item);
                }


                var s = item.GetComponent<StoryItem>();
                var isVip = !string.IsNullOrEmpty(listStory[i].storyVip) && listStory[i].storyVip == "1" && DataManager.Instance.jalnenixKeyProfile.vipDayClass < 1;
                var isFinished = false;
                if (listStory[i].isFinish == 1 || IsFinishedStory(listStory[i].id))
                {
                    isFinished = true;
                }
                s.Init(i, listStory[i].id, ctgType, listStory[i].name, isVip, isFinished);

                if (s.idStory == DataManager.Instance.jalnenixCategoryConfig.idStorySelected)
                {
                    s.ShowDetailPanel();
                }
            }
            else
            {
                // Hides surplus items and destroys their thumbnail textures so hidden items hold
                // no image.
                itemPool[i].SetActive(false);
                if (itemPool[i].GetComponent<ProceduralImage>().sprite != null) Destroy(itemPool[i].GetComponent<ProceduralImage>().sprite.texture);
                itemPool[i].GetComponent<ProceduralImage>().sprite = null;
            }
        }

        // Saved for the comparison on the next page load.
        currentActivePool = listStory.Count;
    }

    private bool IsFinishedStory(int id)
    {
        return false;
    }

    private void DownloadImage(string url, string savePath, GameObject target)
    {
        StartCoroutine(SaveResourceFile(url, savePath, target));
    }

    /// <summary>
    /// DownloadHandlerFile writes the response straight into localPath. On success, the texture is
    /// applied only if the target's latest expected path is still this one; the saved file is kept
    /// either way. On a network or HTTP error, the handler is disposed and any partial file
    /// deleted, so a later visit downloads it again.
    /// </summary>
    IEnumerator SaveResourceFile(string url, string localPath, GameObject target)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.disposeDownloadHandlerOnDispose = true;
            www.downloadHandler = new DownloadHandlerFile(localPath);
            yield return www.SendWebRequest();

            if (!www.isNetworkError && !www.isHttpError)
            {
                if (!thumbnailPaths.ContainsKey(target) || thumbnailPaths[target] != localPath) yield break;
                if (target.GetComponent<ProceduralImage>().sprite != null) Destroy(target.GetComponent<ProceduralImage>().sprite.texture);
                var thumbnailTexture = new Texture2D(1, 1);
                thumbnailTexture.LoadImage(File.ReadAllBytes(localPath));
                target.GetComponent<ProceduralImage>().sprite = thumbnailTexture.ToSprite();
            }
            else
            {
                www.downloadHandler.Dispose();
                if (File.Exists(localPath)) File.Delete(localPath);
            }
        }
    }


    /// <summary>
    /// Same renaming as StoryDetailPanel's copy: "/t/thumb_1.png" with id 42 gives
    /// "/t/thumb_42.png". Any other extension gives an empty string, and UpdateContent then keeps
    /// the original name.
    /// </summary>
    private string CheckAndSetFileName(string path, int id)
    {
        var result = "";
        if (path.EndsWith(".png"))
        {
            // 1_thumbnail.png
            return path.Substring(0,path.Length - 5) + id.ToString() + ".png";
        }
        else if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + ".jpg";
        }

        return result;
    }


    /// <summary>
    /// Clears the recent-play category type and the selected story, so reopening the list does not
    /// auto-open a detail panel. It then updates the category buttons and hides this list.
    /// </summary>
    public void OnClickBackBtn()
    {
        CategoryTabRecentPlay.categoryType = -1;
        DataManager.Instance.jalnenixCategoryConfig.idStorySelected = -1;
        DataManager.Instance.jalnenixCategoryConfig.addCountBackCategory(false);
        CategoryManager.Instance.CheckShowButton();
        gameObject.SetActive(false);
    }
}
