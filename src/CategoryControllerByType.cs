/*
 * Shows up to two horizontal rows of category items, six per page, taken from the first two groups
 * at APIRequest.instance.dataCategories.data[index]. Awake builds two fixed pools of six item
 * prefabs, one per row content. InitItem hides every child and fills both rows from page 1. The
 * next and previous handlers hide a row's pool and refill it with the neighbouring page.
 * SetStatusNextPrevButton shows only the arrows that lead to an existing page.
 * SetItemStatusInLocal later marks items whose id is in CategoryPointData.idStepCompleted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CategoryControllerByType : MonoBehaviour
{
    /// <summary>
    /// Page size and pool size are the same, so a page of at most six items always fits the pooled
    /// objects.
    /// </summary>
    readonly int pageSize = 6;
    /// <summary>
    /// Page numbers are 1-based. TakeAPageByList reads these fields, so they are set before each
    /// page is taken.
    /// </summary>
    int currentPage1stList = 1;
    int currentPage2ndList = 1;
    int categoryType;

    public List<ScrollRect> listChildScrollHor;
    public GameObject itemVideoAndStory;
    public GameObject contentReal1st;
    public GameObject contentReal2nd;
    public GameObject itemNext1st;
    public GameObject itemPrevious1st;
    public GameObject itemNext2nd;
    public GameObject itemPrevious2nd;

    List<GameObject> itemPool1st;
    List<GameObject> itemPool2nd;
    List<CategoryTypeGroup> listTypeGroup;

    /// <summary>
    /// Pooled items start inactive; the fill methods activate only as many as the current page
    /// holds.
    /// </summary>
    private void Awake()
    {
        itemPool1st = new List<GameObject>();
        for (int i = 0; i < pageSize; i++)
        {
            GameObject temp = Instantiate(itemVideoAndStory, contentReal1st.transform);
            itemPool1st.Add(temp);
            temp.SetActive(false);
        }

        itemPool2nd = new List<GameObject>();
        for (int i = 0; i < pageSize; i++)
        {
            GameObject temp = Instantiate(itemVideoAndStory, contentReal2nd.transform);
            itemPool2nd.Add(temp);
            temp.SetActive(false);
        }
    }

    public void InitItem(int type, int index)
    {
        ClearOldItems();
        SetItemToShow(type, index);
    }

    void SetItemToShow(int type, int index)
    {
        // Rows are filled only for groups that exist and have items; a third group onwards is
        // ignored.
        listTypeGroup = APIRequest.instance.dataCategories.data[index].items;
        categoryType = type;
        if (listTypeGroup.Count > 0 && listTypeGroup[0].items.Count > 0)
        {
            listChildScrollHor[0].gameObject.SetActive(true);
            // Child 0 of the row must hold a TMP_Text, which receives the group name.
            listChildScrollHor[0].transform.GetChild(0).GetComponent<TMP_Text>().text = listTypeGroup[0].categoryName;
            Set1stListItemsToShow(listTypeGroup[0], 1);
        }
        if (listTypeGroup.Count > 1 && listTypeGroup[1].items.Count > 0)
        {
            listChildScrollHor[1].gameObject.SetActive(true);
            listChildScrollHor[1].transform.GetChild(0).GetComponent<TMP_Text>().text = listTypeGroup[1].categoryName;
            Set2ndListItemsToShow(listTypeGroup[1], 1);
        }
    }

    void Set1stListItemsToShow(CategoryTypeGroup group1st, int curPage1stList)
    {
        if (group1st.items.Count > 0)
        {
            // Stored before TakeAPageByList, which reads currentPage1stList to compute the skip.
            currentPage1stList = curPage1stList;
            List<CategoryChildItem> listTake1st = TakeAPageByList(0, group1st.items);
            for (int i = 0; i < listTake1st.Count; i++)
            {
                GameObject go = itemPool1st[i];
                CategoryItem cItem = go.GetComponent<CategoryItem>();

                cItem.categoryId = group1st.categoryId;
                cItem.id = listTake1st[i].id;
                cItem.urlImg = listTake1st[i].thumbnailPath;
                cItem.itemName = listTake1st[i].name;
                cItem.ctgType = categoryType;
                cItem.ctgStatus = listTake1st[i].status;
                if (categoryType == 1)
                {
                    cItem.duration = listTake1st[i].duration;
                }

                go.SetActive(true);
                cItem.FillData();
            }
            
            // The layout is rebuilt at once so the content size fits the new page before the row
            // scrolls back to its left edge.
            LayoutRebuilder.ForceRebuildLayoutImmediate(listChildScrollHor[0].content);
            listChildScrollHor[0].horizontalNormalizedPosition = 0;
        }
    }

    void Set2ndListItemsToShow(CategoryTypeGroup group2nd, int curPage2ndList)
    {
        if (group2nd.items.Count > 0)
        {
            // Mirrors the first row, using the second pool, the second page field and scroll row
            // 1.
            currentPage2ndList = curPage2ndList;
            List<CategoryChildItem> listTake2nd = TakeAPageByList(1, group2nd.items);
            for (int i = 0; i < listTake2nd.Count; i++)
            {
                GameObject go = itemPool2nd[i];
                CategoryItem cItem = go.GetComponent<CategoryItem>();

                cItem.categoryId = group2nd.categoryId;
                cItem.id = listTake2nd[i].id;
                cItem.urlImg = listTake2nd[i].thumbnailPath;
                cItem.itemName = listTake2nd[i].name;
                cItem.ctgType = categoryType;
                cItem.ctgStatus = listTake2nd[i].status;
                if(categoryType == 1)
                    cItem.duration = listTake2nd[i].duration;

                go.SetActive(true);
                cItem.FillData();
            }
            
            LayoutRebuilder.ForceRebuildLayoutImmediate(listChildScrollHor[1].content);
            listChildScrollHor[1].horizontalNormalizedPosition = 0;
        }
    }

    List<CategoryChildItem> TakeAPageByList(int listType, List<CategoryChildItem> inputList)
    {
        int count = inputList.Count;
        int currentPage = listType == 0 ? currentPage1stList : currentPage2ndList;
        // Example: with 14 items, page 3 skips 12 and takes 2. Page 4 skips 18, which is not below
        // 14, so an empty list returns and the arrows stay as they were.
        int amountSkip = pageSize * (currentPage - 1);
        if (amountSkip < count)
        {
            SetStatusNextPrevButton(listType, inputList);
            // Page 0 would give a skip of -6, which Skip treats as 0, returning the first page.
            return inputList.Skip(amountSkip).Take(pageSize).ToList();
        }
        else
            return new List<CategoryChildItem>();
    }

    void SetStatusNextPrevButton(int listType, List<CategoryChildItem> inputList)
    {
        // Example: 14 items give ceil(14 / 6) = 3 pages. Page 1 shows next only, page 3 shows
        // previous only, page 2 shows both, and a single page hides both.
        int maxPage = Mathf.CeilToInt((float)inputList.Count / pageSize);
        if (listType == 0)
        {
            if (maxPage > 1)
            {
                if (currentPage1stList == 1)
                {
                    itemNext1st.SetActive(true);
                    itemPrevious1st.SetActive(false);
                }
                else if (currentPage1stList == maxPage)
                {
                    itemNext1st.SetActive(false);
                    itemPrevious1st.SetActive(true);
                }
                else
                {
                    itemNext1st.SetActive(true);
                    itemPrevious1st.SetActive(true);
                }
            }
            else
            {
                itemNext1st.SetActive(false);
                itemPrevious1st.SetActive(false);
            }

        }
        else
        {
            if (maxPage > 1)
            {
                if (currentPage2ndList == 1)
                {
                    itemNext2nd.SetActive(true);
                    itemPrevious2nd.SetActive(false);
                }
                else if (currentPage2ndList == maxPage)
                {
                    itemNext2nd.SetActive(false);
                    itemPrevious2nd.SetActive(true);
                }
                else
                {
                    itemNext2nd.SetActive(true);
                    itemPrevious2nd.SetActive(true);
                }
            }
            else
            {
                itemNext2nd.SetActive(false);
                itemPrevious2nd.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides every child of both content objects, which includes all pooled items, without
    /// destroying them.
    /// </summary>
    void ClearOldItems()
    {
        //Clear content real
        if (contentReal1st.transform.childCount > 0)
        {
            foreach (Transform child in contentReal1st.transform)
            {
                child.gameObject.SetActive(false);
            }
        }
        if (contentReal2nd.transform.childCount > 0)
        {
            foreach (Transform child in contentReal2nd.transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides all six pooled items of the first row before a page change refills it.
    /// </summary>
    void Clear1stPool()
    {
        foreach (GameObject item in itemPool1st)
        {
            item.SetActive(false);
        }
    }

    void Clear2ndPool()
    {
        foreach (GameObject item in itemPool2nd)
        {
            item.SetActive(false);
        }
    }

    public void SetItemStatusInLocal()
    {
        // Every child of each row's content must carry a CategoryItem, as the id is read without a
        // null check.
        foreach (ScrollRect sr in listChildScrollHor)
        {
            if(sr.content.childCount > 0)
            {
                foreach (Transform child in sr.content.transform)
                {
                    int idStep = child.GetComponent<CategoryItem>().id;
                    // An id of -1 is skipped; other ids found in idStepCompleted switch the item's
                    // sprite.
                    if (idStep != -1 && CategoryPointData.idStepCompleted.Exists(x => x == idStep))
                    {
                        child.GetComponent<CategoryItem>().ChangeSpriteStatus();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves one page either way with no bounds check of its own; the limits come from which arrows
    /// SetStatusNextPrevButton left active.
    /// </summary>
    public void OnClickNext_1st(bool isNext)
    {
        Clear1stPool();
        if (isNext)
        {
            Set1stListItemsToShow(listTypeGroup[0], currentPage1stList + 1);
        }
        else
        {
            Set1stListItemsToShow(listTypeGroup[0], currentPage1stList - 1);
        }
    }

    /// <summary>
    /// Same as OnClickNext_1st, but for the second row and group 1.
    /// </summary>
    public void OnClickNext_2nd(bool isNext)
    {
        Clear2ndPool();
        if (isNext)
        {
            Set2ndListItemsToShow(listTypeGroup[1], currentPage2ndList + 1);
        }
        else
        {
            Set2ndListItemsToShow(listTypeGroup[1], currentPage2ndList - 1);
        }
    }

    /// <summary>
    /// Resets the recent-play category type to -1, records a back step with false, refreshes the
    /// manager's buttons and hides this view.
    /// </summary>
    public void OnClickBackBtn()
    {
        CategoryTabRecentPlay.categoryType = -1;
        DataManager.Instance.jalnenixCategoryConfig.addCountBackCategory(false);
        CategoryManager.Instance.CheckShowButton();
        gameObject.SetActive(false);
    }
}
