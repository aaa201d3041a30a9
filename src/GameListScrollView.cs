/*
 * Builds one paged game list per non-empty subcategory of the chosen category from the data
 * already held by APIRequest, after clearing earlier lists, and resets shared selection state when
 * closed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Playables;
using UnityEngine.UI.Extensions;
using IxtaNix;

public class GameListScrollView : MonoBehaviour, ICategory {

	public GameObject scrollPrefab;
	[SerializeField] private GameObject content;

	/// <summary>
	/// The type argument is not read; index picks the category in dataCategories.data, and
	/// subcategories with no items get no list.
	/// </summary>
	public void InitItem (int type, int index)
	{
		ClearOldItems();
		UsingFirebaseAnalytic.instance.JalnenixCategoryOpenTopicGame();
		var itemFromAPIRequest = APIRequest.instance.dataCategories.data[index].items;
		if (itemFromAPIRequest.Count > 0)
		{
			for (int i = 0; i < itemFromAPIRequest.Count; i++)
			{
				if (itemFromAPIRequest[i].items.Count > 0) {
		            var objScroll = Instantiate (scrollPrefab, content.transform).GetComponent<CategoryGameList>();
		            objScroll.title.text = itemFromAPIRequest[i].categoryName;
		            objScroll.InitGameList (itemFromAPIRequest[i]);
	            }
	        }
		}
    }

	/// <summary>
	/// Destroy only takes effect after the current update, so the children can be iterated while
	/// each is queued for destruction.
	/// </summary>
	private void ClearOldItems()
        {
            if (content.transform.childCount > 0)
            {
                foreach (Transform child in content.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

	public void OnClickBackBtn()
	{
		CategoryTabRecentPlay.categoryType = -1;
		DataManager.Instance.jalnenixCategoryConfig.idGameSelected = -1;
		DataManager.Instance.jalnenixCategoryConfig.addCountBackCategory(false);
		CategoryManager.Instance.CheckShowButton();
		gameObject.SetActive(false);
	}
}
