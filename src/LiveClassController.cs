/*
 * Drives the live-class list screen. On start it requests the class list from APIRequest.
 * CallbackGetListInfoLiveClass then seeds a local server clock, works out the page count and hands
 * a page of up to ten entries to the enhanced scroller through LoadPageV2; the LoadPage/ShowPage
 * pair instead builds item prefabs directly under TopicLiveClassParent. Clicking an item goes
 * through CheckConditionOpenDetailLiveClass: allowed items open a detail panel whose labels, voice
 * clip and join button depend on status, live_index and the seconds to a start or end time, and
 * refused ones open a VIP or flash-sale offer. current_time_server feeds every countdown and is
 * advanced each second by UpdateTimeServer. Item images are read from a cache under
 * persistentDataPath or downloaded and written back there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Threading.Tasks;

using UnityEngine.SceneManagement;
using GameLiveClass;
using Newtonsoft.Json;
using UnityEngine.UI;
using Array = System.Array;
using Random = UnityEngine.Random;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.Events;
using ProceduralImage = UnityEngine.UI.ProceduralImage;

/// <summary>
/// Paging direction used by ShowPage and by the scroller's navigation callback;
/// OnBtnClickNextOrPreviousClick casts a raw int to this enum, so ACTION_NEXT must stay 0 and
/// ACTION_PREVIOUS 1.
/// </summary>
public enum eLiveClassPageAction
{
    ACTION_NEXT,
    ACTION_PREVIOUS
}
public class LiveClassController : MonoBehaviour
{
    /// <summary>
    /// Native Win32 imports; they are only called from Awake behind a Windows platform check, so
    /// other platforms never load user32.dll.
    /// </summary>
    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);
    void Awake()
    {
        // The guard covers both the Windows player and the Windows editor; without it the P/Invoke
        // would fail on any platform that has no user32.dll.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            ShowWindow(GetActiveWindow(), 3); // 3 = maximize
        }
    }
    /// <summary>
    /// Mode passed to OnClickListInfoLiveClass; it starts as -1, and when it equals 1 LoadPage
    /// opens the detail panel of the list's first class while building the items.
    /// </summary>
    private int typeFollow = -1;
    /// <summary>
    /// Number of classes shown per page; the page count and the start index of each page both
    /// derive from it.
    /// </summary>
    private readonly int PAGE_SIZE = 10;
    /// <summary>
    /// Raised once in Start to apply the theme; its listeners are removed in OnDestroy.
    /// </summary>
    UnityEvent changeTheme = new UnityEvent();
    public GameObject TopicLiveClassParent;
    public GameObject ItemListLiveClassPrefab;
    public GameObject mPreviousBtnPref;
    public GameObject mNextBtnPref;
    public GameObject PanelDetailTopicLiveClassPrefab;

    public GameObject BgNotLiveClass;
    public GameObject popupUnlockVIPNow;
    public GameObject popupUnlockVIPNowFlashSale;
    public GameObject PanelVipAccessFlashSale;
    public GameObject parentGate;
    public GameObject bannerUpgradeVIPNow;
    public GameObject panelVAS;

    /// <summary>
    /// Index 0 is played for a first-slot class more than ten minutes from its start, index 1 for a
    /// second-slot class, so the array needs at least two clips.
    /// </summary>
    public AudioClip[] anouncementVoice;
    [SerializeField] EnhancedScrollerLiveClassController enhancedScrollerLiveClassController;

    /// <summary>
    /// Last detail panel created by either detail method; OnClickBackFromLiveClassGame destroys it.
    /// </summary>
    private GameObject mPanelDetailTopicLiveClass;
    /// <summary>
    /// Server time, seeded from the first class's current_time and then advanced locally; every
    /// countdown and join-button check subtracts against it.
    /// </summary>
    private DateTime current_time_server;
    private bool _isGetNewListLiveClass;
    /// <summary>
    /// Handle kept so that a later successful reload can stop the running clock before starting a
    /// new one, leaving only one coroutine adding seconds.
    /// </summary>
    private Coroutine updateTimeServerCoroutine;

    private List<InfolLiveClass> lstLiveClassView = new List<InfolLiveClass>();
    /// <summary>
    /// Static map from class id to the seconds left until the relevant start time. It outlives this
    /// screen, and each calculation overwrites the entry for its id; nothing here clears old ids.
    /// </summary>
    public static Dictionary<int, float> minutesCountDownLiveClass = new Dictionary<int, float>();
    /// <summary>
    /// Stays 1 until a non-empty list arrives, then becomes the ceiling of the class count divided
    /// by PAGE_SIZE.
    /// </summary>
    private int mTotalPage = 1;

    public GameObject Loading;

    public void Start()
    {
        // The waiting spinner is hidden and the local Loading overlay shown before the list
        // request is sent by InitDatata.
        WaitingCycle.HideCycle();
        Loading.SetActive(true);
        InitDatata();

        // The listener is added before the invoke, so the current theme is applied once at
        // startup.
        changeTheme.AddListener(OnUpdateTheme);
        changeTheme?.Invoke();
    }

    public GameObject PanelPopUpPanelThongBao;
    public CanvasScaler canvas2;
    public Image mBgImage;
    public Image btnBack;
    public Text mTitleTxt;

    /// <summary>
    /// Replaces the list background and the back-button sprite only when the theme is prepared and
    /// each sprite loads; if either sprite is missing, the prefab's default image stays. The title
    /// turns white only together with a themed background.
    /// </summary>
    void OnUpdateTheme()
    {
        if (ThemeController.Instance.IsThemePrepare())
        {
            Sprite spriteMainThemeBG = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.bgFolder.bg_Liveclass_List);
            if (spriteMainThemeBG)
            {
                mBgImage.sprite = spriteMainThemeBG;
                mTitleTxt.color = Color.white;
            }

            Sprite spriteBtnBack = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_liveclass_btn_back);
            if (spriteBtnBack)
            {
                btnBack.sprite = spriteBtnBack;
            }
        }
    }

    /// <summary>
    /// Listeners are dropped here because changeTheme is held by this component and would otherwise
    /// keep a reference to OnUpdateTheme.
    /// </summary>
    void OnDestroy()
    {
        changeTheme?.RemoveAllListeners();
    }


    private void InitDatata()
    {
        // Uses the stored live-class type id as the follow mode, so a stored value of 1 auto-opens
        // the first class's detail panel in LoadPage.
        OnClickListInfoLiveClass(DataManager.Instance.jalnenixKeyInt.idTypeLiveClass);

        DataManager.Instance.jalnenixState.stateGameThread = STATE_DOWNLOAD_THREAD.LIVECLASS;

        // The overlay is hidden after half a second, whether or not the list response has arrived.
        TaskUtil.Delay(this, () => Loading.SetActive(false), .5f);
    }

    /// <summary>
    /// Works as a trigger: assigning true stores true, resets it to false at once and reloads the
    /// list with type 0, so reading it afterwards gives false.
    /// </summary>
    public bool _IsGetNewListLiveClass
    {
        get
        {
            return _isGetNewListLiveClass;
        }
        set
        {
            _isGetNewListLiveClass = value;
            if (_isGetNewListLiveClass)
            {
                _isGetNewListLiveClass = false;
                OnClickListInfoLiveClass(0);
            }
        }
    }

    /// <summary>
    /// Static, so the trigger value is shared by every instance of this controller.
    /// </summary>
    private static
        bool
        _isShowBannerUpgradeVIPUser = false;


    /// <summary>
    /// Same trigger pattern as _IsGetNewListLiveClass: assigning true runs the banner check and
    /// leaves the flag false.
    /// </summary>
    public bool _IsShowBannerUpgradeVIPUser
    {
        get
        {
            return _isShowBannerUpgradeVIPUser;
        }
        set
        {
            _isShowBannerUpgradeVIPUser = value;
            if (_isShowBannerUpgradeVIPUser)
            {
                _isShowBannerUpgradeVIPUser = false;
                CheckConditionShowBannerUpgradeVIPUser();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Fires when the app regains focus (pause == false). If the Game scene is not loaded, it sends
    /// the user back to the home scene instead of resuming this list.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        // Builds flagged as native Android/iOS skip the resume redirect entirely.
        if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            return;
        }
        if (!pause && gameObject.activeSelf)
        {
            if (!SceneManager.GetSceneByName("Game").isLoaded)
            {
                Define.loadScene(Define.SCENE_HOME);
            }
        }
    }

    /// <summary>
    /// Logs the list view, stores the follow mode, makes sure background music is playing and
    /// starts the list request; the result arrives in CallbackGetListInfoLiveClass.
    /// </summary>
    public void OnClickListInfoLiveClass(int type)
    {
        UsingFirebaseAnalytic.instance.ListTopicLiveClass();
        typeFollow = type;
        SoundManager.instance.CheckAndPlayMusicBG();
        // Takes the id of the first user entry, so userInfo.users must hold at least one element
        // by the time this runs.
        StartCoroutine(APIRequest.instance.ApiGetListInfoLiveClass(APIRequest.instance.userInfo.users[0].id.ToString(), CallbackGetListInfoLiveClass));
    }

    /// <summary>
    /// Paging for the LoadPage path. Next is ignored once mPageIndex has reached mTotalPage,
    /// Previous once it is 0; otherwise the index moves one step and the whole page is rebuilt.
    /// </summary>
    public void ShowPage(eLiveClassPageAction action)
    {
        if ((action == eLiveClassPageAction.ACTION_NEXT) && (mPageIndex >= mTotalPage) ||
            ((action == eLiveClassPageAction.ACTION_PREVIOUS && mPageIndex <= 0)))
        {
            return;
        }

        if (action == eLiveClassPageAction.ACTION_PREVIOUS)
        {
            mPageIndex--;
        }
        else if (action == eLiveClassPageAction.ACTION_NEXT)
        {
            mPageIndex++;
        }
        LoadPage();
    }

    /// <summary>
    /// Scroller-based page build. It slices the cached list for the current page, adds navigation
    /// entries, refreshes the countdowns and passes the array plus two click handlers to the
    /// scroller.
    /// </summary>
    void LoadPageV2()
    {
        // Clears the asset cache, forces a collection and unloads unreferenced assets before each
        // page is built.
        Caching.ClearCache();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // The shared API list is read again on each call, so the page always reflects the latest
        // response.
        lstLiveClassView = APIRequest.instance.dataListInfoLiveClass.data;
        if (lstLiveClassView == null || lstLiveClassView.Count == 0) return;
        // Start of the current page; for example page 2 with PAGE_SIZE 10 starts at entry 20.
        int index = mPageIndex * PAGE_SIZE;


        //Get Đầu
        int sizeMax = lstLiveClassView.Count - index;
        // Clamp with the value as its own minimum acts as min(sizeMax, PAGE_SIZE); for 23 classes,
        // page 0 gets 10 entries and page 2 gets 23 - 20 = 3.
        sizeMax = Mathf.Clamp(sizeMax, sizeMax, PAGE_SIZE);
        var lst = lstLiveClassView.GetRange(index, sizeMax);
        // Any page after the first gets a PreviousLiveClassInfo placeholder at the front. These
        // placeholders go into a List<InfolLiveClass>, so both types must be assignable to
        // InfolLiveClass.
        if (mPageIndex != 0)
        {
            PreviousLiveClassInfo preInfo = new PreviousLiveClassInfo();
            lst.Insert(0, preInfo);
        }
        // Every page except the last gets a NextLiveClassInfo placeholder at the end; for 3 pages,
        // pages 0 and 1 end with it and page 2 does not.
        if (mPageIndex != mTotalPage - 1)
        {
            NextLiveClassInfo nextInfo = new NextLiveClassInfo();
            lst.Add(nextInfo);
        }

        if (lst is not null && lst.Count > 0)
        {
            // Countdowns are recomputed for every class with status 0 in the whole list, not only
            // the ones on this page.
            var ongoing = lstLiveClassView.Where(lv => lv.status == 0).ToList();
            for (int i = 0; i < ongoing.Count; i++)
            {
                var info = ongoing[i];
                if (info != null)
                {
                    // live_index picks which start time the countdown targets: 1 uses
                    // start_time_1st and 2 uses start_time_2nd; any other value leaves the
                    // previous entry for that id unchanged.
                    if (info.live_index == 1)
                    {
                        CalculatorTimeCountDown(info.id, info.start_time_1st, current_time_server.ToString());
                    }
                    else if (info.live_index == 2)
                    {
                        CalculatorTimeCountDown(info.id, info.start_time_2nd, current_time_server.ToString());
                    }
                }
            }

            // The first callback opens the detail panel by class id with the sprite the scroller
            // already shows. The second receives an int that OnBtnClickNextOrPreviousClick casts
            // to eLiveClassPageAction.
            enhancedScrollerLiveClassController.InitDatas(lst.ToArray(), ((id, spr) => { OnBtnClickShowLiveDetail(id, spr); }), ((idButtonClick) => { OnBtnClickNextOrPreviousClick(idButtonClick); }));
        }
    }

    /// <summary>
    /// Scroller version of ShowPage: the index arrives as an int (0 = next, 1 = previous), passes
    /// the same bounds check and rebuilds through LoadPageV2 instead of LoadPage.
    /// </summary>
    void OnBtnClickNextOrPreviousClick(int index)
    {
        eLiveClassPageAction action = (eLiveClassPageAction)index;
        if ((action == eLiveClassPageAction.ACTION_NEXT) && (mPageIndex >= mTotalPage) ||
            ((action == eLiveClassPageAction.ACTION_PREVIOUS && mPageIndex <= 0)))
        {
            return;
        }

        if (action == eLiveClassPageAction.ACTION_PREVIOUS)
        {
            mPageIndex--;
        }
        else if (action == eLiveClassPageAction.ACTION_NEXT)
        {
            mPageIndex++;
        }
        LoadPageV2();
    }


    /// <summary>
    /// Picks which offer to show when a class cannot be opened. During a flash sale it shows either
    /// the VIP-access panel or the flash-sale unlock popup; otherwise it shows the VIP-access panel
    /// without a channel or the plain unlock popup. Each branch instantiates a new object on
    /// canvas2.
    /// </summary>
    private void CheckShowPopupLiveClass()
    {
        if (FlashSale.isFlashSale())
        {
            if (FlashSale.isOffPopup())
            {
                CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.VIPAccess_LiveClass4);
            }
            else
            {
                // The channel is stored on FlashSale before the popup is created, so the popup can
                // read it when it starts.
                FlashSale.channel = FLASH_SALE_CHANNEL.LiveClass4;
                Instantiate(popupUnlockVIPNowFlashSale, canvas2.transform);
            }
            return;
        }

        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
            return;
        }

        // Non-VIP users with no install type, the 2025 class version flag and MHBL registration
        // get the VIP-access panel; all other users get the plain VIP popup.
        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
        }
        else
        {
            Instantiate(popupUnlockVIPNow, canvas2.transform);
        }
    }


    /// <summary>
    /// Creates the VIP-access panel and passes the channel to its FlashSaleVipAccess component; the
    /// prefab must carry that component.
    /// </summary>
    private void CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL _channel)
    {
        GameObject frFlashSale = Instantiate(PanelVipAccessFlashSale, canvas2.transform);
        frFlashSale.GetComponent<FlashSaleVipAccess>().InitData(_channel);
    }


    /// <summary>
    /// Detail panel for the scroller path. It looks the class up by id in the latest API list; if
    /// the list is null or has no class with that id, nothing happens.
    /// </summary>
    private void OnBtnClickShowLiveDetail(int liveId, Sprite spr)
    {
        InfolLiveClass info = APIRequest.instance.dataListInfoLiveClass.data?.Where(lv => lv.id == liveId).FirstOrDefault();
        if (info != null)
        {
            // Access is checked before any panel is created, so a refused class only produces an
            // offer popup.
            if (!CheckConditionOpenDetailLiveClass(liveId.ToString(), info.status))
            {
                CheckShowPopupLiveClass();
                return;
            }
            mPanelDetailTopicLiveClass = Instantiate(PanelDetailTopicLiveClassPrefab, this.transform);
            PanelDetailTopicLiveClass component = mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>();
            component.Title.GetComponent<Text>().text = info.name;
            component.Description.GetComponent<Text>().text = info.description;
            component.BgImgContent.GetComponent<Image>().sprite = spr;
            // Both start times are parsed even when only one is shown, because both HH:mm strings
            // go to the panel's setters.
            DateTime timeStart1 = Convert.ToDateTime(info.start_time_1st);
            DateTime timeStart2 = Convert.ToDateTime(info.start_time_2nd);

            string strTimeStart1 = timeStart1.ToString("HH:mm");
            string strTimeStart2 = timeStart2.ToString("HH:mm");

            switch (info.status)
            {
                case (int)eLiveClassStatus.Comming:

                    if (info.live_index == 1)
                    {
                        component.PhatTrucTiep.SetActive(true);
                        // Seconds from the local server clock to the first start. For example,
                        // five minutes ahead gives 300 and the short-notice layout; fifteen
                        // minutes gives 900 and the layout with voice clip 0. Exactly 600, or a
                        // start already passed, sets neither.
                        TimeSpan distance = Convert.ToDateTime(info.start_time_1st) - current_time_server;
                        component.SetImageLine();
                        if (distance.TotalSeconds > 0 && distance.TotalSeconds < 600)
                        {
                            component.SetDataSmaller(strTimeStart1, strTimeStart2);
                        }
                        else if (distance.TotalSeconds > 600)
                        {
                            component.SetDataBigger(strTimeStart1, strTimeStart2, anouncementVoice[0]);
                        }
                    }
                    else if (info.live_index == 2)
                    {
                        TimeSpan distances = timeStart2 - current_time_server;
                        // For the second slot the panel receives only whether the start is more
                        // than ten minutes away, plus voice clip 1.
                        component.SetDataLiveIndex2(strTimeStart1, strTimeStart2, (distances.TotalSeconds > 600), anouncementVoice[1]);
                    }
                    break;

                case (int)eLiveClassStatus.Live:
                    component.ImageLive.SetActive(true);
                    var start1 = Convert.ToDateTime(info.start_time_1st);
                    var end1 = Convert.ToDateTime(info.end_time_1st);
                    TimeSpan futureDiff1 = end1 - current_time_server;

                    var start2 = Convert.ToDateTime(info.start_time_2nd);
                    var end2 = Convert.ToDateTime(info.end_time_2nd);
                    TimeSpan futureDiff2 = end2 - current_time_server;

                    // Joining is allowed while the clock is strictly inside either slot's
                    // start–end window with at least 60 s of that slot left. For example, a slot
                    // ending at 09:45 with the clock at 09:44:30 has 30 s left and does not count.
                    bool isCanGoToJoinClass = (((current_time_server > start1) && (current_time_server < end1) && (futureDiff1.TotalSeconds >= 60)) || ((current_time_server > start2) && (current_time_server < end2) && (futureDiff2.TotalSeconds >= 60)));

                    component.SetDataStatus1(info.live_index, strTimeStart1, strTimeStart2, isCanGoToJoinClass);
                    break;

                case (int)eLiveClassStatus.Replay:
                    component.PhatLai.SetActive(true);
                    break;

                case (int)eLiveClassStatus.Notification:
                    component.PhatLai.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }


    private int mPageIndex;
    /// <summary>
    /// Older page build that instantiates prefabs directly. It clears the container, adds an
    /// optional Previous button, one item per class in the page range and an optional Next button,
    /// then resets the horizontal scroll.
    /// </summary>
    private void LoadPage()
    {
        int index = mPageIndex * PAGE_SIZE;
        int endInt = index + PAGE_SIZE;
        // Acts as min(index + PAGE_SIZE, count), so the last page stops at the list end; with 23
        // classes, page 2 builds indices 20–22.
        endInt = Mathf.Clamp(endInt, endInt, APIRequest.instance.dataListInfoLiveClass.data.Count);

        // Each child is detached before Destroy because Destroy is deferred to the end of the
        // frame; detaching drops childCount at once, which lets the while loop end.
        while (TopicLiveClassParent.transform.childCount > 0)
        {
            GameObject obj = TopicLiveClassParent.transform.GetChild(0).gameObject;
            obj.transform.SetParent(null);
            Destroy(obj);
        }

        Caching.ClearCache();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // The Previous button exists only after the first page, and its listener sits on the
        // prefab's first child, which must hold the Button.
        if (mPageIndex != 0)
        {
            UnityEngine.Events.UnityAction action = delegate
            {
                ShowPage(eLiveClassPageAction.ACTION_PREVIOUS);
            };
            GameObject btn = Instantiate(mPreviousBtnPref, TopicLiveClassParent.transform);
            var valuette = btn.transform.GetChild(0);
            valuette.GetComponent<Button>().onClick.AddListener(action);
        }
        // Sets the container's local x back to 0, so each new page starts at its left edge.
        var rect = TopicLiveClassParent.GetComponent<RectTransform>();
        var x = rect.localPosition;
        x.x = 0;
        rect.localPosition = x;
        // i is an index into the full list, so any check on i (such as i == 0 below) refers to the
        // list's first class, not to the page's first item.
        for (int i = index; i < endInt; i++)
        {
            GameObject pItemListLiveClass = Instantiate(ItemListLiveClassPrefab, TopicLiveClassParent.transform);
            ItemTopicLiveClass itemTopicLiveClass = pItemListLiveClass.GetComponent<ItemTopicLiveClass>();

            // The lambda captures this iteration's own item object, so each click opens the detail
            // panel for the item that was clicked.
            pItemListLiveClass.GetComponent<Button>().onClick.AddListener(delegate
            {
                ShowPanelTopicDetailLiveClass(pItemListLiveClass);
            });
            itemTopicLiveClass.textTitle.text = APIRequest.instance.dataListInfoLiveClass.data[i].name;

            itemTopicLiveClass.description = APIRequest.instance.dataListInfoLiveClass.data[i].description;
            itemTopicLiveClass.status = APIRequest.instance.dataListInfoLiveClass.data[i].status;
            itemTopicLiveClass.liveIndex = APIRequest.instance.dataListInfoLiveClass.data[i].live_index;
            // The id is stored as a string because CheckConditionOpenDetailLiveClass compares ids
            // as strings.
            itemTopicLiveClass.idTopicLiveClass = APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString();
            itemTopicLiveClass.timeStart1 = APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st;
            itemTopicLiveClass.timeStart2 = APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd;

            itemTopicLiveClass.timeEnd1 = APIRequest.instance.dataListInfoLiveClass.data[i].end_time_1st;
            itemTopicLiveClass.timeEnd2 = APIRequest.instance.dataListInfoLiveClass.data[i].end_time_2nd;

            // The image is loaded into ImgTitle, from the disk cache if present, otherwise by an
            // asynchronous download that fills it in later.
            LoadImage(APIRequest.instance.dataListInfoLiveClass.data[i].imagePath, itemTopicLiveClass.ImgTitle);

            DateTime timeStart1 = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st);
            DateTime timeStart2 = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd);

            // The raw status decides the item's look. Statuses 0 and 1 show the two HH:mm start
            // times in groupTime children 2 and 3, which the detail panel later reads back. Status
            // 1 also tints the background and shows the live icon, 3 shows gifts and stars, 2
            // shows the notify group.
            switch (itemTopicLiveClass.status)
            {
                case 0:
                    if (itemTopicLiveClass.liveIndex == 1)
                    {
                        CalculatorTimeCountDown(APIRequest.instance.dataListInfoLiveClass.data[i].id, APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st, current_time_server.ToString());
                    }
                    else if (itemTopicLiveClass.liveIndex == 2)
                    {
                        CalculatorTimeCountDown(APIRequest.instance.dataListInfoLiveClass.data[i].id, APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd, current_time_server.ToString());
                    }
                    itemTopicLiveClass.groupTime.SetActive(true);
                    itemTopicLiveClass.groupTime.transform.GetChild(2).GetComponent<Text>().text = timeStart1.ToString("HH:mm");
                    itemTopicLiveClass.groupTime.transform.GetChild(3).GetComponent<Text>().text = timeStart2.ToString("HH:mm");
                    itemTopicLiveClass.Bg.GetComponent<ProceduralImage.ProceduralImage>().color = new Color32(255, 255, 255, 255);
                    break;
                case 1:
                    itemTopicLiveClass.groupTime.SetActive(true);
                    itemTopicLiveClass.groupTime.transform.GetChild(2).GetComponent<Text>().text = timeStart1.ToString("HH:mm");
                    itemTopicLiveClass.groupTime.transform.GetChild(3).GetComponent<Text>().text = timeStart2.ToString("HH:mm");
                    itemTopicLiveClass.Bg.GetComponent<ProceduralImage.ProceduralImage>().color = new Color32(0, 196, 251, 255);
                    itemTopicLiveClass.IconLive.SetActive(true);
                    break;
                case 3:
                    itemTopicLiveClass.groupScore.SetActive(true);
                    // "N0" groups thousands with the current culture's separator, and commas are
                    // then swapped for dots; under a comma-grouping culture 12345 becomes
                    // "12.345".
                    itemTopicLiveClass.groupScore.transform.GetChild(0).GetComponent<Text>().text = APIRequest.instance.dataListInfoLiveClass.data[i].num_gift.ToString("N0").Replace(",", ".");
                    if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.liveClassInfo != null)
                    {
                        if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints.ContainsKey(APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()))
                        {
                            // Stars follow the user's average points for this class: below 30
                            // gives one, 30 up to but not including 70 gives two, and 70 or more
                            // gives three; for example 55 lights two. With no entry for the class,
                            // no star is lit.
                            if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] < 30)
                            {
                                itemTopicLiveClass.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] >= 30 && APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] < 70)
                            {
                                itemTopicLiveClass.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                                itemTopicLiveClass.listStar[1].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else
                            {
                                itemTopicLiveClass.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                                itemTopicLiveClass.listStar[1].transform.GetChild(0).gameObject.SetActive(true);
                                itemTopicLiveClass.listStar[2].transform.GetChild(0).gameObject.SetActive(true);
                            }

                        }
                    }

                    break;
                case 2:
                    itemTopicLiveClass.groupNotify.SetActive(true);
                    break;
            }
            // Auto-opens the detail of the list's first class when the follow mode is 1; this only
            // happens while the page containing index 0 is built.
            if (i == 0 && typeFollow == 1)
            {
                ShowPanelTopicDetailLiveClass(pItemListLiveClass);
            }
        }

        // Every page except the last gets a Next button, wired to the Button on its first child
        // like the Previous button.
        if (mPageIndex != mTotalPage - 1)
        {
            UnityEngine.Events.UnityAction action = delegate
            {
                ShowPage(eLiveClassPageAction.ACTION_NEXT);
            };
            GameObject btn = Instantiate(mNextBtnPref, TopicLiveClassParent.transform);
            var navv = btn.transform.GetChild(0);
            navv.GetComponent<Button>().onClick.AddListener(action);

        }
    }

    /// <summary>
    /// Handles the list response. On success it clears old items, seeds and restarts the clock,
    /// computes mTotalPage, resets to page 0 and builds through LoadPageV2, or shows the
    /// empty-state background when no classes came back. On failure it shows the disconnect popup.
    /// </summary>
    void CallbackGetListInfoLiveClass(bool callback)
    {
        // Every open popup is closed first, whether the request succeeded or failed.
        PopupManager.HideAll();
        if (callback)
        {
            // Destroying while iterating the transform works because Destroy only runs at the end
            // of the frame.
            if (TopicLiveClassParent.transform.childCount > 0)
            {
                foreach (Transform child in TopicLiveClassParent.transform)
                {
                    Destroy(child.gameObject);
                }
            }

            if (APIRequest.instance.dataListInfoLiveClass.data.Count > 0)
            {
                // The first class's current_time is taken as the server time for all countdowns.
                current_time_server = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[0].current_time);
                if (updateTimeServerCoroutine != null)
                {
                    StopCoroutine(updateTimeServerCoroutine);
                }
                // Any earlier clock coroutine is stopped first, so the one-second ticks never
                // stack after several reloads.
                updateTimeServerCoroutine = StartCoroutine(UpdateTimeServer());
                BgNotLiveClass.SetActive(false);
                // Integer division plus one for any remainder gives the ceiling; 23 classes give 2
                // + 1 = 3 pages, and 20 give exactly 2.
                mTotalPage = APIRequest.instance.dataListInfoLiveClass.data.Count / PAGE_SIZE;
                if (APIRequest.instance.dataListInfoLiveClass.data.Count % PAGE_SIZE != 0)
                {
                    mTotalPage++;
                }
                // Every reload starts again on the first page.
                mPageIndex = 0;
                LoadPageV2();
            }
            else
            {
                BgNotLiveClass.SetActive(true);
            }
        }
        else
        {
           var panelThongBao = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            panelThongBao.GetComponent<PanelPopUpThongBaoUnLock>().ShowPopupDisconnectNetwork();
        }
    }

    /// <summary>
    /// Detail panel for the LoadPage path. Its data comes from the clicked ItemTopicLiveClass, and
    /// the start times shown are read back from that item's groupTime children 2 and 3. It
    /// therefore only works with items built by LoadPage with status 0 or 1 for the time rows.
    /// </summary>
    public void ShowPanelTopicDetailLiveClass(GameObject pItemListClass)
    {
        if (!CheckConditionOpenDetailLiveClass(pItemListClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass, pItemListClass.GetComponent<ItemTopicLiveClass>().status))
        {
            CheckShowPopupLiveClass();
            return;
        }
        mPanelDetailTopicLiveClass = Instantiate(PanelDetailTopicLiveClassPrefab, this.transform);
        PanelDetailTopicLiveClass component = mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>();
        component.Title.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().textTitle.text;
        component.Description.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().description;
        // The content image reuses the sprite already shown on the item's ProceduralImage, so no
        // new download is needed.
        component.BgImgContent.GetComponent<Image>().sprite = pItemListClass.GetComponent<ItemTopicLiveClass>().ImgTitle.GetComponent<ProceduralImage.ProceduralImage>().sprite;
        switch (pItemListClass.GetComponent<ItemTopicLiveClass>().status)
        {
            case (int)eLiveClassStatus.Comming:
                if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 1)
                {
                    component.PhatTrucTiep.SetActive(true);
                    // Seconds until the first start. Between 0 and 600 it shows the imminent
                    // layout in red; above 600 it shows both slots in grey and plays clip 0.
                    // Exactly 600, or a past start, leaves the label texts unset.
                    TimeSpan distance = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeStart1) - current_time_server;

                    component.ImgLine1.GetComponent<Image>().sprite = component.SpriteTime;
                    component.ImgLine1.GetComponent<Image>().SetNativeSize();

                    component.ImgLine2.GetComponent<Image>().sprite = component.SpriteTime;
                    component.ImgLine2.GetComponent<Image>().SetNativeSize();

                    if (distance.TotalSeconds > 0 && distance.TotalSeconds < 600)
                    {
                        component.TextLine1.GetComponent<Text>().text = "Sắp diễn ra";
                        component.TextLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
                        // Time text is copied from the list item rather than re-parsed, so it
                        // matches the HH:mm shown in the list.
                        component.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                        component.TextTimeLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);

                        component.TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
                        component.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        component.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                        component.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                    }
                    else if (distance.TotalSeconds > 600)
                    {
                        component.TextLine1.GetComponent<Text>().text = "Khung giờ thứ nhất";
                        component.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        component.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                        component.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);

                        component.TextLine2.GetComponent<Text>().text = "Khung giờ thứ hai";
                        component.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        component.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                        component.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);

                        component.btnChuaDenGio.SetActive(true);
                        // The clip is set on the button's AudioSource right before Play, so the
                        // prefab's own clip is replaced.
                        component.btnChuaDenGio.GetComponent<AudioSource>().clip = anouncementVoice[0];
                        component.btnChuaDenGio.GetComponent<AudioSource>().Play();
                    }
                }
                else if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 2)
                {
                    // For the second slot, the first line is always shown as passed and the second
                    // as upcoming in red; the voice clip only plays when the second start is more
                    // than ten minutes away.
                    TimeSpan distances = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeStart2) - current_time_server;

                    component.PhatTrucTiep.SetActive(true);
                    component.ImgLine1.GetComponent<Image>().sprite = component.SpriteTime;
                    component.ImgLine1.GetComponent<Image>().SetNativeSize();
                    component.ImgLine2.GetComponent<Image>().sprite = component.SpriteTime;
                    component.ImgLine2.GetComponent<Image>().SetNativeSize();
                    component.TextLine1.GetComponent<Text>().text = "Đã diễn ra";
                    component.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                    component.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                    component.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                    component.TextLine2.GetComponent<Text>().text = "Sắp diễn ra";
                    component.TextLine2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
                    component.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                    component.TextTimeline2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);

                    if (distances.TotalSeconds > 600)
                    {
                        component.btnChuaDenGio.SetActive(true);
                        component.btnChuaDenGio.GetComponent<AudioSource>().clip = anouncementVoice[1];
                        component.btnChuaDenGio.GetComponent<AudioSource>().Play();
                    }
                }
                break;

            case (int)eLiveClassStatus.Live:
                component.ImageLive.SetActive(true);
                if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 1)
                {
                    component.PhatTrucTiep.SetActive(true);
                    component.ImgLine1.GetComponent<Image>().sprite = component.SpriteLive;
                    component.ImgLine1.GetComponent<Image>().SetNativeSize();
                    component.ImgLine2.GetComponent<Image>().sprite = component.SpriteTime;
                    component.ImgLine2.GetComponent<Image>().SetNativeSize();
                    component.TextLine1.GetComponent<Text>().text = "Đang phát trực tiếp";
                    component.TextLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
                    component.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                    component.TextTimeLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
                    component.TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
                    component.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                    component.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                    component.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                    // Seconds until the running slot ends; with less than 60 s left the join
                    // button is hidden, for example 45 s hides it and 120 s shows it.
                    TimeSpan distance = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeEnd1) - current_time_server;

                    if (distance.TotalSeconds < 60)
                    {
                        component.BtnThamGiaLiveClass.SetActive(false);
                    }
                    else
                    {
                        component.BtnThamGiaLiveClass.SetActive(true);
                    }

                }
                else if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 2)
                {
                    component.PhatTrucTiep.SetActive(true);
                    component.ImgLine1.GetComponent<Image>().sprite = component.SpriteTime;
                    component.ImgLine1.GetComponent<Image>().SetNativeSize();
                    component.ImgLine2.GetComponent<Image>().sprite = component.SpriteLive;
                    component.ImgLine2.GetComponent<Image>().SetNativeSize();
                    component.TextLine1.GetComponent<Text>().text = "Đã diễn ra";
                    component.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                    component.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                    component.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                    component.TextLine2.GetComponent<Text>().text = "Đang phát trực tiếp";
                    component.TextLine2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
                    component.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                    component.TextTimeline2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);

                    TimeSpan distance = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeEnd2) - current_time_server;

                    if (distance.TotalSeconds < 60)
                    {
                        component.BtnThamGiaLiveClass.SetActive(false);
                    }
                    else
                    {
                        component.BtnThamGiaLiveClass.SetActive(true);
                    }
                }
                break;

            case (int)eLiveClassStatus.Replay:
                component.PhatLai.SetActive(true);
                break;

            case (int)eLiveClassStatus.Notification:
                component.PhatLai.SetActive(true);
                break;
            default:
                break;
        }


    }

    /// <summary>
    /// VIP users may open every class. Non-VIP users may open classes whose status is Comming or
    /// Live. For Replay or Notification they may only open the first class in the list with one of
    /// those statuses and a non-empty start_time_1st.
    /// </summary>
    private bool CheckConditionOpenDetailLiveClass(string idLiveClass, int statusLiveClass)
    {
        if (!Define.isUserVip())
        {
            if (statusLiveClass == (int)eLiveClassStatus.Comming || statusLiveClass == (int)eLiveClassStatus.Live)
            {
                return true;
            }
            else if (statusLiveClass == (int)eLiveClassStatus.Replay || statusLiveClass == (int)eLiveClassStatus.Notification)
            {
                List<InfolLiveClass> listLiveClass = new List<InfolLiveClass>();
                // The scan keeps the server's list order, so "first" means the earliest such entry
                // in the response. For example, with [Live A, Replay B without start time, Replay
                // C, Notification D], only C opens.
                for (int i = 0; i < APIRequest.instance.dataListInfoLiveClass.data.Count; i++)
                {
                    int status = APIRequest.instance.dataListInfoLiveClass.data[i].status;
                    if (status == (int)eLiveClassStatus.Replay || status == (int)eLiveClassStatus.Notification)
                    {
                        if (!string.IsNullOrEmpty(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st))
                        {
                            listLiveClass.Add(APIRequest.instance.dataListInfoLiveClass.data[i]);
                        }
                    }
                }

                if (listLiveClass.Count > 0)
                {
                    // The id is converted to a string because callers pass it as a string from
                    // either the item component or the scroller's int id.
                    if (Convert.ToString(listLiveClass[0].id).Equals(idLiveClass))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        return true;
    }

    public void OnClickLiveClass(bool isReplay)
    {
    }
    /// <summary>
    /// Runs the same early exits as the popup check: a flash sale, the math-config switch or the
    /// MHBL condition show nothing. Otherwise non-VIP users get the upgrade banner and VIP users
    /// trigger a list reload.
    /// </summary>
    private void CheckConditionShowBannerUpgradeVIPUser()
    {
        if (FlashSale.isFlashSale())
        {
            return;
        }

        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            return;
        }

        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            return;
        }

        if (!Define.isUserVip())
        {
            Instantiate(bannerUpgradeVIPNow, canvas2.transform);
        }
        else
        {
            // Assigning true goes through the property setter, which reloads the list with type 0
            // and resets the flag.
            _IsGetNewListLiveClass = true;
        }
    }

    /// <summary>
    /// Advances the server clock locally by one second per WaitForSeconds(1) so countdowns need no
    /// further server calls. It runs until the object is destroyed; each successful list reload
    /// stops the previous copy before starting a new one.
    /// </summary>
    IEnumerator UpdateTimeServer()
    {
        while (true)
        {
            // WaitForSeconds counts scaled time, so the clock only advances while Time.timeScale
            // is above zero.
            current_time_server = current_time_server.AddSeconds(1);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Stores start minus current time in seconds for the id; for a start of 10:30:00 and a clock
    /// of 10:20:00 the entry is 600. A start already passed gives a negative value.
    /// </summary>
    void CalculatorTimeCountDown(int liveid, string pTimeStart, string pTimeCureent)
    {
        // The clock arrives as a string from DateTime.ToString() and is parsed back with the
        // current culture, so fractions of a second are dropped.
        var time1 = Convert.ToDateTime(pTimeCureent);
        var time2 = Convert.ToDateTime(pTimeStart);
        TimeSpan currentTime = time2 - time1;
        minutesCountDownLiveClass[liveid] = (float)currentTime.TotalSeconds;
    }
    /// <summary>
    /// Leaves the list after a half-second wait with the spinner shown. It resets DataManager data
    /// and the MHBL channel, then loads a scene chosen from channelVAS, clearing that channel to
    /// NONE before leaving for English, category or math.
    /// </summary>
    public void OnClickBackPanelListLiveClass()
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.ResetData();
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;

            switch (DataManager.Instance.jalnenixState.channelVAS)
            {
                case CHANEL_TO_VAS_FROM_SCENE.ENGLISH:
                    DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                    Define.loadScene(Define.SCENE_HOME);
                    break;
                case CHANEL_TO_VAS_FROM_SCENE.CATEGORY:
                    DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                    Define.loadScene(Define.SCENE_CATEGORIES);
                    break;
                case CHANEL_TO_VAS_FROM_SCENE.MATH:
                    DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                    // The math route returns to the scene named by the current math level, not to
                    // a fixed scene.
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                    break;
                case CHANEL_TO_VAS_FROM_SCENE.NONE:
                    Define.loadScene(Define.SCENE_HOME);
                    break;
                default:
                    Define.loadScene(Define.SCENE_HOME);
                    break;
            }

        }, 0.5f);

    }

    /// <summary>
    /// Decides what appears after returning from a live-class game, trying each exit in turn. It
    /// shows nothing for the math-config switch, the MHBL condition, a flash sale, or an unfinished
    /// tutorial below level 2. VIP users may get the VAS panel. Everyone else gets the upgrade
    /// banner, and the open detail panel is destroyed.
    /// </summary>
    public void OnClickBackFromLiveClassGame()
    {

        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            return;
        }

        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            return;
        }

        if (FlashSale.isFlashSale())
        {
            return;
        }

        // A missing "Tutorial" key counts as 0, so a fresh install below level 2 returns without
        // showing an offer.
        if (PlayerPrefs.GetInt("Tutorial", 0) == 0 && DataManager.Instance.getLevel() < 2)
        {
            return;
        }

        if (Define.isUserVip() && Define.isVietNamVersion() && DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 && !APIRequest.instance.profileUser.is_buy_package_special)
        {
            string last_day_order_success = PlayerPrefs.GetString(DataInfo.OrderVASSuccess, "");
            // Today's local date in ddMMyyyy form is compared with the stored date of the last
            // successful VAS order, so the panel appears at most on days without such an order.
            string today = DateTime.Today.ToString("ddMMyyyy");
            if (!last_day_order_success.Equals(today))
            {
                // The panel also needs the current game's isCommercial flag to be 1; in every case
                // the VIP branch returns without the banner.
                if (APIRequest.instance.dataGameLiveClass.data.info.isCommercial == 1)
                {
                    var vAS = Instantiate(panelVAS, canvas2.transform);
                    vAS.GetComponent<PanelRegisterVAS>().Init(false);
                }
            }

            return;
        }

        Instantiate(bannerUpgradeVIPNow, canvas2.transform);
        Destroy(mPanelDetailTopicLiveClass);
    }

    /// <summary>
    /// Shows an item image. The cache file is persistentDataPath plus the URL as received, and a
    /// relative URL gets a domain prefix that depends on the native build flag. A cache hit is
    /// decoded from disk; otherwise the image is downloaded.
    /// </summary>
    public void LoadImage(string urlImg, GameObject pItemNotify)
    {
        string path = Application.persistentDataPath + urlImg;
        // The containment check runs on the unprefixed URL, so the cache path comes from the
        // relative path and not from the domain.
        bool isCachePathInside = IsPathInsideFolder(Application.persistentDataPath, path);
        if (!urlImg.Contains("https://"))
        {
            if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
            {
                urlImg = LocalPathUtils.domainSollabex + urlImg;
            }
            else
            {
                urlImg = LocalPathUtils.domain + urlImg;
            }
        }
        // A path outside persistentDataPath is still downloaded but passed a null save path, so
        // nothing is written outside that folder.
        if (!isCachePathInside || !File.Exists(path))
        {
            DownloadImage(urlImg, isCachePathInside ? path : null, pItemNotify);
        }
        else
        {
            if (pItemNotify != null)
            {
                byte[] bytes = System.IO.File.ReadAllBytes(path);
                // The 8x8 size is only a start value; ImageConversion.LoadImage resizes the
                // texture to the file's dimensions.
                Texture2D texture = new Texture2D(8, 8);
                ImageConversion.LoadImage(texture, bytes);
                // The pivot is Vector2.zero, the sprite's bottom-left corner.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                pItemNotify.GetComponent<Image>().sprite = sprite;
            }
        }
    }

    /// <summary>
    /// Returns true when path resolves to a location under baseFolder and false for anything
    /// outside it or anything Path.GetFullPath rejects.
    /// </summary>
    private static bool IsPathInsideFolder(string baseFolder, string path)
    {
        try
        {
            // A single trailing separator is forced onto the base, so a base of "/data/app" does
            // not match "/data/appx/file.png".
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // Ordinal comparison is case-sensitive, so a path that differs from the base only in
            // letter case is treated as outside.
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// The request is created here, and the coroutine either disposes it or hands it to
    /// SaveImageToDisk, which disposes it after writing.
    /// </summary>
    public void DownloadImage(string url, string pathToSaveImage, GameObject pItemNotify)
    {
        var www = UnityWebRequestTexture.GetTexture(url);
        StartCoroutine(_downloadImage(www, pathToSaveImage, pItemNotify));
    }

    private IEnumerator _downloadImage(UnityWebRequest www, string savePath, GameObject pItemNotify)
    {
        yield return www.SendWebRequest();

        // The target image is hidden once the request ends and is re-enabled only on success, so a
        // failed download leaves it hidden.
        if (pItemNotify != null)
        {
            pItemNotify.GetComponent<Image>().enabled = false;
        }
        if (string.IsNullOrEmpty(www.error))
        {
            if (pItemNotify != null)
            {
                var texture = DownloadHandlerTexture.GetContent(www);
                Sprite sprite = texture.ToSprite();
                pItemNotify.GetComponent<Image>().sprite = sprite;
                pItemNotify.GetComponent<Image>().enabled = true;
            }
            // With no save path the downloaded image is shown but not cached, and the request is
            // disposed here.
            if (string.IsNullOrEmpty(savePath))
            {
                www.Dispose();
                yield break;
            }
            // The cache folder for the relative path may not exist yet, so it is created before
            // the write.
            if (!Directory.Exists(Path.GetDirectoryName(savePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(savePath));
            }
            SaveImageToDisk(savePath, www);
        }
        else
        {
            www.Dispose();
        }
    }

    /// <summary>
    /// async void runs the write on a thread-pool task; the handler's data is read on the main
    /// thread first, and the request is disposed once the write ends. Exceptions here
    /// are not observed by the caller.
    /// </summary>
    private async void SaveImageToDisk(string savePath, UnityWebRequest www)
    {
        try
        {
            byte[] data = www.downloadHandler.data;
            await Task.Run(() => File.WriteAllBytes(savePath, data));
        }
        finally
        {
            www.Dispose();
        }
    }
}
