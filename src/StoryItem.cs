/*
 * Pooled grid entry for one story. StoryListManger calls Init with the story's server id and
 * page-local index. A click records the selection in DataManager and StoryListManger, then shows
 * or hides the shared detail panel.
 */
using System.Linq;
using UnityEngine;

public class StoryItem : MonoBehaviour
{
    private int storyIndex; // its index in the list
    private int ctgType = -1;
    [SerializeField] private GameObject vipIndicator;
    [SerializeField] private GameObject finishedIndicator;
    public int idStory;
    /// <summary>
    /// Kept as a field so OnDisable removes the same delegate OnEnable added; a new lambda would
    /// not match it.
    /// </summary>
    private UnityEngine.Events.UnityAction onClickAction;

    private void OnEnable()
    {
        onClickAction = () => { ShowDetailPanel(); };
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(onClickAction);
    }

    private void OnDisable()
    {
        GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(onClickAction);
    }

    public void Init(int id, int idServer, int type, string storyName, bool isVIP, bool isFinished)
    {
        idStory = idServer;
        storyIndex = id;
        ctgType = type;
        vipIndicator.SetActive(isVIP);
        finishedIndicator.SetActive(isFinished);
    }

    public void ShowDetailPanel()
    {
        DataManager.Instance.jalnenixCategoryConfig.idStorySelected = idStory;
        StoryListManger.instance.CurrentStory = storyIndex;
        UsingFirebaseAnalytic.instance.TrackingOnClickStory();

        // The detail panel is activated only if the current level of the current category still
        // lists this id, and deactivated otherwise.
        bool isItemValid = APIRequest.instance.dataCategories.data[StoryListManger.instance.dataIndex].items[StoryListManger.instance.CurrentLevel].items.Any(x => x.id == idStory);
        StoryListManger.instance.storyDetailPanel.SetActive(isItemValid);
    }
}
