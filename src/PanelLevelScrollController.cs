/*
 * Tracks a two-page horizontal scroll of level content and drives its page-indicator dots.
 * Enabling registers a LEVEL_PAGE_1 listener that snaps the content to page one or page two, then
 * asks MathManager to reshow the selection. Every frame, the content's x position decides which
 * dot is lit.
 */
using DG.Tweening;
using MATH_JALNENIX;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelLevelScrollController : MonoBehaviour
{
    public LEVEL_PAGE levelPage;

    [SerializeField]
    private RectTransform rectContent;
    [SerializeField]
    private List<GameObject> dotPages;

    private void OnEnable()
    {
        InitData();
    }
    public void InitData()
    {
        MATH_JALNENIX.EventDispatcherExtension.RegisterListener(this, MATH_JALNENIX.EventID.LEVEL_PAGE_1, (param) =>
       {
           SetPositionPage((bool)param);
       });
        MathManager.instance.CallReShowSelected();

    }

    private void Update()
    {
        // Past x = -175 the content counts as the second page; snapping uses x = 0 for page one
        // and x = -850 for page two.
        if (rectContent.anchoredPosition.x < -175)
        {
            ActiveLevelPage(false);
        }
        else
        {
            ActiveLevelPage(true);
        }
    }

    void ActiveLevelPage(bool isFirstPage)
    {
        // This is integer division. A 1920×1080 screen gives 1, so the dots show; 2400×1080 gives
        // 2, which hides both dots.
        if (Screen.width / Screen.height >= 2)
        {
            dotPages[0].SetActive(false);
            dotPages[1].SetActive(false);
        }
        else
        {
            dotPages[0].SetActive(isFirstPage);
            dotPages[1].SetActive(!isFirstPage);
        }
    }

    void SetPositionPage(bool isFirstPage)
    {
        if (isFirstPage)
        {
            rectContent.anchoredPosition = new Vector3(0, rectContent.anchoredPosition.y);

        }
        else
        {
            rectContent.anchoredPosition = new Vector3(-850, rectContent.anchoredPosition.y);
        }
    }
}
