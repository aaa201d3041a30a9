/*
 * Builds the paged detail list for one category type: types 1 and 2 go into a common scroll view,
 * type 3 into a games scroll view. InitItem clears old items, filters the shared category data to
 * entries whose unit appears in the user's unit points for the current level, cuts out a page of
 * twenty and instantiates one item per entry. It then reports the shown list panel to the parent
 * CategoryManager. Arrows and a page label are set while paging, OnClickNextDetail re-runs
 * InitItem with a neighbouring page, and OnClickBack returns to the default list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelCategoryDetailListController : MonoBehaviour
{
    public TMP_Text title;
    public ScrollRect scrollViewCommon;
    public ScrollRect scrollViewGame;
    public GameObject itemCommon;
    public GameObject itemGame;

    public GameObject contentRealCommon;
    public GameObject contentRealGame;

    public GameObject itemNextCommon;
    public GameObject itemPreviousCommon;

    public GameObject itemNextGames;
    public GameObject itemPreviousGames;

    public TMP_Text txtPage;

    /// <summary>
    /// Type, name and page are remembered from the last successful load so paging and back
    /// navigation reuse them; the type is -1 until then.
    /// </summary>
    int categoryType = -1;
    string categoryName = "";
    /// <summary>
    /// Items per page; page numbers start at 1.
    /// </summary>
    readonly int pageSize = 20;
    int currentPage = 1;
    CategoryManager categoryManager;

    private void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }

    /// <summary>
    /// Old children are destroyed and arrows hidden first, so every call starts from an empty view.
    /// </summary>
    public void InitItem(int type, string name, int curPage)
    {
        CleanItems();
        InstantiateListItem1(type, name, curPage);
    }
    /// <summary>
    /// Does nothing when the shared category data is null or empty, leaving the view as CleanItems
    /// left it.
    /// </summary>
    void InstantiateListItem1(int type, string name, int curPage)
    {
        if (APIRequest.instance.categoryDataList.data != null && APIRequest.instance.categoryDataList.data.Count > 0)
        {
            this.gameObject.SetActive(true);

            // These must be set before FilterByUnitCompleted, which reads categoryType and,
            // through TakeAPageByList, currentPage.
            categoryType = type;
            currentPage = curPage;
            categoryName = name;

            // An empty name keeps whatever title is already shown.
            if (!string.IsNullOrEmpty(categoryName))
            {
                title.text = categoryName;
            }

            GetComponentInParent<CategoryManager>().listDefault.gameObject.SetActive(false);

            // Any other type leaves both scroll views as they were, and its items then go into the
            // common content.
            if (type == 1 || type == 2)
            {
                scrollViewCommon.gameObject.SetActive(true);
                scrollViewGame.gameObject.SetActive(false);
            }
            else if (type == 3)
            {
                scrollViewCommon.gameObject.SetActive(false);
                scrollViewGame.gameObject.SetActive(true);
            }

            var data = FilterByUnitCompleted();
            // Index 0 is always flagged to use the present image; with more than three items two
            // more are drawn, e.g. 6 items gives two distinct picks from 1 to 6.
            var randomIndex = new List<int>() { 0 };

            if (data.Count > 3)
            {
                randomIndex.AddRange(GetListIndexRandom(1, data.Count));
            }

            for (int i = 0; i < data.Count; i++)
            {
                GameObject obj;
                if (type == 3)
                {
                    obj = Instantiate(itemGame, contentRealGame.transform);
                }
                else
                {
                    obj = Instantiate(itemCommon, contentRealCommon.transform);
                }

                // Indices count within the current page, not within the whole filtered list.
                if (randomIndex.IndexOf(i) != -1)
                {
                    obj.GetComponent<CategoryItem>().isUsingPresentImage = true;
                }

                obj.GetComponent<CategoryItem>().id = data[i].id;
                obj.GetComponent<CategoryItem>().urlImg = data[i].thumbnailPath;
                obj.GetComponent<CategoryItem>().itemName = data[i].name;
                obj.GetComponent<CategoryItem>().ctgType = data[i].categoryType;
                obj.GetComponent<CategoryItem>().ctgStatus = data[i].status;
                // Duration is copied only for type 1 items.
                if (type == 1)
                {
                    obj.GetComponent<CategoryItem>().duration = data[i].duration;
                }
            }

            if (type == 1 || type == 2)
            {
                // Rebuilds layout at once so the content size matches the new children.
                LayoutRebuilder.ForceRebuildLayoutImmediate(scrollViewCommon.content);
            }
            else if (type == 3)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(scrollViewGame.content);
            }

            // Types outside 1 to 3 leave the manager's panel state unchanged.
            if (type == 1)
            {
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListVideo;
            }
            if (type == 2)
            {
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListStory;
            }
            if (type == 3)
            {
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListGames;
            }
        }
    }
    /// <summary>
    /// Shuffles a run of max consecutive integers starting at min by random sort keys and keeps the
    /// first two, so the two results are distinct; a new System.Random is created on each call.
    /// </summary>
    List<int> GetListIndexRandom(int min, int max)
    {
        System.Random rnd = new();
        var normal = Enumerable.Range(min, max).OrderBy(x => rnd.Next()).Take(2);
        return normal.ToList();
    }

    /// <summary>
    /// Rebuilds the list for the next or previous page with the stored type and name;
    /// SetTextPagesToLabel only shows the arrow for a page that exists.
    /// </summary>
    public void OnClickNextDetail(bool isNext)
    {
        if (isNext)
        {
            InitItem(categoryType, categoryName, currentPage + 1);
        }
        else
        {
            InitItem(categoryType, categoryName, currentPage - 1);
        }
    }

    /// <summary>
    /// Shows the default list again, hides this panel, maps the stored type to its main-panel
    /// state, then sets _IsUpdateStatusInPanel on the manager.
    /// </summary>
    public void OnClickBack()
    {
        {
            categoryManager.listDefault.gameObject.SetActive(true);
        }

        this.gameObject.SetActive(false);
        if (categoryType == 1)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainVideo;
        }
        if (categoryType == 2)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainStory;
        }
        if (categoryType == 3)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
        }
        categoryManager._IsUpdateStatusInPanel = true;
    }
    /// <summary>
    /// Destroys every item in both content areas and hides both arrow pairs and the page label;
    /// Unity removes destroyed objects at the end of the frame.
    /// </summary>
    void CleanItems()
    {
        if (contentRealCommon.transform.childCount > 0)
        {
            foreach (Transform obj in contentRealCommon.transform)
            {
                Destroy(obj.gameObject);
            }
        }
        itemNextCommon.SetActive(false);
        itemPreviousCommon.SetActive(false);

        if (contentRealGame.transform.childCount > 0)
        {
            foreach (Transform obj in contentRealGame.transform)
            {
                Destroy(obj.gameObject);
            }
        }
        itemNextGames.SetActive(false);
        itemPreviousGames.SetActive(false);
        txtPage.gameObject.SetActive(false);
    }
    /// <summary>
    /// Unit points come from the user profile for the current level id. Types 1 and 2 match an
    /// entry by cateUnitId, type 3 by its own id. With null or empty unit points, or any other
    /// type, an empty list is returned and no page controls are set.
    /// </summary>
    List<CategoryChildItem> FilterByUnitCompleted()
    {
        Dictionary<string, object> unitPoints = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].unitPoints;
        List<CategoryChildItem> result = new();

        if (unitPoints != null && unitPoints.Count > 0)
        {
            if (categoryType == 1 || categoryType == 2)
            {
                foreach (CategoryChildItem item in APIRequest.instance.categoryDataList.data)
                {
                    if (unitPoints.ContainsKey(item.cateUnitId.ToString()))
                    {
                        result.Add(item);
                    }
                }
                return TakeAPageByList(result);
            }
            else if (categoryType == 3)
            {
                foreach (CategoryChildItem item in APIRequest.instance.categoryDataList.data)
                {
                    if (unitPoints.ContainsKey(item.id.ToString()))
                    {
                        result.Add(item);
                    }
                }
                return TakeAPageByList(result);
            }
        }
        return result;
    }

    /// <summary>
    /// Example with 45 matches: page 1 skips 0 and takes 20, page 3 skips 40 and takes 5, page 4
    /// skips 60 and returns an empty list without touching the page controls.
    /// </summary>
    List<CategoryChildItem> TakeAPageByList(List<CategoryChildItem> inputList)
    {
        int totalList = inputList.Count;
        int skipItems = pageSize * (currentPage - 1);
        if (skipItems < totalList)
        {
            SetTextPagesToLabel(inputList);
            return inputList.Skip(skipItems).Take(pageSize).ToList();
        }
        return new List<CategoryChildItem>();
    }
    void SetTextPagesToLabel(List<CategoryChildItem> inputList)
    {
        // Rounds up, e.g. 45 items give 3 pages.
        int totalPage = Mathf.CeilToInt((float)inputList.Count / pageSize);
        if (categoryType == 3)
        {
            // With several pages the first shows only next, the last only previous and pages
            // between show both; a single page hides both.
            if (totalPage > 1)
            {
                if (currentPage == 1)
                {
                    itemNextGames.SetActive(true);
                    itemPreviousGames.SetActive(false);
                }
                else if (currentPage == totalPage)
                {
                    itemNextGames.SetActive(false);
                    itemPreviousGames.SetActive(true);
                }
                else
                {
                    itemNextGames.SetActive(true);
                    itemPreviousGames.SetActive(true);
                }
            }
            else
            {
                itemNextGames.SetActive(false);
                itemPreviousGames.SetActive(false);
            }
        }
        else
        {
            // Same arrow rules for the common arrows, used by every type other than 3.
            if (totalPage > 1)
            {
                if (currentPage == 1)
                {
                    itemNextCommon.SetActive(true);
                    itemPreviousCommon.SetActive(false);
                }
                else if (currentPage == totalPage)
                {
                    itemNextCommon.SetActive(false);
                    itemPreviousCommon.SetActive(true);
                }
                else
                {
                    itemNextCommon.SetActive(true);
                    itemPreviousCommon.SetActive(true);
                }
            }
            else
            {
                itemNextCommon.SetActive(false);
                itemPreviousCommon.SetActive(false);
            }
        }

        // The label reads e.g. 2/3 and appears only with more than one page; CleanItems hid it
        // before this.
        if (totalPage > 1)
        {
            txtPage.gameObject.SetActive(true);
            txtPage.text = $"{currentPage}/{totalPage}";
        }
    }

    /// <summary>
    /// Refreshes the common content only: each item whose id is not -1 and appears in
    /// CategoryPointData.idStepCompleted gets ChangeSpriteStatus called.
    /// </summary>
    public void ChangeItemsStatusByType()
    {
        if (contentRealCommon.transform.childCount > 0)
        {
            foreach (Transform obj in contentRealCommon.transform)
            {
                int idStep = obj.GetComponent<CategoryItem>().id;
                if (idStep != -1)
                {
                    if (CategoryPointData.idStepCompleted
                        .Exists(x => x == idStep))
                    {
                        obj.GetComponent<CategoryItem>().ChangeSpriteStatus();
                    }
                }
            }
        }
    }

}
