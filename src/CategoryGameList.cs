/*
 * Shows one category's games in pages of fifteen, reusing a pool of item objects made once in
 * Awake. InitGameList stores the group and shows page 1; OnClickNext hides every pooled item and
 * then shows the next or previous page. Each page is cut from the item list by skip-and-take and
 * copied into the first pooled items, while the next and previous buttons follow the page number
 * and page count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CategoryGameList : MonoBehaviour
{
	private readonly int pageSize = 15;
	private int currentPage = 1;

	public TMP_Text title;
	public GameObject itemGamePrefab;
	public GameObject contentMain;
	public GameObject btnNext;
	public GameObject btnPrevious;

	public int ctgId;

	private CategoryTypeGroup listData;
	private GameListScrollView categoryGameController;

    private List<GameObject> itemPool;

    /// <summary>
    /// The pool size equals pageSize, so a page never needs more items than exist; every item
    /// starts hidden.
    /// </summary>
    private void Awake () {
	    categoryGameController = GetComponentInParent<GameListScrollView>();
	    itemPool = new List<GameObject>();
	    for (int i = 0; i < pageSize; i++)
	    {
		    var newItem = Instantiate(itemGamePrefab, contentMain.transform);
		    itemPool.Add(newItem);
		    newItem.SetActive(false);
	    }
    }

    public void InitGameList (CategoryTypeGroup listGames) {
	    
	    this.listData = listGames;
	    SetListItemsToShow(listData, 1);
    }

    /// <summary>
    /// An empty group does nothing and leaves currentPage as it was. Otherwise slots 0 to n-1 are
    /// filled for the page's n entries, and the layout is rebuilt at once so the content size is
    /// current before the scroll resets to its left edge.
    /// </summary>
    private void SetListItemsToShow (CategoryTypeGroup group, int curPage1stList) {
	    if (group.items.Count > 0)
	    {
		    this.currentPage = curPage1stList;
		    var currentPageGroups = TakeAPageByList(group.items); 
		    for (int i = 0; i < currentPageGroups.Count; i++)
		    {

			    var newItem = itemPool[i];
			    var newItemScript = newItem.GetComponent<CategoryItemGameUnit>();
			    newItemScript.ctgType = currentPageGroups[i].categoryType;
			    newItemScript.id = currentPageGroups[i].id;
			    newItemScript.urlImg = currentPageGroups[i].thumbnailPath;
			    newItemScript.platform_Id = currentPageGroups[i].platformId;
			    newItemScript.SetName(currentPageGroups[i].name);
			    newItem.SetActive(true);
		    }

		    LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<ScrollRect>().content);
		    GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
	    }
    }

    private List<CategoryChildItem> TakeAPageByList(List<CategoryChildItem> inputList)
    {
	    var totalItem = inputList.Count;
	    // Page 3 skips 15 * 2 = 30 entries; with 40 entries it returns entries 30 to 39, ten
	    // items, and once the skip reaches the count it returns an empty list.
	    var itemsToSkip = pageSize * (currentPage - 1);
	    var isOverTotalItemOfList = itemsToSkip < totalItem;
	    if (isOverTotalItemOfList)
	    {
		    // We dont need to show the value of the paginator anymore as the design not require it.
		    SetTextPagesToLabel(inputList);
		    return inputList.Skip(itemsToSkip).Take(pageSize).ToList();
	    }
	    else
	    {
		    return new List<CategoryChildItem>();
	    }
    }

    private void SetTextPagesToLabel(List<CategoryChildItem> inputList)
    {
	    // Float division rounds partial pages up: 40 entries give ceil(2.67) = 3 pages.
	    var pageCount = Mathf.CeilToInt((float) inputList.Count / pageSize);
	    if (pageCount > 1)
	    {
		    if (currentPage == 1)
		    {
			    btnNext.SetActive(true);
			    btnPrevious.SetActive(false);
		    }else if (currentPage == pageCount)
		    {
			    btnNext.SetActive(false);
			    btnPrevious.SetActive(true);
		    }
		    else
		    {
			    btnNext.SetActive(true);
			    btnPrevious.SetActive(true);
		    }

	    }
	    else
	    {
		    btnNext.SetActive(false);
		    btnPrevious.SetActive(false);
	    }
    }

    private void ClearPool()
    {
	    foreach (var item in itemPool)
	    {
		    item.SetActive(false);
	    }
    }

    public void OnClickNext(bool isNext)
    {
	    ClearPool();
	    if (isNext)
	    {
		    SetListItemsToShow(listData, currentPage + 1);
	    }
	    else
	    {
		    SetListItemsToShow(listData, currentPage - 1);
	    }
    }
}
