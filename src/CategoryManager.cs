/*
 * Runs the category scene as a singleton MonoBehaviour: Start restores the tab stored in the
 * static CategoryTabRecentPlay.categoryType, writes shared DataManager state, and then decides
 * which buttons and popups appear. Choosing a tab writes that static value, fills listDefault from
 * APIRequest's category data and refreshes the remaining-plays text. The gift-box, back and
 * special-package handlers set DataManager, analytics and FlashSale statics, show WaitingCycle and
 * then leave the scene after a short TaskUtil.Delay. Every popup is instantiated under Canvas2
 * from a serialized prefab. CategoryTabRecentPlay.categoryType is static, so it survives scene
 * loads and is read again by the next Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Random = UnityEngine.Random;

public class CategoryManager : MonoBehaviour
{
    
    public static Action<bool> onClickMHBLVAS;
    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy. CategoryPopupMHBLController reads
    /// Instance.Canvas2 through it, so it must be alive while that popup is.
    /// </summary>
    public static CategoryManager Instance;
    [SerializeField] TextMeshProUGUI txtNumPlayFree;
    [SerializeField] GameObject PanelOutOfPlayCategory;
    [SerializeField] GameObject PanelEarnPlayCategory;
    [SerializeField] GameObject PanelEarnEnoughCategory;
    [SerializeField] public GameObject PanelParentGate;
    [SerializeField] GameObject Loadding;
    [SerializeField] GameObject PanelTotalPlayFree;
    [SerializeField] GameObject PanelPopupMHBL;
    [SerializeField] GameObject PanelPopupMHBLFlashSale;
    public GameObject PanelVipAccessFlashSale;
    public GameObject panelBackToHome,Canvas2;
    [SerializeField] GameObject PanelGiftCategory;
    [SerializeField] GameObject PanelEarnPlayMath;
    [SerializeField] GameObject RequireVipStory;
    [SerializeField] AudioSource source;
    [SerializeField] List<GameObject> listBtnMHBL;
    [Header("VAS Event")]
    [SerializeField] GameObject btnVAS;
    [SerializeField] GameObject PanelSpecialPackage;
    [SerializeField] GameObject PanelSuggestSpecialPackage;
    [SerializeField] Text txtTimeVAS;
    
    
    
    #region test

    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    private static extern bool ShowWindow(IntPtr  hWnd, int nCmdShow);
    
    [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
    private static extern IntPtr GetActiveWindow();
    #endregion 
    
    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    public static extern IntPtr FindWindow(System.String className, System.String windowName);
    
    bool _isUpdateStatusInPanel = false;
    /// <summary>
    /// Acts as a trigger rather than stored state: assigning true runs
    /// CheckPanelStateAfterEndAction and then stores false, so the getter reads false after any
    /// assignment. Assigning false only stores false.
    /// </summary>
    public bool _IsUpdateStatusInPanel
    {
        get { return _isUpdateStatusInPanel; }
        set
        {
            _isUpdateStatusInPanel = value;
            if (_isUpdateStatusInPanel)
            {
                _isUpdateStatusInPanel = false;
                CheckPanelStateAfterEndAction();
            }
        }
    }
    
    private void Awake()
    {
        // Only the first instance claims Instance; a later one is not destroyed and leaves
        // Instance pointing at the earlier object.
        if (Instance == null)
        {
            Instance = this;
        }
        // Command 3 passed to ShowWindow maximizes the active window. On Windows this runs on every
        // Awake, whether or not this instance became Instance.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            ShowWindow(GetActiveWindow(),3);
        }
    }


    /// <summary>
    /// Guards the one-time switch to panelBackToHome in ShowPanelLoadDataFailed.
    /// </summary>
    bool isOnStartScene = true;
    private int presentTypeValue = -1;
    /// <summary>
    /// The order matters. Initialize runs only when a tab was remembered (value above 0), and it
    /// overwrites categoryType with a value of 1 to 3. The later -1 check and
    /// CheckShowPopupMHBLEnglish therefore only take effect on entries with no remembered tab. For
    /// example, a stored 2 opens the story tab and skips the popup check, while a stored -1
    /// increments countLoadHome and lets the popup check proceed.
    /// </summary>
    private void Start()
    {
       

        if (CategoryTabRecentPlay.categoryType > 0)
        {
            Initialize();
        }


        DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive = true;
        DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
        DataManager.Instance.jalnenixState.stateGameThread = STATE_DOWNLOAD_THREAD.CATEGORY;
        if (CategoryTabRecentPlay.categoryType == -1)
        {
            DataManager.Instance.jalnenixCategoryConfig.countLoadHome++;
        }

        CheckShowButton();
        CheckShowPopupGiftCategory();
        CheckShowPopupMHBLEnglish();
    }
    void Initialize()
    {
       
        // Clamps higher values down to the game tab, so a stored 7 opens tab 3. Values 1 to 3 pass
        // through unchanged.
        if (CategoryTabRecentPlay.categoryType > 3)
        {
            CategoryTabRecentPlay.categoryType = 3;
        }

        presentTypeValue = CategoryTabRecentPlay.categoryType;
        OnClickBtnCtgType(presentTypeValue);
        // The loading overlay stays up for one second after the tab is built. Loadding is hidden
        // here only on the Initialize path.
        StartCoroutine(DelayDisableLoadding());
    }
    #region Button MHBL
    /// <summary>
    /// Produces one of three outcomes for every non-null entry in listBtnMHBL. The first condition
    /// (non-VIP, NonVipInstall.isNone, the over-2025 class flag, and already registered) hides them
    /// all and returns. VIP users, or the isOffEnglishForVipMath setting, also hide them. Everyone
    /// else sees them. The first condition is repeated in CheckShowPopupMHBLEnglish so that the
    /// popup follows the same rule as the buttons.
    /// </summary>
    public void CheckShowButton()
    {
        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            for (int i = 0; i < listBtnMHBL.Count; i++)
            {
                if (listBtnMHBL[i] != null)
                {
                    listBtnMHBL[i].SetActive(false);
                }
            }
            return;
        }

        if (Define.isUserVip() == true || DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            for (int i = 0; i < listBtnMHBL.Count; i++)
            {
                if (listBtnMHBL[i] != null)
                {
                    listBtnMHBL[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < listBtnMHBL.Count; i++)
            {
                if (listBtnMHBL[i] != null)
                {
                    listBtnMHBL[i].SetActive(true);
                }
            }
        }
    }

    #endregion
    IEnumerator DelayDisableLoadding()
    {
        yield return new WaitForSeconds(1f);
        Loadding.SetActive(false);
    }
    public void SetVolume(float _volume)
    {
        source.volume = _volume;
    }


    /// <summary>
    /// Returns without doing anything when the category data is null or empty. The loop only acts
    /// as a gate: it needs some category that has a non-empty item with children. The index passed
    /// on is then the first category whose categoryType equals type, whichever category passed the
    /// gate. Example: data [A(type 1, with children), B(type 3)] and type 3 gives
    /// SetUpPanelByType(3, 1). If no category has that type, nothing is set up.
    /// </summary>
    void InitScreenListCategoryByType(int type)
    {
        //type : 1 -> Video, 2 -> Tranh Truyen, 3 -> MiniGames
        if (APIRequest.instance.dataCategories == null || APIRequest.instance.dataCategories.data == null || APIRequest.instance.dataCategories.data.Count <= 0) return;
        var tmpCategoryBases = APIRequest.instance.dataCategories.data;

        foreach (var categoryBase in tmpCategoryBases)
        {
            if (categoryBase.items.Count <= 0) continue;

            if (categoryBase.items.Exists(x => x.items.Count > 0))
            {
                var index = APIRequest.instance.dataCategories.data.FindIndex(a => a.categoryType == type);
                if (index >= 0)
                {
                    listDefault.SetUpPanelByType(type,index);
                    return;
                }
            }
        }
    }

    public PanelCategoryListController listDefault;
    public PanelCategoryDetailListController detailList;

    /// <summary>
    /// Only the two main and two list states for video and story lead to an item refresh in
    /// CheckPanelStateAfterEndAction; the game states do nothing there.
    /// </summary>
    public enum categoryPanelState
    {
        showPanelMainVideo = 1,
        showPanelMainStory = 2,
        showPanelMainGame = 3,
        showPanelListVideo = 4,
        showPanelListStory = 5,
        showPanelListGames = 6,
        showPanelListUnitGames = 7
    }

    public categoryPanelState panelState = categoryPanelState.showPanelMainVideo;

    #region HEADER_ACTION

    /// <summary>
    /// WaitingCycle appears at once. After 0.5 s the Benefit statics are set for the home scene,
    /// DataManager and its back counter are reset, and the channel is cleared before the home scene
    /// loads. CategoryTabRecentPlay.categoryType is not touched here.
    /// </summary>
    public void OnClickBack()
    {
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Benefit.BenefitClass.source = Benefit.BenefitClass.BENEFIT_SOUCRE.Categories;
            Benefit.BenefitClass.typeBackground = Benefit.BenefitClass.BENEFIT_TYPE_BACKGROUND.ENGLISH_2;
            Benefit.BenefitClass.isShowBenefitOnHomeEnglish = true;

            DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;
            DataManager.Instance.ResetData();
            DataManager.Instance.jalnenixCategoryConfig.ResetCountBack();
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);

    }
    /// <summary>
    /// Setting categoryType to -1 makes a later Start of this scene take the no-tab path, unless
    /// something changes the value in between.
    /// </summary>
    public void OnClickMarketGames()
    {
        CategoryTabRecentPlay.categoryType = -1;
        DataManager.Instance.jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.SUPERMARKET;
        SceneManager.LoadSceneAsync("SupperMarketGame");
    }
    public void OnClickParentGate()
    {
        // The parent gate opened from the header gets indexChild 12, while the flash-sale gift-box
        // handlers below use 1.
        Instantiate(PanelParentGate, Canvas2.transform).GetComponent<PanelBoMe>().indexChild = 12;
    }
    #endregion

    #region Move Action

    /// <summary>
    /// Waits one second without showing WaitingCycle, then loads the scene.
    /// </summary>
    public void OnMoveToMHBL()
    {
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_STORY_MHBL);
        }, 1.0f);
    }

    #endregion

    #region CATEGORY_DEFAULT_SCREEN

    /// <summary>
    /// The free-plays counter is visible only on tab 3, and only for users for whom
    /// Define.isUserFree is true; it is hidden in every other case.
    /// </summary>
    public void SetActiveNumPlay(int btnType)
    {
        if (btnType == 3)
        {
            if (Define.isUserFree())
            {
                PanelTotalPlayFree.SetActive(true);
            }
            else
            {
                PanelTotalPlayFree.SetActive(false);
            }
        }
        else
        {
            PanelTotalPlayFree.SetActive(false);
        }
    }
    /// <summary>
    /// Writes the static tab first so that it persists across scenes, then builds the list and sets
    /// typeTabCategory. Values other than 1 to 3 leave typeTabCategory as it was. Example: 2 hides
    /// the counter, builds the story list, sets STORY, and still refreshes the counter text.
    /// </summary>
    public void OnClickBtnCtgType(int btnType)
    {
        CategoryTabRecentPlay.categoryType = btnType;
        SetActiveNumPlay(btnType);

        InitScreenListCategoryByType(btnType);

        switch (btnType)
        {
            case 1:
                {
                    DataManager.Instance.jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.VIDEO;
                    break;
                }
            case 2:
                {
                    DataManager.Instance.jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.STORY;
                    break;
                }
            case 3:
                {
                    DataManager.Instance.jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.GAME;
                    break;
                }
        }

        UpdateNumPlayFree();
    }

    /// <summary>
    /// Each Show* panel helper instantiates its prefab under Canvas2 and resets local scale and
    /// rotation, so the panel does not inherit an odd transform from the prefab or the parent.
    /// </summary>
    public void ShowPanelOutOfFreeCategory()
    {
        var tmpPanel = Instantiate(PanelOutOfPlayCategory, Canvas2.transform);
        tmpPanel.transform.localScale = Vector3.one;
        tmpPanel.transform.localRotation = Quaternion.identity;
    }

    public void ShowPanelEarnPlayCategory()
    {
        var tmpPanel = Instantiate(PanelEarnPlayCategory, Canvas2.transform);
        tmpPanel.transform.localScale = Vector3.one;
        tmpPanel.transform.localRotation = Quaternion.identity;
    }

    public void ShowPanelEarnPlayMath()
    {
        var tmpPanel = Instantiate(PanelEarnPlayMath, Canvas2.transform);
        tmpPanel.transform.localScale = Vector3.one;
        tmpPanel.transform.localRotation = Quaternion.identity;
    }

    public void ShowPanelEarnEnoughCategory()
    {
        var tmpPanel = Instantiate(PanelEarnEnoughCategory, Canvas2.transform);
        tmpPanel.transform.localScale = Vector3.one;
        tmpPanel.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// The prefab must carry a StoryPopupRequireVipManager; the flag picks POPUP_1 when true and
    /// POPUP_2 when false.
    /// </summary>
    public void ShowRequireVipStory(bool isPopup1)
    {
        var popup = Instantiate(RequireVipStory, Canvas2.transform);
        popup.transform.localScale = Vector3.one;
        popup.transform.localRotation = Quaternion.identity;
        if (isPopup1)
        {
            popup.GetComponent<StoryPopupRequireVipManager>().SetPopup(CATEGORY_JALNENIX.POPUP_VIP.POPUP_1);
        }
        else
        {
            popup.GetComponent<StoryPopupRequireVipManager>().SetPopup(CATEGORY_JALNENIX.POPUP_VIP.POPUP_2);
        }
    }

    #region EVEN
    /// <summary>
    /// After 0.5 s WaitingCycle is hidden and optional tracking runs. The shown flag is written to
    /// PlayerPrefs only when the prefab reference still exists. If OnDestroy has cleared it,
    /// nothing opens, but the cycle is still hidden.
    /// </summary>
    public void ShowSpecialPackage(bool isTracking)
    {
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            WaitingCycle.HideCycle();
            if (isTracking)
                UsingFirebaseAnalytic.instance.TrackingShowEventHome();

            if (PanelSpecialPackage)
            {
                PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_SPECIAL_PACKAGE, DataInfo.YES);
                Instantiate(PanelSpecialPackage, Canvas2.transform);
            }
        }, 0.5f);
    }

    /// <summary>
    /// The panel reopens only when all five checks pass: a current page other than -1, a VIP user,
    /// the summer-2024 package flag, the Vietnam version, and not in review mode.
    /// </summary>
    public void CheckShowSpecialPackageWhenBack()
    {
        if (SpecialPackage.currentPageSpecialPackage == -1 || 
            Define.isUserVip() == false || 
            DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 == false ||
            Define.isVietNamVersion() == false ||
            DataManager.Instance.jalnenixKeyBool.isReview)
        {
            return;
        }
        if (PanelSpecialPackage)
        {
            Instantiate(PanelSpecialPackage, Canvas2.transform);
        }
    }

    /// <summary>
    /// The tracking event fires only when the suggestion panel is actually instantiated.
    /// </summary>
    public void CheckShowSuggestSpecialPackage()
    {
        if (DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageCategory == false)
        {
            return;
        }
        if (SpecialPackage.isAllowShowPopupSuggestSpecialPackage() && PanelSuggestSpecialPackage)
        {
            UsingFirebaseAnalytic.instance.TrackingSuggestShowEventHome();
             Instantiate(PanelSuggestSpecialPackage, Canvas2.transform);
        }
    }

    #endregion

    /// <summary>
    /// Picks a single panel. Without math VIP: no plays left gives out-of-free; not yet learned
    /// today gives earn-play; otherwise earn-enough. With math VIP, the math gift is offered while
    /// its limit key reads NO. Example: 0 plays left and the limit key absent leads to
    /// ShowPanelEarnPlayMath.
    /// </summary>
    public void OnClickNumPlay()
    {
        if (!Define.isUserVipMath())
        {
            string hasLearnedADay = PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY);
            if (DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay == 0)
            {
                ShowPanelOutOfFreeCategory();
            }
            else if (hasLearnedADay.Equals(DataInfo.NO))
            {
                ShowPanelEarnPlayCategory();
            }
            else
            {
                ShowPanelEarnEnoughCategory();
            }
            return;
        }

        string hasLearned = PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY);
        // A missing limit key counts as DataInfo.NO, so the math gift is offered until that key is
        // written with another value.
        string giftMathLimit = PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT, DataInfo.NO);
        if (DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay == 0)
        {
            if (giftMathLimit.Equals(DataInfo.NO))
            {
                ShowPanelEarnPlayMath();
            }
            else
            {
                ShowPanelOutOfFreeCategory();
            }
        }
        else if (hasLearned.Equals(DataInfo.NO))
        {
            ShowPanelEarnPlayCategory();
        }
        else if (giftMathLimit.Equals(DataInfo.NO))
        {
            ShowPanelEarnPlayMath();
        }
        else
        {
            ShowPanelEarnEnoughCategory();
        }
    }
    #endregion
    /// <summary>
    /// Shows remaining plays over the daily maximum. For example, categoryGamePerDay 2 and
    /// getMaxGamePerDay 5 display "2/5".
    /// </summary>
    public void UpdateNumPlayFree()
    {
        txtNumPlayFree.text = DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay.ToString() +
                              "/" +
                              DataManager.Instance.jalnenixCategoryConfig.getMaxGamePerDay().ToString();
    }

    void ShowPanelLoadDataFailed()
    {
        //show out category full screen
        if (isOnStartScene)
        {
            isOnStartScene = false;
            panelBackToHome.SetActive(true);
            listDefault.gameObject.SetActive(false);
        }
    }

    #region CATEGORY_DETAIL_SCREEN

    /// <summary>
    /// Reads the id of users[0], so userInfo must hold at least one user. The request runs as a
    /// coroutine on this component and stops if it is destroyed.
    /// </summary>
    public void StartCallAPIDetail(int categoryid, int categoryType, string categoryGame)
    {
        StartCoroutine(APIRequest.instance.ApiGetListCategoryByType(
            APIRequest.instance.userInfo.users[0].id.ToString(),
            DataManager.Instance.getIdLevel().ToString(),
            categoryid.ToString(),
            categoryType,
            categoryGame,
            CallbackGetListDetailMainCategory));
    }

    /// <summary>
    /// The first argument is ignored; the other two are forwarded to detailList with a fixed 1.
    /// </summary>
    private void CallbackGetListDetailMainCategory(bool param1, int param2, string param3)
    {
        detailList.InitItem(param2, param3, 1);
    }

    #endregion

    /// <summary>
    /// Refreshes item status on whichever list is currently visible: listDefault for the main video
    /// and story screens, detailList for their list screens.
    /// </summary>
    public void CheckPanelStateAfterEndAction()
    {
        //check item by status
        switch (panelState)
        {
            case categoryPanelState.showPanelMainVideo:
                listDefault.ChangeItemsStatusByType();
                break;
            case categoryPanelState.showPanelMainStory:
                listDefault.ChangeItemsStatusByType();
                break;
            case categoryPanelState.showPanelListVideo:
                detailList.ChangeItemsStatusByType();
                break;
            case categoryPanelState.showPanelListStory:
                detailList.ChangeItemsStatusByType();
                break;
        }
    }

    #region Popup Gift Category
    /// <summary>
    /// Skipped on the Indo version. Otherwise the check runs 0.25 s later.
    /// </summary>
    public void CheckShowPopupGiftCategory()
    {
        if (Define.isIndoVersion())
        {
            return;
        }
        StartCoroutine(DelayCheckShowPopupGiftCategory());
    }

    /// <summary>
    /// The daily gift takes precedence, and at most one gift panel opens per call.
    /// typeGiftCategoryEnglish is set before Instantiate so that the value is in place when the
    /// panel's own Awake and Start run.
    /// </summary>
    IEnumerator DelayCheckShowPopupGiftCategory()
    {
        yield return new WaitForSeconds(0.25f);

        if (PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_DAILY).Equals(DataInfo.NO))
        {
            DataManager.Instance.jalnenixState.typeGiftCategoryEnglish = TYPE_GIFT_CATEGORY_ENGLISH.DAILY;
            Instantiate(PanelGiftCategory, Canvas2.transform);
            yield break;
        }

        if (PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_LEARN).Equals(DataInfo.NO))
        {
            DataManager.Instance.jalnenixState.typeGiftCategoryEnglish = TYPE_GIFT_CATEGORY_ENGLISH.LEARN;
            Instantiate(PanelGiftCategory, Canvas2.transform);
        }
    }



    #endregion
    /// <summary>
    /// Clearing the prefab references makes the null checks in delayed callbacks such as
    /// ShowSpecialPackage skip instantiation. Instance is cleared whether or not it refers to this
    /// object.
    /// </summary>
    private void OnDestroy()
    {
        PanelGiftCategory = null;
        PanelOutOfPlayCategory = null;
        PanelEarnEnoughCategory = null;
        PanelEarnPlayCategory = null;
        PanelSuggestSpecialPackage = null;
        PanelSpecialPackage = null;
        Instance = null;
    }

    #region MHBL

    /// <summary>
    /// On a flash sale, the handler either opens the parent gate or moves through FlashSale after
    /// 0.5 s, and returns early. Otherwise it sets the register sources and moves through
    /// MHBLClass. Of the four gift-box handlers, only this one sets isIgnoreShowPopupMHBL; the
    /// others differ only in the tracking call, the flash-sale channel and the category-details
    /// value.
    /// </summary>
    public void OnClickMHBLOnMain()
    {
        UsingFirebaseAnalytic.instance.TrackingOnClickMHBLMainCategory();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Category_GiftBox;

        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.GiftBoxCategories4;
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                Instantiate(PanelParentGate, Canvas2.transform).GetComponent<PanelBoMe>().indexChild = 1;
            }
            else
            {
                WaitingCycle.WaitingForResponse(Canvas2.transform);
                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);
            }
            return;
        }
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Category_GiftBox;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Category_GiftBox);
        UsingFirebaseAnalytic.instance.SetSourceCategoryDetails(REGISTER_CATEGORY_DETAILS.Home);
        DataManager.Instance.jalnenixCategoryConfig.isIgnoreShowPopupMHBL = true;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        TaskUtil.Delay(this, () =>
        {
            MHBLClass.MoveMHBL();
        }, 0.5f);
    }

    public void OnClickMHBLOnGame()
    {
        UsingFirebaseAnalytic.instance.TrackingOnClickMHBLGameCategory();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Category_GiftBox;
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.GiftBoxGame4;
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                Instantiate(PanelParentGate, Canvas2.transform).GetComponent<PanelBoMe>().indexChild = 1;
            }
            else
            {
                WaitingCycle.WaitingForResponse(Canvas2.transform);
                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);
            }
            return;
        }
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Category_GiftBox;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Category_GiftBox);
        UsingFirebaseAnalytic.instance.SetSourceCategoryDetails(REGISTER_CATEGORY_DETAILS.Game);
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        TaskUtil.Delay(this, () =>
        {
            MHBLClass.MoveMHBL();
        }, 0.5f);
    }

    public void OnClickMHBLOnVideo()
    {
        UsingFirebaseAnalytic.instance.TrackingOnClickMHBLVideoCategory();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Category_GiftBox;
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.GiftBoxSong4;
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                Instantiate(PanelParentGate, Canvas2.transform).GetComponent<PanelBoMe>().indexChild = 1;
            }
            else
            {
                WaitingCycle.WaitingForResponse(Canvas2.transform);
                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);
            }
            return;
        }
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Category_GiftBox;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Category_GiftBox);
        UsingFirebaseAnalytic.instance.SetSourceCategoryDetails(REGISTER_CATEGORY_DETAILS.Song);
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        TaskUtil.Delay(this, () =>
        {
            MHBLClass.MoveMHBL();
        }, 0.5f);
    }

    public void OnClickMHBLOnStory()
    {
        UsingFirebaseAnalytic.instance.TrackingOnClickMHBLStoryCategory();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Category_GiftBox;
        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.GiftBoxStory4;
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                Instantiate(PanelParentGate, Canvas2.transform).GetComponent<PanelBoMe>().indexChild = 1;
            }
            else
            {
                WaitingCycle.WaitingForResponse(Canvas2.transform);
                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);
            }
            return;
        }
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Category_GiftBox;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Category_GiftBox);
        UsingFirebaseAnalytic.instance.SetSourceCategoryDetails(REGISTER_CATEGORY_DETAILS.Story);
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        TaskUtil.Delay(this, () =>
        {
            MHBLClass.MoveMHBL();
        }, 0.5f);
    }



    #endregion

    #region Popup MHBL when close category

    /// <summary>
    /// Any skip condition resets isIgnoreShowPopupMHBL to false, so an ignore set by
    /// OnClickMHBLOnMain or the popup's OnRegister suppresses exactly one check. The popup also
    /// needs isShowMHBLWhenBack, and then shows the flash-sale variant or the normal one. The
    /// normal one is dropped under the same conditions that hide the buttons in CheckShowButton.
    /// </summary>
    public void CheckShowPopupMHBLEnglish()
    {
        if (Define.isUserVip() || DataManager.Instance.jalnenixCategoryConfig.isIgnoreShowPopupMHBL
            || APIRequest.instance.profileUser.days_register_mhbl_flashsale > 0 || CategoryTabRecentPlay.categoryType != -1)
        {
            DataManager.Instance.jalnenixCategoryConfig.isIgnoreShowPopupMHBL = false;
            return;
        }
        if (DataManager.Instance.jalnenixCategoryConfig.isShowMHBLWhenBack())
        {
            if (FlashSale.isFlashSale())
            {
                if (FlashSale.isOffPopup()) return;
                FlashSale.channel = FLASH_SALE_CHANNEL.PopupCategories4;
                var _panel = Instantiate(PanelPopupMHBLFlashSale, Canvas2.transform);
                _panel.transform.localScale = Vector3.one;
                _panel.transform.localRotation = Quaternion.identity;
            }
            else
            {
                if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
                {
                    return;
                }
                if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
                {
                    return;
                }
                var _panel = Instantiate(PanelPopupMHBL, Canvas2.transform);
                _panel.transform.localScale = Vector3.one;
                _panel.transform.localRotation = Quaternion.identity;
            }

        }



    }

    #endregion
}
