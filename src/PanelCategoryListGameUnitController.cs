/*
 * Lists the games of one unit from the shared categoryListGame data, one CategoryItemGameUnit per
 * entry, and tells the parent CategoryManager that the unit-games panel is showing. Missing or
 * empty data shows the retry object instead. OnClickBack hides the panel, destroys the items and
 * returns to the main games panel or the games list, depending on whether the default list is
 * visible.
 */
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PanelCategoryListGameUnitController : MonoBehaviour
{
    public static int unitID = -1;
    public ScrollRect scrollViewGame;
    public TMP_Text title;
    public GameObject loading;
    public GameObject retry;
    public GameObject itemGame;

    CategoryManager categoryManager;
    private void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }

    /// <summary>
    /// Items are not removed here; CleanItems runs from OnClickBack, so each InitItem is expected
    /// to follow a back or a fresh panel.
    /// </summary>
    public void InitItem(string unitName)
    {
        // unitName must not be null, since ToUpper is called on it.
        title.text = unitName.ToUpper();

        if (APIRequest.instance.categoryListGame.data != null)
        {
            Debug.Log("jamie test: " + APIRequest.instance.categoryListGame.data.Count.ToString());
            if (APIRequest.instance.categoryListGame.data.Count > 0)
            {
                this.gameObject.SetActive(true);
                loading.SetActive(true);

                List<CategoryGameItem> datas = APIRequest.instance.categoryListGame.data;

                for (int i = 0; i < datas.Count; i++)
                {
                    var obj = Instantiate(itemGame, scrollViewGame.content.transform);
                    var itemObj = obj.GetComponent<CategoryItemGameUnit>();
                    itemObj.id = datas[i].id;
                    itemObj.urlImg = datas[i].thumbnailPath;
                }
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListUnitGames;
                loading.SetActive(false);
            }
            else
            {
                ShowLoadDataFailed();
                return;
            }
        }
        else
        {
            ShowLoadDataFailed();
            return;
        }
    }
    void ShowLoadDataFailed()
    {
        retry.SetActive(true);
    }
    public void OnClickRetry()
    {

    }
    public void OnClickBack()
    {
        this.gameObject.SetActive(false);
        CleanItems();
        // A visible default list means the main games view is underneath; otherwise the state goes
        // back to the games list, which the detail list sets while listDefault is hidden.
        if (categoryManager.listDefault.gameObject.activeInHierarchy)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
        }
        else
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListGames;
        }
    }
    void CleanItems()
    {
        if (scrollViewGame.content.transform.childCount > 0)
        {
            foreach (Transform obj in scrollViewGame.content.transform)
            {
                Destroy(obj.gameObject);
            }
        }
        // Also hides retry so a later successful load does not show it.
        retry.SetActive(false);
    }
}
