/*
 * Holds static values that outlive scene loads; CategoryTabRecentPlay.categoryType is the tab
 * CategoryManager restores in Start. CategoryPopupMHBLController, a MarketingPopup, records view
 * tracking and loads its "Categories" content on Start. Register hides it and moves on after 0.5
 * s, and close records tracking and destroys it.
 */
using System.Collections.Generic;
using AdjustMKTPopup;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class CategoryPointData
{
    public static List<int> idStepCompleted = new List<int>();
}

public class CategoryTabRecentPlay
{
    /// <summary>
    /// -1 stands for no remembered tab; CategoryManager.Start only restores values above 0.
    /// </summary>
    public static int categoryType = -1;
}

public class CategoryPopupMHBLController : MarketingPopup
{
    void Start()
    {
        InitData();
    }

    void InitData()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Category_Popup_Home;
        NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.Category_Popup_Home_View;
        NonVipInstall.Tracking_Popup_Normal_View();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Category(true);

        FetchDataPopup("Categories", imgBackground, imgClose, audioSource, transform.parent).Forget();

    }

    public void OnRegister()
    {
        // Scaling to zero hides the popup at once while keeping it alive, because the delayed move
        // runs on this component. CategoryManager.Instance must still be set for the next line.
        transform.localScale = Vector3.zero;
        CategoryTabRecentPlay.categoryType = -1;
        WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);
        DataManager.Instance.jalnenixCategoryConfig.isIgnoreShowPopupMHBL = true;

        UsingFirebaseAnalytic.instance.TrackingOnClickMHBLPopupCategory();
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Category_Popup_Home;

        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Category_Popup_Home);
        UsingFirebaseAnalytic.instance.SetSourceCategoryDetails(REGISTER_CATEGORY_DETAILS.Popup);

        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
        TaskUtil.Delay(this, () =>
        {
            MHBLClass.MoveMHBL();
        }, 0.5f);
    }

    public void OnClose()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.None;
        NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.Category_Popup_Home_X;
        NonVipInstall.Tracking_Popup_Normal_Close();
        UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Category(false);
        Destroy(gameObject);
    }



}
