/*
 * Extends the VIP math registration screen with a row of tabs that scroll the content to their
 * sections. It also shows the footer and tab bar once the content has scrolled past 400. A tab
 * click stores the selected id, locks vertical scrolling, tweens the content to the tab's position
 * and unlocks scrolling when the tween ends. The highlight is reapplied every second through
 * InvokeRepeating.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MHBLNormalNew;

public class RegisterFreeUserMathNewManager : RegisterVipMathManager
{
    [SerializeField] private GameObject panelTab;
    [SerializeField] private List<MHBLTab> tabs;
    private int _idTabSelected = -1;
    /// <summary>
    /// Hides the base Start, so base.Start is called first. The analytics call reports the source
    /// that opened this scene.
    /// </summary>
    private new void Start()
    {
        base.Start();
        InitTab();
        // The method is named by string, so renaming UpdateTabSelected silently stops the periodic
        // refresh.
        InvokeRepeating("UpdateTabSelected", 1f, 1f);

        UsingFirebaseAnalytic.instance.OpenMathFreeUserMHBLScene(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
    }
    
    private void InitTab()
    {
        for (int i = 0; i < tabs.Count; i++)
        {
            tabs[i].RegisterCallBack((_id, _position) =>
            {
                _idTabSelected = _id;
                scrollRect.vertical = false;
                rectContent.DOAnchorPosY(_position, 0.25f).OnComplete(OnBodyMoveTabSuccess);
                OnClickTabDetect();
            });
        }
    }
    private void OnBodyMoveTabSuccess()
    {
        scrollRect.vertical = true;
    }

    private void OnClickTabDetect()
    {
        for (int i = 0; i < tabs.Count; i++)
        {
            if (i == _idTabSelected)
            {
                tabs[i].InitTab(true);
            }
            else
            {
                tabs[i].InitTab(false);
            }
        }
    }

    public void UpdateTabSelected()
    {
        OnClickTabDetect();
    }

    /// <summary>
    /// The default of -1 matches no tab index, so the next refresh turns every tab off.
    /// </summary>
    public void SetIdTabSelectedValue(int tempVal = -1)
    {
        _idTabSelected = tempVal;
    }

    private void Update()
    {
        footer.SetActive(rectContent.anchoredPosition.y > 400f);

        panelTab.SetActive(rectContent.anchoredPosition.y > 400f);
    }

    /// <summary>
    /// Resets the math data and shows the waiting indicator, then loads the current math level
    /// scene after 0.5 seconds.
    /// </summary>
    public void RegisterSuccessThenExit()
    {
        DataManager.Instance.ResetDataMath();
        WaitingCycle.WaitingForResponse(GetPopupCanvasTransform());
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 0.5f);
    }
}
