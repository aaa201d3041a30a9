/*
 * Builds the grid for the game category, one page per tab, and remembers the selected tab across
 * sessions in PlayerPrefs. InitGamePanel finds the category whose type is GAME, decides whether
 * the tab bar is needed and fills the grid for currentIndex. A tab click changes currentIndex,
 * saves it and refills the grid. Grid items come from a pool that only grows: each refill
 * deactivates every grid child, instantiates extra items if the list is longer than the pool, then
 * calls Init on the first items, which reactivates them.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class GamePanelController : MonoBehaviour
{
    private CategoryBase currentGameData;
    private CategoriesManager categoriesManager;

    [SerializeField] private Transform gameGridLayout;
    [SerializeField] private GameObject gamePrefab;
    [SerializeField] private TMP_Text numberPlay;

    [SerializeField] private GameObject tabParent;
    [SerializeField] private GameObject objNumPlay;

    /// <summary>
    /// Defaults to the first tab when no value has been saved.
    /// </summary>
    int currentIndex;
    readonly string key = "currentIndexOfCategoryGame";
    /// <summary>
    /// Holds every instantiated grid item; entries are reused in order and never removed while the
    /// panel lives.
    /// </summary>
    private List<GameObject> itemPool;
    [SerializeField] private List<Class_StoryLevelButton> tab = new List<Class_StoryLevelButton>();
    private void Awake()
    {
        categoriesManager = GetComponentInParent<CategoriesManager>();
        if (PlayerPrefs.HasKey(key))
        {
            currentIndex = PlayerPrefs.GetInt(key, 0);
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
    public void InitGamePanel()
    {
        gameObject.SetActive(true);
        ShowNumberGameCanPlay();
        categoriesManager.OnShowBottomMenu(false);
        currentGameData = APIRequest.instance.dataCategories.data.FirstOrDefault(x => x.categoryType == (int)Open_Category.GAME);
        if (currentGameData != null && currentGameData.items != null && currentGameData.items.Count > 0)
        {
            CheckShowTabs();
            GetGameListByIndex();
        }
    }
    private void GetGameListByIndex()
    {
        int total = currentGameData.items.Count;
        // A saved index outside the current number of tabs leaves the grid untouched.
        if (currentIndex >= 0 && currentIndex < total)
        {
            UpdateContent(currentGameData.items[currentIndex].items);
        }
    }
    private void UpdateContent(List<CategoryChildItem> listGame)
    {

        // Deactivating first is what makes Init's SetActive(true) trigger OnEnable on reused
        // items; items beyond the new list length stay hidden.
        ClearGameItems();
        SetTabStatus();
        if (listGame != null && listGame.Count > 0)
        {
            int numberOfGames = listGame.Count;
            GetItemFromPooling(numberOfGames);

            for (int i = 0; i < numberOfGames; i++)
            {
                itemPool[i].GetComponent<Class_CategoryGameItem>().Init(listGame[i]);
            }
        }
    }
    private void GetItemFromPooling(int sizeOfItems)
    {
        // Example: with 4 pooled items and 6 games, 2 are instantiated; with 3 games none are, and
        // the fourth pooled item stays inactive.
        if (itemPool != null && itemPool.Count >= 0 && sizeOfItems > 0 && sizeOfItems > itemPool.Count)
        {
            int range = sizeOfItems - itemPool.Count;
            for (int i = 0; i < range; i++)
            {
                GameObject tmpGame_ = GameObject.Instantiate(gamePrefab, gameGridLayout);
                itemPool.Add(tmpGame_);
            }
        }
    }
    private void ClearGameItems()
    {
        if (gameGridLayout && gameGridLayout.childCount > 0)
        {
            foreach (Transform child in gameGridLayout)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
    private void RegisterAction()
    {
        if (tab != null && tab.Count > 0)
        {
            foreach (var itemTab in tab)
            {
                itemTab.RegisterAction(OnClickTypeButton);
            }
        }
    }
    private void OnClickTypeButton(int index)
    {
        // Clicking the tab that is already selected does nothing, so the grid is not rebuilt.
        if (currentIndex != index)
        {
            currentIndex = index;
            PlayerPrefs.SetInt(key, currentIndex);
            GetGameListByIndex();
        }

    }
    private void SetTabStatus()
    {
        // This is skipped when the index has no matching tab; otherwise the selected tab gets
        // SetHideCurrent and all others get ResetToDefault.
        if (currentIndex < tab.Count)
        {
            for (int i = 0; i < tab.Count; i++)
            {
                if (i == currentIndex)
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
    private void CheckShowTabs()
    {
       if(CanHideTabs())
        {
            tabParent.SetActive(false);
        }
    }
    /// <summary>
    /// Returns false only when the first tab and at least one later tab both contain games. Every
    /// other case, including an empty first tab, hides the bar, so a single populated tab is shown
    /// without tabs.
    /// </summary>
    private bool CanHideTabs()
    {
        var total = currentGameData.items.Count;
        if(total == 1 && currentGameData.items[0].items != null && currentGameData.items[0].items.Count > 0)
        {
            return true;
        }
        else if (total > 1 && currentGameData.items[0].items != null && currentGameData.items[0].items.Count > 0)
        {
            for(int i = 1; i < total; i++)
            {
                if (currentGameData.items[i].items != null && currentGameData.items[i].items.Count > 0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void ShowNumberGameCanPlay()
    {
        // VIP classes hide the play counter; other classes show the count string from
        // CategoriesData.
        if (Define.isVipClass())
        {
            objNumPlay.SetActive(false);
            return;
        }
        string numberGame = CategoriesData.GetCategoryNumberString();
        numberPlay.text = numberGame;
    }

    public void OnClickBackBtn()
    {
        // Restores the category screen in order: records the back step, hides this panel, then
        // lets the manager show its VIP popup, reset the camera colour and bring back the bottom
        // menu.
        CategoriesData.addBackCategory(1);
        this.gameObject.SetActive(false);
        categoriesManager?.ShowCategoryBuyVipPopup();
        categoriesManager?.ChangeCameraBGColor(Open_Category.NONE);
        categoriesManager?.OnShowBottomMenu(true);
    }
}
