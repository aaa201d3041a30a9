/*
 * Fills the song panel from the category with categoryType 1, whose groups each hold a song list
 * and map to one tab by index. InitSongPanel shows the panel, decides whether the tabs appear, and
 * then lists the selected group; tab clicks only relist. Listing deactivates every grid child,
 * grows a pool of song items to the list size, and calls Init on the first items in order, which
 * activates them. Extra pool items stay hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SongPanelController : MonoBehaviour
{
    private CategoryBase currentSongData;

    private CategoriesManager categoriesManager;
    
    [SerializeField]
    private Transform songGridLayout;

    [SerializeField]
    private GameObject songPrefab;

    [SerializeField]
    private GameObject tabParent;

    [SerializeField]
    private RectTransform _rectContent;

    private int currentIndex = 0;

    [SerializeField]
    private List<Class_StoryLevelButton> tab;

    /// <summary>
    /// Pool items are children of songGridLayout and are never destroyed here; the list only grows
    /// to the largest song count shown.
    /// </summary>
    private List<GameObject> itemPool;

    private void Awake()
    {
        categoriesManager = GetComponentInParent<CategoriesManager>();
        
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

    public void InitSongPanel()
    {
        gameObject.SetActive(true);

        categoriesManager.OnShowBottomMenu(false);

        // A missing category, or one without groups, leaves the panel shown with whatever items it
        // had before.
        currentSongData = APIRequest.instance.dataCategories.data.FirstOrDefault(x => x.categoryType == 1);

        if (null != currentSongData)
        {
            if (currentSongData.items != null && currentSongData.items.Count > 0)
            {
                // Tab visibility is decided only here, so later tab clicks don't re-run it.
                CheckShowTabs();

                GetSongListByIndex();
            }
        }
    }

    private void GetSongListByIndex()
    {        
        int maxIndex = currentSongData.items.Count;

        // An index past the groups, such as a tab with no matching group, changes nothing, not
        // even the tab highlight.
        if (currentIndex >= 0 && currentIndex < maxIndex)
        {
            UpdateContent(currentSongData.items[currentIndex].items);
        }
    }

    private void UpdateContent(List<CategoryChildItem> listSong)
    {
        ClearSongItems();

        SetTabStatus();

        if (listSong != null && listSong.Count > 0)
        {
            int totalItem = listSong.Count;
            GetItemFromPooling(totalItem);

            for (int i = 0; i < totalItem; i++)
            {
                itemPool[i].GetComponent<Class_CategorySongItem>().Init(listSong[i]);
            }
        }
    }

    private void GetItemFromPooling(int sizeOfItems)
    {
        if (null != itemPool && itemPool.Count >= 0)
        {
            // A pool of 3 with 5 songs creates 2 items. With 2 songs it creates none, and the last
            // pool item stays inactive.
            if (sizeOfItems > 0 && sizeOfItems > itemPool.Count)
            {
                int totalItemNeedToCreate = sizeOfItems - itemPool.Count;
                GameObject songItem;

                for (int i = 0; i < totalItemNeedToCreate; i++)
                {
                    songItem = GameObject.Instantiate(songPrefab, songGridLayout);

                    itemPool.Add(songItem);
                }
            }
        }
    }

    private void ClearSongItems()
    {
        if (null != songGridLayout && songGridLayout.childCount > 0)
        {
            // All children are deactivated, not only pool items, so every object under the grid is
            // hidden.
            foreach (Transform songItem in songGridLayout)
            {
                songItem.gameObject.SetActive(false);
            }
        }
    }

    private void RegisterAction()
    {
        if (tab != null && tab.Count > 0)
        {
            foreach (var itemButton in tab)
            {
                itemButton.RegisterAction(OnClickTypeButton);
            }
        }
    }

    private void OnClickTypeButton(int index)
    {
        if (currentIndex != index)
        {
            currentIndex = index;

            GetSongListByIndex();
        }
    }

    private void SetTabStatus()
    {
        // The selected tab gets alpha 0 and all others get alpha 1; nothing changes when the index
        // has no tab.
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
        if (CanHideTabs())
        {
            tabParent.SetActive(false);

            // When the tabs are hidden, the content's top edge moves up to 110 units below its
            // parent's top instead of 200.
            _rectContent.offsetMax = new Vector2(0, -110f);
        }
        else
        {
            tabParent.SetActive(true);

            _rectContent.offsetMax = new Vector2(0, -200f);
        }
    }

    /// <summary>
    /// Only the first group being non-empty hides tabs; a single empty group also hides them. With
    /// more groups, tabs stay when another group has items or a later tab is selected.
    /// </summary>
    private bool CanHideTabs()
    {
        int numOfItem = currentSongData.items.Count;

        if (numOfItem == 1)
        {
            // có 1 dòng data duy nhất
            if (currentSongData.items[0].items != null && currentSongData.items[0].items.Count > 0)
            {
                // phần tử đầu tiên phải có data
                return true;
            }
        }
        else if (numOfItem > 1)
        {
            // có hơn 1 dòng data            
            if (currentIndex == 0)
            {
                // Groups of 5, 0 and 3 songs with tab 0 selected find songs in group 2, so the
                // tabs stay; groups of 5, 0 and 0 hide them.
                for (int i = 1; i < numOfItem; i++)
                {
                    // kiểm tra có các dòng data nào còn lại có data không
                    if (currentSongData.items[i].items != null && currentSongData.items[i].items.Count > 0)
                    {
                        // nếu có bất kì dòng nào có data thì hiện tab
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    public void OnClickBackBtn()
    {
        // The order is: record the back step, hide this panel, then restore the manager's popup,
        // camera color and bottom menu. The null checks skip the manager calls when no parent was
        // found.
        CategoriesData.addBackCategory(1);

        this.gameObject.SetActive(false);

        categoriesManager?.ShowCategoryBuyVipPopup();
        categoriesManager?.ChangeCameraBGColor(Open_Category.NONE);
        categoriesManager?.OnShowBottomMenu(true);
    }
}
