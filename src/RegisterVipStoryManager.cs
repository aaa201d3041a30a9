/*
 * VIP story landing page. Awake sets every canvas scaler to a 750 by 1334 portrait reference and
 * fixes portrait orientation; Start shows a loading circle for half a second, and each frame the
 * footer appears once the content has scrolled past 400. The first exit opens the keep-user panel,
 * and only a second exit loads the categories scene. RegisterPopupStoryManager calls
 * OpenPopupSuccessRegister after a successful purchase.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CanvasScaler = UnityEngine.UI.CanvasScaler;

public class RegisterVipStoryManager : MonoBehaviour
{
    [SerializeField]
    private GameObject footer;
    [SerializeField]
    private GameObject PanelKeepUser;
    [SerializeField]
    private GameObject PanelRegisterPopup;
    [SerializeField]
    private GameObject PanelPopupSuccess;
    [SerializeField]
    private RectTransform rectContent;
    [SerializeField]
    private MyScrollRect scrollRect;
    [SerializeField]
    private GameObject canvas2;
    [SerializeField]
    private GameObject loadingCircle;

    private bool mIsActiveAutoScroll;

    public float mAutoScrollSpd;
    /// <summary>
    /// Toggled by each OnExit: odd calls open the keep-user panel, even calls leave the scene.
    /// </summary>
    private bool isQuit;

    private void Awake()
    {
        MatchWidthHeight();
    }

    void Start()
    {
        loadingCircle.SetActive(true);

        this.Delay(() =>
        {
            Destroy(loadingCircle);
        }, 0.5f);
    }

    private void MatchWidthHeight()
    {
        Vector2 vector = new Vector2(750, 1334);
        // iPad layouts match height (1), all others match width (0).
        if (FullScreen.instance.IsIpad() || Define.IsIpad())
        {
            foreach (var x in FullScreen.instance.scalers)
            {
                x.matchWidthOrHeight = 1;
                x.referenceResolution = vector;
            }
        }
        else
        {
            foreach (var x in FullScreen.instance.scalers)
            {
                x.matchWidthOrHeight = 0;
                x.referenceResolution = vector;
            }
        }

        Screen.orientation = ScreenOrientation.Portrait;
        // Width is the display height times 9/16 in integer math, e.g. 1920 gives 1080, and the
        // window is not full screen.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
    }

    private void Update()
    {
        footer.SetActive(rectContent.anchoredPosition.y > 400);
    }

    public void OnExit()
    {
        {
            isQuit = !isQuit;
            if (isQuit)
            {
                PanelKeepUser.SetActive(true);
                return;
            }
        }

        WaitingCycle.WaitingForResponse(canvas2.transform);

        this.Delay(() =>
        {
            Define.loadScene(Define.SCENE_CATEGORIES);
        }, 0.5f);
    }

    /// <summary>
    /// Starts at -1; OnScrollToTop sets it to 400 before tweening.
    /// </summary>
    private float limitPos = -1;

    public void OnScrollToTop()
    {
        {
            limitPos = 400;
        }

        rectContent.DOAnchorPosY(limitPos, 0.5f);

        {
            UsingFirebaseAnalytic.instance.TrackingStoryMHBLClickBody();
        }
    }

    public void OnOpenRegisterPopup()
    {
        {
            UsingFirebaseAnalytic.instance.TrackingStoryMHBLClickFooter();
        }
        PanelRegisterPopup.SetActive(true);
    }

    public void OpenPopupSuccessRegister()
    {
        PanelPopupSuccess.SetActive(true);
    }
}
