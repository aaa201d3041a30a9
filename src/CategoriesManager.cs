/*
 * Drives the categories menu screen. On start it requests the category list and shows at most one
 * of the new-day, lesson-complete or buy-VIP popups on a second canvas. It also fires off requests
 * for units and the week index. When the category request succeeds, the panel named by the static
 * openDirectly opens and openDirectly is reset. Each panel opener checks that its category type
 * exists, then initialises its panel controller and recolours the camera background. Starting a
 * game or song stores the item type in shared state and sets the flag that suppresses the buy-VIP
 * popup once.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class CategoriesManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads. A value other than NONE opens that panel
    /// once the category request returns, and it also keeps the buy-VIP popup from opening on
    /// start.
    /// </summary>
    public static Open_Category openDirectly = Open_Category.NONE;
    [SerializeField] GameObject mainMenu;
    [SerializeField] StickerPanelController stickerController;
    [SerializeField] StoryPanelController storyController;
    [SerializeField] SongPanelController songController;
    [SerializeField] GamePanelController gameController;
    [SerializeField] private GameObject _bottomMenu;
    [SerializeField] private VerticalLayoutGroup _vertical;
    [SerializeField] private GameObject _bottomFakePC;
    [SerializeField] GameObject newDayCategoriesPrefab;
    [SerializeField] GameObject EarnCategoryGamesPrefab;
    [SerializeField] GameObject OutOfNumberGamePrefab;
    [SerializeField] GameObject SuggestLearningClassPrefab;
    [SerializeField] GameObject CategoryBuyVipPrefab;
    [SerializeField] GameObject CategoryBuyVipPrefabFlashSale;
    [SerializeField] GameObject canvas2;
    [SerializeField] LoadCategoryItem loader;

    [SerializeField] GameObject loadingGO;

    [SerializeField] Color categoryColor;
    [SerializeField] Color stickerColor;
    [SerializeField] Color storyColor;
    [SerializeField] Color songColor;
    [SerializeField] Color gameColor;
    void Awake()
    {
        // Sets a windowed size with a 9:16 portrait shape taken from the display height: a
        // 1080-pixel-high display gives 1080*9/16 = 607 (integer division) by 1080.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight , false);
    }

    void Start()
    {
        CallAPICategoryV2();
        GetFirstOpenStatus();
        // The unit and week requests are fire-and-forget, and nothing here waits for them.
        CallListUnitAPI();
        GetWeelIndexByIdLevel();
    }
    void GetFirstOpenStatus()
    {
        if (Define.isPC())
        {
            _vertical.padding.bottom = 250;
        }
        _bottomFakePC.SetActive(Define.isPC());
        // When the config flag is set, it is consumed once: a new day is recorded and its points
        // are granted silently, with no popup at all.
        if (DataManager.Instance.ixtaNixConfig.isIgnorePopupNewDayCategories)
        {
            DataManager.Instance.ixtaNixConfig.isIgnorePopupNewDayCategories = false;
            if (CategoriesData.IsOpenCategoryNewDay())
            {
                CategoriesData.SetNewDayValue();
                CategoriesData.GetPointNewDay();
            }
            return;
        }
        // Only one popup opens, in priority order: new day, then lesson complete, then buy-VIP.
        // Because IsOpenCategoryNewDay clears the lesson flag, a lesson finished on an earlier day
        // never reaches the lesson-complete popup.
        if (CategoriesData.IsOpenCategoryNewDay())
        {
            GameObject newDay = Instantiate(newDayCategoriesPrefab, canvas2.transform);
        }
        else if (CategoriesData.CanShowLessonCompletePopup())
        {
            GameObject newDay = Instantiate(EarnCategoryGamesPrefab, canvas2.transform);
        }
        else
        {
            if(openDirectly == Open_Category.NONE)
            {
                ShowCategoryBuyVipPopup();
            }              
        }
    }
    void OpenPanelByType()
    {
        switch (openDirectly)
        {
            case Open_Category.STICKER:
                ShowStickerMenu();
                break;
            case Open_Category.STORY:
                ShowCategoryStory();
                break;
            case Open_Category.GAME:
                ShowCategoryGame();
                break;
            case Open_Category.VIDEO:
                ShowCategorySong();
                break;
            case Open_Category.NONE:
                break;
        }
        // Reset after every attempt, so a later category response does not reopen the same panel.
        openDirectly = Open_Category.NONE;
    }
    public void ShowStickerMenu()
    {
        stickerController.InitStickerPanel();
        ChangeCameraBGColor(Open_Category.STICKER);
    }
    public void ShowCategoryStory()
    {
        // If the category type is absent from the API response, the current panel and colour stay
        // untouched.
        if (APIRequest.instance.IsCategoryTypeExist((int) Category_Type.STORY))
        {
            storyController.InitStoryPanel();
            ChangeCameraBGColor(Open_Category.STORY);
        }
    }
    public void ShowCategorySong()
    {
        if (APIRequest.instance.IsCategoryTypeExist((int) Category_Type.VIDEO))
        {
            songController.InitSongPanel();
            ChangeCameraBGColor(Open_Category.VIDEO);
        }
    }
    public void ShowCategoryGame()
    {
        if (APIRequest.instance.IsCategoryTypeExist((int) Category_Type.GAME))
        {
            gameController.InitGamePanel();
            ChangeCameraBGColor(Open_Category.GAME);
        }
    }

    public void ShowSuperMarket()
    {
        LoadSuperMarketScene().Forget();
    }
    private async UniTaskVoid LoadSuperMarketScene()
    {
        // The loading object is shown and the screen turned to landscape before the 450 ms wait,
        // and only then is the scene loaded.
        loadingGO?.SetActive(true);
        FullScreen.instance.ShowLandScapeLeft(true);
        await UniTask.Delay(450);
        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_SUPER_MARKET);
    }
    public void OnShowBottomMenu(bool _isShow)
    {
        if (_bottomMenu)
        {
            _bottomMenu.SetActive(_isShow);
        }
    }
    void CallAPICategoryV2()
    {
        int iLevelId = Define.GetLevelIdByLevel_Babi(DataManager.Instance.jalnenixKeyInt.level);
        // Needs userInfo to hold at least one user, because the first user's id is sent.
        StartCoroutine(APIRequest.instance.ApiGetListMainCategory_V2(iLevelId, APIRequest.instance.userInfo.users[0].id.ToString(), CallBackGetCategoryAutomatic));
    }
    void CallBackGetCategoryAutomatic(bool callback)
    {
        if (callback)
        {
            OpenPanelByType();
        }
    }

    void CallListUnitAPI()
    {
        APIRequest.instance.GetListUnitClass(DataManager.Instance.getIdLevel()).Forget();
    }

    void GetWeelIndexByIdLevel()
    {
        APIRequest.instance.GetWeekIndexByLevel(DataManager.Instance.getIdLevel()).Forget();
    }

    public void LoadGameData(int idGame)
    {
        // VIP users always pass CanPlayGame. Others need a stored count above zero; otherwise the
        // out-of-games popup opens and nothing loads.
        if (CategoriesData.CanPlayGame())
        {
            DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.GAME;
            loader?.LoadItem(idGame,-1);
            // Set after the load starts, so the next ShowCategoryBuyVipPopup call returns early
            // once instead of showing the popup.
            CategoriesData.isIgnoreCheckBack = true;
        }
        else
        {
            ShowOutOfNumberGameCategory();
        }
    }
    public void LoadSongData(int idGame)
    {
        DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.VIDEO;
        loader?.LoadItem(idGame,-1);
        CategoriesData.isIgnoreCheckBack = true;
    }

    void ShowOutOfNumberGameCategory()
    {
        if (Define.isVipClass())
        {
            return;
        }
        GameObject newDay = Instantiate(OutOfNumberGamePrefab, canvas2.transform);
    }
    public void ShowSuggestLearningClassPopup()
    {
        if (Define.isVipClass())
        {
            return;
        }
        GameObject sugget = Instantiate(SuggestLearningClassPrefab, canvas2.transform);
    }
    public void ShowCategoryBuyVipPopup()
    {
        // case back category , disable buy vip
        if (CategoriesData.isIgnoreCheckBack)
        {
            CategoriesData.isIgnoreCheckBack = false;
            return;
        }
        // Opens only on odd back counts, and never for VIP users or when the config turns money
        // features off. When a flash sale is on, the alternative prefab is used.
        if (!CategoriesData.isOpenCategoryBuyVip()) return;
        if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isOffMoney)
        {
            // if open App buy vip lesson , not open popup
            return;
        }

        if (IxtaNix.Flashsale.isON())
        {
            GameObject NewPopup = Instantiate(CategoryBuyVipPrefabFlashSale, canvas2.transform);
        }
        else
        {
            GameObject NewPopup = Instantiate(CategoryBuyVipPrefab, canvas2.transform);
        }
    }

    public void ChangeCameraBGColor(Open_Category currentCategory)
    {
        Color colorCameraChoose;
        switch (currentCategory)
        {
            case Open_Category.STICKER:
                colorCameraChoose = stickerColor;
                break;
            case Open_Category.STORY:
                colorCameraChoose = storyColor;
                break;
            case Open_Category.VIDEO:
                colorCameraChoose = songColor;
                break;
            case Open_Category.GAME:
                colorCameraChoose = gameColor;
                break;
            default:
                // NONE and any other value fall back to the main category colour.
                colorCameraChoose = categoryColor;
                break;
        }
        FullScreen.instance?.SetCameraBackgroundColor(colorCameraChoose);
    }
}
