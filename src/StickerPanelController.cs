/*
 * Lists sticker topics in the categories view. InitStickerPanel reuses the topic list cached in
 * APIRequest or fetches it. CallbackListStickerTopic then hides existing items, grows a pool of
 * topic objects to the list size, and fills each TopicStickerClass with its index, the user's
 * effective level and its topic. Two StickerTypeButton tabs switch between the personal and
 * holiday groups, and the chosen index is kept in ixtaNixConfig.indexTypeSticker so Awake restores
 * it. The registration and full-sticker popups are skipped for VIP classes or when isOffMoney is
 * set.
 */
using BraveSDK.Core;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StickerPanelController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static StickerPanelController instance;
    [SerializeField] GameObject Canvas2;
    [SerializeField] GameObject Canvas;
    [SerializeField] GameObject Loading;

    [SerializeField] GameObject mStickerTopicPrefab;//topic animal
    [SerializeField] GameObject topicStickerParent;

    private CategoriesManager categoriesManager;
    /// <summary>
    /// Grows but never shrinks; item i shows topic i.
    /// </summary>
    List<GameObject> itemPool;

    [SerializeField] private GameObject MHBLPanelPrefab;
    [SerializeField] private GameObject MHBLPanelPrefabFlashSale;
    [SerializeField] private GameObject PopupFullPrefab;
    [SerializeField] private GameObject _objTab;
    [SerializeField] private RectTransform _rectContent;
    [SerializeField] private GameObject _objMySticker;
    [SerializeField] private GameObject _objTetHoliday;
    [SerializeField] private List<StickerTypeButton> tab;
    private int currentIndex;
    private bool isShowPopupFull;
    void Awake()
    {
        instance = this;
        categoriesManager = GetComponentInParent<CategoriesManager>();
        itemPool = new List<GameObject>();
        // Runs in Awake, so the tab row and the restored tab are set before the panel is first
        // shown.
        InitDataUI();
    }

    public void InitStickerPanel()
    {
        // Re-armed on each open; CancelShowPopupFullSticker clears it so a full popup still
        // waiting on its delay is not created.
        isShowPopupFull = true;
        gameObject.SetActive(true);

        EnableLoading(true);
        if (APIRequest.instance.dataListStickerTopic != null && APIRequest.instance.dataListStickerTopic.Count > 0)
        {
            CallbackListStickerTopic(true);
        }
        else
        {
            StartCoroutine(APIRequest.instance.ApiGetStickerTopic(CallbackListStickerTopic));
        }
    }
    private void InitDataUI()
    {
        if (Tet2024EventManager.IsUnlockedAll())
        {
            _objTab.SetActive(true);
            // With the tab row shown, the content's top edge moves down 80 units to leave room for
            // it.
            _rectContent.offsetMax = new Vector2(0, -80f);
        }
        else
        {
            _objTab.SetActive(false);
            _rectContent.offsetMax = new Vector2(0, 0f);
        }
        ShowUIbyType(DataManager.Instance.ixtaNixConfig.indexTypeSticker);
    }

    void Start()
    {
        RegisterAction();
    }

    private void RegisterAction()
    {
        if(tab != null && tab.Count > 0)
        {
            foreach (var item in tab)
            {
                item.RegisterAction(OnClickTypeButton);
            }
        }
    }

    private void OnClickTypeButton(int index)
    {
        ShowUIbyType(index);
    }

    

    private void OnDestroy()
    {
        itemPool.Clear();
        itemPool = null;
        instance = null;
    }

    // return popup panel
    public Transform GetCanvasPopupTransform()
    {
        return Canvas2.transform;
    }

    public void EnableLoading(bool isEnable = false)
    {
        Loading.SetActive(isEnable);
    }

    private void CallbackListStickerTopic(bool callback)
    {
        // Hides every existing item before the result is known, for success and failure alike.
        ClearItems();
        if (callback)
        {

            categoriesManager.OnShowBottomMenu(false);
            // Same effective level as on the detail scene: the larger of the class level and
            // starting_level.
            int userCurrentLevel = APIRequest.instance.GetCurrentLevelClassInfomation();
            int startingLevel = APIRequest.instance.userInfo.users[0].starting_level;
            userCurrentLevel = Mathf.Max(userCurrentLevel, startingLevel);
            // Grows the pool first, so itemPool[i] exists for every topic index below.
            GetItemFromPooling(APIRequest.instance.dataListStickerTopic.Count);
            for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++)
            {
                var topic = APIRequest.instance.dataListStickerTopic[i];
                var itemInstance = itemPool[i].GetComponent<TopicStickerClass>();

                if (itemInstance != null)
                {
                    itemInstance.SetIndex(i);
                    itemInstance.SetProfileUnlockLevel(userCurrentLevel);
                    itemInstance.GetTopicData(topic);
                }
            }
            InitData();

            ShowPopupFullSticker();
        }
        else
        {
            EnableLoading(false);
        }
    }

    private void GetItemFromPooling(int sizeOfItems)
    {
        if (itemPool != null && itemPool.Count >= 0)
        {
            // Creates only the shortfall. A pool of 5 with 8 topics creates 3, while 3 topics
            // create none and leave the extra items hidden.
            if (sizeOfItems > 0 && sizeOfItems > itemPool.Count)
            {
                var sizeCount = sizeOfItems - itemPool.Count;
                for (int i = 0; i < sizeCount; i++)
                {
                    var addItem = Instantiate(mStickerTopicPrefab, topicStickerParent.transform);
                    itemPool.Add(addItem);
                }
            }
        }

    }

    void InitData()
    {
        // Loading stays visible for half a second after the items are filled.
        TaskUtil.Delay(this, () =>
        {
            EnableLoading(false);
        }, 0.5f);
    }

    public void ShowRegisterMHBLPopup()
    {
        if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isOffMoney)
        {
            return;
        }
        if (IxtaNix.Flashsale.isON())
        {
            Instantiate(MHBLPanelPrefabFlashSale, Canvas2.transform);
        }
        else
        {
            Instantiate(MHBLPanelPrefab, Canvas2.transform);
        }
    }
    private void ShowPopupFullSticker()
    {
        // The full-sticker popup waits 3 seconds and is created only if the panel has not been
        // closed meanwhile.
        if (Define.isVipClass() || !CategoriesData.isShowPopupFullSticker || DataManager.Instance.ixtaNixConfig.isOffMoney)
        {
            return;
        }
        TaskUtil.Delay(this, () =>
        {
            if (isShowPopupFull)
            {
                Instantiate(PopupFullPrefab, Canvas2.transform);
            }
        }, 3);
    }
    public void CancelShowPopupFullSticker()
    {
        isShowPopupFull = false;
    }
    /// <summary>
    /// Closes the panel, cancels any pending popup, resets the tab to 0, and restores the camera
    /// color and bottom menu.
    /// </summary>
    public void OnClickBack()
    {
        gameObject.SetActive(false);
        CancelShowPopupFullSticker();
        DataManager.Instance.ixtaNixConfig.indexTypeSticker = 0;
        categoriesManager?.ChangeCameraBGColor(Open_Category.NONE);
        categoriesManager?.OnShowBottomMenu(true);
        ShowUIbyType(0);
    }

    public void OnEnter()
    {
        FullScreen.instance.ShowLandScapeLeft(true);
    }
    private void ClearItems()
    {
        if (topicStickerParent && topicStickerParent.transform.childCount > 0)
        {
            foreach (Transform item in topicStickerParent.transform)
            {
                item.gameObject.SetActive(false);
            }
        }
    }
    private List<TopicStickerClass> topicList = new List<TopicStickerClass>();

    /// <summary>
    /// Index 0 shows the personal group; any other index shows the holiday group. Both branches use
    /// tab[0] and tab[1], so at least two tabs are required.
    /// </summary>
    private void ShowUIbyType(int _index)
    {
        if(_index == 0)
        {
            // default
            _objMySticker.SetActive(true);
            _objTetHoliday.SetActive(false);
            tab[0].OnChoose(true);
            tab[1].OnChoose(false);
        }
        else
        {
            _objMySticker.SetActive(false);
            _objTetHoliday.SetActive(true);
            tab[1].OnChoose(true);
            tab[0].OnChoose(false);
        }
        DataManager.Instance.ixtaNixConfig.indexTypeSticker = _index;
    }

    public void OnClickHoliday2025()
    {
        // StickerTypeController reads this flag on the detail scene to open the holiday panel
        // instead of the regular one.
        DataManager.Instance.ixtaNixConfig.isShowHolidaySticker = true;
        WaitingCycle.WaitingForResponse();
        // action next
        TaskUtil.Delay(this, () =>
        {
            IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_STICKER_DETAIL);
        }, IxtaNix.DEFINE.TIME_LOADING);
    }
}
