/*
 * Runs the special package carousel popup: a horizontal snap scroller with page dots, next and
 * previous buttons, a first-time swipe guide and join buttons. The current page is kept in
 * SpecialPackage.currentPageSpecialPackage so a reopened popup starts where it was left, and
 * OnClose resets it to -1. Joining the package goes through a parent gate for the current home
 * scene. The gate's callback records the source channel in DataManager and loads the package
 * scene, and PackageMHBLController reads that channel on exit. Live class buttons skip the gate.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;

public class SpecialPackageController : MonoBehaviour
{
    [SerializeField] private GameObject btnNext;
    [SerializeField] private GameObject btnPreview;
    [SerializeField] private HorizontalScrollSnap horizontalScroll;
    [SerializeField] private List<Image> points;
    [SerializeField] private GameObject guidingTotal;
    [SerializeField] private Transform transContent;
    [SerializeField] private List<GameObject> btnJoinMHBL;
    [SerializeField] private Color colorON, colorOFF;

    /// <summary>
    /// Page index from the last join button, kept until the parent gate answers so the callback can
    /// pick the analytics event.
    /// </summary>
    int page;

    // Use this for initialization
    void Start()
    {
        // -1 means no saved page, so the scroller keeps its own starting screen.
        if(SpecialPackage.currentPageSpecialPackage != -1)
        {
            horizontalScroll.CurrentPage = SpecialPackage.currentPageSpecialPackage;
            horizontalScroll.StartingScreen = SpecialPackage.currentPageSpecialPackage;
        }
        InitBtn();
        ShowGuiding();
        ShowJoinMHBL();
        if (Define.isSceneHomeMath())
        {
            MathManager.instance.objPopup = this.gameObject;
        }
    }

    public void OnClose()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        // Resets the saved page so the next opening starts from the scroller's default.
        SpecialPackage.currentPageSpecialPackage = -1;
        Destroy(this.gameObject);
    }

    public void OnDragSuccess()
    {
        // A swipe marks the guide as seen permanently, just as the arrow buttons do.
        PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_GUIDING, DataInfo.YES);
        InitBtn();
        ShowGuiding();
    }

    public void OnMoveToPackageMHBL(int _page)
    {
        if (Define.isNetworkError())
        {
            HomeManager.instance.ShowNetworkError();
            return;
        }
        page = _page;
        // Each home scene opens its own parent gate prefab with its own child index, and the math
        // scene flags the move and asks MathManager to show its gate. None of these branches loads
        // the package scene directly.
        if (Define.isSceneHomeEnglish())
        {
            PanelBoMe parent = Instantiate(HomeManager.instance.PanelParentLock, HomeManager.instance.canvas2.transform).GetComponent<PanelBoMe>();
            parent.indexChild = 11;
            parent.RegisterCallbackOnClickMHBLVASEnglish(OnCallBackMHBL);
        }
        if (Define.isSceneHomeCategory())
        {
            PanelBoMe parent = Instantiate(CategoryManager.Instance.PanelParentGate, CategoryManager.Instance.Canvas2.transform).GetComponent<PanelBoMe>();
            parent.indexChild = 12;
            parent.RegisterCallbackOnClickMHBLVASCategory(OnCallBackMHBL);
        }
        if (Define.isSceneHomeMath())
        {
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.ON_CLICK_VAS;
            MathManager.instance.PostEventShowParentGate(true);
        }
    }


    public void OnCallBackMHBL(bool isDone)
    {
        if (isDone)
        {
            // Page 1 sends the _1 event; every other page value sends _2.
            UsingFirebaseAnalytic.instance.SendTrackingEvent(page == 1 ? "Special_Package_Onclick_MHBL_1" : "Special_Package_Onclick_MHBL_2");
            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            if (Define.isSceneHomeEnglish())
            {
                WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
                DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.ENGLISH;
            }
            if (Define.isSceneHomeMath())
            {
                WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
                DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.MATH;
            }
            if (Define.isSceneHomeCategory())
            {
                WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);
                DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.CATEGORY;
            }
            // Loads the package scene half a second after the waiting indicator appears; a false
            // isDone does nothing.
            TaskUtil.Delay(this, () =>
            {
                Define.loadScene(Define.SCENE_PACKAGE_MHBL);
            }, 0.5f);
        }

    }
    public void OnMoveToLiveClass(int _page)
    {
        if (Define.isNetworkError())
        {
            HomeManager.instance.ShowNetworkError();
            return;
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent(_page == 1 ? "Special_Package_Onclick_LiveClass_1" : "Special_Package_Onclick_LiveClass_2");
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        if (Define.isSceneHomeEnglish())
        {
            WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
            DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.ENGLISH;
        }
        if (Define.isSceneHomeMath())
        {
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.MATH;
        }
        if (Define.isSceneHomeCategory())
        {
            WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);
            DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.CATEGORY;
        }
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.jalnenixKeyInt.idTypeLiveClass = 1;
            Define.loadScene(Define.SCENE_HOME_LIVE_CLASS);
        }, 0.5f);
    }
    private void InitBtn()
    {
        // Saves the page on every refresh so a reopened popup can restore it.
        SpecialPackage.currentPageSpecialPackage = horizontalScroll.CurrentPage;
        for (int i = 0; i < points.Count; i++)
        {
            // Only the dot at the current page is active; with 3 dots on page 1, dots 0 and 2 are
            // hidden.
            if (i == horizontalScroll.CurrentPage)
            {
                points[i].gameObject.SetActive(true);
            }
            else
            {
                points[i].gameObject.SetActive(false);
            }
        }
        // Page 0 shows only next, and the last page shows only previous; with a single dot the
        // page-0 branch wins, so next still shows.
        if (horizontalScroll.CurrentPage == 0)
        {
            btnNext.SetActive(true);
            btnPreview.SetActive(false);
        }
        else if (horizontalScroll.CurrentPage == points.Count - 1)
        {
            btnNext.SetActive(false);
            btnPreview.SetActive(true);
        }
        else
        {
            btnNext.SetActive(true);
            btnPreview.SetActive(true);
        }
    }

    public void OnClickNext()
    {
        // The guide flag is written before the refresh below, so ShowGuiding hides the guide in
        // the same call.
        PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_GUIDING, DataInfo.YES);
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage + 1);
        InitBtn();
        ShowGuiding();
    }

    public void OnClickPrevious()
    {
        PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_GUIDING, DataInfo.YES);
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage - 1);
        InitBtn();
        ShowGuiding();
    }

    void ShowGuiding()
    {
        if(!guidingTotal)
        {
            return;
        }
        // The guide shows until a swipe or arrow sets KEY_SHOW_GUIDING to YES; a missing key
        // defaults to NO.
        if (PlayerPrefs.GetString(SpecialPackage.KEY_SHOW_GUIDING, DataInfo.NO).Equals(DataInfo.NO))
        {
            guidingTotal.SetActive(true);
        }
        else
        {
            guidingTotal.SetActive(false);
        }
    }
    void ShowJoinMHBL()
    {
        int types = PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0);
        // Join buttons hide when the profile has registration days, a bought special package, or
        // at least two exits from the package screen, counted by PackageMHBLController and
        // KeepUserPackageSpecial.
        if (APIRequest.instance.profileUser.days_register_package_special > 0 || APIRequest.instance.profileUser.is_buy_package_special || types >= 2)
        {
            for (int i = 0; i < btnJoinMHBL.Count; i++)
            {
                btnJoinMHBL[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < btnJoinMHBL.Count; i++)
            {
                btnJoinMHBL[i].SetActive(true);
            }
        }
    }
}
