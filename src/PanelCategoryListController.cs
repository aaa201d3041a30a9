/*
 * Shows one of three category scroll views (video, story or game) for a type number 1 to 3,
 * initialises it with the given index and records the matching main-panel state on the parent
 * CategoryManager.
 */
using UnityEngine;

public class PanelCategoryListController : MonoBehaviour
{
    public GameObject scrollVideo;
    public GameObject scrollStory;
    public GameObject scrollGame;

    CategoryManager categoryManager;

    private void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }

    public void SetUpPanelByType(int categoryType, int index)
    {
        // The chosen view is activated before its InitItem runs; a type outside 1 to 3 changes
        // nothing.
        switch (categoryType)
        {
            case 1:
                scrollVideo.SetActive(true);
                scrollStory.SetActive(false);
                scrollGame.SetActive(false);
                // The video view is reached as CategoryControllerByType, while the story and game
                // views go through the ICategory interface.
                scrollVideo.GetComponent<CategoryControllerByType>().InitItem(1, index);
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainVideo;
                break;
            case 2:
                scrollStory.SetActive(true);
                scrollGame.SetActive(false);
                scrollVideo.SetActive(false);
                scrollStory.GetComponent<ICategory>().InitItem(2, index);
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainStory;
                break;
            case 3:
                scrollGame.SetActive(true);
                scrollStory.SetActive(false);
                scrollVideo.SetActive(false);
                scrollGame.GetComponent<ICategory>().InitItem(3, index);
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
                break;
        }
    }
    /// <summary>
    /// Only the video view refreshes item status, and only while it is active itself.
    /// </summary>
    public void ChangeItemsStatusByType()
    {
        if (scrollVideo.activeSelf)
        {
            scrollVideo.GetComponent<CategoryControllerByType>().SetItemStatusInLocal();
        }
    }
}
