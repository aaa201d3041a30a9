/*
 * Fills the story panel from the category with categoryType 2, showing the stories of one level
 * group chosen by tab. The selected level is read from PlayerPrefs in Awake and written back on
 * every tab change, so it survives restarts. Listing deactivates every grid child, grows a pool of
 * story items to the list size, and calls Init on the first items in order. Deactivation must come
 * first, because story items draw only in OnEnable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoryPanelController : MonoBehaviour
{
    private CategoryBase currentStoryData;

    /// <summary>
    /// This is the PlayerPrefs key for the selected level; changing it loses every stored choice.
    /// </summary>
    private readonly String key = "currentIndexLevelOfCategoryStory";
    private Int32 startLevel = 0;

    private CategoriesManager categoriesManager;

    [SerializeField]
    private Transform storyGridLayout;

    [SerializeField]
    private GameObject storyPrefab;

    [SerializeField]
    private GameObject moreInfoPanel;

    [SerializeField]
    private List<Class_StoryLevelButton> tab;

    private List<GameObject> itemPool;

    private void Awake()
    {
        categoriesManager = GetComponentInParent<CategoriesManager>();

        if (PlayerPrefs.HasKey(key))
        {
            startLevel = PlayerPrefs.GetInt(key);
        }

        itemPool = new List<GameObject>();
    }

    private void Start()
    {
        RegisterAction();
    }

    private void OnDestroy()
    {
        itemPool.Clear();
        itemPool = null;
    }

    public void InitStoryPanel()
    {
        gameObject.SetActive(true);

        categoriesManager.OnShowBottomMenu(false);

        currentStoryData = APIRequest.instance.dataCategories.data.FirstOrDefault(x => x.categoryType == 2);

        if (null != currentStoryData)
        {
            if (currentStoryData.items != null && currentStoryData.items.Count > 0)
            {
                GetStoryListByLevel();
            }
        }
    }

    private void GetStoryListByLevel()
    {
        int minLevel = 0;
        int maxLevel = currentStoryData.items.Count;

        // A stored level past the current groups, for example 3 when only 2 groups exist, lists
        // nothing and leaves the grid and tabs as they were.
        if (startLevel >= minLevel && startLevel < maxLevel)
        {
            UpdateContent(currentStoryData.items[startLevel].items);
        }
    }

    private void UpdateContent(List<CategoryChildItem> listStory)
    {
        ClearStoryItems();

        SetTabStatus();

        if (listStory != null && listStory.Count > 0)
        {
            int totalItem = listStory.Count;
            GetItemFromPooling(totalItem);

            for (int i = 0; i < totalItem; i++)
            {
                itemPool[i].GetComponent<Class_CategoryStoryItem>().Init(i, listStory[i]);
            }
        }
    }

    private void GetItemFromPooling(int sizeOfItems)
    {        
        if (null != itemPool && itemPool.Count >= 0)
        {
            // With 4 pooled items and 6 stories, 2 more are created; with 3 stories, the fourth
            // item stays hidden.
            if (sizeOfItems > 0 && sizeOfItems > itemPool.Count)
            {
                int totalItemNeedToCreate = sizeOfItems - itemPool.Count;
                GameObject storyItem;

                for (int i = 0; i < totalItemNeedToCreate; i++)
                {
                    storyItem = GameObject.Instantiate(storyPrefab, storyGridLayout);

                    itemPool.Add(storyItem);
                }
            }
        }
    }

    private void ClearStoryItems()
    {
        if (null != storyGridLayout && storyGridLayout.childCount > 0)
        {
            foreach (Transform storyItem in storyGridLayout)
            {
                storyItem.gameObject.SetActive(false);                                
            }
        }
    }

    private void RegisterAction()
    {
        if (tab != null && tab.Count > 0)
        {
            foreach (var itemButton in tab)
            {
                itemButton.RegisterAction(OnClickLevelButton); 
            }
        }
    }

    private void OnClickLevelButton(int index)
    {        
        if(startLevel != index)
        {
            startLevel = index;

            // The level is saved at once, so the next Awake restores it.
            PlayerPrefs.SetInt(key, startLevel);

            GetStoryListByLevel();
        }
    }

    private void SetTabStatus()
    {
        // The selected level's tab gets alpha 0 and the rest get alpha 1; a level with no tab
        // leaves all tabs unchanged.
        if (startLevel < tab.Count)
        {
            for (int i = 0; i < tab.Count; i++)
            {
                if (i == startLevel)
                {
                    tab[i].SetHideCurrent();
                }
                else
                {
                    tab[i].ResetToDefault();
                }               
            }
        }
    }

    public void OnClickDetail()
    {
        moreInfoPanel?.SetActive(true);
    }

    public void OnClickBackBtn()
    {
        // The closing order is the same as in the song panel, and both panels record the same
        // value with addBackCategory.
        CategoriesData.addBackCategory(1);

        this.gameObject.SetActive(false);

        categoriesManager?.ShowCategoryBuyVipPopup();
        categoriesManager?.ChangeCameraBGColor(Open_Category.NONE);
        categoriesManager?.OnShowBottomMenu(true);
    }
}
